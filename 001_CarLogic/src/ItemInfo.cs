/*
 * Drives one item cell in the mall UI. Assigning itemVo stores a clone, then sets the background,
 * the SVIP sprites and the buy, gift and get-path buttons from the catalog display tab and the
 * mall's current category. Start subscribes UpdateSpriteDressUp to the mall controller's dress-up
 * event, and OnDestroy removes it. Each button handler selects this cell's toggle and re-runs the
 * cell's click delegate with DressUpCanChange cleared. It then hands off to the controller or to
 * the get-path tips view.
 */
using Glow11;
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
    /// <summary>
    /// Set to false only while a button handler re-runs the cell's click delegate, and restored to
    /// true straight after.
    /// </summary>
    public bool DressUpCanChange = true;
    public int ID;
    /// <summary>
    /// Holds the result of MallItemVo.Clone for the last value assigned to itemVo. It stays null
    /// until the first assignment.
    /// </summary>
    private MallItemVo _itemVo;

    public MallItemVo itemVo
    {
        get
        {
            return _itemVo;
        }
        set
        {
            // ChangeItemType receives the stored clone rather than the caller's object, so the
            // layout follows what _itemVo holds.
            _itemVo = MallItemVo.Clone(value);
            ChangeItemType(_itemVo);
        }
    }

    public Transform btnDtailTrans;
    public UILabel labelItemName;
    public UILabel labelPrice;
    public Transform disCount;
    public UISprite spriteTypeFlag;
    public UILabel spriteTypeFlagTip;
    public UISprite spriteMoneyType;
    public UISprite spriteBackGround;
    public GameObject objCharm;
    public UIButton[] btnDtail;
    public UIButton[] btnTakeOff;
    public GameObject btnOther;
    public GameObject btnDress;
    public GameObject SpriteDressUp;
    public GameObject One;
    public GameObject Two;

    public UILabel labelPrice1;
    public UILabel labelPrice2;
    public UISprite spriteMoneyType1;
    public UISprite spriteMoneyType2;
    public UISprite carLevelIcon;
    public GameObject GifeGameObject;
    public GameObject BuyGameObject;
    public GameObject GetPathGameObject;

    // 折扣原价
    public GameObject strOriOne;
    public GameObject strOriTwo;
    public UILabel strOriPrice;
    public UILabel strOriPrice1;
    public UILabel strOriPrice2;
    public UISprite spriteOriMoneyType;
    public UISprite spriteOriMoneyType1;
    public UISprite spriteOriMoneyType2;

    public GameObject DiscountTip;
    public UILabel labelDiscountTip;

    public UISprite SpriteSvipBuy;
    public UISprite SpriteSvipIcon;
    public GameObject curBg;
    public GameObject svipFreeTip;

	void Start()
    {
        if (GlobalConfig.IsOpenSendingGift == false)
        {
            SetGifeButton(false);
        }
        // Paired with the unsubscribe in OnDestroy so a destroyed cell is not called back.
        ShoppingMallControl.Instance.OnDressUpUpdateAction += UpdateSpriteDressUp;
    }

    /// <summary>
    /// With false, hides the gift button and centres a 200-wide buy button at x 0. With true, and
    /// only when gifting is globally open, shows both buttons and shifts buy to x 40 with a width
    /// of 120 and a collider width of 126. A true value while gifting is off changes nothing.
    /// </summary>
    public void SetGifeButton(bool value)
    {
        if (value == false)
        {
            GifeGameObject.SetActive(false);
            BuyGameObject.SetActive(true);
            BuyGameObject.transform.localPosition = new Vector3(0, -115);
            BuyGameObject.GetComponent<UISprite>().width = 200;
            Vector3 tempSize = BuyGameObject.GetComponent<BoxCollider>().size;
            tempSize.x = 200;
            BuyGameObject.GetComponent<BoxCollider>().size = tempSize;
        }
        else 
        {
            if (GlobalConfig.IsOpenSendingGift == true)
            {
                GifeGameObject.SetActive(true);
                BuyGameObject.SetActive(true);
                BuyGameObject.transform.localPosition = new Vector3(40, -115);
                BuyGameObject.GetComponent<UISprite>().width = 120;
                Vector3 tempSize = BuyGameObject.GetComponent<BoxCollider>().size;
                tempSize.x = 126;
                BuyGameObject.GetComponent<BoxCollider>().size = tempSize;
            }
        }
    }

    void OnDestroy()
    {
        // Skips the unsubscribe when the controller instance or its event is already null during
        // teardown.
        if (ShoppingMallControl.Instance != null && ShoppingMallControl.Instance.OnDressUpUpdateAction != null)
        {
            ShoppingMallControl.Instance.OnDressUpUpdateAction -= UpdateSpriteDressUp;
        }
    }

    public void UpdateSpriteDressUp() {
        // The dress-up marker shows only for items with Template_mainItemType 2 that CheakDressUp
        // accepts. Before itemVo is assigned, it stays hidden.
        if (itemVo != null && itemVo.Template_mainItemType == 2 && ShoppingMallControl.Instance.CheakDressUp(itemVo))
        {
            SpriteDressUp.SetActive(true);
        }
        else {
            SpriteDressUp.SetActive(false);
        }
    }

    /// <summary>
    /// Requires the cell's UIButton to have an onClick entry with at least three parameters. The
    /// cell's own click target runs first, then the controller's buy handler.
    /// </summary>
    public void OnBuyButton()
    {
        GetComponent<UIToggle>().Set(true);
        DressUpCanChange = false;
        EventDelegate tempDelegate = new EventDelegate(GetComponent<UIButton>().onClick[0].target, GetComponent<UIButton>().onClick[0].methodName);
        tempDelegate.parameters[0] = GetComponent<UIButton>().onClick[0].parameters[0];
        tempDelegate.parameters[1] = GetComponent<UIButton>().onClick[0].parameters[1];
        // Unlike a plain click, the third argument is forced to true.
        tempDelegate.parameters[2] = new EventDelegate.Parameter(true);
        tempDelegate.Execute();
        DressUpCanChange = true;
        ShoppingMallControl.Instance.OnBtnBuyItem();
    }

    /// <summary>
    /// Same sequence as OnBuyButton, but it finishes with the controller's gift handler.
    /// </summary>
    public void OnGifeButton()
    {
        GetComponent<UIToggle>().Set(true);
        DressUpCanChange = false;
        EventDelegate tempDelegate = new EventDelegate(GetComponent<UIButton>().onClick[0].target, GetComponent<UIButton>().onClick[0].methodName);
        tempDelegate.parameters[0] = GetComponent<UIButton>().onClick[0].parameters[0];
        tempDelegate.parameters[1] = GetComponent<UIButton>().onClick[0].parameters[1];
        tempDelegate.parameters[2] = new EventDelegate.Parameter(true);
        tempDelegate.Execute();
        DressUpCanChange = true;
        ShoppingMallControl.Instance.onBtnGiveGift();
    }

    public void OnGetPathButton()
    {
        GetComponent<UIToggle>().Set(true);
        DressUpCanChange = false;
        // Runs every onClick delegate unchanged, with no third-argument override, so itemVo must
        // already be set for the tips call below.
        EventDelegate.Execute(GetComponent<UIButton>().onClick);
        DressUpCanChange = true;
        Singleton<ItemGetPathTips>.Instance.ShowView(null, itemVo.templateId);
    }

    /// <summary>
    /// Example: displayTab[1] 1 with category 11 gives background Normal3, the SVIP buy sprite, the
    /// gift button collapsed and no free tip. The same tab value in any other category gives
    /// background Normal, the gift button when gifting is open, and the free tip shown.
    /// </summary>
    void ChangeItemType(MallItemVo itemVo)
    {
        // An item that is hidden and not existing gets only the get-path button, with background
        // Normal2 for tab value 0 or 5 and Normal4 otherwise.
        if (itemVo.Catalog_isHide && !itemVo.Catalog_isExist) //特殊条件不显示购买
        {
            ((Component)SpriteSvipBuy).gameObject.SetActive(false);
            ((Component)SpriteSvipIcon).gameObject.SetActive(false);
            if (itemVo.Catalog_displayTab[1] == 0 || itemVo.Catalog_displayTab[1] == 5)
            {
                spriteBackGround.spriteName = "ShopScene_shangpinbg_Background_Normal2";
            }
            else
            {
                spriteBackGround.spriteName = "ShopScene_shangpinbg_Background_Normal4";
            }
            GetPathGameObject.SetActive(true);
            GifeGameObject.SetActive(false);
            BuyGameObject.SetActive(false);
            svipFreeTip.gameObject.SetActive(false);
        }
        else
        {
            if (itemVo.Catalog_displayTab[1] == 0 || itemVo.Catalog_displayTab[1] == 5 || (itemVo.Catalog_displayTab[1] == 1 && ShoppingMallControl.Instance._shoppingMallLogic._currentCategory != 11))
            {
                spriteBackGround.spriteName = "ShopScene_shangpinbg_Background_Normal";
                ((Component)SpriteSvipBuy).gameObject.SetActive(false);
                ((Component)SpriteSvipIcon).gameObject.SetActive(itemVo.Catalog_displayTab[1] == 5);
                SpriteSvipIcon.spriteName = SvipData.svipIcon(1, itemVo.Catalog_displayTab[0]);
            }
            else
            {
                spriteBackGround.spriteName = "ShopScene_shangpinbg_Background_Normal3";
                ((Component)SpriteSvipBuy).gameObject.SetActive(true);
                ((Component)SpriteSvipIcon).gameObject.SetActive(false);
                SpriteSvipBuy.spriteName = SvipData.svipIcon(1, itemVo.Catalog_displayTab[0]);
            }
            if (GlobalConfig.IsOpenSendingGift == false)
            {
                GetPathGameObject.SetActive(false);
                SetGifeButton(false);
            }
            else
            {
                GetPathGameObject.SetActive(false);
                // Repeats the condition above, so the gift button appears exactly for the cells
                // given the Normal background.
                if (itemVo.Catalog_displayTab[1] == 0 || itemVo.Catalog_displayTab[1] == 5 || (itemVo.Catalog_displayTab[1] == 1 && ShoppingMallControl.Instance._shoppingMallLogic._currentCategory != 11))
                {
                    SetGifeButton(true);
                    ((Component)SpriteSvipBuy).gameObject.SetActive(false);
                }
                else
                {
                    SetGifeButton(false);
                }
            }

            if (itemVo.Catalog_displayTab[1] == 1 && ShoppingMallControl.Instance._shoppingMallLogic._currentCategory != 11)
            {
                svipFreeTip.gameObject.SetActive(true);
            }
            else
            {
                svipFreeTip.gameObject.SetActive(false);
            }
        }
    }
}
