/*
 * Registers senders and dispatches their messages. Senders are kept in a dictionary keyed by
 * GameObject name, and every message is passed to the listener delegates added with AddListener. A
 * static Current instance is where senders register during their Awake. Senders unregister on
 * destroy and then call ClearInstance, which drops Current once its registry is empty. Name and
 * widget lookups go through the same dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHandler
{
    private static int count = 0;
    /// <summary>
    /// Each instance takes the next value of the static counter, so Ids count 0, 1, 2, … in
    /// creation order.
    /// </summary>
    private int id = count++;

    public object UserData;

    private static UIHandler instance;
    public static UIHandler Current
    {
        get
        {
            // Current is created lazily, so reading it never returns null.
            if (instance == null)
            {
                instance = new UIHandler();
            }
            return instance;
        }
    }

    public int Id
    {
        get { return this.id; }
    }

    protected Dictionary<string, UIMessageSender> allMonos = new Dictionary<string, UIMessageSender>();
    /// <summary>
    /// Starting with an empty lambda means HandleMessage can invoke the delegate without a null
    /// check. ClearListener resets to the same no-op.
    /// </summary>
    private Action<UIMessage> handler = (msg) => { };

    public UIHandler(bool setCurrent = false)
    {
        // Becomes current only when no handler exists or setCurrent is true. Otherwise the caller
        // must call SetAsCurrent.
        if (instance == null || setCurrent) SetAsCurrent();
    }

    public void AddListener(Action<UIMessage> processor)
    {
        // Removing first keeps a processor from being added twice. Two AddListener calls with the
        // same method still call it once per message.
        handler -= processor;
        handler += processor;
    }

    public void RemoveListener(Action<UIMessage> processor)
    {
        handler -= processor;
    }

    public void SetAsCurrent()
    {
        instance = this;
    }

    public void HandleMessage(UIMessage msg)
    {
        handler(msg);
    }

    public UIMessageSender GetScriptByName(string name)
    {
        return this.GetScriptByName<UIMessageSender>(name);
    }

    public T GetScriptByName<T> (string name) where T : UIMessageSender
    {
        if (allMonos.ContainsKey(name))
        {
            // Returns null both for an unknown name and for a sender that is not a T.
            return allMonos[name] as T;
        }
        return null;
    }

    public void AddScript(UIMessageSender w)
    {
        if (w == null) return;

        var name = w.name;
        // The key is the GameObject name, so a second sender with the same name replaces the first
        // entry.
        allMonos[name] = w;
    }
    public void RemoveScript(UIMessageSender w)
    {
        if (w == null) return;

        var name = w.name;
        UIMessageSender tmp = null;
        // Only removes the entry if it still maps to this exact sender. Destroying a same-named
        // sender that was replaced therefore leaves its replacement registered.
        if (allMonos.TryGetValue(name, out tmp) && tmp == w)
        {
            allMonos.Remove(name);
        }
    }

    public void ClearInstance()
    {
        // Clears Current only when this is the current handler and holds no senders. The next
        // Current read then creates a new handler.
        if (object.ReferenceEquals(this, instance) && allMonos.Count == 0)
        {
            instance = null;
        }
    }

    public void ClearListener()
    {
        handler = (obj) => { };
    }

    public void ClearAllScripts()
    {
        allMonos.Clear();
    }

    public UIWidget GetWidgetByName(string name)
    {
        return GetWidgetByName<UIWidget>(name);
    }
    public T GetWidgetByName<T>(string name) where T : UIWidget
    {
        if (allMonos.ContainsKey(name))
        {
            // Returns the sender's Widget cast to T, which is null when the widget is missing or
            // of another type.
            return allMonos[name].Widget as T;
        }
        return null;
    }
    public void AddWidget(UIMessageSender w)
    {
        AddScript(w);
    }

    public void RemoveWidget(UIMessageSender w)
    {
        RemoveScript(w);
    }

    public static void AutoAttachSender(Transform root, string flag = "#")
    {
        // GetComponentsInChildren includes the root and, by default, only active objects. With the
        // default flag, every such widget whose name contains "#" gets a plain sender, which
        // registers in its own Awake.
        var widgets = root.GetComponentsInChildren<UIWidget>();
        foreach (UIWidget widget in widgets)
        {
            if (widget.name.Contains(flag))
            {
                widget.gameObject.AddComponent<UIMessageSender>();
            }
        }
    }
}
