/*
 * Sends the timed gift pack requests, each under MAIN_PUSHGIFT with its own sub-protocol; every
 * request but the buy-failure report is an empty packet.
 */
using NetModule;

/// <summary>
/// Requests of the timed gift pack (main 102); FlashSaleReceiver hands the replies to
/// FlashSaleViewModel.
/// </summary>
public static class FlashSaleSender
{
    public static void RequestFlashSaleState()
    {
        // The state comes back as PUSHGIFT_ReqStateOk, which the receiver handles like a show
        // reply.
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_PUSHGIFT, Protocol.PUSHGIFT_ReqState);
    }

    public static void RequestFlashSaleShow()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_PUSHGIFT, Protocol.PUSHGIFT_Show);
    }

    public static void RequestFlashSalePay()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_PUSHGIFT, Protocol.PUSHGIFT_Pay);
    }

    public static void RequestFlashSaleGetReward()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_PUSHGIFT, Protocol.PUSHGIFT_GetReward);
    }

    /// <summary>
    /// The failed purchase is reported with its box id in the field "boxId".
    /// </summary>
    public static void RequestBuyFailure(int boxId)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("boxId", boxId);
        NetManager.Instance.GSend(pack, Protocol.MAIN_PUSHGIFT, Protocol.PUSHGIFT_PayFail);
    }
}
