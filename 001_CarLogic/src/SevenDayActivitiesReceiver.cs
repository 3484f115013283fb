/*
 * Takes every carnival packet and passes four known subs to the view-model singleton. Other subs
 * are dropped, but the method still returns true, so no other receiver gets them.
 */
using NetModule;

/// <summary>
/// Replies of the seven-day activities (carnival, main 43), handed to SevenDayActivitiesViewModel.
/// </summary>
public class SevenDayActivitiesReceiver : IModuleReceive
{
    public bool Process(NetPacket pack)
    {
        if (pack.protocolMain != Protocol.MAIN_CARNIVAL)
            return false;
        SevenDayActivitiesViewModel model = Singleton<SevenDayActivitiesViewModel>.Instance;
        switch (pack.protocolSub)
        {
            case Protocol.CARNIVAL_GetBannerOk:
                model.OnReceiveBanner(pack);
                break;
            case Protocol.CARNIVAL_GetMissionListOk:
                model.OnReceiveMissionList(pack);
                break;
            case Protocol.CARNIVAL_PreviewMissionListOk:
                model.OnReceivePreviewMissionList(pack);
                break;
            case Protocol.CARNIVAL_TakeRewarkOk:
                model.OnReceiveTakeRewark(pack);
                break;
        }
        return true;
    }

    /// <summary>
    /// Holds no callbacks of its own, so the view model's actions are not cleared here.
    /// </summary>
    public void ClearAllAction()
    {
    }
}
