/*
 * Singleton holding the private chat conversation list that the window classes share: the display
 * order of player ids, a name and server id for each id, and the chosen id. insertPrivate and
 * addPrivate remove the id before placing it, so each id appears at most once in the order. Names
 * and server ids are written and removed together. reset clears everything and returns the choice
 * to -1; the window's full close calls it.
 */
using System;
using System.Collections.Generic;
using CarLogic;

public class ChatPrivateMainStatusUI
{

    private static ChatPrivateMainStatusUI m_Instance;

    private Dictionary<int, string> _dictPrivate = new Dictionary<int, string>();

    private Dictionary<int, int> _dicPrivateServer = new Dictionary<int, int>();
    
    private List<int> _listOrder = new List<int>();//对象排序

    /// <summary>
    /// -1 means nothing is chosen. Only setPrivate and chooseFirst change it, and both require the
    /// id to be present in _dictPrivate.
    /// </summary>
    private int _chooseId = -1;

    public ChatPrivateMainStatusUI()
    { }

    public Dictionary<int, string> DictPrivate
    {
        get
        {
            return _dictPrivate;
        }
    }

    public Dictionary<int, int> DicPrivateServer
    {
        get
        {
            return _dicPrivateServer;
        }
    }

    public List<int> ListOrder
    {
        get
        {
            return _listOrder;
        }
    }
    
    public int ChooseId
    {
        get
        {
            return _chooseId;
        }
    }

    public static ChatPrivateMainStatusUI GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new ChatPrivateMainStatusUI();
            m_Instance.reset();
        }

        return m_Instance;
    }

    public void insertPrivate(int index, int id, int serverId, string name)
    {
        // The index applies after removal. For example, [5, 7] with insertPrivate(0, 7) becomes
        // [7, 5]. An index above the remaining count makes List.Insert throw
        // ArgumentOutOfRangeException.
        _listOrder.Remove(id);
        _listOrder.Insert(index, id);
        _dictPrivate[id] = name;
        _dicPrivateServer[id] = serverId;
    }

    public void addPrivate(int id, int serverId, string name)
    {
        _listOrder.Remove(id);
        _listOrder.Add(id);
        _dictPrivate[id] = name;
        _dicPrivateServer[id] = serverId;
    }

    public void removePrivate(int id)
    {
        if (_dictPrivate.ContainsKey(id))
        {
            _dictPrivate.Remove(id);
            _listOrder.Remove(id);
            _dicPrivateServer.Remove(id);
        }
    }

    public void setPrivate(int id)
    {
        // Unknown ids are ignored, and the previous choice stays.
        if (_dictPrivate.ContainsKey(id))
        {
            _chooseId = id;
        }
    }

    public void chooseFirst()
    {
        // An empty list leaves the current choice unchanged, for example -1 after reset.
        if (_listOrder.Count > 0 &&
            _dictPrivate.ContainsKey(_listOrder[0]))
        {
            _chooseId = _listOrder[0];
        }
    }

    public void reset()
    {
        _dictPrivate.Clear();
        _dicPrivateServer.Clear();
        _listOrder.Clear();
        _chooseId = -1;
    }

    public void RefreshData(ChannelMsgDefine define)
    {
        // Only refreshes the name of a player already listed; the server id and the order are
        // untouched.
        if (_listOrder.Contains(define.m_PlayerId))
        {
            _dictPrivate[define.m_PlayerId] = define.m_PlayerName;
        }
    }
}
