/*
 * Runs a per-frame countdown hooked to GlobalDelegate's View.OnUpdate. Start records the length,
 * an optional delay and the listener. Each frame after the delay reports the remaining time, split
 * into days, hours, minutes and seconds, then subtracts that frame's deltaTime.
 */
using System;
public class CountDownSTimer
{

    public delegate void CountDownListener(int day, int hour, int min, int sec, object extra);
    CountDownListener listener = delegate(int day, int hour, int min, int sec, object extra) { };

    double delay;
    double sec;
    double startTime;
    object extra;

    public CountDownSTimer() { }

    /// <summary>
    /// 定时器构造
    /// </summary>
    /// <param name="sec">倒计时长</param>
    /// <param name="extra">参数参数</param>
    /// <param name="listener">倒计时监听</param>
    public CountDownSTimer(double sec, object extra = null, CountDownListener listener = null)
    {
        Start(sec, extra, listener);
    }

    public void Start(double sec, object extra = null, CountDownListener listener = null)
    {
        Start(0, sec, extra, listener);
    }

    /// <summary>
    /// 开始计时
    /// </summary>
    /// <param name="delay">延时</param>
    /// <param name="sec">倒计时长</param>
    /// <param name="extra">参数参数</param>
    /// <param name="listener">倒计时监听</param>
    public void Start(double delay, double sec, object extra = null, CountDownListener listener = null)
    {
        this.extra = extra;
        this.delay = delay;
        this.sec = sec;
        this.listener = listener;
        this.startTime = UnityEngine.Time.time + delay;
        // Removing before adding keeps a restarted timer subscribed once, so it is not decremented
        // twice per frame.
        Singleton<GlobalDelegate>.Instance.View.OnUpdate -= UpdateTime;
        Singleton<GlobalDelegate>.Instance.View.OnUpdate += UpdateTime;
    }

    void UpdateTime()
    {
        if (UnityEngine.Time.time < startTime)
            return;

        // Once time runs out, sec stays at 0 and the listener keeps receiving zeros every frame
        // until Stop unsubscribes.
        if (sec < 0)
            sec = 0;

        TimeSpan countDownSpan = TimeSpan.FromSeconds(sec);

        if (listener != null)
        {
            // Example: 3725.4 seconds reports 0 days, 1 hour, 2 minutes and 5 seconds.
            listener(countDownSpan.Days, countDownSpan.Hours, countDownSpan.Minutes, countDownSpan.Seconds, extra);
        }

        sec -= UnityEngine.Time.deltaTime;
    }

    public void Stop()
    {
        Singleton<GlobalDelegate>.Instance.View.Attach(() =>
        {
            sec = 0;
            this.listener = null;
            Singleton<GlobalDelegate>.Instance.View.OnUpdate -= UpdateTime;
        });
    }
}
