/*
 * Decodes garage packets on main protocol 71, and renewal packets on main 61 sub 4, into CarVO,
 * ColorVO, ChipVo and maintenance record objects. Process branches on the sub protocol. Most
 * branches read a result code where 0 means success, read further fields only on success, and pass
 * the outcome to a RefitAction callback. The car-list push rebuilds GlobalData's
 * PlayerInfo.carList and reselects currentCar. Several branches also push chips to TechViewModel
 * or cars to GarageViewModel. Other main protocols return false.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using NetModule;

using CarRaceGlobal;

using UnityEngine;



public class GarageReceive : IModuleReceive
{
    private const int GARAGE_MAIN = 71;
    /// <summary>
    /// RECHARGE_MAIN only routes RESPONSE_RENEWAL; every other sub constant below is matched under
    /// GARAGE_MAIN.
    /// </summary>
    private const int RECHARGE_MAIN = 61;

    private const int RESPONSE_CARINFO = 2;
    private const int RESPONSE_CHECK_CAR = 4;
    private const int RESPONSE_DINFO = 6;
    private const int RESPONSE_CUPGRADE = 8;
    private const int RESPONSE_NEWCARNOTICE_INFO = 10;
    private const int RESPONSE_SEND_UPGRADE_DEVICE = 12;
    private const int RESPONSE_CG = 14;
    private const int RESPONSE_CG_OPEN_HOLE = 16;
    private const int RESPONSE_SET_CAR_COLOR = 32;
    private const int RESPONSE_CAR_INFO = 34;
    private const int RESPONSE_COLOR_INFO = 37;
    private const int RESPONSE_BUY_COLOR = 39;
    private const int RESPONSE_CLEAR = 43;
    private const int RESPONSE_UPSTAR = 47;
    private const int RESPONSE_CARS_ID = 48;
    private const int RESPONSE_CAR_COMPOSE = 58;
    private const int RESPONSE_MANTAIN = 60;
    private const int RESPONSE_MAINTEAN_RECORD = 62;
    private const int RESPONSE_CHANGE_CC = 66;

    /// <summary>
    /// Shares the value 4 with RESPONSE_CHECK_CAR, so the main protocol decides which branch
    /// handles sub 4.
    /// </summary>
    private const int RESPONSE_RENEWAL = 4;

	#region IModuleReceive implementation
    /// <summary>
    /// Copies the packet's hyun list into car.equipSuitPartIds by position, and only when the car's
    /// IsOpenCoolLook is set. Zero entries leave the existing slot unchanged: hyun [0, 7] sets slot
    /// 1 to 7 and keeps slot 0. equipSuitPartIds must be at least as long as the list, or the
    /// indexer throws.
    /// </summary>
    private void UpdateSuitPartInfo(NetPacket pack, CarVO car)
    {
        if (car.IsOpenCoolLook)
        {
            List<int> list = pack.GetField<List<int>>("hyun");
            for (int i = 0; i < list.Count; i++)
            {
                if (0 != list[i])
                {
                    car.equipSuitPartIds[i] = list[i];
                }
            }
        }
    }
	public bool Process (NetPacket pack)
	{
		int iProtocol = pack.protocolMain;
		int subProtocol = pack.protocolSub;
		
		if (GARAGE_MAIN == iProtocol) {
			//处理主界面推送汽车信息
            if (RESPONSE_CARINFO == subProtocol)
            {
                #region 推送车辆信息

                // Full car-list push. It rebuilds the global car list and gives the refit screen a
                // sorted copy.
                List<NetPacket> carInfos = pack.GetField<List<NetPacket>>("carList");
                List<CarVO> carInfosList = new List<CarVO>(carInfos.Count);

                // Cleared before parsing, so the global list ends up holding exactly the cars in
                // this packet, in server order.
                Singleton<GlobalData>.Instance.PlayerInfo.carList.Clear();
                for (int i = 0; i < carInfos.Count; i ++)
                {
                    NetPacket tmpInfo = carInfos[i];

                    CarVO tmpCarVO = new CarVO();
                    tmpCarVO.car_id = tmpInfo.GetField<int>("car_id");
                    tmpCarVO.car_color_RGB = tmpInfo.GetField<int>("car_color_RGB");
                    tmpCarVO.car_color = tmpInfo.GetField<int>("car_color");
                    tmpCarVO.end_time = tmpInfo.GetField<int>("end_time");
                    tmpCarVO.buy_time = tmpInfo.GetField<int>("buy_time");
                    tmpCarVO.starLevel = tmpInfo.GetField<int>("starLevel");
                    // Server field names map onto CarVO attributes as car_power to maxSpeedLevel,
                    // car_mt_power to steerLevel, car_a_time to accSpeedLevel, car_gc_speed to
                    // gasCollectionLevel, car_s_power to bigPowerLevel and car_drift to
                    // driftLevel. The same mapping repeats in every branch below that builds a
                    // car.
                    tmpCarVO.maxSpeedLevel = tmpInfo.GetField<int>("car_power");
                    tmpCarVO.steerLevel = tmpInfo.GetField<int>("car_mt_power");
                    tmpCarVO.accSpeedLevel = tmpInfo.GetField<int>("car_a_time");
                    tmpCarVO.gasCollectionLevel = tmpInfo.GetField<int>("car_gc_speed");
                    tmpCarVO.bigPowerLevel = tmpInfo.GetField<int>("car_s_power");
                    tmpCarVO.driftLevel = tmpInfo.GetField<int>("car_drift");
                    // The per-attribute fail_* counts are read only in this push, not in the
                    // single-car branches.
                    tmpCarVO.failCountEngine = tmpInfo.GetField<int>("fail_power");
                    tmpCarVO.failCountSteer = tmpInfo.GetField<int>("fail_mt_power");
                    tmpCarVO.failCountAcc = tmpInfo.GetField<int>("fail_a_time");
                    tmpCarVO.failCountGas = tmpInfo.GetField<int>("fail_gc_speed");
                    tmpCarVO.failCountBigPower = tmpInfo.GetField<int>("fail_s_power");
                    tmpCarVO.failCountDrift = tmpInfo.GetField<int>("fail_drift");
                    tmpCarVO.keepCardIds = tmpInfo.GetField<string>("keepCards");

                    UpdateSuitPartInfo(tmpInfo, tmpCarVO);

                    // Without a chips field, no chips are updated for this car; a debug box
                    // reports the player id and the protocol pair, and parsing continues.
                    if (tmpInfo.HasField("chips"))
                    {
                        List<NetPacket> chips = tmpInfo.GetField<List<NetPacket>>("chips");
                        List<ChipVo> chipList = new List<ChipVo>();
                        foreach (var chip in chips) {
                            ChipVo chipVo = ChipVo.Parse(chip);
                            // ChipVo.Parse receives only the chip packet, so CarId is stamped here
                            // from the car being built.
                            chipVo.CarId = tmpCarVO.car_id;
                            chipList.Add(chipVo);
                        }

                        // UpdateChipVoList is called once per car that carried chips, each time
                        // with that car's chips only.
                        Singleton<TechViewModel>.Instance.UpdateChipVoList(chipList);
                    }
                    else
                    {
                        int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
                        MsgBox.ShowDebug("playerId: {0} 协议{1} {2} 服务器没有返回chips字段", playerId, iProtocol, subProtocol);
                    }

                    carInfosList.Add(tmpCarVO);
                    // The global list receives Clone's result, while carInfosList keeps the
                    // instance built here, which is what the refit callback receives.
                    Singleton<GlobalData>.Instance.PlayerInfo.carList.Add(tmpCarVO.Clone() as CarVO);
                }

                // Orders cars by CarLevelValue ascending, with ties broken by car_id ascending.
                // With levels 3 and 5, the comparison gives 3 - 5 = -2, so lhs comes first. With
                // equal levels and ids 1002 and 1001, it gives 1, so 1001 comes first. Only
                // carInfosList is sorted; the global list keeps server order.
                carInfosList.Sort(delegate(CarVO lhs, CarVO rhs)
                {
                    int raceLeVel = lhs.CarLevelValue;
                    int raceLeVel1 = rhs.CarLevelValue;

                    if (raceLeVel == raceLeVel1)
                    {
                        //比赛难度值相同，汽车id小的靠前
                        return lhs.car_id - rhs.car_id;
                    }
                    else
                    {
                        //比赛难度值不同，难度值小的靠前
                        return raceLeVel - raceLeVel1;
                    }
                });

                // Find runs the predicate before the assignment, so it matches against the
                // previous currentCar's car_id. currentCar then points at the matching object in
                // the rebuilt list.
                Singleton<GlobalData>.Instance.PlayerInfo.currentCar = Singleton<GlobalData>.Instance.PlayerInfo.carList.Find(delegate(CarVO vo)
                {
                    return vo.car_id == Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id;
                });

                // If the previously selected car is absent from the new list, currentCar is now
                // null. An OK-only error box then quits the application when OK is pressed.
                if (Singleton<GlobalData>.Instance.PlayerInfo.currentCar == null)
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("ON_ERROR_CAR"), MsgBoxType.OK_ONLY, (en) =>
                    {
                        if (en == MsgBoxEvent.OK)
                        {
                            Application.Quit();
                        }
                        ;
                    });
                }

                if (RefitAction.Instance.onReceiveCarInfos != null)
                {
                    RefitAction.Instance.onReceiveCarInfos(carInfosList);
                }

                #endregion
            }
            else if (RESPONSE_CARS_ID == subProtocol)
            {
                // When count is 0 the arrays are never read. The callback then gets null for the
                // three arrays and an empty list for the suit ids.
                int carCount = (int)pack.GetField("count");

                int[] carIds = null;
                int[] endTimes = null;
                int[] starLevels = null;
                List<int> carSuitIds = new List<int>();

                if (0 != carCount)
                {
                    // The three id, end-time and star lists are read as parallel arrays converted
                    // from List<int>. car_hyuns stays a list.
                    carIds = pack.GetField<List<int>>("car_ids").ToArray();
                    endTimes = pack.GetField<List<int>>("end_times").ToArray();
                    starLevels = pack.GetField<List<int>>("stars").ToArray();

                    carSuitIds = pack.GetField<List<int>>("car_hyuns");
                    D.Log("Count" + carIds.Length);
                }

                if (RefitAction.Instance.onReceiveCarIds != null)
                {
                    RefitAction.Instance.onReceiveCarIds(carIds, endTimes, starLevels, carSuitIds);
                }
            }
            else if (RESPONSE_CHECK_CAR == subProtocol)
            {
                // A result of 0 means success. Any other value is turned into an error text key by
                // RefitDefine.GetErrorKey and shown in a message box.
                int checkResult = pack.GetField<int>("result");

                if (checkResult == 0)
                {
                    // Single-car detail: the same fields as the list push except the fail counts.
                    CarVO tmpCarVO = new CarVO();
                    tmpCarVO.car_id = pack.GetField<int>("car_id");
                    tmpCarVO.car_color_RGB = pack.GetField<int>("car_color_RGB");
                    tmpCarVO.car_color = pack.GetField<int>("car_color");
                    tmpCarVO.end_time = pack.GetField<int>("end_time");
                    tmpCarVO.buy_time = pack.GetField<int>("buy_time");
                    tmpCarVO.starLevel = pack.GetField<int>("starLevel");

                    tmpCarVO.maxSpeedLevel = pack.GetField<int>("car_power");
                    tmpCarVO.accSpeedLevel = pack.GetField<int>("car_a_time");
                    tmpCarVO.steerLevel = pack.GetField<int>("car_mt_power");
                    tmpCarVO.gasCollectionLevel = pack.GetField<int>("car_gc_speed");
                    tmpCarVO.bigPowerLevel = pack.GetField<int>("car_s_power");
                    tmpCarVO.driftLevel = pack.GetField<int>("car_drift");
                    tmpCarVO.keepCardIds = pack.GetField<string>("keepCards");

                    UpdateSuitPartInfo(pack, tmpCarVO);

                    if (pack.HasField("chips", NetPacketFieldType.DEFAULT))
                    {
                        List<NetPacket> chips = pack.GetField<List<NetPacket>>("chips");
                        List<ChipVo> chipList = new List<ChipVo>();
                        foreach (var chip in chips)
                        {
                            ChipVo chipVo = ChipVo.Parse(chip);
                            chipVo.CarId = tmpCarVO.car_id;
                            chipList.Add(chipVo);
                        }

                        Singleton<TechViewModel>.Instance.UpdateChipVoList(chipList);
                    }
                    else
                    {
                        int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
                        MsgBox.ShowDebug("playerId: {0} 协议{1} {2} 服务器没有返回chips字段", playerId, iProtocol, subProtocol);
                    }

                    // onReceiveCarInfo is called without a null check, so a handler must be
                    // registered before this reply arrives. On failure it receives null.
                    RefitAction.Instance.onReceiveCarInfo(tmpCarVO);
                }
                else
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue(RefitDefine.Instance.GetErrorKey(checkResult)), MsgBoxType.OK_ONLY);
                    RefitAction.Instance.onReceiveCarInfo(null);
                }
            }
            else if (RESPONSE_SEND_UPGRADE_DEVICE == subProtocol)
            {
                // The result field is a list of codes, and 0 counts as a success.
                List<int> arrResults = pack.GetField<List<int>>("result");

                // bSuccess ORs together every code == 0 test. For codes [3, 0, 5] the result is
                // true. An empty list or all-nonzero codes leave it false, and newCarVo stays
                // null.
                bool bSuccess = false;
                for (int i = 0; i < arrResults.Count; i++)
                {
                    bSuccess |= (arrResults[i] == 0);
                }

                CarVO newCarVo = null;
                if (bSuccess)
                {
                    newCarVo = new CarVO();
                    // Only the car id and the six attribute levels are filled. The callback gets
                    // this partial car alongside the raw codes.
                    newCarVo.car_id = (int)pack.GetField("car_id");
                    newCarVo.maxSpeedLevel = pack.GetField<int>("car_power");
                    newCarVo.accSpeedLevel = pack.GetField<int>("car_a_time");
                    newCarVo.steerLevel = pack.GetField<int>("car_mt_power");
                    newCarVo.gasCollectionLevel = pack.GetField<int>("car_gc_speed");
                    newCarVo.bigPowerLevel = pack.GetField<int>("car_s_power");
                    newCarVo.driftLevel = pack.GetField<int>("car_drift");
                }

                if (RefitAction.Instance.onReceiveDeviceUpgrade != null)
                {
                    RefitAction.Instance.onReceiveDeviceUpgrade(arrResults, newCarVo, bSuccess);
                }
            }
            else if (RESPONSE_CG == subProtocol)
            {
                // Gem inlay reply. On success, the gem fields of the matching car in the global
                // list are overwritten.
                int result = (int)pack.GetField("result");

                if (result == 0)
                {
                    List<CarVO> carList = Singleton<GlobalData>.Instance.PlayerInfo.carList;
                    int carId = (int)pack.GetField("car_id");
                    int index = 0;
                    // Linear search by car_id; index stops at the first match.
                    for (index = 0; index < carList.Count; index++)
                    {
                        if (carId == carList[index].car_id)
                        {
                            break;
                        }
                    }

                    carList[index].car_id = (int)pack.GetField("car_id");
                    carList[index].gem_count = (int)pack.GetField("gem_count");
                    // gem_types and gem_ids are pipe-separated integer strings. gem_opens is split
                    // into booleans by Utils.StringToBoolArray.
                    carList[index].gem_types = Utils.StringToIntArray((string)pack.GetField("gem_types"), '|');
                    carList[index].gem_opens = Utils.StringToBoolArray((string)pack.GetField("gem_opens"), '|');
                    carList[index].gem_ids = Utils.StringToIntArray((string)pack.GetField("gem_ids"), '|');
                }

                // The result is forwarded whether or not the inlay succeeded.
                RefitAction.Instance.onReceiveDataInlayGlyph(result);
            }
            else if (RESPONSE_CG_OPEN_HOLE == subProtocol)
            {
                // Open-hole reply. Its result is forwarded through the same
                // onReceiveDataInlayGlyph callback as the inlay reply.
                int result = (int)pack.GetField("result");

                if (result == 0)
                {
                    List<CarVO> carList = Singleton<GlobalData>.Instance.PlayerInfo.carList;
                    int carId = (int)pack.GetField("car_id");
                    int index;
                    for (index = 0; index < carList.Count; index++)
                    {
                        if (carId == carList[index].car_id)
                        {
                            break;
                        }
                    }
                }

                RefitAction.Instance.onReceiveDataInlayGlyph(result);
            }
            else if (RESPONSE_CAR_COMPOSE == subProtocol)
            {
                // -1 stays in carId and endTime when result is nonzero, so the callback can tell a
                // failed compose from a real car.
                int carId = -1;
                int endTime = -1;

                int result = (int)pack.GetField("result");

                if (result == 0)
                {
                    carId = (int)pack.GetField("car_id");
                    endTime = (int)pack.GetField("endTime");
                }

                RefitAction.Instance.onReceiveCarComposeOK(result, carId, endTime);
            }
            else if (RESPONSE_SET_CAR_COLOR == subProtocol)
            {
                int result = (int)pack.GetField("result");

                // On success, the new color id is written into the matching car in the global list
                // and the same id goes to the callback. On failure the callback gets -1.
                if (result == 0)
                {
                    List<CarVO> carList = Singleton<GlobalData>.Instance.PlayerInfo.carList;
                    int carId = (int)pack.GetField("car_id");
                    int index = 0;
                    for (index = 0; index < carList.Count; index++)
                    {
                        if (carId == carList[index].car_id)
                        {
                            break;
                        }
                    }

                    carList[index].car_color = (int)pack.GetField("color");
                    int color = (int)pack.GetField("color");
                    RefitAction.Instance.onReceiveDataLacquer(result, color);
                }
                else
                {
                    RefitAction.Instance.onReceiveDataLacquer(result, -1);
                }

            }
            else if (RESPONSE_COLOR_INFO == subProtocol)
            {
                // All seven per-color arrays come from pipe-separated strings and are indexed by
                // the same i below. Each one must be at least as long as colors.
                int[] colors = Utils.StringToIntArray((string)pack.GetField("car_colors"), '|');

                int[] colorsRGB = Utils.StringToIntArray((string)pack.GetField("car_colors_RGB"), '|');

                int[] colorsEndTimes = Utils.StringToIntArray((string)pack.GetField("color_times"), '|');

                int[] colorsBuyState = Utils.StringToIntArray((string)pack.GetField("color_buy_state"), '|');

                int[] colorValueTypes = Utils.StringToIntArray((string)pack.GetField("color_value_type"), '|');

                int[] colorValues = Utils.StringToIntArray((string)pack.GetField("color_value"), '|');

                int[] colorDates = Utils.StringToIntArray((string)pack.GetField("times_hour"), '|');

                int defaultColor = (int)pack.GetField("defaul_color");

                int colorCount = (int)pack.GetField("count");

                List<ColorVO> colorList = new List<ColorVO>();

                // Colors are built only when the parsed id count does not exceed the count field.
                // Otherwise the list stays empty, and the callback still runs with that empty
                // list.
                if (colors.Length <= colorCount)
                {
                    for (int i = 0; i < colors.Length; i++)
                    {

                        int value = colorsBuyState.Length;

                        ColorVO vo = new ColorVO();
                        vo.id = colors[i];
                        vo.colorRGB = colorsRGB[i];

                        // NotBuy (-1) gives isBuy false. Buy (1) and ForeverNotBuy (2) both give
                        // true. Any other code logs a warning and leaves isBuy at its default.
                        if (colorsBuyState[i] == (int)ColorBuyState.NotBuy
                            || colorsBuyState[i] == (int)ColorBuyState.Buy
                            || colorsBuyState[i] == (int)ColorBuyState.ForeverNotBuy)
                        {
                            switch (colorsBuyState[i])
                            {
                                case (int)ColorBuyState.NotBuy:
                                    vo.isBuy = false;
                                    break;
                                case (int)ColorBuyState.Buy:
                                    vo.isBuy = true;
                                    break;
                                case (int)ColorBuyState.ForeverNotBuy:
                                    vo.isBuy = true;
                                    break;
                            }
                        }
                        else
                        {
                            D.LogWarning("color_buy_state[i] : " + colorsBuyState[i] + " i : " + i);
                        }

                        // End time is applied only to bought colors. An end time of 0 marks a
                        // permanent color with endTime 0.
                        if (vo.isBuy)
                        {
                            if (0 == colorsEndTimes[i])
                            {
                                vo.isForever = true;
                                vo.endTime = 0;
                            }
                            else
                            {
                                vo.isForever = false;
                                vo.endTime = colorsEndTimes[i];
                            }

                        }

                        // Value type 0 prices the color in diamonds and 1 in gold. Any other value
                        // sets neither flag.
                        switch (colorValueTypes[i])
                        {
                            case 0:
                                vo.isDiamond = true;
                                break;
                            case 1:
                                vo.isGold = true;
                                break;
                        }

                        vo.money = colorValues[i];

                        // times_hour is in hours and is turned into whole days by integer
                        // division: 72 gives 3, 30 gives 1, and 0 stays 0.
                        if (0 == colorDates[i])
                        {
                            vo.date = 0;
                        }
                        else
                        {
                            vo.date = colorDates[i] / 24;
                        }

                        // The default color is flagged by matching its id against defaul_color.
                        if (defaultColor == vo.id)
                        {
                            vo.isDefault = true;
                        }
                        colorList.Add(vo);
                    }
                }
                else
                {
                    D.Log("///////Car Colors Length = " + colors.Length);
                }

                foreach (ColorVO tmpColorVo in colorList)
                {
                    // Debug dump of each parsed color, with the end time formatted by RefitUtily.
                    D.Log(">>>>>Color Id : " + tmpColorVo.id + ">>>>>Color RGB : " + tmpColorVo.colorRGB + "   >>>>>> Color End Time : " + RefitUtily.Instance.GetDatetime(tmpColorVo.endTime) + " >>>>>> Color Is Forever : " + tmpColorVo.isForever + "  >>>>>>>>>> Color Is Buy : " + tmpColorVo.isBuy);
                }

                RefitAction.Instance.onReceiveCarColorInfo(colorList);

            }
            else if (RESPONSE_BUY_COLOR == subProtocol)
            {

                int result = (int)pack.GetField("result");
                int color = -1;
                // The color field is read only on success; failures pass -1.
                if (result == 0)
                {
                    color = (int)pack.GetField("color");
                }
                RefitAction.Instance.onReceiveBuyColor(result, color);

            }
            else if (RESPONSE_CAR_INFO == subProtocol)
            {
                // The hide-tip flag is true only when isHideTip equals 1.
                int result = (int)pack.GetField("result");
                int isHideTip = pack.GetField<int>("isHideTip");

                if (RefitAction.Instance.onChangeCarOk != null)
                {
                    RefitAction.Instance.onChangeCarOk(result, isHideTip == 1);
                }
            }
            else if (RESPONSE_CLEAR == subProtocol)
            {
                // Car upgrade reply. On success, the server returns a new car id along with
                // old_car_id.
                int result = (int)pack.GetField("result");
                CarVO vo = null;
                int oldId = -1;

                if (result == 0)
                {
                    vo = new CarVO();

                    oldId = pack.GetField<int>("old_car_id");

                    vo.car_id = pack.GetField<int>("car_id");

                    vo.maxSpeedLevel = pack.GetField<int>("car_power");
                    vo.accSpeedLevel = pack.GetField<int>("car_a_time");
                    vo.steerLevel = pack.GetField<int>("car_mt_power");
                    vo.gasCollectionLevel = pack.GetField<int>("car_gc_speed");
                    vo.bigPowerLevel = pack.GetField<int>("car_s_power");
                    vo.driftLevel = pack.GetField<int>("car_drift");
                    vo.starLevel = pack.GetField<int>("starLevel");
                    vo.keepCardIds = pack.GetField<string>("keepCards");

                    // UpgradeCarVo moves TechViewModel from the old id to the new one before the
                    // chips are applied. The chips below are stamped with the new id.
                    Singleton<TechViewModel>.Instance.UpgradeCarVo(oldId, vo.car_id);

                    if (pack.HasField("chips", NetPacketFieldType.DEFAULT))
                    {
                        List<NetPacket> chips = pack.GetField<List<NetPacket>>("chips");
                        List<ChipVo> chipList = new List<ChipVo>();
                        foreach (var chip in chips)
                        {
                            ChipVo chipVo = ChipVo.Parse(chip);
                            chipVo.CarId = vo.car_id;
                            chipList.Add(chipVo);
                        }

                        Singleton<TechViewModel>.Instance.UpdateChipVoList(chipList);
                    }
                    else
                    {
                        int playerId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
                        MsgBox.ShowDebug("playerId: {0} 协议{1} {2} 服务器没有返回chips字段", playerId, iProtocol, subProtocol);
                    }
                }

                // Always called. On failure vo is null and oldId is -1.
                RefitAction.Instance.onReceiveCarUpgradeNormal(result, vo, oldId);
            }
            else if (RESPONSE_UPSTAR == subProtocol)
            {
                // result, car_id and starLevel are read unconditionally. The callback gets the
                // success flag as result == 0.
                int result = pack.GetField<int>("result");
                int carId = pack.GetField<int>("car_id");
                int nextStarLevel = pack.GetField<int>("starLevel");

                if (RefitAction.Instance.onReceiveStarUpgrade != null)
                {
                    RefitAction.Instance.onReceiveStarUpgrade(result == 0, carId, nextStarLevel);
                }
            }
            else if (RESPONSE_MANTAIN == subProtocol)
            {
                //保养返回 result : 0
                //carId: 小车id(int)
                //addHour: 新增小时 (int)
                //endTime: 新的结束时间(int)
                int result = pack.GetField<int>("result");
                int carId = pack.GetField<int>("carId");
                int addHour = pack.GetField<int>("addHour");
                int endTime = pack.GetField<int>("endTime");

                if (RefitAction.Instance.onReceiveCarMaintain != null)
                {
                    // Success is passed as result == 0, together with the added hours and the new
                    // end time read from the same packet.
                    RefitAction.Instance.onReceiveCarMaintain(result == 0, carId, addHour, endTime);
                }
            }
            else if (RESPONSE_MAINTEAN_RECORD == subProtocol)
            {
                //返回保养记录 
                List<int> listCarId = pack.GetField<List<int>>("carIds");
                List<int> listCardId = pack.GetField<List<int>>("cardIds");
                List<int> listType = pack.GetField<List<int>>("mcTypes");
                List<int> listAddHour = pack.GetField<List<int>>("addHours");
                List<int> listOperateTime = pack.GetField<List<int>>("times");

                List<CarMaintainRecordData> listRecord = new List<CarMaintainRecordData>();
                // The five lists are parallel, and the loop length comes from carIds. Each of the
                // other lists must hold at least that many entries.
                for (var i = 0; i < listCarId.Count; ++i)
                {
                    CarMaintainRecordData item = new CarMaintainRecordData();
                    item.carId = listCarId[i];
                    item.cardId = listCardId[i];
                    item.type = listType[i];
                    item.addHour = listAddHour[i];
                    item.operateTime = listOperateTime[i];

                    listRecord.Add(item);
                }

                if (RefitAction.Instance.onReceiveMaintainRecord != null)
                {
                    RefitAction.Instance.onReceiveMaintainRecord(listRecord);
                }

            }
            else if (RESPONSE_NEWCARNOTICE_INFO == subProtocol)
            {
                int result = pack.GetField<int>("result");
                if (result == 0)
                {
                    // New-car notice. It carries the usual car fields plus four chip skill levels.
                    CarVO tmpCarVO = new CarVO();
                    tmpCarVO.car_id = pack.GetField<int>("car_id");
                    tmpCarVO.car_color_RGB = pack.GetField<int>("car_color_RGB");
                    tmpCarVO.car_color = pack.GetField<int>("car_color");
                    tmpCarVO.end_time = pack.GetField<int>("end_time");
                    tmpCarVO.buy_time = pack.GetField<int>("buy_time");
                    tmpCarVO.starLevel = pack.GetField<int>("starLevel");


                    tmpCarVO.maxSpeedLevel = pack.GetField<int>("car_power");
                    tmpCarVO.accSpeedLevel = pack.GetField<int>("car_a_time");
                    tmpCarVO.steerLevel = pack.GetField<int>("car_mt_power");
                    tmpCarVO.gasCollectionLevel = pack.GetField<int>("car_gc_speed");
                    tmpCarVO.bigPowerLevel = pack.GetField<int>("car_s_power");
                    tmpCarVO.driftLevel = pack.GetField<int>("car_drift");

                    // ChipSkillLevels must already hold at least four entries for these indexed
                    // writes.
                    tmpCarVO.ChipSkillLevels[0] = pack.GetField<int>("chip1");
                    tmpCarVO.ChipSkillLevels[1] = pack.GetField<int>("chip2");
                    tmpCarVO.ChipSkillLevels[2] = pack.GetField<int>("chip3");
                    tmpCarVO.ChipSkillLevels[3] = pack.GetField<int>("chip4");
                    
                    tmpCarVO.keepCardIds = pack.GetField<string>("keepCards");

                    UpdateSuitPartInfo(pack, tmpCarVO);

                    // Looks for an existing car with the same id in the global list, so that a
                    // renewal can be measured as an extension.
                    CarVO oldCar = null;
                    List<CarVO> carList = Singleton<GlobalData>.Instance.PlayerInfo.carList;
                    for (int i = 0; i < carList.Count; i++)
                    {
                        if (carList[i].car_id == tmpCarVO.car_id)
                        {
                            oldCar = carList[i];
                            break;
                        }
                    }

                    int endTime = tmpCarVO.end_time;
                
                    if (null != oldCar && tmpCarVO.end_time != 0)
                    {
                        if (!UtilsEx.IsTimeOut(oldCar.end_time))
                        {
                            // For an owned car that has not expired and a nonzero new end time,
                            // endTime becomes new - (old - now), which equals now + (new - old).
                            // With now 1000, old 1500 and new 2000, it becomes 1500, so only the
                            // 500-second extension is counted from now. Otherwise the raw end_time
                            // is used.
                            endTime = tmpCarVO.end_time - (oldCar.end_time - (int)UtilsEx.CulServerUtcTimeSecond());
                        }
                    }

                    // The left hours go into NewCarMessageEvent before UpdateCarVo stores the car
                    // and the notice callback runs.
                    int leftHour = UtilsEx.GetLeftHour(endTime);
                    D.LogError("======== new car hour = " + leftHour);
                    GarageViewModel.Instance.NewCarMessageEvent(tmpCarVO.car_id, leftHour);
                    GarageViewModel.Instance.UpdateCarVo(tmpCarVO);
                    if (null != RefitAction.Instance.onReceiveNewCarNotice)
                    {
                        RefitAction.Instance.onReceiveNewCarNotice(tmpCarVO);
                    }
                }

            }
            else if (RESPONSE_CHANGE_CC == subProtocol)
            {
                // Suit-part equip replies are parsed entirely by
                // GarageViewModel.OnResponseEquipSuitPart.
                GarageViewModel.Instance.OnResponseEquipSuitPart(pack);
            }
            else if (RESPONSE_DINFO == subProtocol)
            {
                // The server level plus one is clamped to the DriverLevelType range from DL to RPL
                // before the cast, so an out-of-range level becomes the nearest end of that range.
                int driverLevel = pack.GetField<int>("DLvl") + 1; ;
                int[] arrDriverLevelInfos = pack.GetField<List<int>>("status").ToArray();

                DriverLevelType openedLevel = (DriverLevelType)Mathf.Clamp(driverLevel, (int)DriverLevelType.DL, (int)DriverLevelType.RPL);
                // The opened level is stored globally before the callback runs, so handlers can
                // read it from PlayerInfo.
                Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel = openedLevel;

                if (RefitAction.Instance.onReceiveDriverInfo != null)
                {
                    RefitAction.Instance.onReceiveDriverInfo(openedLevel, arrDriverLevelInfos);
                }
            }
            else if (RESPONSE_CUPGRADE == subProtocol)
            {
                int driverLevel = pack.GetField<int>("DLvl") + 1; ;
                // uptime is read as an int and widened to long for the callback.
                long t = pack.GetField<int>("uptime");

                DriverLevelType openedLevel = (DriverLevelType)Mathf.Clamp(driverLevel, (int)DriverLevelType.DL, (int)DriverLevelType.RPL);
                Singleton<GlobalData>.Instance.PlayerInfo.OpenedDriverLevel = openedLevel;

                if (RefitAction.Instance.onReceiveDriverUpgrade != null)
                {
                    RefitAction.Instance.onReceiveDriverUpgrade(openedLevel, t);
                }
            }
            else
            {
                // Unknown garage subs are only logged, and Process still returns true for them.
                D.Log("Receive Garage Protocol : not Process protocol_sub : subProtocol = " + subProtocol);
            }
		} else if (RECHARGE_MAIN == iProtocol) {
			if (RESPONSE_RENEWAL == subProtocol) {
				// Sub 4 on main 61 is also handled by PersonInfoReceiver, which passes the packet
				// to ResponseRenewCar.
				int shopItemId = (int)pack.GetField ("shopItemId");
				
				RefitAction.Instance.onReceiveRenewal (shopItemId);
			}
		} else {
			// Only main protocols other than 71 and 61 report the packet as unhandled.
			return false;
		}
		return true;
	}

    /// <summary>
    /// 清除所有action
    /// </summary>
    public void ClearAllAction()
    {
        RefitAction.Instance.ClearActions();
    }
	#endregion

    /// <summary>
    /// Integer codes used by the color_buy_state field. ForeverNotBuy is treated as bought when
    /// colors are parsed.
    /// </summary>
    public enum ColorBuyState
    {
        NotBuy = -1,
        Buy = 1,
        ForeverNotBuy = 2
    }
}
