/*
 * Detects server responses that do not arrive in time. RequestWaitInfo templates are registered
 * per request and keyed by "main_sendSub". MarkSend copies a template into a pending table keyed
 * by "main_receiveSub" and raises its count, and MarkBack lowers that count. CheckTimeout is
 * hooked to late update by Init and fires the timeout handlers of entries still pending more than
 * TIMEOUT seconds after their latest send. In the editor, a watcher object lists the pending
 * entries in the scene hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;

/// <summary>
/// 超时监测
/// </summary>
public class ProtocolTimeout : Singleton<ProtocolTimeout>, IInit {
    public const int TIMEOUT = 5; // 等待服务器返回协议超时时间   

    /// <summary>
    /// Starts at 0, so the first scan runs once Time.time reaches one second.
    /// </summary>
    private float lastCheckTime; // 上次检测时间

    /// <summary>
    /// 等待服务器返回的协议
    /// </summary>
    private static readonly Dictionary<string, RequestWaitInfo> waitResponseInfos = new Dictionary<string, RequestWaitInfo>();

    /// <summary>
    /// 自动添加需要监测响应的协议
    /// </summary>
    private readonly Dictionary<string, int> mainFields = new Dictionary<string, int>();

    void IInit.Init() {
        Singleton<GlobalDelegate>.Instance.View.OnLateUpdate += CheckTimeout;
    }

    /// <summary>
    /// Takes the part of responseName before the first underscore ("RACE_START_RESP" gives "RACE").
    /// The value of the first mainFields key starting with "MAIN_RACE", ignoring case, becomes the
    /// main id of a new template. If no key matches, nothing is registered.
    /// </summary>
    private void AddToNeedWatchInfos(int reqSub, int respSub, string responseName) {
        //这里假设了相应协议的前缀部分是相同的
        var prefix = responseName.Split('_')[0];
        //通过命名规则找到请求的major
        foreach (var keyValue in mainFields) {
            if (keyValue.Key.StartsWith(string.Format("MAIN_{0}", prefix), StringComparison.OrdinalIgnoreCase)) {
                int reqMain = keyValue.Value;
                var wi = RequestWaitInfo.Get(reqMain, reqSub, respSub);
                wi.ProtocolName = responseName;
                break;
            }
        }
    }

    /// <summary>
    /// 监测协议超时
    /// </summary>
    public void WatchTimeout(int main, int sendSub, int receiveSub, Action<RequestWaitInfo> onTimeout) {
        // Get returns the existing template when one is already registered for this main and
        // sendSub, so the handler joins that template and this call's receiveSub is then ignored.
        var info = RequestWaitInfo.Get(main, sendSub, receiveSub);
        info.TimeoutEvent += onTimeout;
    }
        
    /// <summary>
    /// 标记发送协议
    /// </summary>
    public void MarkSend(int main, int sub) {
        // Called on every send; the attached callback creates the watcher object only when none
        // with its name exists.
        ProtocalWatcher.Init();

        // Only requests registered through Get are tracked; other sends are ignored.
        var info = RequestWaitInfo.TryGet(main, sub);
        if (info != null) {
            RequestWaitInfo ri;
            waitResponseInfos.TryGetValue(info.WaitProtocol, out ri);
            // The first send for a response clones the template, copying its timeout handlers as
            // they are at that moment. Handlers added to the template later through WatchTimeout
            // do not reach an entry already cloned, because += builds a new delegate.
            var cloned = ri ?? info.Clone();
            waitResponseInfos[info.WaitProtocol] = cloned;
            ri = cloned;
            // Several sends awaiting the same response share one entry; each raises the count, and
            // the timer restarts from the latest send.
            ri.WaitCount++;
            ri.RefreshTime();
            ri.MarkSource();
        }
    }

    public void MarkBack(int main, int sub) {
        // Uses the same "main_sub" format as WaitProtocol, so the arriving sub is matched against
        // the expected response sub; responses with no pending entry are ignored.
        var key = string.Format("{0}_{1}", main, sub);
        if (waitResponseInfos.ContainsKey(key)) {
            var wri = waitResponseInfos[key];
            if (wri.WaitCount > 0) {
                wri.WaitCount--;
            } else {
                D.LogError("服务器无端返回协议: {0} {1}", main, sub);
            }
        }
    }

    public void Clear() {
        // Drops pending entries only; registered templates remain.
        waitResponseInfos.Clear();
    }

    private void CheckTimeout() {
        // Throttles the scan to at most once a second, so a timeout may be reported up to about a
        // second after TIMEOUT has passed.
        if (Time.time - lastCheckTime >= 1f) {
            lastCheckTime = Time.time;
        } else {
            return;
        }
        var playerId = GlobalData.Instance.PlayerInfo.PlayerId;
        // Iterates a copy, so timeout handlers may change the pending table.
        foreach (var keyValuePair in new List<KeyValuePair<string, RequestWaitInfo>>(waitResponseInfos)) {
            var requestWaitInfo = keyValuePair.Value;
            if (!requestWaitInfo.IsTimeout()) {
                continue;
            }
            var pendingCount = requestWaitInfo.WaitCount;
            // The count is saved and cleared before handlers run, so the entry stays in the table
            // but is idle until its next send. Example: sent at 10.0 with TIMEOUT 5, a scan at
            // 15.3 sees 5.3 > 5 and fires once.
            requestWaitInfo.Reset();
            if (pendingCount > 0) {
                requestWaitInfo.Timeout();
                if (EnvUtil.IsDebug()) {
                    string msg = string.Format("玩家ID: {0}, 服务器没有返回协议: {2} {3} {4}", 
                        playerId, TIMEOUT, 
                        requestWaitInfo.SendMain, requestWaitInfo.ReceiveSub, requestWaitInfo.ProtocolName);
                    Toast.Debug(msg);
                    requestWaitInfo.PrintSource();
                }
            }
        }
    }

    /// <summary>
    /// 协议等待监视
    /// </summary>
    private class ProtocalWatcher : MonoBehaviour {
        private const string GO_NAME = "[ProtocalWatcher]";
        private Transform countGo;
        private static System.Action cachedAttach;

        private void Update() {
            if (Application.isEditor) {
                UpdateWatcherInfo();
            }
        }

        public static void Init() {
            Singleton<GlobalDelegate>.Instance.View.Attach(() => {
                if (GameObject.Find(GO_NAME) == null) {
                    var watcher = new GameObject(GO_NAME).AddComponent<ProtocalWatcher>();
                    watcher.countGo = new GameObject("等待协议数: 0").transform;
                    watcher.countGo.parent = watcher.transform;
                }
            });
        }
        
        /// <summary>
        /// Reuses children in order, one per entry with a positive count, renaming each with its
        /// response key and count, and creates more children when there are too few.
        /// </summary>
        private void UpdateWatcherInfo() {
            int total = 0;
            int index = 0;
            foreach (var pair in waitResponseInfos) {
                var info = pair.Value;
                if (info.WaitCount <= 0) {
                    continue;
                }
                total++;
                
                Transform child;
                // 如果子对象不够就实例化一个对象
                if (index >= countGo.childCount) {
                    child = new GameObject().transform;
                    child.parent = countGo.transform;
                } else {
                    child = countGo.GetChild(index);
                }
                child.name = string.Format("协议: {0}, 等待数: {1}", info.WaitProtocol, info.WaitCount);
                index++;
            }
            countGo.name = string.Format("等待协议数: {0}", total);
            // 如果实际等待的协议数小于上次的协议数，就删掉其中没用的
            int needDestroy = countGo.childCount - total;
            if (needDestroy > 0) {
                for (int i = total; i < countGo.childCount; i++) {
                    Destroy(countGo.GetChild(i).gameObject);
                }
            }
        }
    }
}

public class RequestWaitInfo {
    /// <summary>
    /// Templates shared by all callers, keyed by SendProtocol; entries are never removed.
    /// </summary>
    private static readonly Dictionary<string, RequestWaitInfo> needWatchInfos = new Dictionary<string, RequestWaitInfo>();
    public event Action<RequestWaitInfo> TimeoutEvent;
    public float LastSendTime;
    public int SendMain;
    public int SendSub;
    public int ReceiveSub;
    public int WaitCount;
    public string ProtocolName;
    public string Source;

    public static RequestWaitInfo Get(int main, int sendSub, int receiveSub) {
        var newInfo = new RequestWaitInfo {
            SendMain = main,
            SendSub = sendSub,
            ReceiveSub = receiveSub,
        };
        if (needWatchInfos.ContainsKey(newInfo.SendProtocol)) {
            newInfo = needWatchInfos[newInfo.SendProtocol];
        } else {
            needWatchInfos[newInfo.SendProtocol] = newInfo;
        }
        return newInfo;
    }

    // 以下外部方法要求性能，不设方法
    public static RequestWaitInfo TryGet(int main, int sub) {
        var key = string.Format("{0}_{1}", main, sub);
        if (needWatchInfos.ContainsKey(key)) {
            return needWatchInfos[key];
        }
        return null;
    }

    public string SendProtocol {
        get {
            return string.Format("{0}_{1}", SendMain, SendSub);
        }
    }

    public string WaitProtocol {
        get {
            return string.Format("{0}_{1}", SendMain, ReceiveSub);
        }
    }

    public bool IsTimeout() {
        // LastSendTime > 0 excludes entries cleared by Reset; the comparison is strict, so exactly
        // TIMEOUT seconds does not yet count as late.
        return WaitCount > 0 && LastSendTime > 0 && 
            Time.time - LastSendTime > ProtocolTimeout.TIMEOUT;
    }

    public void RefreshTime() {
        LastSendTime = Time.time;
    }

    public void Reset() {
        WaitCount = 0;
        LastSendTime = 0;
    }

    public void Timeout() {
        if (TimeoutEvent != null) {
            TimeoutEvent(this);
        }
    }

    public RequestWaitInfo Clone() {
        // The clone's timer starts now, its WaitCount starts at 0, and Source is not copied.
        var cloned = new RequestWaitInfo {
            LastSendTime = Time.time,
            SendMain = SendMain,
            SendSub = SendSub,
            ReceiveSub = ReceiveSub,
            ProtocolName = ProtocolName,
        };
        cloned.TimeoutEvent = TimeoutEvent;
        return cloned;
    }

    public void MarkSource() {
    }

    public void PrintSource() {
    }
}
