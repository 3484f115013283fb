/*
 * A modal purchase dialog for a single shop item. The static entry points check the item, decide
 * whether the player gets a free-purchase offer, then load and instantiate the prefab
 * asynchronously and pass it a MsgBoxPuchaseItem. Awake wires the three duration toggles and their
 * buttons. SetPurchaseInfoData fills the labels, then forces toggle 0 on, so onToggleSelect stores
 * the chosen ShopItemInfo and updateShowMoney lays out the prices and binds the buy buttons. A buy
 * click runs onBuyItem's eligibility and balance checks, onBuyItemSend subscribes to the result
 * event and sends the request, and onReceiveBuyItemListDone closes the dialog and runs the success
 * callback. The static bGolobalBuy flag is shared by every instance: it picks the title and the
 * raised layer, decides whether closing destroys the object, and is cleared on success or cancel.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventSpace;
using CarRaceGlobal;


public class MsgBoxPurchase : MonoBehaviour
{
    /// <summary>
    /// One toggle per duration slot under buyDays. The three fixed slots match labelCount and
    /// _objCheckBox, and index i in each of them refers to ShopItemList[i] of the current item.
    /// </summary>
    private UIToggle[] toggleIndex = new UIToggle[3];
    UILabel[] labelCount = new UILabel[3];

    private UILabel labelItemName;

    private TextureTemplateViewCtrl textureIcon;
    private GameObject[] _objCheckBox = new GameObject[3];

    /// <summary>
    /// Price label of the single-currency panel One. updateUI writes the first entry's
    /// m_currencyNeeded here, and updateShowMoney then overwrites it with the computed price of the
    /// selected slot.
    /// </summary>
    UILabel lablePrice;
	UILabel labelTitle;
    public UISprite spriteMoneyType;
    public UILabel lablePrice1;
    public UISprite spriteMoneyType1;

    public UILabel lablePrice2;
    public UISprite spriteMoneyType2;

    public GameObject One;
    public GameObject Two;

    /// <summary>
    /// Paths relative to this object that InitUI and updateShowMoney pass to transform.Find. If a
    /// node is renamed in the prefab, Find returns null and the GetComponent call that follows
    /// throws.
    /// </summary>
    string sTemplate = "RootTween/Content/Template";
    private string sRightPrice = "RootTween/Content/Template/buyDays";
	
    private BaseGenerate bg;

    int nItemTemplateId = -1;

    /// <summary>
    /// _curSelect is the selected slot index, 0 to 2. onToggleSelect sets it, and it is passed to
    /// the ShoppingMall_Utils price calls. _curMallItemVo.free is 1 while the free-purchase offer
    /// is active and 0 otherwise, and onButtonFree and onButtonNoFree change it.
    /// </summary>
    int _curSelect = 0;
    int _nTotolNum = 0;
    MsgBoxPuchaseItem _curMallItemVo;

    /// <summary>
    /// ShopItemInfo of the selected slot. It stays null until the first toggle selection, so
    /// updateShowMoney and onBuyItemSend must run only after SetPurchaseInfoData has forced a
    /// selection.
    /// </summary>
    ShopItemInfo _curShopItem = null;

    /// <summary>
    /// Prefab path that loadPurchasePrefab loads through UIPrefabAssetBundleLoader.
    /// </summary>
    static string strPath = "ResUIPrefabs/ShopScene/MsgBoxPurchase";

    //原来的购买接口不走队列。由于多页面且方便接入，写个新的全局购买接口
    private static bool bGolobalBuy = false;

    /// <summary>
    /// Callbacks supplied by the caller. Each runs at most once per dialog, because onCancelBuy and
    /// onReceiveBuyItemListDone set both to null after use.
    /// </summary>
    public Action onCanBuyCallBack = null;
    public Action onBuySuccessCallBack = null;

    /// <summary>
    /// Plays the opening tween forward, then looks up every child widget. Awake runs inside
    /// Instantiate, so InitUI reads bGolobalBuy as it was when the prefab was created, before
    /// SetPurchaseInfoData supplies any item.
    /// </summary>
    void Awake()
    {
        gameObject.GetComponent<UIPlayTween>().Play(true);
        InitUI();
    }

    /// <summary>
    /// Caches child widgets by path and wires NGUI EventDelegates by method name, so renaming
    /// onToggleSelect or onButtonNoFree breaks the binding without a compile error. Parameters are
    /// filled by position and must match the target method's signature.
    /// </summary>
    void InitUI()
    {
        labelItemName = transform.Find(sTemplate + "/LabelName").GetComponent<UILabel>();
        textureIcon = transform.Find(sTemplate + "/textureIcon").GetComponent<TextureTemplateViewCtrl>();
        string[] strText = { "One", "Two", "Three" };
        for (int i = 0; i < 3; i++)
        {
            string botton = sRightPrice + "/checkBox" + strText[i] + "/spriteNormal";
            toggleIndex[i] = transform.Find(botton).GetComponent<UIToggle>();

            string label = sRightPrice + "/checkBox" + strText[i] + "/labelDay";
            labelCount[i] = transform.Find(label).GetComponent<UILabel>();
        }
        // Each toggle's onChange calls onToggleSelect(i, toggle transform). The button on the same
        // object calls onButtonNoFree(i, Template transform, i). Clear removes any click handler
        // set in the prefab, so only this one fires.
        for (int i = 0; i < 3; i++)
        {
            Transform go = toggleIndex[i].transform;
            EventDelegate evt = new EventDelegate(this, "onToggleSelect");
            evt.parameters[0] = new EventDelegate.Parameter(i);
            evt.parameters[1] = new EventDelegate.Parameter(go);
            toggleIndex[i].onChange.Add(evt);

            UIButton btn1 = toggleIndex[i].transform.GetComponent<UIButton>();

            EventDelegate evt1 = new EventDelegate(this, "onButtonNoFree");
            evt1.parameters[0] = new EventDelegate.Parameter(i);
            evt1.parameters[1] = new EventDelegate.Parameter(transform.Find(sTemplate));
            evt1.parameters[2] = new EventDelegate.Parameter(i);
            btn1.onClick.Clear();
            btn1.onClick.Add(evt1);
        }

        // All three check boxes start hidden. updateUI shows only as many as the item has
        // ShopItemList entries.
        for (int i = 0; i < strText.Length; i++)
        {
            _objCheckBox[i] = transform.Find(sRightPrice + "/checkBox" + strText[i]).gameObject;
            _objCheckBox[i].SetActive(false);
        }

        string sOne = sTemplate + "/One/LabelMoneyCount";
        lablePrice = transform.Find(sOne).GetComponent<UILabel>();
        string sType = sTemplate + "/One/ConMoneyType/SpriteMoneyType";
        spriteMoneyType = transform.Find(sType).GetComponent<UISprite>();

        string sOne1 = sTemplate + "/Two/LabelMoneyCount1";
        lablePrice1 = transform.Find(sOne1).GetComponent<UILabel>();
        string sType1 = sTemplate + "/Two/ConMoneyType1/SpriteMoneyType";
        spriteMoneyType1 = transform.Find(sType1).GetComponent<UISprite>();

        string sOne2 = sTemplate + "/Two/LabelMoneyCount2";
        lablePrice2 = transform.Find(sOne2).GetComponent<UILabel>();
        string sType2 = sTemplate + "/Two/ConMoneyType2/SpriteMoneyType";
        spriteMoneyType2 = transform.Find(sType2).GetComponent<UISprite>();

        One = transform.Find(sTemplate + "/One").gameObject;
        Two = transform.Find(sTemplate + "/Two").gameObject;
		
		// The title's text key depends on the static flag: the global-purchase path gets one key
		// and every other path gets the other.
		labelTitle = transform.Find ("RootTween/Template/LabelTitle").GetComponent <UILabel> ();
		string sTitle = null;
		if (bGolobalBuy)
		    sTitle = Singleton<UIText>.Instance.GetTextValue ("MsgBoxPurchase_RootTween_Template_LabelTitle");
        else
		    sTitle = Singleton<UIText>.Instance.GetTextValue ("MsgBoxPurchase_RootTween_Template_LabelTitle1");

		labelTitle.text = sTitle;

    }
	
    /// <summary>
    /// Lays out the price area for the selected slot and rebinds the submit buttons. Both buttons'
    /// click lists are cleared first, so each call replaces the handlers instead of adding to them.
    /// There are three layouts: the free offer (free is 1 and Catalog_displayTab[1] is 1), two
    /// currencies (m_currencyType2 is not 0), and a single currency. When Catalog_displayTab[1] is
    /// 5, the SvipOne or SvipTwo price panel is also shown.
    /// </summary>
    void updateShowMoney()
    {
        GameObject btn1 = transform.Find("RootTween/Template/ButtonSubmit1").gameObject;
        btn1.GetComponent<UIButton>().onClick.Clear();
        Transform trans = transform.Find(sTemplate);

        GameObject btn2 = transform.Find("RootTween/Template/ButtonSubmit2").gameObject;
        btn2.GetComponent<UIButton>().onClick.Clear();
        ShopItemInfo tempShopItem = _curShopItem;
        // Prices come from curPrice with the slot index and currency slot 1 or 2. They are written
        // to both the One and Two labels before the branches below decide which panel stays
        // visible.
        int tempPrice = ShoppingMall_Utils.curPrice(_curMallItemVo.mallItemVo, _curSelect, 1);
        int tempPrice2 = ShoppingMall_Utils.curPrice(_curMallItemVo.mallItemVo, _curSelect, 2);

        lablePrice.text = tempPrice.ToString();
        string type = ShoppingMall_Utils.GetMoneyType(tempShopItem.m_currencyType);
        spriteMoneyType.spriteName = type;

        lablePrice1.text = tempPrice.ToString();
        spriteMoneyType1.spriteName = type;

        string[] strText = { "One", "Two", "Three" };

        // The free tip is shown only when Catalog_displayTab[1] is 1 and ShopItemConfig has a free
        // entry for the catalog. Its label is the free text followed by the duration or count that
        // GetDayOrCount builds from that entry.
        if (_curMallItemVo.mallItemVo.Catalog_displayTab[1] == 1)
        {
            transform.Find(sRightPrice + "/SvipFreeTipChoose").gameObject.SetActive(true);
            ShopItemInfo tempShopItemFree = ShopItemConfig.GetInstance().GetSvipFreeInfoByCatalogId(_curMallItemVo.mallItemVo.shopCatalogId);
            if (tempShopItemFree != null)
            {
                transform.Find(sRightPrice + "/SvipFreeTipChoose/labelDay").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("免费") + GetDayOrCount(_curMallItemVo.mallItemVo, tempShopItemFree);
            }
            else
            {
                transform.Find(sRightPrice + "/SvipFreeTipChoose").gameObject.SetActive(false);
            }
        }
        else
        {
            transform.Find(sRightPrice + "/SvipFreeTipChoose").gameObject.SetActive(false);
        }

        // The selection sprite style follows the free flag. The free tip button is rebound to
        // onButtonFree with the current slot, so a click flips the free flag and redraws the
        // dialog.
        if (_curMallItemVo.mallItemVo.Catalog_displayTab[1] == 1)
        {
            if (_curMallItemVo.free == 1)
            {
                for (int i = 0; i < strText.Length; i++)
                {
                    string sRight = sRightPrice + "/checkBox" + strText[i] + "/spriteSelect";
                    transform.Find(sRight).GetComponent<UISprite>().spriteName = "ShopScene_xiaohuianniu_Button_Normal";
                    transform.Find(sRight).GetComponent<UISprite>().MakePixelPerfect();
                }

                Transform freeTipSprite = transform.Find(sRightPrice + "/SvipFreeTipChoose/Sprite");
                if (freeTipSprite)
                {
                    freeTipSprite.gameObject.SetActive(true);
                }

                if (transform.Find(sRightPrice + "/SvipFreeTipChoose") != null)
                {
                    EventDelegate evt = new EventDelegate(this, "onButtonFree");
                    evt.parameters[0] = new EventDelegate.Parameter(_curSelect);
                    transform.Find(sRightPrice + "/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Clear();
                    transform.Find(sRightPrice + "/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Add(evt);
                }
            }
            else
            {
                for (int i = 0; i < strText.Length; i++)
                {
                    string sRight = sRightPrice + "/checkBox" + strText[i] + "/spriteSelect";
                    transform.Find(sRight).GetComponent<UISprite>().spriteName = "ShopScene_lvseanniu_Button_Normal";
                    transform.Find(sRight).GetComponent<UISprite>().MakePixelPerfect();
                }
                Transform freeTipSprite = transform.Find(sRightPrice + "/SvipFreeTipChoose/Sprite");
                if (freeTipSprite)
                {
                    freeTipSprite.gameObject.SetActive(false);
                }

                if (transform.Find(sRightPrice + "/SvipFreeTipChoose") != null)
                {
                    EventDelegate evt = new EventDelegate(this, "onButtonFree");
                    evt.parameters[0] = new EventDelegate.Parameter(_curSelect);
                    transform.Find(sRightPrice + "/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Clear();
                    transform.Find(sRightPrice + "/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Add(evt);
                }
            }
        }


        // Free layout: the price is forced to 0, the second button is hidden and the first is
        // centred at x 0, the Svip widgets are hidden and the panels go back to y 13. The bound
        // onBuyItem gets MoneyNeed 0, so none of its balance checks run, and setButtonName(0)
        // labels the button.
        if (_curMallItemVo.free == 1 && _curMallItemVo.mallItemVo.Catalog_displayTab[1] == 1)//显示免费
        {
            transform.Find(sTemplate + "/One").gameObject.SetActive(true);
            transform.Find(sTemplate + "/Two").gameObject.SetActive(false);

            btn2.SetActive(false);
            btn1.transform.localPosition = new Vector3(0, btn1.transform.localPosition.y);

            UILabel lablePrice = transform.Find(sTemplate + "/One/LabelMoneyCount").GetComponent<UILabel>();
            int nPrice = 0;

            lablePrice.text = nPrice.ToString();
            UISprite spritetype = transform.Find(sTemplate + "/One/ConMoneyType/SpriteMoneyType").GetComponent<UISprite>();
            string type1 = ShoppingMall_Utils.GetMoneyType(_curShopItem.m_currencyType);
            spritetype.spriteName = type1;

            transform.Find(sTemplate + "/SvipOne").gameObject.SetActive(false);
            transform.Find(sTemplate + "/SvipTwo").gameObject.SetActive(false);

            //恢复原来高度
            CommonExtension.SetLocalPositionY(transform.Find(sTemplate + "/One"), 13);
            CommonExtension.SetLocalPositionY(transform.Find(sTemplate + "/Two"), 13);

            Transform svipBgTrans = transform.Find(sTemplate + "/SvipSpriteBg");
            if (svipBgTrans)
            {
                svipBgTrans.gameObject.SetActive(false);
            }
            Transform svipLabelTrans = transform.Find(sTemplate + "/SvipLabel");
            if (svipLabelTrans)
            {
                svipLabelTrans.gameObject.SetActive(false);
            }
            Transform noSvipLabelTrans = transform.Find(sTemplate + "/LabelNoSvip");
            if (noSvipLabelTrans)
            {
                noSvipLabelTrans.gameObject.SetActive(false);
            }
            Transform hasSvipLabelTrans = transform.Find(sTemplate + "/LabelHasSvip");
            if (hasSvipLabelTrans)
            {
                hasSvipLabelTrans.gameObject.SetActive(false);
            }

            EventDelegate evt = new EventDelegate(this, "onBuyItem");
            evt.parameters[0] = new EventDelegate.Parameter(_curShopItem.m_currencyType);
            evt.parameters[1] = new EventDelegate.Parameter(0);
            btn1.GetComponent<UIButton>().onClick.Clear();
            btn1.GetComponent<UIButton>().onClick.Add(evt);

            btn1.transform.Find("Label").GetComponent<UILabel>().text = setButtonName(0);
        }
        else
            if (tempShopItem.m_currencyType2 != 0)
            {
                One.SetActive(false);
                Two.SetActive(true);

                lablePrice2.text = tempPrice2.ToString();
                string type2 = ShoppingMall_Utils.GetMoneyType(tempShopItem.m_currencyType2);
                spriteMoneyType2.spriteName = type2;

                // When Catalog_displayTab[1] is 5, the panels move up to y 25.5 and SvipTwo shows
                // SvipCurPrice for both currency slots of the selected entry beside the normal
                // prices. Any other value hides the Svip widgets and restores y 13.
                if (_curMallItemVo.mallItemVo.Catalog_displayTab[1] == 5)
                {
                    //设置位置
                    CommonExtension.SetLocalPositionY(trans.Find("One"), 25.5f);
                    CommonExtension.SetLocalPositionY(trans.Find("Two"), 25.5f);

                    trans.Find("SvipOne").gameObject.SetActive(false);
                    trans.Find("SvipTwo").gameObject.SetActive(true);


                    Transform svipBgTrans = trans.Find("SvipSpriteBg");
                    if (svipBgTrans)
                    {
                        svipBgTrans.gameObject.SetActive(true);
                    }
                    Transform svipLabelTrans = trans.Find("SvipLabel");
                    if (svipLabelTrans)
                    {
                        svipLabelTrans.gameObject.SetActive(true);
                    }
                    Transform noSvipLabelTrans = trans.Find("LabelNoSvip");
                    if (noSvipLabelTrans)
                    {
                        noSvipLabelTrans.gameObject.SetActive(true);
                    }
                    Transform hasSvipLabelTrans = trans.Find("LabelHasSvip");
                    if (hasSvipLabelTrans)
                    {
                        hasSvipLabelTrans.gameObject.SetActive(true);
                    }

                    UILabel lablePrice1 = transform.Find(sTemplate + "/SvipTwo/LabelMoneyCount1").GetComponent<UILabel>();

                    int nPrice = ShoppingMall_Utils.SvipCurPrice(_curMallItemVo.mallItemVo, _curSelect, 1);

                    lablePrice1.text = nPrice.ToString();
                    UISprite spritetype1 = transform.Find(sTemplate + "/SvipTwo/ConMoneyType1/SpriteMoneyType").GetComponent<UISprite>();
                    string type1 = ShoppingMall_Utils.GetMoneyType(_curMallItemVo.mallItemVo.ShopItemList[_curSelect].m_currencyType);
                    spritetype1.spriteName = type1;


                    UILabel lablePrice2 = transform.Find(sTemplate + "/SvipTwo/LabelMoneyCount2").GetComponent<UILabel>();

                    int nPrice2 = ShoppingMall_Utils.SvipCurPrice(_curMallItemVo.mallItemVo, _curSelect, 2);

                    lablePrice2.text = nPrice2.ToString();
                    UISprite spritetype2 = transform.Find(sTemplate + "/SvipTwo/ConMoneyType2/SpriteMoneyType").GetComponent<UISprite>();
                    type2 = ShoppingMall_Utils.GetMoneyType(_curMallItemVo.mallItemVo.ShopItemList[_curSelect].m_currencyType2);
                    spritetype2.spriteName = type2;
                }
                else
                {
                    //恢复原来高度
                    CommonExtension.SetLocalPositionY(trans.Find("One"), 13);
                    CommonExtension.SetLocalPositionY(trans.Find("Two"), 13);

                    transform.Find(sTemplate + "/SvipOne").gameObject.SetActive(false);
                    transform.Find(sTemplate + "/SvipTwo").gameObject.SetActive(false);

                    Transform svipBgTrans = trans.Find("SvipSpriteBg");
                    if (svipBgTrans)
                    {
                        svipBgTrans.gameObject.SetActive(false);
                    }
                    Transform svipLabelTrans = trans.Find("SvipLabel");
                    if (svipLabelTrans)
                    {
                        svipLabelTrans.gameObject.SetActive(false);
                    }
                    Transform noSvipLabelTrans = trans.Find("LabelNoSvip");
                    if (noSvipLabelTrans)
                    {
                        noSvipLabelTrans.gameObject.SetActive(false);
                    }
                    Transform hasSvipLabelTrans = trans.Find("LabelHasSvip");
                    if (hasSvipLabelTrans)
                    {
                        hasSvipLabelTrans.gameObject.SetActive(false);
                    }
                }


                btn1.transform.Find("Label").GetComponent<UILabel>().text = setButtonName(tempShopItem.m_currencyType);
                btn2.transform.Find("Label").GetComponent<UILabel>().text = setButtonName(tempShopItem.m_currencyType2);

                // Each button passes its currency type and the amount that onBuyItem checks
                // against the balance. The Svip price is used only when Catalog_displayTab[1] is 5
                // and the player isSvip; otherwise the normal curPrice amount is passed.
                EventDelegate evt = new EventDelegate(this, "onBuyItem");
                evt.parameters[0] = new EventDelegate.Parameter(tempShopItem.m_currencyType);
                if (_curMallItemVo.mallItemVo.Catalog_displayTab[1] == 5 && Singleton<GlobalData>.Instance.PlayerInfo.isSvip())
                {
                    evt.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.SvipCurPrice(_curMallItemVo.mallItemVo, _curSelect, 1));
                }
                else
                {
                    evt.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.curPrice(_curMallItemVo.mallItemVo, _curSelect, 1));
                }
                btn1.GetComponent<UIButton>().onClick.Add(evt);

                EventDelegate evt1 = new EventDelegate(this, "onBuyItem");
                evt1.parameters[0] = new EventDelegate.Parameter(tempShopItem.m_currencyType2);
                if (_curMallItemVo.mallItemVo.Catalog_displayTab[1] == 5 && Singleton<GlobalData>.Instance.PlayerInfo.isSvip())
                {
                    evt1.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.SvipCurPrice(_curMallItemVo.mallItemVo, _curSelect, 2));
                }
                else
                {
                    evt1.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.curPrice(_curMallItemVo.mallItemVo, _curSelect, 2));
                }
                btn2.GetComponent<UIButton>().onClick.Add(evt1);
            }
            else
            {
                // Single-currency layout. Svip panels switch as in the two-currency case but use
                // SvipOne. Only the first button is shown, centred at x 0, and it is bound with
                // the same price rule.
                One.SetActive(true);
                Two.SetActive(false);


                if (_curMallItemVo.mallItemVo.Catalog_displayTab[1] == 5)
                {
                    transform.Find(sTemplate + "/SvipOne").gameObject.SetActive(true);
                    transform.Find(sTemplate + "/SvipTwo").gameObject.SetActive(false);

                    //设置位置
                    CommonExtension.SetLocalPositionY(trans.Find("One"), 25.5f);
                    CommonExtension.SetLocalPositionY(trans.Find("Two"), 25.5f);

                    Transform svipBgTrans = trans.Find("SvipSpriteBg");
                    if (svipBgTrans)
                    {
                        svipBgTrans.gameObject.SetActive(true);
                    }
                    Transform svipLabelTrans = trans.Find("SvipLabel");
                    if (svipLabelTrans)
                    {
                        svipLabelTrans.gameObject.SetActive(true);
                    }
                    Transform noSvipLabelTrans = trans.Find("LabelNoSvip");
                    if (noSvipLabelTrans)
                    {
                        noSvipLabelTrans.gameObject.SetActive(true);
                    }
                    Transform hasSvipLabelTrans = trans.Find("LabelHasSvip");
                    if (hasSvipLabelTrans)
                    {
                        hasSvipLabelTrans.gameObject.SetActive(true);
                    }

                    UILabel lablePrice = transform.Find(sTemplate + "/SvipOne/LabelMoneyCount").GetComponent<UILabel>();

                    int nPrice = ShoppingMall_Utils.SvipCurPrice(_curMallItemVo.mallItemVo, _curSelect, 1);

                    lablePrice.text = nPrice.ToString();
                    UISprite spritetype = transform.Find(sTemplate + "/SvipOne/ConMoneyType/SpriteMoneyType").GetComponent<UISprite>();
                    string type1 = ShoppingMall_Utils.GetMoneyType(_curMallItemVo.mallItemVo.ShopItemList[_curSelect].m_currencyType);
                    spritetype.spriteName = type1;

                }
                else
                {
                    transform.Find(sTemplate + "/SvipOne").gameObject.SetActive(false);
                    transform.Find(sTemplate + "/SvipTwo").gameObject.SetActive(false);

                    //恢复原来高度
                    CommonExtension.SetLocalPositionY(trans.Find("One"), 13);
                    CommonExtension.SetLocalPositionY(trans.Find("Two"), 13);

                    Transform svipBgTrans = trans.Find("SvipSpriteBg");
                    if (svipBgTrans)
                    {
                        svipBgTrans.gameObject.SetActive(false);
                    }
                    Transform svipLabelTrans = trans.Find("SvipLabel");
                    if (svipLabelTrans)
                    {
                        svipLabelTrans.gameObject.SetActive(false);
                    }
                    Transform noSvipLabelTrans = trans.Find("LabelNoSvip");
                    if (noSvipLabelTrans)
                    {
                        noSvipLabelTrans.gameObject.SetActive(false);
                    }
                    Transform hasSvipLabelTrans = trans.Find("LabelHasSvip");
                    if (hasSvipLabelTrans)
                    {
                        hasSvipLabelTrans.gameObject.SetActive(false);
                    }
                }

                btn2.SetActive(false);
                btn1.transform.localPosition = new Vector3(0, btn1.transform.localPosition.y);

                EventDelegate evt = new EventDelegate(this, "onBuyItem");
                evt.parameters[0] = new EventDelegate.Parameter(tempShopItem.m_currencyType);
                if (_curMallItemVo.mallItemVo.Catalog_displayTab[1] == 5 && Singleton<GlobalData>.Instance.PlayerInfo.isSvip())
                {
                    evt.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.SvipCurPrice(_curMallItemVo.mallItemVo, _curSelect, 1));
                }
                else
                {
                    evt.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.curPrice(_curMallItemVo.mallItemVo, _curSelect, 1));
                }

                btn1.GetComponent<UIButton>().onClick.Add(evt);

                btn1.transform.Find("Label").GetComponent<UILabel>().text = setButtonName(tempShopItem.m_currencyType);

            }
    }

    /// <summary>
    /// Maps a currency type to the submit button text. -1, -2, -12 and 0 each have their own text
    /// key, and any other type yields null. onBuyItem checks -1 against MoneyType.GOLD, -2 against
    /// DIAMOND and -12 against CASHCOUPON.
    /// </summary>
    string setButtonName(int type)
    {
        string str = null;
        switch (type)
        {
            case -1:
                {
                    str = Singleton<UIText>.Instance.GetTextValue("金币购买");
                }
                break;

            case -2:
                {
                    str = Singleton<UIText>.Instance.GetTextValue("钻石购买");
                }
                break;

            case -12:
                {
                    str = Singleton<UIText>.Instance.GetTextValue("点券购买");
                }
                break;
            case 0:
                {
                    str = Singleton<UIText>.Instance.GetTextValue("免费购买");
                }
                break;
        }
        return str;
    }


    /// <summary>
    /// NGUI raises onChange on both the toggle turned off and the one turned on. The value check
    /// keeps only the newly selected slot, which becomes _curSelect and supplies _curShopItem
    /// before the price area is redrawn.
    /// </summary>
    public void onToggleSelect(int nIndex, Transform trans)
    {
        if (toggleIndex[nIndex].value)
        {
            _curSelect = nIndex;
            _curShopItem = _curMallItemVo.mallItemVo.ShopItemList[nIndex];
            updateShowMoney();
        }
    }

    /// <summary>
    /// Runs three eligibility gates, each of which shows a MsgBox and returns on failure, then the
    /// balance checks, then sends. Types is the currency bound to the clicked button and MoneyNeed
    /// is the price it bound. Types 0 runs all three balance checks, and MoneyNeed 0 skips them.
    /// </summary>
    public void onBuyItem(int Types = 0, int MoneyNeed = 0)
    {
        List<MallItemVo> UnHaveVipItemList = new List<MallItemVo>();
        // First gate refuses a player with SvipGrade 0 in two cases: Catalog_displayTab[1] is
        // anything other than 0, 5 or 1, or it is 1 while the free offer is active. The dialog's
        // OK button pushes the Recharge scene.
        if (Singleton<GlobalData>.Instance.PlayerInfo.SvipGrade == 0
            && _curMallItemVo.mallItemVo.Catalog_displayTab[1] != 0
            && _curMallItemVo.mallItemVo.Catalog_displayTab[1] != 5
            && _curMallItemVo.mallItemVo.Catalog_displayTab[1] != 1)
        {
            UnHaveVipItemList.Add(_curMallItemVo.mallItemVo);
        }

        if (Singleton<GlobalData>.Instance.PlayerInfo.SvipGrade == 0
            && _curMallItemVo.mallItemVo.Catalog_displayTab[1] == 1
            && _curMallItemVo.free == 1)
        {
            UnHaveVipItemList.Add(_curMallItemVo.mallItemVo);
        }

        if (UnHaveVipItemList.Count > 0)
        {
            {
                string strItemList = string.Empty;
                if (UnHaveVipItemList.Count == 1)
                {
                    strItemList = UnHaveVipItemList[0].Template_itemName;
                }
                else
                {
                    strItemList = UnHaveVipItemList[0].Template_itemName;
                    for (int i = 1; i < UnHaveVipItemList.Count; i++)
                    {
                        strItemList = strItemList + "、" + UnHaveVipItemList[i].Template_itemName;
                    }
                }
                string sContent = string.Format(Singleton<UIText>.Instance.GetTextValue("您购物车中的[FBAB23]{0}[-]为王爵专属物品，您不是王爵成员，暂时无法购买"), strItemList);
                MsgBox.Show(sContent, Singleton<UIText>.Instance.GetTextValue("开通王爵"), (callback) =>
                {
                    if (callback == MsgBoxEvent.OK)
                    {
                        Singleton<SceneManager>.Instance.AutoPush(SceneId.Recharge, 6, false);
                    }
                }
                );
                return;
            }
        }

        UnHaveVipItemList = new List<MallItemVo>();
        // Second gate applies only with the free offer active. It refuses when Sviplevel is below
        // Catalog_displayTab[0] or GetSvipFreeLimit reports no remaining uses. For example,
        // Catalog_displayTab[0] = 3 with Sviplevel 2 blocks the purchase even when uses remain.
        if (_curMallItemVo.free == 1 && _curMallItemVo.mallItemVo.Catalog_displayTab[1] == 1
           )
        {
            if (
              Singleton<GlobalData>.Instance.PlayerInfo.Sviplevel < _curMallItemVo.mallItemVo.Catalog_displayTab[0]
              ||
              MsgBoxPurchase.GetSvipFreeLimit(_curMallItemVo.mallItemVo.templateId) <= 0
              )
            {
                UnHaveVipItemList.Add(_curMallItemVo.mallItemVo);
            }
        }
        if (UnHaveVipItemList.Count > 0)
        {
            string strItemList = string.Empty;
            if (UnHaveVipItemList.Count == 1)
            {
                strItemList = UnHaveVipItemList[0].Template_itemName;
            }
            else
            {
                strItemList = UnHaveVipItemList[0].Template_itemName;
                for (int i = 1; i < UnHaveVipItemList.Count; i++)
                {
                    strItemList = strItemList + "、" + UnHaveVipItemList[i].Template_itemName;
                }
            }
            string sContent = string.Format(Singleton<UIText>.Instance.GetTextValue("您购物车中的[FBAB23]{0}[-]暂无可用免费购买次数，暂时无法购买"), strItemList);
            MsgBox.Show(sContent, MsgBoxType.OK_ONLY);
            return;
        }

        UnHaveVipItemList = new List<MallItemVo>();
        // Third gate: a Sviplevel below Catalog_displayTab[0] blocks the purchase when
        // Catalog_displayTab[1] is not 1, 5 or 0.
        if (Singleton<GlobalData>.Instance.PlayerInfo.Sviplevel < _curMallItemVo.mallItemVo.Catalog_displayTab[0]
            && _curMallItemVo.mallItemVo.Catalog_displayTab[1] != 1
           && _curMallItemVo.mallItemVo.Catalog_displayTab[1] != 5
           && _curMallItemVo.mallItemVo.Catalog_displayTab[1] != 0
           )
        {
            UnHaveVipItemList.Add(_curMallItemVo.mallItemVo);
        }
        if (UnHaveVipItemList.Count > 0)
        {
            string strItemList = string.Empty;
            if (UnHaveVipItemList.Count == 1)
            {
                strItemList = UnHaveVipItemList[0].Template_itemName;
            }
            else
            {
                strItemList = UnHaveVipItemList[0].Template_itemName;
                for (int i = 1; i < UnHaveVipItemList.Count; i++)
                {
                    strItemList = strItemList + "、" + UnHaveVipItemList[i].Template_itemName;
                }
            }
            string sContent = string.Format(Singleton<UIText>.Instance.GetTextValue("您尚未达到可够买王爵等级，暂时无法购买[FBAB23]{0}[-]"), strItemList);
            MsgBox.Show(sContent, MsgBoxType.OK_ONLY);
            return;
        }

        // Only the diamond check gives HasEnoughMoney a callback, and that callback sends with
        // Types 0. When any applicable check fails, this method returns without sending.
        if (Types == 0 || Types == -2)
        {
            Action callBack = () =>
            {
                onBuyItemSend(0);
            };
            if (MoneyNeed > 0 && !UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, MoneyNeed, true, callBack))
            {
                return;
            }
        }

        if (Types == 0 || Types == -12)
        {
            if (MoneyNeed > 0 && !UtilsEx.HasEnoughMoney(MoneyType.CASHCOUPON, MoneyNeed))
            {
                return;
            }
        }

        if (Types == 0 || Types == -1)
        {
            if (MoneyNeed > 0 && !UtilsEx.HasEnoughMoney(MoneyType.GOLD, MoneyNeed))
            {
                return;
            }
        }

        // Reached only when every applicable balance check passed or MoneyNeed was 0.
        onBuyItemSend(Types);
    }

    /// <summary>
    /// Builds one-element parallel lists for ShoppingMallSend.OnBuyItems: shop item id, template
    /// id, count 1 and the free flag. The result handler is subscribed before the request goes out,
    /// and the Loading overlay stays up until that handler dismisses it.
    /// </summary>
    public void onBuyItemSend(int Types = 0)
    {
        //注册购买结果事件
        ShoppingMallAction.Instance.onReceiveBuyItemListDone += onReceiveBuyItemListDone;

        List<int> countList = new List<int>();
        countList.Add(1);
        List<int> ShopItemIDList = new List<int>();
        // With the free offer active, the id comes from the catalog's free entry in ShopItemConfig
        // instead of from the selected slot.
        if (_curMallItemVo.free == 0)
        {
            ShopItemIDList.Add(_curShopItem.m_shopItemId);
        }
        else
        {
            ShopItemIDList.Add(ShopItemConfig.GetInstance().GetSvipFreeInfoByCatalogId(_curShopItem.m_shopCatalogId).m_shopItemId);
        }
        List<int> TempIdList = new List<int>();
        TempIdList.Add(_curShopItem.m_templateId);

        List<int> FreeList = new List<int>();
        FreeList.Add(_curMallItemVo.free);

        MallItemVo CurMallItemVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(_curShopItem.m_templateId);
        int Template_mainItemType = CurMallItemVo.Template_mainItemType;
        ShoppingMallSend.OnBuyItems(ShopItemIDList, TempIdList, countList, FreeList, false, true, Types);
        Loading.ShowSimple();
    }


    /// <summary>
    /// Handles the purchase result. It unsubscribes first so a later purchase does not invoke this
    /// handler again. It then hides the dialog; on the global path it also destroys it and clears
    /// the flag. Finally it shows the tip, runs the success callback and broadcasts
    /// GlobalBuySuccess.
    /// </summary>
    public void onReceiveBuyItemListDone(List<ItemBuyResult> listItem)
    {
        //注销购买结果事件
        ShoppingMallAction.Instance.onReceiveBuyItemListDone -= onReceiveBuyItemListDone;

        Loading.DismissSimple();
        //全局购买的回调指定需要在回调之前调用才不会停在当前scene
        GlobalConfig.isSomethingChanged = false;
        if (bGolobalBuy)
        {
            SceneManager.OnChange -= RemoveShowed;
            SetVisable(false);
            Destroy(this.transform.gameObject);
            bGolobalBuy = false;
        }
        else
        {
            SetVisable(false);
        }

        ShoppingMall_Utils.ShowBuyItemTip(listItem);
        List<ObtainItemData> obtainItemDatalist = new List<ObtainItemData>();
        for (int n = 0; n < listItem.Count; n++)
        {
            ObtainItemData temp = new ObtainItemData();
            temp.nTemplateId = listItem[n].templateId;
            temp.nCount = listItem[n].nCount;
            temp.nDays = listItem[n].nValidTime;
            obtainItemDatalist.Add(temp);
        }

        // The success callback runs after the dialog is hidden or scheduled for destruction and
        // before both callbacks are cleared.
        if (onBuySuccessCallBack != null)
        {
            onBuySuccessCallBack();
        }

        onCanBuyCallBack = null;
        onBuySuccessCallBack = null;

        //发送购买成功之后的广播。用于刷新商城物品是否拥有
        Singleton<EventDispatcher>.Instance.SendEvent(EventConstant.GlobalBuySuccess);
    }

    /// <summary>
    /// Only toggles the GameObject; on the non-global path the dialog is hidden but stays alive.
    /// </summary>
    public void SetVisable(bool bVisible)
    {
        transform.gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// A null argument leaves any previously set callback in place instead of clearing it.
    /// </summary>
    public void SetCancelCallBcak(Action callBack)
    {
        if (callBack != null)
        {
            onCanBuyCallBack = callBack;
        }
    }
    public void SetBuySuccessCallBcak(Action callBack)
    {
        if (callBack != null)
        {
            onBuySuccessCallBack = callBack;
        }
    }

    /// <summary>
    /// Closes the dialog; RemoveShowed calls it on every scene change. On the global path it
    /// deactivates the object and schedules Destroy, which Unity carries out at frame end, so the
    /// code below still runs. It also calls onDestroy for cleanup and clears the static flag.
    /// Otherwise it only hides the object. The cancel callback runs, then both callbacks are
    /// cleared.
    /// </summary>
    public void onCancelBuy()
    {
        if (bGolobalBuy)//全局购买
        {
            if (transform != null)
            {
                transform.gameObject.SetActive(false);
                Destroy(this.transform.gameObject);
                onDestroy();
            }
            bGolobalBuy = false;
        }
        else
        {
            transform.gameObject.SetActive(false);
        }

        if (onCanBuyCallBack != null)
        {
            onCanBuyCallBack();
        }
        onCanBuyCallBack = null;
        onBuySuccessCallBack = null;
    }

    /// <summary>
    /// Manual cleanup called from onCancelBuy, separate from Unity's OnDestroy below. It
    /// unsubscribes from scene changes and drops cached widget references.
    /// </summary>
    public void onDestroy()
    {
        SceneManager.OnChange -= RemoveShowed;
        labelItemName = null;
        textureIcon = null;
        for (int i = 0; i < 3; i++)
        {
            toggleIndex[i] = null;
        }
        lablePrice = null;
    }

    /// <summary>
    /// Fills the name, icon and duration labels. Only as many check boxes are shown as ShopItemList
    /// has entries; the label and check box arrays have three slots, so the list must hold at most
    /// three. The first entry's price is shown until a toggle selection redraws it.
    /// </summary>
    void updateUI(MallItemVo curMallItemVo)
    {
        string strItemName = curMallItemVo.Template_itemName;

        labelItemName.text = strItemName;
        textureIcon.SetTextureById(curMallItemVo.templateId, true);

        for (int i = 0; i < 3; i++)
        {
            _objCheckBox[i].SetActive(false);
        }

        int nNum = _curMallItemVo.mallItemVo.ShopItemList.Count;

        int mainItemType = _curMallItemVo.mallItemVo.Template_mainItemType;
        // Main item types 4, 6, 3 and 9 label each slot with m_count through the count text key.
        // Every other type labels by m_validDate.
        if (mainItemType == 4 || mainItemType == 6 || mainItemType == 3 || mainItemType == 9)//时间商品
        {
            for (int i = 0; i < nNum; i++)
            {
                labelCount[i].text = string.Format(Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_count"), curMallItemVo.ShopItemList[i].m_count);
                _objCheckBox[i].SetActive(true);
            }
            UILabel lablebuy = transform.Find(sTemplate + "/labelBuyDay").GetComponent<UILabel>();
            lablebuy.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_buyCount");
        }
        else
        {
            for (int i = 0; i < nNum; i++)
            {
                // m_validDate is treated as hours. Values under 24 show hours; otherwise whole
                // days by integer division, so 72 gives 3 days and 30 gives 1 day. A value of 0 is
                // replaced by the Forever text, or by blank when IsOpenShopMallTimeLimit is off.
                int day = curMallItemVo.ShopItemList[i].m_validDate;
                if (day < 24)
                {
                    labelCount[i].text = day.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
                }
                else
                {
                    day = day / 24;

                    labelCount[i].text = day.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
                }
                if (day == 0)
                {
                    if (GlobalConfig.IsOpenShopMallTimeLimit)
                    {
                        labelCount[i].text = Singleton<UIText>.Instance.GetTextValue("Forever");
                    }
                    else
                    {
                        labelCount[i].text = "";
                    }
                }

                _objCheckBox[i].SetActive(true);
            }
            UILabel lablebuy = transform.Find(sTemplate + "/labelBuyDay").GetComponent<UILabel>();
            lablebuy.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_buyDays");
        }

        // With no entries, the price label keeps its previous text.
        if (nNum > 0)
        {
            int TempPrice = curMallItemVo.ShopItemList[0].m_currencyNeeded;
            lablePrice.text = TempPrice.ToString();
            string type = ShoppingMall_Utils.GetMoneyType(curMallItemVo.ShopItemList[0].m_currencyType);
            spriteMoneyType.spriteName = type;
        }

    }

    /// <summary>
    /// Resolves an icon path and, in ResourcesManager's callback, assigns the loaded object as the
    /// texture. Nothing is assigned when the load returns no object.
    /// </summary>
    private void SetTextureById(UITexture texture, string pic)
    {
        string path = Utils.GetIconPath(pic);
        Singleton<ResourcesManager>.Instance.CreatBase(path, (bg, o) =>
        {
            if (bg != null && bg.BaseLoadObject != null)
            {
                texture.mainTexture = bg.BaseLoadObject as Texture;
            }
        });
    }

    /// <summary>
    /// Null input is ignored. Turning toggle 0 off and then on makes its onChange fire even if it
    /// was already on. onToggleSelect then selects slot 0 and updateShowMoney binds the buttons.
    /// </summary>
    public void SetPurchaseInfoData(MsgBoxPuchaseItem curMallItemVo)
    {
        if (curMallItemVo == null) return;
        _curMallItemVo = curMallItemVo;
        nItemTemplateId = curMallItemVo.mallItemVo.templateId;
        updateUI(curMallItemVo.mallItemVo);

        toggleIndex[0].Set(false);
        toggleIndex[0].Set(true);
    }


    /// <summary>
    /// Non-global entry point. It checks only for null and the required sex, then sets the free
    /// flag the same way as the global path. It leaves bGolobalBuy as it is and passes no
    /// callbacks.
    /// </summary>
    public static void createPurchasePropWindow(MallItemVo curMallItemVo, Transform parent = null)
    {
        if (curMallItemVo == null)
        {
            D.LogError("createPurchaseCarAndDressWindow:curMallItemVo is nul;");
            return;
        }
      
        if (curMallItemVo.Template_needSex != 0 && curMallItemVo.Template_needSex != Singleton<GlobalData>.Instance.PlayerInfo.Sex)
        {
            D.LogError("全局购买传入物品参数 与玩家性别不符");
            return;
        }
        // The free offer (free 1) applies only when Catalog_displayTab[1] is 1, Sviplevel reaches
        // Catalog_displayTab[0] and uses remain. For example, Sviplevel 4 with
        // Catalog_displayTab[0] 3 and GetSvipFreeLimit 2 gives free 1, while Sviplevel 2 leaves
        // nLimit 0 and free 0.
        if (curMallItemVo.Catalog_displayTab[1] == 1)
        {
            int nLimit = 0;
            if (Singleton<GlobalData>.Instance.PlayerInfo.Sviplevel >= curMallItemVo.Catalog_displayTab[0])
            {
                nLimit = MsgBoxPurchase.GetSvipFreeLimit(curMallItemVo.templateId);
            }

            if (nLimit > 0)
            {
                loadPurchasePrefab(new MsgBoxPuchaseItem(curMallItemVo, 1), parent);
            }
            else
            {
                loadPurchasePrefab(new MsgBoxPuchaseItem(curMallItemVo, 0), parent);
            }
        }
        else
        {
            loadPurchasePrefab(new MsgBoxPuchaseItem(curMallItemVo, 0), parent);
        }
    }


    //原来的购买接口不走队列。由于多页面且方便接入，写个新的全局购买接口
    public static void CreateGlobalPurchasePropWindow(int iTemplateId, Transform parent = null, Action cancelCallBack = null, Action okCallBack = null)
    {
        // Before any state changes, rejects negative ids, unknown templates, items that are
        // hidden, absent or outside their sale window, items for the other sex, and VIP-limited
        // items whose level or buy-count limit the player fails.
        if (iTemplateId < 0)
        {
            D.LogError("CreateGlobalPurchasePropWindow param iTemplateId is wrong!");
            return;
        }

        MallItemVo curMallItemVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(iTemplateId);
        if (curMallItemVo == null)
        {
            D.LogError("CreateGlobalPurChasePropWindow iTeplateId is wrong!");
            return;
        }
        if (curMallItemVo.Catalog_isHide ||
            !curMallItemVo.Catalog_isExist ||
            !ShoppingMall_Utils.checkCanSell(curMallItemVo.Catalog_beginTime, curMallItemVo.Catalog_endTime))
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("商品没有上架"), 2, ToastMark.correct);
            return;
        }

        if (curMallItemVo.Template_needSex != 0 && curMallItemVo.Template_needSex != Singleton<GlobalData>.Instance.PlayerInfo.Sex)
        {
            D.LogError("全局购买传入物品参数 与玩家性别不符");
            return;
        }

        if (curMallItemVo.Catalog_shopItemStatus == (int)SHOP_ITEM_STATUS.LIMITBYVIP)
        {
            if (curMallItemVo.Catalog_VIPLevelNeeded > Singleton<GlobalData>.Instance.PlayerInfo.VipLevel)
            {
                Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("SHOP_VIP_NOT_ENOUGH"), curMallItemVo.Catalog_VIPLevelNeeded, Singleton<GlobalData>.Instance.PlayerInfo.VipLevel), 2, ToastMark.correct);
                return;
            }
            if (Singleton<GlobalData>.Instance.PlayerInfo.CheckVipLimitBuyTimesFull(curMallItemVo.templateId))
            {
                string sContent = Singleton<UIText>.Instance.GetTextValue("该物品可购买数量达到上限");
                Toast.MakeText(sContent, 2, ToastMark.correct);
                return;
            }
        }


        // The flag is raised only after every check has passed, and before the asynchronous load
        // whose callback reads it.
        bGolobalBuy = true;

        if (curMallItemVo.Catalog_displayTab[1] == 1)
        {
            int nLimit = 0;
            if (Singleton<GlobalData>.Instance.PlayerInfo.Sviplevel >= curMallItemVo.Catalog_displayTab[0])
            {
                nLimit = MsgBoxPurchase.GetSvipFreeLimit(curMallItemVo.templateId);
            }


            if (nLimit > 0)
            {
                loadPurchasePrefab(new MsgBoxPuchaseItem(curMallItemVo, 1), parent, cancelCallBack, okCallBack);
            }
            else
            {
                loadPurchasePrefab(new MsgBoxPuchaseItem(curMallItemVo, 0), parent, cancelCallBack, okCallBack);
            }
        }
        else
        {
            loadPurchasePrefab(new MsgBoxPuchaseItem(curMallItemVo, 0), parent, cancelCallBack, okCallBack);
        }
    }


    /// <summary>
    /// Loads the prefab asynchronously and instantiates it; Awake and InitUI run inside
    /// Instantiate. Calling -= before += keeps RemoveShowed subscribed only once. Assigning
    /// transform.parent keeps the world scale, so localScale is reset to one afterwards.
    /// </summary>
    static void loadPurchasePrefab(MsgBoxPuchaseItem curMallItemVo, Transform parent = null, Action cancelCallBack = null, Action okCallBack = null)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(strPath, (obj, data) =>
        {
            GameObject go = UnityEngine.Object.Instantiate<GameObject>(obj);
            MsgBoxPurchase script = go.transform.GetComponent<MsgBoxPurchase>();

            if (script)
            {
                SceneManager.OnChange -= script.RemoveShowed;
                SceneManager.OnChange += script.RemoveShowed;
                script.SetPurchaseInfoData(curMallItemVo);
                script.SetCancelCallBcak(cancelCallBack);
                script.SetBuySuccessCallBcak(okCallBack);
            }

            if (bGolobalBuy)//在tooltipLayer下特效不会遮挡住下面界面，这里将全局购买层级强制提高
            {
                UIPopZ pUIPopZ = go.transform.GetComponent<UIPopZ>();
                pUIPopZ.enabled = true;
            }

            if (parent != null)
            {
                go.transform.parent = parent;
            }

            go.transform.localScale = Vector3.one;

        }, null);
    }

    /// <summary>
    /// Any scene change cancels the dialog, which also runs the cancel callback.
    /// </summary>
    public void RemoveShowed(SceneGame pre, SceneGame next)
    {
        onCancelBuy();
    }

    /// <summary>
    /// Unity calls this on destruction. Unsubscribing keeps the static OnChange event from calling
    /// into a destroyed dialog.
    /// </summary>
    public void OnDestroy()
    {
        SceneManager.OnChange -= RemoveShowed;
    }

    /// <summary>
    /// Returns the remaining free uses for a template. A total limit of 0 returns 999. Otherwise
    /// the player's record for the template supplies the used count: nNum for limit type 1, or
    /// kingCount for type 2. No record, or any other type, returns the full total. For example, a
    /// total of 3 with nNum 1 returns 2.
    /// </summary>
    public static int GetSvipFreeLimit(int nTemplateId)
    {
        int nFreeGiftType = FLUtils.getRoleLimitType(nTemplateId);
        int nTotalLimit = FLUtils.getRoleLimitTotalCount(nTemplateId, nFreeGiftType);
        int nCurSelfBuyCount = -1;

        List<LimitBuItem> RoleLimitBuyLists = Singleton<GlobalData>.Instance.PlayerInfo.listRoleLimitBuy;
        int listCount = RoleLimitBuyLists.Count;
        for (int n = 0; n < listCount; n++)
        {
            if (nTemplateId == RoleLimitBuyLists[n].nTemplateId)
            {
                if (nFreeGiftType == 1)
                {
                    nCurSelfBuyCount = RoleLimitBuyLists[n].nNum;
                }
                else if (nFreeGiftType == 2)
                {
                    nCurSelfBuyCount = RoleLimitBuyLists[n].kingCount;
                }
                break;
            }
        }

        if (nTotalLimit == 0)
        {
            return 999;
        }
        if (nCurSelfBuyCount == -1)
        {
            return nTotalLimit;
        }
        return nTotalLimit - nCurSelfBuyCount;
    }
    /// <summary>
    /// Applies the same duration text rules as updateUI to one ShopItemInfo and returns the text
    /// instead of writing it to a label. updateShowMoney uses it for the free tip.
    /// </summary>
    public string GetDayOrCount(MallItemVo itemVo, ShopItemInfo tempShopItem)
    {
        string sout = string.Empty;
        string sRightOut = string.Empty;

        int mainItemType = itemVo.Template_mainItemType;
        if (mainItemType == 4 || mainItemType == 6 || mainItemType == 3 || mainItemType == 9)//时间商品
        {
            sout = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_count");

            sRightOut = string.Format(sout, tempShopItem.m_count);

        }
        else
        {
            int day = tempShopItem.m_validDate;
            if (day < 24)
            {
                sRightOut = day.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
            else
            {
                day = day / 24;

                sRightOut = day.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
            }
            if (day == 0)
            {
                if (GlobalConfig.IsOpenShopMallTimeLimit)
                {
                    sRightOut = Singleton<UIText>.Instance.GetTextValue("Forever");
                }
                else
                {
                    sRightOut = "";
                }
            }
        }

        return sRightOut;

    }

    /// <summary>
    /// Clicking a slot while the free offer is active leaves free mode. The selection sprites under
    /// tranItem are made transparent, free drops to 0, the labels are rebuilt, and the clicked slot
    /// is toggled off and on so its normal prices and buttons are bound. With free already 0, it
    /// returns at once.
    /// </summary>
    public void onButtonNoFree(int index, Transform tranItem, int nIndexDay)
    {
        if (_curMallItemVo.free == 0)
        {
            return;
        }
        string[] strText = { "One", "Two", "Three" };

        for (int i = 0; i < strText.Length; i++)
        {
            string sRight = "buyDays/checkBox" + strText[i] + "/spriteSelect";
            tranItem.Find(sRight).GetComponent<UISprite>().alpha = 0;
        }
        _curMallItemVo.free = 0;
        updateUI(_curMallItemVo.mallItemVo);
        toggleIndex[nIndexDay].Set(false);
        toggleIndex[nIndexDay].Set(true);
    }


    /// <summary>
    /// Flips the free flag on each call, so a second click undoes the first, then redraws through a
    /// coroutine.
    /// </summary>
    public void onButtonFree(int index = 0)
    {
        _curMallItemVo.free = _curMallItemVo.free == 0 ? 1 : 0;

        StartCoroutine(toUpdateUI2());
    }

    /// <summary>
    /// After a 0.1 second wait, rebuilds the labels and forces slot 0 on. This resets _curSelect to
    /// 0 and rebinds the buttons for the new free state.
    /// </summary>
    IEnumerator toUpdateUI2()
    {
        yield return new WaitForSeconds(0.1f);
        updateUI(_curMallItemVo.mallItemVo);
        toggleIndex[0].Set(false);
        toggleIndex[0].Set(true);
    }
}
