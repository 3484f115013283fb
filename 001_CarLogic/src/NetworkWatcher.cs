/*
 * Polls the network type about once a second from LateUpdate on a single watcher object and tells
 * registered listeners when it changes. Listeners are grouped under a type key given as a generic
 * argument, so one caller can register several and remove them together with Clear<T>. One-shot
 * listeners sit in a queue and are emptied on the first change. Registering activates the object,
 * while Clear<T> drops all one-shot listeners and deactivates the object, which stops polling for
 * every remaining keyed listener too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NetworkWatcher : MonoBehaviour
{
    private const int INTERVAL = 1;

    /// <summary>
    /// While this is Unknown, a valid reading only records the baseline, so listeners hear about
    /// changes and not about the initial state.
    /// </summary>
    private NetworkType lastNetworkType;

    /// <summary>
    /// Whole seconds of Time.time at the last poll. It is reset to 0 when nothing is registered, so
    /// polling resumes on the first frame that has listeners again.
    /// </summary>
    private int lastTime;

    private readonly Dictionary<Type, List<Action<NetworkType>>> listeners = new Dictionary<Type, List<Action<NetworkType>>>();

    private readonly Queue<Action<NetworkType>> onceListeners = new Queue<Action<NetworkType>>();

    private static NetworkWatcher instance;

    /// <summary>
    /// Looks the watcher up by object name when none is held yet and creates the object or component if
    /// absent, so all static calls share the one object named "NetworkWatcher".
    /// </summary>
    private static NetworkWatcher Instance
    {
        get
        {
            if (instance == null)
            {
                var self = GameObject.Find("NetworkWatcher") ?? new GameObject("NetworkWatcher");
                instance = self.GetComponent<NetworkWatcher>() ?? self.AddComponent<NetworkWatcher>();
            }
            return instance;
        }
    }

    public static void OnNetworkChange<T>(Action<NetworkType> action)
    {
        Instance.gameObject.SetActive(true);
        // The key is only the type. Registering the same action twice adds it twice, and it is
        // then called twice per change.
        var key = typeof (T);
        if (!Instance.listeners.ContainsKey(key))
            Instance.listeners[key] = new List<Action<NetworkType>>();
        Instance.listeners[key].Add(action);
    }

    public static void OnceNetworkChange(Action<NetworkType> action)
    {
        Instance.gameObject.SetActive(true);
        Instance.onceListeners.Enqueue(action);
    }

    public static void Clear<T>()
    {
        var key = typeof (T);
        if (Instance.listeners.ContainsKey(key))
        {
            Instance.listeners[key].Clear();
            Instance.listeners.Remove(key);
        }

        Instance.onceListeners.Clear();
        Instance.gameObject.SetActive(false);
    }

    private void LateUpdate()
    {
        if (check)
        {
            if (listeners.Count > 0 || onceListeners.Count > 0)
            {
                // Example: with lastTime 12, Time.time 12.7 skips the poll; at 13.0 the poll runs
                // and lastTime becomes 13.
                if (Time.time - lastTime >= INTERVAL)
                {
                    lastTime = (int)Time.time;
                    var currentNetworkType = SystemInfoUtil.GetNetworkType();
                    // Unknown and Error readings are ignored without touching the baseline, so a
                    // drop to Error and back to the same type raises no event.
                    if (currentNetworkType == NetworkType.Unknown || currentNetworkType == NetworkType.Error)
                        return;

                    if (lastNetworkType == NetworkType.Unknown)
                    {
                        lastNetworkType = currentNetworkType;
                        return;
                    }

                    if (lastNetworkType == currentNetworkType)
                        return;
                    lastNetworkType = currentNetworkType;

                    // One-shot listeners run before the keyed ones and are removed from the queue
                    // as they are called.
                    while (onceListeners.Count > 0)
                    {
                        var listener = onceListeners.Dequeue();
                        if (listener != null)
                            listener(currentNetworkType);
                    }

                    foreach (var item in listeners)
                    {
                        foreach (var listener in item.Value)
                        {
                            if (listener != null)
                                listener(currentNetworkType);
                        }
                    }
                }
            }
            else
            {
                lastTime = 0;
            }
        }
        else
        {
            lastTime = 0;
        }
    }

#pragma warning disable 414
    private static bool check = true;
#pragma warning restore 414
}
