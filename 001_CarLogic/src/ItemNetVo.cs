/*
 * Holds an item id, count and days received over the network, reports how many of that item the
 * player owns, and converts lists of these into ObtainItemData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物品网络传输数据.
/// </summary>
public class ItemNetVo
{
    //物品ID
    public int id;
    //物品数量
    public int count;
    //存在天数.
    public int days;

    /// <summary>
    /// 拥有的数目.
    /// </summary>
    public int OwnedCount
    {
        get
        {
            var dataPlayer = PlayerData.Data;
            // Ids matching the four MoneyType currencies read the player's balances, cast to int;
            // any other id is counted in the backpack.
            switch ((MoneyType)id)
            {
                case MoneyType.GOLD: return (int)dataPlayer.Gold;
                case MoneyType.DIAMOND: return (int)dataPlayer.Diamond;
                case MoneyType.CASHCOUPON: return (int)dataPlayer.CashCoupon;
                case MoneyType.CHAMPION: return (int)dataPlayer.CHAMPIONMoney;
                default: return BackPackModel.Instance.GetItemCountById(id);
            }
        }
    }

    /// <summary>
    /// 转换为ObtainItemData列表.
    /// </summary>
    public static List<ObtainItemData> ToCommonObtainVo(List<ItemNetVo> list)
    {
        List<ObtainItemData> ret = new List<ObtainItemData>();
        // Keeps the input order; a null list throws.
        for (int i = 0, length = list.Count; i < length; i++)
        {
            ObtainItemData vo = new ObtainItemData();
            vo.nCount = list[i].count;
            vo.nTemplateId = list[i].id;
            vo.nDays = list[i].days;
            ret.Add(vo);
        }
        return ret;
    }
}
