/*
 * Builds the social hub screen with entries for friends, car team, grab parking, lovers and a
 * friend plaza, and keeps their badges and lock states current. OnInit resolves widgets, sets each
 * entry's lock and info text from global switches and unlock levels, registers a grab parking
 * packet receiver, and subscribes to friend, guild and parking events. OnRelease removes the
 * friend, apply and parking subscriptions and the receiver. Guild details and parking counts
 * arrive asynchronously through handlers that unsubscribe themselves before refreshing labels. The
 * plaza red dot is held in a static flag that LateUpdate copies onto its widget every frame.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using Assets.Scripts.Custom.Utils;
using DG.Tweening;
using UnityEngine;

public class UISocialityScene : UIBase
{
    public UITexture SpriteFriends;
    public UITexture SpriteMarry;

    public UITexture SpriteMakeFriendPlaza;

    private GameObject _objLaberHaveGuildInfo;
    private GameObject _objLabelNoHaveGuildInfo;
    private GameObject _objSpriteGuildLock;
    private UISprite _objSpriteGuildLogo;
    private GameObject _objPointApply;

    private GameObject _objSpriteFriendPoint;

    private UILabel _lblGrabParkingLevelLimit;
    private UISprite _spGrabParkingCenter;
    private GameObject _rootStopLock;
    private GameObject _rootStopInfo;

    private GameObject _rootStopNewMsg;

    private UILabel _labelCarPark;
    private UILabel _labelCarportPark;

    /// <summary>
    /// Child paths under the content root for each entry; widget lookups append suffixes to these.
    /// </summary>
    private string strContent = "RootTween/Content/SpriteCarTeam";
    private string strFriendContent = "RootTween/Content/SpriteFriends";
    private string strGrabParkingConent = "RootTween/Content/SpriteGrabPark";
    private string strMarryContent = "RootTween/Content/SpriteMarry";
    private string strFriendPlazaContent = "RootTween/Content/SpriteMakeFriendPlaza";

    private UISprite _spriteLoversLock;//恋人岛上锁状态
    public UILabel DelockTip1;
    public UILabel DelockTip2;
    public UISprite SpriteLock;
    public GameObject _objPointPlaza;
    public GameObject SpritePlazaLock;

    public override void OnInit()
    {
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGFriends, SpriteFriends);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGMarry, SpriteMarry);
        HttpDownloadCaches.Data.LoadImage(raceModelBGType._BGFriendPlaza, SpriteMakeFriendPlaza);
        // The receiver handles main protocol 83 while this scene lives. OnRelease unregisters 83
        // and drops the reference.
        _receiverGrabParking = new GrabParkingReceiver();
        ModuleReceiveManager.Instance.RegisterReceiver(83, _receiverGrabParking);
        //好友
        _objSpriteFriendPoint = transform.Find(strFriendContent + "/SpriteFriendPoint").gameObject;

        FriendManager.GetInstance().applyFriendStatusChange += updateFriendUI;
        FriendManager.GetInstance().friendStatusChange += updateFriendUI;
        // Called once directly so the count and dot are correct before any friend event fires.
        updateFriendUI();

        //初始化恋人岛锁状态
        _spriteLoversLock = transform.Find("RootTween/Content/SpriteMarry/SpriteLock").GetComponent<UISprite>();
        // The lock stays visible unless the marriage system is switched on and the lovers system
        // is enabled.
        _spriteLoversLock.gameObject.SetActive(!(GlobalConfig.IsOpenMarrySystem && UnlockLimitInfo.IsSystemEnable(SystemLimitType.Lovers)));

        //车队
        _objLaberHaveGuildInfo = transform.Find(strContent + "/LabelInfo").gameObject;
        _objLabelNoHaveGuildInfo = transform.Find(strContent + "/LabelHaveNoTeam/labalNoTeam").gameObject;
        _objSpriteGuildLock = transform.Find(strContent + "/SpriteLock").gameObject;
        _objSpriteGuildLogo = transform.Find(strContent + "/Sprite").gameObject.GetComponent<UISprite>();

        _objPointApply = transform.FindChild(strContent + "/SpritePoint").gameObject;

        // Applies the current apply state immediately. Removing the handler before adding it keeps
        // a single subscription if OnInit runs again.
        OnNewMsgResponse(GuildModel.Instance.StatePointApply);
        GuildModel.Instance.OnNewMsgResponse -= OnNewMsgResponse;
        GuildModel.Instance.OnNewMsgResponse += OnNewMsgResponse;

        #region 抢车位
        _lblGrabParkingLevelLimit = transform.Find(strGrabParkingConent + "/StopLock/StopLevelLimit").GetComponent<UILabel>();
        _spGrabParkingCenter = transform.Find(strGrabParkingConent + "/ModelBoard/SpriteStopCenter").GetComponent<UISprite>();
        _rootStopLock = transform.Find(strGrabParkingConent + "/StopLock").gameObject;
        _rootStopInfo = transform.Find(strGrabParkingConent + "/StopInfo").gameObject;

        _rootStopNewMsg = transform.Find(strGrabParkingConent + "/StopInfo/SpriteNewMsg").gameObject;

        _labelCarPark = transform.Find(strGrabParkingConent + "/StopInfo/LabelCarPark").gameObject.GetComponent<UILabel>();
        _labelCarportPark = transform.Find(strGrabParkingConent + "/StopInfo/LabelCarportPark").gameObject.GetComponent<UILabel>();


        #endregion
        // With a guild, the UI waits for server data and refreshes in OnGetguildInfoResult.
        // Without one, it refreshes now from the cached player data.
        if(Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_id>0)
        {
            //获取车队信息
            GuildModel.Instance.OnGetGuildInfoByIdReceive -= OnGetguildInfoResult;
            GuildModel.Instance.OnGetGuildInfoByIdReceive += OnGetguildInfoResult;
            GuildSendData.GetGuildInfoById(Singleton<GlobalData>.Instance.PlayerInfo.guildData.guild_id);
        }
        else
        {
            updateGuildUI();
        }

        //恋人岛
        if (GlobalConfig.IsOpenNewFeature && Singleton<GlobalData>.Instance.PlayerInfo.Level < UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Lovers))
        {
            // Reached only when new-feature gating is on and the player is below the lovers unlock
            // level. The tips show that level wrapped in NGUI color markup.
            SpriteLock.gameObject.SetActive(true);
            DelockTip1.transform.localPosition=new Vector3(0, -6, 0);
            DelockTip1.text = "[FFD955]" + string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Lovers).ToString())+"[-]";
            DelockTip2.text = "[FFD955]" + Singleton<UIText>.Instance.GetTextValue(
                "UIRoot_Camera_SocialityScene_RootTween_Content_SpriteMasterAndApprentice_Label") + "![-]";
        }
        else
        {
            SpriteLock.gameObject.SetActive(false);
            // A positive lover id shows the partner's name and the engagement date converted from
            // loverTime. The tip position is left unchanged here, while the locked and single
            // cases move it.
            if (Singleton<GlobalData>.Instance.PlayerInfo.loverData.loverId != null && Singleton<GlobalData>.Instance.PlayerInfo.loverData.loverId > 0)
            {
                DateTime lovertime = ConvertIntDateTime(Singleton<GlobalData>.Instance.PlayerInfo.loverData.loverTime);
                DelockTip1.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_Lovers_name"), Singleton<GlobalData>.Instance.PlayerInfo.loverData.loverName);
                DelockTip2.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_engagement_date"), lovertime.Month, lovertime.Day, lovertime.Year);
            }
            else
            {
                DelockTip1.transform.localPosition = new Vector3(0, -24, 0);
                DelockTip1.text = Singleton<UIText>.Instance.GetTextValue("Current_status_single");
                DelockTip2.text = string.Empty;
            }
        }

        //车队
        _objSpriteGuildLock.gameObject.SetActive(!TipManager.IsSystemOpen(SystemLimitType.Guild));
        _objSpriteGuildLogo.color = TipManager.IsSystemOpen(SystemLimitType.Guild) ? Color.white : Color.gray;

        //抢车位
        bool isOpenGrabParking = !GlobalConfig.IsOpenNewFeature || TipManager.CanGrabParkFocus();
        // The flag starts true when new-feature gating is off and otherwise follows TipManager;
        // the global switch checked here overrides both. For example, gating off with the switch
        // on gives an open entry at any level.
        if (GlobalConfig.IsOpenGrabParking == false)
        {
            isOpenGrabParking = false;
        }

        // The unlock level is written even when the entry is open, because the lock root holding
        // the label is simply hidden.
        _lblGrabParkingLevelLimit.text = (UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.GrabPark)).ToString();
        _rootStopLock.SetActive(!isOpenGrabParking);
        _rootStopInfo.SetActive(isOpenGrabParking);
        _spGrabParkingCenter.color = isOpenGrabParking ? Color.white : Color.gray;
        if (isOpenGrabParking == true)
        {
            // Counts are requested only for an open entry, so a locked entry keeps whatever text
            // its labels already hold.
            updateGrabParkingUI();
        }

        this.SpritePlazaLock.SetActive(false);

        var contentTrans = NGUIExtension.FindPath<Transform>(
            this,
            "RootTween/Content");
        // Sets visibility per child name under the content root. The car team entry is hidden here
        // regardless of its lock state, and the plaza also needs the Social module opened through
        // HeroPluginBridge.
        UIHelper.ResetMenus(contentTrans, new Dictionary<string, bool>()
            {{"SpriteFriends", true},
            { "SpriteGrabPark", GlobalConfig.IsOpenGrabParking},
            { "SpriteCarTeam", false},
            { "SpriteMarry", GlobalConfig.IsOpenMarrySystem },
            {"SpriteMakeFriendPlaza",
                GlobalConfig.IsOpenMakeFriendPlaza && Singleton<HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Social)}},true);
    }

    /// <summary>
    /// This handler unsubscribes itself first, so a later guild info reply does not refresh this
    /// screen again. On success the reply replaces the cached guild data; on failure a message box
    /// and GuildErrorKey handle the code. The UI is refreshed in both cases from whatever guild
    /// data is cached.
    /// </summary>
    void OnGetguildInfoResult(int result, GuildVO guildInfo)
    {
        GuildModel.Instance.OnGetGuildInfoByIdReceive -= OnGetguildInfoResult;
        if(result == 0)
        {
            Singleton<GlobalData>.Instance.PlayerInfo.guildData = guildInfo;
        }
        else
        {
            // 扩展GuildErrorcode 获取系统错误信息
            MsgBox.Show("出现没有该车队的时候找服务器", MsgBoxType.OK_ONLY);
            GuildErrorKey.HandleErrorKey(result);
        }
        updateGuildUI();
    }   
    //切换场景和关闭
    public override void OnRelease()
    {
        base.OnRelease();
        // Undoes the friend, apply and parking subscriptions made in OnInit and
        // updateGrabParkingUI, and stops routing protocol 83 to the parking receiver.
        FriendManager.GetInstance().applyFriendStatusChange -= updateFriendUI;
        FriendManager.GetInstance().friendStatusChange -= updateFriendUI;
        ModuleReceiveManager.Instance.UnregisterMainProtocol(83);
        GrabParkingAction.Instance.onReceiveParkNum -= receiveParkNum;
        _receiverGrabParking = null;
        GuildModel.Instance.OnNewMsgResponse -= OnNewMsgResponse;
    }
    
    #region 好友
    /// <summary>
    /// Looks up the count label on each call. The red dot shows while any friend application is
    /// pending.
    /// </summary>
    void updateFriendUI()
    {
        UILabel FriendNumLabel = transform.Find(strFriendContent + "/LabelInfo/FriendNum").GetComponent<UILabel>();
        int friendCount = FriendManager.GetInstance().getFriendList().Count;
        FriendNumLabel.text = friendCount.ToString();
        _objSpriteFriendPoint.SetActive(FriendManager.GetInstance().hasApplyAddFriend());
    }
    #endregion

    #region 车队
    /// <summary>
    /// Has three outcomes. With new-feature gating on and the guild still locked, the no-team label
    /// shows the required level. Otherwise a positive guild id shows the info block, and anything
    /// else shows the no-team text.
    /// </summary>
    void updateGuildUI()
    {
        GuildVO guildInfo = Singleton<GlobalData>.Instance.PlayerInfo.guildData;
        UILabel label = _objLabelNoHaveGuildInfo.GetComponent<UILabel>();
        if (GlobalConfig.IsOpenNewFeature && !TipManager.IsSystemOpen(SystemLimitType.Guild))
        {
            _objLabelNoHaveGuildInfo.SetActive(true);
            _objLaberHaveGuildInfo.SetActive(false);
            string strTipLvLimit = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"),
                        UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Guild));
            label.text = strTipLvLimit;
        }
        else
        {
            if (guildInfo.guild_id > 0)
            {
                _objLaberHaveGuildInfo.SetActive(true);
                _objLabelNoHaveGuildInfo.SetActive(false);
            }
            else
            {   
                _objLabelNoHaveGuildInfo.SetActive(true);
                _objLaberHaveGuildInfo.SetActive(false); 
                label.text = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_SocialityScene_RootTween_Content_SpriteCarTeam_LabelHaveNoTeam_labalNoTeam"); 
            }
        }
        // Score and member count are written in every case, even while the info block is hidden.
        UILabel labelTeamScore = _objLaberHaveGuildInfo.transform.Find("TeamScore").GetComponent<UILabel>();
        labelTeamScore.text = guildInfo.guild_integral.ToString();
        UILabel labelTeamNum = _objLaberHaveGuildInfo.transform.Find("TeamNum").GetComponent<UILabel>();
        labelTeamNum.text = guildInfo.guild_member_count.ToString(); 
    }
    #endregion
    #region 好友广场
    void updateFriendPlazaUI()
    {
        _objPointPlaza.SetActive(_showPlazaRedPoint);
    }

    /// <summary>
    /// Static, so it can be set while no instance exists. It persists between openings of this
    /// screen and is applied every frame by LateUpdate.
    /// </summary>
    static bool _showPlazaRedPoint;
    public static void SetPlazaRedPoint(bool visable)
    {
        _showPlazaRedPoint = visable;
    }
    #endregion
    #region 抢车位
    GrabParkingReceiver _receiverGrabParking;
    /// <summary>
    /// Shows the new-message mark, subscribes exactly once, and asks the server for parking counts;
    /// receiveParkNum fills the labels.
    /// </summary>
    void updateGrabParkingUI()
    {
        _rootStopNewMsg.SetActive(GrabParkingDataManager.Instance.NewMsg);
        GrabParkingAction.Instance.onReceiveParkNum -= receiveParkNum;
        GrabParkingAction.Instance.onReceiveParkNum += receiveParkNum;
        GrabParkingSender.RequestParkNum();
    }

    /// <summary>
    /// Unsubscribes itself, so each request updates the labels once.
    /// </summary>
    void receiveParkNum(int carportParked, int carParked)
    {
        GrabParkingAction.Instance.onReceiveParkNum -= receiveParkNum;
        _labelCarportPark.text = carportParked.ToString();
        _labelCarPark.text = carParked.ToString();
    }

    void gotoStopScene()
    {
        SceneManager.Instance.AutoPush(SceneId.GrabParking);
    }
    #endregion

    /// <summary>
    /// Shows a simple loading indicator, then requests entry to a house, passing the player's own
    /// id for both arguments.
    /// </summary>
    public void OnSpriteHouseClick()
    {
        Loading.ShowSimple(-1f, true, null);
        int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
        int person = playerId;
        HouseViewModel.Instance.RequestEnterHouse(person, playerId);
    }

    void OnResponseEnterHouseOK(int rtCode, int houseId)
    {
        if (rtCode != 0)
        {
            Loading.DismissImmediate(LoadingKey.Global);
            UtilsEx.LogError("enter house fail");
            Toast.MakeKeyText("enter house fail");
            return;
        }
    }
    public void OnSpriteFriendsClick()
    {
        SceneFriend.createFriendWindow();
    }
    public void OnSpriteGrabParkClick()
    {
        gotoStopScene();
    }
    public void OnSpriteCarTeamClick()
    {
        SceneManager.Instance.PushScene(SceneId.Guild);
    }
    public void OnSpriteMasterAndApprenticeClick()
    {
        Toast.MakeKeyText("Common_NoOpenSystem");
    }
    public void OnSpriteMarryClick()
    {
        SceneLovers.EnterLoversScene();
    }
    /// <summary>
    /// The red dot is cleared only when ShowSocial returns true.
    /// </summary>
    public void OnSpriteFriendPlazaClick()
    {
        if (Singleton<HeroPluginBridge>.Instance.ShowSocial())
        {
            SetPlazaRedPoint(false);
        }
    }
    public void OnSpriteNotOpenClick()
    {
        Toast.MakeKeyText("Common_NoOpenSystem");
    }

    private void OnNewMsgResponse(int state)
    {
        D.Log("state:" + state);
        // Any positive state shows the apply dot; zero or a negative value hides it.
        _objPointApply.SetActive(state > 0);
    }

    /// <summary>
    /// Polls every frame because the static plaza flag can change without raising an event.
    /// </summary>
    void LateUpdate()
    {
        updateFriendPlazaUI();
    }
    /// <summary>   
    /// 时间戳转为C#格式时间   
    /// </summary>   
    public static DateTime ConvertIntDateTime(double UnixTime)
    {
        // The 1970-01-01 epoch is first shifted into local time through the TimeZone API, and then
        // UnixTime seconds are added, so the result is a local time. For example, 86400 gives the
        // local equivalent of 1970-01-02 00:00 UTC.
        DateTime time = DateTime.MinValue;
        time = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddSeconds(UnixTime);
        return time;
    }
}
