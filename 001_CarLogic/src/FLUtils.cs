/*
 * Static helpers for the mall and shop screens. SortMallList uses a comparator that puts top
 * catalog entries first, then ranks main item types through GetMainItemTypeSort. SortByType then
 * applies per-type rules for car quality and level, dress subtype and glamour, and currency
 * subtype, and templateId decides what is left. Other methods classify items by main and sub type,
 * read purchase limits from ShopCatalogConfig combined with the player's purchase record, convert
 * Unix seconds to local DateTime, format second counts into localized strings and report how many
 * of an item the player holds.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;
using UnityEngine;

public static class FLUtils
{
    /// <summary>
    /// Sorts by descending Catalog_isTop, then by SortByType, then by ascending templateId as the
    /// last tiebreak.
    /// </summary>
    static Comparison<MallItemVo> ddz = new Comparison<MallItemVo>
                                        (
                                               (MallItemVo itemA, MallItemVo itemB) =>
                                               {
                                                   if (itemA.Catalog_isTop != itemB.Catalog_isTop)
                                                   {
                                                       return -itemA.Catalog_isTop.CompareTo(itemB.Catalog_isTop);
                                                   }
                                                   int cp = SortByType(itemA, itemB);
                                                   if (cp != 0)
                                                   {
                                                       return cp;
                                                   }
                                                   return itemA.templateId.CompareTo(itemB.templateId);
                                               }
                                         );

    /// <summary>
    /// Sorts the given list in place and returns the same instance.
    /// </summary>
    public static List<MallItemVo> SortMallList(List<MallItemVo> temp)
    {
        temp.Sort(ddz);
        return temp;
    }

    /// <summary>
    /// 1--玩具汽车;7--宠物;2--角色装扮;3--手牌相框;4--道具图片;6--表情动作;9--游戏货币;10--积分;
    /// </summary>
    public static int SortByType(MallItemVo itemA, MallItemVo itemB)
    {
        if (itemA.Template_mainItemType != itemB.Template_mainItemType)
        {
            // A lower rank from GetMainItemTypeSort sorts first, and unlisted main types rank 0,
            // so they sort ahead of cars.
            return GetMainItemTypeSort(itemA.Template_mainItemType) < GetMainItemTypeSort(itemB.Template_mainItemType) ? -1 : 1;
        }

        if (itemA.Template_mainItemType == 1)
        {

            // Each comparison builds two CarVO objects from the template ids to read quality and
            // level.
            CarVO cArgs1 = new CarVO(itemA.templateId);
            CarVO cArgs2 = new CarVO(itemB.templateId);
            if (cArgs1.carInfo.m_carQuality != cArgs2.carInfo.m_carQuality)
            {
                // Higher quality sorts first: A at quality 3 against B at quality 5 returns 1,
                // placing B ahead. The same descending rule then applies to carLevel.
                return (int)cArgs1.carInfo.m_carQuality < (int)cArgs2.carInfo.m_carQuality ? 1 : -1;
            }
            else if (cArgs1.carLevel != cArgs2.carLevel)
            {
                return (int)cArgs1.carLevel < (int)cArgs2.carLevel ? 1 : -1;
            }
            else
            {
                return 0;
            }
           

        }
        else if (itemA.Template_mainItemType == 2)
        {
            // When subtypes differ, order follows the fixed list 1, 2, 3, 4, 11, 5, 6, 8, 7, 12:
            // the first type in that list held by either item puts that item first. Subtypes
            // outside the list reach the final return 0, which leaves the order to templateId.
            if (itemA.Template_subItemType != itemB.Template_subItemType)
            {
                int cp = 0;
                int type = 1;
                cp = CompareToDress(itemA, itemB, type);//眼睛
                if (cp != 0)
                {
                    return cp;
                }


                type = 2;
                cp = CompareToDress(itemA, itemB, type);//身体
                if (cp != 0)
                {
                    return cp;
                }
                type = 3;
                cp = CompareToDress(itemA, itemB, type);//底盘
                if (cp != 0)
                {
                    return cp;
                }
                type = 4;
                cp = CompareToDress(itemA, itemB, type);//脚印
                if (cp != 0)
                {
                    return cp;
                }
                type = 11;
                cp = CompareToDress(itemA, itemB, type);//尾迹
                if (cp != 0)
                {
                    return cp;
                }
                type = 5;
                cp = CompareToDress(itemA, itemB, type);//声音1
                if (cp != 0)
                {
                    return cp;
                }
                type = 6;
                cp = CompareToDress(itemA, itemB, type);//声音2
                if (cp != 0)
                {
                    return cp;
                }
                type = 8;
                cp = CompareToDress(itemA, itemB, type);//背景
                if (cp != 0)
                {
                    return cp;
                }
                type = 7;
                cp = CompareToDress(itemA, itemB, type);//特效1
                if (cp != 0)
                {
                    return cp;
                }
                type = 12;
                cp = CompareToDress(itemA, itemB, type);//特效2
                if (cp != 0)
                {
                    return cp;
                }
            }
            else if (itemA.Template_BaseGlamour != itemB.Template_BaseGlamour)
            {
                // With the same subtype, higher BaseGlamour sorts first, and equal glamour falls
                // through to 0.
                return itemA.Template_BaseGlamour < itemB.Template_BaseGlamour ? 1 : -1;
            }


        }
        else if (itemA.Template_mainItemType == 4)
        {
            if (itemA.Template_subItemType != itemB.Template_subItemType)
            {
                int cp = 0;
                // Subtype 50 sorts before 51, and all other subtype pairs tie.
                cp = CompareToDress(itemA, itemB, 50);//金币
                if (cp != 0)
                {
                    return cp;
                }
                cp = CompareToDress(itemA, itemB, 51);//钻石
                if (cp != 0)
                {
                    return cp;
                }
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }

        // Dress items whose subtypes match no listed type, or whose glamour is equal, end here as
        // a tie.
        return 0;
    }

    private static int GetMainItemTypeSort(int mainItemType)
    {
        switch (mainItemType)
        {
            case 1://玩具汽车
                return 1;
            case 7://宠物
                return 2;
            case 2://角色装扮
                return 3;
            case 3://手牌相框
                return 4;
            case 4://道具图片
                return 5;
            case 6://表情动作
                return 6;
            case 9://游戏货币
                return 7;
            case 10://积分
                return 8;
            default:
                // Unlisted main types rank 0, ahead of every listed type.
                return 0;
        }
    }

    private static int CompareToDress(MallItemVo itemA, MallItemVo itemB, int type)
    {
        // Only called with differing subtypes, so at most one item can match, and the matching
        // item sorts first.
        if (itemA.Template_subItemType == type)
        {
            return -1;
        }
        else if (itemB.Template_subItemType == type)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// 当前道具是否为宠物类
    /// </summary>
    public static bool IsPetTip(int mainId, int subId)
    {
        // True for main type 7, for main type 4 with subtype 50 or 51, and for main type 2 with
        // subtype 10.
        if (mainId == 7)
        {
            return true;
        }
        else if (mainId == 4 && (subId == 50 || subId == 51))
        {
            return true;
        }
        else if (mainId == 2 && subId == 10)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 当前道具是否为游戏道具
    /// </summary>
    public static bool IsPropsTip(int mainId)
    {
        if (mainId == (int)ItemType.ItemType_prop || mainId == (int)ItemType.ItemType_emoji || mainId == (int)ItemType.ItemType_carcard || mainId == (int)ItemType.ItemType_money)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否为道具商城
    /// </summary>
    public static bool IsPropsShopTip(int mainId, int subId)
    {
        // Prop items count only when their subtype is neither 50 nor 51, while emoji, car card and
        // money items count whatever their subtype.
        if (mainId == (int)ItemType.ItemType_prop && (subId != 50 && subId != 51))
        {
            return true;
        }
        else if (mainId == (int)ItemType.ItemType_emoji || mainId == (int)ItemType.ItemType_carcard || mainId == (int)ItemType.ItemType_money)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 日期转换
    /// </summary>
    public static DateTime ConvertIntDateTime(double UnixTime)
    {
        DateTime newDateTime = System.DateTime.MinValue;
        // Shifts the Unix epoch to local time first, then adds UnixTime seconds, keeping any
        // fractional part since the value is a double.
        newDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddSeconds(UnixTime);
        return newDateTime;
    }
    static int getVipLimitTotalCount(int nTemplateId)
    {
        // 根据物品id获得商城id 然后再根据商城id得到限购数
        int nCatalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(nTemplateId);
        ShopCatalogInfo info = ShopCatalogConfig.GetInstance().GetSingleShopCatalogItemByCatlogId(nCatalogId);
        // A missing catalog entry logs an error and yields 0.
        if (info != null)
        {
            return info.m_LimitCount;
        }
        else
        {
            D.LogError("MallItemList:getVipLimitTotalCount check the nTemplateId!");
        }
        return 0;
    }

    /// <summary>
    /// 是否限量
    /// </summary>
    public static bool isRoleLimit(MallItemVo item)
    {
        // An item is limited when either the per-role limit or the king limit is positive.
        return item.CataLog_RoleLimitNum > 0 || item.CataLog_kinglimit > 0;
    }



    /// <summary>
    /// 限量类型
    /// </summary>
    public static int getRoleLimitType(int nTemplateId)
    {
        int nCatalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(nTemplateId);
        ShopCatalogInfo info = ShopCatalogConfig.GetInstance().GetSingleShopCatalogItemByCatlogId(nCatalogId);

        // Positive limits decide the type: with neither positive the result is 0, and with only
        // one positive that one is returned.
        if (info.m_RoleLimit <= 0 && info.m_kinglimit <= 0)
        {
            return 0;
        }
        else if (info.m_RoleLimit <= 0)
        {
            return LimitType.ONLY_KING;
        }
        else if (info.m_kinglimit <= 0)
        {
            return LimitType.ONLY_ROLE;
        }
        else
        {
            // With both limits set, the player's purchase record for this template picks the limit
            // with fewer purchases left. For example, role limit 5 with 2 bought leaves 3, and
            // king limit 10 with 4 bought leaves 6, so the result is ONLY_ROLE; equal remainders
            // give ONLY_KING.
            List<LimitBuItem> temp = Singleton<GlobalData>.Instance.PlayerInfo.listRoleLimitBuy;
            int len = temp.Count;
            for (int i = 0; i < len; i++)
            {
                if (nTemplateId == temp[i].nTemplateId)
                {
                    if (info.m_RoleLimit - temp[i].nNum < info.m_kinglimit - temp[i].kingCount)
                    {
                        return LimitType.ONLY_ROLE;
                    }
                    else
                    {
                        return LimitType.ONLY_KING;
                    }
                }
            }

            // With no purchase record the smaller limit wins, and equal limits give ONLY_ROLE.
            if (info.m_RoleLimit > info.m_kinglimit)
            {
                return LimitType.ONLY_KING;

            }
            else
            {
                return LimitType.ONLY_ROLE;
            }

        }

    }

    public static int getRoleLimitTotalCount(int nTemplateId, int type)
    {
        // 根据物品id获得商城id 然后再根据商城id得到限购数
        int nCatalogId = ShopCatalogConfig.GetInstance().GetCatalogIdByTemplateId(nTemplateId);
        ShopCatalogInfo info = ShopCatalogConfig.GetInstance().GetSingleShopCatalogItemByCatlogId(nCatalogId);
        if (info != null)
        {
            // Any type other than ONLY_ROLE reads the king limit.
            if (type == LimitType.ONLY_ROLE)
            {
                return info.m_RoleLimit;
            }
            else
            {
                return info.m_kinglimit;
            }

        }
        else
        {
            D.LogError("MallItemList:getVipLimitTotalCount check the nTemplateId!");
        }
        return 0;
    }

    public static string SecondsToDateString(int seconds)
    {
        // For example, 90061 seconds gives 1 day, 1 hour, 1 minute and 1 second.
        int day = seconds / (60 * 60 * 24);
        int hour = (seconds % (60 * 60 * 24)) / (60 * 60);
        int fen = (seconds % (60 * 60)) / 60;
        int miao = seconds % 60;

        string day_st = day + Singleton<UIText>.Instance.GetTextValue("天");
        // Hours, minutes and seconds are padded to two digits, while days are not.
        string hour_st = (hour < 10 ? "0" + hour : hour.ToString()) + Singleton<UIText>.Instance.GetTextValue("时");
        string fen_st = (fen < 10 ? "0" + fen : fen.ToString()) + Singleton<UIText>.Instance.GetTextValue("分");
        string miao_st = (miao < 10 ? "0" + miao : miao.ToString()) + Singleton<UIText>.Instance.GetTextValue("秒");

        string str = string.Empty;

        // The same localized format always gets three parts: day, hour and minute when at least
        // one day remains, otherwise hour, minute and second, so seconds are left out for spans of
        // a day or more.
        if (day > 0)
        {
            str = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Time_Format"), day_st, hour_st, fen_st);
        }
        else
        {
            str = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Time_Format"), hour_st, fen_st, miao_st);

        }
        return str;
    }

    public static int GetLimit(DebrisShopItem item)
    {
        Dictionary<int, int> diction = ShopDataManager.DebrusShopDictionary;
        if (diction.ContainsKey(item.ItemId))
        {
            // Remaining purchases are the item's limit minus the count recorded for its id, and
            // with no record the full limit is returned.
            return item.limit - diction[item.ItemId];
        }
        return item.limit;
    }

    public static int GetItemCount(int id)
    {
        PlayerData data = PlayerData.Data;
        // Ids that match the four currency MoneyType values read balances from PlayerData, cast to
        // int, and any other id is counted in the backpack.
        switch ((MoneyType)id)
        {
            case MoneyType.GOLD:
                return (int)data.Gold;
            case MoneyType.DIAMOND:
                return (int)data.Diamond;
            case MoneyType.CASHCOUPON:
                return (int)data.CashCoupon;
            case MoneyType.CHAMPION:
                return (int)data.CHAMPIONMoney;
            default:
                return BackPackModel.Instance.GetItemCountById(id);
            
        }
    }
}
