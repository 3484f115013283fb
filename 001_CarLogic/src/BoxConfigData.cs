/*
 * Loads box table rows into a static id-to-BoxConfigInfo dictionary and walks item templates to
 * collect the picture paths a box contains. BoxConfig.Init must run before any lookup, because
 * IsBox and GetBoxInfo read the static boxConfig dictionary directly. The two public GetClothes
 * methods fetch a template from ShopDataManager and recurse. A template of main type 4 and sub
 * type 15 is looked up in the box table, and each of its item ids is visited in turn, so boxes
 * nested in boxes are flattened. Any main type 2 template adds its m_pic. One method gathers the
 * pictures in a list and the other places them in fixed slots.
 */
using System.Collections.Generic;

/// <summary>
/// Column-name constants shared by the table attributes and by ParseDataInfo, so both read the same
/// row keys.
/// </summary>
public class BoxAttributeName
{
    public const string Id = "m_id";
    public const string BoxId = "m_box_id";
    public const string BoxP = "m_box_p";
    public const string ItemID = "m_item_id";
    public const string ItemDesc = "item_desc";
    public const string ItemSex = "m_sex";
    public const string ItemValue = "m_item_value";
    public const string ItemDay = "m_item_day";
    public const string ItemP = "m_item_p";
    public const string ItemSpecial = "m_special";
}


/// <summary>
/// m_id is the table's primary key, and its value lands in boxID.
/// </summary>
[TableFile(PK = BoxAttributeName.Id)]
public class BoxConfigInfo : DUniqueInfo
{
    [TableColumn(Name = BoxAttributeName.Id)]
    public int boxID = -1;
    /// <summary>
    /// This field has no TableColumn attribute; it is filled only by ParseDataInfo's explicit read
    /// of the m_box_id column.
    /// </summary>
    public int m_box_id = -1;
    [TableColumn(Name = BoxAttributeName.BoxP)]
    public int boxP = -1;
    /// <summary>
    /// The item fields are parallel lists: index i of each list describes the same item.
    /// </summary>
    [TableColumn(Name = BoxAttributeName.ItemID)]
    public List<int> itemIds = new List<int>();
    [TableColumn(Name = BoxAttributeName.ItemDesc)]
    public List<string> itemDescs = new List<string>();
    [TableColumn(Name = BoxAttributeName.ItemSex)]
    public List<int> itemSex = new List<int>();
    [TableColumn(Name = BoxAttributeName.ItemValue)]
    public List<int> itemValue = new List<int>();
    [TableColumn(Name = BoxAttributeName.ItemDay)]
    public List<int> itemDay = new List<int>();
    [TableColumn(Name = BoxAttributeName.ItemP)]
    public List<int> itemP = new List<int>();
    [TableColumn(Name = BoxAttributeName.ItemSpecial)]
    public List<int> itemSpecial = new List<int>();

    /// <summary>
    /// Builds a new BoxConfigInfo for every table row, and each result holds exactly one entry in
    /// each item list, e.g. a 3-row table yields 3 objects whose lists have length 1. The instance
    /// it is called on is left unchanged.
    /// </summary>
    public List<BoxConfigInfo> ParseDataInfo(TableData tableData)
    {
        List<BoxConfigInfo> ret = new List<BoxConfigInfo>();
        for (int i = 0; i < tableData.RowCount; i++)
        {
            BoxConfigInfo data = new BoxConfigInfo();
            data.boxID = tableData.GetValue<int>(i, BoxAttributeName.Id);
            data.m_box_id = tableData.GetValue<int>(i, BoxAttributeName.BoxId);
            data.boxP = tableData.GetValue<int>(i, BoxAttributeName.BoxP);

            data.itemIds.Add(tableData.GetValue<int>(i, BoxAttributeName.ItemID));
            data.itemDescs.Add(tableData.GetValue(i, BoxAttributeName.ItemDesc));
            data.itemSex.Add(tableData.GetValue<int>(i, BoxAttributeName.ItemSex));
            data.itemValue.Add(tableData.GetValue<int>(i, BoxAttributeName.ItemValue));
            data.itemDay.Add(tableData.GetValue<int>(i, BoxAttributeName.ItemDay));
            data.itemP.Add(tableData.GetValue<int>(i, BoxAttributeName.ItemP));
            data.itemSpecial.Add(tableData.GetValue<int>(i, BoxAttributeName.ItemSpecial));

            ret.Add(data);
        }
        return ret;
    }
}


/// <summary>
/// A plain holder with one field per box table column, named exactly as the column constants,
/// describing one item row.
/// </summary>
public class XMLBoxConfigInfo
{
    public int m_id;
    public int m_box_id;
    public int m_box_p;
    public int m_item_id;
    public string item_desc;
    public int m_sex;
    public int m_item_value;
    public int m_item_day;
    public int m_item_p;
    public int m_special;
}

public class BoxConfig : Singleton<BoxConfig>, IInit
{
    /// <summary>
    /// Static, so every caller shares one dictionary; it is null until Init runs, and IsBox then
    /// throws a NullReferenceException.
    /// </summary>
    public static Dictionary<int, BoxConfigInfo> boxConfig;

    public void Init()
    {
        // Clearing also empties the previous dictionary object, so any reference taken before a
        // re-Init sees it empty rather than stale.
        if (boxConfig != null)
        {
            boxConfig.Clear();
        }

        boxConfig = XmlOperation.Instance.LoadXMLBoxConfig();
    }

    /// <summary>
    /// Returns null, not an exception, for an id missing from the table.
    /// </summary>
    public BoxConfigInfo GetBoxInfo(int boxId)
    {
        if (IsBox(boxId))
            return boxConfig[boxId];
        return null;
    }

    public bool IsBox(int boxId)
    {
        return boxConfig.ContainsKey(boxId);
    }

    /// <summary>
    /// Icon paths come back in visiting order with duplicates kept; an unknown boxId yields an
    /// empty array.
    /// </summary>
    public string[] GetClothesIconStr(int boxId)
    {
        List<string> lIcons = new List<string>();
        ItemTemplateInfo info = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(boxId);
        GetClothesIconStr(lIcons, info);
        return lIcons.ToArray();
    }

    private void GetClothesIconStr(List<string> lIcons, ItemTemplateInfo templateInfo)
    {
        if (templateInfo == null)
        {
            return;
        }

        if (templateInfo.m_mainItemType == 4
         && templateInfo.m_subItemType == 15)
        {
            // 箱子
            BoxConfigInfo boxConfig = BoxConfig.Instance.GetBoxInfo(templateInfo.m_templateId);
            // The local boxConfig here shadows the static dictionary; null means the template id
            // has no box row, and the loop is skipped.
            if (boxConfig != null)
            {
                // Each item id is resolved and visited recursively, so a box listed inside a box
                // is expanded too; a missing template resolves to null and is skipped by the guard
                // at the top.
                for (int i = 0; i < boxConfig.itemIds.Count; i++)
                {
                    ItemTemplateInfo boxInfo = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(boxConfig.itemIds[i]);
                    GetClothesIconStr(lIcons, boxInfo);
                }
            }
            else
            {
                D.LogError("箱子表里面没有这个箱子，找策划去。ID：" + templateInfo.m_templateId);
            }
        }
        else if (templateInfo.m_mainItemType == 2 && templateInfo.m_subItemType == 1)
        {
            lIcons.Add(templateInfo.m_pic);
        }
        else if (templateInfo.m_mainItemType == 2)
        {
            lIcons.Add(templateInfo.m_pic);
        }
    }

    public string[] GetClothesBoxStr(int boxId)
    {
        // One slot per ClothesIdentifier value; a picture whose identifier is 21 or more would
        // throw IndexOutOfRangeException, and slots nothing maps to stay null.
        string[] suitStr = new string[21];
        ItemTemplateInfo info = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(boxId);
        GetClothesBoxStr(suitStr, info);
        return suitStr;
    }

    /// <summary>
    /// Same traversal as GetClothesIconStr, but each picture is stored at the slot its path maps
    /// to, so a later item with the same identifier overwrites an earlier one.
    /// </summary>
    private void GetClothesBoxStr(string[] suitStr, ItemTemplateInfo templateInfo)
    {
        if (templateInfo == null)
        {
            return;
        }

        if (templateInfo.m_mainItemType == 4
         && templateInfo.m_subItemType == 15)
        {
            // 箱子
            BoxConfigInfo boxConfig = BoxConfig.Instance.GetBoxInfo(templateInfo.m_templateId);
            if (boxConfig != null)
            {
                for (int i = 0; i < boxConfig.itemIds.Count; i++)
                {
                    ItemTemplateInfo boxInfo = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(boxConfig.itemIds[i]);
                    GetClothesBoxStr(suitStr, boxInfo);
                }
            }
            else
            {
                D.LogError("箱子表里面没有这个箱子，找策划去。ID：" + templateInfo.m_templateId);
            }
        }
        else if (templateInfo.m_mainItemType == 2 && templateInfo.m_subItemType == 1)
        {
            ClothesIdentifier ident = SuitConfig.PicPathToIdentifier(templateInfo.m_pic);
            suitStr[(int)ident] = templateInfo.m_pic;
        }
        else if (templateInfo.m_mainItemType == 2)
        {
            ClothesIdentifier ident = SuitConfig.PicPathToIdentifier(templateInfo.m_pic);
            suitStr[(int)ident] = templateInfo.m_pic;
        }
    }

    private void setSuitStr(string[] clothes, int suitId)
    {
        string[] temp = SuitConfig.Instance.GetSuitStr(suitId);
        for (int i = 0; i < temp.Length; i++)
        {
            if (!string.IsNullOrEmpty(temp[i]))
            {
                clothes[i] = temp[i];
            }
        }
    }

    private void setLbodyStr(string[] clothes, int lbodyId)
    {
    }
}
