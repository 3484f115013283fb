/*
 * Shows the detail view for one shopping-mall item. It fills one of three panels (car, clothes or
 * prop) and a price column, chosen from the item's main type. Awake must run first: it resolves
 * every child widget by a fixed hierarchy path, hides all panels and wires the close, buy and gift
 * buttons by method name. UpdateInfo is the entry point; it stores the item and the caller's mall
 * type, toggles the panels and hands the item to the matching update method. The car and clothes
 * updates then call updateMallPrice, which turns on up to three price rows and lets setItemPrice
 * fill each row from the item's shop entries.
 */
using UnityEngine;

public class MallItemDetail : MonoBehaviour
{
    /// <summary>
    /// Paths are relative to this object's transform. Every Find in Awake assumes the prefab has
    /// exactly these child names; a missing child makes Awake throw when .gameObject or
    /// GetComponent is used on the null result.
    /// </summary>
    private const string strCarInfo = "PanelMallItemDetail/Carinfo";
    private const string strPropInfo = "PanelMallItemDetail/PropInfo";
    private const string strDressUpInfo = "PanelMallItemDetail/ClothesInfo";
    private const string strMallPrice = "PanelMallItemDetail/MallPrices";

    private GameObject objCarInfo;
    private GameObject objDressUpInfo;
    private GameObject objPropInfo;
    private GameObject objMallPrice;

    // 汽车配置
    private UISprite SpriteCarrRankIcon;//汽车rank角标
    private UILabel labelCarName;
    private UILabel labelCarDes;
    private UISprite spriteCarClass;		//改车等级
    private UILabel labelCarScore;          // 汽车评分
    // 时装信息
    private UISprite ChothesIconbp;         //时装底板
    private UILabel labelChothesCount;
    private UILabel labelChothesName;
    private UILabel labelDressUpDes;
    // 道具信息
    private UISprite PropIconbp;         //道具底板
    private UILabel labelPropCount;
    private UILabel labelPropName;
    private UILabel labelPropDes;

    // 商城价格
    private GameObject objMallItemPrice1;
    private GameObject objMallItemPrice2;
    private GameObject objMallItemPrice3;
    private GameObject _objBtnClose;
    private GameObject _objBtnBuy;
    private GameObject _objBtnGiveGift;

    private TextureTemplateViewCtrl texturePropIcon;
    private TextureTemplateViewCtrl textureDressUpIcon;
    private GameObject textureMoneyIcon;
    public CarPerformanceViewCtrl carPerViewCtrl;
    /// <summary>
    /// Item last passed to UpdateInfo; the close handler hands it back to the debris shop when
    /// hiding the detail.
    /// </summary>
    private MallItemVo _curItemVo;
    // 用于区分钻石商城、车眼商城
    private int type;

    void Awake ()
    {
        objCarInfo = gameObject.transform.Find (strCarInfo).gameObject;
        objDressUpInfo = gameObject.transform.Find (strDressUpInfo).gameObject;
        objPropInfo = gameObject.transform.Find (strPropInfo).gameObject;
        objMallPrice = gameObject.transform.Find (strMallPrice).gameObject;
        // All four panels start hidden, so nothing shows until UpdateInfo picks one.
        objCarInfo.SetActive (false);
        objDressUpInfo.SetActive (false);
        objMallPrice.SetActive (false);
        objPropInfo.SetActive (false);

        // 查找控件
        SpriteCarrRankIcon = (UISprite)transform.Find("PanelMallItemDetail/Carinfo/SpriteCarrRankIcon").GetComponent<UISprite>();
        labelCarName = (UILabel)transform.Find ("PanelMallItemDetail/Carinfo/LabelCarName").GetComponent<UILabel> ();
        labelCarDes = (UILabel)transform.Find ("PanelMallItemDetail/Carinfo/ConDes/LabelCarDes").GetComponent<UILabel> ();
        spriteCarClass = (UISprite)transform.Find ("PanelMallItemDetail/Carinfo/SpriteCarLevel").GetComponent<UISprite>();
        labelCarScore = (UILabel)transform.Find("PanelMallItemDetail/Carinfo/carScore").GetComponent<UILabel>();
        carPerViewCtrl = transform.Find ("PanelMallItemDetail/Carinfo/MallProgresses/CarDevicePerformances").GetComponent<CarPerformanceViewCtrl>();

        labelChothesCount = transform.Find ("PanelMallItemDetail/ClothesInfo/LabelDressCount").GetComponent<UILabel> ();
        labelChothesName = transform.Find ("PanelMallItemDetail/ClothesInfo/LabelDressName").GetComponent<UILabel> ();
        labelDressUpDes = transform.Find ("PanelMallItemDetail/ClothesInfo/ConDes/LabelDescribe").GetComponent<UILabel> ();

        textureDressUpIcon = transform.Find("PanelMallItemDetail/ClothesInfo/dressupIcon").GetComponent<TextureTemplateViewCtrl>();
        textureMoneyIcon = (GameObject)transform.Find("PanelMallItemDetail/ClothesInfo/SpriteFeature").gameObject;
        ChothesIconbp = ((UISprite)transform.Find("PanelMallItemDetail/ClothesInfo/propIconbp").GetComponent<UISprite>());
        
        labelPropCount = transform.Find ("PanelMallItemDetail/PropInfo/LabelPropCount").GetComponent<UILabel> ();
        labelPropDes = transform.Find ("PanelMallItemDetail/PropInfo/ConLabelDes/LabelDescribe").GetComponent<UILabel> ();

        labelPropName = transform.Find ("PanelMallItemDetail/PropInfo/LabelPropName").GetComponent<UILabel> ();

        _objBtnBuy = (GameObject)transform.Find("PanelMallItemDetail/PropInfo/BtnBuy").gameObject;
        texturePropIcon = transform.Find("PanelMallItemDetail/PropInfo/propIcon").GetComponent<TextureTemplateViewCtrl>();
        PropIconbp = ((UISprite)transform.Find("PanelMallItemDetail/PropInfo/propIconbp").GetComponent<UISprite>());
        // NGUI's EventDelegate finds the handler by its method-name string, so renaming onBtnBuy,
        // onBtnGiveGift or onBtnClose breaks this wiring without any compile error.
        EventDelegate callBtnBuy = new EventDelegate(this, "onBtnBuy");
        UIButton btn = _objBtnBuy.transform.GetComponent<UIButton>();
        btn.onClick.Add(callBtnBuy);

        _objBtnGiveGift = (GameObject)transform.Find("PanelMallItemDetail/PropInfo/BtnGiveGift").gameObject;
        EventDelegate callBtnGiveGift = new EventDelegate(this, "onBtnGiveGift");
        UIButton giftBtn = _objBtnGiveGift.transform.GetComponent<UIButton>();
        giftBtn.onClick.Add(callBtnGiveGift);

        // The three price rows are fixed children of the price panel, and setItemPrice indexes
        // them 0 to 2 in this order.
        objMallItemPrice1 = gameObject.transform.Find(strMallPrice).Find("MallItemPrice_1").gameObject;
        objMallItemPrice2 = gameObject.transform.Find(strMallPrice).Find("MallItemPrice_2").gameObject;
        objMallItemPrice3 = gameObject.transform.Find(strMallPrice).Find("MallItemPrice_3").gameObject;

        _objBtnClose = (GameObject)transform.Find("PanelMallItemDetail/BtnClose").gameObject;

        EventDelegate call = new EventDelegate(this, "onBtnClose");
        UIButton btn2 = _objBtnClose.transform.GetComponent<UIButton>();
        btn2.onClick.Add(call);
        // The close button stays hidden until UpdateInfo shows the car or clothes panel; the prop
        // panel keeps it hidden.
        _objBtnClose.SetActive(false);

    }

    /// <summary>
    /// Drops the first character of the class enum's name and parses the rest as an integer to
    /// build the sprite name. A name whose remainder is "3" yields the base sprite name followed by
    /// 3.
    /// </summary>
    private string GetCarLevelIconName(CarLevelClass carLevel)
    {
        int carLevelNum = carLevel.ToString().Substring(1).ToInt32();
        return "GarageScene_Rjishuzi_Background_Normal" + carLevelNum;
    }

    private void updateCarDetail(MallItemVo itemVo)
    {
        SpriteCarrRankIcon.spriteName = GarageViewModel.Instance.GetCarRankIconName(new CarVO(itemVo.templateId));
        // Subtracting 48, the character code of '0', turns the second character of the class name
        // into its digit. If that character is '3', carLevel is 3 and the name below gets "+2";
        // level 1 shows the plain name.
        var carLevel = (int)itemVo.Template_itemClass.ToString()[1] - 48;
        if (carLevel == 1)
        {
            labelCarName.text = itemVo.Template_itemName;
        }
        else
        {
            labelCarName.text = itemVo.Template_itemName + "+" + (carLevel - 1);
        }
        // 汽车描述
        labelCarDes.text = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Properties") + itemVo.Template_description;

        // 改车等级
        spriteCarClass.spriteName = GetCarLevelIconName(itemVo.Template_itemClass);
        // With no config entry the method logs and returns before the score, performance bars and
        // price rows are set, so those keep whatever the previous item left in them.
        CarItemInfo carItem = CarItemConfig.GetInstance().GetCarConfigInfoByCarId(itemVo.templateId);
        if (carItem == null)
        {
            D.LogError("updateCarDetail templateId is not lawful");
            return;
        }

        // 赋值汽车评分
        labelCarScore.text = carItem.m_base_score.ToString();

        // The performance view gets a fresh CarVO that carries only the template id.
        // SetIsShowAddScore(false) is applied before UpdateAllBasicUI so the refresh uses it.
        CarVO carvo = new CarVO();
        carvo.car_id = carItem.m_tmp_id;
        carPerViewCtrl.SetIsShowAddScore(false);
        carPerViewCtrl.UpdateAllBasicUI(carvo);

        updateMallPrice(itemVo);
    }

	private void updateDressUpDetail(MallItemVo itemVo)
	{
		// The clothes count is how many the player holds in the backpack, while the prop panel
		// below shows the shop entry's ShopItem_count instead.
		int count = BackPackModel.Instance.GetItemCountById (itemVo.templateId);
		labelChothesCount.text = Singleton<UIText>.Instance.GetTextValue ("BackPack_UI_Count") + count;
		labelChothesName.text = itemVo.Template_itemName;
		labelDressUpDes.text = Singleton<UIText>.Instance.GetTextValue ("BackPack_UI_Properties") + itemVo.Template_description;
 

        // 赋值时装图标

        textureDressUpIcon.SetTextureById (itemVo.templateId, true);

		updateMallPrice (itemVo);
	}

    /// <summary>
    /// Unlike the car and clothes updates, this does not call updateMallPrice; UpdateInfo hides the
    /// price panel for props.
    /// </summary>
    private void updatePropDetail(MallItemVo itemVo)
    {
        labelPropCount.text = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Count") + itemVo.ShopItem_count;
        labelPropName.text = itemVo.Template_itemName;
        labelPropDes.text = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Properties") + itemVo.Template_description;
        
        // 赋值道具图标
        texturePropIcon.SetTextureById(itemVo.templateId, true);
    }

    // right panel - price
    private void updateMallPrice(MallItemVo itemVo)
    {
        // Null is tolerated here because updateCarDetail and updateDressUpDetail pass their
        // argument straight through.
        if (itemVo == null)
            return;

		// A hidden catalog entry, or an empty or null shop list, hides all three rows and the
		// money icon.
		if (itemVo.ShopItemList != null && itemVo.ShopItemList.Count > 0 && !itemVo.Catalog_isHide)
        {
            // The branches differ only in how many rows turn on. One entry shows row 1, two show
            // rows 1 and 2, and three or more show all three; setItemPrice then fills only that
            // many.
            if (itemVo.ShopItemList.Count == 1)
            {
                // textureMoneyIcon sits under the clothes panel, so toggling it here is visible
                // only while that panel is active.
                textureMoneyIcon.gameObject.SetActive(true);
                objMallItemPrice1.SetActive(true);
                objMallItemPrice2.SetActive(false);
                objMallItemPrice3.SetActive(false);


                setItemPrice(itemVo);
            }
            else if (itemVo.ShopItemList.Count == 2)
            {
                textureMoneyIcon.gameObject.SetActive(true);
                objMallItemPrice1.SetActive(true);
                objMallItemPrice2.SetActive(true);
                objMallItemPrice3.SetActive(false);


                setItemPrice(itemVo);
            }
            else if (itemVo.ShopItemList.Count >= 3)
            {
                textureMoneyIcon.gameObject.SetActive(true);
                objMallItemPrice1.SetActive(true);
                objMallItemPrice2.SetActive(true);
                objMallItemPrice3.SetActive(true);

                setItemPrice(itemVo);
            }

        }
        else
        {
            objMallItemPrice1.SetActive(false);
            objMallItemPrice2.SetActive(false);
            objMallItemPrice3.SetActive(false);
            textureMoneyIcon.gameObject.SetActive(false);
        }
    }
    //三种类型，每种最多有3个ITEM
    private void setItemPrice(MallItemVo itemVo)
    {
        // 当前的item个数
        int count = itemVo.ShopItemList.Count;

        UILabel mallDay = null;
        UISprite mallIconType = null;
        UILabel mallPrice = null;
        UISprite mallIconType2 = null;
        UILabel mallPrice2 = null;
        GameObject mallLabel = null;
        GameObject one = null;
        GameObject two = null;
        UIGrid mallIconTypes = null;
        // The loop bound ignores rows beyond three, so a list of five entries fills rows 1 to 3
        // only.
        GameObject[] objMallItemPrices = new GameObject[] { objMallItemPrice1,
            objMallItemPrice2,
            objMallItemPrice3 };
        for (int i = 0; i < count && i < objMallItemPrices.Length; i++)
        {
            // Children are found again on every call. Each row's day label carries its row number
            // (MallDay_1 in row 1), while the icon and price children use the same names in every
            // row.
            mallDay = (UILabel)objMallItemPrices[i].transform.Find("MallDay_"+ (1 + i)).GetComponent<UILabel>();
            mallIconTypes = (UIGrid)objMallItemPrices[i].transform.Find("MallIconType").GetComponent<UIGrid>();
            one = (GameObject)objMallItemPrices[i].transform.Find("MallIconType/one").gameObject;
            two = (GameObject)objMallItemPrices[i].transform.Find("MallIconType/two").gameObject;

            mallIconType = (UISprite)objMallItemPrices[i].transform.Find("MallIconType/one/MallIconType_" + 1).GetComponent<UISprite>();
            mallPrice = (UILabel)objMallItemPrices[i].transform.Find("MallIconType/one/MallPrice_" + 1).GetComponent<UILabel>();
            mallIconType2 = (UISprite)objMallItemPrices[i].transform.Find("MallIconType/two/MallIconType_" + 2).GetComponent<UISprite>();
            mallPrice2 = (UILabel)objMallItemPrices[i].transform.Find("MallIconType/two/MallPrice_" + 2).GetComponent<UILabel>();
            mallLabel = (GameObject)objMallItemPrices[i].transform.Find("label").gameObject;
            // For main types 1 and 2, and main type 4 with subtype 15, the day label shows
            // validity. 0 gets the "Forever" text, a value under 24 gets the hour text, and larger
            // values are integer-divided by 24 for the day text, so 50 shows 2. When
            // GlobalConfig.IsOpenShopMallTimeLimit is off, the label is emptied.
            if (itemVo.Template_mainItemType == 1 || itemVo.Template_mainItemType == 2|| (itemVo.Template_mainItemType == 4 && itemVo.Template_subItemType == 15))
            {
                if (itemVo.ShopItemList[i].m_validDate == 0)
                {
                    
                    if (GlobalConfig.IsOpenShopMallTimeLimit)
                    {
                        mallDay.text = Singleton<UIText>.Instance.GetTextValue("Forever");

                    }
                    else {
                        mallDay.text = string.Empty;
                    }
                  
                }
                else
                {
                    if (GlobalConfig.IsOpenShopMallTimeLimit)
                    {
                        if (itemVo.ShopItemList[i].m_validDate < 24)
                        {
                            mallDay.text = itemVo.ShopItemList[i].m_validDate.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
                        }
                        else
                        {
                            mallDay.text = (itemVo.ShopItemList[i].m_validDate / 24).ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
                        }
                    }
                    else
                    {
                        mallDay.text = string.Empty;
                    }
                }
            }
            //素材类的商品显示个数类跟其它保持一致
            if (itemVo.Template_mainItemType == 4 || itemVo.Template_mainItemType == 6
                || itemVo.Template_mainItemType == 3 || itemVo.Template_mainItemType==9)
            {

                if (itemVo.Template_subItemType != 15)
                {
                    if (itemVo.templateId == 50009 || itemVo.templateId == 50010 || itemVo.templateId == 50001)
                    {
                        mallDay.text = itemVo.ShopItemList[i].m_count.ToString() + Singleton<UIText>.Instance.GetTextValue("GE");

                    }
                    else {
                        mallDay.text = itemVo.ShopItemList[i].m_count.ToString() + Singleton<UIText>.Instance.GetTextValue("TIMES");
                    }
                }

            }
				
            // Both currency icons come from the first shop entry in every row, while the price is
            // computed per row index i through curPrice, with 1 or 2 selecting the first or second
            // currency.
            mallIconType.spriteName = ShoppingMall_Utils.GetMoneyType(itemVo.ShopItemList[0].m_currencyType);
            mallPrice.text = ShoppingMall_Utils.curPrice(itemVo, i, 1).ToString();
           

            // A nonzero second currency shows the second price group and the label object;
            // otherwise both are hidden.
            if (itemVo.ShopItemList[0].m_currencyType2 != 0)
            {
                mallLabel.SetActive(true);
                two.gameObject.SetActive(true);
              
                mallIconType2.spriteName = ShoppingMall_Utils.GetMoneyType(itemVo.ShopItemList[0].m_currencyType2);

                mallPrice2.text = ShoppingMall_Utils.curPrice(itemVo, i, 2).ToString();
            }
            else
            {
                

                mallLabel.SetActive(false);
                two.gameObject.SetActive(false);
            }

            // Setting repositionNow asks the UIGrid to re-arrange its children after the second
            // group has been toggled.
            mallIconTypes.repositionNow = true;

        }
   



    }

    private void onBtnClose()
    {
        // Type 0 is UpdateInfo's default and closes through the mall table. Type 1 closes through
        // the debris shop, and only when that shop reference is set; other values do nothing.
        if (type == 0)
        {
            ShoppingMallControl.Instance._MallTableControl.ShowDetail(false);
        }

        if (type == 1 && ShoppingMallControl.Instance._MallDebrisShop)
        {
            ShoppingMallControl.Instance._MallDebrisShop.ShowDetail(_curItemVo, false);
        }
    }

    /// <summary>
    /// Buy and gift pass straight to ShoppingMallControl without the current item; this view only
    /// forwards the click.
    /// </summary>
    private void onBtnBuy()
    {
        ShoppingMallControl.Instance.OnBtnBuyItem();
    }

    private void onBtnGiveGift()
    {
        ShoppingMallControl.Instance.onBtnGiveGift();
    }

    // 更新道具详细信息
    public void UpdateInfo(MallItemVo itemVo, int type = 0)
    {
        if (itemVo == null)
        {
            D.LogError("UpdateInfo param itemVo is wrong");
            return;
        }


        // The type is stored before any panel work so that onBtnClose later routes to the matching
        // shop.
        this.type = type;
        _curItemVo = itemVo;
			
        int mainItemType = itemVo.Template_mainItemType;
        int subItemType = itemVo.Template_subItemType;
        // Main type 1 maps to the car panel, 2 to the clothes panel, and 9, 4, 6 and 3 to the prop
        // panel. Any other value stays 0 and takes the default branch, which shows the prop panel
        // the same way as case 3.
        int infoType = 0;
        if (mainItemType == 1)
        {
            infoType = 1;
        }
        else if (mainItemType == 2)
        {
            infoType = 2;
        }
        else if (mainItemType == 9) {
            infoType = 3;
        }
        else if (mainItemType == 4 || mainItemType == 6 || mainItemType == 3)
        {
            infoType = 3;
        }

        switch (infoType)
        {
            // Other panels are hidden before the chosen one is shown. The price panel is turned on
            // here because updateCarDetail ends by filling its rows.
            case 1:
                objPropInfo.SetActive(false);
                objDressUpInfo.SetActive(false);
                objCarInfo.SetActive(true);
                objMallPrice.SetActive(true);
			    
                _objBtnClose.SetActive(true);
                updateCarDetail(itemVo);
                break;
            case 2:
                objCarInfo.SetActive(false);
                objPropInfo.SetActive(false);
                objDressUpInfo.SetActive(true);
                objMallPrice.SetActive(true);

                _objBtnClose.SetActive(true);
			    updateDressUpDetail(itemVo);
                break;
            // The prop panel hides both the price column and the close button; the buy and gift
            // buttons sit inside this panel.
            case 3:
			    objCarInfo.SetActive(false);
                objDressUpInfo.SetActive(false);
                objMallPrice.SetActive(false);
			    objPropInfo.SetActive(true);
                    
                _objBtnClose.SetActive(false);
                updatePropDetail(itemVo);
                break;
            default:
                objCarInfo.SetActive(false);
                objDressUpInfo.SetActive(false);
                objMallPrice.SetActive(false);
                objPropInfo.SetActive(true);

                _objBtnClose.SetActive(false);
			    updatePropDetail(itemVo);
                break;
        }

    }
}
