using NetModule;

/// <summary>
/// Requests of the seven-day activities (carnival, main 43); SevenDayActivitiesReceiver hands the
/// replies to SevenDayActivitiesViewModel.
/// </summary>
public static class SevenDayActivitiesSender
{
    public static void RequestBanner()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_CARNIVAL, Protocol.CARNIVAL_GetBanner);
    }

    /// <summary>
    /// day is 1-based; 0 asks for the activity's current day.
    /// </summary>
    public static void RequestMissionList(int id, int day)
    {
        NetManager.Instance.GSend(DayPack(id, day), Protocol.MAIN_CARNIVAL, Protocol.CARNIVAL_GetMissionList);
    }

    public static void RequestPreviewMissionList(int id, int day)
    {
        NetManager.Instance.GSend(DayPack(id, day), Protocol.MAIN_CARNIVAL, Protocol.CARNIVAL_PreviewMissionList);
    }

    public static void RequestTakeRewark(int missionId)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("missionId", missionId);
        NetManager.Instance.GSend(pack, Protocol.MAIN_CARNIVAL, Protocol.CARNIVAL_TakeRewark);
    }

    static NetPacket DayPack(int id, int day)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("id", id);
        pack.SetField("day", day);
        return pack;
    }
}
