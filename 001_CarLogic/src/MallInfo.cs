/*
 * Holds shop item rows from the item table and answers lookups over them.
 * ShopItemInfo.ParseDataInfo turns each table row into one record. ShopItemConfig is a lazily
 * created singleton whose InitXML fills m_Defines, keyed by shop item id, and every query scans or
 * indexes that map, so InitXML must run before any query. Three of the list queries return the one
 * shared shopItemInfo list after clearing it, so the next such call overwrites an earlier result.
 */
using System;
using System.Collections.Generic;

[TableFile(PK="shopItemId")]
//商店物品定义
public class ShopItemInfo: DUniqueInfo
{
    [TableColumn(Name = "shopItemId")]
    public Int32 m_shopItemId;
    [TableColumn(Name = "templateId")]
    public Int32 m_templateId;
    [TableColumn(Name = "shopCatalogId")]
    public Int32 m_shopCatalogId;
    /// ShopItemType.Money_Type_Both 两种货币都可购买
	/// ShopItemType.Money_Type_Gold 仅金币可购买
	/// ShopItemType.Money_Type_Diamond 仅钻石可购买
	/// 其他 其他类型（物品）
    [TableColumn(Name = "currencyType")]
    public Int32 m_currencyType;

    [TableColumn(Name = "currencyType2")]
    public Int32 m_currencyType2;
    [TableColumn(Name = "currencyNeeded")]
    public Int32 m_currencyNeeded;
    [TableColumn(Name = "currencyNeeded2")]
    public Int32 m_currencyNeeded2;
    /// 物品数量
    [TableColumn(Name = "count")]
    public Int32 m_count;

    [TableColumn(Name = "validDate")]
    public Int32 m_validDate;

    public ShopItemInfo()
	{
	}

    /// <summary>
    /// Builds one new record per row from 0 to RowCount-1, reading each column by name as Int32; an
    /// empty table gives an empty list. The instance it is called on is not changed.
    /// </summary>
    public List<ShopItemInfo> ParseDataInfo(TableData tableData)
    {
        List<ShopItemInfo> vecInfo = new List<ShopItemInfo>();
        for(int i = 0; i < tableData.RowCount; i ++)
        {
            ShopItemInfo tInfo = new ShopItemInfo(); 
            tInfo.m_shopItemId = tableData.GetValue<Int32>(i, "shopItemId");
            tInfo.m_templateId = tableData.GetValue<Int32>(i, "templateId");
            tInfo.m_shopCatalogId = tableData.GetValue<Int32>(i, "shopCatalogId");
            tInfo.m_currencyType = tableData.GetValue<Int32>(i, "currencyType");
            tInfo.m_currencyNeeded = tableData.GetValue<Int32>(i, "currencyNeeded");
            tInfo.m_currencyType2 = tableData.GetValue<Int32>(i, "currencyType2");
            tInfo.m_currencyNeeded2 = tableData.GetValue<Int32>(i, "currencyNeeded2");
            tInfo.m_count = tableData.GetValue<Int32>(i, "count");
            tInfo.m_validDate = tableData.GetValue<Int32>(i, "validDate");
            vecInfo.Add(tInfo);
        }
        return vecInfo;
    }
}

public class ShopItemConfig
{
    /// <summary>
    /// Null until InitXML runs; keyed by shop item id.
    /// </summary>
    public Dictionary<Int32, ShopItemInfo> m_Defines;

    /// <summary>
    /// Reused result buffer for GetInfoByTemplateId, GetInfoByCatalogId and
    /// GetInfoByTemplateIdAndCatalogId; a caller that keeps a result across calls must copy it
    /// first.
    /// </summary>
    public List<ShopItemInfo> shopItemInfo = new List<ShopItemInfo>();
    static ShopItemConfig m_Instance = null;

    public ShopItemConfig()
    {
    }

    /// <summary>
    /// Creates the instance on first call; no locking is done.
    /// </summary>
    public static ShopItemConfig GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new ShopItemConfig();
        }
        return m_Instance;
    }

    /// XML初始化
    public void InitXML()
    {
        m_Defines = XmlOperation.Instance.LoadXMLShopItem();                 
    }


    public List<ShopItemInfo> GetInfoByTemplateId(Int32 _templateId)
    {
        shopItemInfo.Clear();
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            // Rows with currencyType 0 (Money_Type_Both) are left out here, while
            // GetSvipFreeInfoByCatalogId selects only those rows.
            if (_templateId == items.Value.m_templateId && items.Value.m_currencyType != 0)
            {
                shopItemInfo.Add(items.Value);
            }
        }
        return shopItemInfo;
    }
    public ShopItemInfo GetSvipFreeInfoByCatalogId(Int32 _catalogId)
    {
        shopItemInfo.Clear();
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            // Returns the first currencyType 0 row met in dictionary enumeration order, or null if
            // the catalog has none.
            if (_catalogId == items.Value.m_shopCatalogId && items.Value.m_currencyType == 0)
            {
                return items.Value;
            }
        }
        return null;
    }

    //根据目录找到商店的物品集合
    public List<ShopItemInfo> GetInfoByCatalogId(Int32 _catalogId)
    {
        shopItemInfo.Clear();
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            if (_catalogId == items.Value.m_shopCatalogId && items.Value.m_currencyType != 0)
            {
                shopItemInfo.Add(items.Value);
            }
        }
        return shopItemInfo;
    }

    //根据shopItemId获得shopItem的信息
    public ShopItemInfo GetInfoByShopItemId(Int32 shopItemId)
    {
        // Direct key lookup, unlike the id scans below; returns null when the id is absent.
        if (m_Defines.ContainsKey(shopItemId))
        {
            return m_Defines[shopItemId];
        }
        return null;
    }

    public Int32 GetTemplateIdByShopItemId(Int32 _shopItemId)
    {
        Int32 templateId = 0;
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            // Scans values rather than indexing by key and gives 0 when no row matches, so 0 means
            // both "not found" and a stored 0.
            if (items.Value.m_shopItemId == _shopItemId)
            {
                templateId = items.Value.m_templateId;
                break;
            }
        }
        return templateId;
    }

    public Int32 GetValidDateByShopItemId(Int32 _shopItemId)
    {
        Int32 validDate = 0;
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            if (items.Value.m_shopItemId == _shopItemId)
            {
                // Likewise 0 when the id is absent.
                validDate = items.Value.m_validDate;
                break;
            }
        }
        return validDate;
    }

    /// <summary>
    /// Filters by template and catalog; currencyType 0 rows are included.
    /// </summary>
    public List<ShopItemInfo> GetInfoByTemplateIdAndCatalogId(Int32 _templateId, Int32 _catalogId)
    {
        shopItemInfo.Clear();
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            if (items.Value.m_templateId == _templateId && items.Value.m_shopCatalogId == _catalogId)
            {
                shopItemInfo.Add(items.Value);
            }
        }
        return shopItemInfo;
    }

    //根据模板ID和目录ID获得详情
    public ShopItemInfo GetShopItemInfoByTemplateIdAndCatalogId(Int32 _templateId, Int32 _catalogId)
    {
        // Returns the first match in enumeration order or null; unlike the list variant above it
        // uses no shared buffer.
        ShopItemInfo vEqInfo = null;
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            if (items.Value.m_templateId == _templateId && items.Value.m_shopCatalogId == _catalogId)
            {
                vEqInfo = items.Value;
                break;
            }
        }
        return vEqInfo;
    }
    
    public List<Int32> GetShopItemIdListByCatalogId(Int32 _catalogId)
    {
        // Builds a fresh list on each call and, unlike the catalog filter above, keeps rows of
        // every currency type.
        List<Int32> dataList = new List<Int32>();
        foreach (KeyValuePair<int, ShopItemInfo> items in m_Defines)
        {
            if (_catalogId == items.Value.m_shopCatalogId)
            {
                dataList.Add(items.Value.m_shopItemId);
            }
        }
        return dataList;
    }
}
