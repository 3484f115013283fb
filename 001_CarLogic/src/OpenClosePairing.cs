/*
 * Keeps one named lock record per key in a static registry and tracks which callers currently hold
 * it, each with the real time it locked. Lock adds a holder and stores the handler to run; Unlock
 * removes one and runs that handler once the last holder is gone. Init hooks StateChecker into the
 * late-update event so that, in the editor, long-held locks are logged; those reminders only
 * appear after Init has run. ClearState empties the registry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 解决状态的对称性, 增加状态对称性检查
// 对应场景切换锁定, 检查状态
// ResCache配对
public class OpenClosePairing
{
    /// <summary>
    /// Maps each current holder's name to the realtimeSinceStartup at which it locked; an empty map
    /// means unlocked.
    /// </summary>
    readonly Dictionary<string, float> lastOpNameTimes = new Dictionary<string, float>();
    private string lockName;
    private string lastOpName;
    /// <summary>
    /// Only the handler from the most recent Lock is kept; each call replaces the previous one.
    /// </summary>
    private Action onUnlock;

    /// <summary>
    /// True only when two or more holders are present at once, not for a single holder.
    /// </summary>
    bool IsOpened { get { return lastOpNameTimes.Count > 1; } }
    bool IsClosed { get { return lastOpNameTimes.Count == 0; } }

    static readonly Dictionary<string, OpenClosePairing> pairings =
        new Dictionary<string, OpenClosePairing>();

    public static void Init()
    {
        Singleton<GlobalDelegate>.Instance.View.OnLateUpdate += StateChecker;
    }

    public static OpenClosePairing Create<T>()
    {
        var name = typeof(T).Name;
        return Create(name);
    }

    /// <summary>
    /// Returns the existing record for name or registers a new one, so every caller using the same
    /// name shares one lock.
    /// </summary>
    public static OpenClosePairing Create(string name)
    {
        OpenClosePairing record;
        if (pairings.ContainsKey(name))
        {
            record = pairings[name];
        }
        else
        {
            record = pairings[name] = new OpenClosePairing();
            record.lockName = name;
        }
        return record;
    }

    // ｛场景名 : 时间戳｝
    public void Lock(string sceneName, Action unlockHandler)
    {
        // Locking again under the same name just refreshes its timestamp; the map still holds one
        // entry for it.
        if (lastOpNameTimes.ContainsKey(sceneName))
        {
            D.Log("重复开启锁, 请检查是否上次锁定后没有进行关闭: {0}", sceneName);
        }
        lastOpNameTimes[sceneName] = Time.realtimeSinceStartup;
        lastOpName = sceneName;
        if (IsOpened)
        {
            // The message lists the stored timestamps of all holders.
            string msg = string.Format("状态锁[{0}]有多个锁定者: {1}", lockName, lastOpNameTimes.Values.Join(","));
            D.Log(msg);
            if (Application.isEditor)
            {
                Toast.Debug(msg);
            }
        }
        onUnlock = unlockHandler;
    }

    public void Unlock(string sceneName)
    {
        // With no holders, a repeat unlock from the last locker and one from any other name get
        // different warnings, and the handler is not run.
        if (IsClosed)
        {
            if (sceneName == lastOpName)
            {
                D.LogWarning("状态锁[{0}]重复调用了解锁, 锁自{1}", lockName, sceneName);
            }
            else
            {
                D.LogWarning("多余的调用了解锁: {0}", sceneName);
            }
            return;
        }
        // Removing a name that was never locked changes nothing, and the method then returns while
        // other holders remain.
        lastOpNameTimes.Remove(sceneName);
        if (lastOpNameTimes.Count > 0)
        {
            return;
        }
        if (onUnlock != null)
        {
            // Exceptions from the handler are logged instead of propagated, and the handler is
            // cleared either way, so it runs at most once per lock cycle.
            try
            {
                onUnlock();
            }
            catch (Exception e)
            {
                D.LogError(e.StackTrace);
            }
            onUnlock = null;
        }
    }

    // 状态检查器: 用来提示状态未关闭的控件, 便于检查内存泄漏
    static void StateChecker()
    {
        if (!Application.isEditor) return;
        foreach (var pair in pairings)
        {
            var lockName = pair.Key;
            var record = pair.Value;
            // 如果不是开启状态, 就不进行检查
            if (record.IsClosed) continue;
            string names = string.Empty;
            string times = string.Empty;
            foreach (var nameLockTime in record.lastOpNameTimes)
            {
                var name = nameLockTime.Key;
                var lockTime = nameLockTime.Value;
                // Elapsed time is truncated to whole seconds, so a holder is reported at 30, 60,
                // 90 seconds and so on, on every late update that falls within that second.
                var elaps = (int)(Time.realtimeSinceStartup - lockTime);
                if (elaps >= 30 && elaps % 30 == 0)
                {
                    names += name + ",";
                    times += elaps + ",";
                }
            }
            if (!string.IsNullOrEmpty(names))
            {
                string msg = string.Format("[状态提示] 当前有状态锁[{0}], 锁自{1} 持续了{2}秒", lockName, names, times);
                D.Log(msg);
                if (Application.isEditor)
                {
                    Toast.ThrottleShow(msg, 2);
                }
            }
        }
    }

    public static void ClearState()
    {
        // Records already handed out keep working, but Create will build fresh ones for the same
        // names.
        pairings.Clear();
    }
}
