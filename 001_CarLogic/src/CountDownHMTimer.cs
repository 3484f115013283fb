/*
 * Counts down to the next occurrence of a given whole hour: the constructor finds that moment and
 * hands the remaining seconds to a CountDownSTimer. Each tick clamps negative parts to zero and
 * passes hour, minute and second to the listener, leaving days out.
 */
using System;
using UnityEngine;
using NetModule;
using CarRaceGlobal;

/// <summary>
/// 精确到整点的倒计时
/// </summary>
public class CountDownHMTimer
{
    private CountDownSTimer cdTimer;

    private Action<int, int, int, object> listener = delegate(int day, int min, int sec, object extra) { };

    public CountDownHMTimer(int day, int hour, object extra = null, Action<int, int, int, object> listener = null)
    {
        DateTime now = DateTime.Now;
        DateTime endU = new DateTime(now.Year, now.Month, now.Day, hour, 0, 0);

        // Example: at 15:30 with hour 20 the end is today at 20:00, 4.5 hours away; with hour 10
        // and day 1 it moves to tomorrow at 10:00. hour must be 0 to 23 or the DateTime
        // constructor throws.
        if (now.Hour >= hour && now.Hour < 24)
        {
            endU = endU.AddDays(day);
            endU = new DateTime(endU.Year, endU.Month, endU.Day, hour, 0, 0);
        }

        TimeSpan leftU = endU.Subtract(now);
        this.listener = listener;
        this.cdTimer = new CountDownSTimer(leftU.TotalSeconds, extra, new CountDownSTimer.CountDownListener(UpdateTime));
    }

    void UpdateTime(int day, int hour, int min, int sec, object extra)
    {
        if (day < 0)
            day = 0;

        if (hour < 0)
            hour = 0;

        if (min < 0)
            min = 0;

        if (sec < 0)
            sec = 0;

        if (this.listener != null)
        {
            this.listener(hour, min, sec, extra);
        }
    }

    public void Stop()
    {
        Singleton<GlobalDelegate>.Instance.View.Attach(() =>
        {
            if (cdTimer != null)
            {
                cdTimer.Stop();
            }
            this.listener = null;
        });
    }
}
