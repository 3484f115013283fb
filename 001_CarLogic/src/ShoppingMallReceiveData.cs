/*
 * Turns server responses into calls on ShoppingMallAction.Instance's callback fields. Most methods
 * pass their arguments straight through. The discount and buy-list handlers first unpack NetPacket
 * fields into value objects. Going through ShoppingMallAction.Instance means the first response
 * creates that singleton with its default handlers.
 */
using System.Collections.Generic;
using NetModule;

public class ShoppingMallReceiveData
{
    static ShoppingMallReceiveData instance;
    public static ShoppingMallReceiveData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ShoppingMallReceiveData();
            }
            return instance;
        }
    }

    public void ResponseBuyItemDone()
    {
        ShoppingMallAction.Instance.onReceiveBuyItemDone();
    }

    public void ResponseBuyItemFailed()
    {
        ShoppingMallAction.Instance.onReceiveBuyItemFailed();
    }

    public void ResponseSendGiftDone()
    {
        ShoppingMallAction.Instance.onReceiveSendGiftDone();
    }

    /// <summary>
    /// Replaces ShopDataManager's discount list wholesale by clearing it and then refilling it, and
    /// raises the callback only after the list is complete. ids and discounts pair by index, with
    /// the bound taken from ids. For example, ids [3, 4] with discounts [80, 50] leaves two
    /// entries.
    /// </summary>
    public void ResponseGetDiscountDataDone(NetPacket pack)
    {
        List<int> ids =(List<int>) pack.GetField("shopCatalogIds");
        List<int> discounts = (List<int>)pack.GetField("Discounts");
        ShopDataManager.GetInstance().discountList.Clear();
        for (int i = 0; i < ids.Count; i++)
        {
            DiscountVo vo = new DiscountVo();
            vo.cataId = ids[i];
            vo.discout = discounts[i];
            ShopDataManager.GetInstance().discountList.Add(vo);
        }
        ShoppingMallAction.Instance.onReceiveDiscountDataDone();
    }

    /// <summary>
    /// Each nested packet becomes one ItemBuyResult. The wire names differ from the field names:
    /// "count" goes to nCount and "validDate" to nValidTime.
    /// </summary>
    public void ResponseBuyItemListDone(NetPacket pack)
    {
        List<NetPacket> NetList = (List<NetPacket>)pack.GetField("shopItemList");
        List<ItemBuyResult> list = new List<ItemBuyResult>();
        for (int i = 0; i < NetList.Count; i++)
        {
            ItemBuyResult vo = new ItemBuyResult();
            vo.shopItemId = NetList[i].GetField<int>("shopItemId");
            vo.templateId = NetList[i].GetField<int>("templateId");
            vo.nCount = NetList[i].GetField<int>("count");
            vo.nValidTime = NetList[i].GetField<int>("validDate");
            vo.nfree = NetList[i].GetField<int>("free");
            list.Add(vo);
        }
        ShoppingMallAction.Instance.onReceiveBuyItemListDone(list);
    }

    public void ResponseLimitBuyStatuesListDone(List<int> ids, List<int> nums)
    {
        ShoppingMallAction.Instance.onReceiveLimitBuyStatusListDone(ids, nums);
    }

    public void RespnseLimitBuyStatusNotice(int id, int num)
    {
        ShoppingMallAction.Instance.onReceiveLimitBuyStatusNoticeDone(id, num);
    }

    public void ResponseLimitByAccount(List<int> shopItemIds, List<int> counts, List<int> kingCounts)
    {
        ShoppingMallAction.Instance.OnReceiveLimitByAccount(shopItemIds, counts, kingCounts);
    }

    /// <summary>
    /// Resets every handler on ShoppingMallAction, including ones installed by other code.
    /// </summary>
    public void ClearActions()
    {
        ShoppingMallAction.Instance.ClearActions();
    }

}
