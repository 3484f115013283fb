/*
 * Plain data holders for the activity screen: activity and gift entries, gift items, rank award
 * tiers and rank lists. The only logic is GiftItem's string constructor, which reads a
 * colon-separated item description.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityData
{
    /// <summary>
    /// Integer ids and types start at -1 until they are assigned.
    /// </summary>
    public int _type = -1;
    public int _idx = -1;
    public List<GiftUnit> _giftUnitList = new List<GiftUnit>();
    public string _iconName;
    public string _title;
    public string _subTitle;
    public string _timeInfo;
    public string _contentInfo;
    public string _limitTime;
    public bool _canGet;
}

/// <summary>
/// One gift entry: its ids, time fields, display texts, jump info, rank and upgrade values, award
/// state and the list of GiftItem rewards.
/// </summary>
public class GiftUnit
{
    public int _id = -1;
    public int _idx = -1;
    public int _subIdx = -1;
    public int _type = -1;
    public int _beginTime;
    public int _endTime;
    public int _rwdEndTime;
    public List<GiftItem> _giftItemList = new List<GiftItem>();
    public string _iconName;
    public string _title;
    public string _subTitle;
    public string _timeInfo;
    public string _contentInfo;
    public string _limitTime;
    public string _des = string.Empty;
    public string _rewardDes = string.Empty;
    public string _strJumpInfo;
    public string _showBg;
    public int _rank;
    public int _toUpgrade;
    public string _upgradeStr;
    public AwardState _awardState;
}

public class GiftItem
{
    public string iconName;
    public int itemId;
    public int giftCount;
    public int giftDay;

    public GiftItem()
    {

    }

    public GiftItem(string str)
    {
        // The expected form is "itemId:count:day". Example: "1001:5:7" gives itemId 1001,
        // giftCount 5 and giftDay 7. Each part goes through int.Parse.
        string[] strs = str.Split(new char[] { ':' });
        if(strs.Length < 3)
        {
            D.LogError("=== wrong: str = " + str);
        }
        itemId = int.Parse(strs[0]);
        giftCount = int.Parse(strs[1]);
        giftDay = int.Parse(strs[2]);
    }
}

/// <summary>
/// Holds the player's current rank and value together with a list of award tiers.
/// </summary>
public class ActivityRankAwardDec
{
    public int curRank;
    public int curData;
    public List<ActivityRankAwardDecUnit> rankAawrdList = new List<ActivityRankAwardDecUnit>();
}

/// <summary>
/// One tier: the from and to values, a reward count and the items given for it.
/// </summary>
public class ActivityRankAwardDecUnit
{
    public int from;
    public int to;
    public int rewardCount;
    public List<ActivityRankAwardDecItem> awardDecItemList = new List<ActivityRankAwardDecItem>();
}

public class ActivityRankAwardDecItem
{
    public int rewardId;
    public int rewardValue;
    public int rewardDay;
}

/// <summary>
/// Holds rank display data: the current rank and value, two heading strings, and the lists of names
/// and ints.
/// </summary>
public class ActivityRankData
{
    public int curRank;
    public int curData;
    public string rankTitle = string.Empty;
    public string dataTitle = string.Empty;
    public List<string> names = new List<string>();
    public List<int> data = new List<int>();
}
