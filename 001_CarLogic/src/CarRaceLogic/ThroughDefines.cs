/*
 * Holds the static state of the PVE route ("through") mode and the data types it uses. StyleInfo
 * holds one entry per section, and each entry holds that section's level cards. The lookup, unlock
 * and progress helpers take 1-based section and level numbers and turn them into list indices.
 * GetNextSectionLevel reads ThroughStyleNum, StyleInfo and the player's level, so these must be
 * filled in before UnLockNextSectionLevel or CalCurrentSection is called. Clear resets the
 * progress fields and StyleInfo but leaves the jump target, cached tables and reward objects as
 * they are. ThroughSpecialItemRace fills item-box results from fixed player and AI lists.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

/// <summary>
/// All useful members are static; the instance constructor does nothing.
/// </summary>
public class ThroughDefines
{
    /// <summary>
    /// section1 to section15 equal their section numbers; showSpecify is the value SetJumpTo stores
    /// to request a jump to jumpSectionID and jumpCheckpointID.
    /// </summary>
    public enum SceneSubID
    {
        none				= 0,
        section1            = 1,
        section2            = 2,
        section3            = 3,
        section4            = 4,
        section5            = 5,
        section6            = 6,
        section7            = 7,
        section8            = 8,
        section9            = 9,
        section10           = 10,
        section11		    = 11,
        section12		    = 12,
        section13	        = 13,
        section14	        = 14,
        section15           = 15,
        showSpecify         = 16,
    }

    public static List<int> cardAnimTag = null;//卡片动画显示标识 0：默认全部显示 1：无新卡卡包显示 2:新卡卡包显示

    public static int CurrentStyle = -1;//进度条的风格ID
    public static int CurrentCard = -1;//进度条的卡片ID

    public static int SectionId = -1;

    public static int LevelId = -1;

    /// <summary>
    /// GetNextSectionLevel treats this as the 1-based number of the last open section and reads
    /// StyleInfo[ThroughStyleNum - 1], so it has to lie between 1 and StyleInfo.Count when that
    /// method runs.
    /// </summary>
    public static int ThroughStyleNum = -1;//同一时刻开启的路线风格数量
    /// <summary>
    /// Index i holds section i + 1. Clear assigns a new empty list instead of clearing this one, so
    /// code still holding the old list keeps its contents.
    /// </summary>
    public static List<ThroughStyleInfo> StyleInfo = new List<ThroughStyleInfo>();

    public static int NewOpenSection = -1;//新打开的章节(第三方分享通关章节奖励用)
    public const int MaxSectionCount = 20;
    //绿色竞速赛，关数，变量
    public static int sweptDiamondPrice;


    /// <summary>
    /// SetJumpTo changes this together with both jump ids, so a reader that sees showSpecify also
    /// finds a matching target.
    /// </summary>
    public static SceneSubID subID = SceneSubID.none;
    public static int jumpSectionID = 4;
    public static int jumpCheckpointID = 4;



    public static ThroughSweptReward sweptReward = new ThroughSweptReward();
    public static ThroughSectionGift sectionGift = new ThroughSectionGift();






    /// <summary>
    /// Filled lazily by InitConditionDetailTable.
    /// </summary>
    public static ConditionDetailTable conditionTable = new ConditionDetailTable();

    /// <summary>
    /// The 3 is only an initial capacity; the list starts empty.
    /// </summary>
    public static List<string> conditionList = new List<string>(3);
    public static List<string> sectionName = new List<string>();


    public static int remainTimes = 0;
    public static int totalTimes = 0;



    public static ThroughCardInfo FightCard = null;

    public static ThroughStyleInfo GiftCard = null;
    public static int GiftType = 1;


    /// <summary>
    /// 表格
    /// </summary>
    public static List<SectionMainTableVo> MainTable = null;


    public static int ScrollSectionId = -1;

    public ThroughDefines()
    {

    }

    /// <summary>
    /// Resets the card animation tags, progress ids, style count, style list and newly opened
    /// section. subID, the jump ids, conditionTable, MainTable, the reward and gift objects and the
    /// counters keep their values.
    /// </summary>
    public static void Clear()
    {
        cardAnimTag = null;	//卡片动画显示标识

        CurrentStyle = -1;
        CurrentCard = -1;

        SectionId = -1;
        LevelId = -1;

        ThroughStyleNum = -1;
        StyleInfo = new List<ThroughStyleInfo>();

        NewOpenSection = -1;
    }

    static public void InitConditionDetailTable()
    {
        // Loading only when the table is empty keeps repeated calls from appending the same rows
        // twice. If a load adds nothing, the next call tries again.
        if (conditionTable.Count() == 0)
        {
            XmlOperation.Instance.LoadXMLPVEConfig(ref conditionTable);
        }
    }

    //---------路线-------------------

    //section，第几路线（从1开始）
    //level，每条线第几个关卡（从1开始）
    public static ThroughCardInfo GeLevelInfo(int section, int level)
    {
        // Converts the 1-based arguments to list indices. For example, section 2 and level 3 read
        // StyleInfo[1].CardInfo[2].
        section--;
        level--;

        if (section >= ThroughDefines.StyleInfo.Count)
            return null;

        ThroughStyleInfo ThroughStyle = ThroughDefines.StyleInfo[section];

        // The upper bound comes from ThroughCardNum_OneStyle, not CardInfo.Count, so indexing
        // relies on CardInfo holding at least that many cards.
        if (level >= ThroughStyle.ThroughCardNum_OneStyle)
            return null;

        return ThroughStyle.CardInfo[level];
    }

    /// <summary>
    /// A level that GeLevelInfo cannot find counts as not 3-star.
    /// </summary>
    public static bool Is3Star(int section, int level)
    {
        ThroughCardInfo cardInfo = GeLevelInfo(section, level);

        if (cardInfo == null)
            return false;

        return cardInfo.cardStar >= 3;
    }



    /// <summary>
    /// A level that cannot be found counts as locked. Lock state 0 means locked, as in
    /// ThroughCardInfo.IsLock, and UnLockNextSectionLevel writes 1.
    /// </summary>
    public static bool IsLocked(int section, int level)
    {
        ThroughCardInfo cardInfo = GeLevelInfo(section, level);

        if (cardInfo == null)
            return true;

        return cardInfo.cardLockState == 0;
    }



    /// <summary>
    /// 章节信息
    /// </summary>
    /// <returns></returns>
    public static List<SectionIndexTableVo> GetSectionIndexs()
    {
        // GetSectionIndex and SectionName call this and search the returned list linearly by
        // SectionId.
        return TableReader.GetInfos<SectionIndexTableVo>();
    }

    /// <summary>
    /// 章节信息
    /// </summary>
    /// <param name="sectionId"></param>
    /// <returns></returns>
    public static SectionIndexTableVo GetSectionIndex(int sectionId)
    {
        List<SectionIndexTableVo> list = GetSectionIndexs();
        // Returns null when no row has this SectionId.
        return list.Find(lhs => lhs.SectionId == sectionId);
    }

    /// <summary>
    /// 获取当前的关卡信息
    /// </summary>
    /// <param name="title"></param>
    /// <returns></returns>
    public static ThroughStyleInfo GetSection(string title)
    {
        // Returns the first style whose MainTitle matches, or null.
        return StyleInfo.Find(lhs => lhs.MainTitle == title);
    }

    public static ThroughStyleInfo GetSection(int id)
    {
        // Identifies a section by the style id of its first card, so every style in the list needs
        // at least one card for this search.
        return StyleInfo.Find(lhs => lhs.CardInfo[0].cardStyleID == id);
    }

    public static string SectionName(int sectionId)
    {
        List<SectionIndexTableVo> list = GetSectionIndexs();
        // The Find result is used directly, so sectionId must be present in the section index
        // table.
        return list.Find(lhs => lhs.SectionId == sectionId).Name;
    }

    public static string SectionLevelStory(int sectionId, int levelId)
    {
        // The main table is read once and then reused from MainTable; nothing here refreshes it.
        if (MainTable == null)
        {
            MainTable = TableReader.GetInfos<SectionMainTableVo>();
        }
        SectionMainTableVo info = MainTable.Find(lhs => lhs.section_id == sectionId && lhs.level_id == levelId);
        if (info == null)
        {
            // A missing row produces a debug message and the literal string "none".
            MsgBox.ShowDebug("找不到" + sectionId + "-" + levelId + "事故");
            return "none";
        }
        if (string.IsNullOrEmpty(info.describe))
        {
            // An empty description is reported but still returned as it is.
            MsgBox.ShowDebug("" + sectionId + "-" + levelId + "事故内容为空串");
        }
        return info.describe;
    }
    /// <summary>
    /// 把表格的完整ID（eg 106）分解路线Id和关卡Id
    /// </summary>
    public static void GetSection(int subId, out int sectionId, out int levelId)
    {
        // For example, 106 splits into section 1 and level 6. This round-trips with ConvertToSubId
        // only while levelId stays below 100.
        sectionId = subId / 100;
        levelId = subId % 100;
    }
    /// <summary>
    /// 把路线ID和关卡ID组成完整ID方便表格查数据用(eg 106)
    /// </summary>
    public static int ConvertToSubId(int sectionId, int levelId)
    {
        // For example, section 12 and level 10 give 1210.
        return sectionId * 100 + levelId;
    }
    /// <summary>
    /// 跳转关卡
    /// </summary>
    public static void SetJumpTo(int sectionId, int levelId)
    {
        subID = SceneSubID.showSpecify;
        jumpSectionID = sectionId;
        jumpCheckpointID = levelId;
    }
    /// <summary>
    /// 设置关卡类型图标
    /// </summary>
    public static void SetLeveSprite(UISprite spRaceModel, int raceMode)
    {
        // Several modes share an icon (45 and 20, and 71 to 73 with 10). Any other unlisted mode
        // also gets the default icon but logs an error.
        switch (raceMode)
        {
            case 10:
                spRaceModel.spriteName = "PVEScene_jingsusaiico_Background_Normal";
                break;

            case 30:
                spRaceModel.spriteName = "PVEScene_jishiico_Background_Normal";
                break;

            case 45:
            case 20:
                spRaceModel.spriteName = "PVEScene_daojuico_Background_Normal";
                break;

            case 60:
                spRaceModel.spriteName = "PVEScene_pkico_Background_Normal";
                break;

            case 41:
                spRaceModel.spriteName = "PVEScene_hudunico_Background_Normal";
                break;

            case 42:
                spRaceModel.spriteName = "PVEScene_daodanico_Background_Normal";
                break;

            case 43:
                spRaceModel.spriteName = "PVEScene_xiangjiaopiico_Background_Normal";
                break;

            case 44:
                spRaceModel.spriteName = "PVEScene_moyuico_Background_Normal";
                break;

            case 51:
                spRaceModel.spriteName = "PVEScene_danqiico_Background_Normal";
                break;

            case 52:
                spRaceModel.spriteName = "PVEScene_fanxiangmoguiico_Background_Normal";
                break;

            default:
                // Modes 71 to 73 get the same icon as mode 10 without logging.
                if (71 <= raceMode && raceMode <= 73)
                {
                    spRaceModel.spriteName = "PVEScene_jingsusaiico_Background_Normal";
                }
                else
                {
                    spRaceModel.spriteName = "PVEScene_jingsusaiico_Background_Normal";
                    D.LogError("Dev: UpdateLevelInfo(): Unknow race mode = " + raceMode);
                }
                break;
        }

    }
    //章节是否有礼包
    public static bool HadGift(int sectionId)
    {
        // Finds the section by its first card's style id, not by list position. The result is true
        // as soon as any giftStatus entry equals 1.
        ThroughStyleInfo style = ThroughDefines.GetSection(sectionId);
        bool hasGift = false;
        for (int i = 0, length = style.giftStatus.Count; i < length; ++i)
        {
            if (style.giftStatus[i] == 1)
            {
                hasGift = true;
                break;
            }
        }
        return hasGift;
    }


    //基础奖励
    public static int GetRewardBaseCount(int section, int level,int rewwardId)
    {
        // Returns the count of the first reward item whose template id matches, or 0. For example,
        // with items (1001, 5) and (1002, 3), asking for 1002 returns 3.
        ThroughCardInfo cardInfo = GeLevelInfo(section,level);
        List<ThroughCardInfo.RewardItem> items = cardInfo.rewardItems;
        for (int rewardIndex = 0, count = items.Count; rewardIndex < count; rewardIndex++)
        {
            if (items[rewardIndex].templateID == rewwardId)
            {
                return items[rewardIndex].count;
            }
        }
        return 0;
    }

    /// <summary>
    /// 章节和关卡解锁
    /// </summary>
    /// <returns></returns>
    public static void GetNextSectionLevel(int section, int level, ref int nextSection, ref int nextLevel)
    {
        // Non-positive input leaves nextSection and nextLevel as the caller passed them, which is
        // why callers seed them with -1 and test for <= 0 afterwards.
        if(section <= 0 || level <= 0)
        {
            return;
        }
        if (StyleInfo == null || StyleInfo.Count <= 0 )
        {
            return;
        }
        // Past the last section, or on the last section beyond its level count, the result clamps
        // to the last level of the last section. For example, with ThroughStyleNum 3 and 5 levels
        // in section 3, both (3, 6) and (4, 1) give (3, 5).
        if (section > ThroughStyleNum || (section >= ThroughStyleNum && level > StyleInfo[ThroughStyleNum-1].ThroughCardNum_OneStyle))
        {
            nextSection = ThroughStyleNum;
            nextLevel = StyleInfo[ThroughStyleNum-1].ThroughCardNum_OneStyle;
        }
        else 
        {
            // The player only advances when their level meets the current section's unlock level;
            // otherwise the outputs stay untouched. The next level defaults to the same section,
            // level + 1.
            if (section-1 < StyleInfo.Count && Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level >= StyleInfo[section-1].playerLevelToUnlock)
            {
                nextSection = section;
                nextLevel = level+1;                
                // StyleInfo[nextSection] is the following section, because nextSection is still
                // 1-based here. For example, if section 2 has 5 levels, (2, 5) moves to (3, 1)
                // when the player's level meets section 3's requirement. Otherwise it stays (2,
                // 6), and the clamp below turns that into (2, 5).
                if(level+1 > StyleInfo[section-1].ThroughCardNum_OneStyle && nextSection < ThroughDefines.StyleInfo.Count &&Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level >= StyleInfo[nextSection].playerLevelToUnlock)
                {
                    nextSection = section+1;
                    nextLevel = 1;
                }
            }
        }
        // Final clamp: the section never exceeds ThroughStyleNum, and the level never exceeds that
        // section's level count.
        nextSection = Mathf.Min(nextSection, ThroughStyleNum);
        if(nextSection >= 0 && nextSection <= StyleInfo.Count)
        {
             nextLevel = Mathf.Min(nextLevel, StyleInfo[nextSection - 1].ThroughCardNum_OneStyle);
        }
       
    }

    /// <summary>
    /// Sets the computed next card's lock state to 1 (unlocked). It returns true whenever a
    /// positive next position was found, even if bounds stop the card from changing.
    /// </summary>
    public static bool UnLockNextSectionLevel(int section,int level)
    {
        if(section <= 0 || level <= 0)
        {
            return false;
        }
        // Seeded with -1 so outputs that GetNextSectionLevel leaves untouched fail the check
        // below.
        int nextSection = -1;
        int nextLevel = -1;
        GetNextSectionLevel(section, level, ref nextSection, ref nextLevel);
        if(nextSection <=0 || nextLevel <=0)
        {
            return false;
        }
        if(nextSection <= StyleInfo.Count)
        {
            ThroughStyleInfo nextStyle = StyleInfo[nextSection - 1];
            // This bound uses the real CardInfo.Count rather than the declared level count.
            if(nextLevel <= nextStyle.CardInfo.Count)
            {
                nextStyle.CardInfo[nextLevel - 1].cardLockState = 1;
            }
        }
        return true;
    }
    /// <summary>
    /// 根据进度计算进度条的风格ID和关卡ID
    /// </summary>
    public static void CalCurrentSection()
    {
        // Works from the stored SectionId and LevelId, so they must be set first. After Clear they
        // are -1, and the early return leaves CurrentStyle and CurrentCard at their previous
        // values.
        int section = ThroughDefines.SectionId;
        int level = ThroughDefines.LevelId;
        int nextSection = -1;
        int nextLevel = -1;
        GetNextSectionLevel(section, level, ref nextSection, ref nextLevel);
        if(nextSection <= 0 || nextLevel <=0)
        {
            return;
        }
        if (nextSection <= StyleInfo.Count)
        {
            ThroughStyleInfo nextStyle = StyleInfo[nextSection - 1];
            if (nextLevel <= nextStyle.CardInfo.Count)
            {
                // The progress bar points at the level after the stored progress, or at the
                // clamped last level.
                CurrentStyle = nextSection;
                CurrentCard = nextLevel;
            }
        }
    }
    //查看关卡3key状态的时候，发生加卡的操作就重新请求
    public static void ReqPveList(int level)
    {
        List<ThroughStyleInfo> styles = ThroughDefines.StyleInfo;
        // Sends ThroughMainSend(0) once when the given level equals any section's unlock level;
        // otherwise nothing is sent.
        for (int i = 0, count = styles.Count; i < count; ++i)
        {
            if (level == styles[i].playerLevelToUnlock)
            {
                ThroughSend.ThroughMainSend(0);
                break;
            }
        }
    }
}


public class ThroughSweptReward
{
    public class SweptRewardItem
    {
        public int templateID;	//物品ID
        public int count;			//物品数量
        public int validDate;		//过期时间,单位秒
    }

    public int goldCount;				//可获得金币数量
    public int exp;					//可获得的经验值
    public int actualSweptCount;		//实际扫荡次数
    /// <summary>
    /// 50 is only an initial capacity; the list starts empty.
    /// </summary>
    public List<SweptRewardItem> items = new List<SweptRewardItem>(50);
}

public class ThroughSectionGift
{
    public class Item
    {
        public int templateID;	//物品ID
        public int count;	//物品数量
        public int validDate;	//过期时间
    }

    public int giftType;			//何种礼包
    public int giftStatus;			//是否领取：1 已领取   0 未领取
    public int primaryStar;		//初级礼包需要的星星数量
    public int seniorStar;		//高级礼包需要的星星数量
    public List<Item> items = new List<Item>(50);
}

public class ConditionDetail
{
    public int conditionID;
    public int argCount;
    public string desc;
}

/// <summary>
/// A linear list of condition rows. Add does not check for duplicates, so Find returns the earliest
/// row with a matching id, or null when none matches.
/// </summary>
public class ConditionDetailTable
{
    private List<ConditionDetail> datas = new List<ConditionDetail>(50);
    public ConditionDetail Find(int ID)
    {
        ConditionDetail ret = null;
        foreach(var d in datas)
        {
            if(d.conditionID == ID)
            {
                ret = d;
                break;
            }
        }
        return ret;
    }
    public int Count()
    {
        return datas.Count;
    }
    public void Add(ConditionDetail detail)
    {
        datas.Add(detail);   
    }
    public void Clear()
    {
        datas.Clear();
    }
}
/// <summary>
/// The declared level count and CardInfo.Count are separate values, and the helpers above use both
/// as bounds.
/// </summary>
public class ThroughStyleInfo
{
    public string MainTitle = string.Empty;//主卡片的名字
    public int ThroughCardNum_OneStyle;//当前路线的关卡数
    /// <summary>
    /// Card i holds level i + 1; the 5 is only an initial capacity.
    /// </summary>
    public List<ThroughCardInfo> CardInfo = new List<ThroughCardInfo>(5);

    public int currentStar;		//该风格的卡片一共获得多少星星
    public int totalStar;			//该风格的卡片所有可获卡片的星星
    public int playerLevelToUnlock;//解锁所需玩家等级
    public List<int> giftStatus = new List<int>(5);//13章的礼包状态数组
    public List<int> giftStar = new List<int>(5);//13章的3星数量
}

public class ThroughCardInfo
{
    public class RewardItem
    {
        public int templateID;	//奖品
        public int count;			//确切的数量
        public int validDate;		//物品过期时限
        public GameObject ui;		//debug 用的资源指针
    }
    public int cardStyleID = -1;		//Style

    public int cardID = -1;				//identify

    public int cardMapID = -1;


    public string name = string.Empty;
    public int cardMapLap = 2;
    public int cardRaceMode = -1;
    public int cardStar = -1;

    public List<RewardItem> rewardItems = new List<RewardItem>(3);

    /// <summary>
    /// 0 means locked (IsLock) and 1 is written on unlock. The default -1 counts as neither locked
    /// nor unlocked for IsLock.
    /// </summary>
    public int cardLockState = -1;

    public int stamina;//消耗体力值

    public Transform Trans;

    public string judgeStarCondition;//评定一星条件，二星条件，三星条件

    public int rewardItemCount;//基本奖励物品的数量标识 0-4 奖励4个如果是15个的话标识为4

    public int racedCount; //扫荡次数

    public int maxRaceCount;//最大扫荡次数 每次跑地图的时候获取，一次23次， 自动扫荡次数用

    public bool IsLock()
    {
        return cardLockState == 0;
    }
}
/// <summary>
///  AI选手
/// </summary>
public class ThroughAIInfo
{
    public int playerId { get; set; }

    public string playerName { get; set; }

    protected string _appearString;
    /// <summary>
    /// 外观字符串
    /// </summary>
    public string appearString
    {
        get
        {
            return _appearString;
        }
        set
        {
            _appearString = value;
            // The outfit is parsed with the current playerSex, so playerSex must be set before
            // appearString. Changing the sex later does not re-parse Clothes.
            Clothes = Utils.AnalyzeApearStringSuit(_appearString, playerSex);
        }
    }
    /// <summary>
    /// Ai真身
    /// </summary>
    public int robotId { get; set; }

    protected int _carId;
    /// <summary>
    /// 赛车Id
    /// </summary>
    public int carId
    {
        get
        {
            return _carId;
        }
        set
        {
            _carId = value;
            // Each assignment builds a new CarVO, so TheCarVo always follows the last carId set.
            TheCarVo = new CarVO(_carId);
        }
    }

    /// <summary>
    /// 性别
    /// </summary>
    public int playerSex { get; set; }

    /// <summary>
    /// 解析后的服饰
    /// </summary>
    public string[] Clothes { get; protected set; }

    /// <summary>
    /// 赛车对象
    /// </summary>
    public CarVO TheCarVo { get; protected set; }
}

/// <summary>
/// 接收pve信息
/// </summary>
public class ThroughRaceInfoReceiveData
{
    /// <summary>
    /// -1失败，2胜利，20超时
    /// </summary>
    public int raceMode = 2;
    /// <summary>
    /// 地图
    /// </summary>
    public int mapId = -1;
    /// <summary>
    /// 地图圈数
    /// </summary>
    public int mapLap = -1;
    /// <summary>
    /// 排名 
    /// </summary>
    public int ranking = -1;
    /// <summary>
    /// 积分 
    /// </summary>
    public int score = -1;
    /// <summary>
    /// 总奖励条数
    /// </summary>
    public int waitrewardsCount = -1;
    public List<int> itemIds;
    public List<int> amounts;
    public List<int> limits;
}

public class SectionCardSendInfo
{
    public int itemTemplateID;		//卡片ID
    public int cardStyleID = -1;//风格ID
    public int cardID = -1;//卡片ID
}

namespace CarRaceLogic
{
    /// <summary>
    /// Special item race. The human's item boxes give an item from PlayerItems, and AI pickups use
    /// AIItems. In BANANA_AND_FOG mode, a fog taking effect on a car lays a fog-collide item behind
    /// it.
    /// </summary>
    public class ThroughSpecialItemRace : ThroughItemRaceBase
    {
        public enum SpecialType
        {
            NORMAL = 0,
            BANANA_AND_FOG =1
        }

        public SpecialType RaceType;
        public List<RaceItemId> PlayerItems = new List<RaceItemId>();
        public List<RaceItemId> AIItems = new List<RaceItemId>();

        public override void OnCarLoadFinish(CarView v)
        {
            base.OnCarLoadFinish(v);
            if (v.CarPlayerType == PlayerType.HUMAN)
            {
                // Only the human car's item-box hook is replaced; AI cars go through AIGetItemId
                // instead.
                v.carState.CallBacks.OnToggleItemBox += onToggleItembox;
            }
            if (RaceType == SpecialType.BANANA_AND_FOG)
            {
                // In BANANA_AND_FOG mode every loaded car gets the item-effect hook.
                v.carState.CallBacks.OnAffectedByItem += OnAffectedByItem;
            }
        }

        protected override RaceItemId AIGetItemId(CarState aiCar)
        {
            if (AIItems.Count == 0)
                return RaceItemId.UNDEFINED;
            // The pick comes from milliseconds since startup modulo the list size. For example,
            // 12.3456 s gives 12345, and with 4 items 12345 % 4 selects index 1. An empty list
            // yields UNDEFINED.
            return AIItems[(int)(UnityEngine.Time.realtimeSinceStartup * 1000) % AIItems.Count];
        }

        RaceItemId PlayerGetItemId()
        {
            if (PlayerItems.Count == 0)
                return RaceItemId.UNDEFINED;
            return PlayerItems[(int)(UnityEngine.Time.realtimeSinceStartup * 1000) % PlayerItems.Count];
        }

        protected void OnAffectedByItem(RaceItemId id, CarState car, ItemCallbackType type, object param)
        {
            if (RaceType == SpecialType.BANANA_AND_FOG && id == RaceItemId.FOG && type == ItemCallbackType.ON_EFFECT)
            {
                RaceItemBase item = RaceItemFactory.BuildItemById(RaceItemId.FOG_COLLIDE);
                if (item != null)
                {
                    ItemParams toggleParam = new ItemParams();
                    // Places the fog-collide item 10 units behind the car, opposite its direction
                    // of travel. At zero velocity the normalized vector is zero, so the item sits
                    // at the car's position.
                    toggleParam.position = car.transform.position + -10 * car.velocity.normalized;
                    toggleParam.user = car;
                    item.Toggle(toggleParam);
                }
            }
        }
        /// <summary>
        /// The ref parameter replaces the item the box would otherwise give.
        /// </summary>
        protected void onToggleItembox(CarState car, ref RaceItemId id)
        {
            id = PlayerGetItemId();
        }
    }
}
