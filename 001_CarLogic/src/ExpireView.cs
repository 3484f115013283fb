/*
 * Shows item cards in a wrapping table, each with its left times and state, and lets the player
 * buy an item through the shop. OnInit wires the table so each row it fills calls OnItemChange.
 * That method reads ItemInfoList and TempDictionary, which are set from outside like ItemCount.
 * OnBuy checks the sale window, VIP limits and items already owned forever before it opens the
 * purchase window. Closing clears the static close event and tells ExpireViewData the view is
 * closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpireView : MonoBehaviour
{
    /// <summary>
    /// Set by OnInit and exposed through Instance.
    /// </summary>
    private static ExpireView _instance = null;
    private int _itemCount;
    private List<int> _itemInfoList;
    private UIWrapTable _wrapTable;

    public static event Action OnCloseEvent;

    private void Awake()
    {
    }

    /// <summary>
    /// Drops every OnCloseEvent subscriber, so handlers added for one showing do not run on a later
    /// close.
    /// </summary>
    public void close()
    {
        OnCloseEvent = null;
        ExpireViewData.Instance.OnClose(true);
        ExpireViewData.Instance.CloseView = true;
        Transform transform = base.transform.FindChild("CenterLayout");
        base.gameObject.SetActive(false);
    }

    private void OnDestory()
    {
        _instance = null;
    }

    /// <summary>
    /// Called by the wrap table for each row it fills; an index past the end of ItemInfoList leaves
    /// the row untouched. TempDictionary must hold every template id in the list, as it is read
    /// without a key check.
    /// </summary>
    private void OnItemChange(int index, Transform item)
    {
        if ((this._itemInfoList == null) || (this._itemInfoList.Count <= index))
        {
            return;
        }
        int templateId = this._itemInfoList[index];
        if (!ItemTemplateConfig.GetInstance().m_Defines.ContainsKey(templateId))
        {
            // A template missing from the item config is only logged, and that row's card is not
            // initialised.
            D.LogError("找不到TemplateId = " + templateId, new object[0]);
        }
        else
        {
            ItemTemplateInfo userItemInfo = ItemTemplateConfig.GetInstance().m_Defines[templateId];
            item.GetComponent<ExpireViewCard>().InitCard(templateId, this.TempDictionary[templateId].leftTimes, this.TempDictionary[templateId].states);
            bool isMaintain = false;
            bool hasGoldBTN = false;
            // Maintenance is looked up only for main item type 1 with state 0; every other item
            // passes false.
            if ((userItemInfo.m_mainItemType == 1) && (this.TempDictionary[templateId].states == 0))
            {
                isMaintain = new CarVO(templateId).isMainTain;
            }
            ShopCatalogInfo catalogInfo = ShopCatalogConfig.GetInstance().FLGetSingleShopCatalogItemByCatlogId(templateId);
            // The gold button shows when the shop has a catalog entry for this id that exists and
            // is not hidden.
            if ((catalogInfo != null) && (!catalogInfo.m_isHide && catalogInfo.m_isExist))
            {
                hasGoldBTN = true;
            }
            item.GetComponent<ExpireViewCard>().InitButton(isMaintain, hasGoldBTN);
        }
    }

    /// <summary>
    /// Wraps the single item in a list so the checks below work on lists. A failed check shows a
    /// toast and returns before the purchase window opens.
    /// </summary>
    public void OnBuy(MallItemVo temp)
    {
        List<MallItemVo> selectItems = new List<MallItemVo>();
        selectItems.Add(temp);
        if (selectItems.Count == 0)
        {
            string tips = Singleton<UIText>.Instance.GetTextValue("SHOP_CHOOSE_THE_BUY_ITEM");
            Toast.MakeText(tips, 2f, ToastMark.correct);
        }
        else
        {
            foreach (MallItemVo vo2 in selectItems)
            {
                if (!ShoppingMall_Utils.checkCanSell(vo2.Catalog_beginTime, vo2.Catalog_endTime))
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("商品没有上架"), 2f, ToastMark.correct);
                    return;
                }
            }
            List<MallItemVo> listFinal = new List<MallItemVo>();
            bool gotoSellCarTaxi = false;
            foreach (MallItemVo vo3 in selectItems)
            {
                // Items of main type 4 with subtype 0x1d are swapped for the item named by their
                // template's m_value. When any swap happens, only swapped items go on; otherwise
                // the list goes on unchanged.
                if ((vo3.Template_mainItemType == 4) && (vo3.Template_subItemType == 0x1d))
                {
                    int templateId = vo3.templateId;
                    int giftItemId = (ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(templateId)).m_value;
                    MallItemVo itemInfoByTemplateId = ShopDataManager.GetInstance().GetItemInfoByTemplateId(giftItemId);
                    listFinal.Add(itemInfoByTemplateId);
                    gotoSellCarTaxi = true;
                }
            }
            if (!gotoSellCarTaxi)
            {
                listFinal = selectItems;
            }
            bool veteranrestrict = false;
            foreach (MallItemVo vo4 in listFinal)
            {
                // The VIP checks apply when any item has main type 4 or 9 and the first item has
                // shop status 3; both checks read only the first item.
                if (((vo4.Template_mainItemType == 4) || (vo4.Template_mainItemType == 4)) || (vo4.Template_mainItemType == 9))
                {
                    veteranrestrict = true;
                }
            }
            if (veteranrestrict && (listFinal[0].Catalog_shopItemStatus == 3))
            {
                if (listFinal[0].Catalog_VIPLevelNeeded > ((int) Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel))
                {
                    string tips = Singleton<UIText>.Instance.GetTextValue("SHOP_VIP_NOT_ENOUGH");
                    // Example: with level 5 required and the player at level 3, the text is
                    // formatted with 5 and then 3.
                    string tipsMsg = string.Format(tips, 
                        new object[] { listFinal[0].Catalog_VIPLevelNeeded, 
                        Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel});
                    Toast.MakeText(tipsMsg, 2f, ToastMark.correct);
                    return;
                }
                if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.CheckVipLimitBuyTimesFull(listFinal[0].templateId))
                {
                    string tips = Singleton<UIText>.Instance.GetTextValue("该物品可购买数量达到上限");
                    Toast.MakeText(tips, 2f, ToastMark.correct);
                    return;
                }
            }
            string haveNames = string.Empty;
            bool hasForever = false;
            PlayerData data = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
            // Names of items the player already owns forever are joined with spaces for the
            // confirm message.
            foreach (MallItemVo vo5 in listFinal)
            {
                if (data.HasForeverItem(vo5))
                {
                    haveNames = haveNames + " " + vo5.Template_itemName;
                    hasForever = true;
                }
            }
            bool IsGiveGift = false;
            // The Then step runs only when next is called. That happens at once if nothing is
            // owned forever, or after OK in the message box; Cancel dismisses the box and stops
            // there.
            Async.Start(delegate (Action next)
            {
                if (!hasForever || IsGiveGift)
                {
                    next();
                }
                else
                {
                    string tips = Singleton<UIText>.Instance.GetTextValue("SHOP_ALREADY_HAVE_THE_SAME_MALLITEM");
                    string content = string.Format(tips, haveNames.Trim());
                    MsgBox.Show(content, MsgBoxType.OK_CANCEL, delegate (MsgBoxEvent msgEvent)
                    {
                        if (msgEvent == MsgBoxEvent.OK)
                        {
                            next();
                        }
                        else
                        {
                            Singleton<MsgBox>.Instance.Dismiss();
                        }
                    });
                }
            }).Then(delegate
            {
                // Opens the purchase window under the view's first child and passes the catalog id
                // of the clicked item, not of a swapped one.
                MsgBoxPuchaseCarAndDressUp.createPurchaseCarAndDressWindow(listFinal, base.transform.GetChild(0), 0, true, temp.shopCatalogId);
                Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
            });
        }
    }

    /// <summary>
    /// Subscribers run before close clears them, so each sees this close once.
    /// </summary>
    public void OnCloseButton()
    {
        if (OnCloseEvent != null)
        {
            OnCloseEvent();
        }
        this.close();
    }

    public void OnInit()
    {
        _instance = this;
        this._wrapTable = base.transform.FindChild("CenterLayout/WrapTable").GetComponent<UIWrapTable>();
        this._wrapTable.OnItemChange = new Action<int, Transform>(this.OnItemChange);
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_daoqi", null, -1f);
        if (this._wrapTable != null)
        {
            this._wrapTable.ItemCount = this._itemCount;
        }
    }

    public static ExpireView Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// The setter pushes the count to the table only after OnInit has found it; OnInit pushes the
    /// stored value itself, so the order of the two does not matter.
    /// </summary>
    public int ItemCount
    {
        get
        {
            return this._itemCount;
        }
        set
        {
            this._itemCount = value;
            if (this._wrapTable != null)
            {
                this._wrapTable.ItemCount = this._itemCount;
            }
        }
    }

    public List<int> ItemInfoList
    {
        get
        {
            return this._itemInfoList;
        }
        set
        {
            this._itemInfoList = value;
        }
    }

    /// <summary>
    /// Keyed by template id; OnItemChange reads leftTimes and states from it for each row.
    /// </summary>
    public Dictionary<int, ExpireViewItemInfo> TempDictionary { get; set; }
}
