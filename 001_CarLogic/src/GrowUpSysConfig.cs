/*
 * Builds the growth-plan categories from the GrowUpSysTemplate table rows. Init clears the earlier
 * results, skips closed rows and groups open rows by cateId, creating a category the first time
 * its id appears. It records the special category ids from otherValue, then sorts the categories
 * by id and each category's items by sort, then itemId. The view and the scene opener read
 * cateList, itemsByTypeDic and the nullable ids only after Init has run.
 */
using System;
using System.Collections.Generic;

// 成长计划各子分类对象
[TableFile(PK = "itemId")]
public class GrowUpSysTemplate : DUniqueInfo
{
    public int itemId = -1;
    public int cateId = -1;
    public string cateTitle = string.Empty;
    public string contentTitle = string.Empty;
    public string iconName = string.Empty;
    public string desStr = string.Empty;
    public string jumpPath = string.Empty;
    public int jumpType = -1;
    public int sort = -1;
    public bool isOpen = false;
    /// <summary>
    /// Init maps -1 to cateIdGold, -2 to cateIdDiamond and 1 to cateIdSign; any other value marks
    /// nothing.
    /// </summary>
    public int otherValue = 0;

}

// 成长计划分类对象(大标题)
public class GrowUpSysCate
{
    public int cateId = -1;
    public string cateTitle = string.Empty;

    public GrowUpSysCate(int id, string title)
    {
        cateId = id;
        cateTitle = title;

    }
}

public class GrowUpSysConfig : Singleton<GrowUpSysConfig>, IInit
{
    public List<GrowUpSysCate> cateList = new List<GrowUpSysCate>();
    public Dictionary<int, List<GrowUpSysTemplate>> itemsByTypeDic = new Dictionary<int, List<GrowUpSysTemplate>>();
    // sign
    public int? cateIdSign = null;
    public int? cateIdGold = null;
    public int? cateIdDiamond = null;
    public void Init()
    {
        // Resetting everything first means calling Init again does not duplicate categories or
        // keep old ids.
        cateIdSign = null;
        cateIdGold = null;
        cateIdDiamond = null;
        cateList.Clear();
        itemsByTypeDic.Clear();
        List<GrowUpSysTemplate> itemList = TableReader.GetInfos<GrowUpSysTemplate>();

        //获取分类
        for (int i = 0; i < itemList.Count; i++)
        {
            GrowUpSysTemplate item = itemList[i];
            if (!item.isOpen)  // 为关闭的页签
            {
                continue;
            }
            if (itemsByTypeDic.ContainsKey(item.cateId) == false) // 分类不存在时，创建分类
            {
                itemsByTypeDic.Add(item.cateId, new List<GrowUpSysTemplate>());
                // A category takes its title from its first open row in table order.
                cateList.Add(new GrowUpSysCate(item.cateId, item.cateTitle));
            }
            itemsByTypeDic[item.cateId].Add(item);

            if (item.otherValue == -1)
            {
                cateIdGold = item.cateId;
            }
            else if (item.otherValue == -2)
            {
                cateIdDiamond = item.cateId;
            }
            else if (item.otherValue == 1) // 签到
            {
                cateIdSign = item.cateId;
            }

        }

        #region 分类排序

        cateList.Sort(sortCate);

        #endregion

        #region 子分类内部排序
        for (int i = 0; i < cateList.Count; i++)
        {
            // Every category in cateList has a list here, because both were added together.
            List<GrowUpSysTemplate> itemTempList = itemsByTypeDic[cateList[i].cateId];
            itemTempList.Sort(sortItem);
            itemsByTypeDic[cateList[i].cateId] = itemTempList;
        }

        #endregion

    }
    /// <summary>
    /// Orders items by sort ascending and, when sort values are equal, by itemId ascending. For
    /// example, two rows with sort 2 and itemIds 9 and 7 give 7 first.
    /// </summary>
    private int sortItem(GrowUpSysTemplate item1, GrowUpSysTemplate item2)
    {
        int result;
        if (item1.sort != item2.sort)
        {
            result = item1.sort < item2.sort ? -1 : 1;
        }
        else
        {
            result = item1.itemId < item2.itemId ? -1 : 1;
        }

        return result;
    }

    /// <summary>
    /// Orders categories by ascending cateId; each id appears once in cateList.
    /// </summary>
    private int sortCate(GrowUpSysCate item1, GrowUpSysCate item2)
    {
        return item1.cateId < item2.cateId ? -1 : 1;
    }
}
