/*
 * Stores what SevenDayActivitiesReceiver passes in and raises the matching Action so views redraw.
 * Each reply replaces the stored object instead of editing it, so a view that kept the old
 * reference still sees old data. Every list goes through Ints or Strs, which turn a null result
 * into an empty list. Preview replies are passed on but never stored.
 */
using System;
using System.Collections.Generic;
using NetModule;

/// <summary>
/// Seven-day activity data the receiver stores, with the events the views listen to: the banner
/// list, the missions of the chosen activity (id), a taken reward and the activity going on.
/// </summary>
public class SevenDayActivitiesViewModel : Singleton<SevenDayActivitiesViewModel>, IInit
{
    /// <summary>
    /// One reward item; SevenDayActivitiesEachDayItemViewCtrl uses its id, num and time.
    /// </summary>
    public class EachDayItemViewInfo
    {
        public int id;
        public int num;
        public string icon;
        public string desc;
        public int time;

        public EachDayItemViewInfo(int id, int num, string icon, string desc, int time)
        {
            this.id = id;
            this.num = num;
            this.icon = icon;
            this.desc = desc;
            this.time = time;
        }
    }

    public class EachDayViewInfo
    {
        public string name;
        public string progress;
        /// <summary>Mission state: 0 going on, 1 reward to take, 2 taken.</summary>
        public int type;
        public List<EachDayItemViewInfo> itemInfos;
        public string jumpStr;
        public int jumpType;
        public int id;
        /// <summary>Index of the mission in ActivityMissionData.</summary>
        public int index;

        public EachDayViewInfo(string name, string progress, int type, List<EachDayItemViewInfo> itemInfos, string jumpStr, int jumpType, int id, int index)
        {
            this.name = name;
            this.progress = progress;
            this.type = type;
            this.itemInfos = itemInfos;
            this.jumpStr = jumpStr;
            this.jumpType = jumpType;
            this.id = id;
            this.index = index;
        }
    }

    public BannerData bannerData = new BannerData();
    public ActivityMissionData activityMissionData = new ActivityMissionData();
    public int id;
    public bool isFromHouseView;

    /// <summary>
    /// These are plain delegate fields: assigning one replaces any earlier listener, and every
    /// raise checks for null first.
    /// </summary>
    public Action<BannerData> BannerInfo;
    public Action<ActivityMissionData> UpdateActivityMissionData;
    /// <summary>
    /// Carries preview data, which never replaces activityMissionData.
    /// </summary>
    public Action<ActivityMissionData> UpdateActivityMissionData2;
    public Action TakeRewark;
    public Action ActivityGoingOn;

    public void Init()
    {
    }

    public void OnReceiveBanner(NetPacket pack)
    {
        // A new object each time, so no field from an earlier banner survives.
        bannerData = new BannerData();
        bannerData.ids = Ints(pack, "ids");
        bannerData.names = Strs(pack, "names");
        bannerData.picPath = Strs(pack, "picPath");
        bannerData.redPoint = Ints(pack, "redPoint");
        // Raised only after all four lists are set, so the listener sees a complete banner.
        if (BannerInfo != null)
            BannerInfo(bannerData);
    }

    /// <summary>
    /// Missions of the open day; the activity is going on.
    /// </summary>
    public void OnReceiveMissionList(NetPacket pack)
    {
        // Stored before either event fires, so ActivityGoingOn listeners can already read the new
        // data.
        activityMissionData = ReadMissionData(pack);
        if (UpdateActivityMissionData != null)
            UpdateActivityMissionData(activityMissionData);
        if (ActivityGoingOn != null)
            ActivityGoingOn();
    }

    /// <summary>
    /// Missions of a day not open yet, only to preview.
    /// </summary>
    public void OnReceivePreviewMissionList(NetPacket pack)
    {
        // The packet is parsed only when someone is listening, and the result is not kept.
        if (UpdateActivityMissionData2 != null)
            UpdateActivityMissionData2(ReadMissionData(pack));
    }

    public void OnReceiveTakeRewark(NetPacket pack)
    {
        // The reply's fields are not read; listeners only learn that a reward was taken.
        if (TakeRewark != null)
            TakeRewark();
    }

    static List<int> Ints(NetPacket pack, string name)
    {
        // A null result becomes an empty list, so callers can read Count without a check.
        return pack.GetField<List<int>>(name) ?? new List<int>();
    }

    static List<string> Strs(NetPacket pack, string name)
    {
        return pack.GetField<List<string>>(name) ?? new List<string>();
    }

    /// <summary>
    /// The reply's fields carry the names of ActivityMissionData's fields.
    /// </summary>
    static ActivityMissionData ReadMissionData(NetPacket pack)
    {
        ActivityMissionData data = new ActivityMissionData();
        // Only the list reads are guarded; the int and string fields take GetField's result as it
        // is.
        data.type = pack.GetField<int>("type");
        data.dayNum = pack.GetField<int>("dayNum");
        data.dayStep = pack.GetField<int>("dayStep");
        data.dayLeft = pack.GetField<int>("dayLeft");
        data.startTime = pack.GetField<int>("startTime");
        data.endTime = pack.GetField<int>("endTime");
        data.backgroundPic = pack.GetField<string>("backgroundPic");
        data.bannerPic = pack.GetField<string>("bannerPic");
        data.titlePic = pack.GetField<string>("titlePic");
        data.topItemIds = Ints(pack, "topItemIds");
        data.topDescs = Strs(pack, "topDescs");
        data.topIsSupers = Ints(pack, "topIsSupers");
        data.topRedPoint = Ints(pack, "topRedPoint");
        data.tagNames = Strs(pack, "tagNames");
        data.tagTypes = Ints(pack, "tagTypes");
        data.tagSizes = Ints(pack, "tagSizes");
        data.tagRedPoint = Ints(pack, "tagRedPoint");
        // The mission lists are read independently, and nothing here checks that their lengths
        // agree.
        data.missionIds = Ints(pack, "missionIds");
        data.missionDescs = Strs(pack, "missionDescs");
        data.missionStates = Ints(pack, "missionStates");
        data.missionCurrs = Ints(pack, "missionCurrs");
        data.missionRequests = Ints(pack, "missionRequests");
        data.missionJumps = Strs(pack, "missionJumps");
        data.missionJumpTypes = Ints(pack, "missionJumpTypes");
        data.missionCostItemIds = Ints(pack, "missionCostItemIds");
        data.missionCostItemNums = Ints(pack, "missionCostItemNums");
        data.missionOriginCostItemIds = Ints(pack, "missionOriginCostItemIds");
        data.missionOriginCostItemNums = Ints(pack, "missionOriginCostItemNums");
        data.missionBackgroundPic = Strs(pack, "missionBackgroundPic");
        data.missionItemSizes = Ints(pack, "missionItemSizes");
        data.missionItemIds = Ints(pack, "missionItemIds");
        data.missionItemNums = Ints(pack, "missionItemNums");
        data.missionItemDays = Ints(pack, "missionItemDays");
        return data;
    }
}
