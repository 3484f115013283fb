/*
 * Loads the ring item table into a dictionary keyed by itemId and answers lookups from it. Init
 * must run before GetItemRingById can return anything.
 */
using System.Collections.Generic;

/// <summary>
/// 超级戒指物品配置
/// </summary>
[TableFile(PK = "itemId")]
public class ItemRingInfo : DUniqueInfo
{
    public int itemId = -1;
    public bool overhead;
    public int rarity = -1;
    public bool isSpecShow;
    public bool isCustomMsg;
    public string bgName;
    public string audioName;
    public string effectName;
    public int ringId = -1;
    public string defaultCustomMsg = string.Empty;
}

public class RingItemConfig : Singleton<RingItemConfig>, IInit
{
    public Dictionary<int, ItemRingInfo> allItemDic = new Dictionary<int, ItemRingInfo>();

    public RingItemConfig()
    { }

    public void Init()
    {
        // Clearing first lets Init run again without duplicating keys from an earlier load.
        allItemDic.Clear();
        List<ItemRingInfo> tmpList = TableReader.GetInfos<ItemRingInfo>(null);
        for (int i = 0; i < tmpList.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so two rows sharing an itemId stop the load
            // at the second one.
            allItemDic.Add(tmpList[i].itemId, tmpList[i]);
        }
    }

    public ItemRingInfo GetItemRingById(int id)
    {
        ItemRingInfo itemInfo = null;
        // Returns null for an unknown id rather than throwing.
        if (allItemDic.ContainsKey(id))
        {
            itemInfo = allItemDic[id];
        }
        return itemInfo;
    }
}
