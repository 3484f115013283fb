/*
 * Runs the bottom button bar of the main UI as one shared instance. InitCurrent loads the prefab
 * asynchronously, instantiates it, keeps it across scene loads and stores the component in a
 * static field that Current returns. OnInit registers guide tips on the buttons, hides features
 * that config turns off and subscribes to level-up events. OnRelease undoes the subscription,
 * clears the static field and destroys the whole UIRoot. Most click handlers first check that
 * their toggle is selected, then open a scene. The same instance also holds the red-point flags, a
 * whitelist that filters chat messages and a deferred panel redraw.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using CarLogic;
using CarRaceGlobal;
using DG.Tweening;

/// <summary>
/// 主场景的底部控制按钮
/// </summary>
public class UIBottomWidget : UIBase
{
    public UIRoot rootBottomWidget;
    /// <summary>
    /// ReflashAnchor refreshes both anchors together.
    /// </summary>
    public UIAnchorCamera _anchorChatRoot;
    public UIAnchorCamera _anchorMenuRoot;

    public UIToggle _toggleShop;
    public UIToggle _toggleSociality;
    public UIToggle _toggleGuild;
    public UIToggle _toggleChampion;
    public UIToggle _toggleSingle;
    public UIToggle _toggleGarage;
    public UIToggle _togglePet;
    public UIToggle _toggleAchievement; 
    public UIToggle _toggleBack;
    public UIToggle _toggleTask;
    public UIToggle _toggleRank;
    public UIButton _toggleMulti;

    public UIGrid _gridMenu;

    //用来抓取的对象，没有也要提供
    public GameObject spriteShow;
    /// <summary>
    /// OnInit hides this when the private-chat voice config flag is off.
    /// </summary>
    public GameObject ButtonVoice;

    //聊天提示UI
    public UIChatMini _uiChatMini;
    /// <summary>
    /// Whether this tween is enabled decides if the private-chat icon animates or stays still; see
    /// SetChatPrivateIconMode.
    /// </summary>
    public TweenAlpha _tweenChatPrivate; 
    public GameObject rootChatMini;
    public GameObject rootShortCutMini;
    /// <summary>
    /// Sociality and Guild each light up when either of two flags is set, and Mission follows one
    /// flag. Pet depends on a PlayerPrefs key, and CupidStart is hidden in OnInit.
    /// </summary>
    public GameObject GobjRedPointSociality;
    public GameObject GobjRedPointGuild;
    public GameObject GobjRedPointMission;
    public GameObject GobjRedPointPet;
    public GameObject GobjRedPointPetCupidStart;

    //定义主界面按钮相关的提示

    Tip tipPve;
    /// <summary>
    /// RegisterTips fills these in, and OnToggleTaskClick and OnToggleMultiClick read their steps,
    /// so OnInit must have run before any click.
    /// </summary>
    Tip tipGoldGamble;
    Tip tipDiamondCar;
    Tip tipPVEChapter;
    Tip tipGarage;
    Tip tipPvp;
    Tip tipPet;
    Tip tipDress;

    /// <summary>
    /// Each red-point source keeps its own flag, so clearing one source does not hide a shared red
    /// point while the other source is still set.
    /// </summary>
    bool _existFriendApply = false;
    bool _existGrabParkingDyInfo = false;
    bool _existGuildApply = false;
    bool _existGuildMileage = false;
    bool _existMission = false;

    //初始化底部单例
    static UIBottomWidget _Current = null;

    /// <summary>
    /// Counts clicks on the multiplayer entry that were ignored while loading. It goes back to 0
    /// after any click that is let through.
    /// </summary>
    int entryErroCount = 0;

    /// <summary>
    /// When this list is empty every channel is shown. Once it has entries it works as a whitelist.
    /// </summary>
    public List<ChatChannelType> _lockMsgType = new List<ChatChannelType>(); //锁定的消息类型
    /// <summary>
    /// Does nothing when an instance already exists, and in that case finished is not called.
    /// </summary>
    public static void InitCurrent(System.Action finished = null)
    {
        //第一次创建了这个UI实例，就要为静态方式提供实例引用
        if (_Current == null)
        {
            //这里真的加载AssetBundle
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/Common/UIRootBottomWidget",
            (GameObject obj, object userdata) =>
              {
                  // The loaded prefab is copied, and the component is searched for in the children
                  // because the prefab root is the UIRoot host.
                  GameObject uiObj = GameObject.Instantiate(obj) as GameObject;

                  _Current = uiObj.GetComponentInChildren<UIBottomWidget>();

                  // Starts hidden. The Visable setter would force it hidden anyway when the game
                  // is outside the UI scene.
                  _Current.Visable = false;

                  //只设置host的不卸载，因为上层会调用instantiate， 这个Instantiate出来的会自动释放， 主要防止bundle依赖不会解除
                  DontDestroyOnLoad(uiObj);

                  //回调，在回调里开始主场景，因为主场景还有一些lazy存盘需要主界面的UIRoot
                  if (finished != null)
                  {
                      // Runs only after the instance is assigned, so code called from finished can
                      // already use Current.
                      finished();
                  }

              }, null);
        }
    }

    public static UIBottomWidget Current
    {
        get
        {
            // After the application quits this returns null without a warning, so callers during
            // shutdown must handle null.
            if (_isApplicationQuit) return null;

            if (_Current == null)
            {
                D.LogWarning("Plaese Call UIBottomWidget.InitCurrent() First!");
            }

            return _Current;
        }
        // Only a null assignment does anything: it releases the instance through OnRelease. Any
        // non-null value is ignored.
        set
        {
            if (value == null)
            {
                // This goes through the Current getter, so after quit it sees null and nothing is
                // released.
                if (Current != null) Current.OnRelease();
            }
        }
    }

    public override bool Visable
    {
        get
        {
            // Visibility is simply whether the GameObject is active.
            return NGUITools.GetActive(this.gameObject);
        }
        set
        {
            bool toVisable = value;

            //如果不再场景中，强制为隐藏
            if (!Singleton<SceneManager>.Instance.IsInUIScene) toVisable = false;

            // A requested true is turned into false whenever SceneManager reports that the game is
            // not in the UI scene.
            NGUITools.SetActive(this.gameObject, toVisable);
        }
    }

    //初始化
    public override void OnInit()
    {
        // The tip setup reads the server name and player id, so player data must be loaded before
        // init.
        RegisterTips(); //注册ui提示

        GobjRedPointPetCupidStart.SetActive(false); //丘比特红点隐藏

        //宠物功能是否打开
        bool open = TipManager.IsSystemOpen(SystemLimitType.Pet) && GlobalConfig.IsOpenPet;
        // The pet button shows only when the system is open and the config flag is set.
        _togglePet.gameObject.SetActive(open);
        //主界面容器
        _gridMenu.hideInactive = true;
        // Since hideInactive is set, hidden buttons such as pet take no slot in the grid, and
        // repositionNow makes the grid lay itself out again.
        _gridMenu.repositionNow = true;

        //单聊的语音提示（特性开关）
        if (!GlobalConfig.IsOpenChatVoiceSwitchMain)
        {
            ButtonVoice.SetActive(false);
        }
        if (_toggleAchievement != null)
        {
            _toggleAchievement.gameObject.SetActive(GlobalConfig.IsOpenAchievement);
        }

        // OnRelease removes this handler, so no level-up events reach a released widget.
        PersonInfoAction.Instance.OnLevelUpReceive += LevelUpRecive;
    }

    protected override void OnRegister()
    {
        base.OnRegister();

    }
    protected override void OnEnable()
    {
        base.OnEnable();
        // Every enable schedules a redraw at the end of the frame.
        ReDraw();
    }

    public void LevelUpRecive(int newLevel)
    {
        // The newLevel argument is not used; the level is read from PlayerInfo. For example, with
        // LevelToOpenRank 10, level 9 hides the rank button and level 10 shows it, if the rank
        // list is on.
        bool levelVisable = GlobalConfig.IsOpenRankList && (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level >= GlobalConfig.LevelToOpenRank);
        _toggleRank.gameObject.SetActive(levelVisable);
    }

    void OnApplicationQuit()
    {
        // The flag is static, so Current returns null for the rest of the process.
        _isApplicationQuit = true;
    }
    //销毁
    public override void OnRelease()
    {
        //真的只有这里才释放资源
        if (_Current == null) return;

        // Because of the null guard above, a second call returns early, so base release and the
        // unsubscribe run once per instance.
        base.OnRelease();

        PersonInfoAction.Instance.OnLevelUpReceive -= LevelUpRecive;

        // The root is found from _Current, and destroying the UIRoot removes the whole hierarchy,
        // this component included.
        UIRoot root = NGUITools.FindInParents<UIRoot>(_Current.gameObject);

        // Cleared before Destroy so Current reports null and InitCurrent will load a fresh
        // instance.
        _Current = null;

        Destroy(root.gameObject);
    }

    //设置小红点提示
    public enum BottomWidgetPoint
    {
        /// <summary>
        /// Each value maps to one of the _exist flags in SetPointUIVisable.
        /// </summary>
        FriendApply,                    //社交的好友申请
        GrabParkingDyInfo,              //社交的停车场入侵信息
        GuildApply,                     //帮派入帮申请
        GuildMileage,                   //帮派可领取里程奖励
        Mission                         //可领取的任务
    }

    /// <summary>
    /// 设置指定的功能红点提示
    /// </summary>
    /// <param name="isShow"></param>
    public void SetPointUIVisable(BottomWidgetPoint btnWgPoint, bool isShow)
    {

        // Only one flag changes per call, then all three red points are worked out again. Example:
        // FriendApply true and GrabParkingDyInfo true, then FriendApply set to false, keeps the
        // sociality red point on.
        switch (btnWgPoint)
        {
            case BottomWidgetPoint.FriendApply:
                _existFriendApply = isShow;
                break;
            case BottomWidgetPoint.GrabParkingDyInfo:
                _existGrabParkingDyInfo = isShow;
                break;
            case BottomWidgetPoint.GuildApply:
                _existGuildApply = isShow;
                break;
            case BottomWidgetPoint.GuildMileage:
                _existGuildMileage = isShow;
                break;
            case BottomWidgetPoint.Mission:
                _existMission = isShow;
                break;
        }

        //设置社交
        GobjRedPointSociality.SetActive(_existFriendApply || _existGrabParkingDyInfo);
        //设置帮派
        GobjRedPointGuild.SetActive(_existGuildApply || _existGuildMileage);
        //设置任务
        GobjRedPointMission.SetActive(_existMission);
    }

    protected override void OnShowTweenFinish()
    {
        base.OnShowTweenFinish();
    }
    IEnumerator ReflashUIEnu()
    {
        // Waiting for the end of the frame lets the panel redraw include changes made during this
        // frame.
        yield return new WaitForEndOfFrame();

        UIPanel p = this.GetComponent<UIPanel>();
        p.ReDraw();
    }
    public void ReDraw()
    {
        // Nothing is scheduled while hidden; OnEnable calls this again when the widget shows.
        if (Visable)
        {
            // Stopping by name before starting means several calls in one frame end up as a single
            // pending redraw.
            StopCoroutine("ReflashUIEnu");
            StartCoroutine("ReflashUIEnu");
        }
    }
    public void resetMultLang()
    {
    }
    /// <summary>
    /// 进行UI提示的注册
    /// </summary>
    public void RegisterTips()
    {
        // The key joins the server name, the player id and a suffix, so each player on each server
        // is tracked on their own. The pet red point shows until OnButtonPetClick writes this key.
        string keyName = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "PetRedPoint";
        bool hasKey = PlayerPrefs.HasKey(keyName);
        //显示宠物小红点
        GobjRedPointPet.SetActive(!hasKey);

        //pve系列
        tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);
        // One button can be registered to a tip several times with different numbers, like the
        // multiplayer button below, and to several tips, like the task button.
        tipPve.Register(_toggleTask.gameObject, 1);
        tipPve.Register(_toggleMulti.gameObject, 6);
        tipPve.Register(_toggleMulti.gameObject, 10);
        tipPve.Register(_toggleMulti.gameObject, 14);

        tipGoldGamble = Singleton<TipManager>.Instance.GetTip(FocusId.GoldGambleFocus);
        tipGoldGamble.Register(_toggleGarage.gameObject, 2);
        tipGoldGamble.Register(_toggleMulti.gameObject, 10);
        tipGoldGamble.Register(_toggleTask.gameObject, 7);

        tipDiamondCar = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
        tipDiamondCar.Register(_toggleTask.gameObject, 20);

        tipPVEChapter = Singleton<TipManager>.Instance.GetTip(FocusId.PVEChapterFocus);


        //pvp系列
        tipPvp = Singleton<TipManager>.Instance.GetTip(FocusId.PVPFocus);
        tipPvp.Register(_toggleTask.gameObject, 12);

        tipPet = Singleton<TipManager>.Instance.GetTip(FocusId.PetFocus);
        tipPet.Register(_togglePet.gameObject, 1);

        tipDress = Singleton<TipManager>.Instance.GetTip(FocusId.DressFocus);
        tipDress.Register(_toggleBack.gameObject, 2);
        tipDress.Register(_toggleTask.gameObject, 5);
    }

    /// <summary>
    /// 刷新锚点
    /// </summary>
    public void ReflashAnchor()
    {
        _anchorChatRoot.Reflash();
        _anchorMenuRoot.Reflash();
    }

    /// <summary>
    /// 取消所有场景的选中
    /// </summary>
    public void ResetToggle()
    {
        // The Unity object checks skip toggles that are not assigned.
        if (_toggleShop) _toggleShop.Set(false);
        if (_toggleSociality) _toggleSociality.Set(false);
        if (_toggleChampion) _toggleChampion.Set(false);
        if (_toggleSingle) _toggleSingle.Set(false);
        if (_toggleGarage) _toggleGarage.Set(false);
        if (_toggleBack) _toggleBack.Set(false);
        if (_toggleTask) _toggleTask.Set(false);
        if (_toggleRank) _toggleRank.Set(false);
    }

    /// <summary>
    /// 额外菜单聊天是否可见
    /// </summary>
    public bool ChatMiniExtraVisable
    {
        set
        {
            // Write-only; the value is passed straight to the chat mini.
            _uiChatMini.ShowExtraChat(value);
        }
    }

    /// <summary>
    /// 聊天菜单是否可见
    /// </summary>
    public bool ChatMiniVisable
    {
        get
        {
            return GameObjectTools.GetActive(rootChatMini.gameObject);
        }
        set
        {
            rootChatMini.gameObject.SetActive(value);
        }
    }

    public bool ShortCutVisable
    {
        get 
        { 
            return NGUITools.GetActive(rootShortCutMini); 
        }
        set 
        {
            NGUITools.SetActive(rootShortCutMini, value);
        }
    }

    /// <summary>
    /// 重置聊天列表的位置到初始位置
    /// </summary>
    public void ResetChatPosistion()
    {
        // Nothing happens when no chat mini is assigned, and the same holds for RefreshMsg, AddMsg
        // and ClearSpeakers.
        if (_uiChatMini) _uiChatMini.ResetChatPosition();
    }
    /// <summary>
    /// 刷新消息数量提示
    /// </summary>
    public void RefreshMsg()
    {
        if (_uiChatMini) _uiChatMini.RefreshMsg();
    }

    /// <summary>
    /// 添加消息，会触发播放动画，请调用这个
    /// </summary>
    /// <param name="msg"></param>
    public void AddMsg(ChatChannelType type, string msg)
    {
        // The message is dropped when its channel is not allowed by CanShowMsg.
        if (_uiChatMini&&CanShowMsg(type))
        {
            _uiChatMini.AddMsg(msg);
        }
    }

    /// <summary>
    /// 清空语音聊天，并隐藏界面
    /// </summary>
    public void ClearSpeakers()
    {
        if (_uiChatMini)
        {
            _uiChatMini.ClearMsgs();
        }
    }

    public bool CanShowMsg(ChatChannelType type )
    {
        // Example: with an empty list every channel passes; with only World locked, only World
        // messages pass.
        if (_lockMsgType.Count<=0)
        {
            return true;
        }
        return _lockMsgType.Contains(type);
    }
    public void LockMsgType(params ChatChannelType[] types )
    {
        if (types==null)
        {
            return;
        }
        if (types.Length<=0)
        {
            return;
        }
        // AddRange appends, so calls add up and duplicates are kept until UnLockMsgType.
        _lockMsgType.AddRange(types);
    }
    public void UnLockMsgType( params ChatChannelType[] types )
    {
        // The arguments are ignored; all locks are cleared.
        _lockMsgType.Clear();
    }
    /// <summary>
    /// 快速语音按钮是否可见
    /// </summary>
    public bool ChatMiniButtonQucikVisable
    {
        set
        {
            _uiChatMini.ShowButtonQuick(value);
        }
    }

    /// <summary>
    /// 打开单聊
    /// </summary>
    public void OnChatPrivate()
    {
        ChatPrivateMain.GetInstance().showPrivateChatByIcon();
    }

    //设置单聊图标提示的显示方式
    public void SetChatPrivateIconMode(ChatPrivateIconMode mode)
    {
        // NewMsg turns the tween on so the icon animates. Visible turns it off, so the icon shows
        // without animating. UnVisible only hides the object.
        switch (mode)
        {
            case ChatPrivateIconMode.UnVisible:
                _tweenChatPrivate.gameObject.SetActive(false);
                break;
            case ChatPrivateIconMode.Visible:
                _tweenChatPrivate.enabled = false;
                _tweenChatPrivate.gameObject.SetActive(true);
                break;
            case ChatPrivateIconMode.NewMsg:
                _tweenChatPrivate.enabled = true;
                _tweenChatPrivate.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 车库按钮被点击
    /// </summary>
    public void OnToggleGarageClick()
    {
        // UIToggle.current is the toggle firing this callback. The callback also fires on
        // deselect, so it returns when the value is false.
        if (!UIToggle.current.value) return; //必须选中状态
        SceneId curSceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;

        // 设置要选中的车
        SceneGarage.carId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.currentCar.car_id;

        // From Main the garage is pushed on top. From any other scene it replaces the current one.
        // The shop, sociality, champion, single, multiplayer and pet handlers follow the same
        // pattern.
        if (curSceneId == SceneId.Main){
            Singleton<SceneManager>.Instance.PushScene(SceneId.Garage);
        }else{
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Garage);
        }
    }

    /// <summary>
    /// 商店按钮被点击
    /// </summary>
    public void OnToggleShopClick()
    {
        if (!UIToggle.current.value) return; //必须选中状态

        SceneId curSceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;
        if (curSceneId == SceneId.Main)
            Singleton<SceneManager>.Instance.PushScene(SceneId.Shop);
        else
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Shop);
    }

    /// <summary>
    /// 背包按钮被点击
    /// </summary>
    public void OnToggleBackClick()
    {
        if (!UIToggle.current.value) return; //必须选中状态
        
        Singleton<SceneManager>.Instance.PushScene(SceneId.BackPack);
        _toggleBack.Set(false);  //一定要设置为false，否则二次返回主界面toggle会处于false状态
    }
    
    /// <summary>
    /// 任务按钮被点击
    /// </summary>
    public void OnToggleTaskClick()
    {
        if (!UIToggle.current.value) return; //必须选中状态

        //设置默认显示的页签
        int defaultTab = 0;

        // When the PVE tip is at step 1, opening tasks sends an analytics event.
        if (tipPve.CurStep == 1)
        {
            DataAmbush.OnEvent(AmbushEvent.GetTrailReward);
        }

        // The default tab becomes 1 only when all four tips are finished; otherwise it stays 0.
        if (tipPve.IsAllStepDone() && tipGoldGamble.IsAllStepDone() && tipDiamondCar.IsAllStepDone() && tipPvp.IsAllStepDone())
        {
            //如果有所有的体验都已经完成，直接设置为成就页签
            defaultTab = 1;
        }

        //疑似特殊逻辑
        if (tipGoldGamble.CurStep == 8)
        {
            DataAmbush.OnEvent(AmbushEvent.ClickTaskAfterModification);
        }

        // AutoPush opens the Task scene on the tab chosen above.
        Singleton<SceneManager>.Instance.AutoPush(SceneId.Task, defaultTab);
        _toggleTask.Set(false);  //一定要设置为false，否则二次返回主界面toggle会处于false状态
    }


    /// <summary>
    /// 改成行头后功能整合到了任务总界面，处理直接跳到成就的逻辑相关修改
    /// </summary>
    public void OnToggleAchievementClick()
    {
        if (!UIToggle.current.value) return; //必须选中状态

        // Tab 2 of the Task scene is opened directly.
        int defaultTab = 2;

        Singleton<SceneManager>.Instance.AutoPush(SceneId.Task, defaultTab);
        _toggleAchievement.Set(false);  //一定要设置为false，否则二次返回主界面toggle会处于false状态
    }

    public void OnToggleRankClick()
    {
        if (!UIToggle.current.value) return; //必须选中状态

        Singleton<SceneManager>.Instance.AutoPush(SceneId.Rank, 0); //临时把这里改成排行榜
        _toggleRank.Set(false);  //一定要设置为false，否则二次返回主界面toggle会处于false状态
    }

    public void OnToggleGuild()
    {
        if (!UIToggle.current.value) return; //必须选中状态

        // The guild scene opens on page 1 if the player has a guild, otherwise on page 0.
        Singleton<SceneManager>.Instance.PushScene(SceneId.Guild, GuildDefine.HadGuild() ? 1 : 0);
        _toggleGuild.Set(false);
    }

    /// <summary>
    /// 社交按钮被点击
    /// </summary>
    public void OnToggleSocialityClick() { 
        if (!UIToggle.current.value) return; //必须选中状态

        SceneId curSceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;
        if (curSceneId == SceneId.Main)
            Singleton<SceneManager>.Instance.PushScene(SceneId.Sociality);
        else 
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Sociality);
    }

    /// <summary>
    /// 锦标赛按钮被点击
    /// </summary>
    public void OnToggleChampionClick()
    {
        if (!UIToggle.current.value) return; //必须选中状态
        SceneId curSceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;
        if (curSceneId == SceneId.Main)
        {
            Singleton<SceneManager>.Instance.PushScene(SceneId.ChampionRace);
        }
        else
        {
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.ChampionRace);
        }
    }

    /// <summary>
    /// 警匪追逐按钮被点击
    /// </summary>
    public void OnToggleSingleClick()
    {
        if (!UIToggle.current.value) return; //必须选中状态

        SceneId curSceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;
        if (curSceneId == SceneId.Main)
            Singleton<SceneManager>.Instance.PushScene(SceneId.Fight);
        else
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Fight);
    }

    /// <summary>
    /// 多人竞速
    /// </summary>
    public void OnToggleMultiClick()
    {
        // While the main scene is not shown, outside the editor, and with loading under 1, the
        // first three clicks are ignored and counted 1, 2, 3. The fourth sees a count of 3, fails
        // this test and gets through.
        if (!SceneMain.MainSceneShowed && !Application.isEditor && ResLoading.Progress < 1 && entryErroCount < 3)
        {
            entryErroCount++;
            D.LogWarning("主场景还没进入就想进入对战？忽略点击");
            return;
        }
        //TS-13397-做次保底，不管三七二十一，点3下对战入口必须进去
        if (entryErroCount >= 3)
        {
            D.LogWarning("点击三次对战则让其进入吧, 不拦截了");
        }
        // The reset blocks early clicks again on the next loading pass.
        entryErroCount = 0;

        // When the PVE tip is at step 6, the analytics event fires and the message is logged.
        if (tipPve.CurStep == 6)
        {
            //开启埋点（新）：点击开始游戏。
            DataAmbush.OnEvent(AmbushEvent.ClickInterfaceStartGame);
            D.LogError("埋点（新）：点击开始游戏");
        }
        SceneId curSceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;
        if (curSceneId == SceneId.Main)
            Singleton<SceneManager>.Instance.PushScene(SceneId.RaceMode);
        else
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.RaceMode);
    }

    /// <summary>
    /// 新手签到按钮被点击
    /// </summary>
    public void OnButtonNewSignClick()
    {
        // No toggle check here, since this is a plain button.
        Singleton<SceneManager>.Instance.AutoPush(SceneId.GrowUpSys, 0);
    }

    public void OnButtonPetClick()
    {
        //toggle可能状态是开，但界面已经关了，此时toggle却是扣的状况
        if (!UIToggle.current.value)
        {
            return;
        }
        SceneId curSceneId = Singleton<SceneManager>.Instance.CurrentScene.Id;
        if (curSceneId == SceneId.Main)
            Singleton<SceneManager>.Instance.PushScene(SceneId.Pet);
        else
            Singleton<SceneManager>.Instance.ReplaceScene(SceneId.Pet);

        // Deselecting lets the pet toggle fire again the next time the player comes back.
        _togglePet.Set(false);

        string keyName = NetManager.GateWay.ServerName + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId + "PetRedPoint";
        // Only the key's existence is checked in RegisterTips, so the stored 0 just marks the pet
        // red point as seen.
        PlayerPrefs.SetInt(keyName, 0);
        GobjRedPointPet.SetActive(false);
    }

    /// <summary>
    /// 背包按钮被点击
    /// </summary>
    public void OnButtonBackPackClick()
    {
        // Unlike the toggle handlers, this always pushes, with no selection or scene check.
        Singleton<SceneManager>.Instance.PushScene(SceneId.BackPack);
    }

    #region
    /// <summary>
    /// Static so it outlives the instance; the Current getter reads it.
    /// </summary>
    private static bool _isApplicationQuit = false;
    #endregion
}
