/*
 * Drives the persistent top bar, which shows the player's gold, diamonds, cash coupons and
 * stamina, a title, a back button and a table of menu buttons. The single instance is created
 * asynchronously by InitCurrent and kept across scene loads. Current therefore returns null until
 * that load finishes, and again after OnRelease or once the application quits. Menu callbacks
 * first consult a lock message that can block them, then open recharge windows or push scenes
 * through SceneManager. The back button is also registered as a step of several tutorial tips.
 */
using System;
using System.Collections;
using Glow11;
using UnityEngine;
using System.Collections.Generic;

public class UITopWidget : UIBase
{
    public GameObject _objGoBack;

    public UIAnchorCamera _RightTopAnchor;

    public UIAnchorCamera _LeftTopAnchor;

    public UIPanel oilClipPanel;

    public TweenPosition _twOilPos;

    public UILabel _lblOilTime;

    public UILabel _lblOil;

    public UILabel _lblGold;

    public UILabel _lblDiamond;

    public UILabel _lblCashCoupon;

    public GameObject _gobjTopMenu;

    public UITable _tableMenuTop;

    public UILabel _lblTitle;

    public UIButton _btnDiamond;

    public UIButton _btnGold;

    public UIButton _btnCashCoupon;

    public GameObject _netStatusGameObject;

    
    private bool bTweenOil = true;
    public const int c_OilTweenRepeatTime = 10;
    public const string c_OilFormat = "{0}/{1}";
    public const string c_OidTimeFormat = "{0:D2}:{1:D2}:{2:D2}";
    public const int StaminaRestoreValue = 1;
    public const int AddOilMin = 5;

    private Tip tipPve;
    private Tip tipGoldGamble;
    private Tip tipDiamondGamble;
    private Tip tipPVEChapter;

    /// <summary>
    /// The one live instance; set in the InitCurrent load callback and cleared by OnRelease before
    /// the root is destroyed.
    /// </summary>
    private static UITopWidget _Current;
    /// <summary>
    /// Once set on quit, Current returns null, so calls made during shutdown get null rather than
    /// the widget.
    /// </summary>
    private static bool _isApplicationQuit = false;

    //碎片
    public GameObject FragmentShopFragment;
    public TextureTemplateViewCtrl FragmentIcon;
    public UILabel FragmentNo;
    /// <summary>
    /// Template id remembered by UpdateFragment so UpdateFragmentCount can re-read the backpack
    /// count; it is 0 until UpdateFragment runs.
    /// </summary>
    private int FragmentShopType;

    /// <summary>
    /// 初始化，创建Prefab
    /// </summary>
    /// <param name="finished"></param>
    public static void InitCurrent(Action finished = null)
    {
        // Only this null check prevents a second load. A call made while the first load is still
        // pending starts another one, and when the widget already exists finished is never
        // invoked.
        if(_Current == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(
                "Assets/RawResources/ResUIPrefabs/Common/UIRootTopWidget",
                (GameObject obj, object userdata) =>
                {
                    GameObject go = Instantiate(obj);
                    _Current = go.GetComponentInChildren<UITopWidget>();
                    // The new instance starts hidden, and its whole hierarchy survives scene
                    // changes through DontDestroyOnLoad.
                    _Current.Visable = false;
                    DontDestroyOnLoad(go);
                    if (finished != null)
                    {
                        finished();
                    }
                });
        }
    }

    /// <summary>
    /// 返回当前对象
    /// </summary>
    public static UITopWidget Current
    {
        get
        {
            if(_isApplicationQuit) return null;
            
            if(_Current == null)
            {
                D.LogWarning("Plaese Call UITopWidget.InitCurrent() First!");
            }
            return _Current;
        }
    }

    /// <summary>
    /// 可见
    /// </summary>
    public override bool Visable
    {
        get
        {
            return NGUITools.GetActive(gameObject);
        }
        set
        {
            bool visable = value;
            // Showing is refused outside UI scenes: true becomes false whenever SceneManager says
            // the current scene is not a UI scene, while hiding always goes through.
            if(!Singleton<SceneManager>.Instance.IsInUIScene)
                visable = false;
            NGUITools.SetActive(gameObject, visable);
        }
    }

    /// <summary>
    /// 菜单栏在场景中的锚点
    /// </summary>
    public Transform MenuAnchor
    {
        get { return _gobjTopMenu.transform; }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void OnInit()
    {
        RegisterTips();
        // Menu children are ordered by name, descending. AppendMenu prefixes names with their
        // insertion index, so with children 0Task and 1Mail the table lists 1Mail first.
        _tableMenuTop.onCustomSort = new Comparison<Transform>(SortMenu);
        _tableMenuTop.Reposition();
        // The diamond sprite on the coupon button is shown only when recharging is enabled.
        _btnCashCoupon.transform.Find("SpriteDiamond").gameObject.SetActive(GlobalConfig.IsOpenRecharge);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each enable schedules an end-of-frame panel redraw through ReDraw.
        ReDraw();
    }

    private void OnApplicationQuit()
    {
        _isApplicationQuit = true;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public override void OnRelease()
    {
        // A second release, or one after _Current was already cleared, returns early. Otherwise
        // the whole UIRoot above the current instance is destroyed, not just this component.
        if (_Current == null) return;

        base.OnRelease();
        UIRoot root = NGUITools.FindInParents<UIRoot>(_Current.gameObject);
        _Current = null;
        Destroy(root.gameObject);
    }

    public void RegisterTips()
    {
        tipPve = Singleton<TipManager>.Instance.GetTip(FocusId.PVEFocus);

        // The back button is step 4 of the PVE tip. Finishing that step pushes the daily sign
        // scene and marks its popup as shown, and when that scene exits the tip continues at step
        // 5, which has no target object.
        tipPve.Register(_objGoBack, 4);
        tipPve.SetStepFinishCallBack(4 ,()=>{
            var scene = Singleton<SceneManager>.Instance.GetScene<SceneNewSign>(SceneId.NewSign.ToString());
            scene.OnExitEvent= ()=>{
                tipPve.Display(5);
            };
            Singleton<SceneManager>.Instance.PushScene(SceneId.NewSign);
            DailySignBuff.Instance.IsPoped = true;
        });
        tipPve.Register(null, 5);

        tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
        tipDiamondGamble.Register(null, 1);
        tipDiamondGamble.SetStepStartCallBack(1, () =>
            {
            });


        tipDiamondGamble.Register(null, 17);
        TipData gambletipData = tipDiamondGamble[17];
        // Clicking the dialog of diamond gamble step 17 advances it with a different last argument
        // depending on whether the Main scene is current.
        gambletipData.OnDialogClickCalls = () =>
            {
                if (Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.Main)
                {
                    tipDiamondGamble.Click(17, true, 3);
                }
                else
                {
                    tipDiamondGamble.Click(17, true, 1);
                }
            };

        // Steps 18, 19 and 22 all point at the back button; OnSpriteGoBlackClick clicks step 22.
        tipDiamondGamble.Register(_objGoBack, 18);
        tipDiamondGamble.Register(_objGoBack, 19);

        tipDiamondGamble.Register(_objGoBack, 22);
        tipPVEChapter = Singleton<TipManager>.Instance.GetTip(FocusId.PVEChapterFocus);
    }

    /// <summary>
    /// 返回按钮是否可用
    /// </summary>
    public bool GoBackVisable
    {
        get { return GameObjectTools.GetActive(_objGoBack); }
        set { _objGoBack.SetActive(value); }
    }

    /// <summary>
    /// 菜单栏是否可用
    /// </summary>
    public bool MenuVisable
    {
        get { return GameObjectTools.GetActive(_gobjTopMenu.gameObject); }
        set { _gobjTopMenu.gameObject.SetActive(value); }
    }

    /// <summary>
    /// 设置标题
    /// </summary>
    public string Title
    {
        get
        {
            // The getter returns an empty string when no title label is assigned.
            if (_lblTitle == null) return "";
            return _lblTitle.text;
        }
        set { _lblTitle.text = value; }
    }

    /// <summary>
    /// 重新设置锚点
    /// </summary>
    public void ReflashAnchor()
    {
        _RightTopAnchor.Reflash();
        _LeftTopAnchor.Reflash();
    }

    /// <summary>
    /// 更新顶部数据展示信息
    /// </summary>
    public void UpdateValue()
    {
        // Reads the shared player data and writes it straight to the labels; stamina uses
        // c_OilFormat, so 35 stamina with a limit of 100 shows as 35/100.
        PlayerData data = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        _lblGold.text = data.Gold.ToString();
        _lblDiamond.text = data.Diamond.ToString();
        _lblCashCoupon.text = data.CashCoupon.ToString();

        _lblOil.text = string.Format(c_OilFormat, data.Stamina, data.StaminaLimit);
    }

    /// <summary>
    /// 显示返回事件
    /// </summary>
    /// <param name="id"></param>
    /// <param name="callback"></param>
    /// <param name="autoPush"></param>
    /// <returns></returns>
    public SceneGame SetGoBackDelegate(string id, Action callback, bool autoPush = true)
    {
        // Same as the overload below with no target object.
        return SetGoBackDelegate(id, null, callback, autoPush);
    }

    public SceneGame SetGoBackDelegate(string id, GameObject target, Action callback, bool autoPush = true)
    {
        // Returns null and pushes nothing when SceneManager has no scene of that id.
        SceneGame uiScene = Singleton<SceneManager>.Instance.GetScene<SceneGame>(id);
        if (uiScene == null) return null;
        uiScene.TargetObject = target;

        // Removing before adding keeps the callback subscribed once even when the same delegate is
        // set up repeatedly for this scene.
        uiScene.OnExitEvent -= callback;
        uiScene.OnExitEvent += callback;

        // autoPush picks SceneManager.AutoPush; otherwise the scene is pushed with PushScene.
        if (autoPush)
        {
            Singleton<SceneManager>.Instance.AutoPush(uiScene);
        }
        else
        {
            Singleton<SceneManager>.Instance.PushScene(uiScene);
        }

        return uiScene;
    }

    protected override void OnShowTweenFinish()
    {
        // The net status indicator is reset before the base class finishes the show tween.
        ResetTheNetStatus();
        base.OnShowTweenFinish();
    }


    //处理页面上的UI元素排列问题，延后一帧处理
    private IEnumerator ReflashUIEnu()
    {
        // Waiting for the end of the frame lets this frame's layout changes land before the panel
        // redraws.
        yield return new WaitForEndOfFrame();
        UIPanel p = GetComponent<UIPanel>();
        p.ReDraw();
    }

    public void ReDraw()
    {
        if (Visable)
        {
            // Stopping by name cancels a redraw still waiting from an earlier call, so one redraw
            // runs per frame; StopCoroutine with a string only stops coroutines that were started
            // by name, as here. Nothing is scheduled while hidden.
            StopCoroutine("ReflashUIEnu");
            StartCoroutine("ReflashUIEnu");
        }
    }

    /// <summary>
    /// 增加菜单
    /// </summary>
    /// <param name="obj">增加的菜单物体</param>
    public void AppendMenu(GameObject obj)
    {
        if (obj == null) return;
        // The current child count becomes a name prefix, so a menu named Shop added to a table
        // with two children becomes 2Shop; SortMenu orders by these names once repositionNow makes
        // the table lay out again.
        obj.name = _tableMenuTop.transform.childCount.ToString() + obj.name;
        obj.transform.SetParent(_tableMenuTop.transform, false);
        _tableMenuTop.repositionNow = true;
    }

    int SortMenu(Transform lhs, Transform rhs)
    {
        return rhs.name.CompareTo(lhs.name);
    }

    /// <summary>
    /// A non-empty message locks the menu buttons: CheckLock shows it as a toast and the button
    /// does nothing. Release sets null, which CheckLock treats the same as empty.
    /// </summary>
    private string lockMessage = string.Empty;

    /// <summary>
    /// 锁定菜单按钮
    /// </summary>
    public void LockMenuUIEvent(string msg)
    {
        lockMessage = msg;
    }

    /// <summary>
    /// 解锁菜单按钮
    /// </summary>
    public void ReleaseMenuUIEvent()
    {
        lockMessage = null;
    }

    private bool CheckLock()
    {
        if (!string.IsNullOrEmpty(lockMessage))
        {
            Toast.MakeText(lockMessage, 2.0f, ToastMark.correct);
            return true;
        }
        return false;
    }

    #region 菜单栏按钮回调函数

    /// <summary>
    /// 返回按钮
    /// </summary>
    public void OnSpriteGoBlackClick()
    {
        // In the Cupid scene with a live control instance, exit is handed to SecondExit and no
        // scene is popped and no tip step is clicked. Otherwise the scene is popped, then PVE step
        // 4 and diamond gamble step 22 are clicked.
        SceneId id = Singleton<SceneManager>.Instance.CurrentScene.Id;

        if (id == SceneId.TheLoveOfCupid && TheLoveOfCupidControl.Instance)
        {
            TheLoveOfCupidControl.Instance.SecondExit();
            return;
        }
        Singleton<SceneManager>.Instance.PopScene();
        tipPve.Click(4);

        tipDiamondGamble.Click(22, false);
    }

    /// <summary>
    /// 金币按钮回调函数
    /// </summary>
    public void OnButtonGoldClick()
    {
        if (CheckLock()) return;
        // The lock check comes first, so a locked menu toasts its message even when the lucky cat
        // feature is off; with the feature off and no lock, the click is silently ignored.
        if (!GlobalConfig.IsOpenLuckyCat) return;
        // While the MemberShip-1 scene is current, recharge buttons only show a notice.
        if (Singleton<SceneManager>.Instance.CurrentScene.GId == "MemberShip-1")
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("当前操作不可用，请先退出会员购买"), 2.0f, ToastMark.correct);
            return;
        }
        ShowMaskCollider();
        SceneRecharge.CreateRechargeWindow(RechargeType.LuckyCat);
    }

    private void ShowMaskCollider()
    {
        // The mask is shown only when the current scene's parent is Main and the main scene UI
        // exists.
        if (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.Main && UIMainScene.instance != null)
            UIMainScene.instance.ShowColliderMask();
    }

    /// <summary>
    /// 钻石按钮回调函数
    /// </summary>
    public void OnButtonDiamondClick()
    {
        if (CheckLock()) return;

        if (Singleton<SceneManager>.Instance.CurrentScene.GId == "MemberShip-1")
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("当前操作不可用，请先退出会员购买"), 2.0f, ToastMark.correct);
            return;
        }

        ShowMaskCollider();
        SceneRecharge.CreateRechargeWindow();
        // The diamond and coupon buttons open the same default recharge window and report the same
        // event, with id, level and VIP combined as flags.
        RechargeDataAmbush.SendData(AmbushEvent.EnterPayScence, RechargeDataAmbush.DataType.ID |
            RechargeDataAmbush.DataType.LEVEL | RechargeDataAmbush.DataType.VIP);
    }

    /// <summary>
    /// 点券按钮回调函数
    /// </summary>
    public void OnButtonCashCoupon()
    {
        if (CheckLock()) return;

        if (Singleton<SceneManager>.Instance.CurrentScene.GId == "MemberShip-1")
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("当前操作不可用，请先退出会员购买"), 2.0f, ToastMark.correct);
            return;
        }

        ShowMaskCollider();
        SceneRecharge.CreateRechargeWindow();

        RechargeDataAmbush.SendData(AmbushEvent.EnterPayScence, RechargeDataAmbush.DataType.ID |
            RechargeDataAmbush.DataType.LEVEL | RechargeDataAmbush.DataType.VIP);
    }

    /// <summary>
    /// Task, mail and ranking buttons only check the lock before AutoPush; the settings button also
    /// shows the mask.
    /// </summary>
    public void OnButtonTaskClick()
    {
        if (CheckLock()) return;
        Singleton<SceneManager>.Instance.AutoPush(SceneId.Task);
    }

    public void OnButtonEmailClick()
    {
        if (CheckLock()) return;
        Singleton<SceneManager>.Instance.AutoPush(SceneId.Mail);
    }

    /// <summary>
    /// 排行榜按钮
    /// </summary>
    public void OnButtonRankingsClick()
    {
        if (CheckLock()) return;
        Singleton<SceneManager>.Instance.AutoPush(SceneId.Rank);
    }

    /// <summary>
    /// 设置按钮
    /// </summary>
    public void OnButtonSettingsClick()
    {
        if (CheckLock()) return;
        ShowMaskCollider();
        Singleton<SceneManager>.Instance.AutoPush(SceneId.Setting);
    }

    #endregion

    //重置网络状态为正常状态
    public void ResetTheNetStatus()
    {
        // With no indicator assigned nothing happens; otherwise the indicator is reset to its
        // no-info mode and the menu table is marked for repositioning.
        if(_netStatusGameObject!=null)
        {
            _netStatusGameObject.GetComponent<NetStatus>().ResetShowInfo();
            _netStatusGameObject.GetComponent<NetStatus>().Init(Infomode.WithoutInfo);
            _tableMenuTop.repositionNow = true;
        }
    }
    public void ShowFragment(bool state){
        FragmentShopFragment.SetActive(state);
    }
    public void UpdateFragment(int type,int count){
        FragmentShopType = type;
        FragmentIcon.SetTextureById(type);
        FragmentNo.text = count.ToString();
    }
    public void UpdateFragmentCount(){
        // Uses the type from the last UpdateFragment call to refresh the displayed count.
        FragmentNo.text = BackPackModel.Instance.GetItemCountById(FragmentShopType).ToString();
    }

}
