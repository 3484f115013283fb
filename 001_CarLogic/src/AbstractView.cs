/*
 * Relays the MonoBehaviour lifecycle messages to public Action fields, so other code can hook a
 * scene object without subclassing it. It also keeps two queues that Update drains. Attach queues
 * work from any thread under a lock, and CallDelay queues work to run once Time.time reaches a
 * deadline. Update runs the attached work first, then the due delayed calls, then OnUpdate, so a
 * hook sees both queues already handled that frame. Only the attached list is locked; the delayed
 * list and Time.time are used without a lock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base view: hands its Unity messages to the Action hooks, runs delayed calls and the actions
/// queued by Attach (from any thread) on its update.
/// </summary>
public class AbstractView : MonoBehaviour
{
    public Action OnStart;
    public Action OnUpdate;
    public Action OnLateUpdate;
    public Action OnFixedupdate;
    public Action OnRelease;
    public Action OnLevelLoaded;
    public Action<bool> OnPause;
    public Action<bool> OnFocus;
    public Action OnQuit;
    public Action AcOnEnable;
    public Action AcOnDisable;

    class DelayCall
    {
        public Action func;
        public float time;
    }

    readonly List<DelayCall> delayCalls = new List<DelayCall>();
    readonly List<Action> attached = new List<Action>();

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
        if (OnStart != null)
            OnStart();
    }

    public virtual void Update()
    {
        // Attached work runs before the delayed calls. A func queued through Attach that calls
        // CallDelay with zero delay therefore fires later in this same frame.
        RunAttached();
        RunDelayCalls();
        if (OnUpdate != null)
            OnUpdate();
    }

    public virtual void LateUpdate()
    {
        if (OnLateUpdate != null)
            OnLateUpdate();
    }

    public virtual void FixedUpdate()
    {
        if (OnFixedupdate != null)
            OnFixedupdate();
    }

    public virtual void OnEnable()
    {
        if (AcOnEnable != null)
            AcOnEnable();
    }

    public virtual void OnDisable()
    {
        if (AcOnDisable != null)
            AcOnDisable();
    }

    public virtual void OnDestroy()
    {
        if (OnRelease != null)
            OnRelease();
    }

    public virtual void OnApplicationPause(bool paused)
    {
        if (OnPause != null)
            OnPause(paused);
    }

    public virtual void OnApplicationFocus(bool focused)
    {
        if (OnFocus != null)
            OnFocus(focused);
    }

    public virtual void OnApplicationQuit()
    {
        if (OnQuit != null)
            OnQuit();
    }

    void OnLevelWasLoaded(int level)
    {
        if (OnLevelLoaded != null)
            OnLevelLoaded();
    }

    /// <summary>
    /// 放到主线程执行
    /// </summary>
    public void Attach(Action func)
    {
        lock (attached)
        {
            attached.Add(func);
        }
    }

    void RunAttached()
    {
        // The queue is copied and cleared inside the lock and run outside it. A func that calls
        // Attach again adds to the emptied list for the next frame instead of changing the array
        // being walked, and other threads are not blocked while funcs run.
        Action[] funcs;
        lock (attached)
        {
            if (attached.Count == 0)
                return;
            funcs = attached.ToArray();
            attached.Clear();
        }
        foreach (var func in funcs)
        {
            if (func != null)
                func();
        }
    }

    public void CallDelay(Action func, float delay)
    {
        // The deadline is absolute in Time.time. A delay of 2 set at time 10 runs on the first
        // RunDelayCalls with Time.time at or past 12, and a zero or negative delay runs on the
        // next one.
        delayCalls.Add(new DelayCall { func = func, time = Time.time + delay });
    }

    public void CallDelay<T>(Action<T> func, float delay, T arg)
    {
        // The new lambda wraps func, so StopCallFunc given the original func will not find this
        // pending call.
        CallDelay(() => func(arg), delay);
    }

    // Skipped when owner is destroyed before the time.
    public void CallDelay(Action func, float delay, GameObject owner)
    {
        CallDelay(() =>
        {
            // Unity's overloaded != treats a destroyed GameObject as null, so the call is skipped
            // once owner has been destroyed.
            if (owner != null)
                func();
        }, delay);
    }

    public void StopCallFunc(Action func)
    {
        // Delegate equality compares target and method lists, so this removes every pending call
        // made with an equal delegate.
        delayCalls.RemoveAll(c => c.func == func);
    }

    public void StopAllCallFunc()
    {
        delayCalls.Clear();
    }

    void RunDelayCalls()
    {
        if (delayCalls.Count == 0)
            return;
        var now = Time.time;
        // Due calls are gathered and removed before any of them runs. A call that schedules
        // another through CallDelay adds it to the remaining list, and that new call waits for the
        // next frame even with zero delay.
        var due = delayCalls.FindAll(c => c.time <= now);
        if (due.Count == 0)
            return;
        delayCalls.RemoveAll(c => c.time <= now);
        foreach (var c in due)
        {
            if (c.func != null)
                c.func();
        }
    }
}
