using CarRaceGlobal;
using System;

/// <summary>
/// 冠军赛赛季网络VO
/// </summary>
public class ChampionRaceNetVo
{
    /// <summary>
    /// 赛季ID
    /// </summary>
    private int _raceId;
    /// <summary>
    /// Setting a different id clears the cached config row so the next read looks it up again;
    /// setting the same id keeps the cache.
    /// </summary>
    public int raceId
    {
        get { return _raceId; }
        set 
        {
            if (_raceId == value)
            {
                return;
            }
            _raceId = value;
            // Without this reset, title, remark, tips and introduce would keep returning text from
            // the previous season.
            _cfgVo = null;
        }
    }

    /// <summary>
    /// 赛季名
    /// </summary>
    public string title { get { return cfgVo.raceName; } }

    /// <summary>
    /// 赛季描述
    /// </summary>
    public string remark { get { return cfgVo.raceRemark; } }

    /// <summary>
    /// 赛季tips描述
    /// </summary>
    public string tips { get { return cfgVo.tips; } }

    /// <summary>
    /// 赛季 历届英雄介绍
    /// </summary>
    public string introduce { get { return cfgVo.introduce; } }

    /// <summary>
    /// 赛季图片url
    /// </summary>
    public string url;

    /// <summary>
    /// 赛季奖励列表
    /// </summary>
    public ItemNetVo[] items;

    /// <summary>
    /// 赛季报名花费
    /// </summary>
    private ItemNetVo _costItem;
    /// <summary>
    /// Parsed once from the config ticket text in "itemId:count" form, for example "1001:50" gives
    /// id 1001 and count 50.
    /// </summary>
    public ItemNetVo costItem
    {
        get 
        {
            if (_costItem != null)
            {
                return _costItem;
            }
            string costText = cfgVo.ticket;
            // A ticket with no ':' gives one element, and costArray[1] then throws instead of
            // returning null.
            string[] costArray = costText.Split(':');
            int itemId;
            int itemCount;
            if (!int.TryParse(costArray[0], out itemId)
                ||!int.TryParse(costArray[1],out itemCount))
            {
                // An unparsable ticket returns null and is not cached, so every later read parses
                // the text again.
                return null;
            }
            _costItem = new ItemNetVo();
            _costItem.id = itemId;
            _costItem.count = itemCount;
            return _costItem;
        } 
    }

    /// <summary>
    /// 赛季开始时间戳
    /// </summary>
    public long starTimes;

    /// <summary>
    /// 赛季结束时间戳
    /// </summary>
    public long endTimes;

    /// <summary>
    /// 赛季时间描述
    /// </summary>
    public string RaceDate
    {
        get;
        set;
    }

    public string Time
    {
        get;
        set;
    }

    /// <summary>
    /// 赛季开始时间文本
    /// </summary>
    public string StartTime { get { return Utils.GetHourMin(starTimes, "{0:D2}:{1:D2}"); } }

    /// <summary>
    /// 赛季结束时间文本
    /// </summary>
    public string EndTime { get { return Utils.GetHourMin(endTimes, "{0:D2}:{1:D2}"); } }

    /// <summary>
    /// 赛季状态  0:未开启,隐藏 1:开启 2.锁定,前端显示置灰提示  前端校验服务器时间
    /// </summary>
    public int raceState;

    /// <summary>
    /// 赛季显示大图url，可没有，显示title
    /// </summary>
    public string picUrl;

    /// <summary>
    /// 赛季报名状态:0： 未开始报名 1：开始报名 
    /// </summary>
    public int raceOpenState;

    /// <summary>
    /// 是否显示赛季排名
    /// </summary>
    public bool isShowRank;

    /// <summary>
    /// 冠军人数
    /// </summary>
    public int campionNum;

    /// <summary>
    /// 赛季没开前人数最低要求
    /// </summary>
    public int waitNum = 1;

    public bool IsOpened { get { return raceState == 1; } }
    public bool IsLocked { get { return raceState == 2; } }
    public bool IsHided { get { return raceState == 0; } }
    /// <summary>
    /// False when the table has no row for raceId; title, remark, tips, introduce and costItem
    /// dereference cfgVo and throw in that case.
    /// </summary>
    public bool IsVaild { get { return (cfgVo!=null); } }
    public bool ChampoinHistoryShowed { get { return campionNum > 0; } }

    private ChampionRaceCfgVo _cfgVo;
    /// <summary>
    /// Loaded lazily from the table by raceId and cached until raceId changes.
    /// </summary>
    private ChampionRaceCfgVo cfgVo 
    { 
        get 
        {
            if (_cfgVo != null)
            {
                return _cfgVo;
            }
            _cfgVo = TableReader.GetInfo<ChampionRaceCfgVo>(raceId);
            return _cfgVo;
        } 
    }
}


/// <summary>
/// 任务
/// </summary>
public class ChampionTaskNetVo
{

}

/// <summary>
/// 冠军赛赛季历史记录VO
/// </summary>
public class ChampionRaceMessageVo
{
    /// <summary>
    /// 消息ID
    /// </summary>
    public int messageId;

    /// <summary>
    /// 对方玩家姓名
    /// </summary>
    public string playerName;

    /// <summary>
    /// 消息内容
    /// </summary>
    public string content;

    /// <summary>
    /// 消息? 没用
    /// </summary>
    public string msg;
}


/// <summary>
/// 历史记录奖励的一些信息
/// </summary>
public class ChampionRaceRewardVo
{

}
