/*
 * Loads the lovers action table into allItemDic, keyed by actionId, and answers lookups by id or
 * by scene. LoversActConfig.Init must run before any lookup, since the lookups only read that
 * dictionary. LoversGloablShowData only stores the values passed to its constructors.
 */
using System;
using System.Collections.Generic;


[TableFile(PK = "actionId")]
public class LoversActInfo : DUniqueInfo
{
    /// <summary>
    /// 动作Id，关键
    /// </summary>
    public int actionId = -1;

    /// <summary>
    /// 所属场景
    /// </summary>
    public int scene = -1;

    /// <summary>
    /// 场景内排序
    /// </summary>
    public int sortId = -1;

    /// <summary>
    /// icon
    /// </summary>
    public int iconId = -1;

    /// <summary>
    /// 限制条件 0 无条件 1 情侣 2 恋人 3 伉俪
    /// </summary>
    public int permission = -1;

    /// <summary>
    /// 文字Id
    /// </summary>
    public int content = -1;

    /// <summary>
    /// 类型 0 普通 1 特殊
    /// </summary>
    public int type = -1;

    /// <summary>
    /// spriteName
    /// </summary>
    public string spriteName = string.Empty;

    /// <summary>
    /// 资源
    /// </summary>
    public string resource = string.Empty;
}

public class LoversActConfig : Singleton<LoversActConfig>, IInit
{
    public Dictionary<int, LoversActInfo> allItemDic = new Dictionary<int, LoversActInfo>();

    public void Init()
    {
        allItemDic.Clear();

        List<LoversActInfo> items = TableReader.GetInfos<LoversActInfo>(null);
        for (int i = 0; i < items.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so each row's actionId must be unique. The
            // Clear above lets Init run again without hitting that throw.
            allItemDic.Add(items[i].actionId, items[i]);
        }
    }

    /// <summary>
    /// Returns null when the id was not loaded, so callers must check the result.
    /// </summary>
    public LoversActInfo GetItemById(int id)
    {
        LoversActInfo info = null;

        if (allItemDic.ContainsKey(id))
        {
            info = allItemDic[id];
        }
        return info;
    }

    /// <summary>
    /// A type of 0 matches every row in the scene, so type-0 rows cannot be selected on their own.
    /// Any other value also requires item.type to equal it. For example, with scene 3 holding ids
    /// 12 (type 1) and 7 (type 0), type 0 gives [7, 12] and type 1 gives [12]. The result is a new
    /// list each call.
    /// </summary>
    public List<LoversActInfo> GetItemByScene(int Sceneid, int type = 0)
    {
        List<LoversActInfo> items = new List<LoversActInfo>();

        foreach (LoversActInfo item in allItemDic.Values)
        {
            if (type == 0)
            {
                if (item.scene == Sceneid)
                {
                    items.Add(item);
                }
            }
            else
            {
                if (item.scene == Sceneid && item.type == type)
                {
                    items.Add(item);
                }
            }

        }

        // 根据ActionId排序
        items.Sort((LoversActInfo a, LoversActInfo b) =>
        {
            return a.actionId.CompareTo(b.actionId);
        });

        return items;
    }

}

public class LoversGloablShowData
{
    public LoversGlobalShowType showType;
    public string loverName = string.Empty;
    public int ringId;
    public int toPlayerId;
    public int countDownTime = -1;
    public int startTime = -1;
    public string strCustom = string.Empty;

    /// <summary>
    /// Sets only the custom text, ring and target player. showType keeps its enum default,
    /// loverName stays empty and both time fields stay -1.
    /// </summary>
    public LoversGloablShowData(string _strCustom, int _ringId, int _toPlayerId)
    {
        strCustom = _strCustom;
        ringId = _ringId;
        toPlayerId = _toPlayerId;
    }

    public LoversGloablShowData(LoversGlobalShowType type,string _loverName, int _ringId = 0, int _countTime = -1, int _startTime = -1, string _strCustom = "")
    {
        showType = type;
        loverName = _loverName;
        ringId = _ringId;
        countDownTime = _countTime;
        startTime = _startTime;
        strCustom = _strCustom;
    }
}
