/*
 * Loads all configuration tables once per session and runs their parsers before marking the
 * configuration ready. Adding the component runs Awake, which fills loadQueue with one entry per
 * table file. The first Load sets the static ConfigState to LOADING and starts an async chain.
 * CoLoadConfig fetches one asset bundle and hands each queued table's text to its callback.
 * DoConfigLoadFinished then fills loadXmlQueue with init steps, and CoBuildConfig runs them one
 * per frame. Last, a lambda sets DONE and calls every finish listener with downSize.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CarRaceGlobal;
using cn.sharesdk.unity3d;
using UnityEngine.SceneManagement;
using System.Reflection;


/// <summary>
/// Lives on a GameObject named "ConfigLoader" and stays disabled except while a load is running:
/// Awake and the end of the chain disable it, and StartLoad enables it.
/// </summary>
public class ConfigLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every Load call. In this class it only moves NONE to LOADING (in
    /// StartLoad) and LOADING to DONE (at the end of the async chain). Once it is DONE, each later
    /// Load answers at once without reloading.
    /// </summary>
    public static DataState ConfigState = DataState.NONE;

    /// <summary>
    /// One ConfigFile per table. LoadConfig enqueues them during Awake and CoLoadConfig dequeues
    /// them, so callbacks run in the order InitLoaderQueue lists the files.
    /// </summary>
    private readonly Queue<ConfigFile> loadQueue = new Queue<ConfigFile>();
    private Dictionary<string, FileMd5Info> updateMd5List;
    private Dictionary<string, FileMd5Info> serverMd5List;
    private bool updateChecked = false;

    private int totalSize = 0;
    private int downSize = 0;
    private int totalNum = 0;
    private int downNum = 0;
    /// <summary>
    /// Init and parse steps queued by DoConfigLoadFinished and drained by CoBuildConfig. Queue
    /// order is execution order.
    /// </summary>
    private readonly Queue<Action> loadXmlQueue = new Queue<Action>();
    /// <summary>
    /// Mismatch reasons already reported, so a download that keeps failing the same way sends
    /// CdnDataError once per distinct reason string.
    /// </summary>
    private readonly List<string> sendReasons = new List<string>();

    public delegate void ProgressAction(int totalSize, int downSize, int totalNum, int downNum);

    /// <summary>
    /// Called with downSize when the whole chain ends, then set to null so each listener fires
    /// once.
    /// </summary>
    private event Action<int> OnLoadFinish;

    private event ProgressAction OnProgressUpdate;
    /// <summary>
    /// Gets a fraction of overall progress: 0.2 after a verified download, and 0.6 up to 1.0 while
    /// CoBuildConfig runs its steps.
    /// </summary>
    private event Action<float> OnUnzipProgressUpdate;

    /// <summary>
    /// True only after every CoBuildConfig step has run, not just after the bundle has loaded.
    /// </summary>
    public static bool ConfigLoaded
    {
        get { return ConfigState == DataState.DONE; }
    }

    /// <summary>
    /// Unity runs Awake when AddMissingComponent first adds the component, before StartLoad. So
    /// loadQueue is full before CoLoadConfig reads it.
    /// </summary>
    private void Awake()
    {
        ClearXmlQueue();
        InitLoaderQueue();
        enabled = false;
    }

    private static ConfigLoader Create()
    {
        // Reusing an existing "ConfigLoader" object and adding the component only when missing
        // keeps one instance. Repeated Load calls then share its events, and Awake does not queue
        // the tables twice.
        var go = GameObject.Find("ConfigLoader");
        go = (null == go) ? new GameObject("ConfigLoader") : go;
        return NGUITools.AddMissingComponent<ConfigLoader>(go);
    }

    /// <summary>
    /// 清除队列泄漏 不然会每次都添加
    /// </summary>
    private void ClearXmlQueue()
    {
        if (loadQueue != null)
        {
            loadQueue.Clear();
        }
    }

    public static void Load(Action<int> callback, ProgressAction progressAction = null, Action<float> unzipProgressAction = null)
    {
        // Takes the URL from the current zone config. The other overload lets the caller pass a
        // URL and registers no unzip progress listener.
        var configUrl = Singleton<GlobalData>.Instance.ZoneConfig.ConfigUrl;
        Create().StartLoad(configUrl, callback, progressAction, unzipProgressAction);
    }

    public static void Load(string configUrl, Action<int> callback, ProgressAction progressAction = null)
    {
        Create().StartLoad(configUrl, callback, progressAction);
    }

    /// <summary>
    /// 启动加载
    /// </summary>
    private void StartLoad(string configUrl, Action<int> callback, ProgressAction progressAction, Action<float> unzipProgressAction = null)
    {
        // Once loading is DONE, the callback runs at once with the last downSize. While LOADING,
        // that call's callbacks join the listeners of the load already in progress.
        if (ConfigState == CarRaceGlobal.DataState.DONE)
        {
            if (null != callback)
                callback(downSize);
        }
        else if (ConfigState == CarRaceGlobal.DataState.LOADING)
        {
            OnLoadFinish += callback;
            OnProgressUpdate += progressAction;
            OnUnzipProgressUpdate += unzipProgressAction;
        }
        else if (ConfigState == CarRaceGlobal.DataState.NONE)
        {
            if (callback != null)
            {
                OnLoadFinish += callback;
            }

            if (progressAction != null)
            {
                OnProgressUpdate += progressAction;
            }

            if (unzipProgressAction != null)
            {
                OnUnzipProgressUpdate += unzipProgressAction;
            }

            // This state is set before the async chain starts, so any repeat Load call during
            // loading only adds its listeners.
            ConfigState = CarRaceGlobal.DataState.LOADING;
            enabled = true;
            DataAmbush.OnEvent(AmbushEvent.ClientDownForm);
            // Each Then step gets a done action, and the next step starts only when that action is
            // called. The chain therefore depends on DoStartConfigLoad and DoConfigLoadFinished
            // each calling their onFinish; otherwise ConfigState stays LOADING.
            Async.Start().Then(DoStartConfigLoad).Then(DoConfigLoadFinished)
                .Then(() =>
                {
                    enabled = false;
                    ConfigState = CarRaceGlobal.DataState.DONE;
                    if (OnLoadFinish != null)
                    {
                        OnLoadFinish(downSize);
                    }

                    // Clearing these after the call means a later DONE-state Load reaches only its
                    // own callback, through the DONE branch above.
                    OnLoadFinish = null;
                    OnProgressUpdate = null;
                });
        }
    }

    private void DoDownloadUnzip(string configUrl, Action done)
    {
        // The expected size and MD5 come from the zone config. The MD5 is used in DownloadConfig
        // to check the downloaded zip.
        var size = Singleton<GlobalData>.Instance.ZoneConfig.ConfigSize;
        var zipMd5 = Singleton<GlobalData>.Instance.ZoneConfig.ConfigMd5;

        var configName = Path.GetFileName(configUrl);
        // 配置表压缩包
        var localZipFile = PathExtensions.Combine(new[] { AssetPath.DownloadSettingPath, "..", configName });

        // The zip's name without extension serves as the version tag. For ".../cfg_a.zip" it is
        // "cfg_a", which is compared with the text stored at ConfigVersionPath.
        var localFileName = Path.GetFileNameWithoutExtension(configUrl);
        var lastConfigPath = AssetPath.ConfigVersionPath;

        // The stored version is read through AesTool. If it equals the current tag, nothing is
        // downloaded and done runs at once.
        if (AesTool.Exists(lastConfigPath, "CONFIG_KEY_PLACEHOLDER") && AesTool.ReadAllText(lastConfigPath, "CONFIG_KEY_PLACEHOLDER", false).Equals(localFileName))
        {
            D.Log("配置表已是最新, 无需重新下载!");
            done();
            return;
        }

        // Deleting the old zip first keeps stale bytes from an earlier download from being checked
        // or unpacked.
        FileTool.Delete(localZipFile);
        StartCoroutine(DownloadConfig(configUrl, localZipFile, zipMd5, done));
    }

    private IEnumerator DownloadConfig(string configUrl, string localZipFile, string zipMd5, Action done)
    {
        var www = new WWW(configUrl);
        yield return www;
        // The response bytes are written before any check, so the checks below run against the
        // file actually on disk.
        File.WriteAllBytes(localZipFile, www.bytes);

        var localMd5 = FileTool.GetFileMd5(localZipFile);
        // Comparing the on-disk length with the byte count catches a short write. The MD5 check is
        // skipped when the expected MD5 is empty. GetFileMd5's result is compared with the
        // expected value upper-cased, so the expected MD5 may be given in either case.
        var fileZie = new System.IO.FileInfo(localZipFile).Length;

        if ((fileZie != www.bytes.Length) || (!string.IsNullOrEmpty(zipMd5) && !localMd5.Equals(zipMd5.ToUpper())))
        {
            var reason = string.Format("broken_file:{0},cdn_md5:{1},src_md5:{2}", configUrl, localMd5, zipMd5);
            // The reason text includes the URL and both MD5 values, so each distinct bad file or
            // mirror is reported once per session.
            if (!sendReasons.Contains(reason))
            {
                DataAmbush.OnEvent(AmbushEvent.CdnDataError, "reason", reason);
                sendReasons.Add(reason);
            }

            Toast.ThrottleShow("配置表文件校验失败, 重新下载", 5);
            DataAmbush.OnEvent(AmbushEvent.ClientDownFormFailed, "error", "md5", "reason", string.Format("url: {0}", configUrl));
            // NextUrl advances the zone config, so the ConfigUrl read in the retry points at the
            // next candidate.
            Singleton<GlobalData>.Instance.ZoneConfig.NextUrl();
            // The retry waits one second and goes back through DoDownloadUnzip. That repeats the
            // version check, deletes the bad zip and downloads from the new URL with the same done
            // action.
            Async.Start().WaitForSeconds(1).Then(() => { DoDownloadUnzip(Singleton<GlobalData>.Instance.ZoneConfig.ConfigUrl, done); });
            yield break;
        }

        www.Dispose();
        www = null;

        DataAmbush.OnEvent(AmbushEvent.ClientDownFormSuccess);
        if (OnUnzipProgressUpdate != null)
        {
            // 0.2 marks the end of the download phase in the shared progress scale.
            OnUnzipProgressUpdate(0.2f);
        }
    }

    private void DoStartConfigLoad(Action onFinish)
    {
        // First step of the async chain. CoLoadConfig calls onFinish when every queued table has
        // been handed over.
        StartCoroutine(CoLoadConfig(onFinish));
    }

    /// <summary>
    /// 批量加载Xml
    /// </summary>
    private IEnumerator CoLoadConfig(Action onFinish)
    {
        var fileName = string.Empty;
        // FileConfig maps the logical bundle path to the name actually published, and that name is
        // placed under PackageBundleUrl's Xml folder.
        fileName = FileConfig.GetAssetBundleName("Xml/Configs.assetbundle");

        // The v query value is the current UTC time in file-time ticks, so each request has a
        // unique URL and no cached copy of the bundle is returned.
        var configPath = string.Format(AssetUrl.PackageBundleUrl + "/Xml/" + fileName + "?v={0}", DateTime.UtcNow.ToFileTimeUtc());
        
        D.Log("CoLoadConfig.configPath: " + configPath);
        WWW www = new WWW(configPath);
        yield return www;

        // When the bundle cannot be read, the failure is reported and no table callback runs.
        // loadQueue keeps its entries and XmlDatas gets nothing from this load, but onFinish is
        // still called.
        if (null == www || null == www.bytes || null == www.assetBundle)
        {
            DataAmbush.OnEvent(AmbushEvent.FormLoadFailed, "reason", string.Empty);
        }
        else
        {
            // Entries are dequeued as they are used, so each table's callback runs at most once
            // per queue fill.
            while (loadQueue.Count > 0)
            {
                var file = loadQueue.Dequeue();
                // Reading asset on the request right away makes Unity finish that load
                // synchronously, so the text is available in the same frame.
                AssetBundleRequest requset = www.assetBundle.LoadAssetAsync(file.FileName);
                if (requset != null)
                {
                    var text_asset = requset.asset as TextAsset;
                    var text = text_asset != null ? text_asset.text : string.Empty;
                    // Empty or non-text assets are reported, but the callback below still runs
                    // with an empty string, so the table's key is set in XmlDatas rather than left
                    // missing.
                    if (string.IsNullOrEmpty(text))
                    {
                        var reason = string.Format("配置表内容为空:{0}", file.FileName);
                        DataAmbush.OnEvent(AmbushEvent.FormLoadFailed, "reason", reason);
                        D.LogError("读取文件[{0}]内容为空！！！！,你可能用xlsx打开了这个文件，被xlsx锁定了！！！", configPath);
                    }

                    // Element 0 is the table text and element 1 its origin marker. The callback
                    // compares the marker with "localFile", so tables from this bundle are always
                    // flagged as not local.
                    var content = new List<string>
                    {
                        text,
                        "downloadFile"
                    };
                    file.TextCallBack(content);
                }
            }
        }
        www.Dispose();
        www = null;

        DataAmbush.OnEvent(AmbushEvent.FormLoadSuccess);

        // Hands control to the next Then step, DoConfigLoadFinished.
        onFinish();
        yield break;
    }


    /// <summary>
    /// 加载xml文件，加载器应先调用ClearXmlQueue对队列进行清理
    /// </summary>
    /// <param name="loadMode">true本地优先，false服务器优先</param>
    /// <param name="fileName">xml文件名</param>
    [Obsolete("请使用LoadConfig<T>")]
    void LoadConfig(string fileName, LoadMode loadMode = LoadMode.NetFirst)
    {
        // The callback stores the text under the file name. If the same file name is queued twice,
        // the later callback's text replaces the earlier one.
        loadQueue.Enqueue(ConfigFile.Create(fileName, loadMode, delegate(List<string> content)
        {
            Singleton<GlobalData>.Instance.XmlDatas[fileName] = content[0];
            // This origin flag is what chkLangChange reads for the language table.
            if (string.Compare(content[1], "localFile") == 0)
            {
                Singleton<GlobalData>.Instance.XmlDatasIsLocal[fileName] = true;
            }
            else
            {
                Singleton<GlobalData>.Instance.XmlDatasIsLocal[fileName] = false;
            }
        }));
    }

    void LoadConfig<T>(string fileName, LoadMode loadMode = LoadMode.NetFirst) where T: DBaseInfo
    {
        // Maps the table's row type to its file so TableReader can find the text later.
        // Registering the same type again replaces the earlier file name.
        TableReader.TableTypes[typeof(T)] = fileName;

        LoadConfig(fileName, loadMode);
    }

    /// <summary>
    /// 类型安全加载配置表，调用模式 LoadConfig<CarItemInfo>();
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="loadMode"></param>
    void LoadConfig<T>(LoadMode loadMode = LoadMode.NetFirst) where T : DBaseInfo
    {
        Type type = typeof(T);

        // Inherited TableFile attributes count too, and only the first one found is used.
        object [] attributes = type.GetCustomAttributes(typeof(TableFile), true);
        if (attributes.Length > 0)
        {
            TableFile tableFile = attributes[0] as TableFile;
            if (tableFile != null)
            {
                string name = tableFile.Name;

                // An empty Name is treated like a missing attribute: an error is logged and
                // nothing is queued.
                if (string.IsNullOrEmpty(name))
                {
                    D.LogError("[Tips] 配置类 {0} 请添加 [TableFile(Name=\"xxx.xml\")] 特性.", type.Name);
                    return;
                }

                // The full Name, including any part after '@', is what TableReader stores for the
                // type.
                TableReader.TableTypes[typeof(T)] = name;

                // Only the text before the first '@' is queued as the file, e.g. "car.bytes@x"
                // queues "car.bytes", and a Name without '@' is used as it is.
                string fileName = name.Split(new[] {'@'})[0];
                LoadConfig(fileName, loadMode);
                return;
            }
        }

        // Reached when the type has no attribute of type TableFile.
        D.LogError("[Tips] 配置类 {0} 请添加 [TableFile(Name=\"xxx.xml\")] 特性.", type.Name);
    }

    // 配置表 并加载
    private void InitLoaderQueue()
    {
        // The order of these calls is the order of the table callbacks in CoLoadConfig. The two
        // untyped calls only fill XmlDatas and add no TableReader mapping.
        LoadConfig<TipData>("tip_config.bytes");
        LoadConfig("loading_tips.txt");
        LoadConfig("scenes_config.xml");
        LoadConfig<IllegalInfo>("illegal.bytes");
        // 大厅表情
        LoadConfig<ChatFaceInfos>("face_infos.bytes");
        // 车辆性能
        LoadConfig<CarDeviceInfoVo>("car_strength_v2.bytes");
        // 车辆评分星级
        LoadConfig<StarUpgradeInfoVo>("car_star_level_config.bytes");
        // 车辆品牌
        LoadConfig<CarUpgradeInfoVo>("car_series_config.bytes");
        // 车辆基础分
        LoadConfig<CarBasicScore>("car_class_score.bytes");
        // 装备耐久评分
        LoadConfig<DeviceScoreInfo>("score_for_strengthen.bytes");
        // 评分星级加成，key1显示等级0,1,2;key2 星级4,5,6,7,8,9;key3 品质1,2,3,4,5;key4 部件评分点数评级加成
        LoadConfig<StarScoreRate>("star_level_score.bytes");
        LoadConfig<GlobalConfigInfo>("global_config.bytes");
        // 驾照
        LoadConfig<DriverLicenseVo>("driver_license_config.bytes");
        // 图鉴中区域表
        LoadConfig<SectionIndexTableVo>("pve_section.bytes");
        //  图鉴中XY街道表
        LoadConfig<SectionMainTableVo>("pve_level_cfg.bytes");
        // PVE 爆点表
        LoadConfig<JudgeConditionList>("judge_condition_list.bytes");
        // 装备数据
        LoadConfig<DeviceCfg>("device_config.bytes");
        // 地图信息标准
        LoadConfig<MapInfo>("map_info.bytes");
        // 芯片
        LoadConfig<ChipInfo>("chip_description.bytes");
        LoadConfig<SkillLevelInfo>("chip_config.bytes");
        LoadConfig<XmlSuitConfigInfo>("suit_config.bytes");
        // 宝箱相关
        LoadConfig<BoxConfigInfo>("box_config.bytes");
        LoadConfig<ShopCatalogInfo>("shop_catalog_list.bytes");
        LoadConfig<ShopItemInfo>("shop_item_list.bytes");
        LoadConfig<ItemTemplateInfo>("item_template_list.bytes");
        LoadConfig<CarItemInfo>("car_config_s.bytes");
        LoadConfig<AnimationsConfigInfo>("animations_config.bytes");
        LoadConfig<AnimationsExclusiveConfigInfo>("station_action.bytes");
        LoadConfig<SeasonRankInfo>("rank_match.bytes");
        LoadConfig<AccelerationCondition>("map_acceleration.bytes");
        // 性能等级配置表
        LoadConfig<PerformanceLevelConfig>("performance_level_config.bytes");
        // 性能等级条件配置表
        LoadConfig<PerformanceLevelConditionsInfo>("performance_conditions.bytes");
        LoadConfig<CarEffectConfigInfo>("car_effect_config.bytes");
        // 游戏背景音乐
        LoadConfig<GameBgmInfo>("game_bgms_config.bytes");
        // 冲击奖励
        LoadConfig<XmlActivityBoxInfo>("activity_box.bytes");
        
        // Vip外客卖出价格(新增2.0)
        LoadConfig<XmlVIPGuestPriceInfo>("vip_guest_price.bytes");
        // VIP外客商城商品(新增2.0)
        LoadConfig<XmlVIPGuestShopInfo>("vip_guest_shop.bytes");
        // VIP外客信息(新增2.0)
        LoadConfig<XmlVIPGuestInfo>("vip_guest.bytes");
        // PVP玩法频道表(新增2.0)
        LoadConfig<PVPChannelInfo>("pvp_channel.bytes");
        
        // 剧情表(新增2.0)
        LoadConfig<StoryInfo>("story.bytes");
        // 剧情奖励(新增2.0)
        LoadConfig<StoryTriggerInfo>("story_trigger.bytes");
        // 解锁限制表(新增2.0)
        LoadConfig<UnlockLimitInfo>("unlock_limit.bytes");
        // 车辆类型(新增2.0)
        LoadConfig<CarCategoryInfo>("car_category_cfg.bytes");

        // 详细解析2.5版本 注意 顺序
        LoadConfig<ItemResolveFactorInfo>("item_resolve_factor.bytes");
        LoadConfig<ItemResolveInfo>("item_resolve.bytes");
        LoadConfig<SyncControlSwitchInfo>("sync_control_switch.bytes");
        
        // 帮会技能表(新增3.0)
        LoadConfig<GuildSkillVo>("guild_skill.bytes");
        // VIP2.5描述表
        LoadConfig<VipInfo>("vip_des_config.bytes");

        // 喇叭表
        LoadConfig<HornInfo>("horn.bytes");
        // 分享配置(新增3.10)
        LoadConfig<ShareSdkConfigItem>("share_ad.bytes");
        // 分享奖励
        LoadConfig<ShareParamConfigItem>("channel_share.bytes");

        // 3.3
        LoadConfig<ItemRingInfo>("ring.bytes");

		// 3.4
		// 情侣动作
        LoadConfig<LoversActInfo>("couple_action.bytes");
        
        // 3.6 宠物玩法 
        // 宠物
        LoadConfig<PetCfgVo>("pet_base.bytes");
        // 组件本地掉落表
        LoadConfig<NormalItemRateConfig>("item_rate.bytes");
        // 情侣车组件本地掉落表
        LoadConfig<CoupleItemRateConfig>("couple_item_rate.bytes");
        // 宠物技能技能
        LoadConfig<PetSkillCfgVo>("pet_skill.bytes");
        // 情侣玩法时间相关, Year, Month, Day, StartHour, EndHour,...
        LoadConfig<XmlCupidConfigInfo>("cupid_config.bytes");
        // 情侣场景表
        LoadConfig<LoversThemeInfo>("couple_scene.bytes");
        
        // 4.3新增
        // 宠物等级经验表
        LoadConfig<PetExpCurveCfgVo>("pet_exp.bytes");
        // 宠物喂养表
        LoadConfig<PetFeedCfgVo>("pet_feed.bytes");
        // 情侣车情侣同步条件表
        LoadConfig<CoupleRaceTacitInfo>("couple_race_tacit_config.bytes");
        // 宠物摆放位置
        LoadConfig<PetPlacePosition>("pet_place_position.bytes");
        // 宠物动作配置表
        LoadConfig<PetAnimationCfg>("pet_animation_cfg.bytes");
        // 竞速组件属性配置表
        LoadConfig<RaceItemParametersCfg>("race_items_parameters.bytes");
        // 特殊地图加速表
        LoadConfig<CoupleRaceAccelerationCondition>("couple_race_map_acceleration.bytes");
        
        // 锦标赛数据表
        LoadConfig<ChampionRaceCfgVo>("champion_race.bytes");
        // 锦标赛称号数据表
        LoadConfig<ChampionTitleCfgVo>("champion_title.bytes");
        // 锦标赛排行奖励表
        LoadConfig<RuleRewardInfoVo>("champion_rank_reward.bytes");

        // 服务器配置表
		LoadConfig<ServerCfgVo>("server_config.bytes");
		// 快捷聊天表
        LoadConfig<ChatQuickMsgCfg>("chat_quick_data.bytes");
        // 技巧表
        LoadConfig<TechniqueCfgVo>("technique_cfg.bytes");

        // 警车模式地图配置表
        LoadConfig<CopsMapCfgVo>("cops_map_cfg.bytes");
        LoadConfig<CopsRaceCommonInfo>("police_task.bytes");
        LoadConfig<CarLogoItemInfo>("car_logo.bytes");
        LoadConfig<CopsRaceCarConfigInfo>("car_quality.bytes");
        LoadConfig<CopsRaceObstacleConfigInfo>("police_obstacle.bytes");
        LoadConfig<CopsRaceWarningTipInfo>("cops_tips.bytes");
        LoadConfig<CopsRaceAgainstTipInfo>("police_race_against.bytes");

        //帮会里程碑
        LoadConfig<GuildMileageDate>("guild_milepost.bytes");
        LoadConfig<GuildMileagelimits>("guild_milepostlimits.bytes");

        // 侯爵特权描述 + 侯爵特权功能
        LoadConfig<SvipInfoItem>("marquis_power.bytes");
        LoadConfig<SvipInfoItemFunction>("marquis_power_function.bytes");
        
        // 车辆动作填补变量配置
        LoadConfig<CarAnimationCfgVo>("car_animation_cfg.bytes");

        // 侯爵礼包积分及升级
        LoadConfig<ShopGiftItemInfo>("shop_gift_show.bytes");

        // 宝箱激活条件文件
        LoadConfig<TreasureActiveCfgVo>("box_activation.bytes");

        // 车辆部件套装折扣
        LoadConfig<CarSuitTemplate>("car_suit_config.bytes");

        // 帮会类型
        LoadConfig<GuildOfficialCfgVo>("guild_official_cfg.bytes");

        // 房间玩法
        LoadConfig<PVPRoomConfigVo>("pvp_room_cfg.bytes");

        //QQ黄钻数据
        LoadConfig<QQPrivilegesInfo>("qq_vip.bytes");
        LoadConfig<QQPrivilegesSkillInfo>("qqvip_skill.bytes");
        LoadConfig<QQPrivilegesDes>("qq_vipdes.bytes");
        // 成长体系配置类
        LoadConfig<GrowUpSysTemplate>("grow_up_sys_config.bytes");
    }

    /// <summary>
    /// 加载语言代码。
    /// </summary>
    private void chkLangChange()
    {
        // The ContainsKey guard keeps the indexer from throwing when the language table was never
        // loaded. Language temp data is cleared only when that table came from the download rather
        // than local storage.
        if (Singleton<GlobalData>.Instance.XmlDatasIsLocal.ContainsKey("l10n_code.bytes")
            && !Singleton<GlobalData>.Instance.XmlDatasIsLocal["l10n_code.bytes"])
        {
            Singleton<LoginUtily>.Instance.ClearLangeTempData(true);
        }
    }

    /// <summary>
    /// Second step of the chain. It only queues work; the queued steps run later in CoBuildConfig,
    /// one per frame, in the order added here.
    /// </summary>
    private void DoConfigLoadFinished(Action onFinish)
    {
        try
        {
            // These two switches are set right away, before any queued step runs, from values read
            // out of GlobalConfig.
            RaceMemModified.IsCheckedMem = GlobalConfig.IsOpenMemCheck;
            TimerGuard.IsOpen = GlobalConfig.IsOpenTimerGuard;

            // Runs first, before any parser below.
            AddToQueue(chkLangChange);
            
            AddToQueue(Singleton<GarageConfig>.Instance.BuildConfig);
            AddToQueue(Singleton<TipManager>.Instance.LoadConfig);
            AddToQueue(XmlOperation.Instance.LoadXMLGlobalConfig); // must after Singleton<TipManager>.Instance.LoadConfig
            AddToQueue(Singleton<GlobalManager>.Instance.LoadIllegalList);

            AddToQueue(Utils.BuddhaSeeking);

            // The loaded flag is set before Init and the other PerformanceLevelManager steps run,
            // so those steps already see it as true.
            AddToQueue(() => { Singleton<PerformanceLevelManager>.Instance.IsLoadedConfig = true; });
            AddToQueue(Singleton<PerformanceLevelManager>.Instance.Init);
            AddToQueue(Singleton<PerformanceLevelManager>.Instance.LoadDeviceCfg);
            AddToQueue(Singleton<PerformanceLevelManager>.Instance.SetEffectConfig);

            AddToQueue(GameBgmsConfig.Init);
            AddToQueue(Singleton<SuitConfig>.Instance.Init);
            AddToQueue(MapAccelerationConfig.Init);

            AddToQueue(Singleton<MapConfig>.Instance.Init);
            AddToQueue(Singleton<MapConfig>.Instance.InitMapConfig);

            // Queued after BuildConfig and the map and suit steps, so it runs only after they
            // finish.
            AddToQueue(Singleton<GarageConfig>.Instance.NewTableDataToOldDataStruct);

            AddToQueue(ItemTemplateConfig.GetInstance().InitXML);
            AddToQueue(CarItemConfig.GetInstance().InitXML);
            AddToQueue(ShopItemConfig.GetInstance().InitXML);
            AddToQueue(ShopCatalogConfig.GetInstance().InitXML);

            AddToQueue(Singleton<TechViewModel>.Instance.Init);
            AddToQueue(ThroughDefines.InitConditionDetailTable);
            AddToQueue(CarEffectConfigManager.Init);

            // A lambda is used because the AnimationsManager instance is fetched and its
            // ConfigInfo assigned only when this step runs, not while the queue is filled.
            AddToQueue(() =>
            {
                CarLogic.AnimationsManager.GetInstance().ConfigInfo =
                    AnimationsInfoFactory.CreateInstance(ConfigType.ConfigCsv);
            });
            AddToQueue(AnimationsExclusiveConfig.Init);

            AddToQueue(Singleton<RingItemConfig>.Instance.Init);
            AddToQueue(Singleton<LoversActConfig>.Instance.Init);
            AddToQueue(Singleton<LoversThemeConfig>.Instance.Init);
            AddToQueue(RaceItemConfig.InitItemConfig);
            AddToQueue(CoupleRaceTacitConfig.Init);
            
            // 警车信号冲刺模式
            AddToQueue(CopsRaceCommonConfig.Init);
            AddToQueue(CopsRaceCarConfig.Init);
            AddToQueue(CopsRaceObstacleConfig.Init);
            AddToQueue(CopsRaceTipConfig.InitWarningTips);
            AddToQueue(CopsRaceTipConfig.InitAgainstTips);
            
            AddToQueue(Singleton<CarLogoConfig>.Instance.Init);

            AddToQueue(Singleton<ShopGiftConfig>.Instance.Init);

            AddToQueue(Singleton<CarSuitConfig>.Instance.Init);

            AddToQueue(Singleton<GrowUpSysConfig>.Instance.Init);

            StartCoroutine(CoBuildConfig(onFinish));

        }
        catch (Exception e)
        {
            D.LogError(e);
            // If queueing throws partway, the steps queued so far still run and the chain still
            // reaches onFinish, so ConfigState can reach DONE.
            StartCoroutine(CoBuildConfig(onFinish));
        }
    }

    /// <summary>
    /// Returns the shared queue so calls can be chained.
    /// </summary>
    private Queue<Action> AddToQueue(Action action)
    {
        loadXmlQueue.Enqueue(action);
        return loadXmlQueue;
    }

    private IEnumerator CoBuildConfig(Action onFinish)
    {
        D.Log("CoBuildConfig start");
        long startTime = DateTime.Now.Ticks;

        // The step count is taken once before the loop. With zero steps the loop never runs, so
        // nothing is divided by zero.
        int allCount = loadXmlQueue.Count;
        int num = 0;
        while (loadXmlQueue.Count > 0)
        {
            var item = loadXmlQueue.Dequeue();
            // Each step's exception is caught and reported, so one failing parser does not stop
            // the steps after it or the end of the chain.
            try
            {
                D.Log("CoBuildConfig start " + "num=" + num);
                item();
                D.Log ("CoBuildConfig end " + "num=" + num);
            }
            catch (Exception e)
            {
                DataAmbush.OnEvent(AmbushEvent.FormQueryFailed, "reason", e.StackTrace);
                D.LogError(e.StackTrace);
            }

            if (OnUnzipProgressUpdate != null)
            {
                // Progress runs from 0.6 to 1.0 across the steps, e.g. with 40 steps the 10th
                // reports 0.6 + 0.4 × 10 / 40 = 0.7 and the 40th reports 1.0.
                OnUnzipProgressUpdate((0.6f + (0.4f * (++num) / (float) allCount)));
            }
            // Yielding after each step spreads the parsing over frames, one step per frame.
            yield return null;
        }
        // Ticks divided by 10000 give milliseconds and by 1000 more give whole seconds, truncated,
        // e.g. 25,000,000 ticks is logged as 2.
        D.Log("解析Xml配置文件消耗时间: {0}", (DateTime.Now.Ticks - startTime) / 10000 / 1000);
        // Calls the chain's final lambda, which sets ConfigState to DONE and notifies the finish
        // listeners.
        onFinish();
        D.Log("CoBuildConfig end");
    }
}
