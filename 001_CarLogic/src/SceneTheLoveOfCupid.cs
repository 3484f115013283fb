/*
 * Defines the scene entry point for a car-brawl game mode. Loadable runs a fixed sequence of gate
 * checks before the scene may load, and OnEnter hands the load to the mode's control singleton.
 * Static helpers turn the configured open time and duration, both in seconds after midnight, into
 * today's window and a toast. Static cache fields hold room and seat state across scene instances
 * until CleanCache resets them.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections.Generic;

public class SceneTheLoveOfCupid : SceneGame
{
    #region cache code
    /// <summary>
    /// CleanCache resets these shared fields to -1 for room ids, 0 for counts and null for seats.
    /// </summary>
    public static bool isEnterTeemRoom = false;
    public static bool isCreateTeemRoom = false;
    public static bool isCache = false;
    public static int CacheroomId = -1;
    public static int CacheTeamRoomId = -1;
    public static int CacheRaceRoomId = -1;
    public static int CacheplayerNum = 0;
    public static int CachewnersId = 0;
    public static List<RoomMember> CacheSeatesData = null;
    #endregion


    /// <summary>
    /// 小车乱斗: 丘比特之恋
    /// </summary>
    public SceneTheLoveOfCupid()
    {
    }

    /// <summary>
    /// Checks run in order, and the first failure sets msg and returns false; msg is null only when
    /// every check passes.
    /// </summary>
    public override bool Loadable(int subId, out string msg)
    {
        if (!GlobalConfig.IsOpenTheLoveOfCupid)
        {
            msg = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid));
            return false;
        }

        // 是否开放
        if (!TipManager.IsSystemOpen(SystemLimitType.Cupid))
        {
            msg = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Cupid));
            return false;
        }

        //是否开启
        if (!IsCupidOpen())
        {
            // The window's end is the open time plus the duration.
            msg = Singleton<UIText>.Instance.GetTextValue("丘比特正在准备赛场，开放时间：") + Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime) + "-" + Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime + GlobalConfig.CoupleRaceDuration);
            return false;
        }

        // Blocks entry while a season race match is still in progress.
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            msg = Singleton<UIText>.Instance.GetTextValue("MatchRaceData_Season_Matching");
            return false;
        }

        msg = null;
        return true;
    }

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);

        // Without a control instance, the base enter still runs but no mode scene is loaded.
        if (TheLoveOfCupidControl.Instance != null)
        {
            TheLoveOfCupidControl.Instance.LoadScene(subId);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public static bool IsCupidOpen()
    {
        return true;
    }

    public static DateTime GetCupidStartTime()
    {
        DateTime startTime = DateTime.Today;
        // An open time of 72000 seconds gives today at 20:00:00.
        startTime = startTime.AddSeconds(GlobalConfig.CoupleRaceOpenTime);
        return startTime;
    }

    public static DateTime GetCupidEndTime()
    {
        DateTime endTime = DateTime.Today;
        endTime = endTime.AddSeconds(GlobalConfig.CoupleRaceOpenTime);
        // A 72000 open time plus a 3600 duration gives 21:00; a sum past 86400 rolls over into the
        // next day.
        endTime = endTime.AddSeconds(GlobalConfig.CoupleRaceDuration);
        return endTime;
    }

    public static void ToastCupidOpenTime()
    {
        string text = Singleton<UIText>.Instance.GetTextValue("丘比特正在准备赛场，开放时间：") + Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime) + "-" + Utils.GetHourMin(GlobalConfig.CoupleRaceOpenTime + GlobalConfig.CoupleRaceDuration);
        // The toast stays up for 2 seconds.
        Toast.MakeText(text, 2f, ToastMark.correct);
    }

    public static void CleanCache()
    {
        isEnterTeemRoom = false;
        isCreateTeemRoom = false;
        isCache = false;
        CacheroomId = -1;
        CacheTeamRoomId = -1;
        CacheRaceRoomId = -1;
        CacheplayerNum = 0;
        CachewnersId = 0;
        CacheSeatesData = null;
    }
}
