/*
 * Runs a callback on real time, so time scale does not affect it. Play sets the schedule. Once the
 * delay passes, Update fires one tick at once and then one per elapsed interval. An interval of
 * zero or less makes the timer a one-shot that calls Stop after that first tick.
 */
using System;
using UnityEngine;

public class UITimer : MonoBehaviour
{
    /// <summary>
    /// Each call creates a new, unparented GameObject to hold the timer.
    /// </summary>
    public static UITimer Make()
    {
        GameObject go = new GameObject();
        var timer = go.AddComponent<UITimer>();
        return timer;
    }

    public static UITimer Make(float delay, float interval, Action<object> callback = null, object extra = null)
    {
        GameObject go = new GameObject();
        var timer = go.AddComponent<UITimer>();
        timer.Play(delay, interval, callback, extra);
        return timer;
    }

    protected float ammountDelta;

    // 设置无线循环时输入update间隔时间
    public float delay;
    public float interval;
    //  开始时间
    protected float startTime;
    // 上次的时间
    // PS:为什么不直接用上次的系统时间,而是使用上次的时间差加上现在的系统时间直接换算下次的开始时间。
    // 保证计时的精准
    protected float lastTime;

    protected bool isPause = false;

    protected bool isFirstTime = true;

    // 回调的时候返回的数据
    public object extra;

    public System.Action<object> OnTimerTick;

    public System.Action<UITimer> OnTimerStop;

    ///------------------------------------------
    /// 计时器将要开始的时候，会回调这个函数一次，以后就是按照时间回调OnTick()
    public void Play()
    {
        ammountDelta = 0;
        startTime = Time.realtimeSinceStartup + delay;
        lastTime = startTime;
        isFirstTime = true;
        enabled = true;

        // A near-zero delay fires the first tick inside Play rather than on the next frame.
        if (delay <= 0.01f) Update();
    }

    ///------------------------------------------
    /// 计时器将要开始的时候，会回调这个函数一次，以后就是按照时间回调OnTick()
    /// 
    /// @param delay     第一次延时的开始时间。
    /// @param interval  时间间隔。
    /// @param callback  回调。
    public void Play(float delay, float interval, System.Action<object> callback = null, object extra = null)
    {
        this.delay = delay;
        this.interval = interval;
        this.extra = extra;
        this.OnTimerTick = callback;

        Play();
    }

    ///------------------------------------------
    // 停止计时器
    public void Stop()
    {
        delay = 0;
        interval = 0;
        ammountDelta = 0;
        startTime = 0;
        this.isPause = false;
        isFirstTime = true;
        // OnTimerStop fires after the timer is cleared and disabled, so the handler sees a stopped
        // timer.
        OnTimerTick = null;
        enabled = false;
        if (OnTimerStop != null) OnTimerStop.Invoke(this);
    }

    //------------------------------------------
    // 再此弓计时器
    void Restart()
    {
        enabled = true;
    }

    void Pause()
    {
        // lastTime is not advanced while the timer is disabled, so paused time is counted on
        // resume and the ticks catch up.
        enabled = false;
    }

    void Update()
    {
        if (Time.realtimeSinceStartup < startTime) return;
        if (this.isFirstTime)
        {
            if (OnTimerTick != null) OnTimerTick(extra);
            isFirstTime = false;
        }
        // 如果间隔长度为0，则计时器自动停止。
        if (interval <= 0)
        {
            Stop();
            return;
        }


        // Elapsed time accumulates, and each whole interval fires one tick while the remainder is
        // kept: with interval 1, a 2.3 s gap gives two ticks and carries 0.3.
        ammountDelta = ammountDelta + Time.realtimeSinceStartup - lastTime;

        // The enabled check ends the loop if a callback calls Stop.
        while (ammountDelta >= interval && enabled == true)
        {
            ammountDelta = ammountDelta - interval;
            // 触发 delegate 将订阅的消息都发出去
            if (OnTimerTick != null) OnTimerTick(extra);
        }
        lastTime = Time.realtimeSinceStartup;
    }
}
