/*
 * Routes incoming VIP-related packets by main and sub protocol to the handlers that parse them,
 * and tells the caller whether the packet was claimed. VipSuperPowerConfig registers one shared
 * instance for main protocols 10, 16 and 100.
 */
using NetModule;

public class VipReceiver : IModuleReceive
{
    public VipReceiver()
    {
    }

    /// <summary>
    /// Returns true for any packet on main 10 or 16, even when the sub is unmatched, and for main
    /// 100 except sub 100. For example, 100/100 and 7/1 both return false.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        int protocolMain = pack.protocolMain;
        int protocolSub = pack.protocolSub;
        if (protocolMain == 10)
        {
            if (protocolSub == 102)
            {
                Singleton<RechargeAction>.Instance.ResponseVipNextDiamond(pack);
            }
        }
        else if (protocolMain == 16)
        {
            D.Log("protocolMain == Protocol.MAIN_VIP");
            D.Log("protocolSub == {0}", protocolSub);
            if (protocolSub == 2)
            {
                Vip_ReceiveData.Instance.ResponseVipSuperPower(pack);
            }
            else if (protocolSub == 4)
            {
                Vip_ReceiveData.Instance.ResponseVipBuyGift(pack);
            }
        }
        else if (protocolMain == 100)
        {
            if (protocolSub == 100)
            {
                return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }

    public void ClearAllAction()
    {
        Vip_ReceiveData.Instance.ClearActions();
    }

}
