/*
 * Stateless shop helpers that map car level classes, currency codes and corner-badge codes to
 * sprite names. They also compute prices with catalog discounts, test sale and promotion windows
 * against server UTC seconds, check gold or diamonds before a purchase, and build the toast after
 * one. The time checks share one convention: a begin or end of 0 leaves that side of the window
 * open, and set bounds are inclusive. Two static collections are also held here for callers to
 * share.
 */
using System;
using CarRaceGlobal;
using System.Collections.Generic;
#region 商城模块的工具方法.
public class ShoppingMall_Utils
{    
    /// <summary>
    /// R1 to R6 map to sprite names ending in e, d, c, b, a and s; any other value logs an error
    /// and returns an empty string.
    /// </summary>
    public static string GetCarClass(CarLevelClass _levelClass)
    {
        string strReturn = string.Empty;
        switch (_levelClass)
        {
            case CarLevelClass.R1:
                strReturn = "shop-car-dress-e";
                break;
            case CarLevelClass.R2:
                strReturn = "shop-car-dress-d";
                break;
            case CarLevelClass.R3:
                strReturn = "shop-car-dress-c";
                break;
            case CarLevelClass.R4:
                strReturn = "shop-car-dress-b";
                break;
            case CarLevelClass.R5:
                strReturn = "shop-car-dress-a";
                break;
            case CarLevelClass.R6:
                strReturn = "shop-car-dress-s";
                break;
            default:
                strReturn = string.Empty;
                D.LogError("没有找到{0}对应图标关系", _levelClass);
                break;
        }
        return strReturn;
    }
    public static string GetCharmSprite()
    {
        return "fight lobby-heart";
    }
    /// <summary>
    /// Codes other than -1, -2, -12 and -15 return an empty string without logging.
    /// </summary>
    public static string GetMoneyType(int _type)
    {
        //-1:金币,-2:钻石,-12:点券,-15:荣耀
        string strReturn = string.Empty;
        switch (_type)
        {
            case -1:
                strReturn = "Common_qianqian_Background_Normal";
                break;
            case -2:
                strReturn = "Common_zuanshi_Background_Normal";
                break;
            case -12:
                strReturn = "Common_dianquanicon_Background_Normal";
                break;
            case -15:
                strReturn = "Common_rongyao_Background_Normal";
                break;
            default:
                break;
        }
        return strReturn;
    }
    /// <summary>
    /// Code 0 and unknown codes both return an empty string, so the result cannot tell "no badge"
    /// apart from an invalid code.
    /// </summary>
    public static string GetCornerType(int _type)
    {
        //0:无角标,1:新品角标,2:促销角标,3:vip限定,4:限时促销;
        string strReturn = string.Empty;
        switch (_type)
        {
            case 0:
                strReturn = string.Empty;
                break;
            case 1:
                strReturn = "shop-car-dress up-new";
                break;
            case 2:
                strReturn = "shop-car-dress up-sales promotion";
                break;
            case 3:
                strReturn = "shop-car-dress up-vip";
                break;
            case 4:
                strReturn = "shop-car-dress up-time limit";
                break;
            default:
                break;
        }
        return strReturn;
    }
    /// <summary>
    /// Takes the class as a plain int: 1, 2, 3, 5 and 6 have values, while 4 and every other number
    /// return 0.
    /// </summary>
    public static float GetCarCurvilinear(int carClass)
    {
        float curvilinear = 0;
        switch (carClass)
        {
            case 1:
                curvilinear = 1.7f;
                break;
            case 2:
                curvilinear = 1.6f;
                break;
            case 3:
                curvilinear = 1.5f;
                break;
            case 5:
                curvilinear = 1.7f;
                break;
            case 6:
                curvilinear = 1.5f;
                break;
            default:
                curvilinear = 0;
                break;
        }
        return curvilinear;
    }
    /// <summary>
    /// Covers the same classes as GetCarClass with a different sprite set; unknown classes also log
    /// and return empty.
    /// </summary>
    public static string GetCarClassSpriteName(CarLevelClass _levelClass)
    {
        string strReturn = string.Empty;
        switch (_levelClass)
        {
            case CarLevelClass.R5:
                strReturn = "Common_Aico_Background_Normal";
                break;
            case CarLevelClass.R4:
                strReturn = "Common_Bico_Background_Normal";
                break;
            case CarLevelClass.R3:
                strReturn = "Common_Cico_Background_Normal";
                break;
            case CarLevelClass.R6:
                strReturn = "Common_Sico_Background_Normal";
                break;
            case CarLevelClass.R2:
                strReturn = "Common_Dico_Background_Normal";
                break;
            case CarLevelClass.R1:
                strReturn = "Common_Eico_Background_Normal";
                break;
            default:
                strReturn = string.Empty;
                D.LogError("没有找到{0}对应图标关系", _levelClass);
                break;
        }
        return strReturn;
    }
    //计算该商品是否在限时促销中
    public static bool CheckIsInDiscountTime(long proBeginTime, long proEndTime, int displayTab)
    {
        // A displayTab of 5 is never discounted, whatever the times.
        if (displayTab == 5)
        { 
            return false;
        }
        bool isIn = false;
        long curTime = UtilsEx.CulServerUtcTimeSecond();
        // Unlike checkCanSell, both ends 0 here means no promotion. With curTime 900: (0, 1000) is
        // in, (500, 0) is in, and (500, 800) is out because 900 is past the end.
        if (proBeginTime == 0 && proEndTime == 0)
        {
            isIn = false;
        }
        else if (proBeginTime == 0 && curTime <= proEndTime)
        {
            isIn = true;
        }
        else if (curTime >= proBeginTime && proEndTime == 0)
        {
            isIn = true;
        }
        else if(curTime >= proBeginTime && curTime <= proEndTime)
        {
            isIn = true;
        }
        return isIn;
    }
    //-1:金币,-2:钻石,-12:点券,-15:荣耀
    public static bool isEnoughGlodOrDiamond(int nNeedCount,int nMoneyType, System.Action callBack = null)
    {
        // A non-positive amount needs no check and counts as affordable.
        if (nNeedCount <= 0)
        {
            D.LogError("isEnoughGlodOrDiamond: nNeedCount is less than 0");
            return true;
        }
        //判断钻石是否足够
        PlayerData playerinfo = Singleton<GlobalData>.Instance.PlayerInfo;
        //判断货币类型
        if (nMoneyType == -1)
        {
            // Shortfall in gold: needing 500 with 200 gold gives 300, which is formatted into the
            // GoldCoin text.
            int addGold = nNeedCount - (int)playerinfo.Gold;
            if (addGold > 0)
            {
                string strTips = Singleton<UIText>.Instance.GetTextValue("NotGoldCoinFrameTip") + string.Format(Singleton<UIText>.Instance.GetTextValue("GoldCoin"), addGold);
                // On OK, callBack runs before the LuckyCat window opens; false is returned whether
                // or not the player accepts.
                MsgBox.Show(strTips, MsgBoxType.OK_CANCEL, e =>
                {
                    if (e == MsgBoxEvent.OK)
                    {
                        if (callBack != null)
                        {
                            callBack();
                        }
                        SceneRecharge.CreateRechargeWindow(RechargeType.LuckyCat);
                    }
                });
                return false;
            }
            return true;
        }
        else if (nMoneyType == -2)
        {
            int addDiamond = nNeedCount - (int)playerinfo.Diamond;
            if (addDiamond > 0)
            {
                // When CheckRechargeNoOpenWithTips reports true, no box is shown and false is
                // returned.
                if (SceneRecharge.CheckRechargeNoOpenWithTips())
                {
                    return false;
                }
                string strTips = Singleton<UIText>.Instance.GetTextValue("NotDismondFrameTip") + string.Format(Singleton<UIText>.Instance.GetTextValue("Dismond"), addDiamond);
                MsgBox.Show(strTips, MsgBoxType.OK_CANCEL, e =>
                {
                    if (e == MsgBoxEvent.OK)
                    {
                        if (callBack != null)
                        {
                            callBack();
                        }
                        SceneRecharge.CreateRechargeWindow(RechargeType.Recharge);
                    }
                });
                return false;
            }
            return true;
        }
        // Money types other than -1 and -2 are not checked and pass as affordable.
        return true;
    }
    /// <summary>
    /// Diamond check that can offer point coupons for the remainder; it returns true only when
    /// diamonds alone cover the cost.
    /// </summary>
    public static bool isEnoughDiamond(int nNeedCount, System.Action<int> callBack = null)
    {
        if (nNeedCount <= 0)
        {
            D.LogError("isEnoughGlodOrDiamond: nNeedCount is less than 0");
            return true;
        }
        //判断钻石是否足够
        PlayerData playerinfo = Singleton<GlobalData>.Instance.PlayerInfo;

        // A negative value is a shortfall: 80 diamonds against a cost of 100 gives -20, so the
        // shortfall is 20.
        float addMoney = (int)playerinfo.Diamond - nNeedCount;
        if (addMoney < 0)
        {
            addMoney = UnityEngine.Mathf.Abs(addMoney);
            //判断优惠券是否足够支付
            if ((int)playerinfo.CashCoupon > UnityEngine.Mathf.Abs(addMoney))
            {
                string strTips = Singleton<UIText>.Instance.GetTextValue("您的钻石不足，是否用点券代替支付剩余部分？");
                MsgBox.Show(strTips, MsgBoxType.OK_CANCEL, e =>
                {
                    if (e == MsgBoxEvent.OK)
                    {
                        if (callBack != null)
                        {
                            callBack(0);
                        }
                    }
                });

            }
            else
            {
                if (SceneRecharge.CheckRechargeNoOpenWithTips())
                {
                    return false;
                }
                string strTips = Singleton<UIText>.Instance.GetTextValue("您的钻石和可替代支付的点券不足，是否要前往充值？");
                MsgBox.Show(strTips, MsgBoxType.OK_CANCEL, e =>
                {
                    if (e == MsgBoxEvent.OK)
                    {
                        SceneRecharge.CreateRechargeWindow(RechargeType.Recharge);
                    }
                });
            }
           // Any shortfall returns false, even if the coupon offer is later accepted through
           // callBack.
           return false;
        }
        return true;
    }
    /// <summary>
    /// Price for entry nIndex of ShopItemList: moneyIndex 1 selects m_currencyNeeded, and any other
    /// value selects m_currencyNeeded2. A null item gives 0.
    /// </summary>
    public static int curPrice(MallItemVo _curMallItemVo, int nIndex = 0, int moneyIndex = 1)
    {
        if (_curMallItemVo == null)
        {
            return 0;
        }

        ShopItemInfo itemInfo = _curMallItemVo.ShopItemList[nIndex];

        int curPrice = 0;
        if (moneyIndex == 1)
        {
            curPrice = itemInfo.m_currencyNeeded;
        }
        else
        {
            curPrice = itemInfo.m_currencyNeeded2;
        }
        // The promotion test takes the catalog's second displayTab entry, so a 5 there turns the
        // discount off.
        bool isDiscount = CheckIsInDiscountTime(_curMallItemVo.Catalog_proBeginTime, _curMallItemVo.Catalog_proEndTime, _curMallItemVo.Catalog_displayTab[1]);
        if (isDiscount)
        {
            // Catalog_Discount is a percentage, rounded up: a price of 199 at 80 gives 159.2,
            // returned as 160.
            curPrice = UnityEngine.Mathf.CeilToInt(curPrice * _curMallItemVo.Catalog_Discount / 100.0f);
        }
        return curPrice;
    }
    public static int SvipCurPrice(MallItemVo _curMallItemVo, int nIndex = 0, int moneyIndex = 1)
    {
        if (_curMallItemVo == null)
        {
            return 0;
        }
        ShopItemInfo itemInfo = _curMallItemVo.ShopItemList[nIndex];

        int curPrice = 0;
        if (moneyIndex == 1)
        {
            curPrice = itemInfo.m_currencyNeeded;
        }
        else
        {
            curPrice = itemInfo.m_currencyNeeded2;
        }
        // Chooses the price the same way as curPrice, but always applies the discount, with no
        // promotion-time check.
        return UnityEngine.Mathf.CeilToInt(curPrice * _curMallItemVo.Catalog_Discount / 100.0f);
    }
    public static bool checkCanSell(ShopCatalogInfo cataLogItem)
    {
        bool isInTime = false;
        long curTime = UtilsEx.CulServerUtcTimeSecond();

        // A first displayTab entry of 1 blocks sale regardless of the times.
        if (cataLogItem.displayTab[0] == 1)
        {
            isInTime = false;
            return isInTime;
        }
        // Both ends 0 means always on sale; otherwise a 0 end leaves that side open, and set ends
        // are inclusive.
        if (cataLogItem.m_beginTime == 0 && cataLogItem.m_endTime == 0)
        {
            isInTime = true;
        }
        else if (cataLogItem.m_beginTime == 0 && cataLogItem.m_endTime != 0)
        {
            if (curTime <= cataLogItem.m_endTime)
            {
                isInTime = true;
            }
        }
        else if (cataLogItem.m_endTime == 0 && cataLogItem.m_beginTime != 0)
        {
            if (curTime >= cataLogItem.m_beginTime)
            {
                isInTime = true;
            }
        }
        else if(curTime >= cataLogItem.m_beginTime && curTime <= cataLogItem.m_endTime)
        {
            isInTime = true;
        }
        return isInTime;
    }
    /// <summary>
    /// Time-only variant without the displayTab gate; the fragment shop item list applies it to
    /// each item's begin and end.
    /// </summary>
    public static bool checkCanSell(long m_beginTime,  long m_endTime)
    {
        bool isInTime = false;
        long curTime = UtilsEx.CulServerUtcTimeSecond();

        if (m_beginTime == 0 && m_endTime == 0)
        {
            isInTime = true;
        }
        else if (m_beginTime == 0 && m_endTime != 0)
        {
            if (curTime <= m_endTime)
            {
                isInTime = true;
            }
        }
        else if (m_endTime == 0 && m_beginTime != 0)
        {
            if( curTime >= m_beginTime)
            {
                isInTime = true;
            }
        }
        else if (curTime >= m_beginTime && curTime <= m_endTime)
        {
            isInTime = true;
        }
        return isInTime;
    }
    /// <summary>
    /// Static and created once, so every caller in the process shares these same collections.
    /// </summary>
    public static List<bool> MallItemListState = new List<bool>();
    public static Dictionary<string, BaseGenerate> itemDictionary = new Dictionary<string, BaseGenerate>();
    /// <summary>
    /// 提示购买成功，并且提示购买的不是客户端点击的物品
    /// </summary>
    public static void ShowBuyItemTip(List<ItemBuyResult> listItem)
    {
        if (listItem == null)
        {
            D.LogError("[ShowBuyItemTip] param listItem is null");
            return;
        }

        // An empty list is treated as a failed purchase and shows a short 0.5-second toast.
        if (listItem.Count <= 0)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("购买失败"), 0.5f, ToastMark.correct);
            return;
        }

        bool bExist = false;
        string allTip = Singleton<UIText>.Instance.GetTextValue("SHOP_DEPOSE_ITEM_TIP");
        string OriginDepose = string.Empty;
        // For each result, the template configured for its shopItemId is compared with the
        // delivered template. A mismatch adds a clause from SHOP_DEPOSE_ITEM_TIP, with the booked
        // name as {0} and the delivered name as {1}.
        for (int i = 0; i < listItem.Count; i++)
        {
            int shopItemId = listItem[i].shopItemId;
            int templateId = ShopItemConfig.GetInstance().m_Defines[shopItemId].m_templateId;
            if (templateId != listItem[i].templateId)
            {
                bExist = true;
                string bookItem = ItemTemplateConfig.GetInstance().m_Defines[templateId].m_itemName;
                string deposeItem = ItemTemplateConfig.GetInstance().m_Defines[listItem[i].templateId].m_itemName;
                if (listItem[i].nCount > 1)
                {
                    // A count above 1 is prefixed with no space, so 3 of an item named Gem reads
                    // 3Gem.
                    deposeItem = listItem[i].nCount.ToString() + deposeItem;
                }
                OriginDepose += " " + string.Format(allTip, bookItem, deposeItem);
            }
        }
        // Without any mismatch, the plain success toast shows for 1 second; with one, the clauses
        // are appended and the toast shows for 1.5 seconds.
        if (!bExist)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("BuyItemSuccess"), 1.0f, ToastMark.correct);
        }
        else
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("BuyItemSuccess") + OriginDepose, 1.5f, ToastMark.correct);
        }
    }
}
#endregion
