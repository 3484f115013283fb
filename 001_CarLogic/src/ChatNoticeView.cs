/*
 * Runs two on-screen queues each frame from ChatSpeakerPool's shared lists: system broadcasts and
 * super speaker messages. For each queue the view keeps a flag saying whether something is on
 * screen. While the flag is off and the queue has items, it shows the head. When the current item
 * reports that it is finished, it deletes the head and then either shows the next item or hides
 * the widget. A super speaker item can also be cut short after its minimum time when the first two
 * queued entries both involve the local player. ChatSpeakerPool calls back into
 * ClearSuperSpeakerMsg and ReplaceSystem when it clears its lists.
 */
using UnityEngine;

public class ChatNoticeView : MonoBehaviour
{
    private bool isShowingTrumpet = false;
    private bool _isShowingSpeaker = false; 
    void Update()
    {
 
        updateSystem();
        updateSuperSpeakerMsg();
    }
    void updateSystem()
    {
        if (ChatSpeakerPool.Instance.systemMsgDatas.Count != 0)
        {
            if (!isShowingTrumpet)
            {
                showSystem();
            }
            else
            {
                // m_broadcast is only set once the asynchronous prefab load has finished, so the
                // null check waits for it. isEnd turns true when the text has scrolled off.
                if (ChatSpeakerPool.Instance.m_broadcast != null && ChatSpeakerPool.Instance.m_broadcast.isEnd)
                {
                    nextSystem();
                }
            }
        }
    }

    bool CanSuperRingReplace()
    {
        bool result = false;
        // A replacement needs a message waiting behind the one on screen, and both the head and
        // the next entry must have been sent by or to the local player.
        if (ChatSpeakerPool.Instance.SuperSpeakerMsgs.Count > 1)
        {
            ChatSpeakerMsgDefine firstMsg = ChatSpeakerPool.Instance.SuperSpeakerMsgs[0];
            ChatSpeakerMsgDefine secondMsg =ChatSpeakerPool.Instance.SuperSpeakerMsgs[1];
            if (firstMsg.isOwnSuperRing && secondMsg.isOwnSuperRing)
            {
                result = true;
            }
        } 
        return result;
    }
    //超级大喇叭
    void updateSuperSpeakerMsg()
    {
        if (ChatSpeakerPool.Instance.SuperSpeakerMsgs.Count <= 0)
        {
            return;
        }

        // This branch is checked first, so one own message can cut short another once CanReplace
        // (minimum time) holds, without waiting for IsEnd (maximum time).
        if (ChatSpeakerPool.Instance.SuperSpeakerMsgs.Count > 1 && CanSuperRingReplace() && _isShowingSpeaker && ChatSpeakerPool.Instance.UISuperSpeakerMsg != null && ChatSpeakerPool.Instance.UISuperSpeakerMsg.CanReplace) 
        {
            nextSuperSpeaker();
        }else if (!_isShowingSpeaker)
        {
            ChatSpeakerPool.Instance.ShowSuperSpeaker(ChatSpeakerPool.Instance.SuperSpeakerMsgs[0], this.transform.parent);
            _isShowingSpeaker = true;
        }
        else if (ChatSpeakerPool.Instance.UISuperSpeakerMsg != null && ChatSpeakerPool.Instance.UISuperSpeakerMsg.IsEnd)
        {
            nextSuperSpeaker();
        }
    }

    /// <summary>
    /// 清除优先级较高的消息。例如看大世界时不想被别人的超级大喇叭所打扰，切换场景时调用
    /// </summary>
    public void ClearSuperSpeakerMsg()
    {
         // Only the flag is reset. When ChatSpeakerPool.ClearSuperSpeakerMsgs calls this, the list
         // and widget are already gone, so the next queued message goes through the
         // show-from-scratch branch.
         _isShowingSpeaker = false;
    }

    public void ReplaceSystem()
    {
        nextSystem();
    }

    void nextSystem()
    {
        D.Log("-------nextTrumpet");
        // DeleteCurrSystem drops index 0, the message that was on screen, so the next waiting
        // message becomes systemMsgDatas[0].
        ChatSpeakerPool.Instance.DeleteCurrSystem();
        if (ChatSpeakerPool.Instance.systemMsgDatas.Count > 0)
        {
            showSystem();
        }
        else
        {
            hideSystem();
        }
    }

    void showSystem()
    {
        ChatSpeakerPool.Instance.ShowSystem(ChatSpeakerPool.Instance.systemMsgDatas[0], this.transform.parent);
        isShowingTrumpet = true;
    }

    void hideSystem()
    {
        ChatSpeakerPool.Instance.HideSystem();
        isShowingTrumpet = false;
    }

    void nextSuperSpeaker()
    {
        D.Log("-------nextSpeaker");
        ChatSpeakerPool.Instance.DeleteCurrSuperSpeaker();
        if (ChatSpeakerPool.Instance.SuperSpeakerMsgs.Count > 0)
        {
            ChatSpeakerPool.Instance.ShowSuperSpeaker(ChatSpeakerPool.Instance.SuperSpeakerMsgs[0], this.transform.parent);
        }
        else
        {
            ChatSpeakerPool.Instance.HideSuperSpeaker();
            _isShowingSpeaker = false;
        }
    }
}
