/*
 * Extension helpers that attach and detach callbacks on NGUI toggles and buttons. Add methods pass
 * the callback straight to EventDelegateEx.Add on the control's onChange or onClick list.
 * BuildDelegate turns a callback into an EventDelegate, either by target and method name or by
 * wrapping it in EventDelegateEx. Every Remove overload ends in one private helper that deletes
 * list entries by method name alone, while the UIWidget overload of AddClick goes through
 * UIEventListener instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using DG.Tweening;

public static class NGUIEvent
{
    #region Event
    /// <summary>
    /// Returns true for any non-null object; no collider component is looked up.
    /// </summary>
    public static bool CheckEventCollider(GameObject target)
    {
        if (target == null)
        {
            return false;
        }
        return true;
    }
    #endregion

    /// <summary>
    /// When the callback's target is a MonoBehaviour, the delegate is rebuilt from that component
    /// plus the method name, so NGUI invokes it by name. Any other target, such as a closure object
    /// or none for a static method, is wrapped in EventDelegateEx. In both branches userData is
    /// stored in the first parameter slot.
    /// </summary>
    public static EventDelegate BuildDelegate(Action<object> cb, object userData = null)
    {
        EventDelegate evtDelegate = null;

        MonoBehaviour target = cb.Target as MonoBehaviour;
        if (target != null)
        {
            string method = cb.Method.Name;
            evtDelegate = new EventDelegate(target, method);
            evtDelegate.parameters[0] = new EventDelegate.Parameter(userData);
        }
        else
        {
            evtDelegate = new EventDelegateEx(cb);
            evtDelegate.parameters[0] = new EventDelegate.Parameter(userData);
        }

        return evtDelegate;
    }

    /// <summary>
    /// Makes the same MonoBehaviour-or-wrapper choice as the object overload, but has no parameter
    /// slot to fill.
    /// </summary>
    public static EventDelegate BuildDelegate(Action cb)
    {
        EventDelegate evtDelegate = null;

        MonoBehaviour target = cb.Target as MonoBehaviour;
        if (target != null)
        {
            string method = cb.Method.Name;
            evtDelegate = new EventDelegate(target, method);
        }
        else
        {
            evtDelegate = new EventDelegateEx(cb);
        }

        return evtDelegate;
    }

    /// <summary>
    /// Walks the list backwards so a removal doesn't shift entries still to be checked. Matching
    /// uses the method name only and never compares the target, so same-named methods registered
    /// from other objects are removed too. A null method removes nothing.
    /// </summary>
    private static void RemoveDelegate(List<EventDelegate> list, object target, MethodInfo mem)
    {
        if (mem == null)
        {
            return;
        }
        string methodName = mem.Name;

        for (int i = list.Count - 1; i >= 0; --i)
        {
            EventDelegate ed = list[i];
            if (ed.methodName.Equals(methodName))
            {
                EventDelegate.Remove(list, ed);
            }
        }
    }

    /// <summary>
    /// Returns early on a null callback or on a null or empty list, before the method is resolved.
    /// </summary>
    private static void RemoveDelegate(List<EventDelegate> list, Action<object> cb)
    {
        if (cb == null || list == null || list.Count <= 0)
        {
            return;
        }

        RemoveDelegate(list, cb.Target, cb.Method);
    }

    private static void RemoveDelegate(List<EventDelegate> list, Action cb)
    {
        if (cb == null || list == null || list.Count <= 0)
        {
            return;
        }

        RemoveDelegate(list, cb.Target, cb.Method);
    }

    /// <summary>
    /// Clears every onChange entry, including ones not added through these helpers; a null toggle
    /// is ignored.
    /// </summary>
    public static void RemoveAllToggle(this UIToggle target)
    {
        if (target != null)
        {
            if (target.onChange != null)
            {
                target.onChange.Clear();
            }
            
        }
    }

    public static void RemoveToggle(this UIToggle target, Action<object> cb)
    {
        RemoveDelegate(target.onChange, cb);
    }

    public static void RemoveToggle(this UIToggle target, Action cb)
    {
        RemoveDelegate(target.onChange, cb);
    }

    public static void AddToggle(this UIToggle target, Action cb = null)
    {
        if (target == null)
        {
            return;
        }
        EventDelegateEx.Add(target.onChange, cb);
    }

    public static void AddToggle(this UIToggle target, Action<object> cb, object userData)
    {
        if (target == null)
        {
            return;
        }
        EventDelegateEx.Add(target.onChange, cb, userData);
    }

    /// <summary>
    /// Clears every onClick entry on the button; a null button is ignored.
    /// </summary>
    public static void RemoveAllClick(this UIButton target)
    {
        if (target != null)
        {
            if (target.onClick != null)
            {
                target.onClick.Clear();
            }
        }
    }

    public static void RemoveClick(this UIButton target, Action<object> cb)
    {
        RemoveDelegate(target.onClick, cb);
    }

    public static void RemoveClick(this UIButton target, Action cb)
    {
        RemoveDelegate(target.onClick, cb);
    }

    public static void AddClick(this UIButton target, Action cb)
    {
        if (target == null)
        {
            return;
        }
        EventDelegateEx.Add(target.onClick, cb);
    }

    public static void AddClick(this UIButton target, Action<object> cb, object userData = null)
    {
        if (target == null)
        {
            return;
        }
        EventDelegateEx.Add(target.onClick, cb, userData);
    }

    /// <summary>
    /// Assigns rather than adds, so it replaces any onClick handler the widget's UIEventListener
    /// already had. The clicked GameObject is discarded and cb runs with no arguments.
    /// </summary>
    public static void AddClick(this UIWidget target, Action cb)
    {
        if (cb == null)
        {
            return;
        }
        UIEventListener listener = UIEventListener.Get(target.gameObject);
        listener.onClick = (obj) =>
        {
            cb();
        };
    }
}
