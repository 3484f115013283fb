/*
 * Defines the lovers theme table row, keyed by sceneId. A singleton Init loads every row into a
 * dictionary, and GetItemById returns null for an unknown id.
 */
using CarLogic;
using System.Collections.Generic;

[TableFile(PK = "sceneId")]
public class LoversThemeInfo : DUniqueInfo
{
    public int sceneId = -1;
    public int systemId = -1;
    public int sortId = -1;
    public string name = string.Empty;
    public string des = string.Empty;
    public string resourceName = string.Empty;
    public string iconId = string.Empty;
    public string iconName = string.Empty;
    public int intimacy = -1;
    public int condition = -1;
    public int number = -1;
}


public class LoversThemeConfig : Singleton<LoversThemeConfig>, IInit
{
    public Dictionary<int, LoversThemeInfo> allItemDic = new Dictionary<int, LoversThemeInfo>();

    public void Init()
    {
        // Clearing first lets Init run again without duplicating entries.
        allItemDic.Clear();
        List<LoversThemeInfo> allInfo = TableReader.GetInfos<LoversThemeInfo>();
        for (int i = 0; i < allInfo.Count; ++i)
        {
            // Dictionary.Add throws on a repeated sceneId, so the table's keys must be unique.
            allItemDic.Add(allInfo[i].sceneId, allInfo[i]);
        }
    }

    public LoversThemeInfo GetItemById(int id)
    {
        LoversThemeInfo item = null;
        if (allItemDic.ContainsKey(id))
        {
            item = allItemDic[id];
        }
        return item;
    }
}
