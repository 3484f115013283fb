/*
 * Logs the player in and tears the client back down for reconnect, relogin or a language change.
 * Per-server credentials and flags live in AdvancePlayerPrefs under keys built from format
 * strings. Login points the gateway at the current login server and hooks its events. A successful
 * connection then registers, logs in or enters through the SDK, while a net error or a 30-second
 * timeout calls Login again until four attempts are used. ReConnect clears global state and calls
 * Login again, and OnReconnectFinish picks the scene afterwards. GetServerList fills the last and
 * owned server fields over HTTP, and the file ends with a verification code popup and a register
 * menu.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using SimpleJSON;
using UnityEngine;

public class LoginUtily : Singleton<LoginUtily>, IInit
{
    //因为从游戏两个点可以退出回到登陆界面，所以自动登录会产生问题
    //只有从启动游戏点自动登陆，回到登陆界面时，账号、密码、账号绑定字段要清空
    public const string c_AccountName = "{0}AccountName";
    public const string c_Password = "{0}Password";
    /// <summary>
    /// These two keys take the server name and then the account name, so "S1" and "bob" give
    /// "S1bobAccountBinded" and the flag is kept per account on each server.
    /// </summary>
    public const string c_AccountBound = "{0}{1}AccountBinded";
    public const string c_CanChangeAccount = "{0}{1}CanChangeAccount";


    /// <summary>
    /// Counts Login attempts since the last reset. Login refuses to connect once it reaches 4.
    /// OnConnectSuccess, ReConnect and the error box's callback set it back to 0.
    /// </summary>
    private int ReconnectTryTime;
    private string Account;
    private string Passwd;
    private bool IsRegister = false;
    /// <summary>
    /// Raised by each ReConnect call and set back to 0 only by OnReconnectFinish.
    /// </summary>
    public int ReconnectCount = 0;    //重连次数

    /// <summary>
    /// Called at the end of OnReconnectFinish, but only when that method does not return early.
    /// </summary>
    public System.Action OnReconnectSuccess;      

    /// <summary>
    /// Set only by the success path of GetServerList and read through LastServer and MyServers.
    /// </summary>
    private LoginServerVo _lastServer;          //最近登录服务器
    private LoginServerVo[] _myServers;         //我的服务器

    /// <summary>
    /// 已经检测版本号OK（包含检测完成无需更新 或者 更新完成）的回调
    /// 不在其中设置null
    /// </summary>
    public System.Action<System.Action> OnGetGameServerInfoOK;

    public LoginVerifyCode VerifyCode = new LoginVerifyCode();

    /// <summary>
    /// Returns an empty string when the key is absent, so a missing entry and a stored empty name
    /// look the same to callers.
    /// </summary>
    public  string AccountName(string serverName)
    {
        string key = string.Format(c_AccountName, serverName);
        if (!AdvancePlayerPrefs.HasKey(key))
            return string.Empty;

        return AdvancePlayerPrefs.GetString(key);
    }

    public  string Password(string serverName)
    {
        string key = string.Format(c_Password, serverName);
        if (!AdvancePlayerPrefs.HasKey(key))
            return string.Empty;

        return AdvancePlayerPrefs.GetString(key);
    }

    /// <summary>
    /// The key uses whatever account name is stored for this server now. A missing key counts as
    /// bound (true), and only a stored 1 counts as bound otherwise.
    /// </summary>
    public  bool AccountBound(string serverName)
    {
        string key = string.Format(c_AccountBound, serverName, AccountName(serverName));
        if (!AdvancePlayerPrefs.HasKey(key))
            return true;

        return AdvancePlayerPrefs.GetInt(key) == 1;
    }

    /// <summary>
    /// Writes all four keys and then calls Save, so the login survives a restart. The bool flags
    /// are stored as 1 or 0 to match the GetInt check in AccountBound.
    /// </summary>
    public  void SaveLogin(string serverName, string accountName, string password, bool bound, bool isCanChangeAccount)
    {
        AdvancePlayerPrefs.SetString(string.Format(c_AccountName, serverName), accountName);
        AdvancePlayerPrefs.SetString(string.Format(c_Password, serverName), password);
        AdvancePlayerPrefs.SetInt(string.Format(c_AccountBound, serverName, accountName), bound ? 1 : 0);
        AdvancePlayerPrefs.SetInt(string.Format(c_CanChangeAccount, serverName, accountName), isCanChangeAccount ? 1 : 0);
        AdvancePlayerPrefs.Save();

        D.LogWarning(string.Format("Save Login {0}\t{1}\t{2}", serverName, accountName, bound));
    }

    public void Init()
    {
    }

    /// <summary>
    /// Reads the account name before deleting it because the bound key is built from that name.
    /// </summary>
    public  void ClearUUID(string serverName)
    {
        String accountName = AdvancePlayerPrefs.GetString(string.Format(c_AccountName, serverName));
        AdvancePlayerPrefs.DeleteKey(string.Format(c_AccountName, serverName));
        AdvancePlayerPrefs.DeleteKey(string.Format(c_Password, serverName));
        AdvancePlayerPrefs.DeleteKey(string.Format(c_AccountBound, serverName, accountName));
        AdvancePlayerPrefs.Save();
    }

    /// <summary>
    /// 用户第一次登录的时候为取默认最近登录服务器
    /// </summary>
    /// <param name="account"></param>
    /// <param name="passwd"></param>
    public void Login(string account, string passwd, bool isRegister = false)
    {
        // Stores the credentials and the register flag, which OnConnectSuccess reads once the
        // gateway connects.
        this.Account = account;
        this.Passwd = passwd;
        this.IsRegister = isRegister;
        this.Login();
    }

    public void Login()
    {
        // Attempts run while the counter is 0 to 3, so four connects are tried. The next call sees
        // 4, shows the network error box and stops, and pressing OK only resets the counter
        // without retrying.
        if (ReconnectTryTime >= 4)
        {
            D.Log("LOGIN RETRUN  SYSTEM_NETWORK_ERROR");
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("SYSTEM_NETWORK_ERROR"), MsgBoxType.OK_ONLY, delegate(MsgBoxEvent e)
            {
                ReconnectTryTime = 0;
                return;
            });
            return;
        }

        // Shown from the second attempt on to tell the player the network is slow.
        if (ReconnectTryTime > 0)
        {
            Toast.MakeText(UIText.Str("当前网络状况不佳，请耐心等待！"));
        }
        LoginServerVo serverVo = Singleton<ServerListConfig>.Instance.GetCurrentServerVo();

        // With no server the method returns before the counter rises, so this case does not use up
        // an attempt.
        if (serverVo == null)
        {
            Toast.MakeKeyText("LoginView_ServerMaintenance");
            return;
        }

        HttpDownloadCaches.Data.Pause = true;

        TreasureData treasureData = TreasureData.Data;

        Singleton<GlobalData>.Instance.bNeedRequestDataForReconnet = true;
        NetManager.GateWay.ServerType = "LoginServer";
        // Writes the login server's address and port straight into the gateway's Url and Port
        // fields.
        serverVo.SetLoginServer(out NetManager.GateWay.Url, out NetManager.GateWay.Port);

        // Each handler is removed before it is added so repeated Login calls never stack duplicate
        // subscriptions.
        NetManager.GateWay.OnNetError -= OnNetError;
        NetManager.GateWay.OnNetError += OnNetError;

        NetManager.GateWay.OnConnectSuccess -= OnConnectSuccess;
        NetManager.GateWay.OnConnectSuccess += OnConnectSuccess;

        D.Log("终止一切CallDelay: GlobalDelegate.Instance.View.StopAllCallFunc");
        D.Log("终止一切协程: GlobalDelegate.Instance.View.StopAllCoroutines");

        // Schedules TimeOutConnect for 30 seconds later, which retries if the login has not
        // finished by then.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(TimeOutConnect, 30f);

        // The counter rises before Connect, so the log shows the number of the attempt just
        // started.
        this.ReconnectTryTime++;
        NetManager.GateWay.Connect();

        D.Log(string.Format("登录连接 第{0}次", this.ReconnectTryTime));
    }

    private void TimeOutConnect()
    {
        // A retry also happens when the socket is open but AccountId is still 0 or below, meaning
        // login has not finished. Each retry counts toward the four-attempt limit.
        int accId = (int)Singleton<GlobalData>.Instance.PlayerInfo.AccountId;
        if (!NetManager.GateWay.IsConnected() || accId <= 0)
        {
            D.LogWarning("超时连接服务器 URL:\t" + NetManager.GateWay.Url + ":\tPort:\t" + NetManager.GateWay.Port);
            NetManager.GateWay.Disconnect();
            this.Login();
        }
    }

    /// <summary>
    /// Unhooks itself and disconnects. It then cancels any pending delayed Login, so only one retry
    /// waits, and schedules a new one after 30 seconds. That Login hooks the handler again.
    /// </summary>
    private void OnNetError(string error)
    {
        D.LogError("LoginUtily =========== Test  OnNetError");
        NetManager.GateWay.OnNetError -= OnNetError;
        NetManager.GateWay.Disconnect();
        Singleton<GlobalDelegate>.Instance.View.StopCallFunc(Login);
        Singleton<GlobalDelegate>.Instance.View.CallDelay(Login, 30f);
    }

    private void OnConnectSuccess()
    {

        D.Log("======================== OnConnectSuccess 2 ===============");
        // A success resets the counter and unhooks both handlers, so later gateway events do not
        // re-enter this login flow.
        ReconnectTryTime = 0;

        NetManager.GateWay.OnConnectSuccess -= OnConnectSuccess;
        NetManager.GateWay.OnNetError -= OnNetError;

        D.Log("终止一切CallDelay: GlobalDelegate.Instance.View.StopAllCallFunc");
        D.Log("终止一切协程: GlobalDelegate.Instance.View.StopAllCoroutines");

        Singleton<MsgBox>.Instance.Dismiss();

        D.Log("MsgBox.Instance.Dismiss");

        // In the basic environment a register request is sent once and the flag cleared, so a
        // later reconnect sends a login instead. Otherwise the SDK enters the game.
        if (EnvUtil.IsBasic())
        {
            if (IsRegister)
            {
                D.Log("AccountSend.Register 1");
                AccountSend.Register(Account, Passwd);
                D.Log("AccountSend.Register 2");
                IsRegister = false;
            }
            else
            {
                D.Log("AccountSend.LoginCode 1");
                AccountSend.LoginCode(Account, Passwd, string.Empty);
                D.Log("AccountSend.LoginCode 2");
            }
            D.Log("Base Login");
        }
        else
        {
            //测试登录和重连登录
            CommonSdkInstance.Instance.EnterGame();
        }

        D.Log("服务器连接成功");
    }

    /// <summary>
    /// 断网掉线回溯
    /// </summary>
    public void ReConnect()  //断线重连
    {
        // The count rises even when the SDK branch below returns at once.
        ++ReconnectCount ;

        if (EnvUtil.IsSdk())
        {
            // 首页重连 需要把sdk界面重新resetloginstate
            if (Singleton<SceneManager>.Instance.CurrentScene == null || Singleton<SceneManager>.Instance.CurrentScene.Id <= SceneId.Login)
            {
                DdfcSdkInstance.Instance.ResetLoginState();
                return;
            }
        }

        Singleton<GlobalManager>.Instance.ClearBackWait();
        Singleton<GlobalManager>.Instance.StopHeartRev();

        NetManager.GateWay.Disconnect();

        ResLoading.DismissLoading();

        UI3DAutoShowViewCtrl.OnDestroy3DAutoShow();

        Singleton<GlobalData>.Instance.Clear();
        //清除协程
        D.Log("终止一切协程: GlobalDelegate.Instance.View.StopAllCoroutines");
        ((MonoBehaviour)Singleton<GlobalDelegate>.Instance.View).StopAllCoroutines();
        //清除延时调用
        D.Log("终止一切CallDelay: GlobalDelegate.Instance.View.StopAllCallFunc");
        // Stopping every delayed call also cancels any pending TimeOutConnect or Login from an
        // earlier attempt. The Login scheduled at the end runs after this point, so it survives.
        Singleton<GlobalDelegate>.Instance.View.StopAllCallFunc();
        //清除模块监听
        Singleton<ModuleReceiveManager>.Instance.RemoveAllAction();

        UIMainScene.isFirstPopWin = true;

        Singleton<SceneManager>.Instance.IsReloadUIScene = true;

        // With AccountId at 0, TimeOutConnect treats the login as unfinished until the server sets
        // a positive id.
        Singleton<GlobalData>.instance.PlayerInfo.AccountId = 0;

        //清除弹出信息
        Singleton<WindowPriorityMessageQueue>.Instance.Clear();
        Singleton<TipManager>.Instance.Clear();

        Singleton<GlobalData>.Instance.isReconnect = true;

        // Shows a loading screen for up to 120 seconds and toasts a timeout message if it runs
        // out.
        Loading.ShowSimple(120f, false, delegate
        {
            Toast.MakeKeyText("ChampionRace_Bounty_TimeOut");
        });

        // The counter is reset so the reconnect gets all four attempts, and Login is called again
        // after 2 seconds.
        ReconnectTryTime = 0;

        Singleton<GlobalDelegate>.instance.View.CallDelay(delegate
        {
            Login();
        }, 2f);
    }

    public void OnReconnectFinish()
    {
        //重置已断线次数
        ReconnectCount = 0;

        SceneGame scene = Singleton<SceneManager>.Instance.CurrentScene;

        UI3DBgMainViewCtrl.OnResetShowerWhenReconnet();
        UI3DBgSubViewCtrl.OnResetShowerWhenReconnet();

        // Leaving a single-player race this way reports a failed level under a battle number of
        // "cardStyleID-cardID", so style 3 and card 12 give "3-12".
        if (scene.Id == SceneId.CommonRace)  //对战
        {
            RoomData data = Singleton<GlobalData>.Instance.RoomDataTmp;
            if (data.roomHallVo.raceMode == RaceMode.PVESpeed ||                // 单人普通
                data.roomHallVo.raceMode == RaceMode.PVEItem)                    // 单人道具
            {
                SectionCardSendInfo sectionInfo = Singleton<GlobalData>.Instance.currentCardInfo;
                string battleNo = string.Format("{0}-{1}", sectionInfo.cardStyleID, sectionInfo.cardID);
                DataAmbush.Instance.FailLevel(battleNo, "被动退出");
            }
        }

        // While a focus tip is running and the driver level is 7 or more, the player goes to the
        // main scene. The method then returns before the scene switch below and before
        // OnReconnectSuccess.
        if (TipManager.IsRuningFocus() && (int)Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 7)
        {
            SceneMain.m_IsFirst = true;
            Singleton<SceneManager>.Instance.SetScene(SceneId.Main, 0, true);
            Singleton<GlobalData>.Instance.isReconnect = false;
            return;
        }

        // For these four scene types, a driver level of 7 or more goes to the main scene and a
        // lower level reloads the same scene, then the flag is cleared. Any other type keeps the
        // scene and leaves isReconnect true.
        switch (scene.SceneType)
        {
            case SceneGame.GameSceneType.Scene:
            case SceneGame.GameSceneType.Pop:
            case SceneGame.GameSceneType.SubScene:
            case SceneGame.GameSceneType.SubPop:
                SceneMain.m_IsFirst = true;
                if ((int)Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 7)
                {
                    Singleton<SceneManager>.Instance.SetScene(SceneId.Main, 0, true);
                }
                else
                {
                    Singleton<SceneManager>.Instance.ReplaceScene(scene.Id, 0, true);
                }
                Singleton<GlobalData>.Instance.isReconnect = false;
                break;
        }

        if (OnReconnectSuccess != null)
        {
            OnReconnectSuccess();
        }
    }

    /// 重新登陆
    public void Relogin(string reLoginType = "Login")
    {
        // The "Login" type also resets the SDK state in SDK builds. Every type disconnects, stops
        // the heartbeat, clears player data and marks the logout.
        D.Log("LoginUtily Relogin: {0}", reLoginType);
        Singleton<GlobalData>.instance.PlayerInfo.AccountId = 0;
        if (reLoginType == "Login")
        {
            if(EnvUtil.IsSdk())
            {
                CommonSdkInstance.Instance.ResetLoginState();
                HeroHelperPlugin.Instance.OnGameOver();
            }
        }
        HeroHelperPlugin.Instance.ResetFloatViewFlag();

        // GlobalManager's net error handler is unhooked before the disconnect.
        NetManager.GateWay.OnNetError -= Singleton<GlobalManager>.Instance.OnNetError;
        NetManager.GateWay.Disconnect();
        Singleton<GlobalManager>.Instance.StopHeartRev();
        Achive_Data.CleanData();
        SceneMain.m_IsFirst = true;

        UITopWidget.Current.Visable = false;
        UIBottomWidget.Current.Visable = false;
        ClearPlayerData();

        Singleton<GlobalData>.instance.bIsLoginOut = true;

        // After 0.5 seconds the scene is chosen from the type. "LoginUpdate" loads atlases first
        // and switches scenes in chgSceneLoginUpdate, "LoginExtend" sets the extension flag first,
        // and any other string changes no scene.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate
        {
            D.Log("====GlobalDelegate.Instance.View.CallDelay=====Go To Login");
            if (reLoginType == "Login")
            {
                Singleton<SceneManager>.Instance.SetScene(SceneId.Login, 0, false);
            }
            else if (reLoginType == "LoginUpdate")
            {
                UIUserLogin.isNotRelogin = true;
                LoadFileExtUtil.LoadAtlasMultList(chgSceneLoginUpdate);
            }
            else if (reLoginType == "LoginExtend")
            {
                UIUserLogin.isNotRelogin = true;
                LoginSceneUpdate.ResourceExtType = true;
                Singleton<SceneManager>.Instance.SetScene(SceneId.LoginUpdate, 0, false);
            }
        }, 0.5f);
    }

    /// 重新载入章节数据
    private void chgSceneLoginUpdate()
    {
        Singleton<SceneManager>.Instance.SetScene(SceneId.LoginUpdate, 0, false);
    }

    /// <summary>
    /// Resets tables, timeouts, activity, sign-in, popup and 3D model state, disconnects the
    /// gateway and clears GlobalData. Relogin calls it before it goes back to a login scene.
    /// </summary>
    public void ClearPlayerData()
    {
        TableReader.ReleaseAll();
        Singleton<ProtocolTimeout>.Instance.Clear();

        DataAmbush.Instance.Clear();
        Singleton<ActivitiesLogic>.Instance.OnRelease();
        Singleton<GlobalData>.Instance.IsDailySignShowed = false;
        DailySignBuff.Instance.DataDailySign = null;

        Singleton<GlobalData>.Instance.PlayerInfo.Release();
        ThroughDefines.Clear();

        // The current card ids are set to -1.
        Singleton<GlobalData>.Instance.currentCardInfo.cardStyleID = -1;
        Singleton<GlobalData>.Instance.currentCardInfo.cardID = -1;

        Singleton<WindowPriorityMessageQueue>.Instance.Clear();
        UIMainScene.isFirstPopWin = true;
        UIAdvertWindow.ClearState();

        SceneActivity.IsPoped = false;
        DailySignBuff.Instance.IsPoped = false;
        SceneRecharge.IsPoped = false;

        NetManager.GateWay.Disconnect();
        // isReconnect is cleared here, so data cleared this way does not leave the client marked
        // as reconnecting.
        Singleton<GlobalData>.Instance.isReconnect = false;

        Singleton<TipManager>.Instance.Clear();

        Singleton<GlobalData>.Instance.Clear();

        OpenClosePairing.ClearState();
        Singleton<RouletteViewModel>.Instance.Clear();

        UI3DBgMainViewCtrl.OnRelease();
        UI3DBgSubViewCtrl.OnRelease();

        PersonalShowCache.Instance.DestroyCarModel();
        PersonalShowCache.Instance.DestroyPlayerModel();
        PersonalShowCache.Instance.DestroyPetModel();

        VoiceManager.DeleteFilesDir();

        SceneTheLoveOfCupid.CleanCache();

        Singleton<FlashSaleViewModel>.Instance.ClearCache();

        GlobalConfig.ClearGameNightToogle();
        ActivitySceneViewModel.Instance.ResetActivityRecord();
        ActivitySceneViewModel.Instance.requestTime = null;
    }

    /// <summary> 最近登录服务器 </summary>
    public LoginServerVo LastServer
    {
        get { return _lastServer; }
    }

    /// <summary> 我的服务器 </summary>
    public LoginServerVo[] MyServers
    {
        get { return _myServers; }
    }

    public bool HasSendIdCard { get; set; }

    /// <summary>
    /// 发送最近选择服务器（登录）到服务器
    /// </summary>
    /// <param name="serverVo"></param>
    /// <param name="uid"></param>
    public void SendLoginServerInfo(LoginServerVo serverVo, string uid)
    {
        if (serverVo != null)
        {
            ZoneConfig cfg = Singleton<GlobalData>.Instance.ZoneConfig;
            string url = string.Format("{0}/selected?zone={1}&uid={2}&serverid={3}&channel={4}",
                 cfg.HostUrl, cfg.RedirectZoneId, uid, serverVo.ServerId.ToString(), bellera.BelleRaUtil.getInstance().getChannelID());
        }
        else
        {
            D.Log("发送的服务器ServerVo为空");
        }
    }

    /// <summary>
    /// 获得最近登录服务器和我的服务器列表
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="onFinish"></param>
    public void GetServerList(string uid, Action<bool> onFinish)
    {
        string version = SystemInfoUtil.GetVersionName();
        string channelId = ZoneConfig.GetChannelId();

        var zoneConfig = Singleton<GlobalData>.Instance.ZoneConfig;
        var url = string.Format("{0}/myserver?zone={1}&uid={2}&channel={3}&version={4}",
            zoneConfig.HostUrl, zoneConfig.RedirectZoneId, uid, channelId, version);
        HttpUtil.LoadWithStatus(url, (status, msg) =>
        {
            if (status == HttpStatus.Success)
            {
                JSONNode node = JSON.Parse(msg);
                int rtCode = node["rtCode"].AsInt;
                string rtMsg = node["rtMsg"].Value;

                if (rtCode == 0)
                {
                    JSONClass data = node["data"].AsObject;
                    string lastServerId = data["lastServer"].Value;       //最近登录服务器id
                    // The last server id is matched as a string against the configured servers. If
                    // no server matches, _lastServer becomes null.
                    _lastServer = Array.Find(zoneConfig.GetLoginServerList, (vo) => (vo.ServerId.ToString() == lastServerId));

                    JSONClass myServers = data["myServers"] != null ? data["myServers"].AsObject : null;       //我的服务器信息
                    Dictionary<string, JSONNode>.KeyCollection myServerIds = myServers != null ? myServers.Keys : null;
                    // When "myServers" is missing or empty, _myServers keeps its earlier value and
                    // onFinish(true) is still called.
                    if (myServers != null && myServerIds != null && myServers.Count > 0)
                    {
                        // Each key is a server id whose value must be above 0. The array is sized
                        // by the key count and filled in order, so {"101":1,"102":0} gives [server
                        // 101, null].
                        _myServers = new LoginServerVo[myServerIds.Count];
                        int idx = 0;
                        foreach (var myServerId in myServerIds)
                        {
                            //对应找到相应的服务器信息
                            var myServerVo = Array.Find(zoneConfig.GetLoginServerList,
                                vo => (vo.ServerId.ToString() == myServerId && myServers[myServerId].AsInt > 0));

                            if (myServerVo != null)
                            {
                                _myServers[idx++] = myServerVo;
                            }
                            else
                            {
                                D.LogError("找不到我的服务器");
                            }
                        }
                    }
                    else
                    {
                        D.LogError("参数myServerIds为null");
                    }

                    if (onFinish != null)
                        onFinish(true);
                }
                else
                {
                    Toast.MakeText("rtCode=" + rtCode + ",rtMsg=" + rtMsg);
                    if (onFinish != null)
                        onFinish(false);
                }
            }
            else
            {
                D.LogError("获取最近登录服务器请求失败，错误码：" + status);
                if (onFinish != null)
                    onFinish(false);
            }
        }, true);
    }

    public Languague getCurLang()
    {
        return GameSetting.Instance.getCurLang();
    }

    //清查多国语言本地缓存数据
    public void ClearLangeTempData(bool changeLang)
    {
        if (changeLang)
        {
            LanguageLoader.ClearLangTexts();
        }
        ChatQuickManager.GetInstance().ClearChatQuickTexts();
        ResLoading.ClearLoadingTips();
    }

    //语言变化的接口 
    public void ChangeLange(Languague lang)
    {
        GameSetting.Instance.Lang = lang;
        PlayerPrefs.SetString(GameSetting.TextGamelang, lang.ToString());
        PlayerPrefs.Save();

        Loading.ShowSimple(5f, false, null);
        // Passing false keeps LanguageLoader's texts and clears only the quick chat texts and
        // loading tips.
        ClearLangeTempData(false);
        ConfigLoader.ConfigState = CarRaceGlobal.DataState.NONE;
        TableReader.ReleaseAll();
        Singleton<ResourcesManager>.Instance.ClearMultLangCache();
        ThroughDefines.conditionTable.Clear();
        ThroughDefines.sectionName.Clear();
        ThroughDefines.MainTable = null;
        Singleton<DriverLicenseCofing>.Instance.Clear();
        Singleton<MatchConfig>.Instance.rankInfoList = null;
        ChatSystem.GetInstance().Clear();
        MaintenanceAnnounce.Instance.Clear();

        UIBottomWidget.Current = null;

        Singleton<GlobalManager>.Instance.SaveLocalConfig();

        UIFont.resetUIFont(lang);
        Singleton<LoginUtily>.Instance.Relogin("LoginUpdate");
    }

}

/// <summary>
/// 手机验证码界面
/// </summary>
public class LoginVerifyCode
{
    private GameObject target;
    private UIInput inputVerifyCode;
    private UILabel labelTips;
    private GameObject btnComfirm;

    private UIScreenPlayTween screenTw;

    /// <summary>
    /// Setting true for the first time loads the prefab from Resources, finds its widgets and wires
    /// the button. Each set after that only toggles the object. Every set clears the input and
    /// hides the tip label.
    /// </summary>
    public bool Visbale
    {
        get { return target.GetActive(); }
        set
        {
            if (target != null)
                target.SetActive(value);

            if (value && target == null)
            {
                target = GameObject.Instantiate(Resources.Load<GameObject>("Custom/Login/LoginVerifyCode")) as GameObject;

                OnInit();
                OnRegister();
            }

            if (inputVerifyCode != null)
                inputVerifyCode.value = string.Empty;

            if (labelTips != null)
                labelTips.gameObject.SetActive(false);
        }
    }

    void OnInit()
    {
        // These paths must match the hierarchy of the LoginVerifyCode prefab, or the lookups fail.
        inputVerifyCode = target.Find<UIInput>("TweenRoot/RootContent/InputVerifyCode");
        labelTips = target.Find<UILabel>("TweenRoot/RootContent/LableTips");
        btnComfirm = target.Find<GameObject>("TweenRoot/RootContent/ButtonConfirm");

        screenTw = target.GetComponent<UIScreenPlayTween>();
    }

    void OnRegister()
    {
        UIEventListener listener_btn_comfirm = UIEventListener.Get(btnComfirm);
        listener_btn_comfirm.onClick = OnButtonConfirmClick;
    }

    void OnButtonConfirmClick(GameObject target)
    {
        // The error callback is registered before the code is sent so a failure reply reaches this
        // popup. The net loading screen stays up until the reply arrives.
        LoginModel.Instance.OnVerifyCodeError = OnVerifyCodeError;

        Loading.ShowForNet();
        AccountSend.SendVerifyCode(inputVerifyCode.value);
    }

    void OnVerifyCodeError(int retCode)
    {
        // Clearing the callback makes it fire once per send. The tip key ends with the code, so
        // retCode 2 reads "LoginVerifyCode_Error2".
        LoginModel.Instance.OnVerifyCodeError = null;
        Loading.DismissSimple();

        if (labelTips != null)
        {
            labelTips.text = Singleton<UIText>.Instance.GetTextValue("LoginVerifyCode_Error" + retCode);
            labelTips.gameObject.SetActive(true);
        }
    }
}

/// <summary>
/// 注册菜单
/// </summary>
public class RegisterMenu
{
    UIHandler handler;
    GameObject parent;
    BaseGenerate bg;

    /// <summary>
    /// Set only after LoadRegister finishes, so CreateHandler reuses the loaded menu from then on.
    /// </summary>
    bool inited = false;

    Action callback;
    public BaseGenerate BG
    {
        get { return bg; }
    }

    /// <summary>
    /// Once loaded, it only runs loadFinish right away. Before that it stores the parent and
    /// callback and asks ResourcesManager to build the prefab, and LoadRegister receives the
    /// result.
    /// </summary>
    public void CreateHandler(GameObject parent, Action loadFinish = null)
    {
        if (inited)
        {
            if (loadFinish != null)
                loadFinish();
            return;
        }
        this.parent = parent;
        handler = new UIHandler(true);
        callback = loadFinish;
        Singleton<ResourcesManager>.Instance.CreatBase("Custom/Login/RegisterMenu", LoadRegister, null, true, true, true, false, false);
    }

    /// <summary>
    /// 加载注册界面
    /// </summary>
    /// <param name="bg"></param>
    /// <param name="o"></param>
    void LoadRegister(BaseGenerate bg, object o)
    {
        // Places the instance under the stored parent at scale 1 and z -500 and keeps it hidden.
        // It fills in the texts, then runs the stored callback before marking the menu as loaded.
        handler.AddListener(OnMessage);

        this.bg = bg;

        Transform trans = bg.BaseObjectInstance.transform;
        //父物体和缩放
        trans.parent = parent.transform;
        trans.localScale = Vector3.one;
        trans.localPosition = new Vector3(0f, 0f, -500f);

        this.bg.BaseObjectInstance.SetActive(false);
        SetWidgetText();

        if (callback != null)
            callback();

        inited = true;
    }

    /// <summary>
    /// 事件监听
    /// </summary>
    /// <param name="msg"></param>
    void OnMessage(UIMessage msg)
    {
        switch (msg.Type)
        {
            case FunctionType.BUTTON_CLICK:
                switch (msg.Script.name)
                {
                    case "#RegisterImButton":       //注册
                        break;
                    case "#CancelImButton":         //取消
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// 设置语言文本
    /// </summary>
    void SetWidgetText()
    {
        // Labels are found by widget name, and the three input labels all show the same
        // click-to-input prompt.
        UILabel accountTitleLabel = handler.GetWidgetByName<UILabel>("#AccountTitleLabel");
        accountTitleLabel.text = Singleton<UIText>.Instance.GetTextValue("CAR_LOGIN_ACCOUNT");

        UILabel accountLabel = handler.GetWidgetByName<UILabel>("#AccountLabel");
        accountLabel.text = Singleton<UIText>.Instance.GetTextValue("CAR_GAMEHALL_CLICKINPUT");

        UILabel passwordTitleLabel = handler.GetWidgetByName<UILabel>("#PasswordTitleLabel");
        passwordTitleLabel.text = Singleton<UIText>.Instance.GetTextValue("CAR_LOGIN_PASSWORD");

        UILabel passwordLabel = handler.GetWidgetByName<UILabel>("#PasswordLabel");
        passwordLabel.text = Singleton<UIText>.Instance.GetTextValue("CAR_GAMEHALL_CLICKINPUT");

        UILabel surePasswordLabel = handler.GetWidgetByName<UILabel>("#SurePasswordLabel");
        surePasswordLabel.text = Singleton<UIText>.Instance.GetTextValue("CAR_LOGIN_SUREPASSWORD");

        UILabel sureLabel = handler.GetWidgetByName<UILabel>("#SureLabel");
        sureLabel.text = Singleton<UIText>.Instance.GetTextValue("CAR_GAMEHALL_CLICKINPUT");
    }

    /// <summary>
    /// Destroys the loaded instance with no delay and drops the reference and the stored callback.
    /// </summary>
    public void OnRelease()
    {
        if (bg != null)
        {
            bg.OnDestory(0f);
        }
        bg = null;
        callback = null;
    }
}
