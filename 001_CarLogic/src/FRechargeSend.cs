/*
 * Sends first-recharge requests on main protocol 88. Three methods only fire a packet; their
 * replies arrive in the receiver that handles the even sub protocols 2, 4 and 6. RequestRewardInfo
 * instead waits for sub 14 itself, stores the parsed result in GlobalData's RechargeData and hands
 * that object to the caller's callback.
 */
using System;
using NetModule;
using CarRaceGlobal;


public class FRechargeSend
{
    private const int FRCHARGE_MAIN = 88;
    private const int REQUEST_STATUE = 1;
    private const int REQUEST_FRECHARGE_REWARD = 3;
    private const int F_RECHARGE_BUY_BY_GOLDCARD = 5;
    private const int REQUEST_RMB_INFO = 13;
    private const int RESPONSE_RMB_INFO = 14;

	public FRechargeSend ()
	{
	}

    public static void FRRequestStatue()
    {
        NetPacket sendPack = new NetPacket();
        NetManager.Instance.GSend(sendPack, FRCHARGE_MAIN, REQUEST_STATUE);
    }
    public static void FRRequestReward(int type)
    {
        NetPacket sendPack = new NetPacket();
        // mType selects which reward is claimed; the matching reply on sub 4 also carries an mType
        // field.
        sendPack.SetField("mType", type);
        NetManager.Instance.GSend(sendPack, FRCHARGE_MAIN, REQUEST_FRECHARGE_REWARD);
    }
    public static void FRBuyCard()
    {
        NetPacket sendPack = new NetPacket();
        NetManager.Instance.GSend(sendPack, FRCHARGE_MAIN, F_RECHARGE_BUY_BY_GOLDCARD);
    }

    public static void RequestRewardInfo(Action<RechargeData> callback)
    {
        // The request body is null; the main and sub protocol numbers alone identify the request.
        NetManager.GateWay.Request(null, FRCHARGE_MAIN, REQUEST_RMB_INFO, RESPONSE_RMB_INFO,
            (NetPacket pack) =>
            {
                //获取返回协议中的数据
                int state = pack.GetField<int>("state");
                int[] arrRewardType = pack.GetField<int[]>("types");
                int[] arrRewardMoney = pack.GetField<int[]>("moneys");//金额
                int[] arrRewardItemId = pack.GetField<int[]>("ids");
                int[] arrAwardCount = pack.GetField<int[]>("counts");//数量
                int[] arrRewardReceiveTime = pack.GetField<int[]>("times");
                int[] arrRewardProductId = pack.GetField<int[]>("productIds");

                // State is written before ParseAward and the callback, so the callback sees both
                // the new state and the parsed awards on the same RechargeData.
                Singleton<GlobalData>.Instance.RechargeData.State = state;
                Singleton<GlobalData>.Instance.RechargeData.ParseAward(arrRewardType, arrRewardMoney, arrRewardItemId, arrAwardCount, arrRewardReceiveTime, arrRewardProductId);
                callback(Singleton<GlobalData>.Instance.RechargeData);

                return true;
            },
            () =>
            {
                // On timeout only a debug toast is shown, and the caller's callback is not
                // invoked.
                Toast.Debug("服务器返回数据超时", 0);
            });
    }
	

}
