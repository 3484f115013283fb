/*
 * Routes ADMOB-protocol packets to adManager: gift results go to ReceiveGift and count replies
 * update the remaining video count. Only a gift result returns true; a handled count reply, any
 * other sub-protocol and any other main protocol return false. The sub-protocol of every packet is
 * logged first.
 */
using NetModule;

public class adReceiver : IModuleReceive
{

    #region IModuleReceive Members

    public void ClearAllAction()
    {
    }

    public bool Process(NetPacket pack)
    {
        int proMain = pack.protocolMain;
        int proSub = pack.protocolSub;
        UnityEngine.Debug.Log("adReceiver _proSub:" + proSub);
        if ((int)ProtocolMain.ADMOB == proMain)
        {
            switch (proSub)
            {
                //领取视频礼物
                case (int)AdmobSUb.GIFT_RESULT_RECEIVE:
                    if(adManager.Instance!=null)
                    {
                        adManager.Instance.ReceiveGift(pack);
                    }
                    return true;
                //视频剩余领取次数
                case (int)AdmobSUb.NUMBER_RECEIVE:
                    int leftCount = pack.GetField<int>("leftCount");    //剩余次数
                    adManager.Instance.SetRewardVideoLeftCount(leftCount);
                    UnityEngine.Debug.Log("adReceiver leftCount:" + leftCount);
                    // After storing the count, control leaves the switch and the method returns
                    // false.
                    break;
                default:
                    return false;
            }
        }
        return false;
    }

    #endregion
}
