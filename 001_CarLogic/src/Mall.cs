/*
 * Builds and sends the shopping-mall and debris-exchange network requests, defines the plain data
 * records for shop items, drives the dress-up sex toggle in the mall view, and implements an ad
 * banner component. Each request method creates a NetPacket, fills named fields and hands it to
 * NetManager.GSend with a pair of numbers that selects the request. The purchase and gift methods
 * also report each line to DataAmbush.Buy before sending. ViewCatalogManager finds the toggle node
 * once at construction and then shows, re-selects or hides it as the main category changes.
 * AdItemInfo downloads its banner image by URL, records clicks to analytics, and forwards clicks
 * only when a jump path is set.
 */
using Glow11;
using CarRaceGlobal;
using NetModule;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stateless request builders: only the field names and the number pair passed to GSend tell
/// requests apart, and the first number is 61 for mall requests and 64 for debris requests.
/// </summary>
public class ShoppingMallSend
{
    /// <summary>
    /// itemIds, templateIds, itemNums and isFrees are parallel lists read at the same index. The
    /// loop below reads itemNums[i] for every itemIds index, so itemNums needs at least as many
    /// entries as itemIds.
    /// </summary>
    public static void OnGiveAsGift(List<int> itemIds, List<int> templateIds, List<int> itemNums, List<int> isFrees, int toPlayerId, string strPlayerName, string msg, bool useGold = false, bool useTicket = false, int isSingle = 0)
    {
        NetPacket packet = new NetPacket();
        packet.SetField<List<int>>("shopItemIds", itemIds);
        packet.SetField<List<int>>("counts", itemNums);
        packet.SetField<int>("toPlayerId", toPlayerId);
        packet.SetField<string>("toPlayerName", strPlayerName);
        packet.SetField<List<int>>("templateIds", templateIds);
        packet.SetField<string>("msg", msg);
        packet.SetField<bool>("useGold", useGold);
        packet.SetField<bool>("useTicket", useTicket);
        packet.SetField<int>("single", isSingle);
        packet.SetField<List<int>>("frees", isFrees);
        // Each shop item id is turned into a template id and then into its MallItemVo so the item
        // name and unit price can be reported. The cost is price times count, e.g. price 30 and
        // count 2 report 60. Items with no info are left out of analytics but stay in the packet.
        for (int i = 0; i < itemIds.Count; i++)
        {
            var mallVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(ShopDataManager.GetInstance().GetTemplateIdByShopItemId(itemIds[i]));
            if (mallVo != null)
            {
                DataAmbush.Instance.Buy(mallVo.Template_itemName, itemNums[i], mallVo.ShopItem_currencyNeeded * itemNums[i]);
            }
        }
        // Analytics has already been recorded by this point, so when NetManager.Instance is null
        // the purchase is reported but the request is dropped without any error.
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 5);
        }
    }

    /// <summary>
    /// Wraps each single value in a one-element list so the packet carries the same list fields and
    /// number pair (61, 9) as OnBuyItems. The server therefore sees a single purchase as a batch of
    /// one.
    /// </summary>
    public static void OnBuyItem(int itemId, int templateId, int itemNum, int isFree, bool useGold = false, bool useTicket = false, int isSingle = 0)
    {
        List<int> itemIds = new List<int>();
        itemIds.Add(itemId);
        List<int> templateIds = new List<int>();
        templateIds.Add(templateId);
        List<int> itemNums = new List<int>();
        itemNums.Add(itemNum);
        List<int> isFrees = new List<int>();
        isFrees.Add(isFree);

        NetPacket packet = new NetPacket();
        packet.SetField<List<int>>("shopItemIds", itemIds);
        packet.SetField<List<int>>("counts", itemNums);
        packet.SetField<List<int>>("templateIds", templateIds);
        packet.SetField<bool>("useGold", useGold);
        packet.SetField<bool>("useTicket", useTicket);
        packet.SetField<int>("single", isSingle);
        packet.SetField<List<int>>("frees", isFrees);
        // Reports the single purchase as count times unit price, with the same two-step lookup as
        // the batch methods.
        var mallVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(ShopDataManager.GetInstance().GetTemplateIdByShopItemId(itemId));
        if (mallVo != null)
        {
            DataAmbush.Instance.Buy(mallVo.Template_itemName, itemNum, mallVo.ShopItem_currencyNeeded * itemNum);
        }
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 9);
        }
    }

    /// <summary>
    /// Same packet as OnGiveAsGift minus the recipient and message fields, and sent with 9 instead
    /// of 5 as the second number. The parallel-list rule and the per-line analytics work the same
    /// way.
    /// </summary>
    public static void OnBuyItems(List<int> itemIds, List<int> templateIds, List<int> itemNums, List<int> isFrees, bool useGold = false, bool useTicket = false, int isSingle = 0)
    {
        NetPacket packet = new NetPacket();
        packet.SetField<List<int>>("shopItemIds", itemIds);
        packet.SetField<List<int>>("counts", itemNums);
        packet.SetField<List<int>>("templateIds", templateIds);
        packet.SetField<bool>("useGold", useGold);
        packet.SetField<bool>("useTicket", useTicket);
        packet.SetField<int>("single", isSingle);
        packet.SetField<List<int>>("frees", isFrees);
        for (int i = 0; i < itemIds.Count; i++)
        {
            var mallVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(ShopDataManager.GetInstance().GetTemplateIdByShopItemId(itemIds[i]));
            if (mallVo != null)
            {
                DataAmbush.Instance.Buy(mallVo.Template_itemName, itemNums[i], mallVo.ShopItem_currencyNeeded * itemNums[i]);
            }
        }
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 9);
        }
    }

    public static void OnGetDiscountData()
    {
        // The parameterless query methods send an empty packet, so only the number pair identifies
        // what is asked for.
        NetPacket packet = new NetPacket();
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 1);
        }
    }

    public static void OnGetQuotaItemStatusList()
    {
        NetPacket packet = new NetPacket();
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 21);
        }
    }

    public static void OnGetQuoInfoByAccount()
    {
        NetPacket packet = new NetPacket();
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 19);
        }
    }

    public static void OnGetAdBgsList()
    {// 获取商店广告
        NetPacket packet = new NetPacket();
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 41);
        }
    }

    public static void OnGetMallDate()
    {//限时购
        NetPacket packet = new NetPacket();
        if (null != NetManager.Instance)
        {
            NetManager.Instance.GSend(packet, 61, 81);
        }
    }

    public static void OnGetDebrislist()//获取碎片列表
    {
        NetPacket packet = new NetPacket();
        // The 64-group methods call NetManager.Instance directly, while the 61-group methods above
        // check it first.
        NetManager.Instance.GSend(packet, 64, 1);
    }

    public static void OnGetDebrisItemlist(int id)//获取碎片兑换列表
    {
        NetPacket packet = new NetPacket();
        packet.SetField<int>("id", id);
        NetManager.Instance.GSend(packet, 64, 3);
    }

    /// <summary>
    /// ids and toBuyCounts are matched by index and sent as given; this method does not report
    /// anything to analytics.
    /// </summary>
    public static void OnDebrisshopBuy(List<int> ids,List<int> toBuyCounts)//购买碎片兑换
    {
        NetPacket packet = new NetPacket();
        packet.SetField<List<int>>("ids", ids);
        packet.SetField<List<int>>("toBuyCounts", toBuyCounts);
        NetManager.Instance.GSend(packet, 64, 5);
    }

    /// <summary>
    /// Adds the recipient's roleId and zoneId and a message to the same ids/toBuyCounts pair used
    /// by OnDebrisshopBuy.
    /// </summary>
    public static void OnDebrisshopPresent(int roleId, int zoneId,List<int> ids, List<int> toBuyCounts,string msg)//赠送碎片兑换
    {
        NetPacket packet = new NetPacket();
        packet.SetField<int>("roleId", roleId);
        packet.SetField<int>("zoneId", zoneId);
        packet.SetField<List<int>>("ids", ids);
        packet.SetField<List<int>>("toBuyCounts", toBuyCounts);
        packet.SetField<string>("msg", msg);
        NetManager.Instance.GSend(packet, 64, 7);
    }

    public static void OnDebrisshopCheckOpen()//碎片兑换开启检测
    {
        NetPacket packet = new NetPacket();
        NetManager.Instance.GSend(packet, 64, 9);
    }
}

/// <summary>
/// Plain data pair of a buff type and its deadline, with no behaviour of its own.
/// </summary>
public class BuffVo
{
    public int buffType;
    public int buffDeadline;
}

/// <summary>
/// Pairs a catalog id with a discount value; the field name discout is used as it stands.
/// </summary>
public class DiscountVo
{
    public int cataId;
    public int discout;
}

/// <summary>
/// Flat record that merges catalog (Catalog_), item template (Template_) and shop item (ShopItem_)
/// fields into one object, so one lookup gives everything a mall entry needs. day starts at 1.
/// </summary>
public class MallItemVo
{
    public int day = 1;
    public int templateId;
    public int shopCatalogId;
    public int shopItemId;
    public int Catalog_shopItemType;
    public int Catalog_shopItemClass;
    public int Catalog_levelNeeded;
    public int Catalog_VIPLevelNeeded;
    public int CataLog_RoleLimitNum;
    public int CataLog_kinglimit;
    public string Catalog_description;
    public int Catalog_recommendScore;
    public int Catalog_beginTime;
    public int Catalog_endTime;
    public int Catalog_proBeginTime;
    public int Catalog_proEndTime;
    public int Catalog_Discount;
    public int Catalog_shopItemStatus;
    public bool Catalog_isHide;
    public bool Catalog_isExist;
    public int Catalog_isTop;
    public int[] Catalog_displayTab;
    public int Template_mainItemType;
    public int Template_subItemType;
    public string Template_itemName;
    public CarLevelClass Template_itemClass;
    public string Template_pic;
    public int Template_needLevel;
    public int Template_needSex;
    public bool Template_isExist;
    public int Template_maxNum;
    public bool Template_isAutoRemove;
    public int Template_BaseGlamour;
    public int Template_Value;
    public string Template_description;
    public List<ShopItemInfo> ShopItemList;
    public ShopItemInfo ShopItem;
    public int ShopItem_buyCondiction;
    public int ShopItem_currencyType;
    public int ShopItem_currencyNeeded;
    public int ShopItem_count;
    public int ShopItem_validDate;
    public bool ShopItem_isCountLimitItem;
    public int ShopItem_limitCount;
    public bool ShopItem_isUsed;


    /// <summary>
    /// Shallow copy: array, list and ShopItemInfo references are shared with the source, so
    /// changing their contents through the copy also changes the original. day is always reset to 1
    /// whatever the source holds.
    /// </summary>
    public static MallItemVo Clone(MallItemVo mallItem)
    {
        return new MallItemVo()
        {
            templateId = mallItem.templateId,
            shopCatalogId = mallItem.shopCatalogId,
            shopItemId = mallItem.shopItemId,
            Catalog_shopItemType = mallItem.Catalog_shopItemType,
            Catalog_shopItemClass = mallItem.Catalog_shopItemClass,
            Catalog_levelNeeded = mallItem.Catalog_levelNeeded,
            Catalog_VIPLevelNeeded = mallItem.Catalog_VIPLevelNeeded,
            CataLog_RoleLimitNum = mallItem.CataLog_RoleLimitNum,
            Catalog_description = mallItem.Catalog_description,
            Catalog_recommendScore = mallItem.Catalog_recommendScore,
            Catalog_beginTime = mallItem.Catalog_beginTime,
            Catalog_endTime = mallItem.Catalog_endTime,
            Catalog_proBeginTime = mallItem.Catalog_proBeginTime,
            Catalog_proEndTime = mallItem.Catalog_proEndTime,
            Catalog_Discount = mallItem.Catalog_Discount,
            Catalog_shopItemStatus = mallItem.Catalog_shopItemStatus,
            Catalog_isHide = mallItem.Catalog_isHide,
            Catalog_isExist = mallItem.Catalog_isExist,
            Template_mainItemType = mallItem.Template_mainItemType,
            Template_subItemType = mallItem.Template_subItemType,
            Template_itemName = mallItem.Template_itemName,
            Template_itemClass = mallItem.Template_itemClass,
            Template_pic = mallItem.Template_pic,
            Template_needLevel = mallItem.Template_needLevel,
            Template_needSex = mallItem.Template_needSex,
            Template_isExist = mallItem.Template_isExist,
            Template_maxNum = mallItem.Template_maxNum,
            Template_isAutoRemove = mallItem.Template_isAutoRemove,
            Template_BaseGlamour = mallItem.Template_BaseGlamour,
            Template_Value = mallItem.Template_Value,
            Template_description = mallItem.Template_description,
            Catalog_isTop = mallItem.Catalog_isTop,
            Catalog_displayTab = mallItem.Catalog_displayTab,
            ShopItemList = mallItem.ShopItemList,
            ShopItem = mallItem.ShopItem,
            ShopItem_buyCondiction = mallItem.ShopItem_buyCondiction,
            ShopItem_currencyType = mallItem.ShopItem_currencyType,
            ShopItem_currencyNeeded = mallItem.ShopItem_currencyNeeded,
            ShopItem_count = mallItem.ShopItem_count,
            ShopItem_validDate = mallItem.ShopItem_validDate,
            ShopItem_isCountLimitItem = mallItem.ShopItem_isCountLimitItem,
            ShopItem_limitCount = mallItem.ShopItem_limitCount,
            ShopItem_isUsed = mallItem.ShopItem_isUsed,
            day = 1,
        };
    }
}

/// <summary>
/// Standalone copy of the ShopItem_ fields of MallItemVo, for code that needs the pricing and limit
/// data without the catalog or template parts.
/// </summary>
public class ShopItemVo
{
    public int ShopItem_buyCondiction;
    public int ShopItem_currencyType;
    public int ShopItem_currencyNeeded;
    public int ShopItem_count;
    public int ShopItem_validDate;
    public bool ShopItem_isCountLimitItem;
    public int ShopItem_limitCount;
    public bool ShopItem_isUsed;
}

/// <summary>
/// Keeps the mall view and the dress-up toggle node it controls. The constructor finds and hides
/// the node, and SetOriSubCheckByMainType later shows it or resets it for each main category.
/// </summary>
public class ViewCatalogManager
{
    private ShoppingMallControl _ShopMallView = null;
    private GameObject _dressUpToggle;
    const string dessUpNodeName = "CategoryDeressUP";

    private GameObject _rootObj;

    public ViewCatalogManager(ShoppingMallControl view,GameObject rootObj)
    {
        _ShopMallView = view;
        _rootObj = rootObj;
        GetCategoryDressUp();
    }

    /// <summary>
    /// GameObject.Find searches the whole scene by name rather than under _rootObj, and it only
    /// finds active objects. The node must therefore be active when this runs; it is hidden
    /// straight after.
    /// </summary>
    private void GetCategoryDressUp()
    {
        if (null == _ShopMallView)
        {
            return;
        }

        _dressUpToggle = GameObject.Find(dessUpNodeName);        
        _dressUpToggle.SetActive ( false );
    }

    //切换大类型时，默认选中该类型的唯一子类型
    public void SetOriSubCheckByMainType( int mainToggleType )
    {
        // Main types 0 through 10 pass, and so does 18; negative values and values of 11 or more
        // (other than 18) return. For example 5 and 18 go on, while 11 and -1 stop here.
        if ((mainToggleType >= 11 &&
        mainToggleType != 18)
        || mainToggleType < 0
            )
        {
            return;
        }
        SetCheckBoxTextByType(mainToggleType);
    }

    private void SetCheckBoxTextByType(int type)
    {
        // For these types the toggle is shown and set from the view's nSelectSex: 1 selects man
        // and 2 selects woman. Any other value leaves the toggle as it was.
        if (type == 2 || type == 10 || type == 11)
        {
            _dressUpToggle.SetActive(true);

            if (_ShopMallView.nSelectSex == 1)
            {
                // The man and woman objects are switched only when the man toggle was not already
                // on.
                UIToggle tglMan = _dressUpToggle.transform.Find("checkMan").GetComponent<UIToggle>();
                if (!tglMan.value)
                {
					tglMan.value = true;
                    _dressUpToggle.transform.Find("checkMan").GetComponent<UIToggledObjects>().FlToggle ( true );
                    _dressUpToggle.transform.Find("checkWoman").GetComponent<UIToggledObjects>().FlToggle(false);
                }
            }
            if (_ShopMallView.nSelectSex == 2)
            {
                UIToggle tglWomen = _dressUpToggle.transform.Find("checkWoman").GetComponent<UIToggle>();
                if (!tglWomen.value)
                {
                    tglWomen.value = true;
                }

                // In the woman branch the toggled objects are switched whether or not the toggle
                // was already on.
                _dressUpToggle.transform.Find("checkMan").GetComponent<UIToggledObjects>().FlToggle(false);
                _dressUpToggle.transform.Find("checkWoman").GetComponent<UIToggledObjects>().FlToggle(true);
            }
        }
        else
        {
            // For other types a visible toggle is reset to the player's own sex from GlobalData,
            // not to nSelectSex, and hidden afterwards. The coroutine runs on
            // ShoppingMallControl.Instance because this class is not a MonoBehaviour. If the
            // toggle is already hidden, it is just kept hidden.
            if (GameObjectTools.GetActive(_dressUpToggle))
            {                
                ShoppingMallControl.Instance.StartCoroutine(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sex == 1 ? this.onClickManToggle() : this.onClickWomenToggle());
            }
            else
            {                
                _dressUpToggle.SetActive ( false );
            }
        }
    }

    private System.Collections.IEnumerator onClickManToggle()
    {
        // Waits 0.1 s before the reset. Setting the toggle to false and then true makes the
        // selection apply again even when it was already on. The node is hidden only after that.
        yield return new WaitForSeconds(0.1f);
        D.Log("onClickManToggle");
        UIToggle toggleMan = _dressUpToggle.transform.Find("checkMan").GetComponent<UIToggle>();
        toggleMan.Set(false);
        toggleMan.Set(true);
              
        _dressUpToggle.SetActive(false);
    }

    private System.Collections.IEnumerator onClickWomenToggle()
    {
        yield return new WaitForSeconds(0.1f);
        D.Log("onClickWomenToggle");
        UIToggle toggleWomen = _dressUpToggle.transform.Find("checkWoman").GetComponent<UIToggle>();
        toggleWomen.Set(false);
        toggleWomen.Set(true);
      
        _dressUpToggle.SetActive(false);
    }

}

/// <summary>
/// Banner component for the shop's ad list: setPath stores where a click leads, setTexture loads
/// the image, and SetClickEvent sets the handler that OnClickItem calls.
/// </summary>
public class AdItemInfo : MonoBehaviour
{
    public string url = string.Empty;
    public string path;
    public int jumpType;
    public Action<AdItemInfo> acClick;

    public UITexture UiTexture;

    public void setPath(string path, int jumpType)
    {
        this.path = path;
        this.jumpType = jumpType;
    }

    public void setTexture(string url)
    {
        // A null or empty url leaves both the stored url and the current texture unchanged.
        if (!String.IsNullOrEmpty(url))
        {
            System.Action<UnityEngine.Texture2D> callback = (Texture2D texture) =>
            {
                // The download may finish after the banner is destroyed, and Unity's overloaded
                // null check on this and gameObject stops the texture from being written to a dead
                // object.
                if ((null != this) && (null != this.gameObject) && (null != texture) && (null != this.UiTexture))
                {
                    this.UiTexture.mainTexture = texture;
                }
            };
            this.url = url;
            HttpUtil.LoadImageFromCacheOrDownload(this.url, callback, false);
        }
    }

    public void SetClickEvent(System.Action<AdItemInfo> ac)
    {
        this.acClick = ac;
    }

    public void OnClickItem()
    {
        // The click is sent to analytics before the path check, so banners without a path are
        // still counted. url stays as an empty string if setTexture never got a non-empty value.
        Dictionary<string, string> extraData = new Dictionary<string, string>();
        extraData.Add("bannerUrl", url);
        DataAmbush.OnEventWithMoney(AmbushEvent.ClickShopBanner, extraData);
        // A banner with no path ends here after being counted, so acClick is never invoked for it.
        if (String.IsNullOrEmpty(this.path))
        {
            return;
        }
        if (null != this.acClick)
        {
            this.acClick(this);
        }
    }
}
