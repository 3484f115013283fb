/*
 * Routes server packets of main protocol 97 to the CopsViewModel handler for their sub id. Any
 * packet with main 97 is reported as handled by returning true, even when its sub id has no
 * handler; other main ids return false.
 */
using NetModule;

public class CopsReceiver : IModuleReceive
{
    private const int MainProtocol = 97;
    private const int SubMatching = 2;
    private const int SubCarLogoSettlement = 4;
    private const int SubSelectCarLogo = 6;
    private const int SubDailyBoxStatus = 8;
    private const int SubGetDailyBox = 10;
    private const int SubCarLogoList = 22;
    private const int SubCarLogoUpdate = 24;
    private const int SubEquipCarLogo = 26;
    private const int SubCarLogoReward = 28;
    private const int SubCarLogoGetReward = 30;
    private const int SubCarLogoRecord = 34;

    #region IModuleReceive

    public bool Process(NetPacket pack)
    {
        int main = pack.protocolMain;
        int sub = pack.protocolSub;

        if (MainProtocol == main)
        {
            // Sub ids 2 and 4 are checked with standalone ifs before the else-if chain. Since sub
            // holds one value, at most one handler runs per packet.
            if (SubMatching == sub)
            {
                Singleton<CopsViewModel>.Instance.OnResponseMatching(pack);
            }
			if (SubCarLogoSettlement == sub)
			{
				Singleton<CopsViewModel>.Instance.OnReceiveCarLogoSettlement(pack);
			}
            if (SubSelectCarLogo == sub)
            {
                Singleton<CopsViewModel>.Instance.OnResponseSelectCarLogo(pack);
            }
            else if (SubCarLogoList == sub)
            {
                Singleton<CopsViewModel>.Instance.OnReceiveCarLogoList(pack);
            }
            else if (SubCarLogoUpdate == sub)
            {
                Singleton<CopsViewModel>.Instance.OnReceiveCarLogoUpdate(pack);
            }
            else if (SubEquipCarLogo == sub)
            {
                Singleton<CopsViewModel>.Instance.OnResponseEquipCarLogo(pack);

            }
            else if (SubDailyBoxStatus == sub)
            {
                Singleton<CopsViewModel>.Instance.OnResponseDailyBoxStatusResult(pack);
            }
            else if (SubGetDailyBox == sub)
            {
                Singleton<CopsViewModel>.Instance.OnResponseGetDailyBoxResult(pack);
            }
            else if (SubCarLogoGetReward == sub)
            {
                Singleton<CopsViewModel>.Instance.OnResponseCarLogoGetRewarResult(pack);
            }
			else if (SubCarLogoReward == sub)
			{
				Singleton<CopsViewModel>.Instance.OnResponseCarLogoRewarResult(pack);
			}
			else if (SubCarLogoRecord == sub)
			{
				Singleton<CopsViewModel>.Instance.OnResponseCarLogoRecord(pack);
			}
			return true;
		}

        return false;
    }

    /// <summary>
    /// Nothing to clear, since this receiver keeps no actions.
    /// </summary>
    public void ClearAllAction()
    {
        
    }
    #endregion
}
