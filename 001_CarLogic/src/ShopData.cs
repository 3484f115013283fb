/*
 * Holds the shop's category and payment constants and the static cart state. ShoppingCartData
 * keeps two lists of cloned MallItemVo entries, one to buy and one for try-on, plus two 21-slot
 * clothing arrays whose per-slot differences seed the try-on list. Every method is static and
 * edits that shared state directly.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 类描述：商店分类标志
/// </summary>
public class ShopItemType
{
    /// 商店大类
    public const Int32 CataRecommend = 0; // 推荐
    public const Int32 CataCar = 1; // 车辆
    public const Int32 CataDressUp = 2; // 换装
    public const Int32 CataProps = 3; // 道具
    public const Int32 CataGongneng = 4; // 功能
    public const Int32 CataComponent = 6; // 零件
    public const Int32 CataGold = 6; // 金币
    public const Int32 CataPet = 7; // 宠物
    public const Int32 CataCarXUAN = 9;
    public const Int32 CataCannotBuy = 10; // 售罄
    public const Int32 CataSvip = 11;
    // 
    // 商店支付方式
    // 
    public const Int32 Money_Type_Both = 0; // 两种货币都可支付

    public const Int32 Money_Type_Gold = -1; // 金币

    public const Int32 Money_Type_Diamond = -2; // 钻石
}

/// <summary>
/// 类描述：购物车数据
/// </summary>
public class ShoppingCartData
{

    public ShoppingCartData()
    {

    }

    /// <summary>
    /// 加入购物车
    /// </summary>
    /// <param name="itemVo"></param>
    public static void AddCartInList(MallItemVo itemVo)
    {
        // The clone is stored, not the caller's object. Its ShopItem is set to the first entry of
        // ShopItemList, which must be non-empty, and its day count starts at 1.
        MallItemVo vo =MallItemVo.Clone(itemVo);
        vo.ShopItem = itemVo.ShopItemList[0];
        vo.day = 1;
        ShoppingCartDataToBuyList.Add(vo);
        // Shows the localised "AddToCart" text for 2 seconds.
        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("AddToCart"), 2.0f, ToastMark.correct);
    }

    public static void AddCartInTryWearList(MallItemVo itemVo)
    {
        MallItemVo vo = MallItemVo.Clone(itemVo);
        vo.ShopItem = itemVo.ShopItemList[0];
        vo.day = 1;
        ShoppingCartDataTryWearList.Add(vo);

    }

    /// <summary>
    /// Picks how the try-on list changes. A special suit drops subtype 1 entries and adds the item.
    /// A plain suit rebuilds the list from clothing differences. Main type 4 subtype 15 or main
    /// type 2 subtype 1 replaces the whole list. Any other item replaces entries of its own
    /// subtype.
    /// </summary>
    public static void AddCartItemIsSingle(MallItemVo itemVo, Boolean isSameTypeInSuit, Boolean suitIsSpecial)
    {
        int i = 0;
        if (isSameTypeInSuit)
        {
            if (suitIsSpecial)
            {
                if (!ShoppingCartDataTryWearList.Contains(itemVo))
                {
                    for (i = 0; i < ShoppingCartDataTryWearList.Count; i++)
                    {
                        //itemVo是英雄的服装->清除现在拥有的英雄服装
                        if (ShoppingCartDataTryWearList[i].Template_subItemType==1)
                        {
                            ShoppingCartDataTryWearList.RemoveAt(i);

                        }
                    }
                    AddCartInTryWearList(itemVo);
                }
            }
            else
            {
                ShoppingCartDataTryWearList.Clear();
                DifferentCloth.Clear();

                // Compares the arrays slot by slot and records each non-empty try-on path that
                // differs from the worn one; for example, slot 3 holding "a" while the player
                // wears "b" adds "a".
                for (i = 0; i < TempClothes.Length; i++)
                {
                    if (!string.IsNullOrEmpty(TempClothes[i]) && PlayerClothes[i] != TempClothes[i])
                    {
                        DifferentCloth.Add(TempClothes[i]);//试穿差异被获取
                    }
                }
                for (i = 0; i < DifferentCloth.Count; i++)
                {
                    int templateID = ShopDataManager.GetInstance().GetTemplateIdByPicPath(DifferentCloth[i]);
                    // Paths mapped to -3 are skipped. Others are looked up and added unless
                    // already listed or their catalog is hidden.
                    if (templateID != -3)
                    {
                        MallItemVo newConditionVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(templateID);

                        if (!ShoppingCartDataTryWearList.Contains(newConditionVo) && !newConditionVo.Catalog_isHide)
                            AddCartInTryWearList(newConditionVo);
                    }
                }

            }
        }
        else if (itemVo.Template_mainItemType == 4 && itemVo.Template_subItemType == 15
            || itemVo.Template_mainItemType == 2 && itemVo.Template_subItemType == 1)
        {
            // && binds tighter than ||, so the test above means (main 4 and sub 15) or (main 2 and
            // sub 1). Such an item clears the try-on list and the recorded differences before it
            // is added.
            ShoppingCartDataTryWearList.Clear();
            DifferentCloth.Clear();
            AddCartInTryWearList(itemVo);


                
        }
        else
        {
            // Entries sharing the new item's subtype are removed before it is added, so one item
            // per subtype is kept for try-on.
            if (!ShoppingCartDataTryWearList.Contains(itemVo))
            {
                for (i = 0; i < ShoppingCartDataTryWearList.Count; i++)
                {
                    if (ShoppingCartDataTryWearList[i].Template_subItemType == itemVo.Template_subItemType)
                    {
                        ShoppingCartDataTryWearList.RemoveAt(i);
                    }
                }
                AddCartInTryWearList(itemVo);
            }
        }
    }
    //购物车数据
    public static List<MallItemVo> ShoppingCartDataToBuyList = new List<MallItemVo>();
    public static List<MallItemVo> ShoppingCartDataTryWearList = new List<MallItemVo>();
    public static List<string> DifferentCloth = new List<string>();
    public static string[] PlayerClothes = new string[21];
    public static string[] TempClothes = new string[21];

}
