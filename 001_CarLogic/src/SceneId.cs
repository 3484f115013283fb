using UnityEngine;

/// <summary>
/// 场景ID
/// </summary>
public enum SceneId
{
	/// <summary>
	/// None is -1, so LoginUpdate is implicitly 0 and Task ends the first run at 10.
	/// </summary>
	None = -1,
    /// <summary>
    /// Members between explicit values are implicit; inserting one shifts every id up to the next
    /// explicit value.
    /// </summary>
    LoginUpdate,
	Login,
	Main,
	Pvp,
	Shop,
	CommonRace,
	Guild,
	CreateCharactor,
	PersonInfo,
	BackPack,
	Task,	
	/// <summary>
	/// Rank jumps to 12, leaving 11 unused; Recharge follows as 13.
	/// </summary>
	Rank = 12,
	Recharge,		
	/// <summary>
	/// Friend is set to 15, so 14 is unused; Setting through Sociality run 16 to 22.
	/// </summary>
	Friend = 15,	
	Setting,
	Chat,
	ChampionRace,	
	Through,	//闯关
    DailySign, //签到
	GrabParking, // 抢占泊车
	Sociality,
    /// <summary>
    /// RaceMode pins 24, skipping 23; the members after it count up to 37.
    /// </summary>
    RaceMode = 24,
    DriveLicense,
    SceneSub,
    PopSub,
    Announcement,
    Mail,
    MailEx,
    Gamble,
    Activity,
    Garage,
    MapChallengeRank,
    ScoreStore,
    GameIntroduce,
    ShowNewCar,
    /// <summary>
    /// ActivityRank pins 39, skipping 38; the scenes after it run 40 to 57.
    /// </summary>
    ActivityRank = 39,
    SeasonRoom,
    Fight,
    Season,
    House,
    Roulette,
    MemberShipShop,
    MapChange,
    Lovers,
    TheLoveOfCupid,
    Pet,
    OtherPet,
    Champion,
    ChampionShop,
    NewSign,
    Cops,                                           //警匪南锣鼓巷
    EntertainmentHall,                              //娱乐大厅
    FlashSale,                                      //限时闪购
    Treasure,                                       //夺宝
    /// <summary>
    /// Jumps to 60, leaving 58 and 59 unused; GlobalServer is 61.
    /// </summary>
    FBLike = 60,                      //Facebook点赞
    GlobalServer,                                   //国际化服
    /// <summary>
    /// Set to 65, leaving 62 to 64 unused.
    /// </summary>
    GrowUpSys = 65,                                  //成长系统
    /// <summary>
    /// Set to 75; 66 to 74 are unused.
    /// </summary>
    SevenDayActivities = 75,                    //七日活动

    PVPQuickMatch = 78,                    //加入快速匹配界面
    /// <summary>
    /// Implicitly 79, one past PVPQuickMatch.
    /// </summary>
    admonAd   //充值引导的加入比赛按钮
}

public enum SceneChampionSubId
{
    None = 0,
    RaceInfo = 1,
}

public enum SceneDriverLicenseSubId
{
    None = 0,
    /// <summary>
    /// Grades count up from LicenseDTask 1 to LicenseSTask 5.
    /// </summary>
    LicenseDTask  ,
    LicenseCTask  ,
    LicenseBTask  ,
    LicenseATask  ,
    LicenseSTask  ,
}

public enum SceneGambleSubId
{
    /// <summary>
    /// Gold 0 is the default gamble sub panel.
    /// </summary>
    Gold = 0,
    Diamond = 1,
}
/// <summary>
/// 排行榜子面板
/// </summary>
public enum SceneRankSub
{
    /// <summary>
    /// 默认状态（面板未打开）
    /// </summary>
    None,
    /// <summary>
    /// 周排名
    /// </summary>
    WeekRank,
    /// <summary>
    /// 总排行
    /// </summary>
    TotalTRank,
}

/// <summary>
/// 任务子面板
/// </summary>
public enum SceneTaskSub
{
    /// <summary>
    /// 默认状态
    /// </summary>
    None = -1,
    /// <summary>
    /// 主线任务
    /// </summary>
    MainTask,
    /// <summary>
    /// 日常任务
    /// </summary>
    DailyTask,
    /// <summary>
    /// 成就系统
    /// </summary>
    AchievementTask,
    /// <summary>
    /// 社团任务
    /// </summary>
    GuildTask,
    /// <summary>
    /// 情侣任务
    /// </summary>
    LoverTask,
    /// <summary>
    /// 皇室尊贵任务
    /// </summary>
    SvipTask,
}

public enum ScoreRankViewMainId
{
    None = 0,
    ChampionRace = 1,
    ChallengeRace = 2,
}
public enum ScoreRankViewSubId
{
    None = 0,
    ScoreView = 1,
    RankView = 2,
    PKView = 3,
}

public enum ScenePetSub
{
    None = 0,
    InfoWindow = 1,        //宠物信息窗口
    BasePanel  = 2,        //基础信息面板
    SkillPanel = 3,        //角色技能面板
    FeedPanel  = 4,         //喂食面板
    PreviewPanel  = 5,      //技能预览
    PhasePanel    = 6,      //升阶面板
    HelpDetailWindow = 7,   //帮助详细页面
    BackPack    = 8,        //宠物仓库
}
