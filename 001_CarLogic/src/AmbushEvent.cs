using System.ComponentModel;
using UnityEngine;

/// <summary>
/// Tracking event codes. Every member has an explicit number, so declaration order has no effect on
/// the values sent.
/// </summary>
public enum AmbushEvent
{
    /// <summary>
    /// Zero is the default value of an unassigned AmbushEvent field, so it reads as no event.
    /// </summary>
    None = 0,

    /// <summary>
    //  [委托事件All]
    //  预留
    /// </summary>
    StartGame = 1001,
    /// <summary>
    //  [委托事件All]
    //  考虑去掉,由于启动sdk
    /// </summary>
    StartSdk = 1006,
    /// <summary>
    //  [委托事件All]
    //  考虑去掉,由于启动sdk
    /// </summary>
    CheckUpdateReq = 1002,
    /// <summary>
    //  [委托事件All]
    //  考虑去掉,由于启动sdk
    /// </summary>
    CheckUpdateResp = 1003,
    /// <summary>
    //  [委托事件G]
    //  请求服务器列表
    /// </summary>
    GG_GetLoginServerFromServer = 1061,
    /// <summary>
    //  [委托事件G]
    //  请求服务器列表
    /// </summary>
    GG_GetLogingServerFromConfig = 1062,
    /// <summary>
    //  [委托事件G]
    //  成功
    /// </summary>
    GG_GetLoginServerSuccess = 1064,
    /// <summary>
    //  [委托事件G]
    //  失败
    /// </summary>
    GG_GetLoginServerFail = 1065,
    /// <summary>
    //  [委托事件G]
    //  打开服务器窗口
    /// </summary>
    GG_ShowServerListView = 1066,
    /// <summary>
    //  [委托事件G]
    //  关闭服务器窗口
    /// </summary>
    GG_CloseServerListView = 1067,
    /// <summary>
    //  [委托事件G]
    //  登录选择服务器
    /// </summary>
    GG_SelectServer = 1068,
    /// <summary>
    //  [委托事件L]
    //  进入队列
    /// </summary>
    GG_setLogingServer = 1069,
    /// <summary>
    /// This has the same value, 1031, as StartQueue. Casting 1031 back to AmbushEvent yields a
    /// single name, and ToString returns only one of the aliases.
    /// </summary>
    startQueue = 1031,
    /// <summary>
    //  [委托事件L]
    //  取消进入游戏
    /// </summary>
    cancelQueue = 1032,
    /// <summary>
    //  [委托事件M]
    //  下载资源提示确认
    /// </summary>
    DownloadTipOpen = 2003,
    /// <summary>
    //  [委托事件M]
    //  下载资源提示取消
    /// </summary>
    ClickCancelDownload = 1045,
    /// <summary>
    //  [委托事件M]
    //  下载资源提示确认
    /// </summary>
    DownloadClickConfirm = 2004,
    /// <summary>
    //  [委托事件M]
    //  开始下载资源
    /// </summary>
    BeginDownloadAsset = 1037,
    /// <summary>
    //  [委托事件M]
    //  下载资源失败，任意一个文件
    /// </summary>
    DownloadFail = 2005,
    /// <summary>
    //  [委托事件M]
    //  下载资源失败,当前游戏有新版本
    /// </summary>
    CdnDataError = 2006,
    /// <summary>
    //  [委托事件M]
    //  下载资源完成
    /// </summary>
    FinishDownloadAsset = 1038,
    /// <summary>
    //  [委托事件M]
    //  正在下载客户端
    /// </summary>
    ClientDownForm = 1004,
    /// <summary>
    //  [委托事件M]
    //  下载客户端失败
    /// </summary>
    ClientDownFormFailed = 1012,
    /// <summary>
    //  [委托事件M]
    //  下载客户端完成
    /// </summary>
    ClientDownFormSuccess = 1005,
    /// <summary>
    //  [委托事件M]
    //  下载整包资源完成
    /// </summary>
    FormUnzipSuccess = 1039,
    /// <summary>
    //  [委托事件M]
    //  整包资源解压失败
    /// </summary>
    FormUnzipFailed = 2007,
    /// <summary>
    /// Unlike most members around it, this has no summary. Here the failure code sits in the 2000
    /// range and the success code in the 1000 range.
    /// </summary>
    FormLoadFailed = 2009,
    FormLoadSuccess = 1040,
    /// <summary>
    //  [委托事件M]
    //  查询客户端资源失败
    /// </summary>
    FormQueryFailed = 1013,
    /// <summary>
    //  [委托事件M]
    //  开始更新客户端资源
    /// </summary>
    BeginUnzipAsset = 1041,
    /// <summary>
    //  [委托事件M]
    //  客户端资源解压
    /// </summary>
    AssetUnzipFailed = 2010,
    /// <summary>
    //  [委托事件M]
    //  处理初始化数据完成
    /// </summary>
    FinishInitial = 1042,
    /// <summary>
    //  [委托事件M]
    //  切换画面到sdk的登录
    /// </summary>
    EnterSdkLoginScene = 1046,
    /// <summary>
    //  [委托事件M]
    //  开始按钮响应,需要判断删除了sdkloginscene吗
    /// </summary>
    ClickStart = 1007,
	/// <summary>
	//  [委托事件M]
	//  请求服务器列表
	/// </summary>
	RequestServerStatus = 1043,
	/// <summary>
	//  [委托事件M]
	//  获取服务器列表
	/// </summary>
	ResponseServerStatus = 1044,
    /// <summary>
    //  [委托事件A]
    //  创建用户
    /// </summary>
    SdkBeginCreateUser = 1034,
    /// <summary>
    //  [委托事件A]
    //  成功创建
    /// </summary>
    SdkCreateUserSuccess = 1035,
    /// <summary>
    /// This failure code sits in the 2000 range, while the other SDK account events use 10xx codes.
    /// </summary>
    SdkCreateUserFailed = 2008,
    /// <summary>
    //  [委托事件A]
    //  开始sdk登录
    /// </summary>
    SdkBeginLogin = 1036,
    /// <summary>
    //  [委托事件A]
    //  sdk登录成功
    /// </summary>
    SdkLoginOk = 1009,
    /// <summary>
    //  [委托事件A]
    //  sdk登录失败
    /// </summary>
    SdkLoginFail = 1010,
    /// <summary>
    //  [委托事件A]
    //  sdk登录取消
    /// </summary>
    SdkLoginCancel = 1011,
    /// <summary>
    //  [委托事件L]
    //  SDk登录成功后，进入选择服务器界面
    /// </summary>
    EnterServerChooseScene = 1047,
    /// <summary>
    //  [委托事件L]
	//  进入游戏 --> 进入队列
    /// </summary>
    StartQueue = 1031,
    /// <summary>
    //  [委托事件L]
    //  取消进入游戏
    /// </summary>
    CancelQueue = 1032,
	/// <summary>
	//  [委托事件S]
	//  跳转到角色创建界面 --> 选择角色（包括创角）
	/// </summary>
	SelectCharaSendCreate = 1051,
	/// <summary>
	//  [委托事件S]
	//  创建该角色成功
	/// </summary>
	SelectCharaCreateSuccess = 1052,
    /// <summary>
    //  [委托事件C]
    //  创建角色请求失败
    /// </summary>
    CreateCharaFailed = 1024,
    /// <summary>
    //  [委托事件C]
    //  登陆时未创建角色请求失败
    /// </summary>
    CharaLoginFailed = 1025,
    /// <summary>
    //  [S]
    //  练习开始
    /// </summary>
    TrialStart = 1212,
    /// <summary>
    //  [S]
    //  手势提示出现
    /// </summary>
    TrialTurnTips = 1213,
    /// <summary>
    //  [S]
    //  右转成功
    /// </summary>
    TrialTurnRight = 1214,
    /// <summary>
    //  [S]
    //  左转成功
    /// </summary>
    TrialTurnLeft = 1215,
    /// <summary>
    //  [S]
    //  漂移详情出现
    /// </summary>
    TrailDriftShow = 1216,
    /// <summary>
    //  [S]
    //  漂移引导提示出现
    /// </summary>
    TrialDriftTips = 1217,
    /// <summary>
    //  [S]
    //  漂移QTE A出现
    /// </summary>
    TrialDriftA = 1218,
    /// <summary>
    //  [S]
    //  漂移QTE B出现
    /// </summary>
    TrialDriftB = 1219,
    /// <summary>
    //  [S]
    //  使用前置道具提示
    /// </summary>
    TrialProfTips = 1220,
    /// <summary>
    //  [S]
    //  使用前置道具
    /// </summary>
    TrialProfUse = 1221,
    /// <summary>
    /// These trial, license and early story codes continue the 12xx and 13xx blocks. New members
    /// must not reuse a number already in the enum, or they become aliases.
    /// </summary>
    TrailEnd = 1222,
    GetDLicense = 1223,

    /// <summary>
    /// The codes from 1301 up are not assigned in the order the story runs. For example,
    /// StartPVE1_1 is 1332 while CompletePve1_1 is 1306.
    /// </summary>
    EnterMain = 1301,
    /// <summary>
    //  [M]
    //  进入主界面失败
    /// </summary>
    EnterMainFailed = 1318,
    GetTrailReward = 1302,
    GetECar = 1303,
    PveGuide = 1304,
    EnterPve = 1305,
    StartPVE1_1 = 1332,
    CompletePve1_1 = 1306,
    /// <summary>
    //  [S]
    //  点击界面开始游戏按钮
    /// </summary>
    StartPVE1_2 = 1321,
    /// <summary>
    //  [S]
    //  1-2结束
    /// </summary>
    CompletePve1_2 = 1319,

    /// <summary>
    //  [S]
    //  开始V5.0_DLC变更
    //  以下事件均为DLC界面提示事件
    //  DLC更新检测请求
    /// </summary>
    checkDLCUpdateReq = 1333,
    /// <summary>
    //  [S]
    //  DLC更新检测响应
    /// </summary>
    checkDLCUpdateResp = 1334,
    /// <summary>
    //  [S]
    //  DLC更新提示
    /// </summary>
    tipsForDownloadDLC = 1335,
    /// <summary>
    //  [S]
    //  取消更新DLC
    /// </summary>
    cancelDownloadDLC = 1336,
    /// <summary>
    //  [S]
    //  确认更新DLC
    /// </summary>
    confirmDownloadDLC = 1337,
    /// <summary>
    //  [S]
    //  开始下载DLC
    /// </summary>
    beginDowloadDLC = 1338,
    /// <summary>
    //  [S]
    //  下载DLC失败
    /// </summary>
    downloadDLCFail = 2011,
    /// <summary>
    //  [S]
    //  开始解压DLC
    /// </summary>
    beginDLCUnzipAsset = 1339,
    /// <summary>
    //  [S]
    //  解压DLC失败
    /// </summary>
    assetDLCUnzipFailed = 2012,
    /// <summary>
    //  [S]
    //  更新DLC完成
    /// </summary>
    completeDownloadDLC = 1340,
    /// <summary>
    //  [S]
    //  ED开始V5.0_DLC变更
    /// </summary>


    /// <summary>
    //  [M]
    //  开始1-3
    /// </summary>
    StartPVE1_3 = 1322,
    /// <summary>
    //  [M]
    //  1-3完成
    /// </summary>
    CompletePve1_3 = 1320,

    /// <summary>
    //  [C]
    //  开启黄金宝箱
    /// </summary>
    StoryGoldBoxStart = 1307,

    /// <summary>
    //  [M]
    //  进入车库引导
    /// </summary>
    ModifyEnterGarage = 1323,
    /// <summary>
    //  [M]
    //  车辆换装选中轮胎
    /// </summary>
    ModifySelectPart = 1324,
    /// <summary>
    //  [M]
    //  选中金色品质
    /// </summary>
    ModifySelectGold = 1325,
    /// <summary>
    //  [M]
    //  点击"惊喜一发"
    /// </summary>
    ModifyClick = 1326,
    /// <summary>
    //  [M]
    //  领取改装任务
    /// </summary>
    GetModifyMission = 1327,
    /// <summary>
    //  [M]
    //  跳转到1-4
    /// </summary>
    JumpFromMission1_4 = 1328,
    /// <summary>
    //  [M]
    //  开始1-4
    /// </summary>
    StartPve1_4 = 1329,
    /// <summary>
    //  [M]
    //  完成1-4
    /// </summary>
    CompletePve1_4 = 1330,


    /// <summary>
    //  [S]
    //  回到PVE章节
    /// </summary>
    GoBackPve = 1310,

    /// <summary>
    //  [C]
    //  开启钻石宝箱
    /// </summary>
    DiamonBox = 1314,
    /// <summary>
    //  [C]
    //  钻石宝箱结束
    /// </summary>
    StoryDiamondBoxEnd = 1315,
    /// <summary>
    //  [M]
    //  二次游戏1-5开始
    /// </summary>
    SecondStart1_5 = 1316,
    /// <summary>
    //  [M]
    //  1-5结束
    /// </summary>
    SecondComplete1_5 = 1317,
    /// <summary>
    //  [C]
    //  首次充值
    /// </summary>
    FirstPay = 1401,
    /// <summary>
    //  [C]
    //  领取1-5完成任务
    /// </summary>
    GetPVEMission1_5 = 1331,
    /// <summary>
    //  [S]
    //  领取礼包引导出现
    /// </summary>
    GiftsGuide = 1402,
    /// <summary>
    //  [S]
    //  点击购买礼包
    /// </summary>
    GetGifts = 1403,
    /// <summary>
    //  [C]
    //  完成2-2
    /// </summary>
    FirstComplete2_2 = 1405,
    /// <summary>
    //  [C]
    //  领取D照改装完成任务
    /// </summary>
    GetModifyReward = 1410,
    /// <summary>
    //  [M]
    //  开始pvp的引导
    /// </summary>
    PvpGuide = 1411,
    /// <summary>
    //  [S]
    //  玩家找各各点击进入PVP界面
    /// </summary>
    ClickEnterPvp = 1412,
    /// <summary>
    //  [S]
    //  8点0分点击每日任务进入
    /// </summary>
    ClickDailyMission = 1414,
    /// <summary>
    //  [S]
    //  5次pvp任务自动跳转
    /// </summary>
    JumpFromPVP5TimesMission = 1419,
    /// <summary>
    //  [S]
    //  创建房间
    /// </summary>
    ClickCreateRoom = 1526,
    /// <summary>
    //  [S]
    //  选择地图
    /// </summary>
    ClickChooseMap = 1527,
    /// <summary>
    //  [S]
    //  开始游戏
    /// </summary>
    ClickStartGame = 1528,
    /// <summary>
    //  [S]
    //  领取pvpv1任务奖励
    /// </summary>
    ClickReceive = 1533,
    /// <summary>
    //  [S]
    //  签到
    /// </summary>
    SignAppear = 1535,
    /// <summary>
    //  [S]
    //  签到
    /// </summary>
    CloseSignPage = 1537,
    /// <summary>
    //  [S]
    //  签到
    /// </summary>
    GetSignReward = 1536,
    /// <summary>
    //  [S]
    //  开始游戏相关引导（菜单界面）
    ///   菜单界面
    /// </summary>
    ClickInterfaceStartGame = 1538,
    /// <summary>
    //  [S]
    //  PVE1_1
    /// </summary>
    ClickPVE1_1 = 1539,
    /// <summary>
    //  [S]
    //  剧情内容1_1
    /// </summary>
    plotContent1_1 = 1540,
    /// <summary>
    //  [S]
    //  PVE1_2
    /// </summary>
    ClickPVE1_2 = 1541,
    /// <summary>
    //  [S]
    //  剧情内容1_2
    /// </summary>
    plotContent1_2 = 1542,
    /// <summary>
    //  [S]
    //  道具购买
    /// </summary>
    propGuide = 1543,
    /// <summary>
    //  [S]
    //  PVE1_3
    /// </summary>
    ClickPVE1_3 = 1544,
    /// <summary>
    //  [S]
    //  改装系统
    /// </summary>
    modificationTips = 1545,
    /// <summary>
    //  [S]
    //  改装任务完成指引
    /// </summary>
    ClickTaskAfterModification = 1546,
    /// <summary>
    //  [S]
    //  PVE1_4
    /// </summary>
    ClickPVE1_4 = 1547,
    /// <summary>
    //  [S]
    //  抽奖指引需求文档
    /// </summary>
    lotteryGuide = 1548,
    /// <summary>
    //  [S]
    //  点击参与抽奖
    /// </summary>
    ClickLottery = 1549,
    /// <summary>
    //  [S]
    //  点击购买结算
    /// </summary>
    ClickPurchase = 1550,

    /// <summary>
    //  [C]
    //  权限升级事件S
    /// </summary>
    UpgradeToR2 = 3001,
	/// <summary>
	//  [C]
	//  权限升级事件A
	/// </summary>
	UpgradeToR3 = 3002,
	/// <summary>
	//  [C]
	//  权限升级事件B
	/// </summary>
	UpgradeToR4 = 3003,
	/// <summary>
	//  [M]
	//  自动弹出首充
	/// </summary>
	AutoPopFirstPay = 3006,
	/// <summary>
	//  [M]
	//  进入总充值界面
	/// </summary>
	EnterPayScence = 3007,
	/// <summary>
	//  [M]
	//  进入首充值界面
	/// </summary>
	EnterFirstPayScence = 3008,
	/// <summary>
	//  [M]
	//  点击首充
	/// </summary>
	ClickFirstPay = 3009,
	/// <summary>
	//  [M]
	//  点击充值
	/// </summary>
	ClickPayPvp = 3011,
	/// <summary>
	//  [M]
	//  点击赞
	/// </summary>
	ClickPayZan = 3012,
    /// <summary>
    //  [M]
    //  回放影子
    /// </summary>
    ReplayShadow = 3013,
    /// <summary>
    // [M]
    // 挑战影子
    /// </summary>
    CompeteShadow = 3014,
	/// <summary>
	//  [M]
	//  车库购买赛车
	/// </summary>
	ParkShop = 3015,
    /// <summary>
    /// ClickPay, 3010, is declared after 3015, so the declaration order here does not follow the
    /// numbers.
    /// </summary>
    ClickPay = 3010,
    ClickPaiwei = 3016,
    // 适配设备
    AdaptDevice = 3017,

    /// <summary>
    /// Codes 3110 to 3121 form the car-get, class-get and lovers-zone share popups, in groups of
    /// pop, share, success and close.
    /// </summary>
    popCarGet = 3110,
    shareFromCarGet = 3111,
    /// <summary>
    ///  [M]
    ///  开启赛车分享成功
    /// </summary>
    shareFromCarGetSuccess = 3112,
    closeCarGet = 3113,
    popClassGet = 3114,
    shareFromClassGet = 3115,
    /// <summary>
    ///  [M]
    ///  晋级分享成功
    /// </summary>
    shareFromClassGetSuccess = 3116,
    closeClassGet = 3117,
    popCaptureLoversZone = 3118,
    shareFromLoversZone = 3119,
    shareFromLoversZoneSuccess = 3120,
    clossLoversZone = 3121,
    // keys of the share groups in DataCenterAdapter, not sent; unused numbers
    popShareCarGet = 3122,
    popShareClassGet = 3123,

    /// <summary>
    /// The values 4001 to 4006 skip 4002, so that number is currently unused.
    /// </summary>
    ChangeSex = 4001,

    ClickRoulette = 4003,
    ClickChildRoulette = 4004,
    ClickShopBanner = 4005,
    ClickActivityNotice = 4006,

    /// <summary>
    /// These Description attributes are only readable through reflection, for example with
    /// System.ComponentModel. They do not change the numeric code.
    /// </summary>
    [Description("备案礼包-弹出")]
    popGiftUI = 4007,
    [Description("备案礼包-关闭")]
    closeGiftUI = 4008,
    [Description("备案礼包-领取")]
    pushGift = 4009,
    [Description("备案界面按钮-7daysAct")]
    buttonModel = 4011,
    [Description("备案界面按钮-gotoRecharge")]
    toolsModel = 4012,
    [Description("手机机型")]
    phoneType = 4013,
    [Description("上线信息补偿-领取奖励")]
    clickGift = 5010,

    [Description("星之所愿电影宣传")]
    StarWilling = 6001,
    [Description("1-1首通福利")]
    overFirstFR = 6002,
    [Description("1-2首通福利")]
    overFristFG = 6003,

    /// <summary>
    /// The codes from 6004 up continue after the promotional 6001 to 6003 block.
    /// </summary>
    PlayerLogout = 6004,
    PlayerLoginSuccess = 6005,
    VipLv4 = 6006,
    VipLv8 = 6007,
    BindAccountLogin = 6008,
    /// <summary>
    /// These five names repeat existing values: 1540, 1542, 1543, 1545 and 1548 match
    /// plotContent1_1, plotContent1_2, propGuide, modificationTips and lotteryGuide. Either
    /// spelling therefore produces the same code.
    /// </summary>
    PlotContent1_1 = 1540,
    PlotContent1_2 = 1542,
    PropGuide = 1543,
    ModificationTips = 1545,
    LotteryGuide = 1548,
}

/// <summary>
/// The level-up codes are not monotonic in level. For example, Lv9 is 1420 while Lv8 is 1532, so a
/// level cannot be computed from a code by arithmetic.
/// </summary>
public enum AmbushLevelUpEvent
{
    Lv5 = 1529,
    Lv6 = 1530,
    Lv7 = 1531,
    Lv8 = 1532,

    /// <summary>
    /// Lv9, Lv10, Lv19 and Lv26 use 14xx codes, while the other levels use 15xx codes.
    /// </summary>
    Lv9 = 1420,
    Lv10 = 1421,
    Lv11 = 1512,

    Lv12 = 1501,
    Lv13 = 1502,
    Lv14 = 1503,
    Lv15 = 1504,
    Lv16 = 1521,
    Lv17 = 1505,
    Lv18 = 1506,
    Lv19 = 1416,
    Lv20 = 1507,

    /// <summary>
    /// Only the listed levels have a code. A level such as 21 has no member.
    /// </summary>
    Lv25 = 1522,
    Lv26 = 1417,
    Lv30 = 1508,
    Lv35 = 1523,
    Lv40 = 1509,
    Lv45 = 1524,
    Lv50 = 1510,
    Lv55 = 1525,
    Lv60 = 1511,
}
