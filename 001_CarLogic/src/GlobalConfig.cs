/// <summary>
/// 全局静态常量类.请不要增加无用的全局变量.
/// 添加专用变量时需要注明变量调用函数串.
/// </summary>

using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class GlobalConfig
{
    /// <summary>
    /// Backing value for IsUseMTP. It starts true and only the MtpSwitch setter changes it. That
    /// setter leaves it unchanged when the JSON it receives parses to null.
    /// </summary>
    private static bool isUseMTP = true;

    //global options
    public static string DataPath = string.Empty;
    /// <summary>
    /// Filled only by SetPath, so it stays empty until SetPath has run.
    /// </summary>
    public static string RealStreamingAssetsPath = String.Empty;

    /// <summary>
    /// Write-only: assigning a JSON object string recomputes isUseMTP. An "ALL" entry decides for
    /// every channel. Without it, the entry keyed by the current channel id decides, and a channel
    /// with no entry keeps MTP on. Values are compared to "true" ignoring case, so "TRUE" enables
    /// while "1" or "yes" disables. Example: {"ALL":"false","c1":"true"} gives false even on
    /// channel c1.
    /// </summary>
    public static string MtpSwitch 
    { 
        set
        {
            JsonData mtpSwitch = JsonData.Parse(value);
            if (mtpSwitch != null)
            {
                if (mtpSwitch.ContainsKey("ALL"))
                    GlobalConfig.isUseMTP = mtpSwitch.Get<string>("ALL").Equals("true", StringComparison.OrdinalIgnoreCase);
                else
                {
                    // The channel id is fetched only when no ALL key exists, so a global value
                    // skips the channel lookup entirely.
                    var channelId = bellera.BelleRaUtil.getInstance().getChannelID();
                    // A missing channel key short-circuits to true before Get is called. Example:
                    // {"c2":"false"} gives true on channel c1 and false on channel c2.
                    GlobalConfig.isUseMTP = mtpSwitch.ContainsKey(channelId) == false || mtpSwitch.Get<string>(channelId).Equals("true", StringComparison.InvariantCultureIgnoreCase);
                }
            }
        } 
    }

    /// <summary>
    /// Read-only view of the value computed by MtpSwitch; before any assignment it reports true.
    /// </summary>
    public static bool IsUseMTP
    {
        get { return GlobalConfig.isUseMTP; }
    }

    public static string WhitekList = string.Empty;
    public static string[] Sir = new string[] { "100000001" };
    public static bool CarShadow = true;
    public static bool RaceLighting = false;
    public static bool LowPhysicsRate = false;
    public static bool LowGasEffect = false;
    public static bool OtherLowGasEffect = false;
    public static bool MainSceneMirror = true;
    public static bool DynamicBone = true;
    public static bool ItemViewQualityHigh = true;
    public static int RaceOtherShaderLOD = -1;
    public static int RaceShaderLOD = -1;
    public static bool HideRacerDressEffects = false;
    public static bool HideOtherRacerDressEffects = false;
    public static float fParticleReduceRate = 1.0f;
    public static bool IgnoreCollisionWithWall = false;

    public static float HideItemBoxDistance = -1;
    public static float HideSpeedUpDistance = -1;

    public static bool MapColorFilter = true;

    public static bool isOpenLoading = true;

    public static bool ShowDecoInRace = true;
    public static bool RaceFogOn = false;

    public static int GuildCreatableCardTmpId = 50007;      //公会可创建卡的模板id
    public static int GuildRenameCardTmpId = 50006;     //公会改名卡的模板

    public static float VolumeInRace = 1.00f;

    // --------------------------------------------------------------------
    // 摇杆
    public static float ChipLongPressTime = 2f;
    public static float ChipIntervalTime = 0.2f;
    // --------------------------------------------------------------------

    public static bool bDownload = true;

    /// <summary>
    /// 前端显示Level 非 服务器
    /// </summary>
    public static bool isMapLevel = true;

    /// <summary>
    /// 换界面的标志
    /// </summary>
    public static bool isSomethingChanged = false;

    public static bool isOpenXUAN = false;

    /// <summary>
    /// 佳缘允许寻缘玩家最小段位.
    /// </summary>
    public static int ShipRankMin = 100;

    /// <summary>
    /// 佳缘允许寻缘玩家最大段位.
    /// </summary>
    public static int ShipRankMax = 10000;

    /// <summary>
    /// 周上限.
    /// </summary>
    public static int GoldWeekMax = 20000;

    public static bool IsOpenUrlBuy = true;
    public static bool IsUseWww = true;

    /// <summary>
    /// 打开MemCheck.
    /// </summary>
	public static Bool IsOpenMemCheck = (Bool)false;

    /// <summary>
    /// 评测用打开文件校验.
    /// </summary>
    public static Bool IsOpenCarCheck = (Bool)false;

    /// <summary>
    /// 评测用打开自有车换肤性能优化.
    /// </summary>
    public static bool IsOpenRacerLod = true;

	public static bool IsOpenTimerGuard = true;

    /// <summary>
    /// 打开timeScale检测.
    /// </summary>
    public static bool IsOpenTimeScaleCheck = true;
    
    /// <summary>
    /// 打开同步速度和方向修正.
    /// </summary>
    public static bool IsUseSyncKeySpeed = true;

    /// <summary>
    /// 打开帮助按钮
    /// </summary>
    public static bool IsOpenGameIntroduce = false;
    /// <summary>
    /// 打开转盘按钮
    /// </summary>
    public static bool IsOpenRandomReward = true;
    /// <summary>
    /// 打开身份卡按钮
    /// </summary>
    public static bool IsOpenVipMain = true;
    /// <summary>
    /// 打开充值功能
    /// </summary>
    public static bool IsOpenVipTopUp = false;
    /// <summary>
    /// 商城限时卡
    /// </summary>
    public static bool IsOpenShopMallTimeLimit = true;
    /// <summary>
    /// 财富排行榜
    /// </summary>
    public static bool IsOpenWealthRank = true;
    /// <summary>
    /// 打开地图竞速
    /// </summary>
    public static bool IsOpenMapRace = true;
    /// <summary>
    /// 打开冠军之巅
    /// </summary>
    public static bool IsOpenChampionStop = true;
    /// <summary>
    /// 打开冠军排位赛
    /// </summary>
    public static bool IsOpenChampionShip = true;
    /// <summary>
    /// 打开冠军之巅赛季赛
    /// </summary>
    public static bool IsOpenChampionSeason = true;
    /// <summary>
    /// 打开赏金赛
    /// </summary>
    public static bool IsOpenChampionBounty = true;
    /// <summary>
    /// 打开锦标赛
    /// </summary>
    public static bool IsOpenChampionRelay = true;
    /// <summary>
    /// 开启情牵一线赛车功能(情侣赛)
    /// </summary>
	public static bool IsOpenTheLoveOfCupid = true;                                     //该变量控制情侣赛是否开启.
    /// <summary>
    /// 地图游走是否出现情侣赛皇冠
    /// </summary>
    public static bool CupidRaceIsAppear = true;
    /// <summary>
    /// 冠军赛是否开启
    /// </summary>
    public static bool ChampionIsOpen = true;
    /// <summary>
    /// 地图游走是否出现冠军赛赛皇冠
    /// </summary>
    public static bool ChampionIsAppear = true;
    /// <summary>
    /// 黑帮赛皇冠是否开启
    /// </summary>
    public static bool GangsterIsOpen = true;
    /// <summary>
    /// 地图游走是否出现黑帮赛皇冠
    /// </summary>
    public static bool GangsterIsAppear = true;
    /// <summary>
    /// 赠送功能开关, 关闭将导致商城，转生礼包，转生城，黑市等打开赠送界面失败.
    /// </summary>
    public static bool IsOpenSendingGift = true;
    /// <summary>
    /// 防沉迷开关
    /// </summary>
	public static bool IsOpenPreventaddict = true;
    /// <summary>
    /// 排行榜
    /// </summary>
    public static bool IsOpenRankList = true;
    /// <summary>
    /// Plain feature switches. Nothing in this class reads them, so each one acts only through the
    /// code that reads the field. Being public and writable, an assignment anywhere is seen by
    /// every later reader.
    /// </summary>
    public static bool IsOpenFirstRecharge = true;
    public static bool IsOpenActivity = true;
    public static bool IsOpenExchangeCode = true;
    public static bool IsOpenFeedback = true;
    public static bool IsOpenAbout = true;
    public static bool IsOpenGamble = true;
    public static bool IsOpenMonthCard = true;
    public static bool IsOpenRecharge = true;
    public static bool IsOpenPhotoLib = false;
    public static int OpenUpLoadPhotoLibLevel = 10;
    public static string PhotoLibraryTip = string.Empty;
    public static bool IsOpenFBFriend = true;
    public static bool IsOpenFBLike = true;
    public static bool IsOpenPetShop = false;
    public static bool IsOpenNotForSale = false;
    public static bool IsOpenMember = false;
    public static bool IsOpenLuckyCat = false;
    public static bool IsOpenLoverTask = false;
    public static bool IsOpenGuidebook = false;
    public static bool IsOpenRoulette = true;

    public static bool OpenAd = true;
    public static bool IsOpenCommunity = false;

    public static bool OpenVipGuestPresent = true;
    public static bool IsOpenMarrySystem = false;

    public static bool isOpenEnterRoomSvipPromptWithSelf = false;
    public static bool IsAndroidVip = true;

    public static bool IsOpenRechargeReward = true;
    public static bool IsSDKExamine = false;

    public static float GangsterMatch = 3;


    /// <summary>
    /// 裸眼3D摄像机,遮挡剔除比率.
    /// </summary>
    public static float LayerCullingRatio = 0;

    /// <summary>
    /// 后视镜相关参数.
    /// </summary>
	public static bool IsRearMirrorToggleActive = true;
    
    /// <summary>
    /// 动感模糊.
    /// </summary>
    public static bool IsMotionBlurToggleActive = true;

    public static bool IsShowNewYearEffect = false;

    public static bool IsShowNewYearUI = false;


    public static bool IsOpenAchievement = false;

    public static bool IsOpenChatVoiceSwitchMain = true;
    public static bool IsOpenVoiceToSpeech = false;

    public static int playerLevelOfChatVoice = 10;
    public static int vipLevelOfChatVoice = 4;

    public static bool IsOpenChatVoiceSwitchWrold = true;
    public static bool IsOpenChatVoiceSwitchRoom = true;
    public static bool IsOpenChatVoiceSwitchLover = true;
    public static bool IsOpenChatVoiceSwitchGuild = false;
    public static bool IsOpenChatVoiceSwitchPrivate = true;

    public static string PopularityEvaluate = string.Empty;

    public static bool IsOpenAssistSwitch = false;
    public static bool IsOpenAssistantClub = true;
    public static bool IsOpenAssistantExchange = true;
    public static bool IsOpenAssistantMatch = true;
    public static bool IsOpenPray = true;
    public static bool IsOpenRace = true;
    public static bool IsOpenAssistantShop = true;
    public static bool IsOpenAssistantSocial = true;
    public static bool IsOpenAssistantSpead = true;
    public static bool IsOpenAssitantTactic = true;
    public static bool IsOpenAssitantRadio = true;

    public static bool IsToggleInterServerActive = false;

    public static bool IsOpenMakeFriendPlaza = false;

    public static bool IsOpenPackageBubble = false;
    public static float PackageBubbleIntervalTime = .0f;

    public static bool IsLimitActivityOpen = false;
    public static int LimitActivityOpenLevel = 0;

    public static bool IsHasDownPerformanceLevelTip = false;


	/// <summary>
	/// 性能表里是否开启自动调节性能的开关.
	/// 
	/// 全局表里开启.
	/// </summary>
    public static bool bIsOpenAutoPerformance = true;

	/// <summary>
	/// 高于这个参考值DOWN FPS.
	/// </summary>
	public static float referenceValueDown  = 0.99f;
	/// <summary>
	/// down by fps下降到的fps.
	/// </summary>
	public static int referenceDownFps = 20;

	/// <summary>
	/// down by fps.
	/// </summary>
	public static float referenceValueUp = 0.95f;
    
    /// <summary>
    /// 提升性能与fps阈值.
    /// </summary>
	public static int referenceUpFps = 25;
	/// <summary>
	/// up by fps 达到此时间.
	/// </summary>
	public static int referenceUpCount = 2;

	public static int LevelToOpenRank = 1; // 打开排行榜等级

    /// <summary>
    /// 宠物功能开关
    /// </summary>
    public static bool IsOpenPet = false;

    /// <summary>
    /// 竞速赛快速比赛最大场次数.
    /// </summary>
    public static int QuickMaxMun = 20; 

    public static string FBInviteImg = string.Empty;            //Facebook邀请的图片.
    public static string FBInviteClickUrl = string.Empty;       //Facebook邀请的url,点击后跳转的链接.

    public static string FBHomepage = string.Empty;         //fb的公主地址.

    /// <summary>
    /// 默认排行榜界面打开的开关.
    /// </summary>
    public static Dictionary<string, bool> RANKToggle = new Dictionary<string, bool>()
    {
        {"ToggleLevelTotalRank", true}, {"ToggleCarTotalRank", false}, {"ToggleCharmTotalRank", false},
        {"TogglechampionTotalRank", false}, {"ToggleAchievementTotalRank", true}, {"ToggleModifiedTotalRank", false},
        {"TogglePropagandaTotalRank", false}, {"ToggleMatchTotalRank", false}, {"ToggleWealthTotalRank", true},
        {"ToggleCarScoreTotalRank", false}, {"ToggleHonorTotalRank", true}, {"ToggleGuildTotalRank", true},
        {"TogglePetTotalRank", true}, {"ToggleHeartBeatTotalRank", true}, {"ToggleCarNumTotalRank", true},
        {"ToggleChampionTotalRank", false}, {"ToggleUpgradeTotalRank", false}, {"ToggleTrumpetTotalRank", false},
        {"ToggleGlamourTotalRank", false}, {"ToggleLoversTotalRank", true}, {"ToggleCareerTotalRank", false},     //总榜.
        {"ToggleLevelWeekRank", false}, {"ToggleCarWeekRank", false}, {"ToggleCharmWeekRank", false},
        {"TogglechampionWeekRank", false}, {"ToggleAchievementWeekRank", false}, {"ToggleModifiedWeekRank", false},
        {"TogglePropagandaWeekRank", false}, {"ToggleMatchWeekRank", false}, {"ToggleWealthWeekRank", true},
        {"ToggleCarScoreWeekRank", false}, {"ToggleHonorWeekRank", true}, {"ToggleGuildWeekRank", true},
        {"ToggleLoversWeekRank", true}, {"TogglePetWeekRank", true}, {"ToggleHeartBeatWeekRank", true}, //周榜.
        {"ToggleChampionWeekRank", false}, {"ToggleUpgradeWeekRank", false}, {"ToggleTrumpetWeekRank", false},
        {"ToggleFacebookWeekRank", true},{"ToggleFacebookTotalRank", true},
    };

    /// <summary>
    /// 默认是否允许用户上传头像排行榜界面打开的开关.
    /// </summary>
    public static bool IsOpenUploadAvatar = false;
    /// <summary>
    /// 用户上传头像服务器等级开关.
    /// </summary>
    public static int LevelUploadAvatar = -1;
    /// <summary>
    /// 用户上传头像VIP等级开关.
    /// </summary>
    public static int VipLevelUploadAvatar = -1;

    /// <summary>
    /// 冠军赛开关.
    /// </summary>
    public static bool IsChampionRaceOpen = true;

    /// <summary>
    /// 驾照开关.
    /// </summary>
    public static bool OpenDriversLicence = false;

    /// <summary>
    /// 分享功能开关.
    /// </summary>
    public static bool IsShareOpen = true;
    /// <summary>
    /// 分享功能带二维码开关，白名单审核通过开启（true开启）.
    /// </summary>
    public static bool isShareQRCodeOpen = true;

    /// <summary>
    /// 游戏币话费券兑换关闭渠道配置表.
    /// </summary>
    public static List<string> CloseChananelList = new List<string>();
    /// <summary>
    /// 分享功能关闭渠道配置表（CDN打分享开关）
    /// </summary>
    public static List<string> ShareCloseChanel = new List<string>();
    
    /// <summary>
    /// 分享功能等级开启.
    /// </summary>
    public static int ShareOpenLevel = 0;
    /// <summary>
    /// 商城礼包VIP等级达到赠送.
    /// </summary>
    public static int MallGifeOpenVipLevel = 0;

    /// <summary>
    /// 俺来也车位功能.
    /// </summary>
    public static bool IsOpenGrabParking = false;
    
    #region 高性能开关.
    /// <summary>
    /// 打开禁用引导开关.
    /// </summary>
    public static bool IsOpenNoviceTest = true;
    /// <summary>
    /// 新手任务开关.
    /// </summary>
    public static bool IsOpenNewBeeProgress = true;
    /// <summary>
    /// 新功能引导开关.
    /// </summary>
    public static bool IsOpenNewFeature = true;
    /// <summary>
    /// 调转过程强行检测掉落.
    /// </summary>
    public static bool SkipTurnTutorial = false;
    /// <summary>
    /// 其它retuen检测掉落.
    /// </summary>
    public static bool SkipElegantTutorial = false;
    #endregion

    public static bool IsUsingMouse = false;
    public static bool IsForceExitGameNoSDK = false;

    // 是否体验季赛功能.
    public static bool IsSeasonButExperience = true;

    // 是否播放video.
    public static bool IsPlayVideo = true;
    
    /// <summary>
    /// 是否开启服务器性价比评分界面提示.
    /// </summary>
    public static bool IsShowPerformanceLevelPanel = false;
    
    /// <summary>
    /// 是否忽略V3协议解析时候的null值异常.
    /// </summary>
    /// 
    public static bool IsShowNetPacketFieldError = UnityEngine.Application.isEditor;
    
    /// <summary>
    /// 打开2D SVIP.
    /// </summary>
    public static bool IsOpenSvip = false;

    public static bool IsOpenQQvip = false;
    public static bool OpenOperationMode = false;

    public static bool IsShowWebView = true;
    public static string WebURL = string.Empty;

    /// <summary>
    /// 打开游戏双socket.
    /// </summary>
    public static bool IsOpenTwoSocket = true;
    /// <summary>
    /// 使用新的字节流读取方式.
    /// </summary>
    public static bool IsUseNewRead = false;
    /// <summary>
    /// 是否在游戏中启用mms延迟测试协议.
    /// </summary>
    public static bool IsSendPingTest = false;
    /// <summary>
    /// 车辆基础包udp发送.
    /// </summary>
    public static bool IsCarPackUDP = false;
    /// <summary>
    /// 套用debug捕获.
    /// </summary>
    public static bool IsPrintStack = false;
    /// <summary>
    /// 公会荣誉里程碑.
    /// </summary>
    public static bool IsOpenGuildmilepost = false;
    /// <summary>
    /// 公会商店.
    /// </summary>
    public static bool IsOpenGuildShop = false;
    /// <summary>
    /// 欢迎回来开关.
    /// </summary>
    public static bool IsShowWelcome = false;
    /// <summary>
    /// 登录公告开关.
    /// </summary>
    public static bool IsShowLoginNotice = false;

    /// <summary>
    /// 排位快速开始比赛开放等级.
    /// </summary>
    public static int PvPQuickMatchOpenLv = 1;
    /// <summary>
    /// 排位快速开始比赛异常(匹配时长超过10秒)情况倒计时回到排位赛主界面.
    /// </summary>
    public static int PvPQuickMatchBackTime = 10;
    
    //global dictionary
    private static Dictionary<string, System.Object> s_dictGlobal = new Dictionary<string, System.Object>();

    /// <summary>
    /// Reads a value stored by Set and converts it to T. Only string and value types are accepted;
    /// any other T throws inside the try and ends as a logged error returning default(T). A missing
    /// key logs and returns GetDefaultValue. A conversion failure, such as stored "abc" read as
    /// int, is caught and logged and gives default(T), here 0. Example: Set("QuickMax", "25") then
    /// Get&lt;int&gt;("QuickMax") gives 25.
    /// </summary>
    public static T Get<T>(string key)
    {
        try
        {
            Type type = typeof(T);
            // The check compares type names only. string passes, while classes, arrays and
            // interfaces fail.
            if (type.Name != typeof(string).Name && !type.IsValueType)
                throw new System.NotImplementedException("不支持的类型Name = " + type.Name);
            
            // A null key makes ContainsKey throw ArgumentNullException, which the catch below
            // turns into default(T).
            if (s_dictGlobal != null && !s_dictGlobal.ContainsKey(key))
            {
                D.LogError("GlobalConfg.wyd中找不到字段 = " + key);
                // For Get<string>, a missing key yields "" here, while an exception in the catch
                // path yields null, so callers can see either.
                return (T)GetDefaultValue<T>();
            }
            
            System.Object valOld = s_dictGlobal[key];
            // bool is read by passing the value's text to Utils.ConvertStringToBool rather than
            // leaving it to Convert.ChangeType. The result is already a bool, so ChangeType below
            // returns it unchanged.
            if (type.Name == typeof(bool).Name)
                valOld = Utils.ConvertStringToBool(valOld.ToString());
            
            // Convert.ChangeType(object, Type) parses strings with the current culture, so a
            // stored "1.5" read as float depends on the device's decimal separator. A stored value
            // already of type T passes through unchanged.
            return (T)Convert.ChangeType(valOld, typeof(T));
        }
        catch (System.Exception ex)
        {
            D.LogError("转换错误 key:{0}\n" + ex.ToString(), key);
            return default(T);
        }
    }

    /// <summary>
    /// Fallback for missing keys: a boxed default(T) for value types (0, false, 0f), "" for string,
    /// and null otherwise. Get rejects other reference types before it can reach here.
    /// </summary>
    private static System.Object GetDefaultValue<T>()
    {
        Type type = typeof(T);
        if (type.IsValueType)
            return default(T);

        if (type.Name == typeof(string).Name)
            return string.Empty;

        return null;
    }

    /// <summary>
    /// Stores or overwrites a value for Get. A null value is ignored and leaves any existing entry
    /// as it was. A value that is neither string nor a value type throws NotImplementedException to
    /// the caller, unlike Get, which catches its own errors. The stored object keeps its runtime
    /// type and Get converts it on every read, so Set("k", 3) then Get&lt;string&gt;("k") gives
    /// "3".
    /// </summary>
    public static void Set(string key, System.Object val)
    {
        if (val == null)
            return;

        Type type = val.GetType();
        if (!(val is string) && !type.IsValueType)
            throw new System.NotImplementedException("不支持的类型Name = " + type.Name);

        if (s_dictGlobal != null)
        {
            if (s_dictGlobal.ContainsKey(key))
                s_dictGlobal[key] = val;
            else
                s_dictGlobal.Add(key, val);
        }
    }

    /// <summary>
    /// True only on the Android and iOS players. Editors, desktop players and all other platforms
    /// report false, even when the editor targets a mobile build.
    /// </summary>
    public static bool IsMobile
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.IPhonePlayer)
                return true;
            
            return false;
        }
    }
    
    //获取包内Streaming目录路径
    public static void SetPath()
    {
        // Must run before RealStreamingAssetsPath is read, because both path fields stay empty
        // until then. DataPath comes from Application.dataPath, and the per-platform bundle root
        // is built from it below.
        DataPath = Application.dataPath;
        string streamingAssetsPath = String.Empty;
        switch (Application.platform)
        {
            // The macOS editor, the Windows player and every platform not listed, including the
            // Windows editor, all use AssetPath.PackageBundlePath.
            case RuntimePlatform.OSXEditor:
                streamingAssetsPath = AssetPath.PackageBundlePath;
                break;
            case RuntimePlatform.Android:
                streamingAssetsPath = "jar:file://" + DataPath + "!/assets/Android/";
                break;
            case RuntimePlatform.IPhonePlayer:
                streamingAssetsPath = DataPath + "/Raw/IOS/";
                break;
            case RuntimePlatform.OSXPlayer:
                streamingAssetsPath = DataPath + "/Data/Assetbundles/";
                break;
            case RuntimePlatform.WindowsPlayer:
                streamingAssetsPath = AssetPath.PackageBundlePath;
                break;
            default:
                streamingAssetsPath = AssetPath.PackageBundlePath;
                break;
		}
		RealStreamingAssetsPath = streamingAssetsPath;
	}


    /// <summary>
    /// 得到秘录的资源路径
    /// --编解码规则：a_[mapId]_[roadId]_[aiId].txt
    /// </summary>
    public static string GetPvpRecordPath(int mapId, int trackId, int aiId)
    {
        // {0:D} writes each id as plain decimal digits. Example: mapId 3, trackId 12 and aiId 7
        // give "a_3_12_7", so the path becomes c_PvpRecordPath + "/a_3_12_7.txt".
        string bundleName = string.Format("a_{0:D}_{1:D}_{2:D}", mapId, trackId, aiId);
        string path = string.Format("{0}/{1}.txt", GlobalDefines.c_PvpRecordPath, bundleName);

        // When a downloaded bundle exists for this path, the path is replaced by its download URL;
        // otherwise the in-package path is returned.
        if (DownloadAssetUtil.HasAssetsBundle(path, false, true))
        {
            path = DownloadAssetUtil.TryGetAssetsBundleUrl(path, false, true);
        }
        // Every returned path is recorded, whichever branch produced it.
        TestRecordAssetBundleList.AddAssetBundle(path);
        return path;
    }

    /// <summary>
    /// Cache for IsGameNight. null means GameNightTimeFrame has not been parsed yet, true means the
    /// night window is on, and false means it is off or malformed. The hour fields start at 6 and
    /// 12 and are overwritten when the entry is parsed with the flag on.
    /// </summary>
    private static bool? isGameNightToogle = null;
    private static int gameNightBeginHour = 6;
    private static int gameNightContinueHours = 12;

    /// <summary>
    /// 清除GameNightToogle, 在CDN中改配置表位游戏中生效.
    /// </summary>
    public static void ClearGameNightToogle()
    {
        // Makes the next IsGameNight call reparse GameNightTimeFrame, so a changed config entry
        // takes effect. The hour fields keep their old values until that parse.
        isGameNightToogle = null;
    }

    /// <summary>
    /// Expects GameNightTimeFrame as "flag|beginHour|durationHours". The first call parses the
    /// entry and caches the result. Later calls reuse the cached flag and hours and only ask
    /// UtilsEx.IsGameServerNight again, so the answer still follows the clock. Example: "t|18|10"
    /// leads to IsGameServerNight(18, 10), while "f|18|10" caches false and returns false until
    /// cleared.
    /// </summary>
    public static bool IsGameNight()
    {
        bool isNight = false;
        if (isGameNightToogle != null)
        {
            if (isGameNightToogle.Value)
            {
                isNight = UtilsEx.IsGameServerNight(gameNightBeginHour, gameNightContinueHours);
            }
            return isNight;
        }
        // A missing key makes Get log an error and return "", which falls into the branch that
        // caches false.
        string str = GlobalConfig.Get<string>("GameNightTimeFrame");
        D.Log("=====  GameNightTimeFrame = " + str);
        if (!string.IsNullOrEmpty(str))
        {
            // Empty segments are dropped, so "t||18|10" still parses as t, 18, 10. Parts beyond
            // the third are ignored.
            string[] content = str.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (content.Length >= 3)
            {
                // Only the exact text "t" turns the window on; "T" or "true" turn it off.
                isGameNightToogle = content[0] == "t" ? true : false;
                if (isGameNightToogle == true)
                {
                    // When parsing fails, TryParse writes 0 into the hour field, so a bad entry
                    // leaves 0 there while the flag is set to false.
                    bool success1 = int.TryParse(content[1], out gameNightBeginHour);
                    bool success2 = int.TryParse(content[2], out gameNightContinueHours);
                    if (!success1 || !success2)
                    {
                        isGameNightToogle = false;
                        D.LogError("========== 全局表 GameNightTimeFrame 字段有误");
                    }
                    else
                    {
                        isNight = UtilsEx.IsGameServerNight(gameNightBeginHour, gameNightContinueHours);
                    }
                }
            }
            else
            {
                // With fewer than three parts, false is cached, so this error is logged once until
                // ClearGameNightToogle is called.
                isGameNightToogle = false;
                D.LogError("===== 检查全局配置表是否有误 GameNightTimeFrame = " + str);
            }
        }
        else
        {
            isGameNightToogle = false;
        }
        return isNight;
    }
    
    /// <summary>
    /// Checks whether sub appears in the semicolon-separated batchOpenSub entry, which is re-read
    /// on every call. Example: with "3;5;;9", sub 5 gives true and sub 4 gives false. An empty or
    /// missing entry logs and gives false. A non-numeric part makes int.Parse throw FormatException
    /// to the caller, but only if the loop reaches it before a match.
    /// </summary>
    public static bool CanOpenMultiBox(int sub)
    {
        string batchOpenSub = Get<string>("batchOpenSub");
        if (!string.IsNullOrEmpty(batchOpenSub))
        {
            string[] openSubs = batchOpenSub.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < openSubs.Length; i++)
            {
                if (sub == int.Parse(openSubs[i]))
                    return true;
            }
        }
        else
        {
            D.LogError("===== 检查全局配置表是否有误 batchOpenSub = " + batchOpenSub);
        }
        return false;
    }

    #region Race

    #region Normal

    //撞墙弹力时间
    public static float c_RaceHitWallTweenTime = 5f;

    #endregion

    #region PVP
    //使用涡轮秒数
    public static int c_RaceHitWallTriggerTime = 10;

    #endregion

    #endregion

    #region Car

    public static int c_InitedCar = 520;
    public static int c_RechargeCar = 192;
    public static int c_FirstRechargeCar = 530;
    public static int personSubId = 0;

    #endregion

    #region 2014情人节

    #region 2014情人节 loading 界面需要的属性
    public static string[] CupidLoadingTipsNames = null;
    #endregion

    #region 2014情人节 赛车时段属性

    /// <summary>
    /// 情侣赛预告开始时间.
    /// 
    /// 该数值为13位时间戳
    /// </summary>
    public static long CoupleRaceOpenTime = 0;

    /// <summary>
    /// 情侣赛开放时长
    /// </summary>
    public static long CoupleRaceDuration = 0;    

    /// <summary>
    /// 匹配等待时等级小图提示文字.
    /// </summary>
    public static string PvpMatchWaitingTips = "";

    #endregion

    #endregion
}
