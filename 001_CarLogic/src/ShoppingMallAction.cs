/*
 * Holds the shop's response callbacks as public delegate fields on a lazily created singleton that
 * other code invokes when server replies arrive. Init gives most fields a default handler. Some
 * defaults do nothing. The limit-purchase handlers turn parallel id and count lists into
 * LimitBuItem objects and broadcast them through the EventDispatcher. Handlers assigned from
 * outside are overwritten whenever ClearActions reruns Init. LoadADTexture separately stores the
 * advert arrays and raises OnAdLoaded once every URL has been processed.
 */
using System;
using System.Collections.Generic;

public class ShoppingMallAction
{
    // The shop's category numbers (SceneShop subId % 1000).
    public enum DataType
    {
        sDataTypeCategoryRecommend = 0, sDataTypeCategoryCar = 1, sDataTypeCategoryDressup = 2, sDataTypeCategoryProps = 3,
        sDataTypeCategoryPet = 7, sDataTypeCategoryCannotBuyShop = 10, sDataTypeCategorySvip = 11, sDataTypeCategoryDebrisShop = 18
    }

    #region 碎片商店
    /// <summary>
    /// Init never assigns these three, so they stay null until outside code sets them, and
    /// ClearActions does not reset them.
    /// </summary>
    public System.Action<List<int>, List<string>, List<int>> DEBRISSHOP_onReceiveGetDebrislist;
    public System.Action<int, int, List<DebrisShopItem>> DEBRISSHOP_onReceiveGetItemList;
    public System.Action DEBRISSHOP_onReceiveBuyOrGift;
    #endregion
    public System.Action onReceiveSendGiftDone;
    public System.Action onReceiveBuyItemDone;
    public System.Action onReceiveBuyItemFailed;
    public System.Action onReceiveDiscountDataDone;//获取折扣数据完成
    public System.Action onReceiveMallDate;//商城修改时间
    public System.Action<List<ItemBuyResult>> onReceiveBuyItemListDone;
    public System.Action<List<int>, List<int>> onReceiveLimitBuyStatusListDone;
    public System.Action<int, int> onReceiveLimitBuyStatusNoticeDone;


    public System.Action<List<ItemBuyResult>> onReceiveLimitByAccountNoticeDone;
    public System.Action<List<int>, List<int>, List<int>> OnReceiveLimitByAccount;


    public string[] AdUrl;
    public string[] GotoPath;
    public List<int> jumpTypes;
    public int[] turnTimess;
    public System.Action OnAdLoaded;
    static ShoppingMallAction instance;
    /// <summary>
    /// The first access builds the instance and runs Init, so callers invoking the defaulted fields
    /// through Instance never meet a null delegate unless they set one themselves.
    /// </summary>
    public static ShoppingMallAction Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ShoppingMallAction();
                instance.Init();
            }
            return instance;
        }
    }
    /// <summary>
    /// Overwrites every field it assigns, which is what lets ClearActions discard handlers
    /// installed elsewhere.
    /// </summary>
    void Init()
    {
        onReceiveSendGiftDone = delegate()
        {

        };


        onReceiveBuyItemDone = delegate()
        {

        };


        onReceiveBuyItemFailed = delegate()
        {
        };
        onReceiveDiscountDataDone = delegate()
        {
            
        };

        onReceiveMallDate = delegate()
        {
        };
        OnAdLoaded = delegate()
                     {

                     };

        onReceiveLimitByAccountNoticeDone = delegate(List<ItemBuyResult> listItem)
        {
            // Forwards the list unchanged under UPDATE_AccountLimit_Notice.
            Singleton<EventSpace.EventDispatcher>.Instance.SendEvent<List<ItemBuyResult>>(EventSpace.EventConstant.UPDATE_AccountLimit_Notice, listItem);
        };



        onReceiveBuyItemListDone = delegate(List<ItemBuyResult> listItem)
        {

        };

        // ids and nums are paired by index, and the loop bound comes from ids, so nums must be at
        // least as long. For example, ids [5, 9] with nums [1, 0] sends two items, (5, 1) and (9,
        // 0).
        onReceiveLimitBuyStatusListDone = delegate(List<int> ids, List<int> nums)
        {
            List<LimitBuItem> listItem = new List<LimitBuItem>();
            for (int i = 0; i < ids.Count; i++)
            {
                LimitBuItem item = new LimitBuItem();
                item.nTemplateId = ids[i];
                item.nNum = nums[i];
                listItem.Add(item);
            }

            Singleton<EventSpace.EventDispatcher>.Instance.SendEvent<List<LimitBuItem>>(EventSpace.EventConstant.UPDATE_VipLimit_DATA, listItem);
        };
        onReceiveLimitBuyStatusNoticeDone = delegate(int id, int num)
        {
            LimitBuItem item = new LimitBuItem();
            item.nTemplateId = id;
            item.nNum = num;

            // A single change is sent as one LimitBuItem under the Notice event, while full lists
            // go under UPDATE_VipLimit_DATA.
            Singleton<EventSpace.EventDispatcher>.Instance.SendEvent<LimitBuItem>(EventSpace.EventConstant.UPDATE_VipLimit_Notice, item);
        };
        // Here the loop bound comes from counts, so ids and kingCounts must be at least as long.
        // This is the only path shown that sets kingCount.
        OnReceiveLimitByAccount = delegate(List<int> ids, List<int> counts, List<int> kingCounts)
        {
            List<LimitBuItem> listItem = new List<LimitBuItem>();
            for (int i = 0; i < counts.Count; i++)
            {
                LimitBuItem item = new LimitBuItem();
                item.nTemplateId = ids[i];
                item.nNum = counts[i];
                item.kingCount = kingCounts[i];
                listItem.Add(item);
            }
            Singleton<EventSpace.EventDispatcher>.Instance.SendEvent<List<LimitBuItem>>(EventSpace.EventConstant.UPDATE_AccountLimit_DATA, listItem);
        };
    }

    /// <summary>
    /// AdUrl gets one slot per URL, and GotoPath and turnTimess are copied into new arrays. The
    /// jumpTypes list is kept as the caller's own list.
    /// </summary>
    public void LoadADTexture(List<string> url, List<string> gotoPath, List<int> jumpTypes, List<int> _turnTimess)
    {
        AdUrl = new string[url.Count];
        GotoPath = gotoPath.ToArray();
        this.jumpTypes = jumpTypes;
        this.turnTimess = _turnTimess.ToArray();

        int needload = url.Count;
        if (url.Count > 0)
        {

        }
        else
        {
            // With an empty URL list, the loop below never runs, so this is the only place
            // OnAdLoaded is raised.
            OnAdLoaded();
        }

        for (int i = 0; i < url.Count; i++)
        {
            // A per-iteration copy, so each closure captures its own index rather than the shared
            // loop variable.
            int index = i;
            HttpHandle handle = HttpUtil.LoadFromCacheOrDownload(url[index], delegate(byte[] bytes)
            {
            }, false);

            AdUrl[index] = url[index];
            // The countdown runs inside the loop, not in the download callback, so OnAdLoaded
            // fires on the last iteration right after the final request is issued.
            needload--;
            if (needload <= 0)
            {
                OnAdLoaded();
            }
        }
    }


    /// <summary>
    /// Restores the default handlers by running Init again.
    /// </summary>
    public void ClearActions()
    {
        Init();
    }

}

/// <summary>
/// One limit entry per template id. dwRefreshTime is never set in the code shown, so it stays 0.
/// </summary>
public class LimitBuItem
{
    public int nTemplateId;
    public int nNum;
    public int dwRefreshTime;
    public int kingCount;
}
