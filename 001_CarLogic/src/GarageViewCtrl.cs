/*
 * Runs a garage screen: it shows the cars in the view model, the 3D model of the chosen car, and
 * panels for upgrade, maintenance, chips and suit. OnEnable requests the car list, subscribes to
 * the view-model delegates and starts async loads of two top-level prefabs; OnFinishInitDataAndUI
 * is reached from each of those paths and builds the first display only once the list is non-empty
 * and both controllers exist. The panels are created lazily through LoadPrefab on first use, then
 * switched by OnShowFunctionView, with subId recording which one is open. Shared state sits in the
 * GarageViewModel singleton (ShowCar, IndexOfAllCarList) and the static SceneGarage fields that
 * carry the shown car and panel across visits. Server replies arrive as delegate callbacks that
 * refresh only the widgets they affect.
 */
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using System;

public class GarageViewCtrl : MonoBehaviour {
    /// <summary>
    /// Fetched from the TipManager singleton when the component instance is constructed, not in
    /// Start or OnEnable. It is the guide tip that OnEnable registers on the upgrade toggle and
    /// that OnChangeCurrentShowCar advances while its ActualStep is 1.
    /// </summary>
    private Tip tipGoldGamble = Singleton<TipManager>.Instance.GetTip(FocusId.GoldGambleFocus);
    public CarCompoundCtrl carCompoundCtrl;
    public UILabel _labelCarCount;
    public UILabel _labelCarIndex;

    public GameObject _btnNotDrive;
    public GameObject _btnDriving;
    public GameObject _btnNotOwn;

    public GameObject _carStateTimeOut;
    public GameObject _carStateNotOwn;

    public UIToggle _toggleOperateUpgrade;
    public UIToggle _toggleOperateMaintain;
    public UIToggle _toggleOperateChip;
    public UIToggle _toggleOperateRefit;
    public UIToggle _toggleOperateSuit;
    public UIToggle _toggleOperateNothing;

    public Transform tranCenter;
    public GameObject btnSpecialGoBack;
    public GameObject btnCarMaintain;
    public GameObject btnUpgradeMask;
    public GameObject btnChipMask;
    public GameObject btnCarGetPath;
    public GameObject btnCarSuit;
    public GameObject objOperateViewMask;
    public GameObject objColliderMaskUI;
    public GameObject objRightBottom;
    public GameObject btnCarLog;

    // 操作界面
    private CarChipsViewCtrl carChipsCtrl;
    private CarUpgradeViewCtrl carUpgradeCtrl;
    private CarMaintainViewCtrl carMaintainCtrl;
    private CarSourceBook carSourceBook;
    // 顶层界面
    private CarInfosViewCtrl carInfosCtrl;
    private CarPerformanceViewCtrl carPerformanceCtrl;
    private CarSuitViewCtrl carSuitCtrl;

    // 数据相关
    private GarageViewModel _garageViewModel;
    /// <summary>
    /// The car model currently on display. loadCar destroys it before loading the next one,
    /// OnDisable detaches and destroys it, and the suit panel is handed its BaseObjectInstance.
    /// </summary>
    private BaseGenerate car3DModel;

    /// <summary>
    /// Which operation panel is open. OnShowFunctionView uses it to decide whether a click opens a
    /// panel or closes it. UpdateCarOperateUI resets it to None when the shown car does not allow
    /// that panel. OnHideOperateView and OnReceiveBagUpdate branch on it.
    /// </summary>
    private GarageSubSceneType subId;

    /// <summary>
    /// Computed by UpdateCarOperateType and read only by UpdateCarOperateUI, so the two must be
    /// called in that order.
    /// </summary>
    private GarageViewCtrl.CarOperateType operateType;//操作界面的几个菜单
    private Tip tipPve;//为了记录玩家是不是可以玩PVE

    public Transform tranCarList;

    void Start()
    {

    }

    /// <summary>
    /// Shows the garage 3D background in place of the main one, sends the car-list request and runs
    /// Init. The first full display then waits for the list reply and both top-level prefabs.
    /// </summary>
    void OnEnable()
    {
        UI3DBgSubViewCtrl.Instance.Visable = true;
        UI3DBgMainViewCtrl.Instance.Visable = false;
        // Marks the source book as needing a refresh so it reflects any changes made since the
        // last visit.
        GarageViewModel.Instance.isNeedUpdateSourceBook = true;
        UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.GarageScene);
        // The car log button needs all three: the racing module is open, this is an SDK build, and
        // racing is not closed. OnShowCarLog makes the SDK and closed-status checks again when the
        // button is pressed.
        btnCarLog.SetActive(Singleton<HeroPluginBridge>.Instance.IsModuleOpen(HeroPluginModule.Racing) && EnvUtil.IsSdk() && !HeroHelperPlugin.Instance.IsCloseStatusracing());
        // Attaches the guide tip to the upgrade toggle with the step value 3.
        tipGoldGamble.Register(_toggleOperateUpgrade.gameObject, 3);
        // This loading indicator stays up until OnFinishInitDataAndUI dismisses the global loading
        // once the data and both prefabs are ready.
        Loading.ShowSimple(-1f);
        CarSend.RequestCarList();
        D.LogWarning("============== 进入车库时去掉请求背包数据，有问题再加回来，大家提醒我");
        Init();
        // Closes whatever panel subId still names from an earlier visit, by calling its
        // OnShowXxxView with isForceShow false, which toggles it shut. When subId is None it shows
        // the plain car view.
        OnHideOperateView();
    }

    /// <summary>
    /// Both prefab controllers are kept in fields across disable and enable, so on a later enable
    /// no load happens. The first display is then triggered only by the car-list reply through
    /// OnReceiveCarList.
    /// </summary>
    private void Init()
    {
        _garageViewModel = GarageViewModel.Instance;
        // The view model's own delegates are set up before this class attaches its handlers to
        // them.
        _garageViewModel.InitDelegate();
        InitDelegate();

        if (carPerformanceCtrl == null)
        {
            Transform tranAnchor = transform.Find("GarageMainView/CarDeviceAnchor");
            string path = "ResUIPrefabs/GarageScene/CarDevicePerformances";
            Action<Transform> action = (tran) =>
            {
                carPerformanceCtrl = tran.GetComponent<CarPerformanceViewCtrl>();
                // Each prefab callback calls the gate. Whichever of the two prefabs or the
                // car-list reply arrives last is the one that passes the checks.
                OnFinishInitDataAndUI();
            };
            LoadPrefab(path, tranAnchor, action);
        }
        if (carInfosCtrl == null)
        {
            Transform tranAnchor = transform.Find("GarageMainView/CarInfoPrefabAnchor");
            string path = "ResUIPrefabs/GarageScene/CarInfosPrefab";
            Action<Transform> action = (tran) =>
            {
                carInfosCtrl = tran.GetComponent<CarInfosViewCtrl>();
                OnFinishInitDataAndUI();
            };
            LoadPrefab(path, tranAnchor, action);
        }
    }

    /// <summary>
    /// Each handler is removed before it is added, so calling this again on a later enable leaves
    /// exactly one subscription per delegate rather than two.
    /// </summary>
    private void InitDelegate()
    {
        _garageViewModel._delegateOnReceiveCarInfosOK -= OnReceiveCarList;
        _garageViewModel._delegateOnReceiveDrivingCarChange -= OnReceiveDrivingCarChange;
        _garageViewModel._delegateOnReceiveCarChipUnlockOrUpgrade -= OnReceiveCarChipUnlockOrUpgrade;
        _garageViewModel._delegateOnReceiveCarUnlock -= OnReceiveCarUnlock;
        _garageViewModel._delegateOnReceiveNewCar -= OnReceiveNewCar;
        _garageViewModel._delegateOnRefitCar -= OnReceiveRefitCar;
        _garageViewModel._delegateOnStarUpgrade -= OnReceiveStarUpgrade;
        _garageViewModel._delegateOnCarUpgradeNormal -= OnReceiveCarUpradeNormal;
        _garageViewModel._delegateOnBagUpdate -= OnReceiveBagUpdate;
        _garageViewModel._delegateOnReceiveCarMaintain -= OnReceiveCarMaintainOK;

        _garageViewModel._delegateOnReceiveCarInfosOK += OnReceiveCarList;
        _garageViewModel._delegateOnReceiveDrivingCarChange += OnReceiveDrivingCarChange;
        _garageViewModel._delegateOnReceiveCarChipUnlockOrUpgrade += OnReceiveCarChipUnlockOrUpgrade;
        _garageViewModel._delegateOnReceiveCarUnlock += OnReceiveCarUnlock;
        _garageViewModel._delegateOnReceiveNewCar += OnReceiveNewCar;
        _garageViewModel._delegateOnRefitCar += OnReceiveRefitCar;
        _garageViewModel._delegateOnStarUpgrade += OnReceiveStarUpgrade;
        _garageViewModel._delegateOnCarUpgradeNormal += OnReceiveCarUpradeNormal;
        _garageViewModel._delegateOnBagUpdate += OnReceiveBagUpdate;
        _garageViewModel._delegateOnReceiveCarMaintain += OnReceiveCarMaintainOK;
    }

    /// <summary>
    /// Mirrors InitDelegate so no handler runs while the screen is inactive. It then saves the
    /// shown car for the next visit and tears down the view model, the 3D model and the sub
    /// background.
    /// </summary>
    void OnDisable()
    {
        _garageViewModel._delegateOnReceiveCarInfosOK -= OnReceiveCarList;
        _garageViewModel._delegateOnReceiveDrivingCarChange -= OnReceiveDrivingCarChange;
        _garageViewModel._delegateOnReceiveCarChipUnlockOrUpgrade -= OnReceiveCarChipUnlockOrUpgrade;
        _garageViewModel._delegateOnReceiveCarUnlock -= OnReceiveCarUnlock;
        _garageViewModel._delegateOnReceiveNewCar -= OnReceiveNewCar;
        _garageViewModel._delegateOnRefitCar -= OnReceiveRefitCar;
        _garageViewModel._delegateOnStarUpgrade -= OnReceiveStarUpgrade;
        _garageViewModel._delegateOnCarUpgradeNormal -= OnReceiveCarUpradeNormal;
        _garageViewModel._delegateOnBagUpdate -= OnReceiveBagUpdate;
        _garageViewModel._delegateOnReceiveCarMaintain -= OnReceiveCarMaintainOK;

        if (carChipsCtrl != null)
        {
            carChipsCtrl.OnChipUpdateAction -= UpdatePrefabUI;
        }

        // 记录上一次打开的分区号及车号
        CarVO carVO = GarageViewModel.Instance.ShowCar;
        // OnChangeCurrentShowCar(true) reads this on the next enable and returns to the same car
        // if it is still in the owned list.
        SceneGarage.carId = carVO.car_id;

        GarageViewModel.Instance.UpdateCarInfoToPlayerCarList(carVO, carVO.car_id);
        _garageViewModel.Destory();
        if (car3DModel != null)
        {
            // The model is hidden and unparented before OnDestory so it does not stay under the
            // background hierarchy that is destroyed a few lines below.
            car3DModel.BaseObjectInstance.SetActive(false);
            car3DModel.BaseObjectInstance.transform.parent = null;
            car3DModel.OnDestory(0);
        }
        // Drops any car refresh still waiting for the suit panel to close, since the whole display
        // is rebuilt on the next enable.
        ShouldResetShowCar = false;
        if (carSourceBook != null)
        {
            carSourceBook.gameObject.SetActive(false);
        }
        UI3DBgSubViewCtrl.Instance.Visable = false;
        UI3DBgSubViewCtrl.Instance.Destroy();
    }

    /// <summary>
    /// Refreshes every part of the screen for GarageViewModel.Instance.ShowCar. With isFirst it
    /// first chooses that car: the car saved in SceneGarage.carId if the player still owns it,
    /// together with the saved panel in SceneGarage.subSceneType; otherwise the car in
    /// PlayerInfo.currentCar. It then sets IndexOfAllCarList to that car's position in
    /// AllCarVOList.
    /// </summary>
    public void OnChangeCurrentShowCar(bool isFirst = false)
    {
        CarVO carVO = null;
        if (isFirst)
        {
            // FindIndex returns -1 when no owned car has the saved id, so a saved car that is no
            // longer owned falls back to the player's current car.
            if (SceneGarage.carId != -1 && GarageViewModel.Instance.OwnCarList.FindIndex(carTemp => (carTemp.car_id == SceneGarage.carId)) != -1)
            {
                subId = SceneGarage.subSceneType;
                carVO = GarageViewModel.Instance.allCarVODicById[SceneGarage.carId];
            }
            else
            {
                carVO = GarageViewModel.Instance.allCarVODicById[Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.currentCar.car_id];
            }

            // 获取在外面世界车列表里的位置
            GarageViewModel.Instance.IndexOfAllCarList = GarageViewModel.Instance.GetIndexOfCar(carVO, GarageViewModel.Instance.AllCarVOList);
            SceneGarage.carId = -1;
        }
		//首次进入车库车列表切换
		if (TipManager.CanGoldGambleFocus () && tipGoldGamble.ActualStep == 1) {
			//一辆可用金车没有升级过
            bool isSuccessfulChuangSwitchSend = false;
			// Points the list at the initial car (GlobalConfig.c_InitedCar) as long as that car is
			// not time-limited. The loop does not break, so if several entries match, the last one
			// is used.
			for (int i = 0; i < GarageViewModel.Instance.AllCarVOList.Count; i++) {
				if (GarageViewModel.Instance.AllCarVOList[i].car_id == GlobalConfig.c_InitedCar && !GarageViewModel.Instance.AllCarVOList[i].IsTimeLimitCar()) {
					GarageViewModel.Instance.IndexOfAllCarList = i;
                    isSuccessfulChuangSwitchSend = true;
				}
			}
            //数据访问异常，销毁指引
            if (!isSuccessfulChuangSwitchSend || GarageViewModel.Instance.ShowCar.starLevel >= 1) {
                Singleton<TipManager>.Instance.SendDone (FocusId.GoldGambleFocus);
                Singleton<TipManager>.Instance.Clear (FocusId.GoldGambleFocus);
            }
			tipGoldGamble.Click (2, false, 1);
			tipGoldGamble.Display (3);
		}
        // operateType must be recomputed before the UI reads it. UpdateCarOperateUI also sets
        // subId back to None when the car cannot use the saved panel, so RestoreOperateView below
        // only reopens a panel the car supports.
        UpdateCarOperateType();
        UpdateCarOperateUI();
        // Reopening is only attempted on the first display, and only when a panel was saved on the
        // previous visit.
        if (isFirst && SceneGarage.subSceneType != GarageSubSceneType.None)
        {
            RestoreOperateView();
        }
        UpgradeBasicUI();
        UpdatePrefabUI();

        carVO = GarageViewModel.Instance.ShowCar;
        // Keeps SceneGarage.carId on the car being shown, so OnDisable and later replies see the
        // current choice.
        SceneGarage.carId = GarageViewModel.Instance.ShowCar.car_id;
        loadCar(GarageViewModel.Instance.ShowCar);
    }

    /// <summary>
    /// On first use, loads the source book prefab and wires its delegates: picking a car calls
    /// OnShowCarById. The 8 second loading is dismissed inside the load callback. Later calls only
    /// reactivate the existing instance.
    /// </summary>
    public void OnShowCarList()
    {
        if (carSourceBook == null)
        {
            Transform tranCarSourceBook = transform.Find("CarSourceBookAnchor");
            string path = "ResUIPrefabs/GarageScene/CarSourceBook";
            Action<Transform> action = (tran) =>
            {
                carSourceBook = tran.GetComponent<CarSourceBook>();
                carSourceBook.delegateOfShowCarById = OnShowCarById;
                carSourceBook.delegateOfResetSpecialGoBack = OnHideBtnSpecialGoBack;
                Loading.DismissImmediate(LoadingKey.Global);
            };
            Loading.ShowSimple(8f);
            LoadPrefab(path, tranCarSourceBook, action);
        }
        else
        {
            carSourceBook.gameObject.SetActive(true);
        }
    }

    public void OnShowCarLog()
    {
        // Only SDK builds can open the racing log, and only while its racing status is not closed;
        // every other case shows a toast instead.
        if (EnvUtil.IsSdk())
        {
            if (!HeroHelperPlugin.Instance.IsCloseStatusracing())
            {
                Singleton<HeroPluginBridge>.Instance.Racing(GarageViewModel.Instance.ShowCar.car_id);
            }
            else
            {
                Toast.MakeText("暂未开放", 2f, ToastMark.correct);
            }
        }
        else
        {
            Toast.MakeText("basic包无法跳转H5~~", 2f, ToastMark.correct);
        }
    }

    /// <summary>
    /// Hides every operation panel, returns to the plain car view and shows the source book.
    /// carSourceBook must already have been created by OnShowCarList.
    /// </summary>
    public void OnGoBackToSourceBook()
    {
        if (carMaintainCtrl != null)
        {
            carMaintainCtrl.gameObject.SetActive(false);
        }
        if (carUpgradeCtrl != null)
        {
            carUpgradeCtrl.gameObject.SetActive(false);
        }
        if (carChipsCtrl != null)
        {
            carChipsCtrl.Hide();
        }
        OnShowNoOperateView(true);
        carSourceBook.gameObject.SetActive(true);
    }

    /// <summary>
    /// Sends a request to make the shown car the driving car. The reply comes back through
    /// OnReceiveDrivingCarChange.
    /// </summary>
    public void OnChangeDrivingCar()
    {
        MatchRaceData data = Singleton<CarRaceGlobal.GlobalData>.Instance.MathData;
        // During a season race match, when GlobalConfig.IsSeasonButExperience is set, an
        // experience car cannot be chosen and no request is sent.
        if (GlobalConfig.IsSeasonButExperience && data.IsSeasonRaceMatching && GarageViewModel.Instance.ShowCar.isExperience)
        {
            Toast.MakeKeyText("UISeasonRace_GarageNotLimitCar");
            return;
        }
        string leftTime = Utils.GetLeftTime(GarageViewModel.Instance.ShowCar.end_time);
        // Expiry is found by comparing the formatted remaining time with the localized expired
        // text. This check only shows a toast; the request below is still sent.
        bool isTimeOut = leftTime == Singleton<UIText>.Instance.GetTextValue("Garage_OutTime");
        if (isTimeOut)
        {
            Toast.MakeKeyText("GarageMainView_CarIsOverDue");
        }
        // If the reply does not arrive within 3 seconds, the timeout callback shows the
        // drive-failed toast.
        Loading.ShowSimple(3f, true, ()=>
            {
                Toast.MakeKeyText("GarageMainView_DriveFail");
            });
        _garageViewModel.RequestChangeDrivingCar(GarageViewModel.Instance.ShowCar.car_id);
    }

    /// <summary>
    /// Steps the view-model index back (false) or forward (true, in OnNextCar), then rebuilds the
    /// screen for the new ShowCar.
    /// </summary>
    public void OnPreCar()
    {
        GarageViewModel.Instance.OnChangeShowCar(false);
        OnChangeCurrentShowCar();
    }

    public void OnNextCar()
    {
        GarageViewModel.Instance.OnChangeShowCar(true);
        OnChangeCurrentShowCar();
    }

    public void OnCarGetPath()
    {
        // The car id is used as the item id when looking up where the car can be obtained.
        int itemID = GarageViewModel.Instance.ShowCar.car_id;
        Singleton<ItemGetPathTips>.Instance.ShowView(null, itemID);
    }

    public void OnCollider3DBackgroundClick()
    {
        UI3DBgSubViewCtrl.Instance.Enter3DView();
    }

    /// <summary>
    /// Closes the panel named by subId. Calling OnShowXxxView(false) while subId already equals
    /// that panel makes isShow false, which closes it and sets subId to None. SuitView and Compound
    /// are not handled here and fall to the error log.
    /// </summary>
    public void OnHideOperateView()
    {
        switch (subId)
        {
            case GarageSubSceneType.UpgradeView:
                OnShowUpgradeView(false);
                break;
            case GarageSubSceneType.ChipView:
                OnShowChipView(false);
                break;
            case GarageSubSceneType.MaintainView:
                OnShowMaintainView(false);
                break;
            case GarageSubSceneType.RefitView:
                OnShowRefitView(false);
                break;
            case GarageSubSceneType.None:
                OnShowNoOperateView(true);
                break;
            default:
                D.LogError("big wrong");
                break;
        }
    }

    public void OnShowUpgradeView(bool isForceShow = false)
    {
        // While the gold-gamble guide is at step 1, opening the upgrade panel is also reported as
        // a tracking event.
        if(TipManager.CanGoldGambleFocus() && tipGoldGamble.ActualStep == 1){
            DataAmbush.OnEvent(AmbushEvent.ModifyEnterGarage);
        }
        if (carUpgradeCtrl == null)
        {
            Transform tranAnchor = transform.Find("GarageMainView/UpgradeViewAnchor");
            string path = "ResUIPrefabs/GarageScene/CarUpgradePrefab";
            Action<Transform> action = (tran) =>
            {
                carUpgradeCtrl = tran.GetComponent<CarUpgradeViewCtrl>();
                // Lets the upgrade panel report device changes, so the performance panel can
                // preview the score gained.
                carUpgradeCtrl._delegateCurrentDeviceChange = OnChangeDevice;
                OnShowFunctionView(GarageSubSceneType.UpgradeView, _toggleOperateUpgrade, isForceShow);
                Loading.DismissImmediate(LoadingKey.Global);
            };
            Loading.ShowSimple(8f);
            LoadPrefab(path, tranAnchor, action);
        }
        else
        {
            OnShowFunctionView(GarageSubSceneType.UpgradeView, _toggleOperateUpgrade, isForceShow);
        }
    }

    public void OnShowMaintainView(bool isForceShow = false)
    {
        if (carMaintainCtrl == null)
        {
            Transform tranAnchor = transform.Find("GarageMainView/MaintainViewAnchor");
            string path = "ResUIPrefabs/GarageScene/CarMaintainPrefab";
            Action<Transform> action = (tran) =>
            {
                carMaintainCtrl = tran.GetComponent<CarMaintainViewCtrl>();
                OnShowFunctionView(GarageSubSceneType.MaintainView, _toggleOperateMaintain, isForceShow);
                Loading.DismissImmediate(LoadingKey.Global);
            };
            Loading.ShowSimple(8f);
            LoadPrefab(path, tranAnchor, action);
        }
        else
        {
            OnShowFunctionView(GarageSubSceneType.MaintainView, _toggleOperateMaintain, isForceShow);
        }
    }

    public void OnShowChipView(bool isForceShow = false)
    {
        if (carChipsCtrl == null)
        {
            Transform tranAnchor = transform.Find("GarageMainView/ChipViewAnchor");
            string path = "ResUIPrefabs/GarageScene/CarChipPrefab";
            Action<Transform> action = (tran) =>
            {
                // The chip controller sits on a child of the loaded prefab, so it is found with
                // GetComponentInChildren. The -= before += keeps a single subscription of
                // UpdatePrefabUI.
                carChipsCtrl = tran.GetComponentInChildren<CarChipsViewCtrl>();
                carChipsCtrl.OnChipUpdateAction -= UpdatePrefabUI;
                carChipsCtrl.OnChipUpdateAction += UpdatePrefabUI;
                OnShowFunctionView(GarageSubSceneType.ChipView, _toggleOperateChip, isForceShow);
                Loading.DismissImmediate(LoadingKey.Global);
            };
            Loading.ShowSimple(8f);
            LoadPrefab(path, tranAnchor, action);
        }
        else
        {
            OnShowFunctionView(GarageSubSceneType.ChipView, _toggleOperateChip, isForceShow);
        }

    }

    /// <summary>
    /// Has no prefab of its own; it only changes subId, the refit toggle and the center/mask
    /// visibility. Traced for isShow true: subId is set to RefitView, then
    /// OnShowNoOperateView(true) sets it back to None, and OnShowNoOperateView(false) then hides
    /// the center and shows the operate mask.
    /// </summary>
    public void OnShowRefitView(bool isForceShow = false)
    {
        bool isShow = subId != GarageSubSceneType.RefitView || isForceShow;
        if (isShow)
        {
            subId = GarageSubSceneType.RefitView;
            _toggleOperateRefit.value = true;
            OnShowNoOperateView(true);
        }
        OnShowNoOperateView(!isShow);
    }

    public void OnShowSuitView(bool isForceShow = false)
    {
        if (carSuitCtrl == null)
        {
            Transform tranAnchor = transform.Find("CarSuitViewAnchor");
            string path = "ResUIPrefabs/GarageScene/CarSuitPrefab";
            Action<Transform> action = (tran) =>
            {
                carSuitCtrl = tran.GetComponent<CarSuitViewCtrl>();
                // Runs when the suit panel is disabled. It restores the main view and bottom bar
                // hidden by OnShowFunctionView, refreshes the cool-look icon and calls
                // OnShowFunctionView with the current SuitView, which closes it and sets subId to
                // None. It then applies any car refresh that OnReceiveNewCar postponed.
                carSuitCtrl.callbackOfDisable = () =>
                {
                    transform.Find("GarageMainView").gameObject.SetActive(true);
                    transform.Find("CommonUI/RootBottom").gameObject.SetActive(true);
                    carInfosCtrl.UpdateCarCoolLookLevelIcon(GarageViewModel.Instance.ShowCar);
                    OnShowFunctionView(GarageSubSceneType.SuitView, _toggleOperateSuit, false);
                    UITopWidget.Current.GoBackVisable = true;
                    if (ShouldResetShowCar)
                    {
                        OnChangeCurrentShowCar();
                        ShouldResetShowCar = false;
                    }
                };
                OnShowFunctionView(GarageSubSceneType.SuitView, _toggleOperateSuit, isForceShow);
                Loading.DismissImmediate(LoadingKey.Global);
            };
            Loading.ShowSimple(8f);
            LoadPrefab(path, tranAnchor, action);
        }
        else {
            OnShowFunctionView(GarageSubSceneType.SuitView, _toggleOperateSuit, isForceShow);
        }
    }

    /// <summary>
    /// Opens the requested panel, or closes it when it is already open and not forced. For example,
    /// with subId == ChipView, a second chip click gives isShow false: subId becomes None and all
    /// panels are hidden. Every case first hides the upgrade, maintain and chip panels, so at most
    /// one of them is visible afterwards.
    /// </summary>
    private void OnShowFunctionView(GarageSubSceneType subSceneType, UIToggle toggle, bool isForceShow)
    {
        bool isShow = subId != subSceneType || isForceShow;
        if (isShow)
        {
            subId = subSceneType;
        }
        
        // isShow true hides the center and shows the operate mask; false does the reverse and also
        // sets subId to None.
        OnShowNoOperateView(!isShow);
        if (carUpgradeCtrl != null)
        {
            carUpgradeCtrl.gameObject.SetActive(false);
        }
        if (carMaintainCtrl != null)
        {
            carMaintainCtrl.gameObject.SetActive(false);
        }
        if (carChipsCtrl != null)
        {
            carChipsCtrl.Hide();
        }

        if (isShow)
        {
            switch (subSceneType)
            {
                case GarageSubSceneType.UpgradeView:
                    if (carUpgradeCtrl != null)
                    {
                        carUpgradeCtrl.gameObject.SetActive(isShow);
                        // Refreshes the upgrade panel for the current ShowCar each time it is
                        // shown.
                        carUpgradeCtrl.OnChangeCar();
                    }
                    break;

                case GarageSubSceneType.ChipView:
                    if (carChipsCtrl != null)
                    {
                        if (isShow)
                        {
                            carChipsCtrl.Show(GarageViewModel.Instance.ShowCar);
                        }
                        else
                        {
                            carChipsCtrl.Hide();
                        }
                    }
                    break;

                case GarageSubSceneType.MaintainView:
                    if (carMaintainCtrl != null)
                    {
                        carMaintainCtrl.gameObject.SetActive(isShow);
                    }
                    break;
                case GarageSubSceneType.SuitView:
                    if (carSuitCtrl != null)
                    {
                        carSuitCtrl.gameObject.SetActive(isShow);
                        if(isShow){
                            // The suit panel gets the current model object here.
                            carSuitCtrl.SetCarGameObject(
                                car3DModel.BaseObjectInstance);
                            //生成外观的时候会确保车模型是在场景中的，所以进UI场景的时候得重设一次车模型
                            //无奈的方案，为了不让GenDataStructure和car3DModel相互引用而采用的延时解决方案
                            carSuitCtrl.actionResetCar = new Action(()=>{
                                // The lambda reads car3DModel when it is invoked, not when it is
                                // created, so it passes whatever model is loaded at that moment.
                                carSuitCtrl.SetCarGameObject(
                                car3DModel.BaseObjectInstance);
                            });
                        }
						// The main view and bottom bar stay hidden while the suit panel is open;
						// callbackOfDisable makes them visible again.
						transform.Find("GarageMainView").gameObject.SetActive(false);
                        transform.Find("CommonUI/RootBottom").gameObject.SetActive(false);
                    }
                    break;

                default:
                    D.LogError("============== it should not happy");
                    break;
            }
        }
    }

    /// <summary>
    /// true means no panel is open: subId becomes None, the center buttons show and the operate
    /// mask hides; false shows the mask over the center. Either way the performance panel's
    /// added-score preview is hidden.
    /// </summary>
    private void OnShowNoOperateView(bool isShow)
    {
        if (isShow)
        {
            subId = GarageSubSceneType.None;
        }
        if(carPerformanceCtrl != null){
            carPerformanceCtrl.HideAddScore();   
        }
        tranCenter.gameObject.SetActive(isShow);
        objOperateViewMask.SetActive(!isShow);
    }

    /// <summary>
    /// Called from the source book: it moves IndexOfAllCarList to the chosen car's position in
    /// AllCarVOList and rebuilds the screen.
    /// </summary>
    private void OnShowCarById(int carId)
    {
        CarVO carVO = GarageViewModel.Instance.allCarVODicById[carId];
        GarageViewModel.Instance.IndexOfAllCarList = GarageViewModel.Instance.GetIndexOfCar(carVO, GarageViewModel.Instance.AllCarVOList);
        OnChangeCurrentShowCar();
    }

    /* 
     * 需求：
     * 已拥有并可以进行改装的车，除免费体验车可以强化升级分别操作也可以被维修，其他车辆强化升级或维修只能单独存在。
     * 初始化底部车辆强化与车身细节界面的时候就需要做一些设置。
     * 
     * 1、针对免费体验车【在软件使用时效内】 -> 初始化时显示底部操作按钮两个都显示
     * 2、针对免费体验车【超出软件使用时效】 -> 初始化时显示底部操作按钮只显示有需要的或者都不显示
     * 3、针对非体验车可以强化升级车 -> 如果车辆能维修就显示底部操作按钮两个都显示否则只显示强化按钮
     * 4、针对非体验车不能强化升级的车【免费体验车，黄金国产车，钻石国产车、顶级国产车，顶级进口车，特殊车】 -> 初始化时底部操作都不显示
     * 计算车辆OperateType
     */
    private void UpdateCarOperateType()
    {
        // Outcome table: not owned gives Compound if isCompound, else None. Owned and time-limited
        // gives None for experience cars; if expired, Compound when compoundable, else None;
        // otherwise it follows isUpgrade/isMainTain. Owned and not time-limited gives OnlyUpgrade
        // or None and never a maintain type. Example: owned, time-limited, not expired, isUpgrade
        // true, isMainTain false gives OnlyUpgrade.
        CarVO carVO = GarageViewModel.Instance.ShowCar;
        bool isTimeOut = carVO.end_time.IsTimeOut();
        operateType = GarageViewCtrl.CarOperateType.None;
        if (!carVO.IsHave)
        {
            if (carVO.isCompound)
            {
                operateType = GarageViewCtrl.CarOperateType.Compound;
            }
        }
        else if (carVO.IsTimeLimitCar())
        {
            if (carVO.isExperience)
            {
                operateType = GarageViewCtrl.CarOperateType.None;
            }
            else if (isTimeOut)
            {
                if (carVO.isCompound)
                {
                    operateType = GarageViewCtrl.CarOperateType.Compound;
                }
            }
            else if (carVO.isUpgrade)
            {
                if (carVO.isMainTain)
                {
                    operateType = GarageViewCtrl.CarOperateType.UpgradeAndMaintain;
                }
                else {
                    operateType = GarageViewCtrl.CarOperateType.OnlyUpgrade;
                }
            }
            else if (carVO.isMainTain)
            {
                operateType = GarageViewCtrl.CarOperateType.OnlyMaintain;
            }
            else {
                operateType = GarageViewCtrl.CarOperateType.None;
            }
        }
        else {
            operateType = carVO.isUpgrade ? GarageViewCtrl.CarOperateType.OnlyUpgrade : GarageViewCtrl.CarOperateType.None;
        }
    }

    /// <summary>
    /// Shows the buttons that fit operateType, and resets subId to None unless it names a panel
    /// that type allows. isMain stays true for None, Compound and OnlyMaintain, which hides the
    /// upgrade button group. Example: OnlyMaintain with subId UpgradeView sets subId to None, shows
    /// the maintain button and hides the upgrade group.
    /// </summary>
    private void UpdateCarOperateUI()
    {
        CarVO carVO = GarageViewModel.Instance.ShowCar;
        bool isMain = true;
        btnCarMaintain.SetActive(false);

        switch (operateType)
        {
            case CarOperateType.None:
                subId = GarageSubSceneType.None;
                _toggleOperateNothing.value = true;
                carCompoundCtrl.gameObject.SetActive(false);
                break;
            case CarOperateType.Compound:
                // The compound state is kept only if it was already the compound state; any other
                // panel is dropped.
                if (subId != GarageSubSceneType.Compound)
                {
                    subId = GarageSubSceneType.None;
                }
                _toggleOperateNothing.value = true;
                carCompoundCtrl.InitUI(carVO);
                break;
            default:
                carCompoundCtrl.gameObject.SetActive(false);
                switch (operateType)
                {
                    case CarOperateType.OnlyMaintain:
                        if (subId != GarageSubSceneType.MaintainView)
                        {
                            subId = GarageSubSceneType.None;
                        }
                        btnCarMaintain.SetActive(true);
                        break;
                    default:
                        isMain = false;
                        switch (operateType)
                        {
                            case GarageViewCtrl.CarOperateType.UpgradeAndMaintain:
                                btnCarMaintain.SetActive(true);
                                if (subId != GarageSubSceneType.MaintainView && subId != GarageSubSceneType.UpgradeView)
                                {
                                    subId = GarageSubSceneType.None;
                                }
                                break;
                            default:
                                if (subId != GarageSubSceneType.UpgradeView)
                                {
                                    subId = GarageSubSceneType.None;
                                }
                                break;
                        }
                        break;
                }
                break;
        }

        btnUpgradeMask.transform.parent.gameObject.SetActive(!isMain);

        // The suit button needs all three: cool look open for the car, the car owned, and not
        // expired.
        btnCarSuit.SetActive(carVO.IsOpenCoolLook && carVO.IsHave && !UtilsEx.IsTimeOut(carVO.end_time));
        // The grid is repositioned after the suit button's visibility changes, so the remaining
        // buttons close the gap.
        btnCarSuit.transform.parent.GetComponent<UIGrid>().Reposition();
        btnCarSuit.transform.parent.GetComponent<UIGrid>().repositionNow = true;

        // The get-path button is hidden only for an owned car whose end_time is 0.
        bool isDrawGetPathBtn = !(carVO.IsHave && carVO.end_time == 0);
        btnCarGetPath.SetActive(isDrawGetPathBtn);
    }

    /// <summary>
    /// Forcing prevents a match with the saved subId from toggling the panel shut. Only the
    /// upgrade, maintain and chip panels are restored.
    /// </summary>
    private void RestoreOperateView()
    {
        if (subId == GarageSubSceneType.UpgradeView)
        {
            OnShowUpgradeView(true);
        }
        else if (subId == GarageSubSceneType.MaintainView)
        {
            OnShowMaintainView(true);
        }
        else if (subId == GarageSubSceneType.ChipView)
        {
            OnShowChipView(true);
        }
    }

    private void OnHideBtnSpecialGoBack()
    {
    }

    private void OnChangeDevice(CarDeveiceViewCtrl deviceCtrl)
    {
        carPerformanceCtrl.UpdateAddScore(GarageViewModel.Instance.ShowCar, deviceCtrl._deviceType);
    }

    /// <summary>
    /// Loads the prefab asynchronously, instantiates it, parents it under the anchor, resets local
    /// position and scale, activates it and passes its transform to the callback. On failure the
    /// callback never runs, so the caller's controller field stays null and the next call tries the
    /// load again.
    /// </summary>
    private void LoadPrefab(string path, Transform tranAnchor = null, Action<Transform> action = null)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (objTarget, obj) =>
	    {
            if (objTarget != null)
            {
                GameObject objChipViewTarget = Object.Instantiate(objTarget) as GameObject;
                Transform tran = objChipViewTarget.transform;
                if (tranAnchor != null)
                {
                    tran.parent = tranAnchor;
                }
                tran.localPosition = Vector3.zero;
                tran.localScale = Vector3.one;
                tran.gameObject.SetActive(true);
                if (action != null)
                {
                    action(tran);
                }
            }
            else
            {
                D.LogError("============ load prefab is fail !! path = " + obj);
            }
	    }, path);
    }

    /// <summary>
    /// Gate for the first display: the car list must be non-empty and both top-level controllers
    /// must exist. It can pass again on later car-list replies, and each pass rebuilds the screen
    /// as a first display.
    /// </summary>
    private void OnFinishInitDataAndUI()
    {
        if (GarageViewModel.Instance.AllCarVOList.Count > 0)
        {
            if (carInfosCtrl != null && carPerformanceCtrl != null)
            {
                Loading.DismissImmediate(LoadingKey.Global);
                OnChangeCurrentShowCar(true);
            }
        }
    }

    /// <summary>
    /// Redraws the info and performance panels for ShowCar. Both controllers must exist, which
    /// holds once the first display has run. It also runs on every chip update.
    /// </summary>
    private void UpdatePrefabUI()
    {
        CarVO carVO = GarageViewModel.Instance.ShowCar;
        carInfosCtrl.BasicSetting(false, true, true);
        carInfosCtrl.InitUI(carVO);
        carInfosCtrl.gameObject.SetActive(true);
        carPerformanceCtrl.UpdateAllBasicUI(carVO);
        carPerformanceCtrl.gameObject.SetActive(true);
    }

    private void UpgradeBasicUI()
    {
        // Example: IndexOfAllCarList 0 in a list of 5 shows "1" and "/5".
        _labelCarCount.text = "/" + GarageViewModel.Instance.AllCarVOList.Count;
        _labelCarIndex.text = "" + (GarageViewModel.Instance.IndexOfAllCarList + 1);

        CarVO carVO = GarageViewModel.Instance.ShowCar;
        bool isTimeOut = carVO.end_time.IsTimeOut();
        _btnNotDrive.SetActive(false);
        _btnDriving.SetActive(false);
        _btnNotOwn.SetActive(false);
        // The driving and not-driving buttons appear only for an owned car that has not expired.
        // The not-owned button is always left hidden here.
        if (carVO.IsHave && !carVO.end_time.IsTimeOut())
        {
            if (carVO.car_id == GarageViewModel.Instance.DrivingCar.car_id)
            {
                _btnDriving.SetActive(true);
            }
            else
            {
                _btnNotDrive.SetActive(true);
            }
        }

        _carStateNotOwn.SetActive(!carVO.IsHave);
        _carStateTimeOut.SetActive(carVO.IsHave && isTimeOut);
    }

    private void HideEffectOfCarUpgrade()
    {
        // Instantiated objects are named with a "(Clone)" suffix, so this finds the effect
        // PlayEffectForCarUpgrade placed under the background.
        Transform objTransform = UI3DBgSubViewCtrl.Instance.transform.Find("saicheshengji(Clone)");
        if (objTransform != null)
        {
            objTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates the upgrade effect under the background on first use. Later calls turn the existing
    /// instance off and on again so it plays from the start.
    /// </summary>
    private void PlayEffectForCarUpgrade()
    {
        Transform objTransform = UI3DBgSubViewCtrl.Instance.transform.Find("saicheshengji(Clone)");
        if (objTransform == null)
        {
            objTransform = LoadEffectForCarUpgrade();
            if (objTransform == null)
            {
                D.LogError("加载特效预设失败");
            }
            objTransform.gameObject.SetActive(false);
            objTransform.parent = UI3DBgSubViewCtrl.Instance.transform;
            objTransform.localPosition = Vector3.zero;
            objTransform.localScale = Vector3.one;
            objTransform.gameObject.SetActive(true);
        }
        else
        {
            objTransform.gameObject.SetActive(false);
            objTransform.gameObject.SetActive(true);
        }
    }

    private Transform LoadEffectForCarUpgrade()
    {
        string strEffectPath = "Effects/Sence/saicheshengji";
        GameObject objEffectUpgrade = Object.Instantiate(Resources.Load(strEffectPath)) as GameObject;
        return objEffectUpgrade.transform;
    }

    /// <summary>
    /// The list passed in is not used; the reply only signals that the data may now be ready for
    /// the gate.
    /// </summary>
    private void OnReceiveCarList(List<CarVO> list)
    {
        OnFinishInitDataAndUI();
    }

    private void OnReceiveDrivingCarChange(int result, bool isHideTip)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        // A result of 0 is success. isHideTip suppresses only the toast. The buttons are refreshed
        // so the driving mark moves to the new car.
        if (result == 0)
        {
            if (!isHideTip)
            {
                Toast.MakeKeyText("GarageMainView_DriveSuccess");
            }
            CarVO carVO = GarageViewModel.Instance.ShowCar;
            UpgradeBasicUI();
        }
    }

    private void OnReceiveCarChipUnlockOrUpgrade(int slot, int id, int lvl, int result)
    {
        // On success, the info panel is refreshed and the reply is forwarded to the chip panel; a
        // non-zero result changes nothing.
        if (result == 0)
        {
            carInfosCtrl.InitUI(GarageViewModel.Instance.ShowCar);
            carChipsCtrl.OnReceiveCarChipUnlockOrUpgrade(slot, id, lvl, result);
        }
    }

    private void OnReceiveCarUnlock(int result, int carId)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        if (result == 0)
        {
            Toast.MakeKeyText("GarageMainView_UnlockSuccess");
            OnChangeCurrentShowCar();
        }
        else
        {
            Toast.MakeKeyText("GarageMainView_UnlockFail");
        }
    }

    /// <summary>
    /// A rebuild while the suit panel is open would change the car under it, so the rebuild is
    /// postponed through ShouldResetShowCar until the panel closes.
    /// </summary>
    private void OnReceiveNewCar(CarVO carVO)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        if (subId != GarageSubSceneType.SuitView)
        {
            OnChangeCurrentShowCar();
        }
        else {
            ShouldResetShowCar = true;
        }
    }

    /// <summary>
    /// Only the compound view and the maintain panel show bag counts, so only the one named by
    /// subId is refreshed.
    /// </summary>
    private void OnReceiveBagUpdate()
    {
        if(subId == GarageSubSceneType.Compound)
        {
            carCompoundCtrl.InitUI(GarageViewModel.Instance.ShowCar);
        }
        else if (subId == GarageSubSceneType.MaintainView)
        {
            carMaintainCtrl.UpdateCardCount();
        }
    }

    private void OnReceiveRefitCar(List<int> results, CarVO vo, bool bSuccess)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        if (bSuccess)
        {
            // Uses the device selected in the upgrade panel, so carUpgradeCtrl and its current
            // device must exist when this reply arrives.
            carPerformanceCtrl.UpdateBasicScore(GarageViewModel.Instance.ShowCar, carUpgradeCtrl._currentDeviceCtrl._deviceType);
            carPerformanceCtrl.UpdateAddScore(GarageViewModel.Instance.ShowCar, carUpgradeCtrl._currentDeviceCtrl._deviceType);
        }
    }

    private void OnReceiveStarUpgrade(bool result, int carId, int starLevel)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        if (result)
        {
            carInfosCtrl.UpdateStarUI();
            carPerformanceCtrl.UpdateAllBasicUI(GarageViewModel.Instance.ShowCar);
            // The added-score preview needs a selected device; it is skipped when none is
            // selected.
            if (carUpgradeCtrl._currentDeviceCtrl != null)
            {
                carPerformanceCtrl.UpdateAddScore(GarageViewModel.Instance.ShowCar, carUpgradeCtrl._currentDeviceCtrl._deviceType);
            }
        }
    }

    /// <summary>
    /// On success the shown car's id may differ from oldCarId, so SceneGarage.carId is updated and
    /// the source book is flagged for a refresh. Input is blocked by the collider mask and the open
    /// panel is closed, so it can be reopened after the delay.
    /// </summary>
    private void OnReceiveCarUpradeNormal(int result, CarVO vo, int oldCarId)
    {
        Loading.DismissImmediate(LoadingKey.Global);
        if (result == 0)
        {
            GarageViewModel.Instance.isNeedUpdateSourceBook = true;
            SceneGarage.carId = GarageViewModel.Instance.ShowCar.car_id;
            carInfosCtrl.InitUI(GarageViewModel.Instance.ShowCar);
            carPerformanceCtrl.UpdateAllBasicUI(GarageViewModel.Instance.ShowCar);

            objColliderMaskUI.SetActive(true);
            OnHideOperateView();
            // Invoke calls the method by its name, so this string must match ResumeShowUpgrageView
            // exactly.
            Invoke("ResumeShowUpgrageView", 3.0f);
        }
    }

    /// <summary>
    /// Ends the 3-second block: removes the input mask and force-opens the upgrade panel for the
    /// updated car.
    /// </summary>
    private void ResumeShowUpgrageView()
    {
        objColliderMaskUI.SetActive(false);
        OnShowUpgradeView(true);
    }

    private void OnReceiveCarMaintainOK(bool result, int carId, int addHour, int endTime)
    {
        // Once maintenance leaves no time, maintenance is no longer available, so the operate type
        // and buttons are recomputed with the panel closed.
        if (endTime == 0)//剩余时长为0时隐藏保养界面
        {
            carMaintainCtrl.gameObject.SetActive(false);
            OnShowNoOperateView(true);
            UpdateCarOperateType();
            UpdateCarOperateUI();
        }
	    UpdatePrefabUI();
        UpgradeBasicUI();
    }

    #region load car

    /// <summary>
    /// Hides and destroys the previous model, then asks CarGenerate for the new one with its
    /// equipped suit parts. The car id in the last argument comes back as the callback's object
    /// parameter.
    /// </summary>
    void loadCar(CarVO carVO)
    {
        D.Log("load car, id : " + carVO.car_id);
        Loading.ShowSimple(-1f);
        if(car3DModel != null)
        {
            if(car3DModel.BaseObjectInstance != null)
            {
                car3DModel.BaseObjectInstance.SetActive(false);
            }
            car3DModel.OnDestory(0);
        }

        CarGenerate.getInstance().LoadModifyCar(carVO.car_id, carVO.equipSuitPartIds, true, loadCarCallBack,
                                                false, -1, carVO.car_id);
    }

    void loadCarCallBack(BaseGenerate bg, object o)
    {
        // When loading fails, the loading indicator is removed and the previous car3DModel
        // reference is left as it was.
        if (bg == null || bg.BaseObjectInstance == null)
        {
            Loading.DismissImmediate(LoadingKey.Global);
            D.LogError("load car fail!");
            return;
        }
        CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);
        UI3DBgSubViewCtrl.Instance.ShowCar(bg);
        car3DModel = bg;
        Transform tranCameraAnchor = UI3DBgSubViewCtrl.Instance.GetShowCamera().transform.parent;
        // The object passed through LoadModifyCar is the car id, so it is cast back to int to
        // choose the camera preset.
        UpdateCameraAnchorPos((int)o, tranCameraAnchor);
        Loading.DismissImmediate(LoadingKey.Global);
    }

    /// <summary>
    /// Places the camera's parent anchor from one of two fixed presets, chosen by
    /// CarAnimationCfgVo.CanToPerson for the car. The preset for true sits higher and farther back
    /// (y 0.986, z 3.229) than the other (y 0.551, z 2.574). The camera's own relative position is
    /// set on the current model shower.
    /// </summary>
    void UpdateCameraAnchorPos(int carId, Transform tran)
    {
        Vector3 targetRelativePos;
        Vector3 eulerAngles;
        Vector3 cameraRelativePos;
        bool isToPerson = CarAnimationCfgVo.CanToPerson(carId);
        if (isToPerson)
        {
            targetRelativePos = new Vector3(0, 0.986f, 3.229f);
            eulerAngles = new Vector3(4.739f, 180.0f, 0f);
            cameraRelativePos = new Vector3(0.0143f, 0.986f, 2.932f);
        }
        else
        {
            targetRelativePos = new Vector3(0, 0.551f, 2.574f);
            eulerAngles = new Vector3(0.093f, 180.0f, 0f);
            cameraRelativePos = new Vector3(0.0723f, 0.52f, 2.4f);
        }
        tran.localPosition = targetRelativePos;
        tran.localEulerAngles = eulerAngles;
        UI3DBgSubViewCtrl.Instance.GetCurModelShower.CameraPosRelative = cameraRelativePos;
    }
    #endregion

    /// <summary>
    /// Result of UpdateCarOperateType: which of the upgrade, maintain and compound controls the
    /// shown car offers.
    /// </summary>
    private enum CarOperateType
    {
        None,
        OnlyUpgrade,
        OnlyMaintain,
        Compound,
        UpgradeAndMaintain
    }

    //设置车刷新节奏
    private bool ShouldResetShowCar;
}
