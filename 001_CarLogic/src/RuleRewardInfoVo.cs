using System.Collections.Generic;

/// <summary>
/// Rank reward rule row. It derives from DBaseInfo rather than DUniqueInfo and declares no primary
/// key, so TableReader keeps its rows in a list in table order.
/// </summary>
[TableFile]
public class RuleRewardInfoVo:DBaseInfo
{
    [TableColumn(Name = "raceType")]
    public int raceType; //比赛类型

    [TableColumn(Name = "rankUp")]
    public int rankUp; //从第几名

    [TableColumn(Name = "rankDown")]
    public int rankDown; //到第几名

    [TableColumn(Name = "reward", Sp = ";")]
    public string[] reward;//领取奖励ID

    [TableColumn(Name = "endingTitle")]
    public string endingTitle; //获得的头衔

    [TableColumn(Name = "encouragement")]
    public string encouragement;

    /// <summary>
    /// Not declared with TableColumn, so it is filled only if the table has a column named
    /// rewardVoList. Nothing in this class sets it.
    /// </summary>
    public List<RankRewardVo> rewardVoList;

    public static List<RuleRewardInfoVo> getByRaceType(int type)
    {
        // Scans every cached row on each call and returns a new list of the rows for that race
        // type, which is empty when none match.
        return TableReader.GetInfos<RuleRewardInfoVo>(info => info.raceType == type);
    }
}
