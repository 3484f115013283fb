/*
 * Builds request packets for the activity features and sends each one with
 * NetManager.Instance.GSend under main protocol 86 and its own sub code. No reply is awaited here.
 */
using NetModule;
using CarRaceGlobal;

public class ActivitiesSend
{
    public ActivitiesSend()
    {

    }

    /// <summary>
    /// The only field sent is the local player id.
    /// </summary>
    public static void RequestActivitiesList()
    {
        var pkg = new NetPacket();

        //设置发包格式
        pkg.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);

        NetManager.Instance.GSend(pkg, 86, 11);
    }
    /// <summary>
    /// 只用来接收除了任务以外的礼包类活动
    /// </summary>
    public static void RequestActivityStatusInfo()
    {
        var pkg = new NetPacket();
        //设置发包格式
        pkg.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        //设置发送协议号
        NetManager.Instance.GSend(pkg, 86, 13);
    }

    public static void RequestActivityAward(int id)
    {
        var pkg = new NetPacket();
        //设置发包格式
        pkg.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        pkg.SetField("actId", id);
        //设置发送协议号
        NetManager.Instance.GSend(pkg, 86, 15);

    }

    /// <summary>
    /// Sends an empty packet; the sub code alone identifies the request.
    /// </summary>
    public static void RequestActivityUpdateTime()
    {
        var pkg = new NetPacket();
        //设置发送协议号
        NetManager.Instance.GSend(pkg, 86, 19);
    }

    //累计领取
    public static void RequestBoxCumAward(int boxId, int time)
    {
        // The time argument goes out under the field name "times".
        var pkg = new NetPacket();
        pkg.SetField("boxId", boxId);
        pkg.SetField("times", time);

        NetManager.Instance.GSend(pkg, 86, 35);
    }

    /// <summary>
    /// The rank requests carry only the activity id. Unlike the list, status and award requests,
    /// they do not include the player id.
    /// </summary>
    public static void RequestActivityRank(int id)
    {
        var pkg = new NetPacket();
        pkg.SetField("actId", id);

        NetManager.Instance.GSend(pkg, 86, 23);
    }

    public static void RequestActivityRankDec(int id)
    {
        var pkg = new NetPacket();
        pkg.SetField("actId", id);
        NetManager.Instance.GSend(pkg, 86, 25);
    }

    public static void RequestHasActivity()
    {
        NetPacket pkg = new NetPacket();
        // Another empty packet, like the update-time request.
        NetManager.Instance.GSend(pkg, 86, 27);
    }
}
