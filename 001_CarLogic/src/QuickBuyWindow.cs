/*
 * Runs a purchase popup for one mall item. The caller assigns itemInfo and calls Show, and once
 * the prefab is built the window fills in the item name, loads its icon and prepares the price
 * area with the first option selected. Button clicks reach onMessage, which either shows the price
 * and currency icon for a chosen option or sends a buy request. The buy click subscribes to the
 * done and failed events of ShoppingMallAction. Whichever reply arrives removes both subscriptions
 * and tears the window down, and onDestroyTarget also removes them and releases the loaded icon.
 */
using UnityEngine;
using System;
#region Blank declare and implement
/// <summary>
/// 通用购买窗口
/// </summary>
public class QuickBuyWindow : GlobalUI<QuickBuyWindow>, IInit
{
    /// <summary>
    /// Index into itemInfo.ShopItemList of the chosen price option. -1 means none, and buildPrices
    /// sets it to 0 through a simulated click.
    /// </summary>
    protected int selectID = -1;//选中购买数

    //物品价格文本
    protected UILabel pricesLabel;
    //金币图标
    protected UISprite iconGoldSprite;
    //钻石图标
    protected UISprite iconDiamondSprite;
    /// <summary>
    /// Icon asset handed back by the loader, kept so that onDestroyTarget can call OnDestory on it.
    /// </summary>
    protected BaseGenerate loadedAsset;

    //物品信息
    public MallItemVo itemInfo;


    /// <summary>
    /// The price option being bought, captured at the buy click so that the done callback can look
    /// up its template.
    /// </summary>
    private ShopItemInfo m_Item;

    public void Init()
    {
        
    }

    /// <summary>
    /// 显示通用购买窗口
    /// </summary>
    public void Show()
    {
        base.Show();
    }

    #region API
    protected override void onBuildFinish()
    {
        base.onBuildFinish();

        // Button clicks from the prefab are routed to onMessage.
        bfg.AddListener(onMessage);

        // All three build steps read itemInfo, so it must be assigned before the window is shown.
        buildName();

        buildTexture();

        buildPrices();
    }
    /// <summary>
    /// 构建物品的名称
    /// </summary>
    protected void buildName()
    {
        UILabel name = bfg.GetScriptByName<UIMessageSender>("#ItemName_UILabel").GetComponent<UILabel>();
        name.text = itemInfo.Template_itemName;
    }
    /// <summary>
    /// 构建物品的图片
    /// </summary>
    protected void buildTexture()
    {
        UITexture tex = bfg.GetWidgetByName<UITexture>("#IconItem_UITexture");

        // The template id is passed as both load arguments.
        LoadParams load = ResourcesManager.BuildLoadParma(itemInfo.templateId, itemInfo.templateId);
        
        Singleton<ResourcesManager>.Instance.LoadIcons(new[] { load }, (bg, extra, finished) =>
            {
                // The asset is kept even when it holds no texture, so onDestroyTarget still
                // releases it.
                loadedAsset = bg;

                if (bg != null && bg.BaseLoadObject != null)
                {
                    tex.mainTexture = bg.BaseLoadObject as Texture;
                }
                
                tex.MakePixelPerfect();
            }
            );
    }
    /// <summary>
    /// 构建物品的购买数量及价格
    /// </summary>
    protected void buildPrices()
    { 
        //钻石购买
        pricesLabel = bfg.GetWidgetByName<UILabel>("#Price_UILabel");
        //金币图标
        iconGoldSprite = bfg.GetWidgetByName<UISprite>("#IconGlod_UISprite");
        //钻石图标
        iconDiamondSprite = bfg.GetWidgetByName<UISprite>("#IconDiamond_UISprite");

        //NOTE - 初始化不显示购买图标 
        pricesLabel.text = string.Empty;
        iconGoldSprite.gameObject.SetActive(false);
        iconDiamondSprite.gameObject.SetActive(false);

        UITable table = bfg.GetScriptByName<UIMessageSender>("#PicesTable_UITable").GetComponent<UITable>();
        //按钮的模板
        UIButtonSender template = bfg.GetScriptByName<UIButtonSender>("#PicesButtonTemplate_UIButton");

        UILabel buttonText = bfg.GetWidgetByName<UILabel>("#PicesButton_UILabel");

        int count = Mathf.Min(3, itemInfo.ShopItemList.Count);

        // The template button stays hidden; only its name is reused below to fake a click.
        template.gameObject.SetActive(false);

        table.Reposition();

        //初始化默认选中第一个
        UIMessage msg = new UIMessage(template);
        msg.Type = FunctionType.BUTTON_CLICK;//按钮类型
        // Option 0 is selected, so ShopItemList must hold at least one entry or the lookup in
        // onMessage throws.
        msg.Script.Id = 0;//选中项
        // The name must match the case label in onMessage for this message to count as a price
        // selection.
        msg.Script.name = "#PicesButtonTemplate_UIButton(Clone)";

        onMessage(msg);
    }

    /// <summary>
    /// 销毁对象
    /// </summary>
    protected override void onDestroyTarget()
    {
        base.onDestroyTarget();

        // loadedAsset is null if the icon load never called back. Clearing it afterwards means a
        // second call releases nothing.
        if (loadedAsset != null)
            loadedAsset.OnDestory();

        loadedAsset = null;

        // 卸载委托

        ShoppingMallAction.Instance.onReceiveBuyItemFailed -= onReceiveBuyItemFailed;
        // Both handlers are removed here as well, so closing the window before the server replies
        // leaves no subscription on ShoppingMallAction.
        ShoppingMallAction.Instance.onReceiveBuyItemDone -= onReceiveBuyItemDone;
    }
    /// <summary>
    /// 激活对象
    /// </summary>
    /// <param name="active"></param>
    protected override void setActive(bool active)
    {
        base.setActive(active);
    }
    /// <summary>
    /// 关闭对象
    /// </summary>
    public override void Dismiss()
    {
        base.Dismiss();
    }
    #endregion

    //get prefab path
    protected override string PrefabPath
    {
        get
        {
            return "Custom/DisplayWindow/QuickBuyWindow";
        }
    }
    #region message callback
    protected virtual void onMessage(UIMessage msg)
    {
        FunctionType type = msg.Type;
        switch (type)
        { 
            case FunctionType.BUTTON_CLICK:
                {
                    // Buttons are told apart by GameObject name. Cloned option buttons carry the
                    // (Clone) suffix and pass their index in Script.Id.
                    switch (msg.Script.name)
                    { 
                        ///----------购买数量显示选择----------//
                        case "#PicesButtonTemplate_UIButton(Clone)":
                            int id = msg.Script.Id;

                            // -1 marks no option, in which case the label, the icons and selectID
                            // are left unchanged.
                            if(id != -1)
                            {
                                if (pricesLabel != null)
                                {
                                    pricesLabel.text = itemInfo.ShopItemList[id].m_currencyNeeded.ToString();
                                }
                                // Currency type -2 turns on the diamond icon and -1 the gold icon;
                                // any other value shows neither.
                                if (itemInfo.ShopItemList[id].m_currencyType == -2)//钻石购买
                                {
                                    iconDiamondSprite.gameObject.SetActive(true);
                                }
                                if (itemInfo.ShopItemList[id].m_currencyType == -1)//金币购买
                                {
                                    iconGoldSprite.gameObject.SetActive(true);
                                }

                                selectID = id;
                            }
                            break;
                        ///------------购买-------------//
                        case "#BuyButton_UIButton":

                            // 购买失败委托
                            ShoppingMallAction.Instance.onReceiveBuyItemFailed += onReceiveBuyItemFailed;

                            // 购买成功委托
                            ShoppingMallAction.Instance.onReceiveBuyItemDone += onReceiveBuyItemDone;

                            // selectID is at least 0 here, because buildPrices selects option 0
                            // before any click can arrive.
                            m_Item = itemInfo.ShopItemList[selectID];
                            
                            // 发送购买
                            ShoppingMallSend.OnBuyItem(itemInfo.ShopItemList[selectID].m_shopItemId, itemInfo.ShopItemList[selectID].m_templateId, 1, 0, false);


                            break;                        
                    }
                    break;
                }
        }
    }
    #endregion
    #region ChangeInfo
   

    /// <summary>
    /// 当收到购买完成时被调用
    /// </summary>
    protected void onReceiveBuyItemDone()
    {
        Loading.DismissSimple();

        #region 卸载委托
        // Each reply handler removes both subscriptions, so only the first reply after a buy click
        // is handled here.
        ShoppingMallAction.Instance.onReceiveBuyItemFailed -= onReceiveBuyItemFailed;
        ShoppingMallAction.Instance.onReceiveBuyItemDone -= onReceiveBuyItemDone;
        #endregion

        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Garage_BuyColorSuccess"), 2, ToastMark.correct);

        if (m_Item != null)
        {
            MallItemVo itemInfo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(m_Item.m_templateId);//道具表
        }
        
        // The window closes itself after a successful purchase. The failure path closes it the
        // same way, without the success toast.
        onDestroyTarget();
    }

    /// <summary>
    /// 当收到购买失败时被调用
    /// </summary>
    protected void onReceiveBuyItemFailed()
    {
        Loading.DismissSimple();

        #region 卸载委托
        ShoppingMallAction.Instance.onReceiveBuyItemFailed -= onReceiveBuyItemFailed;
        ShoppingMallAction.Instance.onReceiveBuyItemDone -= onReceiveBuyItemDone;
        #endregion

        onDestroyTarget();
    }

    #endregion
}
#endregion
