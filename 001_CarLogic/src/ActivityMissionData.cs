using System.Collections.Generic;

/// <summary>
/// Missions of one seven-day activity as the server sends them: parallel lists per day tab
/// (top*), per detail tab (tag*), per mission (mission*) and per reward item (missionItem*,
/// missionItemSizes items for each mission, in order).
/// </summary>
public class ActivityMissionData
{
    public int type;
    public int dayNum;
    public int dayStep;
    public int dayLeft;
    public int startTime;
    public int endTime;
    public string backgroundPic;
    public string bannerPic;
    public string titlePic;

    public List<int> topItemIds = new List<int>();
    public List<string> topDescs = new List<string>();
    public List<int> topIsSupers = new List<int>();
    public List<int> topRedPoint = new List<int>();

    public List<string> tagNames = new List<string>();
    public List<int> tagTypes = new List<int>();
    public List<int> tagSizes = new List<int>();
    public List<int> tagRedPoint = new List<int>();

    public List<int> missionIds = new List<int>();
    public List<string> missionDescs = new List<string>();
    public List<int> missionStates = new List<int>();
    public List<int> missionCurrs = new List<int>();
    public List<int> missionRequests = new List<int>();
    public List<string> missionJumps = new List<string>();
    public List<int> missionJumpTypes = new List<int>();
    public List<int> missionCostItemIds = new List<int>();
    public List<int> missionCostItemNums = new List<int>();
    public List<int> missionOriginCostItemIds = new List<int>();
    public List<int> missionOriginCostItemNums = new List<int>();
    public List<string> missionBackgroundPic = new List<string>();

    public List<int> missionItemSizes = new List<int>();
    public List<int> missionItemIds = new List<int>();
    public List<int> missionItemNums = new List<int>();
    public List<int> missionItemDays = new List<int>();
}
