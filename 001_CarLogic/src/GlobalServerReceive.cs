/// <summary>
/// Handles packets with main protocol 72 for GlobalServerViewModel. Sub 86 goes to
/// OnResponseGlobalRankList. Sub 88 passes true to callBackVoteSuccess when rtCode is 0, but only
/// if that callback is set. Any other sub of 72 is still reported as handled, and every other main
/// protocol returns false.
/// </summary>
public class GlobalServerReceive : IModuleReceive
{
    #region IModuleReceive implementation
    public bool Process(NetModule.NetPacket pack)
    {
        var main = pack.protocolMain;
        var sub = pack.protocolSub;
        if(main == 72){
            if(sub == 86){
                Singleton<GlobalServerViewModel>.Instance.OnResponseGlobalRankList(pack);
            }else if(sub == 88){
                var rtCode = pack.GetField<int>("rtCode");
                if(Singleton<GlobalServerViewModel>.Instance.callBackVoteSuccess != null){
                    Singleton<GlobalServerViewModel>.Instance.callBackVoteSuccess(rtCode == 0 ? true : false);
                }
            }
            return true;
        }
        return false;
    }

    public void ClearAllAction()
    {
    }
    #endregion
}
