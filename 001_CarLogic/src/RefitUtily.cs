/*
 * Maps car stat types to device types in both directions, fetches another player's car list
 * through a chain of server requests, and turns car config values into display numbers.
 * RequestCarList subscribes two handlers to the shared RefitAction events and asks for the id
 * list. onReceiveCarIds and onReceiveCarInfo then request one car at a time until every id has
 * answered, and finally the caller's callback runs, followed by onRequestCarFinish, which removes
 * the handlers. The request state (player id, id array, index and collected list) lives on the
 * single instance, so starting a second request before the first ends resets that shared state.
 * Each stat Digit value divided by 500 gives its Percent value, and GetPerformance picks the pair
 * for a device type and level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CarRaceGlobal;

public class RefitUtily
{
    /// <summary>
    /// ToBasicType is the exact inverse of ToDeviceType, so the six pairs must be changed in both
    /// maps together.
    /// </summary>
    public static Dictionary<CarBaseInfoType, DeviceType> ToDeviceType = new Dictionary<CarBaseInfoType, DeviceType>();
    public static Dictionary<DeviceType, CarBaseInfoType> ToBasicType = new Dictionary<DeviceType, CarBaseInfoType>();
    static RefitUtily instance = null;

    /// <summary>
    /// -1 means no request is in progress; RequestCarList sets it and onRequestCarFinish resets it.
    /// </summary>
    private int playerId = -1;                                              // 请求车辆列表的玩家Id
    private System.Action<bool, List<CarVO>> requestCarFinish;              // 请求车辆列表完成的回调
    private int[] carIds;
    private int carIdsIndex = 0;

    /// <summary>
    /// Collects the replies for the current request; this same list object is passed to the
    /// callback and is cleared by the next RequestCarList.
    /// </summary>
    private List<CarVO> list = new List<CarVO>();

    private RefitUtily()
    {
    }

    /// <summary>
    /// Runs once, before the type is first used; Dictionary.Add throws on a repeated key, so each
    /// key may appear only once per map.
    /// </summary>
    static RefitUtily()
    {
        ToDeviceType.Add(CarBaseInfoType.MaxSpeed, DeviceType.LineSpeed);      // 最高巡航时速
        ToDeviceType.Add(CarBaseInfoType.Steer, DeviceType.JetPower);          // 噴射功率
        ToDeviceType.Add(CarBaseInfoType.AccSpeed, DeviceType.AccPower);     // 初始加速度
        ToDeviceType.Add(CarBaseInfoType.GasCollection, DeviceType.GasRate);     // 集油效率
        ToDeviceType.Add(CarBaseInfoType.BigPower, DeviceType.JetTime);     // 大加速时间
        ToDeviceType.Add(CarBaseInfoType.Drift, DeviceType.MaxSpeed);

        ToBasicType.Add(DeviceType.LineSpeed, CarBaseInfoType.MaxSpeed);       // 最高巡航时速
        ToBasicType.Add(DeviceType.JetPower, CarBaseInfoType.Steer);           // 噴射功率
        ToBasicType.Add(DeviceType.AccPower, CarBaseInfoType.AccSpeed);        // 初始加速度 
        ToBasicType.Add(DeviceType.GasRate, CarBaseInfoType.GasCollection);    // 集油效率
        ToBasicType.Add(DeviceType.JetTime, CarBaseInfoType.BigPower);    // 大加速时间
        ToBasicType.Add(DeviceType.MaxSpeed, CarBaseInfoType.Drift);
    }

    public static RefitUtily Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RefitUtily();
            }
            return instance;
        }
    }


    /// <summary>
    /// 将DateTime 转换成秒数 以1970年1月1日8：00为起始点
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public int GetSecond(DateTime time)
    {
        // Converts the time to local time and counts seconds from 1970-01-01 08:00 on that clock,
        // so local 1970-01-01 08:01:00 gives 60. Convert.ToInt32 rounds to the nearest second and
        // throws OverflowException when the span is outside int range.
        int second = 0;
        DateTime ls_time = new DateTime(1970, 1, 1, 8, 0, 0); ;
        TimeSpan ls = time.ToLocalTime() - ls_time;
        second = Convert.ToInt32(ls.TotalSeconds);
        return second;
    }

    /// <summary>
    /// 将秒数 转换成时间 
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public DateTime GetDatetime(int time)
    {
        DateTime start = new DateTime(1970, 1, 1, 8, 0, 0);
        // A second is 10,000,000 ticks, and the L suffix makes the product a long so that large
        // counts do not overflow int; 60 gives 1970-01-01 08:01:00, which reverses GetSecond.
        long lTime = start.Ticks + (time * 10000000L);

        DateTime dateTime = new DateTime(lTime);
        // The DateTime built here already holds local time on the same 08:00 base as GetSecond.
        return dateTime;
    }

    /// <summary>
    /// 从GM平台请求车辆列表
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="callback"></param>
    public void RequestCarList(int playerId = -1, System.Action<bool, List<CarVO>> callback = null)
    {
        // An id of zero or below returns at once, with no loading indicator and no call to the
        // callback.
        if (playerId <= 0)
        {
            return;
        }

        requestCarFinish = callback;

        // The cleanup handler is chained after the caller's callback, so on finish the caller runs
        // first and then the indicator closes and the handlers are removed. With a null callback,
        // only the cleanup runs.
        requestCarFinish += onRequestCarFinish;
        list.Clear();
        carIdsIndex = 0;
        RefitUtily.Instance.playerId = playerId;
        // Removing each handler before adding it keeps it subscribed once, even when an earlier
        // request never finished.
        RefitAction.Instance.onReceiveCarInfo -= onReceiveCarInfo;
        RefitAction.Instance.onReceiveCarInfo += onReceiveCarInfo;
        RefitAction.Instance.onReceiveCarIds -= onReceiveCarIds;
        RefitAction.Instance.onReceiveCarIds += onReceiveCarIds;

        Loading.ShowSimple(15, false, () => 
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_LOADFAILD"), 2f, ToastMark.correct);
        });

        // The reply arrives through RefitAction.onReceiveCarIds.
        CarSend.RequestCarIdList(RefitUtily.Instance.playerId);
    }

    void onReceiveCarIds(int[] ids, int[] end_times, int[] stars, List<int> carParts)
    {
        // Unsubscribes at once, so only the first id list after a request is handled.
        RefitAction.Instance.onReceiveCarIds -= onReceiveCarIds;
        if (ids != null && ids.Length > 0)
        {
            carIds = ids;
            D.Log("CARDID INDEX : " + carIdsIndex + ", COUNT : " + ids.Length);
            // Only the first car is requested here. Each following car is requested from
            // onReceiveCarInfo after the previous reply, so only one request is out at a time.
            CarSend.RequestOtherCarInfo(carIds[carIdsIndex++], RefitUtily.Instance.playerId);
        }
        else
        {
            // A null or empty id list ends the request as failed, with the still-empty list.
            requestCarFinish(false ,list);
        }
    }

    void onReceiveCarInfo(CarVO car)
    {
        if (car != null)
        {
            if (list == null)
                list = new List<CarVO>();

            // A car already in the list is not added again, but its reply still moves the chain on
            // to the next id.
            bool hasSame = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].car_id == car.car_id)
                {
                    hasSame = true;                 // 已经接受过
                }
            }

            if (hasSame == false)
            {
                list.Add(car);
            }

            D.Log("Response CarInfo:" + list.Count + " / " + carIds.Length + " CarId: " + car.car_id + "   " + UnityEngine.Time.time);

            // With ids {A, B, C}, onReceiveCarIds requests A and sets the index to 1. The reply
            // for A requests B (index 2), the reply for B requests C (index 3), and the reply for
            // C finds that 3 is not below 3 and finishes.
            if (carIdsIndex < carIds.Length)
            {
                CarSend.RequestOtherCarInfo(carIds[carIdsIndex++], RefitUtily.Instance.playerId);
            }
            else
            {
                // Sorts by end_time, earliest first, using the difference of the two values as the
                // comparison.
                list.Sort((CarVO car1, CarVO car2) =>
                {
                    return car1.end_time - car2.end_time;
                });
                foreach (CarVO item in list)
                {
                    D.Log(">>>>>>>>>Car ID : " + item.car_id + "     >>>>>>>>>   Car Buy Time : " + RefitUtily.Instance.GetDatetime(item.buy_time).ToString() + "   >>>>>>>>>>>>> Car End Time : " + RefitUtily.Instance.GetDatetime(item.end_time).ToString());
                }
                requestCarFinish(true, list);
            }
        }
        else
        {
            // A null car ends the whole request as failed, passing whatever has been collected so
            // far.
            requestCarFinish(false, list);
        }

    }

    void onRequestCarFinish(bool res, List<CarVO> list)
    {
        Loading.DismissSimple();

        RefitAction.Instance.onReceiveCarInfo -= onReceiveCarInfo;
        RefitAction.Instance.onReceiveCarIds -= onReceiveCarIds;
        RefitUtily.Instance.playerId = -1;
        carIdsIndex = 0;
    }


    /// <summary>
    /// 获取车辆的名称
    /// </summary>
    /// <param name="carId"></param>
    /// <returns></returns>
    public string GetCarName(int carId)
    {
        // When no template exists, the error is logged and the id itself is returned as the name.
        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(carId);
        if (itemInfo == null)
        {
            D.LogError("No carId found: " + carId);
            return carId.ToString();
        }
        return itemInfo.m_itemName;
    }



    /// <summary>
    /// 获取指定车辆的名称 优先获取指定ID的车辆
    /// </summary>
    /// <param name="carClass"></param>
    /// <param name="carId"></param>
    /// <returns></returns>
    public CarVO GetCar(CarLevelClass carClass, int carId)
    {
        // An exact car_id match in the player's car list wins; otherwise the first permanent (not
        // time-limited) car of the given class is returned, or null if there is none.
        List<CarVO> list = GlobalData.Instance.PlayerInfo.carList;

        CarVO car = list.Find((CarVO item) => 
        {
            return item.car_id == carId;
        });
        if (car != null)
        {
            return car;
        }
        return GetCar(list, carClass, false);
    }

    public CarVO GetCar(List<CarVO> list, CarLevelClass carClass, bool isTimeLimit = false)
    {
        // Returns the first match in list order, so list order decides which of several same-class
        // cars is chosen.
        for (int i = 0; i < list.Count; i++)
        {
            CarVO vo = list[i];
            if (vo.carLevel == carClass && vo.IsTimeLimitCar() == isTimeLimit)
            {
                return vo;
            }
        }
        return null;
    }

    public int GetForeverCarCount()
    {
        int count = 0;
        List<CarVO> list = GlobalData.Instance.PlayerInfo.carList;
        for (int i = 0, len = list.Count; i < len; i++)
        {
            CarVO vo = list[i];
            if (!vo.IsTimeLimitCar())
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// 获取指定车辆开启的玩家等级
    /// </summary>
    /// <param name="carClass"></param>
    /// <returns></returns>
    public int CarUpgradeLevel(CarLevelClass carClass)
    {
        // Only R2, R3 and R4 take their unlock level from the unlock table; every other class is
        // available from level 1.
        switch (carClass)
        {
            case CarLevelClass.R2:
                return UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.R2Car);
            case CarLevelClass.R3:
                return UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.R3Car);
            case CarLevelClass.R4:
                return UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.R4Car);
            default:
                return 1;
        }
    }


    #region 计算部件相关函数

    private float CalcuMaxSpeedPercent(CarVO vo)
    {
        float a = CalcuMaxSpeedDigit(vo);
        return a / 500.0f;
    }
    private float CalcuMaxSpeedDigit(CarVO vo)
    {
        // A top speed of 80 gives 80 * 7.5 - 300 = 300, shown as 0.6. This stat takes no bonus
        // value; its level is applied through vo.maxSpeedLevel in GetPerformance.
        float a = Utils.GetCarTopSpeed(vo) * 7.5f - 300f; // 巡航速度
        return a;
    }

    private float CalcuAccSpeedPercent(CarItemInfo carInfo, float addValue = 0)
    {
        float a = CalcuAccSpeedDigit(carInfo, addValue);
        return a / 500.0f;
    }

    private float CalcuAccSpeedDigit(CarItemInfo carInfo, float addValue = 0)
    {
        // A peak of 0.5 with a bonus of 0.1 gives 0.6 * 100 - 10 = 50, shown as 0.1.
        float a =  carInfo.m_acc_curve_peak + addValue;                // 初始加速度
        a = a * 100;
        a = a - 10;
        return a;
    }

    private float CalcuSteerPercent(CarItemInfo carInfo, float addValue = 0)
    {
        float a = CalcuCarSteerDigit(carInfo, addValue);
        return a / 500.0f;
    }

    private float CalcuCarSteerDigit(CarItemInfo carInfo,float addValue = 0)
    {
        // Reads the value of the third key of the gas curve, so the curve needs at least three
        // keys.
        float a = carInfo.m_gas_curve.keys[2].value + addValue;
        a = a * 350 + 90;
        return a;
    }

    private float CalcuGasPercent(CarItemInfo carInfo, float addValue = 0)
    {
        float a = CalcuGasDigit(carInfo, addValue);
        return a / 500.0f;
    }

    private float CalcuGasDigit(CarItemInfo carInfo, float addValue = 0)
    {
        // The config value is truncated to an int before the bonus is added, so 3.7 counts as 3;
        // with no bonus that gives 3 * 150 - 320 = 130.
        int gasCollection = (int)carInfo.m_gas_collection;
        float a = gasCollection + addValue;
        a = a * 150 - 320;
        return a;
    }

    private float CalcuBigPowerPercent(CarItemInfo carInfo, float addValue = 0)
    {
        float a = CalcuBigPowerDigit(carInfo, addValue);
        return a / 500.0f;
    }

    private float CalcuBigPowerDigit(CarItemInfo carInfo, float addValue = 0)
    {
        // An accelerate time of 2 gives 2 * 180 - 310 = 50.
        float a = carInfo.m_accelerate_time + addValue;            // 大加速时间
        a = a * 180 - 310;
        return a;
    }



    private float CalcuDriftPercent(CarVO vo, float addValue = 0)
    {
        float a = CalcuDriftDigit(vo, addValue);
        return a / 500.0f;
    }

    private float CalcuDriftDigit(CarVO vo, float addValue = 0)
    {
        

        float a =  (float)vo.carInfo.m_min_drift_speed + addValue;                        // 漂移速度
        // A drift speed of 0.26 gives (0.26 - 0.25) * 10000 = 100, shown as 0.2.
        return (a - 0.25f) * 10000;
    }

    #endregion

    /// <summary>
    /// 获取部件的属性
    /// </summary>
    /// <param name="vo"></param>
    /// <param name="deviceLevel"></param>
    /// <param name="deviceType"></param>
    /// <param name="percent"></param>
    /// <param name="digit"></param>
    public void GetPerformance(CarVO vo, int deviceLevel, DeviceType deviceType, ref float percent, ref float digit)
    {
        CarItemInfo carInfo = vo != null ? vo.carInfo : null;
        // When there is no car, no config or the type is DeviceType.NONE, both outputs are set to
        // zero.
        if (vo == null || vo.carInfo == null || deviceType == DeviceType.NONE)
        {
            percent = 0;
            digit = 0;
            return;
        }
        // Levels above 6 are clamped to 6. Bonuses are looked up only for levels 1 to 6, so level
        // 0 and negative levels use a bonus of 0.
        deviceLevel = System.Math.Min(deviceLevel, 6);              // 最高就是6

        float addValue = 0;
        if (deviceLevel > 0 && deviceLevel < 7)
        {
            CarDeviceInfoVo deviceInfo = Singleton<GarageConfig>.Instance.GetDeviceUpgradeInfo(vo.carLevel, deviceType, deviceLevel);
            if (deviceInfo != null)
            {
                addValue = deviceInfo.Bonus;
            }
        }

        switch (deviceType)
        {
            case DeviceType.LineSpeed:
                // Level 0 reads the car as it is. A negative level matches neither branch and
                // leaves percent and digit as the caller passed them.
                if (deviceLevel == 0)
                {
                    percent = CalcuMaxSpeedPercent(vo);
                    digit = CalcuMaxSpeedDigit(vo);
                }
                else
                {
                    if (deviceLevel > 0 && deviceLevel < 7)
                    {
                        // The requested level is written into maxSpeedLevel for the two
                        // calculations and the old value is put back afterwards, so the caller's
                        // car keeps its stored level.
                        int currentValue = (int)vo.maxSpeedLevel;
                        vo.maxSpeedLevel = (Int)deviceLevel;
                        percent = CalcuMaxSpeedPercent(vo);
                        digit = CalcuMaxSpeedDigit(vo);
                        vo.maxSpeedLevel = (Int)currentValue;
                    }
                }
                break;
            case DeviceType.JetPower:                           // 转向灵敏度
                percent = Instance.CalcuSteerPercent(carInfo, addValue);
                digit = Instance.CalcuCarSteerDigit(carInfo, addValue);
                break;
            case DeviceType.AccPower:                           // 初始加速度
                percent = Instance.CalcuAccSpeedPercent(carInfo, addValue);
                digit = Instance.CalcuAccSpeedDigit(carInfo, addValue);
                break;
            case DeviceType.GasRate:                            // 集油效率
                percent = Instance.CalcuGasPercent(carInfo, addValue);
                digit = Instance.CalcuGasDigit(carInfo, addValue);
                break;
            case DeviceType.JetTime:                                // 大加速
                percent = Instance.CalcuBigPowerPercent(carInfo, addValue);
                digit = Instance.CalcuBigPowerDigit(carInfo, addValue);
                break;
            case DeviceType.MaxSpeed:                                 // 漂移速度
                percent = Instance.CalcuDriftPercent(vo, addValue);
                digit = Instance.CalcuDriftDigit(vo, addValue);
                break;
        }
    }

    /// <summary>
    /// 获取颜色的属性
    /// </summary>
    /// <returns></returns>
    public string GetColorProperty(string colorId)
    {
        // Builds a localisation key by prefixing the colour id.
        return "Color_Name_" + colorId;
    }


}
