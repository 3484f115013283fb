/*
 * Routes incoming shop network packets to handlers across two protocol families: main 61 for the
 * item mall and main 64 for the fragment shop. The main 61 branches cover gift and purchase
 * replies, failure codes, discount and catalog data, limited-purchase counts and advertising
 * banners. The main 64 branches cover the shop list, item list, exchange, gift and open state.
 * Process reads typed fields from the packet, often several parallel lists indexed together, and
 * hands them to the ShoppingMallReceiveData, ShoppingMallAction or ShoppingMallControl singletons,
 * with toasts or message boxes for results. The fragment shop branches share
 * ShopDataManager.DebrusShopDictionary: the item-list reply replaces it, and the exchange and gift
 * replies overwrite counts in it.
 */
using CarRaceGlobal;
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Process returns true when the main protocol is 61 or 64, even if the sub protocol matches no
/// branch, and false for any other main protocol.
/// </summary>
public class ShoppingMallReceive : IModuleReceive
{
	/// <summary>
	/// Dispatch is first on protocolMain, then on protocalSub; every handled branch reaches the
	/// final return true, except the fragment-shop failure paths, which return true early.
	/// </summary>
	public bool Process (NetModule.NetPacket pack) {
        int protocolMain = pack.protocolMain;
        int protocalSub = pack.protocolSub;
        if (protocolMain == 61) {
            // Gift reply: plays the purchase sound before notifying the data layer and the mall
            // action, then dismisses the loading indicator.
            if (protocalSub == 6) {
                //socket通信。server reply of send gift.
                Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sfx_menu_buy");
                ShoppingMallReceiveData.Instance.ResponseSendGiftDone();
                ShoppingMallAction.Instance.onReceiveSendGiftDone();
				Loading.DismissSimple();
                ShoppingMallReceiveData.Instance.ResponseSendGiftDone();
            }
            else if (protocalSub == 7) {
                //socket通信。server reply of buy item failed.
                int rtCode = pack.GetField<int>("rtCode");

                // Each known rtCode picks one localized text through UIText, and several codes
                // share a text (6116 and 6108; 6107, 6117 and 6122; -1, 6118 and 6121). An unknown
                // code shows no toast but still reaches the failure response and dismiss below.
                if (rtCode == -1)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("该物品可购买数量达到上限"), 2f, ToastMark.correct);
                } 
                else if (rtCode == 6111)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("购买失败：数据异常，请重新登游戏"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6116)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("商品没有上架"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6108)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("商品没有上架"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6109)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("等级不足"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6110)
                {
                    // 6110 is the only case in this chain looked up by a symbolic key instead of a
                    // Chinese text key.
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("SHOP_VIP_NOT_ENOUGH"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6107)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("此商品不允许赠送"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6117)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("此商品不允许赠送"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6118)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("该物品可购买数量达到上限"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6122)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("此商品不允许赠送"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6121)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("该物品可购买数量达到上限"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6124)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("非贵族不能购买贵族专属商品"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6125)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("贵族专属商品不能赠送"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6126)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("已达到购买上限"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6127)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("您尚未达到可够买王爵等级，暂时无法购买"), 2f, ToastMark.correct);
                }
                else if (rtCode == 6128)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("该物品不能免费购买"), 2f, ToastMark.correct);
                }
                // Runs for every rtCode, matched or not, so the data layer always hears of the
                // failure and the loading indicator is always closed.
                ShoppingMallReceiveData.Instance.ResponseBuyItemFailed();
				Loading.DismissSimple();
            }
            else if (protocalSub == 8) {
                // Currency-shortfall reply: -12, -2 and -1 follow the money-type codes noted in
                // ShoppingMall_Utils (point coupon, diamond, gold). Each asks for confirmation.
                // The first two open the Recharge window on OK, gold opens the LuckyCat window,
                // and any other code only dismisses the loading indicator.
                int rtCode = pack.GetField<int>("rtCode");

                if (rtCode == -12)
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("您的点券不足，是否要前往充值？"), MsgBoxType.OK_CANCEL, e =>
                        {
                            if (e == MsgBoxEvent.OK)
                            {
                                SceneRecharge.CreateRechargeWindow(RechargeType.Recharge);
                            }
                        });
                }
                else if (rtCode == -2)
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("您的钻石不足，是否要前往充值？"), MsgBoxType.OK_CANCEL, e =>
                    {
                        if (e == MsgBoxEvent.OK)
                        {
                            SceneRecharge.CreateRechargeWindow(RechargeType.Recharge);
                        }
                    });
                }
                else if (rtCode == -1)
                {
                    MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("您的金币不足，是否要前往获取？"), MsgBoxType.OK_CANCEL, e =>
                    {
                        if (e == MsgBoxEvent.OK)
                        {
                            SceneRecharge.CreateRechargeWindow(RechargeType.LuckyCat);
                        }
                    });
                }
				// Runs for every rtCode, whether or not a message box was shown.
				Loading.DismissSimple();
            }
            else if (protocalSub == 2)
            {
                // The whole packet is passed on, so the data layer reads the discount fields
                // itself.
                ShoppingMallReceiveData.Instance.ResponseGetDiscountDataDone(pack);
            }
            else if (protocalSub == 10)
            {
                // Successful purchase: the loading indicator closes first, then the purchased list
                // is handed over before ResponseBuyItemDone runs.
                Loading.DismissSimple();
                ShoppingMallReceiveData.Instance.ResponseBuyItemListDone(pack);
                //处理购买成功后的封装和播放问题
                ShoppingMallReceiveData.Instance.ResponseBuyItemDone();
            }
            else if (protocalSub == 22)
            {
                // Plain reference casts: a missing field casts to null without an exception, but a
                // field of another type throws InvalidCastException.
                List<int> ids = (List<int>)pack.GetField("ids");
                List<int> nums = (List<int>)pack.GetField("nums");
                ShoppingMallReceiveData.Instance.ResponseLimitBuyStatuesListDone(ids, nums);
            }
            else if (protocalSub == 24)
            {
                // Unboxing casts to int: a null field throws NullReferenceException, and a value
                // boxed as another numeric type throws InvalidCastException.
                int id = (int)pack.GetField("id");
                int num = (int)pack.GetField("num");
                ShoppingMallReceiveData.Instance.RespnseLimitBuyStatusNotice(id,num);
            }
            else if (protocalSub == 20)
            {
                // Per-account purchase limits: the three lists are handed over unchanged.
                List<int> shopItemIds = (List<int>)pack.GetField("shopItemIds");
                List<int> counts = (List<int>)pack.GetField("counts");
                List<int> kingCounts = (List<int>)pack.GetField("kingCounts");
                ShoppingMallReceiveData.Instance.ResponseLimitByAccount(shopItemIds, counts, kingCounts);
            }
            else if (protocalSub == 42)
            {
           
                // Advertising banners: background URLs, jump targets, turn times and jump types
                // all go to LoadADTexture.
                List<string> bgUrls = (List<string>)pack.GetField("bgUrls");
                List<string> jumps = (List<string>)pack.GetField("jumps");
                List<int> turnTimess = (List<int>)pack.GetField("turnTimess");
                List<int> jumpTypes = (List<int>)pack.GetField("jumpTypes");
                // When the packet carries no jumpTypes, a list with the value 4 for each entry of
                // jumps is built, so jumpTypes has one entry per jump; for example, 3 jumps give
                // [4, 4, 4].
                if (jumpTypes == null)
                {
                    jumpTypes = new List<int>();
                    for (int i = 0; i < jumps.Count; i++)
                    {
                        jumpTypes.Add(4);
                    }
                }
               ShoppingMallAction.Instance.LoadADTexture(bgUrls, jumps,jumpTypes, turnTimess);    
            }
            else if (protocalSub == 82)
            {
                // Catalog times and discounts arrive as seven parallel lists. The loop walks
                // shopCatalogIds, so every other list needs at least that many entries, or
                // indexing throws ArgumentOutOfRangeException.
                List<int> shopCatalogIds = (List<int>)pack.GetField("shopCatalogIds");
                List<int> templateIds = (List<int>)pack.GetField("templateIds");
                List<int> beginTimes = (List<int>)pack.GetField("beginTimes");
                List<int> endTimes = (List<int>)pack.GetField("endTimes");
                List<int> promoBeginTimes = (List<int>)pack.GetField("promoBeginTimes");
                List<int> promoEndTimes = (List<int>)pack.GetField("promoEndTimes");
                List<int> discounts = (List<int>)pack.GetField("discounts");
                for (int i = 0; i < shopCatalogIds.Count; i++)
                {
                    // Writes one catalog entry per index into the ShopCatalogConfig singleton; for
                    // example, index 0 stores shopCatalogIds[0] together with templateIds[0],
                    // beginTimes[0] and the rest at index 0.
                    ShopCatalogConfig.GetInstance().SetInfo(shopCatalogIds[i], templateIds[i], beginTimes[i], endTimes[i], promoBeginTimes[i], promoEndTimes[i], discounts[i]);
                }
				// Listeners are notified once, only after all entries are stored, and only when a
				// handler is assigned.
				if(ShoppingMallAction.Instance.onReceiveMallDate!=null){
					ShoppingMallAction.Instance.onReceiveMallDate();
				}
            }
        }
        else if (protocolMain == 64)
        {

            /// <summary>
            /// 协议注释：获取碎片商店列表
            /// </summary>
            /// <param name="mainType">sbyte</param>
            /// <param name="subType">sbyte</param>
            /// <param name="ids">int</param>
            /// <param name="names">string</param>
            /// <param name="orders">byte</param>
            /// <returns>无</returns>
            if (protocalSub == 2)
            {
                // Shop list reply: the fields are read with typed GetField and forwarded only when
                // a handler is subscribed; nothing is cached here.
                List<int> ids = pack.GetField<List<int>>("ids");
                List<string> names = pack.GetField<List<string>>("names");
                List<int> orders = pack.GetField<List<int>>("orders");
                if (ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetDebrislist != null)
                    ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetDebrislist(ids, names,orders);
            }


            /// <summary>
            /// 协议注释：获取碎片商店物品列表
            /// </summary>
            /// <param name="mainType">sbyte</param>
            /// <param name="subType">sbyte</param>
            /// <param name="debrisId">int</param>
            /// <param name="debrisCount">int</param>
            /// <param name="buyCounts">int</param>
            /// <param name="items">map</param>
            /// <returns>无</returns>
            else if (protocalSub == 4)
            {
                int debrisId = pack.GetField<int>("debrisId");
                int debrisCount = pack.GetField<int>("debrisCount");
                List<int> buyCounts = pack.GetField<List<int>>("buyCounts");
                List<NetModule.NetPacket> items = pack.GetField<List<NetModule.NetPacket>>("items");
                // dsitems keeps only items currently on sale, while buyDic records a count for
                // every item, on sale or not.
                List<DebrisShopItem> dsitems = new List<DebrisShopItem>();
                Dictionary<int, int> buyDic = new Dictionary<int, int>(); //记录可购买的碎片物品和数量.
                // buyCounts is indexed by the same i as items, so the two lists must line up in
                // order and length.
                for (int i = 0; i < items.Count; i++)
                {
                    DebrisShopItem dsi = new DebrisShopItem();
                    dsi.SetValue(items[i]);

                    // Uses the time-only checkCanSell overload: a begin or end of 0 leaves that
                    // side of the sale window open.
                    if (ShoppingMall_Utils.checkCanSell(dsi.beginTime,dsi.endTime))
                    {
                        dsitems.Add(dsi);
                    }
                    // Dictionary.Add throws ArgumentException if two items share an ItemId, so the
                    // item list must hold unique item ids.
                    buyDic.Add(dsi.ItemId, buyCounts[i]);
                    
                }
                // Replaces the shared dictionary wholesale; the exchange and gift replies below
                // update entries in this same dictionary.
                ShopDataManager.DebrusShopDictionary = buyDic;
                // Sorted ascending by order just before the callback, so orders 3, 1, 2 reach the
                // handler as 1, 2, 3.
                dsitems.Sort((DebrisShopItem a, DebrisShopItem b) =>
                {
                    return a.order.CompareTo(b.order);
                });
                if (ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetItemList != null)
                    ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetItemList(debrisId, debrisCount, dsitems);
            }

            /// <summary>
            /// 协议注释：碎片兑换物品
            /// </summary>
            /// <param name="mainType">sbyte</param>
            /// <param name="subType">sbyte</param>
            /// <param name="result">int</param>
            /// <param name="ids">int</param>
            /// <param name="buyTemplates">int</param>
            /// <param name="templateIds">int</param>
            /// <param name="buyCounts">int</param>
            /// <param name="counts">int</param>
            /// <returns>无</returns>
            else if(protocalSub == 6)
            {
                // Exchange reply: a non-zero result shows the matching failure text and returns at
                // once, leaving stored counts untouched. A code outside DebrisShopBuyTip's cases
                // passes a null text to the toast.
                int result = pack.GetField<int>("result");
                if (result != 0)
                {
                    Toast.MakeText(DebrisShopBuyTip(result), 2f, ToastMark.correct);
                    return true;
                }
                List<int> ids = pack.GetField<List<int>>("ids");
                List<int> needTemplateIds = pack.GetField<List<int>>("buyTemplates");
                List<int> templateIds = pack.GetField<List<int>>("templateIds");
                List<int> buyCounts = pack.GetField<List<int>>("buyCounts");
                List<int> counts = pack.GetField<List<int>>("counts");
                // Upserts the new count for each exchanged id, adding ids that the item-list reply
                // did not include.
                for (int i = 0; i < ids.Count;i++ )
                {
                    if (ShopDataManager.DebrusShopDictionary.ContainsKey(ids[i]))
                    {
                        ShopDataManager.DebrusShopDictionary[ids[i]] = buyCounts[i];
                    }
                    else
                    {
                        ShopDataManager.DebrusShopDictionary.Add(ids[i], buyCounts[i]);
                    }
                }
                // The buy-or-gift callback fires after the counts are updated and before the toast
                // is chosen.
                if (ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift != null)
                    ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift();
                // Compares what was requested (buyTemplates) with what was delivered
                // (templateIds), position by position. Only an exact match in both length and
                // order gives the plain success text from DebrisShopBuyTip(0).
                if (needTemplateIds.Count == templateIds.Count)
                {
                    bool bExist = true;
                    for (int i = 0; i < needTemplateIds.Count; i++)
                    {
                        if (needTemplateIds[i] != templateIds[i])
                        {
                            bExist = false;
                        }
                    }
                    if (bExist)
                    {
                        Toast.MakeText(DebrisShopBuyTip(result), 2f, ToastMark.correct);
                    }
                    else
                    {
                        // On a mismatch, a notice is built from the requested names, then each
                        // delivered count joined directly to its name. For example, a request for
                        // Helmet that delivers 3 Shard gives "Helmet " plus the fixed phrase plus
                        // "3Shard ".
                        string originNeedTips = string.Empty;
                        string originGetTips = string.Empty;
                        for (int i = 0; i < needTemplateIds.Count; i++)
                        {
                            originNeedTips += ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(needTemplateIds[i]).m_itemName + " ";
                        }
                        for (int i = 0; i < templateIds.Count; i++)
                        {
                            // counts is indexed with the same i as templateIds, so it needs at
                            // least as many entries.
                            originGetTips += counts[i] + ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateIds[i]).m_itemName + " ";
                        }
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue(originNeedTips + "已被分解为") + originGetTips, 2f, ToastMark.correct);
                    }
                }
                else
                {
                    // Builds the same notice as above for the case where the requested and
                    // delivered lists differ in length.
                    string originNeedTips = string.Empty;
                    string originGetTips = string.Empty;
                    for (int i = 0; i < needTemplateIds.Count; i++)
                    {
                        originNeedTips += ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(needTemplateIds[i]).m_itemName + " ";
                    }
                    for (int i = 0; i < templateIds.Count; i++)
                    {
                        originGetTips += counts[i] + ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateIds[i]).m_itemName + " ";
                    }
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue(originNeedTips + "已被分解为") + originGetTips, 2f, ToastMark.correct);
                }
                
            }

            /// <summary>
            /// 协议注释：赠送物品
            /// </summary>
            /// <param name="mainType">sbyte</param>
            /// <param name="subType">sbyte</param>
            /// <param name="result">int</param>
            /// <param name="ids">int</param>
            /// <param name="buyCounts">int</param>
            /// <returns>无</returns>
            else if (protocalSub == 8)
            {
                // Gift reply mirrors the exchange reply: a non-zero result shows its failure text
                // and returns early. Otherwise counts are upserted, the callback fires, and
                // DebrisShopGiftTip(0) supplies the success text.
                int result = pack.GetField<int>("result");
                if (result != 0)
                {
                    Toast.MakeText(DebrisShopGiftTip(result), 2f, ToastMark.correct);
                    return true;
                }
                List<int> ids = pack.GetField<List<int>>("ids");
                List<int> buyCounts = pack.GetField<List<int>>("buyCounts");
                for (int i = 0; i < ids.Count; i++)
                {
                    if (ShopDataManager.DebrusShopDictionary.ContainsKey(ids[i]))
                    {
                        ShopDataManager.DebrusShopDictionary[ids[i]] = buyCounts[i];
                    }
                    else
                    {
                        ShopDataManager.DebrusShopDictionary.Add(ids[i], buyCounts[i]);
                    }
                }
                if (ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift != null)
                    ShoppingMallAction.Instance.DEBRISSHOP_onReceiveBuyOrGift();
                Toast.MakeText(DebrisShopGiftTip(result), 2f, ToastMark.correct);
            }

            /// <summary>
            /// 协议注释：服务端碎片商城开启状态
            /// </summary>
            /// <param name="mainType">sbyte</param>
            /// <param name="subType">sbyte</param>
            /// <param name="result">sbyte</param>
            /// <returns>无</returns>
            else if (protocalSub == 10)
            {
                // Open state: 0 calls ShowDebrisShop(false), and any other value calls
                // ShowDebrisShop(true).
                int result = pack.GetField<int>("result");
                if (result == 0)
                {
                    ShoppingMallControl.Instance.ShowDebrisShop(false);
                }
                else
                {
                    ShoppingMallControl.Instance.ShowDebrisShop(true);
                }
            }
            else
            {
            }
        }
        else 
        {
            return false;
        }
        // Reached by every packet with main 61 or 64, including sub protocols that no branch
        // handles.
        return true;
	}
    /// <summary>
    /// Maps an exchange result code to localized text: 0 is the purchase success text, 1 and 3
    /// share one text, and codes outside 0 to 6 return null.
    /// </summary>
    private string DebrisShopBuyTip(int result)
    {
        switch (result)
        {
            case 0:
                return Singleton<UIText>.Instance.GetTextValue("购买成功");
            case 1:
                return Singleton<UIText>.Instance.GetTextValue("拥有的碎片不足");
            case 2:
                return Singleton<UIText>.Instance.GetTextValue("已达到购买上限");
            case 3:
                return Singleton<UIText>.Instance.GetTextValue("拥有的碎片不足");
            case 4:
                return Singleton<UIText>.Instance.GetTextValue("购买数量限制");
            case 5:
                return Singleton<UIText>.Instance.GetTextValue("暂不能跨服赠送");
            case 6:
                return Singleton<UIText>.Instance.GetTextValue("王爵等级不足");
            default:
                return null;
        }
    }
    /// <summary>
    /// Takes the same codes as DebrisShopBuyTip, except that 0 gives the gift success text instead
    /// of the purchase one.
    /// </summary>
    private string DebrisShopGiftTip(int result)
    {
        switch (result)
        {
            case 0:
                return Singleton<UIText>.Instance.GetTextValue("赠送成功");
            case 1:
                return Singleton<UIText>.Instance.GetTextValue("拥有的碎片不足");
            case 2:
                return Singleton<UIText>.Instance.GetTextValue("已达到购买上限");
            case 3:
                return Singleton<UIText>.Instance.GetTextValue("拥有的碎片不足");
            case 4:
                return Singleton<UIText>.Instance.GetTextValue("购买数量限制");
            case 5:
                return Singleton<UIText>.Instance.GetTextValue("暂不能跨服赠送");
            case 6:
                return Singleton<UIText>.Instance.GetTextValue("王爵等级不足");
            default:
                return null;
        }
    }
    /// <summary>
    /// Calls HaveDiffDressDone only when the dress list has more than one entry and both the
    /// control and its quest manager exist; the loading indicator is dismissed either way.
    /// </summary>
    private void onReceivePersonBagLists()
    {
        int count = BackPackModel.Instance.BagDressList.Count;
        if (count >1 && ShoppingMallControl.Instance != null && ShoppingMallControl.Instance.shoppingMallQuestMgr != null)
        {
            ShoppingMallControl.Instance.shoppingMallQuestMgr.HaveDiffDressDone();
        }
		Loading.DismissSimple();
    }
    /// <summary>
    /// Delegates to ShoppingMallReceiveData.ClearActions and touches no state of this class.
    /// </summary>
    public void ClearAllAction()
    {
        ShoppingMallReceiveData.Instance.ClearActions();
    }
}
