/*
 * Routes timed gift pack replies to the FlashSaleViewModel singleton: state and show replies share
 * one handler, while pay-back and reward results each have their own.
 */
using NetModule;

/// <summary>
/// Replies of the timed gift pack (main 102), handed to FlashSaleViewModel.
/// </summary>
public class FlashSaleReceiver : IModuleReceive
{
    public bool Process(NetPacket pack)
    {
        // Packets under any other main protocol are not handled here.
        if (pack.protocolMain != Protocol.MAIN_PUSHGIFT)
            return false;
        FlashSaleViewModel model = Singleton<FlashSaleViewModel>.Instance;
        switch (pack.protocolSub)
        {
            case Protocol.PUSHGIFT_ReqStateOk:
            case Protocol.PUSHGIFT_Show:
                model.OnReceiveFlashSaleState(pack);
                break;
            case Protocol.PUSHGIFT_PayBack:
                model.OnReceiveFlashSalePayBack(pack);
                break;
            case Protocol.PUSHGIFT_GetRewardResult:
                model.OnReceiveFlashSaleGetReward(pack);
                break;
        }
        // Every sub-protocol under this main counts as handled, even one without a case.
        return true;
    }

    public void ClearAllAction()
    {
    }
}
