/*
 * Formats race times and dates for display and wraps the relay score submission. That wrapper
 * registers a one-shot reply listener on ChampionRaceAction, shows a loading indicator whose
 * timeout shows a network-failure toast, and only then sends the request through ChampionRaceSend.
 */
using UnityEngine;
using System;
using CarRaceGlobal;

/// <summary>
/// 大赛工具类
/// </summary>
public class ChampionRaceUtily : Singleton<ChampionRaceUtily>, IInit
{
    public ChampionRaceUtily() { }
    public void Init() { }

    /// <summary>
    /// 将毫秒转换为分秒的形式
    /// </summary>
    /// <param name="time">毫秒</param>
    /// <param name="min">分钟</param>
    /// <param name="sec">秒</param>
    /// <param name="us">百分之一秒</param>
    public void ConvertMsToMinSecMs(float time, ref int min, ref int sec, ref int us)
    {
        // Example: 83456 ms becomes 83.456 s, giving min 1, sec 23 and us 45, the hundredths taken
        // from the fractional second.
        time = time / 1000;
        min = (int)(time / 60);
        sec = (int)(time - min * 60);
        us = (int)(100 * (time - Mathf.Floor(time)));
    }

    /// <summary>
    /// 秒转换为时分秒
    /// </summary>
    public void CovertSecToHourMinSec(float time, ref int hour, ref int min, ref int sec)
    {
        // Example: 3725 seconds gives hour 1, leaves 125, gives min 2, leaves 5 for sec.
        hour = (int)(time / 3600);                      //计算出小时
        time -= hour * 3600;                            //当前秒去除掉小时秒
        min = (int)(time / 60);                         //计算出分钟
        time -= min * 60;                               //当前秒去除掉分钟秒
        sec = (int)time;                                //剩余秒
    }

    /// <summary>
    /// 根据分秒毫秒转换为00:00:00字符串
    /// </summary>
    /// <param name="min">分钟</param>
    /// <param name="sec">秒</param>
    /// <param name="ms">毫秒</param>
    public string GetRaceScoreString(int min, int sec, int ms)
    {
        // Any negative part yields the dashed placeholder; otherwise each part is padded to two
        // digits, so 1, 5, 7 gives 01:05:07.
        if (min < 0 || sec < 0 || ms < 0)
            return "-- : -- : --";

		return min.ToString("D2") + ":" + sec.ToString("D2") + ":" + ms.ToString("D2");
    }

    /// <summary>
    /// 将时间戳转换为 月-日-年
    /// </summary>
    public string GetRaceDateString(string date)
    {
        long d = 0;
        try
        {
            // A string that is not a whole number leaves d at 0, so the epoch itself is formatted
            // instead of failing.
            d = Int64.Parse(date);
        }
        catch (Exception)
        {
            D.Log("date Format Error");
        }

        string time = string.Empty;

        //引用系统DateTime做初始化（dt1是local time结构体）
        DateTime dt1 = new DateTime(1970, 1, 1, 0, 0, 0);

        // 需转换为local time结构体为真正本地时间
        DateTime dt2 = dt1.AddSeconds(d).ToLocalTime();

        // The epoch value has unspecified kind, so ToLocalTime treats it as UTC; month and day are
        // padded to two digits and the year is left unpadded.
        time = string.Format("{0:D2}-{1:D2}-{2:G}", dt2.Month, dt2.Day, dt2.Year);

        return time;
    }

    //============================接力赛====================================//
    /// <summary>
    /// 提交分数接力赛分数
    /// </summary>
    public void ChampionRelayRaceSubmitScore(int score, Action<bool> callback = null)
    {
        // Declared before assignment so the handler can remove itself on the first reply; later
        // replies no longer reach it.
        Action<int> OnChampionRelaySubmitScore = null;
        OnChampionRelaySubmitScore = delegate(int result)
        {
            Loading.DismissSimple();

            ChampionRaceAction.Instance.RemoveRelaySubmitListener(OnChampionRelaySubmitScore);

            if (result <= -1)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ChampionRace_Relay_SubmitScore_ResultCode_-1"), 2f, ToastMark.correct);
            }
            else if (result == 1)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ChampionRace_Relay_SubmitScore_ResultCode_1"), 2f, ToastMark.correct);
            }
            else
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("ChampionRace_Relay_SubmitScore_ResultCode_0"), 2f, ToastMark.correct);
            }

            // The callback gets true only for result 0; 1, negatives and any other value pass
            // false.
            if (callback != null)
                callback(result == 0);
        };

        // The listener is attached before the request is sent so a fast reply cannot arrive
        // unheard.
        ChampionRaceAction.Instance.AddRelaySubmitListener(OnChampionRelaySubmitScore);

        Loading.ShowSimple(15, false, delegate()
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
            });

        ChampionRaceSend.RequestRelayRaceSubmitScore(ChampionRelayGlobalData.SelectRelayId, Singleton<GlobalData>.Instance.MathData.relayGuildId, score);
    }
}
