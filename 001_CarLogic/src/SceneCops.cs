/*
 * Scene entry rules and open-time checks for the activity. Loadable blocks entry until the feature
 * is unlocked and open and no season match is in progress, while ToastCopsOpenTime and IsCopsOpen
 * use CopsViewModel's start and end times against the current server time.
 */
using UnityEngine;
using System;

public class SceneCops : SceneGame
{
    /// <summary>
    /// Checks are made in order, and the first one that fails returns false with its message in
    /// msg.
    /// </summary>
    public override bool Loadable(int subId, out string msg)
    {
        msg = string.Empty;

        // 检测是否已经开启
        if (!GlobalConfig.GangsterIsOpen)
        {
            // The message is filled with the player level required to unlock the system.
            int playerLevel = UnlockLimitInfo.GetEnablePlayerLevel(SystemLimitType.Gangster);
            msg = string.Format(Singleton<UIText>.Instance.GetTextValue("CAR_GUIDELEVELTIP"), playerLevel);
            return false;
        }

        // 检测是否开放
        if (!TipManager.IsSystemOpen(SystemLimitType.Gangster, out msg))
        {
            return false;
        }

        // 是否正在进行其它的匹配
        if (Singleton<CarRaceGlobal.GlobalData>.Instance.MathData.IsSeasonRaceMatching)
        {
            msg = Singleton<UIText>.Instance.GetTextValue("MatchRaceData_Season_Matching");
            return false;
        }

        // On success msg becomes null, not the empty string set above.
        msg = null;
        return true;
    }

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
    }

    public static void ToastCopsOpenTime()
    {
        DateTime Starttime = Singleton<CopsViewModel>.Instance.GetCopsStartTime();

        DateTime Endtime = Singleton<CopsViewModel>.Instance.GetCopsEndTime();

        // Hours are not padded and minutes are padded to two digits. Example: 20:05 to 22:00
        // prints "20:05-22:00".
        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("地下狂飚正在准备赛场，开放时间：") +
            Starttime.Hour + ":" +
            Starttime.Minute.ToString("D2") +
            "-" +
           Endtime.Hour + ":" +
            Endtime.Minute.ToString("D2"),
            2f, ToastMark.correct);
    }

    public static bool IsCopsOpen()
    {
        // 表示没有开启
        if (GlobalConfig.CoupleRaceOpenTime == GlobalConfig.CoupleRaceDuration && GlobalConfig.CoupleRaceDuration == 0)
        {
            return true;
        }

        DateTime Starttime = Singleton<CopsViewModel>.Instance.GetCopsStartTime();

        DateTime Endtime = Singleton<CopsViewModel>.Instance.GetCopsEndTime();


        // Compares against server UTC seconds converted by FLUtils.ConvertIntDateTime, not the
        // local clock.
        DateTime now = FLUtils.ConvertIntDateTime(UtilsEx.CulServerUtcTimeSecond());

        // 是否跨某天
        if (TimeSpan.Compare(Starttime.TimeOfDay, Endtime.TimeOfDay) <= 0)
        {
            if (TimeSpan.Compare(Starttime.TimeOfDay, now.TimeOfDay) <= 0 &&
            TimeSpan.Compare(Endtime.TimeOfDay, now.TimeOfDay) >= 0)
            {
                return true;
            }
            return false;
        }
        else
        {
            // The window wraps past midnight. Example: 22:00 to 02:00 is open at 23:30 or 01:00
            // but closed at 12:00.
            if (TimeSpan.Compare(Starttime.TimeOfDay, now.TimeOfDay) <= 0 ||
            TimeSpan.Compare(Endtime.TimeOfDay, now.TimeOfDay) >= 0)
            {
                return true;
            }
            return false;
        }
    }
}
