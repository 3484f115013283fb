/*
 * Holds the client-side state of the guild weekly-mileage feature: two table-row types read
 * through TableReader, and a lazily created singleton that indexes those rows and stores the
 * latest server values. The constructor indexes milestone rows by id and limit rows both by id and
 * by their milestone field. InitInfo and SetWeekMilePointInfo overwrite fields from network
 * packets, and the panel and car marker read those fields directly. The limit row's desc serves as
 * a format template that GetCurMileageGifeSetting fills with the formatted reward value.
 */
using UnityEngine;
using NetModule;
using System.Collections.Generic;

/// <summary>
/// Milestone row keyed by id; the panel reads ids 1 to 5.
/// </summary>
[TableFile(PK = "id")]
public class GuildMileageDate : DUniqueInfo
{
    public int id;
    public int milestone;
    public string name;
    public int package;
    public int welfare;
    public float welfare_value;
    public string package_desc;
    public string welfare_desc;
}
/// <summary>
/// Limit-condition row; its milestone field serves as the reward-type key, not a distance.
/// </summary>
[TableFile(PK = "id")]
public class GuildMileagelimits : DUniqueInfo
{
    public int id;
    public int milestone;
    public string name;
    public int min;
    public int max;
    public int value;
    public string desc;
}

public class UIGuildMileageDate
{
    static UIGuildMileageDate _instance = null;

    public int curTarget;//当前目前的的周目标累计里程，最新值
    public int lastTarget;//上周我的周目标累计里程
    public List<int> status = null;//领取的状态，对应于5个目标，按顺序返回（列表数据）
    public List<int> targets = null;//目标列表，列表数据：让前端知道这条数据对应于哪个目标
    public Dictionary<int, int> DefaultLimitSets = null;//取回的已设置的默认条件
    public int rewardType = 1;//奖励类型  1.按个人累积公里 2按赛车总数 3.等级限制 4.VIP  5排名 6官衔 7赛季 8资产
    public int rewardValue = 0;//奖励值
    public int multi;//每周里程多倍的标志
    public bool canSetting;//权限判断，普通成员（除局长和副局长）是不能设置条件的

    /// <summary>
    /// Maps each id from targets to the status at the same position; filled only when the packet
    /// has exactly five statuses.
    /// </summary>
    public Dictionary<int, int> statusDictionary = new Dictionary<int, int>();

    public Dictionary<int, GuildMileageDate> ListGuildMileageDate;
    public Dictionary<int, GuildMileagelimits> ListGuildMileagelimitsDate;
    public Dictionary<int, int> ListGuildMileagelimitsMilestoneToId;


    /// <summary>
    /// Duplicate ids in either table, or duplicate milestone values in the limit table, make Add
    /// throw and the singleton fails to build.
    /// </summary>
    private UIGuildMileageDate()
    {
        ListGuildMileageDate = new Dictionary<int, GuildMileageDate>();
        ListGuildMileagelimitsDate = new Dictionary<int, GuildMileagelimits>();
        ListGuildMileagelimitsMilestoneToId = new Dictionary<int, int>();
        List<GuildMileageDate> infos = TableReader.GetInfos<GuildMileageDate>();
        foreach (GuildMileageDate info in infos)
        {
            ListGuildMileageDate.Add(info.id, info);
        }
        List<GuildMileagelimits> limitInfos = TableReader.GetInfos<GuildMileagelimits>();
        foreach (GuildMileagelimits info in limitInfos)
        {
            ListGuildMileagelimitsDate.Add(info.id, info);
            ListGuildMileagelimitsMilestoneToId.Add(info.milestone, info.id);
        }
    }

    /// <summary>
    /// Created on first access; creation has no locking.
    /// </summary>
    public static UIGuildMileageDate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UIGuildMileageDate();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Formats the given value without the description template: key 7 uses the season rank
    /// description, 6 the official-level name, any other key prints the number; an unknown
    /// rewardType throws KeyNotFoundException.
    /// </summary>
    public string GetCurMileageGifeSetting(int rewardType, int rewardValue)
    {
        string curValue;
        var model = ListGuildMileagelimitsDate[ListGuildMileagelimitsMilestoneToId[rewardType]];
        if (model.milestone == 7)
        {
            curValue = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(rewardValue).des;
        }
        else if (model.milestone == 6)
        {
            curValue = GuildDefine.GetOfficialLevel(rewardValue);
        }
        else
        {
            curValue = rewardValue.ToString();
        }
        return curValue;
    }
    /// <summary>
    /// Same value formatting on the stored rewardType and rewardValue, then inserted into the {0}
    /// of that type's desc.
    /// </summary>
    public string GetCurMileageGifeSetting()
    {
        string curValue;
        var model = ListGuildMileagelimitsDate[ListGuildMileagelimitsMilestoneToId[rewardType]];
        if (model.milestone == 7)
        {
            curValue = Singleton<MatchConfig>.Instance.GetSeasonRankInfo(rewardValue).des;
        }
        else if (model.milestone == 6)
        {
            curValue = GuildDefine.GetOfficialLevel(rewardValue);
        }
        else
        {
            curValue = rewardValue.ToString();
        }
        return string.Format(GetMileageGifeSetting(rewardType), curValue);
    }
    public string GetMileageGifeSetting(int milestone)
    {
        return ListGuildMileagelimitsDate[ListGuildMileagelimitsMilestoneToId[milestone]].desc;
    }

    public void InitInfo(NetPacket pack)
    {
        // Cleared first, so a packet with missing or mismatched lists leaves no statuses.
        statusDictionary.Clear();

        curTarget = pack.GetField<int>("curTarget");
        lastTarget = pack.GetField<int>("lastTarget");
        status = pack.GetField<List<int>>("status");
        targets = pack.GetField<List<int>>("targets");
        if (status != null && targets != null)
        {
            if (status.Count == 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    statusDictionary.Add(targets[i], status[i]);
                }
            }
        }
        rewardType = pack.GetField<int>("rewardType");
        rewardValue = pack.GetField<int>("rewardValue");
        multi = pack.GetField<int>("multi");
        // Only a setPower of exactly 1 grants setting access.
        canSetting = (pack.GetField<int>("setPower") == 1 ? true : false);
        List<int> listSetType = pack.GetField<List<int>>("lastLimitSetTypes");
        List<int> listSet = pack.GetField<List<int>>("lastLimitSets");
        // Rebuilt on every packet; types and values are paired by position, so lastLimitSets needs
        // at least as many entries as lastLimitSetTypes.
        DefaultLimitSets = new Dictionary<int, int>();
        for (int i = 0; i < listSetType.Count; i++)
        {
            DefaultLimitSets.Add(listSetType[i], listSet[i]);
        }
    }
    /// <summary>
    /// Only updates curTarget; returns the message list, possibly null, for the panel to show.
    /// </summary>
    public List<string> SetWeekMilePointInfo(NetPacket pack)
    {
        curTarget = pack.GetField<int>("curTarget");
        List<string> list = pack.GetField<List<string>>("msg");
        return list;
    }
}
