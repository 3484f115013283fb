/*
 * Model objects for activities. A BoxCategory groups ActivityBox entries, and each box holds
 * ActivityCumulate and ActivityAct lists. Each ActivityAct holds the ActivityAward list that
 * ActivityActViewCtrl shows as items. The ActivityBox constructor turns raw ints into an enum and
 * a bool and builds the display time text once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BoxCategory
{
    /// <summary>
    /// id defaults to 1 here, but the constructor always overwrites it.
    /// </summary>
    public int id = 1;
    public string name = string.Empty;
    public List<ActivityBox> activityBoxList = new List<ActivityBox>();
    public bool hasAward = false;
    public BoxCategory(int _id, string _name)
    {
        id = _id;
        name = _name;
    }
}

// ActivityBox | ActivityCumulate | ActivityAct -> ActivityAward
public class ActivityBox
{
    public int id = -1;
    public int index = -1;
    public int categoryId = -1;
    public ActivityType type;
    public int connorFlag;
    public bool isForever;
    public string title;
    public string des = string.Empty;
    public string iconName;
    public bool redPoint;
    public int beginTime;
    public int endTime;
    public int rwdEndTime;
    public string showBg;
    public string strJumpInfo;
    public int jumpType;
    public int rank;
    public int toUpgrade;
    public string upgradeStr;
    public int cumulateFinishCount;
    public string timeInfo;

    public bool hasAward = false;

    public List<ActivityCumulate> cumulateList = new List<ActivityCumulate>();
    public List<ActivityAct> activityList = new List<ActivityAct>();

    public ActivityBox(int _id, int _index, int _categoryId, int _type, int _flag, int _forever, 
        string _title, string _des,string _iconName, bool _redPoint, int _beginTime, int _endTime, 
        string _showBg, string _jumpPath, int _jumpType,
        int _rank, int _toUpgrade, string _upgradeStr)
    {
        id = _id;
        index = _index;
        categoryId = _categoryId;
        // The int is cast to ActivityType without a range check, so any value is stored as it is.
        type = (ActivityType)_type;
        connorFlag = _flag;
        // Only the value 1 means forever, and any other value means timed.
        isForever = _forever == 1 ? true : false;
        title = _title;
        des = _des;
        iconName = _iconName;
        redPoint = _redPoint;
        beginTime = _beginTime;
        endTime = _endTime;
        showBg = _showBg;
        strJumpInfo = _jumpPath;
        jumpType = _jumpType;
        rank = _rank;
        toUpgrade = _toUpgrade;
        upgradeStr = _upgradeStr;
        // timeInfo is built once from the constructor's values and is not rebuilt if beginTime or
        // endTime change later. rwdEndTime and cumulateFinishCount are not constructor parameters
        // and keep their defaults.
        GetTimeInfos(isForever, beginTime, endTime, out timeInfo);
    }

    private void GetTimeInfos(bool isForever,int beginTime,int endTime,out string timeInfo)
    {
        if (isForever)
        {
            timeInfo = string.Empty;
        }
        else
        {
            // The times are seconds from the Unix epoch in UTC and are converted to local time.
            // Example: beginTime 86400 is one day after the epoch. Both dates use the localized
            // "ActivityWindowPrefab_TimeFormat" pattern and are joined with " to ".
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime beginDate = epoch.AddSeconds(beginTime).ToLocalTime();
            DateTime endDate = epoch.AddSeconds(endTime).ToLocalTime();
            timeInfo = beginDate.ToString(Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_TimeFormat")) + " to " + endDate.ToString(Singleton<UIText>.Instance.GetTextValue("ActivityWindowPrefab_TimeFormat"));
        }
    }
}

public class ActivityAct
{
    public int id = -1;
    public int index = -1;
    public int progTotal;
    public int progNow;
    public bool showProg;
    public string actTitle = string.Empty;
    public List<ActivityAward> awardList = new List<ActivityAward>();
    public AwardState awardState;
    public int actType;
    public int conditionCount;

    /// <summary>
    /// The parameter order differs from the field order: _type is stored in actType and state is
    /// stored in awardState.
    /// </summary>
    public ActivityAct(int _id, int _index, int _progTotal, int _progNow, int _type, int _conditionCount, bool _showProg, string _title, AwardState state)
    {
        id = _id;
        index = _index;
        progTotal = _progTotal;
        progNow = _progNow;
        showProg = _showProg;
        actTitle = _title;
        awardState = state;
        actType = _type;
        conditionCount = _conditionCount;
    }
}

public class ActivityAward
{
    public int id;
    public int count;
    public int time;

    /// <summary>
    /// Holds the award id, count and time as they are passed to ItemViewCtrl.UpdateAllUI.
    /// </summary>
    public ActivityAward(int _id, int _count, int _time)
    {
        id = _id;
        count = _count;
        time = _time;
    }
}

public class ActivityCumulate
{
    public int id = -1;
    public int taskCount = -1;
    public int count;
    public int time;
    public int multi = 1;
    public CumulateState getState;
    /// <summary>
    /// _task goes into taskCount and _state is cast to CumulateState without a check. The default
    /// multi of 1 is replaced by _multi.
    /// </summary>
    public ActivityCumulate(int _id, int _task, int _count, int _time, int _multi, int _state)
    {
        id = _id;
        taskCount = _task;
        count = _count;
        time = _time;
        multi = _multi;
        getState = (CumulateState)_state;
    }
}
