/// <summary>
/// The request ids 85 and 87 are answered by the 86 and 88 handled in GlobalServerReceive.
/// </summary>
public class GlobalServerSender
{
    
    /// <summary>
    /// Requests the global rank list.
    /// </summary>
    public static void RequestGlobalRankList()
    {
        var pack = new NetModule.NetPacket();
        NetManager.Instance.GSend(pack, 72, 85);
    }

    /// <summary>
    /// 请求全球投票
    /// </summary>
    public static void RequestGlobalRankVote(int region)
    {
        var pack = new NetModule.NetPacket();
        //1. 投票地区(region)
        pack.SetField("region", region);

        // The reply arrives as sub 88 and is delivered through
        // GlobalServerViewModel.callBackVoteSuccess.
        NetManager.Instance.GSend(pack, 72, 87);
    }


}
