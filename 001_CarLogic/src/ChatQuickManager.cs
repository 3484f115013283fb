/*
 * Keeps the editable quick-chat phrases for two sets: a normal set and a couple set, which is used
 * when the scene is TheLoveOfCupid. InitData fills both sets from the ChatQuickMsgCfg table rows
 * and lets any value saved in PlayerPrefs replace a row's default text. SaveQuickData writes edits
 * to PlayerPrefs and to the in-memory dictionary together, so later reads and the next load agree.
 * Callers get the live dictionaries through GetInfos.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatQuickManager
{
    private static ChatQuickManager m_Instance = null;

    private const string m_PrefName = "Quick_";
    private const string m_CouplePrefName = "CoupleQuick_";
    private const string m_CopsPrefName = "CopsQuick_";

    public Dictionary<int, string> m_QuickStrs = new Dictionary<int, string>();
    public Dictionary<int, string> m_CoupleQuickStrs = new Dictionary<int, string>();

    public ChatQuickManager() { }

    public static ChatQuickManager GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new ChatQuickManager();
        }
        return m_Instance;
    }

    /// <summary>
    /// Returns the stored dictionary itself rather than a copy. Any scene other than TheLoveOfCupid
    /// gets the normal set.
    /// </summary>
    public Dictionary<int, string> GetInfos(SceneId id)
    {
        if (id == SceneId.TheLoveOfCupid)
        {
            return m_CoupleQuickStrs;
        }
        return m_QuickStrs;
    }

    /// <summary>
    /// 快捷短联数据存储初始化
    /// </summary>
    /// <returns></returns>
    public bool InitData()
    {
        //为快捷语句加载缓存数据
        loadQuickData();

        return true;
    }

    /// <summary>
    /// Only the entries passed in are touched; phrases not in quickStrs keep their current values.
    /// For example, {3:"hi"} in a normal scene writes PlayerPrefs key "Quick_3" and sets
    /// m_QuickStrs[3] = "hi".
    /// </summary>
    public void SaveQuickData(SceneId sceneId, Dictionary<int, string> quickStrs)
    {
        string tmpPrefName = string.Empty;
        Dictionary<int, string> tmpDic = null;

        if (sceneId == SceneId.TheLoveOfCupid)
        {
            tmpDic = m_CoupleQuickStrs;
            tmpPrefName = m_CouplePrefName;
        }
        else
        {
            tmpDic = m_QuickStrs;
            tmpPrefName = m_PrefName;
        }

        foreach (KeyValuePair<int, string> item in quickStrs)
        {
            // Negative ids are skipped, so they are neither persisted nor cached.
            if (item.Key >= 0)
            {
                PlayerPrefs.SetString(tmpPrefName + item.Key.ToString(), item.Value);
                tmpDic[item.Key] = item.Value;
            }
        }
    }

    /// <summary>
    /// Both sets stay empty until InitData runs again.
    /// </summary>
    public void ClearChatQuickTexts()
    {
        m_QuickStrs.Clear();
        m_CoupleQuickStrs.Clear();
    }

    /// <summary>
    /// 加载快捷语句数据
    /// </summary>
    void loadQuickData()
    {
        List<ChatQuickMsgCfg> quickInfos = TableReader.GetInfos<ChatQuickMsgCfg>();
        int count = quickInfos.Count;
        for (int i = 0; i < count; ++i)
        {
            ChatQuickMsgCfg item = quickInfos[i];
            // Each table row fills the same id in both sets: the normal default comes from
            // item.normal and the couple default from item.couple.
            loadQuickData(item.IdInt, m_QuickStrs, item.normal, m_PrefName);
            loadQuickData(item.IdInt, m_CoupleQuickStrs, item.couple, m_CouplePrefName);
        }
    }

    /// <summary>
    /// A saved preference under prefix plus id wins over the table default. The indexer assignment
    /// means a repeated id overwrites the earlier entry instead of throwing.
    /// </summary>
    void loadQuickData(int id, Dictionary<int, string> dic, string str, string prefName)
    {
        if (PlayerPrefs.HasKey(prefName + id.ToString()))
        {
            dic[id] = PlayerPrefs.GetString(prefName + id.ToString());
        }
        else
        {
            dic[id] = str;
        }
    }
}
