/*
 * Opens the growth-plan scene with a category chosen for the given money type. Gold and diamond
 * map to config category ids, which are then turned into a position in the sorted cateList. That
 * position is pushed as the scene subId, and GrowUpSysViewCtrl reads it as the row to select.
 */
using System.Collections.Generic;



public class SceneGrowUpSys : SceneGame
{
    /// <summary>
    /// cateid 参照成长计划表
    /// </summary>
    /// <param name="type"></param>
    public static void createWindow(MoneyType type)
    {
        int? cateId = null;
        int index = 0;
        if (type == MoneyType.GOLD)
        {
            if (GrowUpSysConfig.Instance.cateIdGold.HasValue)
            {
                cateId = GrowUpSysConfig.Instance.cateIdGold.Value;
            }
        }
        else if (type == MoneyType.DIAMOND)
        {
            if (GrowUpSysConfig.Instance.cateIdDiamond.HasValue)
            {
                cateId = GrowUpSysConfig.Instance.cateIdDiamond.Value;
            }
        }
        if (cateId != null)
        {
            List<GrowUpSysCate> cateList = GrowUpSysConfig.Instance.cateList;
            index = cateList.FindIndex((GrowUpSysCate cate) => { return cate.cateId == cateId.Value && cateId != null; });
            // An id that is missing from the list falls back to 0, the first category. Other money
            // types also push 0.
            index = index == -1 ? 0 : index;
        }

        Singleton<SceneManager>.Instance.AutoPush(SceneId.GrowUpSys, index);
    }
}
