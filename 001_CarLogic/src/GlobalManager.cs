/*
 * Runs client-wide services from one singleton: background music, the global light, heartbeat
 * timeout detection, server clock sync, reconnection after network errors, illegal-word masking,
 * local settings and the exchange of car attributes with the server. Init creates the music source
 * and hooks pause, focus and quit events from the delegate's view. StartHeartRev then registers
 * Process for main protocol 80 and the per-frame update, which both starts new tracks and compares
 * the ticks since the last received packet against timeout. A timeout or gateway error goes
 * through OnNetError, where backWait makes one disconnect produce one reconnect. A 80/16 packet
 * stored by Process is later applied to a car by SetCarParamsByNetPack.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using UnityEngine;

using quicksdk;
using quicksdk.SimpleJSON;

using CarLogic;
using CarRaceGlobal;
using AdditionalMethod;

/// <summary>
/// 管理游戏的全局事件
/// </summary>
public class GlobalManager : Singleton<GlobalManager>, IInit, IModuleReceive
{
    /// <summary>
    /// Set by OnNetError while a reconnect is pending and cleared once the reconnect starts or its
    /// handler throws; while true, further OnNetError calls return at once, so one disconnect
    /// yields one dialog.
    /// </summary>
    private bool backWait = false;

    //记录游戏时遇到pAuse事件时的业务状态
    private float oriBgMusicVolume = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.backgroundMusicVolumn;

    //游戏断线检测
    private long lastHeartTime;
    /// <summary>
    /// Latest heartbeat round trip in seconds, written by HeartRevCallBack.
    /// </summary>
    public float timeDelayHeart = 0.0f;
    /// <summary>
    /// Heartbeat timeout in DateTime ticks; update compares it with the ticks elapsed since
    /// lastHeartTime, which every packet passed to Process resets.
    /// </summary>
    private long timeout;
    private bool isBackGround = false;
    //全局背景音乐
    private AudioSource globalBackground = null;
    public AudioSource GlobalBackground { get { return globalBackground; } }
    private AudioListener musicListener = null;
    public AudioListener MusicListener { get { return musicListener; } }
    //全局灯光
    private GameObject globalLight = null;

    /// <summary>
    /// 指向背景音乐截断AssetBundle
    /// </summary>
    private AssetBundle _currentBgmBundle = null;

    //当前背景音乐音量
    private float curBgMusicVolume = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.backgroundMusicVolumn;

    //是否从后台返回游戏的
    private bool bFromBackground = false;

    private bool paused = false;
    public bool Paused { get { return paused; } }

    public bool bQnmlgb;

    // 时间同步相关
    private BaseTimeStatus baseTimeState = BaseTimeStatus.Dirty;
    /// <summary>
    /// Server clock in milliseconds since the Unix epoch, as last received on protocol 80/1; until
    /// then it holds 10.
    /// </summary>
    private ulong lastServerTimeSpan = 10;
    /// <summary>
    /// Time.realtimeSinceStartup at the moment lastServerTimeSpan was received; zero means no sync
    /// has arrived, and CurrServerTimeSpan then adds nothing.
    /// </summary>
    private float lastRealTime = 0;

    public int serverVersionCode = -1;

    /// <summary>
    /// update calls UpdateBgm at most once per this many real-time seconds, not every frame.
    /// </summary>
    private const float _updateBgmInterval = 0.5f;
    /// <summary>
    /// True from the start of an asynchronous music load until its callback runs, so UpdateBgm does
    /// not start a second load while one is pending.
    /// </summary>
    private bool _loadingBgm = false;
    private float _lastUpdateBgmTime = 0f;

    public long Timeout
    {
        get { return timeout; }
        // Setting a new timeout also restarts the countdown, so the new value is measured from now
        // rather than from the last packet.
        set { this.timeout = value; lastHeartTime = DateTime.Now.Ticks; }
    }

    public bool IsBackWait()
    {
        return backWait;
    }

    public void ClearBackWait()
    {
        backWait = false;
    }

    public bool IsBackGround
    {
        get { return isBackGround; }
        set { isBackGround = value; }
    }

    /// <summary>
    /// 是不是从后台返回的操作
    /// </summary>
    public bool IsFromBackGround
    {
        get { return bFromBackground; }
        set { bFromBackground = value; }
    }

    //服务器当前UTC时间
    public System.DateTime ServerUtcTime
    {
        // Reads CurrServerTimeSpan as milliseconds since the Unix epoch in UTC.
        get { return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(CurrServerTimeSpan); }
    }

    //服务器当前LOCAL时间
    public System.DateTime ServerLocalTime
    {
        get { return ServerUtcTime.ToLocalTime(); }
    }

    public float DelayTimeHeart
    {
        get { return timeDelayHeart; }
    }

    public ulong CurrServerTimeSpan
    {
        get
        {
            float adjust = 0f;
            // Extrapolates the server clock as the last server reading plus the real time elapsed
            // since it arrived. Example: 1,000,000 ms received at realtime 10.0 s and read at 12.5
            // s gives 1,000,000 + 2,500 = 1,002,500 ms.
            if (lastRealTime > 0) {
                adjust = Time.realtimeSinceStartup - lastRealTime;
            }
            return lastServerTimeSpan + (ulong)(adjust * 1000);
        }
    }

    /// <summary>
    /// Guards StartHeartRev so the timeout and heartbeat clock are set once; ResetInit clears it,
    /// and update checks timeouts only while it is true.
    /// </summary>
    bool bHasInit = false;

    //config名称常量
    public const string CONFIG_BG_MUSIC_VOLUME = "configBgMusicVolume";
    public const string CONFIG_EFFECT_SOUND_VOLUME = "configEfSoundVolume";
    public const string CONFIG_BG_MUSIC = "configBgMusic";
    public const string CONFIG_EFFECT_SOUND = "configEfSound";
    public const string CONFIG_CONTROL_TYPE = "configControlType";
    public const string CONFIG_PERFORMAN_TYPE = "configPerformanType";
    public const string CONFIG_REAR_MIRROR = "configRearMirror";
    public const string CONFIG_MOTION_BLUR = "configMotionBlur";

    public GameObject GlobalLight { get { return globalLight; } }

    /// <summary>
    /// Instantiates a new copy on each read; GlobalLight stays null until the light prefab finishes
    /// loading in InitLights.
    /// </summary>
    public GameObject CloneGlobalLight { get { return GameObject.Instantiate(GlobalLight) as GameObject; } }

    // 公共init函数 在多处被调用 需要只被调用一次
    public void Init()
    {
        D.Log("************* GlobalManager init **************");
        // Keeps the screen from dimming during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Reuses an AudioListener already on the delegate's view object and adds one only when it
        // is missing.
        musicListener = Singleton<GlobalDelegate>.Instance.View.gameObject.GetComponent<AudioListener>();
        if (musicListener == null) {
            musicListener = Singleton<GlobalDelegate>.instance.View.gameObject.AddComponent<AudioListener>();
        }

        // InitBgMusic adds the music AudioSource to the same view object, so the view must exist
        // before Init runs.
        InitBgMusic();
        InitLights();

        // 注册暂停事件
        Singleton<GlobalDelegate>.Instance.View.OnPause += onPause;
        // 注册游戏进入后台时间
        Singleton<GlobalDelegate>.Instance.View.OnFocus += onFocus;
        // 注册退出游戏事件
        Singleton<GlobalDelegate>.Instance.View.OnQuit += onQuit;

        // 如果buglyAgent有效则只用BuglyAgent
        if (LoggerWritter.HasBuglyAgant) {
            //NOOP
        } else {
            // Routes log messages through OnLog to whatever was subscribed via AddLogCallBack.
            LoggerWritter.RegisterLogCallback(OnLog);
        }

        // 在PC上，开启时如果VSYNC没有设成Dnable，此选项会失效
        Application.targetFrameRate = 60;

        // Starts the heartbeat clock from the moment of Init.
        lastHeartTime = DateTime.Now.Ticks;
    }

    /// <summary>
    /// 把最大速度等信息发给服务器
    /// </summary>
    /// <param name="carView">Car view.</param>
    public void SendCarItemConfig(CarView carView)
    {
        // Sends the table configuration for carView.CarId on protocol 80/17; when the table has no
        // row for the id, it logs and sends nothing.
        int nCarID = carView.CarId;
        CarItemInfo carItemInfo = CarItemConfig.GetInstance().GetCarConfigInfoByCarId(nCarID);

        if (carItemInfo == null) {
            D.LogError("check carId is lawful");
            return;
        }

        NetModule.NetPacket aPacket = new NetModule.NetPacket();
        aPacket.protocolMain = 80;
        aPacket.protocolSub = 17;
        aPacket.SetField("carId", nCarID);
        aPacket.SetField("weight", (float)carItemInfo.m_weight);
        aPacket.SetField("power", (float)carItemInfo.m_power);
        aPacket.SetField("sjetpwr", (float)carItemInfo.m_sjet_power);
        aPacket.SetField("bjetpwr", (float)carItemInfo.m_bjet_power);
        aPacket.SetField("floorcof", (float)carItemInfo.m_floor_cof);
        aPacket.SetField("airdrag", (float)carItemInfo.m_air_drag);
        aPacket.SetField("rollcof", (float)carItemInfo.m_roll_cof);
        aPacket.SetField("maxturnpwr", (float)carItemInfo.m_max_turn_power);
        aPacket.SetField("gasclt", (float)carItemInfo.m_gas_collection);
        aPacket.SetField("acctime", (float)carItemInfo.m_accelerate_time);
        aPacket.SetField("smallGasTime1", (float)carItemInfo.m_smallgas_time1);
        aPacket.SetField("smallGasTime2", (float)carItemInfo.m_smallgas_time2);
        aPacket.SetField("minturnpwr", (float)carItemInfo.m_min_turn_power);
        aPacket.SetField("minturnspd", (float)carItemInfo.m_min_turn_speed);
        aPacket.SetField("mindriftspd", (float)carItemInfo.m_min_drift_speed);
        aPacket.SetField("driftturnmmt", (float)carItemInfo.m_drift_turn_moment);
        aPacket.SetField("driftcental", (float)carItemInfo.m_drift_centrifugal);

        aPacket.SetField("elastic", (float)carItemInfo.m_elastic_coefficient);
        aPacket.SetField("backoff", (float)carItemInfo.m_backoff_power_factor);
        aPacket.SetField("gravity", (float)carItemInfo.m_center_gravity);

        aPacket.SetField("smallGasCurve", carItemInfo.m_small_gas_curve.ToStringCurve());
        aPacket.SetField("smallgasCurve2", carItemInfo.m_small_gas_curve2.ToStringCurve());
        aPacket.SetField("gasCurve", carItemInfo.m_gas_curve.ToStringCurve());

        aPacket.SetField("engineCurve", carItemInfo.m_engine_curve.ToStringCurve());

        aPacket.SetField("steerCurve", carItemInfo.m_steer_curve.ToStringCurve());

        aPacket.SetField("gasDfsCurve", carItemInfo.m_gasFactorDfsCurve.ToStringCurve());
        aPacket.SetField("gasDmvCurve", carItemInfo.m_gasFactorDmvCurve.ToStringCurve());

        String strChipIds = String.Empty;
        String strChipOpens = String.Empty;
        String strChipPrices = String.Empty;
        String strChipLevels = String.Empty;
        // Joins the first four entries of each chip array with commas and no trailing comma; ids
        // {11,12,13,14} become "11,12,13,14". Each array must hold at least four elements.
        for (int i = 0; i < 4; i++)
        {
            strChipIds += i == 3 ? carItemInfo.m_chip_ids[i].ToString() : carItemInfo.m_chip_ids[i] + ",";
            strChipOpens += i == 3 ? carItemInfo.m_chip_open[i].ToString() : carItemInfo.m_chip_open[i] + ",";
            strChipPrices += i == 3 ? carItemInfo.m_chip_price[i].ToString() : carItemInfo.m_chip_price[i] + ",";
            strChipLevels += i == 3 ? carItemInfo.m_chip_level[i].ToString() : carItemInfo.m_chip_level[i] + ",";
        }
        aPacket.SetField("chip", strChipIds);
        aPacket.SetField("chipOpen", strChipOpens);
        aPacket.SetField("chipPrice", strChipPrices);
        aPacket.SetField("chipLevel", strChipLevels);
        aPacket.SetField("minDriftRadius", carItemInfo.m_min_drift_radius);
        aPacket.SetField("perfeceDriftTime", carItemInfo.m_perfect_drift_time);
        aPacket.SetField("dfsAdjusted", carItemInfo.DfsAdjusted);
        aPacket.SetField("dmvAdjusted", carItemInfo.DmvAdjusted);
        // 添加赛车强能
        CarVO dataOfThisCar = null;
        // Looks up the player's own record for this car; dataOfThisCar stays null when the player
        // does not own it.
        for (int i = 0, count = Singleton<CarRaceGlobal.GlobalData>.instance.PlayerInfo.carList.Count; i < count; i++)
        {
            if (nCarID == Singleton<CarRaceGlobal.GlobalData>.instance.PlayerInfo.carList[i].car_id)
            {
                dataOfThisCar = Singleton<CarRaceGlobal.GlobalData>.instance.PlayerInfo.carList[i];
                break;
            }
        }
        // The strenthType fields are sent only when the car is owned and is also the current car;
        // otherwise the packet carries none of them.
        if (dataOfThisCar != null && nCarID == Singleton<CarRaceGlobal.GlobalData>.instance.PlayerInfo.currentCar.car_id)
        {
            List<int> lDeviceLevel = new List<int>();
            // Device types 1 to 6 map to fields strenthType1 to strenthType6, each holding three
            // curve strings joined by '|', or an empty string when no upgrade row exists for that
            // car level and device level.
            for (int i = 1; i <= 6; i++)
            {
                int deviceLevel = dataOfThisCar.GetDeviceLevel((DeviceType)i);
                lDeviceLevel.Add(deviceLevel);

                CarDeviceInfoVo carDeviceInfo = Singleton<GarageConfig>.instance.GetDeviceUpgradeInfo(dataOfThisCar.carLevel, (DeviceType)i, deviceLevel);
                if (carDeviceInfo != null)
                {
                    String curve1 = carDeviceInfo.curve1;
                    String curve2 = carDeviceInfo.curve2;
                    String curve3 = carDeviceInfo.curve3;
                    aPacket.SetField("strenthType" + i, curve1 + "|" + curve2 + "|" + curve3);
                }
                else
                {
                    aPacket.SetField("strenthType" + i, string.Empty);
                }
            }
        }

        String strCheckCode = Singleton<GlobalData>.instance.checkcode;
        int iCheckCode = (int)Singleton<GlobalData>.instance.intCheckCode;
        // The code from protocol 80/15 is kept both as a string and as an Int; it is sent only
        // when the two agree after conversion (string "1234" with Int 1234 sends 1234), and 0 is
        // sent otherwise.
        if (CommonExtension.ToInt32(strCheckCode) == iCheckCode)
        {
            aPacket.SetField("captcha", CommonExtension.ToInt32(Singleton<GlobalData>.instance.checkcode));
        }
        else
        {
            aPacket.SetField("captcha", 0);
        }
        NetManager.Instance.GSend(aPacket, aPacket.protocolMain, aPacket.protocolSub);
    }

    public void SendCarProperties(CarView carView)
    {
        // Sends the running car model's values on protocol 80/9, taking them from carView rather
        // than from the config table.
        NetModule.NetPacket aPacket = new NetModule.NetPacket();
        aPacket.protocolMain = 80;
        aPacket.protocolSub = 9;
        PlayerData playerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        // Recomputes max speeds first so MaxSpeeds and MaxSpeedsKmph below hold current values
        // rather than stale ones.
        carView.Controller.UpdateMaxSpeeds();
        // The car id comes from the player's current car, not from carView.CarId.
        aPacket.SetField("carId", playerData.currentCar.car_id);

        aPacket.SetField("GasFactor", (float)carView.carModel.GasFactor);
        aPacket.SetField("EngineForce", (float)carView.carModel.EngineForces[0]);
        aPacket.SetField("N2ForceTime", (float)carView.carModel.N2ForceTime);
        aPacket.SetField("MaximumTurn", (float)carView.carModel.MaximumTurn);
        aPacket.SetField("CarWeight", (float)carView.carModel.CarWeight);
        aPacket.SetField("bjetpwr", (float)carView.carModel.EngineForces[1]);
        aPacket.SetField("sjetpwr", (float)carView.carModel.EngineForces[2]);
        aPacket.SetField("smallGasTime1", (float)carView.carModel.SmallN2ForceTime);
        aPacket.SetField("smallGasTime2", (float)carView.carModel.SmallN2ForceTime2);
        aPacket.SetField("SecondSmallGasWaitTime", (float)carView.carModel.SECOND_SMALL_GAS_WAIT_TIME);
        aPacket.SetField("mindriftspd", carView.carModel.MinDriftableSpeedRatio);
        aPacket.SetField("minDriftRadius", (float)carView.carModel.MinDriftRadius);
        aPacket.SetField("perfectDriftTime", (float)carView.carModel.PerfectDriftTime);

        aPacket.SetField("steerCurve", carView.carModel.SteerCurve.ToStringCurve());
        aPacket.SetField("gasDmvCurve", carView.carModel.GasFactorDmvCurve.ToStringCurve());
        aPacket.SetField("gasDfsCurve", carView.carModel.GasFactorDfsCurve.ToStringCurve());

        //发送引擎功率曲线，和原来发送加油比例的
        //静态非power（加油量）,动态非power
        aPacket.SetField("engineCurve", carView.carModel.EngineCurves[0].ToStringCurve());
        //动态power,动态非power
        aPacket.SetField("gasCurve", carView.carModel.EngineCurves[1].ToStringCurve());
        //动态power,静态power
        aPacket.SetField("smallGasCurve", carView.carModel.EngineCurves[2].ToStringCurve());
        //静态power,静态非power
        aPacket.SetField("smallGasCurve2", carView.carModel.EngineCurves[3].ToStringCurve());

        aPacket.SetField("dfsAdjustted", (float)carView.carModel.DfsAdjusted);
        aPacket.SetField("dmvAdjusted", (float)carView.carModel.DmvAdjusted);
        aPacket.SetField("groundFrictionFactor", (float)carView.carModel.GroundFrictionFactor);
        aPacket.SetField("groundFrictionScale", (float)carView.carModel.GroundFrictionScale);
        aPacket.SetField("airFrictionFactor", (float)carView.carModel.AirFrictionFactor);

        aPacket.SetField("n2DownFactor", (float)carView.carModel.N2DownFactor);
        aPacket.SetField("smallN2DownFactor", (float)carView.carModel.SmallN2DownFactor);
        aPacket.SetField("angularDrag", (float)carView.carModel.AngularDrag);
        // MaxSpeeds and MaxSpeedsKmph must each have at least four entries; they become
        // maxSpeeds0..3 and maxSpeedsKmph0..3.
        aPacket.SetField("maxSpeeds0", (float)carView.carModel.MaxSpeeds[0]);
        aPacket.SetField("maxSpeeds1", (float)carView.carModel.MaxSpeeds[1]);
        aPacket.SetField("maxSpeeds2", (float)carView.carModel.MaxSpeeds[2]);
        aPacket.SetField("maxSpeeds3", (float)carView.carModel.MaxSpeeds[3]);
        aPacket.SetField("maxSpeedsKmph0", (float)carView.carModel.MaxSpeedsKmph[0]);
        aPacket.SetField("maxSpeedsKmph1", (float)carView.carModel.MaxSpeedsKmph[1]);
        aPacket.SetField("maxSpeedsKmph2", (float)carView.carModel.MaxSpeedsKmph[2]);
        aPacket.SetField("maxSpeedsKmph3", (float)carView.carModel.MaxSpeedsKmph[3]);
        aPacket.SetField("dragMultiplierX", carView.carModel.DragMultiplier.x);
        aPacket.SetField("dragMultiplierY", carView.carModel.DragMultiplier.y);
        aPacket.SetField("dragMultiplierZ", carView.carModel.DragMultiplier.z);
        aPacket.SetField("deltaAcceleration", (float)carView.carModel.DeltaAcceleration);
        aPacket.SetField("centrifulgalForce", (float)carView.carModel.CentrifulgalForce);
        // Same captcha rule as SendCarItemConfig: the code is sent only when its string and Int
        // forms agree, otherwise 0.
        String strCheckCode = Singleton<GlobalData>.instance.checkcode;
        int iCheckCode = (int)Singleton<GlobalData>.instance.intCheckCode;
        if (CommonExtension.ToInt32(strCheckCode) == iCheckCode)
        {
            aPacket.SetField("captcha", CommonExtension.ToInt32(Singleton<GlobalData>.instance.checkcode));
        }
        else
        {
            aPacket.SetField("captcha", 0);
        }
        NetManager.Instance.GSend(aPacket, aPacket.protocolMain, aPacket.protocolSub);
    }

    // 重新等于false即可重新初始化
    public void ResetInit()
    {
        // After this, the next StartHeartRev recomputes timeout from the gateway's heart interval
        // and restarts the heartbeat clock; update also stops checking timeouts until then.
        bHasInit = false;
    }

    /// <summary>
    /// 启动心跳机制
    /// </summary>
    public void StartHeartRev()
    {
        // Unregistering first keeps this manager registered once for protocol 80 even when
        // StartHeartRev runs again after a reconnect; the same remove-then-add pattern guards the
        // update and heartbeat subscriptions below.
        Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(80, this);
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(80, this);

        // 逻辑服重连会重新调用它，不重复初始化
        if (!bHasInit) {
            // Six heart intervals converted to DateTime ticks (1,000 ms per second, 10,000 ticks
            // per ms). With an interval of 5, that is 5*6*1000*10000 = 300,000,000 ticks, or 30
            // seconds without any packet before onTimeOut runs.
            timeout = (long)NetManager.GateWay.HeartInterval * 6 * 1000 * 10000;
            lastHeartTime = DateTime.Now.Ticks;
            bHasInit = true;
        }
        Singleton<GlobalDelegate>.Instance.View.OnUpdate -= update;
        Singleton<GlobalDelegate>.Instance.View.OnUpdate += update;
        OnHeartRevCallBack -= HeartRevCallBack;
        OnHeartRevCallBack += HeartRevCallBack;
    }

    public void HeartRevCallBack()
    {
        // Round-trip delay in seconds: now minus the moment the gateway sent the heartbeat. Sent
        // at 100.20 and received at 100.35 gives 0.15 s, stored as 150 ms when heartbeat packets
        // are in use.
        timeDelayHeart = Time.realtimeSinceStartup - NetManager.GateWay.SendHeartTime;
        if (NetStatusData.Instance.IsUseHeartPack) {
            NetStatusData.Instance.TimeDelay = timeDelayHeart * 1000;
        }
    }

    /// <summary>
    /// 停止心跳机制
    /// </summary>
    public void StopHeartRev()
    {
        // Unsubscribes update only, which also stops the periodic music check; the receiver
        // registration and bHasInit stay, so StartHeartRev can resume without recomputing the
        // timeout.
        Singleton<GlobalDelegate>.Instance.View.OnUpdate -= update;
    }

    /// <summary>
    /// 启动重练机制
    /// </summary>
    public void StartReconnectListening()
    {
        //开启断线重连
        if (NetManager.Instance != null) {
            // Remove-then-add keeps OnNetError subscribed at most once however often this runs.
            NetManager.GateWay.OnNetError -= OnNetError;
            NetManager.GateWay.OnNetError += OnNetError;
        } else {
            D.LogWarning("NetManager is null.");
        }
    }

    /// <summary>
    /// 重置基础时间状态。当在断开连接期间有服务器主动下发的消息时，必须等收到login的响应后才能认为服务器时间是可用的
    /// </summary>
    public void RefreshBaseTime()
    {
        baseTimeState = BaseTimeStatus.Dirty;
    }

    /// <summary>
    /// Returns Dirty until a protocol 80/1 time packet is processed, then Hold until
    /// RefreshBaseTime.
    /// </summary>
    public BaseTimeStatus GetBaseTimeStatus()
    {
        return baseTimeState;
    }

    /// <summary>
    /// Every packet passed in, even one for another main protocol, counts as a sign of life and
    /// resets the heartbeat clock. Only main protocol 80 is handled: subs 4 and 1 are handed to
    /// View.Attach as delegates, subs 10, 15 and 16 are handled inline, and true reports a
    /// recognized sub.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        lastHeartTime = System.DateTime.Now.Ticks;

        if (pack.protocolMain != 80) {
            return false;
        }
        if (pack.protocolSub == 4) {
            // The heartbeat callback goes through View.Attach instead of running directly inside
            // Process.
            Singleton<GlobalDelegate>.Instance.View.Attach(delegate()
                {
                    if (OnHeartRevCallBack != null) {
                        OnHeartRevCallBack();
                    }
                } );
            return true;
        }
        if (pack.protocolSub == 1) {
            Singleton<GlobalDelegate>.Instance.View.Attach(delegate()
                {
                    // Records the server clock and the local real time together so
                    // CurrServerTimeSpan can extrapolate, then marks the base time usable.
                    lastRealTime = Time.realtimeSinceStartup;
                    System.Object ret = pack.GetField<System.Object>("Time");
                    lastServerTimeSpan = Convert.ToUInt64(ret);
                    baseTimeState = BaseTimeStatus.Hold;
                } );
            return true;
        }
        //赛车校验信息
        if (pack.protocolSub == 10) {
            // A false result means the server rejected the car attributes, and the game is stopped
            // through a message box.
            bool checkResult = pack.GetField<bool>("result");
            if (!checkResult) {
                D.LogError("校验赛车属性失败！");
                UIHelper.StopGameMsgBox();
            }
            return true;
        }
        //检查验证码是否正确
        if (pack.protocolSub == 15) {
            // Stores the code in both forms that the send methods compare before using it.
            int intCheckCode = pack.GetField<int>("captcha");
            Singleton<GlobalData>.instance.checkcode = intCheckCode.ToString();
            Singleton<GlobalData>.Instance.intCheckCode = (Int)intCheckCode;
            return true;
        }
        if (pack.protocolSub == 16) {
            // Stores the packet for SetCarParamsByNetPack; nothing is applied to a car yet.
            CheckCarRaceAttributesWithLocal(pack);
            return true;
        }
        // Unknown sub-protocols of 80 are not claimed.
        return false;
    }

    public void SetBgMusicVolumn(float v)
    {
        // Remembered even when no AudioSource exists yet, so the next track started by
        // PlayBgMusicByName uses it.
        curBgMusicVolume = v;
        if (globalBackground != null) {
            globalBackground.volume = v;
        }
    }

    #region 相关事件.

    /// <summary>
    /// Combined subscribers that OnLog forwards to; AddLogCallBack and RemoveLogCallBack keep each
    /// callback at most once.
    /// </summary>
    public Application.LogCallback OnLogCallBack;
    /// <summary>
    /// Invoked when a heartbeat reply (80/4) arrives; StartHeartRev subscribes HeartRevCallBack to
    /// it and ClearAllAction empties it.
    /// </summary>
    public Action OnHeartRevCallBack;

    /// <summary>
    /// 暂停事件
    /// </summary>
    private void onPause(bool paused)
    {
        D.Log("----------------OnPause  and pause=" + paused.ToString());
        // Pausing reports OnAppQuit to DataAmbush and resuming reports OnStart.
        this.paused = paused;
        if (paused) {
            DataAmbush.Instance.OnAppQuit();
        } else {
            DataAmbush.Instance.OnStart();
        }
    }
    /// <summary>
    /// 获得游戏界面事件
    /// </summary>
    private void onFocus(bool focused)
    {
        // On regaining focus an update check runs; result code 4 shows a box whose OK quits the
        // application.
        if (focused) {
            LebianSdk.CheckUpdate(null, (int msg) =>
                {
                    if (msg == 4) {
                        MsgBox.Show(UIText.Str("游戏需要更新，请退出后重启游戏"), MsgBoxType.OK_ONLY, (MsgBoxEvent e) =>
                            {
                            Application.Quit();
                        } );
                    }
                } );
        }

        // On losing focus, a pending season match is cancelled when matching is in progress or the
        // current scene's parent is the season room.
        if (!focused) {
            MatchRaceData matchData = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
            var currScene = Singleton<SceneManager>.Instance.CurrentScene;
            if (matchData.IsSeasonRaceMatching || (currScene != null && currScene.ParentSceneId == SceneId.SeasonRoom)) {
                matchData.ReqSeasonMatchCancel(null);
            }
        }
    }
    /// <summary>
    /// 游戏退出操作
    /// </summary>
    private void onQuit()
    {
        // Shuts down the HTTP client and, in SDK builds, the platform connection before reporting
        // the quit and ending the process through ExitGame.
        stWelverenHttpClient.Quit();
        if (EnvUtil.IsSdk()) {
            QQConnect.ExitGame();
        }

        D.Log("----------------Game Quit");
        DataAmbush.Instance.OnAppQuit();
        HeroHelperPlugin.Instance.OnGameOver();
        ExitGame();
    }

    /// <summary>
    /// 刷新事件
    /// </summary>
    private void update()
    {
        // Throttles the music check to every half second of real time; the timestamp is taken
        // after UpdateBgm runs.
        if (Time.realtimeSinceStartup - _lastUpdateBgmTime >= _updateBgmInterval) {
            UpdateBgm();
            _lastUpdateBgmTime = Time.realtimeSinceStartup;
        }

        //游戏服务器连接建立前就不对心跳，断线等逻辑做处理
        if (NetManager.GateWay == null)
            return;
        // Timeouts are checked only after StartHeartRev set bHasInit. Example: with timeout
        // 300,000,000 ticks and the last packet 31 s ago, the difference exceeds it and onTimeOut
        // fires once, since lastHeartTime is reset first.
        if (bHasInit) {
            if (DateTime.Now.Ticks - lastHeartTime > timeout) {
                //必须先更新时间，再连接，否则更新时间会跳到onFocus()中处理。。
                lastHeartTime = DateTime.Now.Ticks;
                onTimeOut();
            }
        }
    }

    void UpdateBgm()
    {
        // Because the source does not loop, this is what moves on to the next track once one ends;
        // nothing starts while music is off or a load is pending.
        if (null != globalBackground && Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.backgroundMusicOn &&
            !globalBackground.isPlaying && !_loadingBgm) {
            PlayBgmRandom();
        }
    }

    /// <summary>
    /// 随机播放一首背景音乐
    /// </summary>
    public void PlayBgmRandom()
    {
        // Nothing plays when the config returns null or empty; otherwise the name is combined
        // under the scene BGM folder and loaded asynchronously.
        string bgm = GameBgmsConfig.GetRandomSceneBGM();
        if (!string.IsNullOrEmpty(bgm)) {
            PlayBgMusicByName(PathExtensions.Combine("Audio/SceneBGM/", bgm));
        }
    }

    /// <summary>
    /// 网络连接超时处理
    /// </summary>
    private void onTimeOut()
    {
        D.LogWarning("Time out on Heart.");
        // [#63932] 在创建角色的时候这个事件不弹框
        if (UICharacterScene.GetInstance() && UICharacterScene.GetInstance().isCreateRole) {
            return;
        }
        // Reuses the network-error path with an empty message.
        OnNetError(string.Empty);
    }

    #endregion

    #region 相应设置

    /// <summary>
    /// 初始化背景音乐
    /// </summary>
    private void InitBgMusic()
    {
        // Adds a new AudioSource on every call; loop is off so UpdateBgm chains random tracks, and
        // ignoreListenerVolume keeps the music independent of AudioListener.volume, which
        // LoadConfigData sets from the effect volume.
        globalBackground = Singleton<GlobalDelegate>.Instance.View.gameObject.AddComponent<AudioSource>();
        globalBackground.loop = false;
        globalBackground.ignoreListenerVolume = true;
        // Unloads any bundle still held, including its loaded assets.
        if (null != _currentBgmBundle)
        {
            _currentBgmBundle.Unload(true);
            _currentBgmBundle = null;
        }
    }

    public void UpdateBgMusicVolumeFromSetting()
    {
        // oriBgMusicVolume holds the saved setting so ResumeBgMusicVolume can restore it after a
        // temporary SetBgMusicVolumn change.
        oriBgMusicVolume = Singleton<GlobalData>.Instance.GameSettings.backgroundMusicVolumn;
        SetBgMusicVolumn(oriBgMusicVolume);
    }

    public void ResumeBgMusicVolume()
    {
        SetBgMusicVolumn(oriBgMusicVolume);
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="soundName"></param>
    public void PlayBgMusicByName(String soundName)
    {
        // Empty names are ignored; the previous bundle is unloaded with its assets before the new
        // load, and _loadingBgm blocks UpdateBgm until the callback runs.
        if (!String.IsNullOrEmpty(soundName)) {
            _loadingBgm = true;
            if (null != _currentBgmBundle)
            {
                _currentBgmBundle.Unload(true);
                _currentBgmBundle = null;
            }

            System.Action<AssetBundle, object> callback =
            (AssetBundle clipBundle, object obj) =>
            {
                // Cleared even when loading failed, so a null bundle lets UpdateBgm try another
                // track half a second later.
                _loadingBgm = false;

                // If music was switched off during the load, the bundle is not kept and nothing
                // plays.
                if (Singleton<GlobalData>.Instance.GameSettings.backgroundMusicOn && null != clipBundle)
                {
                    _currentBgmBundle = clipBundle;
                    PlayBgMusic(clipBundle.mainAsset as AudioClip, curBgMusicVolume);
                }
            };
            {
                AssetBundleLoader.AsyncLoad(soundName, callback);
            }
        }
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBgMusic(AudioClip clip, float volume)
    {
        // && binds tighter than ||, so this plays when there is no current clip, when music is on
        // and the source is idle, or when the new clip's name differs from the current one.
        if (null == globalBackground.clip || (Singleton<GlobalData>.Instance.GameSettings.backgroundMusicOn &&
            !globalBackground.isPlaying || !globalBackground.clip.name.Equals(clip.name))) {
            if (null != clip)
            {
                // Releases the old clip before replacing it.
                Resources.UnloadAsset(globalBackground.clip);
                globalBackground.clip = clip;
            }
            // Volume and Play apply even when clip is null, replaying the current clip.
            globalBackground.volume = volume;
            globalBackground.Play();
        }
    }

    /// <summary>
    /// 暂停背景音乐
    /// </summary>
    public void PauseBgMusic()
    {
        if (globalBackground != null) {
            globalBackground.Pause();
        }
    }

    /// <summary>
    /// 继续播放背景音乐
    /// </summary>
    public void ReplayBgMusic()
    {
        // Starts playback only when the source is idle.
        if (globalBackground != null && !globalBackground.isPlaying) {
            globalBackground.Play();
        }
    }

    /// <summary>
    /// 停止播放背景音乐
    /// </summary>
    public void StopBgMusic()
    {
        if (globalBackground != null && globalBackground.isPlaying) {
            globalBackground.Stop();
        }
    }

    /// <summary>
    /// 启用全局音效听者
    /// </summary>
    public void EnableGlobalListener()
    {
        if (musicListener != null) {
            musicListener.enabled = true;
        }
    }

    /// <summary>
    /// 关闭全局音效听者
    /// </summary>
    public void DisableGlobalListener()
    {
        if (musicListener != null) {
            musicListener.enabled = false;
        }
    }

    // 发送设置
    public void CheckConfigVersionCode()
    {
        NetModule.NetPacket aPacket = new NetModule.NetPacket();
        // Sends the zone config version on protocol 80/13; the protocol numbers are given to GSend
        // rather than set on the packet.
        aPacket.SetField("configVersionCode", Singleton<GlobalData>.Instance.ZoneConfig.ConfigVersion);
        NetManager.Instance.GSend(aPacket, 80, 13);
    }

    /// <summary>
    /// Uppercased illegal words sorted by ascending length, shared by all instances and filled once
    /// by LoadIllegalList.
    /// </summary>
    static List<string> illegals = new List<string>(2);

    public void LoadIllegalList()
    {
        // Loads only while the list is empty, so later calls do nothing once any word was added.
        if (illegals.Count == 0) {
            //--------过滤非法字符--------
            Stopwatch sd = new Stopwatch();
            sd.Start();
            //加载非法字符表
            List<IllegalInfo> listIllegalInfo = TableReader.GetInfos<IllegalInfo>();
            sd.Stop();

            UnityEngine.Debug.Log(string.Format("Illegal--------total: {0} ms", sd.ElapsedMilliseconds));

            //初始化
            for (int i = 0; i < listIllegalInfo.Count; i++) {
                if (!string.IsNullOrEmpty(listIllegalInfo[i].word)) {
                    // Empty words are skipped and the rest stored uppercased.
                    illegals.Add(listIllegalInfo[i].word.ToUpper());
                }
            }
            // Ascending by length, so DeleteIllegal, walking from the end, tries longer words
            // first.
            illegals.Sort(SortIllegals);
            // Seeds the star cache for lengths 1 to 10; GetStar depends on this dictionary, so
            // this method must run before DeleteIllegal or GetStar.
            _starStrings = new Dictionary<int, string>();
            _starStrings[1] = "*";
            for (int i = 2; i <= 10; i++) {
                _starStrings[i] = _starStrings[i - 1] + "*";
            }
            // Releases the table after the words have been copied out.
            TableReader.Release<IllegalInfo>();
        }
    }

    static int SortIllegals(string x, string y)
    {
        // Orders by length only; words of equal length compare equal, so their relative order is
        // left to List.Sort.
        int xLen = x.Length;
        int yLen = y.Length;
        if (xLen > yLen) {
            return 1;
        } else if (xLen < yLen) {
            return -1;
        } else {
            return 0;
        }
    }

    private void InitLights()
    {
        D.LogWarning("Set up global light.");

        // Destroys any earlier light before loading a new one.
        if (globalLight != null) {
            UnityEngine.Object.Destroy(globalLight);
        }

        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResPublicMisc/CarLight",
            (GameObject obj, object data) =>
            {
                // Runs when the prefab has loaded, leaving globalLight null until then;
                // DontDestroyOnLoad keeps the light across scene changes.
                globalLight = GameObject.Instantiate(obj) as GameObject;
                globalLight.transform.position = Vector3.zero;
                UnityEngine.Object.DontDestroyOnLoad(globalLight);
            });
    }

    /// <summary>
    /// 替换部分或者所有非法字符为相对的number字符 star
    /// </summary>
    static string ReplaceEx(string original, string pattern, string replacement)
    {
        int count, position0, position1;
        count = position0 = position1 = 0;
        // Replaces every case-insensitive match of pattern with replacement, copying unmatched
        // text from original so its casing is kept.
        string upperString = original.ToUpper();
        string upperPattern = pattern.ToUpper();
        // Extra buffer room for the most matches possible, original.Length / pattern.Length, each
        // growing by the length difference. Example: "abcab", "ab", "xyz" gives 2*1 = 2, a 7-char
        // buffer, and the result "xyzcxyz".
        int inc = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
        char[] chars = new char[original.Length + Math.Max(0, inc)];
        while ((position0 = upperString.IndexOf(upperPattern, position1)) != -1) {
            for (int i = position1; i < position0; ++i) {
                chars[count++] = original[i];
            }
            for (int i = 0; i < replacement.Length; ++i) {
                chars[count++] = replacement[i];
            }

            position1 = position0 + pattern.Length;
        }
        // No match leaves position1 at 0, so the input is returned as is.
        if (position1 == 0)
            return original;
        // Copies the tail after the last match.
        for (int i = position1; i < original.Length; ++i) {
            chars[count++] = original[i];
        }
        return new string(chars, 0, count);
    }

    /// <summary>
    /// 把非法字符串替换成*，谢谢
    /// </summary>
    public string DeleteIllegal(string text)
    {
        // Maps each match position to its length; because stars replace words one for one, these
        // positions stay valid in the original text.
        Dictionary<int, int> dicChange = new Dictionary<int, int>();
        string strWords = text.ToUpper();
        //怕出现死循环，玩家输入一堆*号，手动滑稽脸
        StringBuilder sb = new StringBuilder(strWords);
        // Walks from the longest word down, so a longer word is starred before a shorter word
        // inside it can split it.
        for (int i = illegals.Count - 1; i >= 0; i--) {
            String word = illegals[i];
            int index = -1;
            int len = 0;
            // Matching ignores case; len is the start index for the next search.
            while ((index = strWords.IndexOf(word, len, StringComparison.OrdinalIgnoreCase)) >= 0) {
                string star = GetStar(word.Length);
                //delete word.
                sb.Replace(word, star, index, word.Length);
                strWords = sb.ToString();

                dicChange.Add(index, word.Length);
                // Stops searching for this word once the whole text is stars.
                if (string.IsNullOrEmpty(sb.ToString().Trim(new char[] { '*' }))) {
                    break;
                }

                // The next search starts one character past the end of this match, and the loop
                // ends when that start would reach the end of the text.
                len = index + word.Length + 1;
                if (len >= strWords.Length) {
                    break;
                }
            }
        }

        // Rebuilds from the original text so unmatched characters keep their case. Example: the
        // word "BC" in "aBcd" is found at 1 in "ABCD", recorded as 1 to 2, and yields "a**d".
        string newText = text;
        foreach (var changeKv in dicChange) {
            newText = newText.Substring(0, changeKv.Key) + GetStar(changeKv.Value) + newText.Substring(changeKv.Key + changeKv.Value);
        }

        return newText;
    }

    static Dictionary<int, string> _starStrings;
    public static string GetStar(int num)
    {
        // Extends the cache one length at a time up to num. Example: with lengths 1 to 10 cached,
        // GetStar(12) adds 11 and 12. num must be at least 1.
        if (!_starStrings.ContainsKey(num)) {
            for (int i = _starStrings.Count + 1; i <= num; i++) {
                _starStrings[i] = _starStrings[i - 1] + "*";
            }
        }
        return _starStrings[num];
    }

    private const bool ONE_STAR_ILLEGAL = false;

    // 设置config
    public void LoadConfigData()
    {
        // Reads each setting from PlayerPrefs with defaults: music and effects on, both volumes
        // 0.5.
        Settings set = Singleton<GlobalData>.Instance.GameSettings;
        set.backgroundMusicOn = "on".Equals(PlayerPrefs.GetString(CONFIG_BG_MUSIC, "on"));
        set.soundEffectOn = "on".Equals(PlayerPrefs.GetString(CONFIG_EFFECT_SOUND, "on"));
        set.backgroundMusicVolumn = PlayerPrefs.GetFloat(CONFIG_BG_MUSIC_VOLUME, 0.5f);
        set.soundEffectVolumn = PlayerPrefs.GetFloat(CONFIG_EFFECT_SOUND_VOLUME, 0.5f);

        // The effect volume drives both the global listener volume and the UI sound volume; music
        // ignores the listener volume and follows its own setting.
        AudioListener.volume = set.soundEffectVolumn;
        NGUITools.soundVolume = set.soundEffectVolumn;

        UpdateBgMusicVolumeFromSetting();

        // 操控方式要在这里加载才行
        try {
            // If the control type parses but no performance type is stored, int.Parse of the empty
            // default throws; controlType keeps its new value while performanType stays as before,
            // and the exception is swallowed.
            set.controlType = (ControlType)Enum.Parse(typeof(ControlType), PlayerPrefs.GetString(CONFIG_CONTROL_TYPE, ControlType.Convenient.ToString()));
            set.performanType = int.Parse(PlayerPrefs.GetString(CONFIG_PERFORMAN_TYPE));
        } catch (Exception) {
        }

        string tempRearMirror = PlayerPrefs.GetString(CONFIG_REAR_MIRROR);
        // Rear mirror and motion blur change only when a value was saved; otherwise the in-memory
        // setting stays.
        if (!string.IsNullOrEmpty(tempRearMirror)) {
            set.isShowRearMirror = tempRearMirror.Equals("on");
        }

        string tmpMotionBlur = PlayerPrefs.GetString(CONFIG_MOTION_BLUR);
        if (!string.IsNullOrEmpty(tmpMotionBlur)) {
            set.isMotionBlurOn = tmpMotionBlur.Equals("on");
        }
        CarRaceGlobal.GlobalData.DataAmbushControlType();
    }

    public void SaveLocalConfig()
    {
        // Writes the same keys and "on"/"off" format that LoadConfigData reads; PlayerPrefs.Save
        // at the end flushes them.
        PlayerPrefs.SetFloat(CONFIG_BG_MUSIC_VOLUME, Singleton<GlobalData>.Instance.GameSettings.backgroundMusicVolumn);
        PlayerPrefs.SetFloat(CONFIG_EFFECT_SOUND_VOLUME, Singleton<GlobalData>.Instance.GameSettings.soundEffectVolumn);
        PlayerPrefs.SetString(CONFIG_BG_MUSIC, Singleton<GlobalData>.Instance.GameSettings.backgroundMusicOn ? "on" : "off");
        PlayerPrefs.SetString(CONFIG_EFFECT_SOUND, Singleton<GlobalData>.Instance.GameSettings.soundEffectOn ? "on" : "off");
        PlayerPrefs.SetString(CONFIG_CONTROL_TYPE, Singleton<GlobalData>.Instance.GameSettings.controlType.ToString());
        PlayerPrefs.SetString(CONFIG_PERFORMAN_TYPE, Singleton<GlobalData>.instance.GameSettings.performanType.ToString());
        PlayerPrefs.SetString(CONFIG_REAR_MIRROR, Singleton<GlobalData>.instance.GameSettings.isShowRearMirror ? "on" : "off");

        PlayerPrefs.SetString(CONFIG_MOTION_BLUR, Singleton<GlobalData>.instance.GameSettings.isMotionBlurOn ? "on" : "off");

        if (GlobalData.instance.GameSettings.performanType == 4 && PlayerPrefs.GetInt("AutoAdjust", 0) == 0) {
        }

        PlayerPrefs.Save();
    }

    #endregion

    #region 断线相关

    /// <summary>
    /// 网络错误处理
    /// </summary>
    public void OnNetError(string info)
    {
        // A kicked session never reconnects.
        if (NetManager.GateWay.Kicked) {
            D.Log("被踢下线忽略断线重连");
            return;
        }
        if (backWait)
            return;
        // Set before the handler is queued, so repeated errors while it is pending are dropped.
        backWait = true;
        D.Log("OnNetError-----");
        Singleton<GlobalDelegate>.Instance.View.Attach(delegate()
            {
                D.LogError("GlobalManager =========== OnNetError");
                try {
                    NetworkType netType = SystemInfoUtil.GetNetworkType();

                    if (NetManager.GateWay != null && NetManager.GateWay.IsConnected()) {
                        NetManager.GateWay.Disconnect();
                    }

                    ResLoading.DismissLoading();
                    // A reconnect count of 0 or more sets it to 4 and shows a message,
                    // reconnecting when the player confirms; a negative count reconnects at once
                    // without a message.
                    if (Singleton<LoginUtily>.Instance.ReconnectCount >= 0) {
                        Singleton<LoginUtily>.Instance.ReconnectCount = 4;
                        Loading.DismissImmediate(LoadingKey.Global);
                        // The text differs when the error followed a return from background.
                        string content = IsFromBackGround ? Singleton<UIText>.instance.GetTextValue("SYSTEM_BACKGROUND_NETWORK_ERROR") : Singleton<UIText>.instance.GetTextValue("SYSTEM_NETWORK_ERROR");

                        MsgBox.Show(content, MsgBoxType.OK_ONLY, (MsgBoxEvent e) =>
                            {
                            D.Log("======Show MsgBox SYSTEM_NETWORK_ERROR====");
                            Singleton<LoginUtily>.Instance.ReConnect();

                            //必须在调用ReConnect后才更设置lastHeartTime，因为判断超时时设置了lastHeartTime，
                            //如果不设置lastHeartTime会立即判断为超时而触发OnNetError，而OnNetError会检测backWait，导致逻辑错误
                            lastHeartTime = System.DateTime.Now.Ticks;
                            backWait = false;
                            IsFromBackGround = false;
                        } );
                    } else {
                        D.Log("======直接Reconnect====");
                        Singleton<LoginUtily>.Instance.ReConnect();

                        backWait = false;
                    }
                } catch (Exception e) {
                    D.Log("OnNetError unexcept:" + e.StackTrace);
                    backWait = false;
                }
            } );
        // Resets the heartbeat clock right away so update does not time out again before the
        // queued handler runs.
        lastHeartTime = DateTime.Now.Ticks;
    }

    public void OnDisconnectByServer(string msg)
    {
        Singleton<GlobalDelegate>.Instance.View.Attach(delegate()
            {
                // Shows the server's message, then the disconnect box whose OK quits the
                // application.
                ResLoading.DismissLoading();
                MsgBox.Show(msg, MsgBoxType.OK_ONLY, null);
                ShowQuitMsg();
            } );
    }

    public void ShowQuitMsg()
    {
        MsgBox.ShowFirst(Singleton<UIText>.Instance.GetTextValue("SYSTEM_NETWORK_DISCONNECT"), MsgBoxType.OK_ONLY, (MsgBoxEvent obj) =>
            {
                Application.Quit();
            } );
    }
    #endregion
    #region 客户端设置内存

    public void ClearAllAction()
    {
        // Drops every heartbeat subscriber, including HeartRevCallBack; StartHeartRev adds it
        // again.
        OnHeartRevCallBack = null;
    }

    //收到调试信息事件
    private void OnLog(string condition, string stackTrace, LogType type)
    {
        // Forwards only when some callback is subscribed.
        if (OnLogCallBack == null) {
            return;
        }
        OnLogCallBack(condition, stackTrace, type);
    }

    //回调函数与静态对象之间存在内存的bug 把回调函数放在管理类中方便管理
    public void AddLogCallBack(Application.LogCallback callback)
    {
        if (callback == null) {
            return;
        }
        // Removing before adding keeps a callback subscribed once even if added repeatedly.
        OnLogCallBack -= callback;
        OnLogCallBack += callback;
    }

    public void RemoveLogCallBack(Application.LogCallback callback)
    {
        if (callback == null) {
            return;
        }
        OnLogCallBack -= callback;
    }

    public void ClearLogCallBack()
    {
        OnLogCallBack = null;
    }

    #endregion

    /// <summary>
    /// 实现退出客户端操作
    /// </summary>
    public void ExitGame()
    {
        // When the SDK has its own exit, it is sent an "Activity.Finish" event as JSON and the
        // process is killed half a second later; otherwise it is killed at once.
        if (CommonSdkInstance.Instance.hasOthersExit()) {
            try {
                JSONClass mark = new JSONClass();
                mark.Add("EventType", new JSONData("Activity.Finish"));
                String eventContent = mark.ToString();
                CommonSdkInstance.Instance.AccountOthers(eventContent);
            } catch (Exception ex) {
                D.LogError(ex.StackTrace);
            }
            // android的Bug，第一次登陆游戏的时候无法退出，必需包上两层才可退出游戏

            Singleton<GlobalDelegate>.instance.View.CallDelay(() =>
                {
                    try {
                        D.Log("======killProcess==== 1");
                        // Kills the current Android process by its own pid; any exception is
                        // logged.
                        AndroidJavaObject o = new AndroidJavaObject("android.os.Process");
                        o.CallStatic("killProcess", o.CallStatic<int>("myPid"));
                    } catch (Exception ex) {
                        D.LogError(ex.StackTrace);
                    }
                }, 0.5f);
        } else {
            try {
                D.Log("======killProcess==== 2");
                AndroidJavaObject o = new AndroidJavaObject("android.os.Process");
                o.CallStatic("killProcess", o.CallStatic<int>("myPid"));
            } catch (Exception ex) {
                D.LogError(ex.StackTrace);
            }
        }
    }

    public void ClearAdapterPerfomance()
    {
        // Deletes keys "RaceMode0" up to one less than the number of RaceMode values, by index
        // rather than by enum value, then "AutoAdjust".
        RaceMode[] raceMode = (RaceMode[])Enum.GetValues(typeof(RaceMode));
        for (int i = 0; i < raceMode.Length; i++) {
            PlayerPrefs.DeleteKey("RaceMode" + i);
        }
        PlayerPrefs.DeleteKey("AutoAdjust");
        Toast.MakeText("清除完成", 2, ToastMark.correct);
    }

    #region 2013-8-12
    //服务器下发的信息检测
    private NetModule.NetPacket _currentCarAttrPack;

    private void CheckCarRaceAttributesWithLocal(NetModule.NetPacket pack)
    {
        // Kept until SetCarParamsByNetPack applies it.
        _currentCarAttrPack = pack;
        D.LogError(pack);
    }
    static void DebugLogErrorIfUnequal<T>(T a, T b, String key) where T : IComparable
    {
        // Logs both values and the key when CompareTo reports any difference; used for curve
        // strings.
        if (a.CompareTo(b) != 0) {
            D.LogError(String.Format("a={0}, b={1}, key={2}", a, b, key));
        }
    }
    static void DebugLogErrorNumberUnequal(double a, double b, String key)
    {
        // Compares after casting both to float and logs when they differ by more than 0.000001;
        // 2.0 against 1.9 logs, equal values do not.
        if (Mathf.Abs((float)a - (float)b) > 0.000001) {
            D.LogError(String.Format("a={0}, b={1}, key={2}", a, b, key));
        }
    }

    public void SetCarParamsByNetPack(CarView car)
    {
        // Does nothing unless a protocol 80/16 packet is waiting. Each value is logged when it
        // differs from the local model, then the model takes the server value.
        if (_currentCarAttrPack != null) {
            //为了适配iOS包mono的未知Error，Double现在转型为Double处理
            double acco = 0.000001;
            // The carId is rounded to the nearest integer before it is compared. Example: a carId
            // arriving as 7.0 gives 7.
            if (car.CarId != (int)Math.Round(_currentCarAttrPack.GetField<double>("carId"))) {
                D.LogError(String.Format("local carId={0}, pack carId={1}", car.CarId, (int)Math.Round(_currentCarAttrPack.GetField<double>("carId"))));
                // On a mismatched car the stored packet is kept for a later call.
                return;
            }
            CarLogic.CarModel carM = car.carModel;
            // Subtracting acco before the float cast is lost for values of ordinary size: 1200 -
            // 0.000001 still casts to 1200.0f.
            DebugLogErrorNumberUnequal((float)carM.CarWeight, _currentCarAttrPack.GetField<double>("weight") - acco, "weight");
            carM.CarWeight = (Float)((float)(_currentCarAttrPack.GetField<double>("weight") - acco));
            DebugLogErrorNumberUnequal((float)carM.EngineForces[0], _currentCarAttrPack.GetField<double>("power") - acco, "power");
            carM.EngineForces[0] = (Float)((float)(_currentCarAttrPack.GetField<double>("power") - acco));
            DebugLogErrorNumberUnequal((float)carM.EngineForces[1], _currentCarAttrPack.GetField<double>("bjetpwr") - acco, "bjetpwr");
            carM.EngineForces[1] = (Float)((float)(_currentCarAttrPack.GetField<double>("bjetpwr") - acco));
            DebugLogErrorNumberUnequal((float)carM.EngineForces[2], _currentCarAttrPack.GetField<double>("sjetpwr") - acco, "sjetpwr");
            carM.EngineForces[2] = (Float)((float)(_currentCarAttrPack.GetField<double>("sjetpwr") - acco));
            // The fourth engine force is not in the packet and is copied from the third.
            carM.EngineForces[3] = carM.EngineForces[2];
            DebugLogErrorNumberUnequal((float)carM.MinDriftRadius, _currentCarAttrPack.GetField<double>("minDriftRadius") - acco, "minDriftRadius");
            carM.MinDriftRadius = (Float)((float)(_currentCarAttrPack.GetField<double>("minDriftRadius") - acco));
            DebugLogErrorNumberUnequal((float)carM.PerfectDriftTime, _currentCarAttrPack.GetField<double>("perfectDriftTime") - acco, "perfectDriftTime");
            carM.PerfectDriftTime = (Float)((float)(_currentCarAttrPack.GetField<double>("perfectDriftTime") - acco));
            DebugLogErrorNumberUnequal((float)carM.MaximumTurn, _currentCarAttrPack.GetField<double>("maxturnpwr") - acco, "maxturnpwr");
            carM.MaximumTurn = (Float)((float)(_currentCarAttrPack.GetField<double>("maxturnpwr") - acco));
            DebugLogErrorNumberUnequal((float)carM.GasFactor, _currentCarAttrPack.GetField<double>("gasclt") - acco, "gasclt");
            carM.GasFactor = (Float)((float)(_currentCarAttrPack.GetField<double>("gasclt") - acco));
            DebugLogErrorNumberUnequal((float)carM.N2ForceTime, _currentCarAttrPack.GetField<double>("acctime") - acco, "acctime");
            carM.N2ForceTime = (Float)((float)(_currentCarAttrPack.GetField<double>("acctime") - acco));
            DebugLogErrorNumberUnequal(carM.MinDriftableSpeedRatio, _currentCarAttrPack.GetField<double>("mindriftspd") - acco, "mindriftspd");
            carM.MinDriftableSpeedRatio = (float)((float)(_currentCarAttrPack.GetField<double>("mindriftspd") - acco));
            DebugLogErrorNumberUnequal((float)carM.SmallN2ForceTime, _currentCarAttrPack.GetField<double>("smallGasTime1") - acco, "smallGasTime1");
            carM.SmallN2ForceTime = (Float)((float)(_currentCarAttrPack.GetField<double>("smallGasTime1") - acco));
            DebugLogErrorNumberUnequal((float)carM.SmallN2ForceTime2, _currentCarAttrPack.GetField<double>("smallGasTime2") - acco, "smallGasTime2");
            carM.SmallN2ForceTime2 = (Float)((float)(_currentCarAttrPack.GetField<double>("smallGasTime2") - acco));
            // Local curve strings separate keys with ")(" while the packet uses ");(", so the
            // local form is converted before comparing.
            DebugLogErrorIfUnequal((carM.SteerCurve.ToStringCurve()).Replace(")(", ");("), _currentCarAttrPack.GetField<String>("steerCurve"), "steerCurve");
            carM.SteerCurve = _currentCarAttrPack.GetField<string>("steerCurve").ToAnimationCurve();
            DebugLogErrorIfUnequal((carM.GasFactorDfsCurve.ToStringCurve()).Replace(")(", ");("), _currentCarAttrPack.GetField<String>("gasDfsCurve"), "gasDfsCurve");
            carM.GasFactorDfsCurve = _currentCarAttrPack.GetField<string>("gasDfsCurve").ToAnimationCurve();
            DebugLogErrorIfUnequal((carM.GasFactorDmvCurve.ToStringCurve()).Replace(")(", ");("), _currentCarAttrPack.GetField<String>("gasDmvCurve"), "gasDmvCurve");
            carM.GasFactorDmvCurve = _currentCarAttrPack.GetField<string>("gasDmvCurve").ToAnimationCurve();
            DebugLogErrorNumberUnequal((float)carM.DfsAdjusted, _currentCarAttrPack.GetField<double>("dfsAdjusted") - acco, "dfsAdjusted");
            carM.DfsAdjusted = (Float)((float)(_currentCarAttrPack.GetField<double>("dfsAdjusted") - acco));
            DebugLogErrorNumberUnequal((float)carM.DmvAdjusted, _currentCarAttrPack.GetField<double>("dmvAdjusted") - acco, "dmvAdjusted");
            carM.DmvAdjusted = (Float)((float)(_currentCarAttrPack.GetField<double>("dmvAdjusted") - acco));
            DebugLogErrorIfUnequal((car.Controller.NormalEngineForce.ToStringCurve()).Replace(")(", ");("), _currentCarAttrPack.GetField<String>("engineCurve"), "engineCurve");
            // The four engine curves live on the controller, not on the car model.
            car.Controller.NormalEngineForce = _currentCarAttrPack.GetField<string>("engineCurve").ToAnimationCurve();
            DebugLogErrorIfUnequal((car.Controller.N2EngineForce.ToStringCurve()).Replace(")(", ");("), _currentCarAttrPack.GetField<String>("gasCurve"), "gasCurve");
            car.Controller.N2EngineForce = _currentCarAttrPack.GetField<string>("gasCurve").ToAnimationCurve();
            DebugLogErrorIfUnequal((car.Controller.N2EngineForce2.ToStringCurve()).Replace(")(", ");("), _currentCarAttrPack.GetField<String>("smallGasCurve"), "smallGasCurve");
            car.Controller.N2EngineForce2 = _currentCarAttrPack.GetField<string>("smallGasCurve").ToAnimationCurve();
            DebugLogErrorIfUnequal((car.Controller.N2EngineForce3.ToStringCurve()).Replace(")(", ");("), _currentCarAttrPack.GetField<String>("smallGasCurve2"), "smallGasCurve2");
            car.Controller.N2EngineForce3 = _currentCarAttrPack.GetField<string>("smallGasCurve2").ToAnimationCurve();
            // Consumes the packet so it is applied once.
            _currentCarAttrPack = null;
        }
    }
    #endregion
}
