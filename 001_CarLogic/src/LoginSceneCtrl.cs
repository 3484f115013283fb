/*
 * Drives the login scene UI. It sets localized labels and the version string, and it waits for the
 * login notice to hide before showing server selection and the enter-game controls. Clicking enter
 * waits for shaders if needed, then requests the server list and checks the selected server
 * against the fresh list. After that it logs in through the SDK or shows the local login panel.
 * Choosing a server updates the selected-server label, color and icon, and a testing server with
 * its own config URL triggers a config reload from that URL. Panel objects are assigned from
 * outside, and analytics events are sent at each step.
 */
using CarRaceGlobal;
using DG.Tweening;
using LitJson;
using UnityEngine;

public class LoginSceneCtrl : UIBase
{
    public LoginDownLoadCtrl _downLoadCtrl;
    public ServerChooseCtrl _serverChooseCtrl;
    public UILoginNotice _loginNotice;
    public UILogin _login;

    public Transform _rootLogin;
    public GameObject _gObjLogin;
    public GameObject _gObjRegister;
    public GameObject _gObjServerList;
    public GameObject _gObjDownLoad;
    public UIButton _btnLoginState;
    public GameObject _gObjServerSelected;
    public GameObject enterGameSprites;

    public UILabel Login_update;
    public UILabel Login_login;
    public UILabel Login_chooseServer;
    public UILabel Login_userProtocol;
    public UILabel Login_notice;
    
    //更新酷跑徽章
    public GameObject Anchor_LeftTop;

    //默认是服务器列表或是我的服务器
    public bool isShowMyServer;

    //是否绑定了账号
    LoginState loginState = LoginState.CHANGE_ACCOUT;

    /// <summary>
    /// Indexed by the numeric value of ServerLoad in UpdateSelectedServer, so that value must fall
    /// between 0 and 4.
    /// </summary>
    private static readonly Color32[] ColorList = new Color32[]
    {
            new Color32(183, 231, 51, 255),
            new Color32(183, 231, 51, 255),
            new Color32(240, 105, 15, 255),
            new Color32(180, 167, 140, 255),
            new Color32(180, 167, 140, 255)
    };

    public override void OnInit()
    {
        // 埋点: 进入登录关卡
        DataAmbush.OnEvent(AmbushEvent.EnterSdkLoginScene);

        // Registered as the notice's hide-tween-finished callback, so the server choice and login
        // controls appear only after the notice closes.
        UILoginNotice.OnHideTweenFinishCallBack = ShowEnterGameUI;

        Login_update.text = Singleton<UIText>.Instance.GetTextValue("Login_tips");
        Login_login.text = Singleton<UIText>.Instance.GetTextValue("Login_login");
        Login_chooseServer.text = Singleton<UIText>.Instance.GetTextValue("Login_chooseServer");
        Login_userProtocol.text = Singleton<UIText>.Instance.GetTextValue("Login_userProtocol");
        Login_notice.text = Singleton<UIText>.Instance.GetTextValue("Login_notice");

        versionLabel = this.FindPath<UILabel>("LoginRoot/VersionLabel");
        versionLabel.text = string.Format("Ver.{0}", SystemInfoUtil.GetVersionName());
        versionLabel.gameObject.SetActive(true);

        //更新酷跑徽章
        GameObject badge = Anchor_LeftTop.transform.Find("Offset/jiemianguang0006/111").gameObject;
        // Switching the badge root, badge and its animator off and then on again gives them a
        // fresh enable each time the scene initializes.
        Anchor_LeftTop.SetActive(false);
        badge.SetActive(false);
        badge.transform.GetComponent<Animator>().enabled = false;

        Anchor_LeftTop.SetActive(true);
        badge.SetActive(true);
        badge.transform.GetComponent<Animator>().enabled = true;

        // 初始化数据
        LoginDefine.RootRegister = _gObjRegister.transform;
    }

    /// <summary>
    /// Looked up and filled in OnInit; it is null before OnInit runs.
    /// </summary>
    public UILabel versionLabel { get; set; }
    protected override void OnEnable()
    {
        base.OnEnable();
        // 埋点: 打开服务器列表关卡
        DataAmbush.OnEvent(AmbushEvent.EnterServerChooseScene);
    }

    public override void OnRelease()
    {
    }

    public void ShowEnterGameUI()
    {
        D.Log("===== ShowEnterGameUI");

        // The default server is set before LoadServer, so the loaded view reflects that default;
        // the download panel is then hidden and the login panel shown.
        _serverChooseCtrl.SetDefaultServer();
        _serverChooseCtrl.LoadServer();
        _downLoadCtrl.gameObject.SetActive(false);
        _gObjLogin.SetActive(true);
        
        // On SDK builds, the logout flag is reset once the login UI is back.
        if (EnvUtil.IsSdk() && Singleton<GlobalData>.Instance.bIsLoginOut)
        {
            Singleton<GlobalData>.Instance.bIsLoginOut = false;
        }
    }

    public void OnUsrAgreementClick()
    {
        TextAsset txt = Resources.Load(@"Public/Xml/UserAgreement") as TextAsset;
        // The text is copied into the label before UnloadAsset releases the TextAsset.
        _loginNotice._lblNoticeText.text = txt.text;
        Resources.UnloadAsset(txt);
        _loginNotice._lblTitle.text = Singleton<UIText>.Instance.GetTextValue("LoginNotice_Tittle_label");
        _loginNotice.Visable = true;
        // Same rule as after the download: without IsShowLoginNotice, the notice is hidden again
        // right away.
        if (!GlobalConfig.IsShowLoginNotice)
        {
            _loginNotice.PlayHideTween();
        }
    }

    protected void OnEnterGameLogic()
    {
        Loading.DismissSimple();
        // Replaces any running simple loading indicator with a fresh one before the server list
        // request starts.
        Loading.ShowSimple(10, true);
        if (EnvUtil.IsSdk())
        {
            ShareSdkInterface.Instance.SetSharePlatformByChannalId();
        }
        
        D.Log("开始请求ServerList");
        VideoTools.StopLogVideo();
        // Start time for requestTime, the seconds the server list request took, which is sent with
        // the ResponseServerStatus event.
        var startTime = Time.realtimeSinceStartup;
        DataAmbush.OnEvent(AmbushEvent.RequestServerStatus);
        Singleton<GlobalData>.Instance.ZoneConfig.RequestServerList(() =>
            {
                Loading.DismissSimple();
                D.Log("请求serverlist返回");

                ZoneConfig zone = Singleton<GlobalData>.Instance.ZoneConfig;
                string oldCfg = AesTool.ReadAllText(AssetPath.ConfigVersionPath, "AES_KEY_PLACEHOLDER", false);
                // Without a config URL in the zone config, the flow stops here and no login
                // happens.
                if (string.IsNullOrEmpty(zone.ConfigUrl))
                {
                    Toast.ThrottleShow("没有配置config.file信息", 3);
                    return;
                }
                else
                {
                    var newCfg = System.IO.Path.GetFileNameWithoutExtension(zone.ConfigUrl);
                    var state = Singleton<ServerListConfig>.Instance.GetCurrentServerVo();
                    var requestTime = Time.realtimeSinceStartup - startTime;
                    DataAmbush.OnEvent(AmbushEvent.ResponseServerStatus, "serverStatus", state != null ? state.State.ToString() : string.Empty, "requestTime", requestTime);
                }

                #region 服务器状态异常处理
                LoginServerVo sc = _serverChooseCtrl.GetSelectedServerVo();
                if (sc == null)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("LoginView_ServerMaintenance"), 2f, ToastMark.correct);
                    return;
                }
                else
                {
                    // The stored selection may be out of date, so it is looked up again by name in
                    // the fresh list and stored back. A server that is gone, or whose state or
                    // load is MAINTENANCE, stops the login.
                    sc = Singleton<ServerListConfig>.Instance.GetServerVo(sc.ServerName);
                    _serverChooseCtrl.SetSelectedServerVo(sc);
                    _serverChooseCtrl.LoadServer();

                    if (sc == null || sc.State == ServerState.MAINTENANCE || sc.Load == ServerLoad.MAINTENANCE)
                    {
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("LoginView_ServerMaintenance"), 2f, ToastMark.correct);
                        return;
                    }
                }
                #endregion

                // SDK builds log in through the SDK. Otherwise the local login root is shown, and
                // its scale tween is reset before Play so it replays from the start.
                if (EnvUtil.IsSdk())
                {
                    Singleton<LoginUtily>.Instance.Login();
                }
                else
                {
                    D.Log("login without SDK");
                    _rootLogin.gameObject.SetActive(true);
                    _rootLogin.FindChild("RootTween").GetComponent<TweenScale>().ResetToBeginning();
                    _rootLogin.FindChild("RootTween").GetComponent<TweenScale>().Play();
                }
            }
       );
    }

    public void OnEnterGameClick()
    {
        D.Log("OnEnterGameClick()");

        DataAmbush.OnEvent(AmbushEvent.ClickStart);
        // Clears pending HTTP requests and the global loading screen before showing a simple
        // loading indicator.
        HttpUtil.ClearQueue();
        Loading.DismissImmediate(LoadingKey.Global);
        Loading.ShowSimple(-1, true);

        // If shaders are not loaded yet, any earlier pending call is cancelled and one new call is
        // scheduled 3 seconds later, so repeated clicks leave a single pending call. The delayed
        // call goes straight to OnEnterGameLogic without checking the shader flag again.
        if (Singleton<StaticResourceManager>.Instance.IsLoadAllShaderDone)
        {
            OnEnterGameLogic();
        }
        else
        {
            Singleton<GlobalDelegate>.Instance.View.StopCallFunc(OnEnterGameLogic);
            Singleton<GlobalDelegate>.Instance.View.CallDelay(OnEnterGameLogic, 3f);
        }
    }

    public void OnSelectServerChooseChange(LoginServerVo vo)
    {
        #region 重置SDK状态和同步数据到HeroHelper
        // On SDK builds, switching server resets the SDK login state and passes the new server's
        // id and name to the plugin.
        if (EnvUtil.IsSdk())
        {
            CommonSdkInstance.Instance.ResetLoginState();
            HeroHelperPlugin.Instance.OnServerChoosed(vo.ServerId, vo.ServerName);
        }
        #endregion
        UpdateSelectedServer(vo);
        OnSelectedServerChanged();
    }

    public void UpdateSelectedServer(LoginServerVo selectedVo)
    {
        // Null input or an unassigned selected-server object leaves the display unchanged.
        if (selectedVo == null ||
            _gObjServerSelected == null)
        {
            return;
        }

        #region 配置热更新
        // A testing server with its own config URL marks config as not loaded and reloads it from
        // that URL. The loading indicator is dismissed in the load callback.
        if (selectedVo.State == global::ServerState.TESTING)
        {
            string customCfg = selectedVo.ConfigUrl;
            if (!string.IsNullOrEmpty(customCfg))
            {
                ConfigLoader.ConfigState = DataState.NONE;
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Load_white_list_custom_configuration"), 2f, ToastMark.correct);
                Loading.ShowSimple(600, true);
                ConfigLoader.Load(customCfg, size =>
                {
                    Loading.DismissSimple();
                }, null);
            }
        }
        #endregion

        UILabel lblZoneState = _gObjServerSelected.transform.FindChild("ServerZoneState_label").GetComponent<UILabel>();
        // For example, a Load whose numeric value is 2 picks the third entry, an orange color.
        lblZoneState.color = ColorList[(int)selectedVo.Load];
        _gObjServerSelected.transform.FindChild("ServerZone_label").GetComponent<UILabel>().text = selectedVo.ServerName;
        UISprite ServerState = _gObjServerSelected.Find<UISprite>("SpriteServerState");

        DataAmbush.OnEvent(AmbushEvent.GG_GetLoginServerSuccess);
        switch (selectedVo.Load)
        {
            case ServerLoad.FREE:
                lblZoneState.text = Singleton<UIText>.Instance.GetTextValue("Fluent");
                ServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal2";
                break;
            case ServerLoad.BUSY:
                lblZoneState.text = Singleton<UIText>.Instance.GetTextValue("ServerListItem_ServerZoneState_label");
                ServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal1";
                break;
            case ServerLoad.MAINTENANCE:
                lblZoneState.text = Singleton<UIText>.Instance.GetTextValue("Maintain");
                ServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal3";
                break;
            // Other load values get the FREE icon but keep whatever label text was there before.
            default:
                ServerState.spriteName = "LoginScene_zhuangtaiicon_Background_Normal2";
                break;
        }
    }

    //切换账号登录
    public void OnLoginStateClick()
    {
        // All three listed states open the register panel; any other state does nothing.
        switch (loginState)
        {
            case LoginState.HAS_NOT_ACCOUNT:
			case LoginState.BIND_ACCOUT:
			case LoginState.CHANGE_ACCOUT:
            {
                D.LogWarning("LoginState.BIND_ACCOUT");
                _gObjRegister.SetActive(true);
                break;
            }
        }
    }

    public void OnCloseServerChoose()
    {
        // Reverses OnServerChooseClick: it hides the list and shows the enter-game sprites and the
        // selected-server panel again.
        enterGameSprites.SetActive(true);
        _gObjServerList.SetActive(false);
        _gObjServerSelected.SetActive(true);
    }

    public void OnServerChooseClick()
    {
        // Without a current server, the list is not opened and a maintenance toast is shown
        // instead.
        LoginServerVo sc = Singleton<ServerListConfig>.Instance.GetCurrentServerVo();
        if (sc == null)
        {
            Toast.MakeKeyText("服务器维护中");
            return;
        }

        // Every tab toggle is cleared first, so only the tab chosen below ends up on.
        foreach (Transform item in _gObjServerList.transform.Find("RootLeft").FindChild("ToggleLeftList"))
        {
            item.gameObject.GetComponent<UIToggle>().value = false;
            item.gameObject.GetComponent<UIToggle>().Set(false);
        }
        
        DataAmbush.OnEvent(AmbushEvent.GG_ShowServerListView);
        // With no previously logged-in servers the recommended tab opens; otherwise the player's
        // own servers tab opens.
        if (Singleton<ServerListConfig>.Instance.GetLoginedServerList().Count == 0
                || Singleton<ServerListConfig>.Instance.GetLoginedServerList() == null)
        {
            _gObjServerList.transform.Find("RootLeft").FindChild("ToggleLeftList").FindChild("ToggleRecommendServer").GetComponent<UIToggle>().value = true;
        }
        else
        {
            _gObjServerList.transform.Find("RootLeft").FindChild("ToggleLeftList").FindChild("ToggleMyServer").GetComponent<UIToggle>().value = true;
        }

        enterGameSprites.SetActive(false);
        _gObjServerSelected.SetActive(false);
        _gObjServerList.SetActive(true);

    }

    /// <summary>
    /// 子UI 调用
    /// </summary>
    public void OnSelectedServerChanged()
    {
        enterGameSprites.SetActive(true);
        _gObjServerList.SetActive(false);
        // Unlike OnCloseServerChoose, this also clears the server list menu after a selection.
        _gObjServerList.GetComponent<ServerChooseMenu>().clear();
        _gObjServerSelected.SetActive(true);
        DataAmbush.OnEvent(AmbushEvent.GG_CloseServerListView);
    }
}
