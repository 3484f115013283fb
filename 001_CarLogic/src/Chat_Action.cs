/*
 * Keeps a lazily created, process-wide registry that maps string keys to lists of callbacks taking
 * one object argument. AddAction appends a callback under a key, ExcuteAction runs every callback
 * for a key in the order they were added, and ClearAction or ClearActions empties one list or the
 * whole map.
 */
using System;
using System.Collections.Generic;

public class Chat_Action
{
    protected Dictionary<string, List<Action<object>>> _dicChatActions = new Dictionary<string, List<Action<object>>>();

    private static Chat_Action m_Instance = null;

    public static Chat_Action Instance
    {
        get
        {
            if (Chat_Action.m_Instance == null)
            {
                Chat_Action.m_Instance = new Chat_Action();
                Chat_Action.m_Instance.Init();
            }
            return Chat_Action.m_Instance;
        }
    }

    private void Init()
    {
        this._dicChatActions.Clear();
    }

    public void AddAction(string key, Action<object> action)
    {
        if (!this._dicChatActions.ContainsKey(key))
        {
            this._dicChatActions.Add(key, new List<Action<object>>());
        }
        // Duplicates are not checked, so a callback added twice under one key runs twice on each
        // execution.
        this._dicChatActions[key].Add(action);
    }

    public void ExcuteAction(string key, object obj)
    {
        // An unknown key does nothing.
        if (this._dicChatActions.ContainsKey(key))
        {
            // The count is read once before the loop, so callbacks added to this key while it runs
            // are not called in that pass.
            for (int i = this._dicChatActions[key].Count, j = 0; j < i; j++)
            {
                this._dicChatActions[key][j](obj);
            }
        }
    }

    public void ClearAction(string key)
    {
        if (this._dicChatActions.ContainsKey(key))
        {
            // The key stays in the map with an empty list, so a later AddAction reuses that list.
            this._dicChatActions[key].Clear();
        }
    }

    public void ClearActions()
    {
        this.Init();
    }
}
