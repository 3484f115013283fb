/*
 * Sends vehicle requests under main protocol 71. Most methods fill a NetPacket and send it with
 * NetManager.Instance.GSend without waiting. The chip methods instead use
 * NetManager.GateWay.Request, passing a request sub code, a reply sub code, a reply handler and an
 * optional failure action. Those handlers read the reply fields into ChipVo or ChipUpgradeData,
 * push successful results into Singleton<TechViewModel>.Instance, and then call the caller's
 * callback. The license methods report driving-test steps and time them against the start of the
 * current race when one is running.
 */
using System.Collections.Generic;
using NetModule;
using CarRaceLogic;
using CarRaceGlobal;
using System.Linq;
using UnityEngine;

/// <summary>
/// 所有摩托的协议.
/// </summary>
public class CarSend
{
    public CarSend()
    {

    }

    public static void RequestCarList()
    {
        NetPacket pkg = new NetPacket();
        NetManager.Instance.GSend(pkg, 71, 1);
    }

    /// <summary>
    /// The default playerId of 0 is still sent as otherPlayerId.
    /// </summary>
    public static void RequestCarIdList(int playerId = 0)
    {
        var pkg = new NetPacket();
        pkg.SetField("otherPlayerId", playerId);
        pkg.SetField("msg", "RequestCarIdList");
        NetManager.Instance.GSend(pkg, 71, 45);
    }

    /// <summary>
    /// Own and other vehicle info share sub code 3. This one sends the local player id, while
    /// RequestOtherCarInfo sends otherPlayerId instead.
    /// </summary>
    public static void RequestCarInfo(int car_id)
    {
        var pkg = new NetPacket();
        //设置发包格式
        pkg.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        pkg.SetField("car_id", car_id);
        pkg.SetField("msg", "RequestCarInfo");
        //设置发送协议号
        NetManager.Instance.GSend(pkg, 71, 3);
    }

    public static void RequestOtherCarInfo(int otherCarId, int otherId)
    {
        var pkg = new NetPacket();
        //设置发包格式
        pkg.SetField("car_id", otherCarId);
        pkg.SetField("otherPlayerId", otherId);
        pkg.SetField("msg", "RequestOtherCarInfo");
        //设置发送协议号
        NetManager.Instance.GSend(pkg, 71, 3);

    }


    public static void RequestStrengthenPart(int car_id, DeviceType deviceType, UpgradeType type, int refitTime = 1)
    {
        var pkg = new NetPacket();
        pkg.SetField("car_id", car_id);
        pkg.SetField("strengthenType", (int)deviceType);
        // The component type goes out one above the enum value, so an UpgradeType whose value is 0
        // is sent as 1.
        pkg.SetField("componentType", (int)type + 1);
        pkg.SetField("msg", "RequestStrengthenPart");
        // refitTimes defaults to 1 when the caller does not pass it.
        pkg.SetField("refitTimes", refitTime);

        NetManager.Instance.GSend(pkg, 71, 11);
    }

    /// <summary>
    /// 请求摩托升级
    /// </summary>
    /// <param name="car_id"> car's Id</param>
    /// <param name="isTest"> if isTest is true, the packet carries the isTest flag</param>
    public static void RequestCarUpgradeNormal(int car_id, bool isTest = false)
    {
        var pkg = new NetPacket();
        pkg.SetField("car_id", car_id);
        // The isTest field is present only when isTest is true; otherwise the packet has no such
        // field at all.
        if (isTest)
            pkg.SetField("isTest", isTest);

        NetManager.Instance.GSend(pkg, 71, 42);
    }


    /// <summary>
    /// 发送摩托开始升级请求。 
    /// </summary>
    /// <param name="carId"> 发送摩托的ID</param>
    /// <param name="isTest"> 是否为测试</param>
    public static void ReqestCarStartLevelUp(int carId, bool isTest = false)
    {
        var pkg = new NetPacket();
        pkg.SetField("car_id", carId);
        if (isTest)
        {
            pkg.SetField("isTest", isTest);
        }
        NetManager.Instance.GSend(pkg, 71, 46);
    }

    /// <summary>
    /// 请求解锁摩托
    /// </summary>
    /// <param name="carId">摩托ID</param>
    public static void RequestCarUnlock(int carId)
    {
        var pkg = new NetPacket();
        pkg.SetField("car_id", carId);
        NetManager.Instance.GSend(pkg, 71, 57);
    }

    /// <summary>
    ///请求保养服务
    /// </summary>
    /// <param name="carId"> 摩托ID</param>
    /// <param name="cardId">充值卡ID</param>
    public static void RequestCarMaintain(int carId, int cardId)
    {
        NetPacket packet = new NetPacket();
        packet.SetField("carId", carId);
        packet.SetField("mcType", cardId);

        NetManager.Instance.GSend(packet, 71, 59);
    }

    public static void RequestMaintainRecord()
    {
        NetPacket packet = new NetPacket();
        NetManager.Instance.GSend(packet, 71, 61);
    }

    #region 机能卡

    /// <summary>
    /// 充能芯片
    /// </summary>
    /// <param name="id"></param>
    /// <param name="time"></param>
    [System.Obsolete("此函数已过时,请使用新接口RequestChipTechUpgrade")]
    public static void SendChipTechUpgrade(int id, int time)
    {
        // This method uses the same sub code 51 as RequestChipTechUpgrade, but sends no slot or
        // fragment id and does not wait for a reply.
        NetPacket packet = new NetPacket();
        packet.SetField("chipId", id);
        packet.SetField("chargeTimes", time);
        NetManager.Instance.GSend(packet, 71, 51);
    }

    /// <summary>
    /// Sends on sub code 53 and handles the reply on 54. No failure action is given, so callback
    /// runs only when a reply arrives.
    /// </summary>
    public static void RequestChipUnlock(int carId, int chipSlot, System.Action<int, ChipVo> callback)
    {
        var pkg = new NetPacket();
        pkg["car_id"] = carId;
        pkg["chipSlot"] = chipSlot;

        NetManager.GateWay.Request(pkg,
                                   71,
                                   53,
                                   54,
                                   (NetPacket data) =>
                                   {
                                       int result = data.GetField<int>("result");
                                       int chipSlot_BackServer = data.GetField<int>("chipSlot");
                                       int carId_BackServer = data.GetField<int>("car_id");
                                       int chipLevel = data.GetField<int>("chipLevel");

                                       // The chip id comes from the car's config at position
                                       // chipSlot - 1, so slots are 1-based: slot 1 reads
                                       // m_chip_ids[0]. The lookup uses the requested car and
                                       // slot, not the ones in the reply.
                                       int tempId = CarItemConfig.GetInstance().GetCarConfigInfoByCarId(carId).m_chip_ids[chipSlot - 1];

                                       // Math.Max forces a level of at least 1. For example, a
                                       // chipLevel of 0 becomes 1, while 3 stays 3.
                                       ChipVo chipVo = new ChipVo()
                                       {
                                           ChipId = tempId,
                                           CarId = carId,
                                           Level = System.Math.Max(1, chipLevel)
                                       };

                                       // The slot is taken from the reply only when it is
                                       // non-zero. A zero slot just shows a debug toast and leaves
                                       // Slot unset.
                                       if (chipSlot_BackServer == 0)
                                       {
                                           Toast.Debug(string.Format("服务器返回插槽Slot是0, 这不符合逻辑"), false);
                                       }
                                       else
                                       {
                                           chipVo.Slot = chipSlot_BackServer;
                                       }
                                       // Only a result of 0 updates the view model. The callback
                                       // below runs for every result.
                                       if (result == 0)
                                       {
                                           Singleton<TechViewModel>.Instance.UpdateChipVo(chipVo);
                                       }

                                       callback(result, chipVo);

                                       return true;
                                   },
                                   null);
    }


    /// <summary>
    /// Sends on sub code 51 and handles the reply on 52. On failure, the callback receives result 1
    /// with null data, so callers must accept a null ChipUpgradeData.
    /// </summary>
    public static void RequestChipTechUpgrade(int carId, int chipSlot, int spallId, int chargeTimes, System.Action<int, ChipUpgradeData> callback)
    {
        NetPacket packet = new NetPacket();
        packet["car_id"] = carId;
        packet["chipSlot"] = chipSlot;
        packet["spall_id"] = spallId;
        packet["chargeTimes"] = chargeTimes;
        NetManager.GateWay.Request(packet,
                                   71,
                                   51,
                                   52,
                                   (NetPacket data) =>
                                   {
                                       int result = data.GetField<int>("result");
                                       // A non-zero result is logged here, but the upgrade data is
                                       // still built and passed on to the callback.
                                       if (result != 0)
                                       {
                                           D.LogError("[服务器返回]充能失败!");
                                       }
                                       // 处理逻辑
                                       ChipUpgradeData chip = new ChipUpgradeData()
                                       {
                                           Level = data.GetField<int>("chipLevel"),
                                           ChipId = data.GetField<int>("chipId"),
                                           Exp = data.GetField<int>("chipExp"),
                                           ExpAdd = data.GetField<int>("expAdd"),
                                           Result = result,
                                           Multiply = data.GetField<int>("multiply")
                                       };
                                       // Only a successful reply changes the stored chip. It is
                                       // looked up by carId and the chip id from the reply.
                                       if (result == 0)
                                       {
                                           // 更新数据, 当前摩托芯片数据
                                           ChipVo vo = Singleton<TechViewModel>.Instance.GetChipVo(carId, chip.ChipId);
                                           // The previous level and experience are saved before
                                           // they are overwritten, so the view keeps both the old
                                           // and new values.
                                           vo.LastLevel = vo.Level;
                                           vo.Level = chip.Level;
                                           vo.LastExp = vo.Exp;
                                           vo.Exp = chip.Exp;
                                           // These checks only show debug message boxes and change
                                           // no data. They are tested in order and only the first
                                           // match is shown: a missing field or non-positive
                                           // multiply or expAdd, then a level above the maximum,
                                           // then experience at or beyond what the current level
                                           // needs.
                                           if (!data.HasField("chipLevel", "DEFAULT") ||
                                               !data.HasField("chipId", "DEFAULT") ||
                                               !data.HasField("chipExp", "DEFAULT") ||
                                               !data.HasField("expAdd", "DEFAULT") ||
                                               !data.HasField("multiply", "DEFAULT") ||
                                               chip.Multiply <= 0 ||
                                               chip.ExpAdd <= 0)
                                           {
                                               MsgBox.ShowDebug("数据异常,请截图给程序:\n{0}", data.ToString());
                                           }
                                           else if (chip.Level > vo.Info.MaxLevelInfo.Level)
                                           {
                                               MsgBox.ShowDebug("等级爆表!请截图给程序:\n当前等级: {0}, 最大等级: {1}", chip.Level, vo.Info.MaxLevelInfo.Level);
                                           }
                                           else if (vo.LevelInfo.NeedEnergy > 0 && vo.CurrentExp >= vo.LevelInfo.NeedEnergy)
                                           {
                                               MsgBox.ShowDebug("经验爆表!请截图给程序:\n当前等级: {0}, 当前等级经验: {1}, 升级所需经验: {2}", chip.Level, vo.CurrentExp, vo.LevelInfo.NeedEnergy);
                                           }
                                       }
                                       else
                                       {
                                           D.LogError("充能失败!");
                                           Toast.MakeKeyText("充能失败!");
                                           MsgBox.ShowDebug("充能失败!请截图给程序:\n客户端发送: carId: {0}, chipSlot: {1}, spallId: {2}\n服务器返回: result: {3}", carId, chipSlot, spallId, result);
                                       }
                                       // The callback runs once per reply, whether or not the
                                       // upgrade succeeded.
                                       callback(result, chip);
                                       return true;
                                   },
                                   () =>
                                   {
                                       // On failure, result 1 is reported with null data.
                                       callback(1, null);
                                   });
    }

    /// <summary>
    /// The callback always receives a list, never null, on each path shown here. That list is empty
    /// when the car is not owned, is still locked, or the request fails.
    /// </summary>
    public static void RequestChipVoList(int carId, System.Action<List<ChipVo>> callback)
    {
        var _v = Singleton<GlobalData>.Instance.PlayerInfo.carList.Find(vo => vo.car_id == carId);
        // An unowned or locked car is answered at once with an empty list, and no packet is sent.
        if (_v == null)
        {
            D.Log("玩家没有这辆车: {0}, 忽略请求", carId);
            callback(new List<ChipVo>());
            return;
        }
        else if (_v.IsCarLock)
        {
            D.Log("这是一辆未解锁车: {0}, 忽略请求", carId);
            callback(new List<ChipVo>());
            return;
        }

        NetPacket packet = new NetPacket();
        packet["car_id"] = carId;
        NetManager.GateWay.Request(packet,
                                   71,
                                   49,
                                   50,
                                   (NetPacket data) =>
                                   {
                                       var _carId = data.GetField<int>("car_id");
                                       // A reply for a different car returns false. It calls
                                       // neither the view model nor the callback.
                                       if (carId != _carId)
                                       {
                                           return false;
                                       }

                                       var dataList = data.GetField<List<NetPacket>>("chipList");
                                       List<ChipVo> chipVoList = new List<ChipVo>();

                                       foreach (var _data in dataList)
                                       {
                                           var _chipVo = new ChipVo()
                                           {
                                               CarId = _carId,
                                               ChipId = _data.GetField<int>("chipId"),
                                               Level = _data.GetField<int>("chipLevel"),
                                               Exp = _data.GetField<int>("chipExp")
                                           };

                                           // The slot is copied only when it is non-zero, so a
                                           // zero slot keeps ChipVo's default value and triggers
                                           // the debug toast below.
                                           if (_data.GetField<int>("chipSlot") != 0)
                                           {
                                               _chipVo.Slot = _data.GetField<int>("chipSlot");
                                           }
                                           if (_chipVo.Slot == 0)
                                           {
                                               Toast.Debug(string.Format("服务器返回插槽Slot: {0}, 这不符合逻辑", _chipVo.Slot), false);
                                           }

                                           // A level of 0 is corrected to 1 after a debug toast.
                                           if (_chipVo.Level == 0)
                                           {
                                               Toast.Debug("服务器返回Level为0, 数据有误!", false);
                                               _chipVo.Level = 1;
                                           }

                                           chipVoList.Add(_chipVo);
                                       }
                                       // The view model receives the whole list before the
                                       // caller's callback runs.
                                       Singleton<TechViewModel>.Instance.UpdateChipVoList(chipVoList);
                                       callback(chipVoList);
                                       return true;
                                   },
                                   () =>
                                   {
                                       // On request failure, the caller gets an empty list.
                                       callback(new List<ChipVo>());
                                   });
    }
    #endregion

    /// <summary>
    /// 拿取相关信息
    /// </summary>
    public static void SendLicenseInfo()
    {
        NetPacket pkt = new NetPacket();
        NetManager.Instance.GSend(pkt, 71, 5);
    }

    /// <summary>
    /// 执照更新步骤
    /// </summary>
    /// <param name="taskIndex"></param>
    public static void SendLicenseStep(DriverLevelType driverLevel, int taskIndex, int success)
    {
        // The score stays -1 when no race is running. Otherwise it is the number of seconds since
        // the race started; for example, a realtime of 125.5 and a start of 100 give 25.5.
        float score = -1;
        if (RaceManager.CurRaceMgr != null)
        {
            score = Time.realtimeSinceStartup - RaceManager.CurRaceMgr.GameData.GameStartTime;
        }
        NetPacket pkt = new NetPacket();
        pkt.SetField("DLvl", (int)driverLevel);
        // The task index is sent under the field name "status".
        pkt.SetField("status", taskIndex);
        pkt.SetField("success", success);
        pkt.SetField("score", score);

        NetManager.Instance.GSend(pkt, 71, 7);
    }

    public static void SendStartLicenese()
    {
        NetPacket pkt = new NetPacket();
        // Starting a license sends only the local player id, on sub code 63.
        pkt.SetField("playerId", Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
        NetManager.Instance.GSend(pkt, 71, 63);
    }
}
