/*
 * Subscribes two handlers to the newbie target enter and exit messages in Init, and Release
 * removes exactly those handlers from the dispatcher again.
 */
using com.ootii.Messages;

public class TipMessageListener : BaseController
{
    public override void Init()
    {
        MessageDispatcher.AddListener(GameMessageConst.MSG_Newbie_TargetEnter.ToString(), OnTargetDisplayMessage);
        MessageDispatcher.AddListener(GameMessageConst.MSG_Newbie_TargetExit.ToString(), OnTaretHideMessage);
    }

    public override void Release()
    {
        MessageDispatcher.RemoveListener(GameMessageConst.MSG_Newbie_TargetEnter.ToString(), OnTargetDisplayMessage);
        MessageDispatcher.RemoveListener(GameMessageConst.MSG_Newbie_TargetExit.ToString(), OnTaretHideMessage);
    }

    private void OnTargetDisplayMessage(IMessage msg)
    {
        string tragetPath = msg.Data as string;
    }

    private void OnTaretHideMessage(IMessage msg)
    {
        string tragetPath = msg.Data as string;
    }
}
