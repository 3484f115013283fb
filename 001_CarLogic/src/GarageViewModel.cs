/*
 * Keeps one shared garage model that holds the player's cars as received from the server and
 * merges them with the unowned cars from the car config into a single display list, also indexed
 * by quality and by id. A selection index into that list defines ShowCar, and every request and
 * most response handlers act on ShowCar. On first access to Instance the constructor hooks
 * handlers onto RefitAction and BackPackModel. Each handler updates the local lists, and usually
 * the global player car list too, then forwards the result to the public delegates for the UI.
 * After ownCarList changes, UpdateAllCarList must be run and the index looked up again, because
 * the merged list is rebuilt in a new order.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using NetModule;
using CarLogic;

/// <summary>
/// The constructor is private, so the only instance is the one Instance creates on first access.
/// </summary>
public class GarageViewModel
{
    
    #region delegate
    /// <summary>
    /// Response handlers call these hooks after they have updated the model, so subscribers read
    /// the new state. Each hook is skipped while it is null.
    /// </summary>
    public Action _delegateOnRefittingCarChanged = null;                    // 改装车辆发生变化
    public Action<List<CarVO>> _delegateOnReceiveCarInfosOK = null;         // 所有车辆信息获取完毕
    public Action<List<int>, CarVO, bool> _delegateOnRefitCar = null;       // 车辆改装
    public Action<bool, int, int> _delegateOnStarUpgrade = null;            // 车辆升星
    public Action<int, CarVO, int> _delegateOnCarUpgradeNormal = null;      // 车辆升级
    public Action<int, bool> _delegateOnReceiveDrivingCarChange = null;     // 当前驾驶车变化
    /// <summary>
    /// The arguments are passed in this order: chip slot, car id, chip level, result code.
    /// </summary>
    public Action<int, int, int, int> _delegateOnReceiveCarChipUnlockOrUpgrade = null;
    public Action<int, int> _delegateOnReceiveCarUnlock = null;             // 接受服务器解锁回馈
    public Action<CarVO> _delegateOnReceiveNewCar = null;                   // 接受服务端推送解锁车辆 碎片合成/体验车辆转购买 新的车辆信息
    public Action _delegateOnBagUpdate = null;                              // 背包数量发生变化，需要从服务器获取最新背包数量，以便判断是否可以升级或者其他
    public Action<bool, int, int, int> _delegateOnReceiveCarMaintain = null;    // 接受到车辆保养回馈
    #endregion

    /// <summary>
    /// This class only ever sets it to true: after a successful maintain, after an equip-suit-part
    /// response with rtCode 0, and when a new-car notice adds a car not owned before.
    /// </summary>
    public bool isNeedUpdateSourceBook;

    #region Property

    /// <summary>
    /// The list object is cleared and refilled but never replaced, so references taken through
    /// AllCarVOList stay current after each rebuild.
    /// </summary>
    private List<CarVO> _allCarVOList = new List<CarVO>();          // 存储所有车辆数据，图鉴界面数据
    private List<CarVO> _lockCarList = new List<CarVO>();           // 所有没有拥有的车辆，图鉴界面数据
    /// <summary>
    /// OnReceiveCarList replaces this with the server's list object. The other handlers edit it in
    /// place, then rebuild the merged list.
    /// </summary>
    private List<CarVO> ownCarList = new List<CarVO>();                // 存储所有解锁的和租赁中的车辆数据, 当前玩家的车辆数据, 从gworld里面获取的
    /// <summary>根据品级区分的车辆Dictionary</summary>
    public Dictionary<CarQualityClass, List<CarVO>> allCarVODicByQuality = new Dictionary<CarQualityClass, List<CarVO>>();
    /// <summary>根据Id获取车辆的Dictionary</summary>
    public Dictionary<int, CarVO> allCarVODicById = new Dictionary<int, CarVO>();
    public CarVO DrivingCar { get; set; }                           // 当前驾驶的车辆
    /// <summary>
    /// Holds -1 until the first car list arrives. OnReceiveCarList sets it to the driving car's
    /// position and falls back to 0 if that car is not found.
    /// </summary>
    private int _indexOfAllCarList = -1;
    /// <summary>
    /// Indexes the merged list with no range check, so the index must point into the list. Reading
    /// it while the index is still -1 throws ArgumentOutOfRangeException.
    /// </summary>
    public CarVO ShowCar                                            // 当前显示的车辆
    { 
        get
        {
            if (_allCarVOList == null)
                return null;
            return _allCarVOList[_indexOfAllCarList];
        }
    }
    /// <summary>
    /// The setter stores any value as given. ShowCar relies on callers keeping it within the merged
    /// list.
    /// </summary>
    public int IndexOfAllCarList { get { return _indexOfAllCarList; } set { _indexOfAllCarList = value; } }

    public List<CarVO> AllCarVOList { get { return _allCarVOList; } }
    public List<CarVO> LockCarList { get { return _lockCarList; } }
    public List<CarVO> OwnCarList { get { return ownCarList; } }
    #endregion

    #region Function

    /// <summary>
    /// Only clears the car-info hook. The static _instance keeps the object alive, so this runs
    /// only after that reference is gone.
    /// </summary>
    ~GarageViewModel()
    {
        _delegateOnReceiveCarInfosOK = null;
    }
    private static GarageViewModel _instance = null;
    /// <summary>
    /// Creates the model, and so subscribes all its handlers, the first time it is read.
    /// </summary>
    public static GarageViewModel Instance
    {
        get
        {
            if (_instance == null)
                _instance = new GarageViewModel();
            return _instance;
        }
    }

    /// <summary>
    /// Init calls InitDelegate, which is why just reading Instance attaches the network handlers.
    /// </summary>
    private GarageViewModel()
    {
        Init();
    }

    private void Init()
    {
        InitDelegate();
    }

    /// <summary>
    /// Detaches the handlers attached by InitDelegate from the RefitAction and BackPackModel
    /// events.
    /// </summary>
    public void Unit()
    {
        RefitAction.Instance.onReceiveCarInfos -= OnReceiveCarList;
        RefitAction.Instance.onReceiveDeviceUpgrade -= OnReceiveRefitCar;
        RefitAction.Instance.onReceiveStarUpgrade -= OnReceiveStarUpgrade;
        RefitAction.Instance.onReceiveCarUpgradeNormal -= OnReceiveCarUpradeNormal;
        RefitAction.Instance.onChangeCarOk -= OnReceiveDrivingCarChange;
        RefitAction.Instance.onCarChipUnlock = OnReceiveCarChipUnlockOrUpgrade;
        RefitAction.Instance.onReceiveCarComposeOK -= OnReceiveCarUnlock;
        RefitAction.Instance.onReceiveCarMaintain -= RecieveCarMaintain;
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= onReceivePersonBagUpdate;
    }

    /// <summary>
    /// Some callbacks are assigned with =, which replaces any other handler on them. The others are
    /// removed and then added, so calling this again leaves one copy of this handler and keeps
    /// other subscribers.
    /// </summary>
    public void InitDelegate()
    {
        RefitAction.Instance.onReceiveCarInfos = OnReceiveCarList;
        RefitAction.Instance.onReceiveDeviceUpgrade = OnReceiveRefitCar;
        RefitAction.Instance.onReceiveStarUpgrade = OnReceiveStarUpgrade;
        RefitAction.Instance.onReceiveCarUpgradeNormal = OnReceiveCarUpradeNormal;

        RefitAction.Instance.onChangeCarOk -= OnReceiveDrivingCarChange;
        RefitAction.Instance.onChangeCarOk += OnReceiveDrivingCarChange;

        RefitAction.Instance.onCarChipUnlock = OnReceiveCarChipUnlockOrUpgrade;
        RefitAction.Instance.onReceiveCarComposeOK = OnReceiveCarUnlock;

        RefitAction.Instance.onReceiveNewCarNotice -= OnReceiveNewCarNotice;
        RefitAction.Instance.onReceiveNewCarNotice += OnReceiveNewCarNotice;

        RefitAction.Instance.onReceiveCarMaintain -= RecieveCarMaintain;
        RefitAction.Instance.onReceiveCarMaintain += RecieveCarMaintain;

        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= onReceivePersonBagUpdate;
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal += onReceivePersonBagUpdate;
    }

    #region 升级功能函数
    // 通过车辆ID获得当前车辆
    public CarVO GetCarVo(int carId)
    {
        // Scans the merged list, so it also finds unowned cars that were built from config. It
        // returns the first car with that id, or null.
        foreach (var item in _allCarVOList)
        {
            if (carId == item.car_id)
                return item;
        }
        return null;
    }

    /// <summary>
    /// Works on the global player car list, not the garage lists. A car already there gets the new
    /// values through Copy. Otherwise the given object itself is appended.
    /// </summary>
    public void UpdateCarVo(CarVO newCarVo)
    {
        List<CarVO> playerCarList = CarRaceGlobal.GlobalData.Instance.PlayerInfo.carList;
        CarVO carVo = playerCarList.Find((carV) => { return carV.car_id == newCarVo.car_id; });
        if (carVo != null)
        {
            carVo.Copy(newCarVo);
        }
        else
        {
            playerCarList.Add(newCarVo);
        }
    }

    // 请求车辆改装
    public void RequestRefitCar(ref string strError,DeviceType dt, UpgradeType type, int refitTime = 1)
    {
        // Acts on ShowCar, not on a car passed in. With no matching device in the bag it sets the
        // error text and sends nothing. On success strError is left untouched.
        int deviceNum = ShowCar.GetBagDeviceCount(dt, type);
        if (deviceNum <= 0)
        {
            strError = Singleton<UIText>.Instance.GetTextValue("GarageScene_RefitPrefab_RefitPartNotEnough");
            return;
        }

        // The server reply comes back through onReceiveDeviceUpgrade into OnReceiveRefitCar.
        CarSend.RequestStrengthenPart(ShowCar.car_id, dt, type, refitTime);
        return;
    }

    // 请求车辆升星（全部组装）
    public void RequestStarLevelUp(int carId, ref string strError, bool isTest = false)
    {
        // Uses ShowCar; the carId argument is not read. The test path checks only the six-star cap
        // before sending.
        CarVO carVO = ShowCar;

        if (isTest)
        {
            if (carVO.starLevel >= 6)
            {
                strError = Singleton<UIText>.Instance.GetTextValue("GarageScene_RefitPrefab_HadSixStar");
                return;
            }
            CarSend.ReqestCarStartLevelUp(carVO.car_id, isTest);
            // The callback shows a data-failure toast. A reply in OnReceiveStarUpgrade dismisses
            // this loading indicator.
            Loading.ShowSimple(15, false, () =>
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GET_CAR_Data_FAILED"), 2f, ToastMark.correct);
            });
            return;
        }
        int starLevel = carVO.starLevel;
        if (starLevel >= 6)
        {
            strError = Singleton<UIText>.Instance.GetTextValue("GarageScene_RefitPrefab_HadSixStar");
            return;
        }

        // The checks run in order: star cap, refit completion, shard count, then price. The first
        // one that fails sets strError and stops.
        if (!carVO.CanStarUpgrade())
        {
            strError = Singleton<UIText>.Instance.GetTextValue("GarageScene_RefitPrefab_RefitNotFinish");
            return;
        }

        // 星级碎片数量不足
        int bagSpallCount = carVO.GetBagSpallCount();
        int needSpallCount = carVO.GetNeedSpallCount();
        if (bagSpallCount < needSpallCount)
        {
            strError = Singleton<UIText>.Instance.GetTextValue("GarageScene_RefitPrefab_StarUpgradePartNotEnough");
            return;
        }
        MoneyType moneyType = MoneyType.GOLD;
        int moneyValue = 99999999;
        // The price type and amount come back through the ref parameters and are then checked
        // against the player's money.
        carVO.GetNextStarPrice(ref moneyType, ref moneyValue);
        bool moneyEnough = UtilsEx.HasEnoughMoney(moneyType, moneyValue, false, null, null, null, true);
        if (!moneyEnough)
        {
            // Returns without sending and with an empty message, so the message alone does not
            // show whether a request went out.
            strError = string.Empty;
            return;
        }


        // 发送请求
        CarSend.ReqestCarStartLevelUp(carVO.car_id, isTest);
        Loading.ShowSimple(15, false, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GET_CAR_Data_FAILED"), 2f, ToastMark.correct);
        });
    }

    // 请求车辆等级提升
    public void RequestCarLevelUp(ref string strError, bool isTest = false)
    {
        // The test path checks only next-level availability and player level, then sends.
        CarVO vo = ShowCar;

        if (isTest)
        {
            if (IsCanCarUpgrade(vo, ref strError) == false)
                return;
            CarSend.RequestCarUpgradeNormal(vo.car_id, isTest);
            Loading.ShowForNet();
            return;
        }

        if (IsCanCarUpgrade(vo, ref strError) == false)
            return;

        // 十个全组装，且星级满级
        if (!vo.CanCarUpgrade())
        {
            strError = Singleton<UIText>.Instance.GetTextValue("Garage_RefitRepack_CanNotCarUpgrade");
            return;
        }

        // 检测
        CarUpgradeInfoVo upgradeInfoVo = vo.GetUpgradeInfo();

        // The send is wrapped so it can go to HasEnoughMoney as a callback and also run directly
        // when the money check returns true.
        Action openWindow = () =>
        {
            CarSend.RequestCarUpgradeNormal(vo.car_id, isTest);
            Loading.ShowForNet();
        };
        bool moneyEnough = UtilsEx.HasEnoughMoney(upgradeInfoVo.priceType, upgradeInfoVo.priceValue, true, openWindow, null, null, true);
        if (moneyEnough)
        {
            openWindow.Invoke();
        }
        return;
    }

    /// <summary>
    /// 请求改变当前驾驶的车辆
    /// </summary>
    public void RequestChangeDrivingCar(int carId)
    {
        // The reply handler OnReceiveDrivingCarChange makes ShowCar the driving car, not this
        // carId. ShowCar should therefore still be this car when the reply arrives.
        PersonInfoSender.RequestCurrentCar(carId);
    }

    // 请求芯片研究升级
    public void RequestChipTechUpgrade(int skillId, int count)
    {
        CarSend.SendChipTechUpgrade(skillId, count);
    }

    public void RequestCarUnlock(int carId)
    {
        // The server reply comes back through onReceiveCarComposeOK into OnReceiveCarUnlock.
        CarSend.RequestCarUnlock(carId);
    }

    /// <summary>
    /// An upgrade can change a car's id, so oldCarId finds the slot to replace. A clone is stored,
    /// so later edits to vo do not reach the global list. If no entry has oldCarId, nothing
    /// changes; UpdateCarVo appends instead.
    /// </summary>
    public void UpdateCarInfoToPlayerCarList(CarVO vo, int oldCarId)
    {
        CarVO copyNewCar = vo.Clone() as CarVO;
        List<CarVO> carList = CarRaceGlobal.GlobalData.Instance.PlayerInfo.carList;
        for (int i = 0; i < carList.Count; ++i)
        {
            if (carList[i].car_id == oldCarId)
            {
                carList[i] = copyNewCar;
                // The global current car is swapped too when it was the replaced car, so both
                // references stay the same object.
                if (CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar.car_id == oldCarId)
                    CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar = copyNewCar;
                break;
            }
        }
    }
    #endregion


    #endregion

    #region 响应函数

    // 接收到所有车辆信息的返回
    void OnReceiveCarList(List<CarVO> list)
    {
        // The list object from the response is kept as is, not copied.
        ownCarList = list;

        // 自己有和没有的车辆信息
        UpdateAllCarList();

        // 初始当天正在驾驶的车辆id
        DrivingCar = CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar;

        // The driving car's id is looked up in the merged list so the garage opens on that car.
        _indexOfAllCarList = GetIndexOfCar(DrivingCar, AllCarVOList);

        if (_indexOfAllCarList < 0 || _indexOfAllCarList >= _allCarVOList.Count)
        {
            D.LogError("something wrong when get index of current driving car");
            _indexOfAllCarList = 0;
        }

        if (_delegateOnReceiveCarInfosOK != null)
            _delegateOnReceiveCarInfosOK(_allCarVOList);
    }

    // 接收到改装发来的返回
    void OnReceiveRefitCar(List<int> results, CarVO vo, bool bSuccess)
    {
        // Only the six level fields are copied from the response onto ShowCar, which assumes the
        // reply is for the shown car. The hook fires on success and on failure.
        if (bSuccess)
        {
            CarVO CarVO = ShowCar;

            CarVO.maxSpeedLevel = vo.maxSpeedLevel;
            CarVO.steerLevel = vo.steerLevel;
            CarVO.gasCollectionLevel = vo.gasCollectionLevel;
            CarVO.bigPowerLevel = vo.bigPowerLevel;
            CarVO.accSpeedLevel = vo.accSpeedLevel;
            CarVO.driftLevel = vo.driftLevel;
            // Notifies the gold-gamble tip after a successful refit.
            tipGoldGamble.Click(5, false, 1);

            // The id is unchanged by a refit, so ShowCar's own id locates its slot in the global
            // list.
            UpdateCarInfoToPlayerCarList(ShowCar,CarVO.car_id);
        }

        if (_delegateOnRefitCar != null)
            _delegateOnRefitCar(results, ShowCar, bSuccess);
    }

    // 接收到车辆升星发来的返回
    void OnReceiveStarUpgrade(bool result, int carId, int starLevel)
    {
        // Both branches dismiss the loading indicator started by RequestStarLevelUp. Only success
        // writes the new star level to ShowCar and the global list.
        if (result == false)
        {
            Loading.DismissSimple();
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("GarageStarUpgradeFail"), 2f, ToastMark.correct);
        }
        else
        {
            ShowCar.starLevel = starLevel;
            UpdateCarInfoToPlayerCarList(ShowCar, carId);
            Loading.DismissSimple();
        }

        if (_delegateOnStarUpgrade != null)
            _delegateOnStarUpgrade(result, carId, starLevel);
    }

    // 接收到一般车辆升级发来的返回
    void OnReceiveCarUpradeNormal(int result, CarVO vo, int oldCarId)
    {
        if (ShowCar == null)
            return;
        // 关闭圆圈圈
        Loading.DismissSimple();
        // On failure the hook is not called and the car lists stay as they were.
        if (result != 0 || vo == null)
        {
            string sMsg = "GarageScene_RefitPrefab_CarUpgradeFail";
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue(sMsg), MsgBoxType.OK_ONLY, null);
            return;
        }

        // The end time and equipped suit parts are carried over from the shown car onto the new
        // object before that object takes its place.
        vo.end_time = ShowCar.end_time;
        vo.equipSuitPartIds.Clear();
        vo.equipSuitPartIds.AddRange(ShowCar.equipSuitPartIds);
        // The slot is found by the old id. After the rebuild the index is found by the new id,
        // because an upgrade may change it: for example, car 201 becoming 202 is found at 201,
        // replaced, then looked up as 202.
        int index = GetIndexOfCar(ShowCar, ownCarList);
        ownCarList[index] = vo;

        UpdateAllCarList();
        _indexOfAllCarList = GetIndexOfCar(vo.car_id, AllCarVOList);

        // ShowCar now resolves to vo, so fail counts are reset on the new object.
        ShowCar.ResetAllFailCount();

        Singleton<SoundUtily>.Instance.PlayCarUpgrade();

        // Keeps DrivingCar on the upgraded object if the upgraded car was the one being driven.
        if (oldCarId == DrivingCar.car_id)
        {
            DrivingCar = ShowCar;
        }

        UpdateCarInfoToPlayerCarList(ShowCar, oldCarId);

        if (_delegateOnCarUpgradeNormal != null)
            _delegateOnCarUpgradeNormal(result, vo, oldCarId);
    }

    void OnReceiveDrivingCarChange(int result, bool isHideTip)
    {
        if (result == 0)
        {
            // The global current car gets a clone, while DrivingCar refers to the merged-list
            // object itself.
            CarRaceGlobal.GlobalData.Instance.PlayerInfo.currentCar = ShowCar.Clone() as CarVO;
            DrivingCar = ShowCar;
        }

        if (_delegateOnReceiveDrivingCarChange != null)
            _delegateOnReceiveDrivingCarChange(result, isHideTip);
    }

    void OnReceiveCarChipUnlockOrUpgrade(int result, ChipVo chipVo)
    {
        if (result == 0)
        {
            // Slots are 1-based. Slot 1 writes index 0 of ChipSkillLevels.
            ShowCar.ChipSkillLevels[chipVo.Slot - 1] = chipVo.Level;
        }
        else
        {
            // 失败
            D.LogError("操作失败，请检查");
        }

        // The hook fires on both outcomes, with the result code last.
        if (_delegateOnReceiveCarChipUnlockOrUpgrade != null)
            _delegateOnReceiveCarChipUnlockOrUpgrade(chipVo.Slot, chipVo.CarId, chipVo.Level, result);
    }

    void RecieveCarMaintain(bool result, int carId, int addHour, int endTime)
    {
        if (result)
        {
            this.isNeedUpdateSourceBook = true;
            // The update is applied only when the reply matches the shown car. A mismatch is
            // logged and the hook still fires.
            if (carId != ShowCar.car_id)
            {
                D.LogError("receive a wrong car id");
            }
            else
            {
                ShowCar.end_time = endTime;
                if (endTime == 0)     // 保养时间到期，车辆变成了实验车，使用原来的数据中的appearance
                {
                    ShowCar.realCarName = string.Empty;

                    // The rebuild re-sorts the list after the end time changes, and the index is
                    // found again by id so ShowCar stays on this car.
                    UpdateAllCarList();
                    _indexOfAllCarList = GetIndexOfCar(carId, AllCarVOList);
                }
            }
        }

        if (_delegateOnReceiveCarMaintain != null)
            _delegateOnReceiveCarMaintain(result, carId, addHour, endTime);
    }

    void AnalyzeDeviceStateOfCar()
    {
    }

    /// <summary>
    /// 收到服务器解锁车辆
    /// </summary>
    void OnReceiveCarUnlock(int result, int carId, int endTime)
    {
        if (result == 0)
        {
            // Builds the car from its id and the server end time. carId must not already be in
            // ownCarList, since AddCarToDataSources adds by id with Dictionary.Add, which throws
            // on a repeated key.
            CarVO carModel = new CarVO(carId);
            carModel.end_time = endTime;
            carModel.IsCarLock = false;
            ownCarList.Add(carModel);

            UpdateAllCarList();
            // Moves the selection to the unlocked car.
            _indexOfAllCarList = GetIndexOfCar(carModel, AllCarVOList);
        }
        if (_delegateOnReceiveCarUnlock != null)
            _delegateOnReceiveCarUnlock(result, carId);
    }

    void OnReceiveNewCarNotice(CarVO carVO)
    {
        bool isNewCar = true;
        // A car with a known id replaces its old entry. Any other car is appended, and only that
        // case sets the source-book flag.
        for (int i = 0; i < ownCarList.Count; ++i)
        {
            if (ownCarList[i].car_id == carVO.car_id)
            {
                ownCarList[i] = carVO;
                isNewCar = false;
                break;
            }
        }
        // The shown car's id is read before the rebuild so the view can return to the same car
        // after the list is reordered.
        int showCarId = ShowCar.car_id;
        if (isNewCar)
        {
            isNeedUpdateSourceBook = true;
            ownCarList.Add(carVO);
        }

        UpdateAllCarList();
        _indexOfAllCarList = GetIndexOfCar(showCarId, AllCarVOList);

        if (_delegateOnReceiveNewCar != null)
            _delegateOnReceiveNewCar(carVO);
    }

    /// <summary>
    /// While false, NewCarMessageEvent drops incoming car events.
    /// </summary>
    public bool IsReceiveNewCarEvent{get;set;}

    /// <summary>
    /// While true, events pile up in carIds and endTimes until NewCarEventPop sends them.
    /// </summary>
    public bool NewCarEventLock { get; set; }

    /// <summary>
    /// Kept parallel with endTimes: entry i of both lists belongs to the same event.
    /// </summary>
    private List<int> carIds = new List<int>();
    private List<int> endTimes = new List<int>();

    public void NewCarMessageEvent(int carId, int endTime)
    {
        if (!IsReceiveNewCarEvent)
        {
            return;
        }

        // The event is queued first. When the lock is off, the whole queue is sent right away and
        // then emptied.
        carIds.Add(carId);
        endTimes.Add(endTime);

        // 打开 游戏窗口 而且 解除锁
        if (!NewCarEventLock)
        {
            WindowPriorityMessageQueue.SendCarShowMessage(carIds, endTimes);
            carIds.Clear();
            endTimes.Clear();
        }
    }

    /// <summary>
    /// Sends any pending cars together with the finish callback. When nothing is pending, the
    /// callback runs at once, so callers reach their continuation on either branch.
    /// </summary>
    public void NewCarEventPop(Action onFinishShowNewCar = null)
    {
        if (carIds.Count > 0)//有车可以展示 不管是哪条路过来的
        {
            WindowPriorityMessageQueue.SendCarShowMessage(carIds, endTimes, onFinishShowNewCar);
            carIds.Clear();
            endTimes.Clear();
        }
        else if (onFinishShowNewCar != null)
            onFinishShowNewCar();
    }

    /// <summary>
    /// The bag details are not passed on; subscribers only learn that the bag changed and must
    /// query it themselves.
    /// </summary>
    void onReceivePersonBagUpdate(int type, int place, PersonInfo_BagItemVo itemData, UpdateItemType updateType)
    {
        if (_delegateOnBagUpdate != null)
            _delegateOnBagUpdate();
    }

    /// <summary>
    /// Starts as an empty lambda so OnResponseEquipSuitPart can call it without a null check.
    /// Replace it rather than set it to null.
    /// </summary>
    public Action<int, int> callbackOfEquipSuitPart = (int result,int suitPartId)=>
    {
    };

    // 响应 区分是不是当前的SlotPanel. 
    public void OnResponseEquipSuitPart(NetModule.NetPacket pack)
    {
        // An rtCode of 0 means success and marks the source book for update. The callback receives
        // the code and item id either way.
        int rtCode = (int)pack.GetField("rtCode");
        int  itemId= pack.GetField<int>("itemId");
        if (rtCode == 0)
        {
            this.isNeedUpdateSourceBook = true;
        }
        callbackOfEquipSuitPart(rtCode, itemId);
    }

    #endregion

    #region 数据和排序相关

    /// <summary>
    /// Field initializers run before the constructor, so TipManager must be ready when Instance is
    /// first read.
    /// </summary>
    private Tip tipGoldGamble = Singleton<TipManager>.Instance.GetTip(FocusId.GoldGambleFocus);
    private Tip tipTech = Singleton<TipManager>.Instance.GetTip(FocusId.TechNologyFocus);

    // 自身有的和没有的全部车辆整理
    private void UpdateAllCarList()
    {
        // 清空数据
        _allCarVOList.Clear();
        // The list and both dictionaries are rebuilt together from ownCarList and the car config.
        // The dictionaries are cleared here so their Add calls do not meet keys from the previous
        // build.
        allCarVODicByQuality.Clear();
        allCarVODicById.Clear();

        // The key is car_id / 10 as a string, so ids that differ only in the last digit share one
        // key. For example, owning 1012 gives key "101", which keeps config entries 1011 and 1013
        // out of the unowned section.
        List<string> ownCarIdList = new List<string>();      // 用车的ID前两位来区分是哪一种车
        List<CarVO> noCarList = new List<CarVO>();           // 图鉴所有未拥有的车辆
        List<CarVO> temCarList = new List<CarVO>();          // 暂时存储当前玩家拥有的车辆

        // 第一步：对于玩家显示已拥有的车辆
        for (int i = 0; i < ownCarList.Count; ++i)
        {
            CarVO carVO = ownCarList[i];
            carVO.IsHave = true;
            // Expired owned cars go into the unowned group but keep IsHave true.
            bool hasTimeOut = UtilsEx.IsTimeOut(carVO.end_time);
            // 已经过期的车辆显示到图鉴界面
            if (hasTimeOut)
            {
                noCarList.Add(carVO);
            }
            else
            {
                temCarList.Add(carVO);
            }

            string showId = string.Empty + carVO.car_id / 10;
            ownCarIdList.Add(showId);
        }

        // 排序，先显示为品级，后续需要修改为显示当前剩余时间的
        temCarList.Sort(SortCarByHaveOwn);

        // 先添加已经租赁的车辆
        for (int j = 0; j < temCarList.Count; ++j)
        {
            // Owned, unexpired cars come first in the merged list, in SortCarByHaveOwn order, and
            // are registered as owned.
            temCarList[j].IsCarLock = false;
            AddCarToDataSources(temCarList[j], true);
            _allCarVOList.Add(temCarList[j]);
        }

        // 第二步：对于玩家显示未拥有的车辆
        foreach (var item in CarItemConfig.GetInstance().m_Defines)
        {
            // Only config ids whose key is not yet taken create a new entry.
            string showId = string.Empty + item.Key / 10;
            if (ownCarIdList.Contains(showId) == false)
            {
                CarVO carVO = new CarVO(item.Key);
                // This check comes before the key is recorded, so a hidden id does not block a
                // later id of the same group from being shown.
                if (carVO.isShowInSourceBook == false)
                    continue;
                carVO.IsHave = false;                   // 玩家暂时没有拥有此车辆
                // Recording the key means only the first shown config id of each group gets an
                // entry.
                ownCarIdList.Add(showId);
                carVO.IsCarLock = false;
                noCarList.Add(carVO);
            }
        }

        // 未拥有的车辆排序，首先根据是否正在租赁中，然后和已拥有的车辆不同，按展示品级排列
        noCarList.Sort(SortCarByHaveOwn);

        // 然后添加暂时玩家没有的车辆
        for (int j = 0; j < noCarList.Count; ++j)
        {
            // Unowned and expired cars follow the owned ones. Passing IsHave through keeps expired
            // owned cars marked as owned in the dictionaries.
            noCarList[j].IsCarLock = false;
            AddCarToDataSources(noCarList[j], noCarList[j].IsHave);
            _allCarVOList.Add(noCarList[j]);
        }
    }

    /// <summary>
    /// 增加数据来源，第一个用于判断是不是已经有拥有值，第二个是展示的品阶Dictionary,此函数中根据是否拥有产生两个序列
    /// </summary>
    /// <param name="carVO"></param>
    /// <param name="isHave"></param>
    private void AddCarToDataSources(CarVO carVO, bool isHave)
    {
        // Dictionary.Add throws if the id is already present. Each quality bucket is created on
        // first use and fills in the order cars arrive, which is the sorted order.
        carVO.IsHave = isHave;
        // 按类型区分的数据来源
        CarQualityClass quality = carVO.carInfo.m_carQuality;

        // 根据Id获取Vo
        allCarVODicById.Add(carVO.car_id, carVO);

        if (!allCarVODicByQuality.ContainsKey(quality))
        {
            allCarVODicByQuality.Add(quality, new List<CarVO>());
        }
        allCarVODicByQuality[quality].Add(carVO);
    }

    // 为AllCarList做一个简单的排序，优先选择拥有的并且在租赁期内的车，然后按品级和id由高到低排序，
    int SortCarByHaveOwn(CarVO car1, CarVO car2)
    {
        // A car counts as active when it is owned and not timed out, and active cars sort first.
        bool limitCar1 = UtilsEx.IsTimeOut(car1.end_time);
        bool limitCar2 = UtilsEx.IsTimeOut(car2.end_time);
        bool isHave1 = car1.IsHave && !limitCar1;
        bool isHave2 = car2.IsHave && !limitCar2;
        // Within the same group, higher quality sorts first. With equal quality, equal end times
        // sort by lower id. An end time of 0 sorts after any nonzero one. Otherwise the earlier
        // end time comes first. For example, end times 500 and 0 at equal quality put the 500 car
        // first.
        if (isHave1 == isHave2)
        {
            int result = 0;
            if (car1.carInfo.m_carQuality == car2.carInfo.m_carQuality)
            {
                if (car1.end_time == car2.end_time)
                    result = car1.car_id == car2.car_id ? 0 : (car1.car_id < car2.car_id ? -1 : 1);
                else if (car1.end_time == 0)
                {
                    result = 1;
                }
                else if (car2.end_time == 0)
                {
                    result = -1;
                }
                else
                {
                    result = car1.end_time < car2.end_time ? -1 : 1;
                }
            }
            else
                result = car1.carInfo.m_carQuality > car2.carInfo.m_carQuality ? -1 : 1;
            return result;                                      // ----------------------------降序
        }
        else
        {
            return isHave1 ? -1 : 1;                            // ----------------------------降序
        }
    }

    // 为车辆的展示排序，优先选择拥有的并且在租赁期内的车，然后按剩余时长排序
    int SortCarByLimitTime(CarVO car1, CarVO car2)
    {
        // The fallback order is higher quality first, then lower id first.
        int result = 0;
        if (car1.carInfo.m_carQuality == car2.carInfo.m_carQuality)
            result = car1.car_id == car2.car_id ? 0 : (car1.car_id < car2.car_id ? -1 : 1);
        else
            result = car1.carInfo.m_carQuality > car2.carInfo.m_carQuality ? -1 : 1;

        bool isTimeout1 = false;
        bool isTimeOut2 = false;

        // Only the out flag is used; the returned time is ignored.
        UtilsEx.GetLeftTime(car1.end_time, out isTimeout1);
        UtilsEx.GetLeftTime(car2.end_time, out isTimeOut2);

        // Between an owned and an unowned car, the unowned one sorts first. Among owned cars,
        // unexpired ones come first. Among two unexpired cars, experience cars come first, then,
        // among non-experience cars, time-limited ones.
        if (car1.IsHave == car2.IsHave)
        {
            if (car1.IsHave)
            {
                if (isTimeout1 == isTimeOut2)
                {
                    // 不超时排序规则:拥有并且在租赁期内按临时车-》玩家车-》品阶
                    if (!isTimeout1)
                    {
                        if (car1.isExperience == car2.isExperience)// 临时购买=玩家购买
                        {
                            // 短期非临时购买车>常规车辆排序
                            if (!car1.isExperience && (car1.IsTimeLimitCar() != car2.IsTimeLimitCar()))
                                return car1.IsTimeLimitCar() ? -1 : 1;
                        }
                        else
                        {
                            return car1.isExperience ? -1 : 1;
                        }
                    }
                }
                else
                {
                    return isTimeout1 ? 1 : -1;     // 拥有并且在租赁期内的车优先展示
                }
            }
        }
        else
        {
            return car1.IsHave ? 1 : -1;
        }
        return result;
    }

    // 按品级由高到低排序
    int SortCarByQuality(CarVO car1, CarVO car2)
    {
        // Unlike the other comparers, equal quality here orders by higher id first.
        int result = car1.car_id == car2.car_id ? 0 : (car1.car_id < car2.car_id ? 1 : -1);
        if (car1.carInfo.m_carQuality != car2.carInfo.m_carQuality)
        {
            return car1.carInfo.m_carQuality < car2.carInfo.m_carQuality ? 1 : -1;
        }
        return result;
    }

    public bool IsCanCarUpgrade(CarVO carVO, ref string strError)
    {
        // 角色满级
        if (!IsOpenNextLevel(carVO, ref strError))
            return false;

        // 检查是否解锁
        // 1.解锁级别 隐藏入口
        int playerLevel = (int)CarRaceGlobal.GlobalData.Instance.PlayerInfo.Level;
        // The required player level comes from the level class of the next car id. It is enforced
        // only while GlobalConfig.IsOpenNewFeature is true.
        int maxId = carVO.GetNextCarId();
        CarLevelClass maxLevel = GetCarClassById(maxId);
        int limitLevel = RefitUtily.Instance.CarUpgradeLevel(maxLevel);
        if (GlobalConfig.IsOpenNewFeature && playerLevel < limitLevel)
        {
            strError = string.Format(Singleton<UIText>.Instance.GetTextValue("NewFeatureOpenByPlayerLevel"), limitLevel);
            return false;
        }
        return true;
    }

    public bool IsOpenNextLevel(CarVO carVO, ref string strError)
    {
        int maxId = carVO.GetNextCarId();
        // A next id of zero or below means the car is at its top level.
        if (maxId <= 0)
        {
            strError = Singleton<UIText>.Instance.GetTextValue("Garage_RefitRepack_CarUpgrade_MaxLevel_Fail");
            return false;
        }

        return true;
    }

    // bool参数表示是前一个还是下一个
    public void OnChangeRefitCar(bool isNext)
    {
        if (_delegateOnRefittingCarChanged != null)
            _delegateOnRefittingCarChanged();
    }

    public void OnChangeShowCar(bool isNext)
    {
        if (isNext)
        {
            // The field is changed in place and then wrapped. With 5 cars, index 4 becomes 5 and
            // wraps to (5+5)%5=0. Index 0 becomes -1 and wraps to 4.
            _indexOfAllCarList = CycleCarIndex(_indexOfAllCarList += 1, AllCarVOList);
        }
        else
        {
            _indexOfAllCarList = CycleCarIndex(_indexOfAllCarList -= 1, AllCarVOList);
        }
    }

    // 无论是展示的，还是正在改装是车辆，都循环的获取下一个
    public int GetIndexOfCar(CarVO vo, List<CarVO> carList)
    {
        if (carList == null)
            return -1;
        // Matches by car_id, so a freshly built object still finds its car. Null entries are
        // skipped, and -1 means no match.
        int index = carList.FindIndex((lhs) =>
        {
            if (lhs == null)
                return false;
            return lhs.car_id == vo.car_id;
        });

        return index;
    }

    public int GetIndexOfCar(int carId, List<CarVO> carList)
    {
        if (carList == null)
            return -1;
        int index = carList.FindIndex((lhs) =>
        {
            if (lhs == null)
                return false;
            return lhs.car_id == carId;
        });

        return index;
    }

    int CycleCarIndex(int incrementIndex, List<CarVO> carList)
    {
        if (carList.Count <= 0)
        {
            D.LogError("GarageCarChoice.Count <= 0");
            return -1;
        }
        int listCount = carList.Count;
        // Adding the count first keeps a step back from 0 non-negative. This holds for any index
        // down to -listCount.
        return (incrementIndex + listCount) % listCount;
    }

    #endregion

    #region 辅助函数
    public CarLevelClass GetCarClassById(int _templateId)
    {
        // Returns R1 when the template id is not found in ItemTemplateConfig.
        CarLevelClass CarLevelClass = CarLevelClass.R1;
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetItemById(_templateId);

        if (info != null)
        {
            CarLevelClass = info.m_itemClass;
        }
        return CarLevelClass;

    }
    /// <summary>
    /// 根据品级返回名字的颜色  改到辅助函数中
    /// </summary>
    /// <returns></returns>
    public string GetCarNameColorByLevel()
    {
        // Uses the same quality-to-code mapping as the overload below, applied to ShowCar's
        // quality.
        CarVO CarVO = ShowCar;
        string strNameColor = string.Empty;
        switch (CarVO.carInfo.m_carQuality)
        {
            // S and any quality not listed share the same code.
            case CarQualityClass.C: strNameColor = "[60D92B]"; break;
            case CarQualityClass.B: strNameColor = "[019DFF]"; break;
            case CarQualityClass.A: strNameColor = "[D200FF]"; break;
            case CarQualityClass.S: strNameColor = "[FFD955]"; break;
            case CarQualityClass.X: strNameColor = "[EB1815]"; break;
            default: strNameColor = "[FFD955]"; break;
        }

        return strNameColor;
    }

    public string GetCarNameColorByLevel(CarQualityClass m_carQuality)
    {
        string strNameColor = string.Empty;
        switch (m_carQuality)
        {
            case CarQualityClass.C: strNameColor = "[60D92B]"; break;
            case CarQualityClass.B: strNameColor = "[019DFF]"; break;
            case CarQualityClass.A: strNameColor = "[D200FF]"; break;
            case CarQualityClass.S: strNameColor = "[FFD955]"; break;
            case CarQualityClass.X: strNameColor = "[EB1815]"; break;
            default: strNameColor = "[FFD955]"; break;
        }

        return strNameColor;
    }

    public string GetCarLevelIconName(CarLevelClass carLevel)
    {
        // Drops the first character of the enum name and subtracts one from the number left. R1
        // gives suffix 0. int.Parse throws if the rest of the name is not a number.
        string strLevel = carLevel.ToString().Substring(1);
        int level = int.Parse(strLevel) - 1;

        return "GarageScene_Rjishuzi_Background_Normal" + level.ToString();
    }

    public string GetCarRankIconName(CarVO carVO)
    {
        // Builds the name from the quality enum's name. Quality S gives
        // "Common_Sico_Background_Normal".
        string strIconName = string.Format("Common_{0}ico_Background_Normal", carVO.carInfo.m_carQuality.ToString());
        return strIconName;
    }

    public string GetCarSpallInfo(CarVO carVO)
    {
        int spallId = carVO.GetSpallId();
        int needCount = carVO.GetNeedSpallCount();
        int bagCount = carVO.GetBagSpallCount();
        // Formatted as bag count over needed count, for example "3/10".
        string strCount = bagCount + "/" + needCount;
        return strCount;
    }

    #endregion

    /// <summary>
    /// Clears four of the UI hooks and detaches this model from the network callbacks. The
    /// singleton itself remains, so InitDelegate must be called again before responses reach it.
    /// </summary>
    public void Destory()
    {
        // 清空所有的回调函数
        _delegateOnReceiveCarInfosOK = null;
        _delegateOnRefitCar = null;
        _delegateOnStarUpgrade = null;
        _delegateOnCarUpgradeNormal = null;

        RefitAction.Instance.onChangeCarOk -= OnReceiveDrivingCarChange;

        RefitAction.Instance.onReceiveCarInfos = null;
        RefitAction.Instance.onReceiveDeviceUpgrade = null;
        RefitAction.Instance.onReceiveStarUpgrade = null;
        RefitAction.Instance.onReceiveCarUpgradeNormal = null;
        RefitAction.Instance.onCarChipUnlock = null;
        RefitAction.Instance.onReceiveCarComposeOK = null;

        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= onReceivePersonBagUpdate;

        RefitAction.Instance.onReceiveCarMaintain -= RecieveCarMaintain;
    }

}
