/*
 * Maps each license level and tutorial number to the race manager class and the opening dialog for
 * that lesson, and prepares the room for a lesson race. Keys are the level's enum name followed by
 * the tutorial number, so LicenseC with 3 gives LicenseC3. GoToRace fills the shared room data
 * with one player seat and optional robots and pushes the race scene, after which
 * GetDriverLicenseRace can build the manager for the same lesson. The remaining helpers count
 * finished tutorials and convert levels to letters or clamped values.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CarRaceLogic;
using CarRaceGlobal;
using CarLogic;

public class DriverLicenseData
{
    /// <summary>
    /// Lesson key to RaceManager subclass; the types are built with Activator.CreateInstance, so
    /// they need a parameterless constructor.
    /// </summary>
    private static Dictionary<string, System.Type> dictLicense = new Dictionary<string, System.Type>();
    /// <summary>
    /// Lesson key to its dialog lines in play order; some lessons have an empty queue.
    /// </summary>
    private static Dictionary<string, Queue<DriverLicenseDialogData>> dictTips = new Dictionary<string, Queue<DriverLicenseDialogData>>();
    /// <summary>
    /// Runs once on first use of the class, and texts are read from UIText at that moment, so later
    /// text changes are not picked up. Dictionary.Add throws on a duplicate key.
    /// </summary>
    static DriverLicenseData()
    {
        dictLicense.Add(DriverLevelType.LicenseD.ToString() + 1, typeof(DriverLicenseNewbie));
        dictLicense.Add(DriverLevelType.LicenseC.ToString() + 1, typeof(DriverLicenseQTE));
        dictLicense.Add(DriverLevelType.LicenseC.ToString() + 2, typeof(DriverLicenseUseItem));
        dictLicense.Add(DriverLevelType.LicenseC.ToString() + 3, typeof(DriverLicenseDrift));
        dictLicense.Add(DriverLevelType.LicenseB.ToString() + 1, typeof(DriverLicenseDetail));
        dictLicense.Add(DriverLevelType.LicenseB.ToString() + 2, typeof(DriverLicenseWaterBomb));
        dictLicense.Add(DriverLevelType.LicenseB.ToString() + 3, typeof(DriverLicenseDefense));
        dictLicense.Add(DriverLevelType.LicenseB.ToString() + 4, typeof(DriverLicenseRevertDirection));
        dictLicense.Add(DriverLevelType.LicenseB.ToString() + 5, typeof(DriverLicenseAdvanceDrift));
        dictLicense.Add(DriverLevelType.LicenseB.ToString() + 6, typeof(DriverLicenseBTimeRace));
        dictLicense.Add(DriverLevelType.LicenseA.ToString() + 1, typeof(DriverLicenseATimeRace));

        Queue<DriverLicenseDialogData> q = new Queue<DriverLicenseDialogData>();
        dictTips.Add(DriverLevelType.LicenseD.ToString() + 1, q);

        q = new Queue<DriverLicenseDialogData>();
        q.Enqueue(new DriverLicenseDialogData("c1_1", Singleton<UIText>.Instance.GetTextValue("DriverLicense_C1_1")));
        q.Enqueue(new DriverLicenseDialogData("c1_2", Singleton<UIText>.Instance.GetTextValue("DriverLicense_C1_2")));
        q.Enqueue(new DriverLicenseDialogData("c1_3", Singleton<UIText>.Instance.GetTextValue("DriverLicense_C1_3")));
        dictTips.Add(DriverLevelType.LicenseC.ToString() + 1, q);

        q = new Queue<DriverLicenseDialogData>();
        q.Enqueue(new DriverLicenseDialogData("c2_1", Singleton<UIText>.Instance.GetTextValue("DriverLicense_C2_1")));
        q.Enqueue(new DriverLicenseDialogData("c2_2", Singleton<UIText>.Instance.GetTextValue("DriverLicense_C2_2")));
        dictTips.Add(DriverLevelType.LicenseC.ToString() + 2, q);

        q = new Queue<DriverLicenseDialogData>();
        q.Enqueue(new DriverLicenseDialogData("c3_1", Singleton<UIText>.Instance.GetTextValue("DriverLicense_C3_1")));
        q.Enqueue(new DriverLicenseDialogData("c3_2", Singleton<UIText>.Instance.GetTextValue("DriverLicense_C3_2")));
        dictTips.Add(DriverLevelType.LicenseC.ToString() + 3, q);

        q = new Queue<DriverLicenseDialogData>();
        dictTips.Add(DriverLevelType.LicenseB.ToString() + 1, q);

        q = new Queue<DriverLicenseDialogData>();
        q.Enqueue(new DriverLicenseDialogData("b2_1", Singleton<UIText>.Instance.GetTextValue("DriverLicense_B2_1")));
        dictTips.Add(DriverLevelType.LicenseB.ToString() + 2, q);
        q = new Queue<DriverLicenseDialogData>();
        q.Enqueue(new DriverLicenseDialogData("b3_1", Singleton<UIText>.Instance.GetTextValue("DriverLicense_B3_1")));
        dictTips.Add(DriverLevelType.LicenseB.ToString() + 3, q);
        q = new Queue<DriverLicenseDialogData>();
        q.Enqueue(new DriverLicenseDialogData("b4_1", Singleton<UIText>.Instance.GetTextValue("DriverLicense_B4_1")));
        dictTips.Add(DriverLevelType.LicenseB.ToString() + 4, q);
        q = new Queue<DriverLicenseDialogData>();
        q.Enqueue(new DriverLicenseDialogData("b5_1", Singleton<UIText>.Instance.GetTextValue("DriverLicense_B7_1")));
        dictTips.Add(DriverLevelType.LicenseB.ToString() + 5, q);
        q = new Queue<DriverLicenseDialogData>();
        dictTips.Add(DriverLevelType.LicenseB.ToString() + 6, q);

        // A1 reuses the empty queue created for B6.
        dictTips.Add(DriverLevelType.LicenseA.ToString() + 1, q);
    }

    public static List<DriverLicenseDialogData> GetDriverLicenseDialog(DriverLevelType license, int tutorialId)
    {
        string strKey = license.ToString() + tutorialId;
        if (!dictTips.ContainsKey(strKey))
        {
            D.LogWarning("驾照剧情找不到" + strKey);
            return null;
        }
        // Returns a copy so callers can consume the list without draining the shared queue; an
        // unknown key logs a warning and returns null.
        return new List<DriverLicenseDialogData>(dictTips[strKey]);
    }

    public static void GoToRace(DriverLicenseVo vo)
    {
        PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;
        RoomHallVo roomStatus = Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo;
        List<RoomMember> seatMembers = Singleton<GlobalData>.Instance.RoomDataTmp.seatDatas;

        // These room fields are what the lesson race reads, including mapLap for the lap count.
        roomStatus.playerNum = 1;
        roomStatus.roomMode = RoomMode.Single;
        roomStatus.gameMode = GameMode.Speed;
        roomStatus.raceMode = RaceMode.DriveLisence;
        roomStatus.mapId = vo.mapId;
        roomStatus.mapLap = vo.mapLap;


        CarVO car = new CarVO();
        // A carId of 0 or less falls back to the player's current car.
        car.car_id = vo.carId > 0 ? vo.carId : playerData.currentCar.car_id;
        // Clearing first makes the player always seat 0, with robots following in array order.
        seatMembers.Clear();
        int seatIndex = 0;
        RoomMember member = new RoomMember();
        member.Player.PlayerId = playerData.PlayerId;
        member.Player.RobotId = playerData.RobotId;
        member.Player.PlayerName = playerData.PlayerName;
        member.Player.SvipGrade = playerData.SvipGrade;
        member.Player.Sviplevel = playerData.Sviplevel;
        member.Player.QqPrivilegesPlayerInfo = playerData.QqPrivilegesPlayerInfo;
        member.Player.currentCar.car_id = car.car_id;
        member.Player.currentCar.equipSuitPartIds = CarVO.EquipSuitPartInitIds;
        member.serverSeatIndex = seatIndex;
        member.Player.SetPlayerClothes(playerData.PlayerClothes);
        seatIndex++;
        seatMembers.Add(member);
        // Robots are added only when all three arrays exist and robotIds is not empty; robotIds
        // alone sets how many.
        if (vo.robotIds != null && vo.robotNames != null && vo.robotCarIds != null && vo.robotIds.Length > 0)
        {
            for (int i = 0; i < vo.robotIds.Length; i++)
            {
                RoomMember robotMember = new RoomMember();
                robotMember.Player.PlayerId = 999999;
                robotMember.Player.IsRobot = true;
                robotMember.Player.RobotId = vo.robotIds[i];
                robotMember.serverSeatIndex = seatIndex;
                // The player's name is the default, replaced when a non-empty name exists at the
                // same index; the car below falls back the same way.
                robotMember.Player.PlayerName = playerData.PlayerName;
                if (i < vo.robotNames.Length && !string.IsNullOrEmpty(vo.robotNames[i]))
                {
                    robotMember.Player.PlayerName = vo.robotNames[i];
                }
                robotMember.Player.currentCar.car_id = playerData.currentCar.car_id;
                if (i < vo.robotCarIds.Length && vo.robotCarIds[i] > 0)
                {
                    robotMember.Player.currentCar.car_id = vo.robotCarIds[i];
                    member.Player.currentCar.equipSuitPartIds = CarVO.EquipSuitPartInitIds;
                }
                robotMember.Player.SetPlayerClothes(playerData.PlayerClothes);
                if (vo.robotDresses != null && i < vo.robotDresses.Length && vo.robotDresses.Length >= 21)
                {
                    robotMember.Player.SetPlayerClothes(vo.robotDresses);
                }
                seatMembers.Add(robotMember);
                seatIndex++;
            }
        }

        // The scene is pushed last so the race loads with the room data already filled.
        Singleton<global::SceneManager>.Instance.AutoPush(SceneId.CommonRace);
    }

    public static RaceManager GetDriverLicenseRace(DriverLicenseVo vo)
    {
        string strKey = vo.driverLevel.ToString() + vo.tutorialId;
        if (!dictLicense.ContainsKey(strKey))
        {
            D.LogError("不存在key = " + strKey + "的教程");
            return null;
        }

        // Example: LicenseB with tutorial 3 yields a new DriverLicenseDefense; as gives null if
        // the type is not a RaceManager.
        return Activator.CreateInstance(dictLicense[strKey]) as RaceManager;
    }

    public static int GetDoneCount(int[] status)
    {
        int count = 0;
        // Counts entries equal to 1, so {1, 0, 1, 2} gives 2; a null array throws.
        for (int i = 0; i < status.Length; ++i)
        {
            if (status[i] == 1)
            {
                ++count;
            }
        }
        return count;
    }

    public static int GetTutorialCount(DriverLevelType licenseType)
    {
        return Singleton<DriverLicenseCofing>.Instance.GetDriverLicenses(licenseType).Count;
    }

    /// <summary>
    /// Any level other than D, C, B, A or S returns an empty string.
    /// </summary>
    public static string ToDriverLevelString(DriverLevelType driverLevel)
    {
        string ret = string.Empty;
        switch (driverLevel)
        {
            case DriverLevelType.LicenseD:
                ret = "D";
                break;
            case DriverLevelType.LicenseC:
                ret = "C";
                break;
            case DriverLevelType.LicenseB:
                ret = "B";
                break;
            case DriverLevelType.LicenseA:
                ret = "A";
                break;
            case DriverLevelType.LicenseS:
                ret = "S";
                break;
        }
        return ret;
    }
    public static DriverLevelType CovertTo(int dl)
    {
        // Clamps before casting: 3 becomes 6, 9 stays 9, 15 becomes 11.
        return (DriverLevelType)Mathf.Clamp(dl, 6, 11);
    }
}
