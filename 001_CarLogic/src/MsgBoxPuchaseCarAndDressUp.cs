/*
 * Shows a confirmation window for buying or gifting one or more shop items: the player picks one
 * purchase option per item, may switch an item to a free claim, and sees the cost totalled per
 * currency. The static createPurchaseCarAndDressWindow wraps each item in a MsgBoxPuchaseItem with
 * a free flag, loads one of three prefabs and calls SetBuyInfo. SetBuyInfo removes duplicates and
 * calls updateUI, which sizes the wrap table; the table's OnItemChange runs updateBuyItem for each
 * row, and that method wires the option toggles to onDayToggleClick. The shared state is
 * _toBuyList, ToggleArray (selected option per row index) and dicSelectIndex (selected option per
 * template id), which updateTotalMoney and BuyItemRequest both read. onBuyItem runs membership,
 * free-claim, level and balance checks before BuyItemRequest sends the buy or gift request, and
 * the response handlers hide and destroy the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using CarRaceGlobal;

/// <summary>
/// Component on the root of the loaded prefab; Awake and the row code look up children by fixed
/// paths under RootTween, so each prefab variant must contain those nodes.
/// </summary>
public class MsgBoxPuchaseCarAndDressUp : MonoBehaviour
{
    /// <summary>
    /// createPurchaseCarAndDressWindow uses this prefab when the list holds more than one item.
    /// </summary>
    private static string strPath = "ResUIPrefabs/ShopScene/MsgBoxPuchaseCarAndDressUp";
    /// <summary>
    /// Used for a single item whose Template_mainItemType is 1; SetBuyInfo also builds a CarVO for
    /// that type.
    /// </summary>
    private static string strPathCar = "ResUIPrefabs/ShopScene/MsgBoxPuchaseCarAndDressUpCar";
    /// <summary>
    /// Used for a single item of any other main item type.
    /// </summary>
    private static string strPathDress = "ResUIPrefabs/ShopScene/MsgBoxPuchaseCarAndDressUpDress";

    /// <summary>
    /// Invoked at most once, from onCloseIndeed, which then sets it to null; setCloseCallBack
    /// ignores a null argument, so an existing callback is kept in that case.
    /// </summary>
    public System.Action onCloseCallBack;
    /// <summary>
    /// Assigned on the prefab; Awake subscribes OnItemChange, and updateUI drives it through
    /// ItemCount while updateUI() drives it through WrapValue.
    /// </summary>
    public UIWrapTable wrapTable;
    /// <summary>
    /// Source list for the wrap table rows; updateUI(list) assigns it, and SetBuyInfo passes
    /// _toBuyList, so afterwards both fields refer to the same list object and onDelItem's removal
    /// shows up here as well.
    /// </summary>
    private List<MsgBoxPuchaseItem> _listitemVoToBuy;
    /// <summary>
    /// Cart entries with their free flags; created in Awake and refilled by SetBuyInfo, so
    /// SetBuyInfo must run after Awake.
    /// </summary>
    private List<MsgBoxPuchaseItem> _toBuyList;
    /// <summary>
    /// Static, so it is shared by all windows; it is overwritten only when a non-null parent is
    /// passed.
    /// </summary>
    private static Transform tranParent;
    private UILabel[] labelDays = new UILabel[3];
    private UIToggle[] toggleDays = new UIToggle[3];
    private UISprite spriteMoneyType;
    private UILabel labelMoneyCount;
    private UILabel GoldlabelMoneyCount;
    private UILabel CASHCOUPONlabelMoneyCount;
    private UILabel labelTitle;
    private UILabel labelbtnSubmit;
    private UIScrollView scrollView;
    /// <summary>
    /// Refilled by updateBuyItem for each row, so it only ever holds the three checkbox objects of
    /// the row drawn most recently.
    /// </summary>
    private UnityEngine.GameObject[] objCheckBoxs = new UnityEngine.GameObject[3];
    /// <summary>
    /// Awake takes the first UIPlayTween on the object and plays it forward to open the window.
    /// </summary>
    private UIPlayTween showTween;
    /// <summary>
    /// onClose, onBuyItemFinish and onReceiveSendGiftTween play this tween when it is set and
    /// otherwise finish at once.
    /// </summary>
    private UIPlayTween hideTween;
    public UILabel LabelTip;
    public GameObject SvipTip;
    string sContent = "RootTween/Content";
    string sTemplate = "RootTween/Template";
    string sContentPrice = "RootTween/TotalPrice";
    /// <summary>
    /// Row objects are found by appending an index to this path, from item0 up to item4 in Awake.
    /// </summary>
    string sItemBase = "RootTween/Content/items/item";
    //components
    Dictionary<int, int> dicSelectIndex = new Dictionary<int, int>();  //key-templateid  value-selectIndex
    /// <summary>
    /// Sized to match nItemListCount, so index i lines up with row item i.
    /// </summary>
    Vector3[] oriPosition = new Vector3[5];
    /// <summary>
    /// Selected option index for each row, indexed by row position; updateUI(list) resets it to one
    /// zero per row, and onDayToggleClick and onButtonNoFree write to it.
    /// </summary>
    List<int> ToggleArray = new List<int>();
    /// <summary>
    /// Number of row objects Awake looks up and activates; this must not exceed the length of
    /// oriPosition.
    /// </summary>
    int nItemListCount = 5;
    /// <summary>
    /// Chooses the DressUp layout (Y shifts of the price rows) or the other layout, which also has
    /// a SvipFreeTipLabel per row.
    /// </summary>
    public MSG_CAR_AND_UP type = MSG_CAR_AND_UP.DressUp;
    /// <summary>
    /// Replaces the shop action callbacks with empty lambdas and unsubscribes from scene changes,
    /// so no pending response or scene switch can call into a destroyed window.
    /// </summary>
    void OnDestroy()
    {
        // Assignment removes every subscriber of these delegates, including any added by other
        // code, and leaves an empty lambda in place.
        ShoppingMallAction.Instance.onReceiveBuyItemListDone = (listItem) => { };
        ShoppingMallAction.Instance.onReceiveSendGiftDone = () => { };
		SceneManager.OnChange -= RemoveShowed;
    }
    /// <summary>
    /// Caches the labels and scroll view used later, activates the row objects, records the submit
    /// button's x and hooks the wrap table; it runs before SetBuyInfo can use _toBuyList.
    /// </summary>
    void Awake()
    {
        // Indexing results[0] assumes the prefab has at least one UIPlayTween; the first one found
        // is treated as the opening tween.
        UIPlayTween[] results = GetComponents<UIPlayTween>();
        showTween = results[0];
        if (showTween != null)
        {
            showTween.Play(true);
        }

        // Diamond total label; updateTotalMoney writes the three totals to this label and the gold
        // and cash-coupon labels below.
        string path = sContentPrice + "/buyPrice/ConMoneytype/spriteMoneyType";
        spriteMoneyType = transform.Find(path).GetComponent<UISprite>();
        path = sContentPrice + "/buyPrice/labelMoneyCount";
        labelMoneyCount = transform.Find(path).GetComponent<UILabel>();
        GoldlabelMoneyCount = transform.Find(sContentPrice + "/buyPrice/GoldlabelMoneyCount").GetComponent<UILabel>();
        CASHCOUPONlabelMoneyCount = transform.Find(sContentPrice + "/buyPrice/CASHCOUPONlabelMoneyCount").GetComponent<UILabel>();

        // Records each row's starting local position and makes sure all five rows are active.
        for (int i = 0; i < nItemListCount; ++i)
        {
            var trans = transform.Find(sItemBase + i.ToString());
            oriPosition[i] = trans.gameObject.transform.localPosition;
            if (trans)
            {
                NGUITools.SetActive(trans.gameObject, true);
            }
        }

        // The title node is optional because some prefabs lack it, so labelTitle may stay null;
        // the other lookups here assume their nodes exist.
        Transform labelTitleTransform = transform.Find(sTemplate + "/LabelTitle");
        if (labelTitleTransform != null)
        {
            labelTitle = transform.Find(sTemplate + "/LabelTitle").GetComponent<UILabel>();   
        }
        labelbtnSubmit = transform.Find(sTemplate + "/BuyButton/ButtonSubmit/Label").GetComponent<UILabel>();
        var firstSubmitButton = transform.Find("RootTween/Template/BuyButton/ButtonSubmit1").gameObject;
        // Saved so the two-button layout in onDayToggleClick can move the first button back from x
        // = 0 (single-button layouts centre it) to its designed x.
        bottonX = firstSubmitButton.transform.localPosition.x;
        scrollView = transform.Find(sContent).GetComponent<UIScrollView>();
        _toBuyList = new List<MsgBoxPuchaseItem>();
        // From here on the wrap table calls OnItemChange whenever it shows a row for an index.
        wrapTable.OnItemChange += OnItemChange;
    }
    /// <summary>
    /// Runs from each option toggle's onChange, with the row index, option index 0 to 2 and the row
    /// transform, as set up in updateBuyItem. It acts only when the toggle became checked. It then
    /// rebuilds the submit buttons, chooses the free, two-currency or single-currency price layout,
    /// records the selection in ToggleArray and dicSelectIndex, and recalculates the totals.
    /// </summary>
    public void onDayToggleClick(int nIndexItem, int nIndexDay, Transform itemTrans)
    {
        Transform t = itemTrans;
        // Maps option index 0, 1, 2 to the child names checkBoxOne, checkBoxTwo and checkBoxThree.
        string[] daysname = {"One","Two","Three"};
        string p = "buyDays/checkBox" + daysname[nIndexDay] + "/spriteNormal";
        var toggle = t.Find(p).GetComponent<UIToggle>();
        UIGrid grid = itemTrans.Find("buyDays").GetComponent<UIGrid>();
        // Toggles in one group uncheck each other, so a change fires for the option turned off
        // too; those off events skip all of this.
        if (toggle.value)
        {
            ToggleArray[nIndexItem] = nIndexDay;
            var firstSubmitButton = transform.Find("RootTween/Template/BuyButton/ButtonSubmit1").gameObject;
            // Both submit buttons are cleared before new delegates are added, so each selection
            // leaves exactly one onBuyItem handler per button instead of piling them up.
            firstSubmitButton.GetComponent<UIButton>().onClick.Clear();
            var secondSubmitButton = transform.Find("RootTween/Template/BuyButton/ButtonSubmit2").gameObject;
            secondSubmitButton.GetComponent<UIButton>().onClick.Clear();

            MallItemVo itemVo = _toBuyList[nIndexItem].mallItemVo;
            // x is the chosen option; every price, currency code and duration shown below is read
            // from it.
            ShopItemInfo x = itemVo.ShopItemList[nIndexDay];

		
			// Items with Catalog_displayTab[1] equal to 1 get the free-choice panel; its label is
			// filled from the free-purchase config when that config exists.
			if( itemVo.Catalog_displayTab[1] == 1 )
			{
				t.Find("buyDays/SvipFreeTipChoose").gameObject.SetActive(true);
                grid.Reposition();
				// When the config has no free entry for this catalog id, the free-choice panel
				// (and SvipFreeTipLabel outside DressUp) is hidden.
				ShopItemInfo info = ShopItemConfig.GetInstance().GetSvipFreeInfoByCatalogId(itemVo.shopCatalogId);
                if (info != null)
                {
					t.Find("buyDays/SvipFreeTipChoose/labelDay").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("免费") + GetDayOrCount(itemVo, info);
					if( type != MSG_CAR_AND_UP.DressUp )
					{
						GameObject obj = t.Find("SvipFreeTipLabel").gameObject;
						obj.SetActive(true);
						if( !GlobalData.Instance.PlayerInfo.isSvip() )
						{
							obj.GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Text_wangjue_NotBuy");
						}
						else
						{
							// The arguments are the player's level, the item name, the amount
							// text, and the remaining free count; the count is 0 when the level is
							// below Catalog_displayTab[0].
							obj.GetComponent<UILabel>().text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_wangjue_CanBuyTimes"),GlobalData.Instance.PlayerInfo.Sviplevel,itemVo.Template_itemName,GetDayOrCount(itemVo, info), GlobalData.Instance.PlayerInfo.Sviplevel >= itemVo.Catalog_displayTab[0] ? GetSvipFreeLimit(itemVo.templateId) : 0 );
						}
					}
				}
				else
				{
					t.Find("buyDays/SvipFreeTipChoose").gameObject.SetActive(false);
                    grid.Reposition();
					if( type != MSG_CAR_AND_UP.DressUp )
					{
						t.Find("SvipFreeTipLabel").gameObject.SetActive(false);
					}
				}
			}
			else
			{
				t.Find("buyDays/SvipFreeTipChoose").gameObject.SetActive(false);
                grid.Reposition();
				if( type != MSG_CAR_AND_UP.DressUp )
				{
					t.Find("SvipFreeTipLabel").gameObject.SetActive(false);
				}
			}

			if (itemVo.Catalog_displayTab[1] == 1)
			{
				// When the row is in free mode the option select sprites switch to the grey style
				// and the free marker is shown; otherwise they use the green style and the marker
				// is hidden.
				if (_toBuyList[nIndexItem].free == 1)
				{
					for (int p1=0; p1<daysname.Length; p1++)
					{
						string path3 = "buyDays/checkBox" + daysname[p1] + "/spriteSelect";
						t.Find(path3).GetComponent<UISprite>().spriteName = "ShopScene_xiaohuianniu_Button_Normal";
						t.Find(path3).GetComponent<UISprite>().MakePixelPerfect();
					}

					Transform selectTrans = t.Find("buyDays/SvipFreeTipChoose/Sprite");
					if (selectTrans)
					{
						selectTrans.gameObject.SetActive(true);
					}
					if (t.Find("buyDays/SvipFreeTipChoose") != null)
					{
						// onButtonFree is rebound on each redraw with this row's index, and
						// clearing first keeps one handler per click.
						EventDelegate eventDelegateFree = new EventDelegate(this, "onButtonFree");
						eventDelegateFree.parameters[0] = new EventDelegate.Parameter(nIndexItem);
						
						t.Find("buyDays/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Clear();
						t.Find("buyDays/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Add(eventDelegateFree);
					}
				}
				else
				{
					for (int p1=0; p1<daysname.Length; p1++)
					{
						string path3 = "buyDays/checkBox" + daysname[p1] + "/spriteSelect";
						t.Find(path3).GetComponent<UISprite>().spriteName = "ShopScene_lvseanniu_Button_Normal";
						t.Find(path3).GetComponent<UISprite>().MakePixelPerfect();
					}

					Transform selectTrans = t.Find("buyDays/SvipFreeTipChoose/Sprite");
					if (selectTrans)
					{
						selectTrans.gameObject.SetActive(false);
					}
					if (t.Find("buyDays/SvipFreeTipChoose") != null)
					{
						EventDelegate eventDelegateFree = new EventDelegate(this, "onButtonFree");
						eventDelegateFree.parameters[0] = new EventDelegate.Parameter(nIndexItem);
						
						t.Find("buyDays/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Clear();
						t.Find("buyDays/SvipFreeTipChoose").GetComponent<UIButton>().onClick.Add(eventDelegateFree);
					}
				}
			}
			
			// Picks one of three layouts: a free claim at price 0, a "Two" panel when the option
			// has a second currency (m_currencyType2 not 0), or a single "One" price panel.
			if (_toBuyList[nIndexItem].free == 1 && itemVo.Catalog_displayTab[1] == 1)
			{
				t.Find("One").gameObject.SetActive(true);
				t.Find("Two").gameObject.SetActive(false);
				secondSubmitButton.SetActive(false);
				// With only one submit button visible, it is centred at x = 0.
				firstSubmitButton.transform.localPosition = new Vector3(0, firstSubmitButton.transform.localPosition.y);
				UILabel path = t.Find("One/LabelMoneyCount").GetComponent<UILabel>();
				path.text = (0).ToString();
				UISprite moneyType = t.Find("One/ConMoneyType/SpriteMoneyType").GetComponent<UISprite>();
				string spriteMoneyTypeMoneyName = ShoppingMall_Utils.GetMoneyType((int)x.m_currencyType);
				moneyType.spriteName = spriteMoneyTypeMoneyName;

				t.Find("SvipOne").gameObject.SetActive(false);
				t.Find("SvipTwo").gameObject.SetActive(false);
				//svip表格需要减少行距
				if( type == MSG_CAR_AND_UP.DressUp )
				{
					t.Find("One").SetLocalPositionY(13);
					t.Find("Two").SetLocalPositionY(13);
				}
				Transform svipBgTrans1 = t.Find("SvipSpriteBg");
				if (svipBgTrans1) { svipBgTrans1.gameObject.SetActive(false); }
				Transform svipLabelTrans1 = t.Find("SvipLabel");
				if (svipLabelTrans1) { svipLabelTrans1.gameObject.SetActive(false); }
                Transform nolabel1 = t.Find("LabelNoSvip");
                if (nolabel1) { nolabel1.gameObject.SetActive(false); }
                Transform label1 = t.Find("LabelHasSvip");
                if (label1) { label1.gameObject.SetActive(false); }

				EventDelegate eventDelegate = new EventDelegate(this, "onBuyItem");
				eventDelegate.parameters[0] = new EventDelegate.Parameter((int)x.m_currencyType);
				// A MoneyNeed of 0 makes onBuyItem check the running per-currency totals instead
				// of a single price.
				eventDelegate.parameters[1] = new EventDelegate.Parameter(0);
				
				firstSubmitButton.GetComponent<UIButton>().onClick.Add(eventDelegate);
				firstSubmitButton.transform.Find("Label").GetComponent<UILabel>().text = setButtonName( 0 );

			}
			else if (x.m_currencyType2 != 0)
			{

				// Two-currency layout: prices come from curPrice with slot 1 and slot 2, each
				// shown with its own currency sprite.
				t.Find("One").gameObject.SetActive(false);
				t.Find("Two").gameObject.SetActive(true);
				UILabel path = t.Find("Two/LabelMoneyCount1").GetComponent<UILabel>();
				int count = ShoppingMall_Utils.curPrice(itemVo, nIndexDay, 1);
				path.text = count.ToString();
				UISprite moneyType = t.Find("Two/ConMoneyType1/SpriteMoneyType").GetComponent<UISprite>();
				string spriteMoneyTypeMoneyName = ShoppingMall_Utils.GetMoneyType((int)x.m_currencyType);
				moneyType.spriteName = spriteMoneyTypeMoneyName;

				UILabel path2 = t.Find("Two/LabelMoneyCount2").GetComponent<UILabel>();
				int count2 = ShoppingMall_Utils.curPrice(itemVo, nIndexDay, 2);
				path2.text = count2.ToString();
				UISprite moneyType2 = t.Find("Two/ConMoneyType2/SpriteMoneyType").GetComponent<UISprite>();
				string spriteMoneyType2Name = ShoppingMall_Utils.GetMoneyType((int)x.m_currencyType2);
				moneyType2.spriteName = spriteMoneyType2Name;

				// On the Svip tab the rows move up to y 25.5 and the SvipTwo panel shows the
				// member prices from SvipCurPrice next to the regular ones.
				if( itemVo.Catalog_displayTab[1] == (int)DisplayTabType.Svip )
				{
					t.Find("One").SetLocalPositionY(25.5f);
					t.Find("Two").SetLocalPositionY(25.5f);
					if( type == MSG_CAR_AND_UP.DressUp )
					{
						t.Find("SvipOne").gameObject.SetActive(false);
						t.Find("SvipTwo").gameObject.SetActive(true);
					}
					Transform svipBgTrans1 = t.Find("SvipSpriteBg");
					if (svipBgTrans1) { svipBgTrans1.gameObject.SetActive(true); }
					Transform svipLevelSprite1 = t.Find("SvipSpriteBg/SvipLevelSprite");
					if (svipLevelSprite1) { svipLevelSprite1.GetComponent<UISprite>().spriteName = SvipData.svipIcon(1,itemVo.Catalog_displayTab[0]); }
					Transform svipLabelTrans1 = t.Find("SvipLabel");
					if (svipLabelTrans1) { svipLabelTrans1.gameObject.SetActive(true); }

				    Transform nolabel1 = t.Find("LabelNoSvip");
				    if (nolabel1) { nolabel1.gameObject.SetActive(true); }
				    Transform label1 = t.Find("LabelHasSvip");
				    if (label1) { label1.gameObject.SetActive(true); }

					UILabel path1 = t.Find("SvipTwo/LabelMoneyCount1").GetComponent<UILabel>();
					int svipcount = ShoppingMall_Utils.SvipCurPrice(itemVo, nIndexDay, 1);
					path1.text = svipcount.ToString();
					UISprite moneyType1 = t.Find("SvipTwo/ConMoneyType1/SpriteMoneyType").GetComponent<UISprite>();
					string spriteMoneyTypeMoneyName1 = ShoppingMall_Utils.GetMoneyType((int)x.m_currencyType);
					moneyType1.spriteName = spriteMoneyTypeMoneyName1;
					
					UILabel path21 = t.Find("SvipTwo/LabelMoneyCount2").GetComponent<UILabel>();
					int count21 = ShoppingMall_Utils.SvipCurPrice(itemVo, nIndexDay, 2);
					path21.text = count21.ToString();
					UISprite moneyType21 = t.Find("SvipTwo/ConMoneyType2/SpriteMoneyType").GetComponent<UISprite>();
					string spriteMoneyType2Name1 = ShoppingMall_Utils.GetMoneyType((int)x.m_currencyType2);
					moneyType21.spriteName = spriteMoneyType2Name1;
				}
				else
				{
					if( type == MSG_CAR_AND_UP.DressUp )
					{
						t.Find("One").SetLocalPositionY(13);
						t.Find("Two").SetLocalPositionY(13);
					}

					t.Find("SvipOne").gameObject.SetActive(false);
					t.Find("SvipTwo").gameObject.SetActive(false);

					Transform svipBgTrans1 = t.Find("SvipSpriteBg");
					if (svipBgTrans1) { svipBgTrans1.gameObject.SetActive(false); }
					Transform svipLabelTrans1 = t.Find("SvipLabel");
					if (svipLabelTrans1) { svipLabelTrans1.gameObject.SetActive(false); }
                    Transform nolabel1 = t.Find("LabelNoSvip");
                    if (nolabel1) { nolabel1.gameObject.SetActive(false); }
                    Transform label1 = t.Find("LabelHasSvip");
                    if (label1) { label1.gameObject.SetActive(false); }
				}

                
				firstSubmitButton.transform.Find("Label").GetComponent<UILabel>().text = setButtonName((int)x.m_currencyType);
				// Moves the first button back to the x recorded in Awake, undoing the centring
				// done by the single-button layouts.
				firstSubmitButton.transform.localPosition = new Vector3(bottonX, firstSubmitButton.transform.localPosition.y);
				// The second currency button is switched on only when the cart holds exactly one
				// row.
				if (_listitemVoToBuy != null && _listitemVoToBuy.Count == 1)
				{
					secondSubmitButton.SetActive(true);
				}
				secondSubmitButton.transform.Find("Label").GetComponent<UILabel>().text = setButtonName((int)x.m_currencyType2);

				EventDelegate eventDelegate = new EventDelegate(this, "onBuyItem");
				eventDelegate.parameters[0] = new EventDelegate.Parameter((int)x.m_currencyType);
				// On the Svip tab, members are charged the SvipCurPrice amount for the balance
				// check; everyone else is checked against the regular price count.
				if( itemVo.Catalog_displayTab[1] == (int)DisplayTabType.Svip && GlobalData.Instance.PlayerInfo.isSvip() )
				{
					eventDelegate.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.SvipCurPrice(itemVo,nIndexDay,1));
				}
				else
				{
					eventDelegate.parameters[1] = new EventDelegate.Parameter(count);
				}
				
				firstSubmitButton.GetComponent<UIButton>().onClick.Add(eventDelegate);

				EventDelegate eventDelegate2 = new EventDelegate(this, "onBuyItem");
				eventDelegate2.parameters[0] = new EventDelegate.Parameter((int)x.m_currencyType2);
				if( itemVo.Catalog_displayTab[1] == (int)DisplayTabType.Svip && GlobalData.Instance.PlayerInfo.isSvip() )
				{
					eventDelegate2.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.SvipCurPrice(itemVo,nIndexDay,2));
				}
				else
				{
					eventDelegate2.parameters[1] = new EventDelegate.Parameter(count2);
				}
				secondSubmitButton.GetComponent<UIButton>().onClick.Add(eventDelegate2);
			}

			else
			{
				// Single-currency layout: one price panel, the second button hidden and the first
				// button centred.
				t.Find("One").gameObject.SetActive(true);
				t.Find("Two").gameObject.SetActive(false);
				secondSubmitButton.SetActive(false);
				firstSubmitButton.transform.localPosition = new Vector3(0, firstSubmitButton.transform.localPosition.y);
				UILabel path = t.Find("One/LabelMoneyCount").GetComponent<UILabel>();
				int count = ShoppingMall_Utils.curPrice(itemVo, nIndexDay, 1);
				path.text = count.ToString();
				UISprite moneyType = t.Find("One/ConMoneyType/SpriteMoneyType").GetComponent<UISprite>();
				string spriteMoneyTypeMoneyName = ShoppingMall_Utils.GetMoneyType((int)x.m_currencyType);
				moneyType.spriteName = spriteMoneyTypeMoneyName;

				if( itemVo.Catalog_displayTab[1] == (int)DisplayTabType.Svip )
				{
					t.Find("SvipOne").gameObject.SetActive(true);
					t.Find("SvipTwo").gameObject.SetActive(false);
					if( type == MSG_CAR_AND_UP.DressUp )
					{
						t.Find("One").SetLocalPositionY(25.5f);
						t.Find("Two").SetLocalPositionY(25.5f);
					}
					Transform svipBgTrans1 = t.Find("SvipSpriteBg");
					if (svipBgTrans1) { svipBgTrans1.gameObject.SetActive(true); }
					Transform svipLevelSprite1 = t.Find("SvipSpriteBg/SvipLevelSprite");
					if (svipLevelSprite1) { svipLevelSprite1.GetComponent<UISprite>().spriteName = SvipData.svipIcon(1,itemVo.Catalog_displayTab[0]); }
					Transform svipLabelTrans1 = t.Find("SvipLabel");
					if (svipLabelTrans1) { svipLabelTrans1.gameObject.SetActive(true); }

				    Transform nolabel1 = t.Find("LabelNoSvip");
				    if (nolabel1) { nolabel1.gameObject.SetActive(true); }
				    Transform label1 = t.Find("LabelHasSvip");
				    if (label1) { label1.gameObject.SetActive(true); }

					UILabel path1 = t.Find("SvipOne/LabelMoneyCount").GetComponent<UILabel>();
					int svipcount = ShoppingMall_Utils.SvipCurPrice(itemVo, nIndexDay, 1);
					path1.text = svipcount.ToString();
					UISprite moneyType1 = t.Find("SvipOne/ConMoneyType/SpriteMoneyType").GetComponent<UISprite>();
					string spriteMoneyTypeMoneyName1 = ShoppingMall_Utils.GetMoneyType((int)x.m_currencyType);
					moneyType1.spriteName = spriteMoneyTypeMoneyName1;

					// LabelTip is optional; when present it gets a sentence comparing the regular
					// price with the member price for this option.
					if( LabelTip )
					{
						string str = string.Empty,buyday = string.Empty;
						int mainItemType = itemVo.Template_mainItemType;
						// Main item types 4, 6, 3 and 9 are sold by count (m_count); every other
						// type is sold by duration (m_validDate).
						if (mainItemType == 4 || mainItemType == 6||mainItemType == 3||mainItemType == 9)
						{
							str = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_count");
							buyday = string.Format(str,x.m_count);
						}
						else
						{
							// m_validDate is in hours: below 24 it is shown as hours, otherwise as
							// whole days, for example 72 gives 3 days and 30 gives 1. The zero
							// check below is true only when m_validDate itself is 0, and then it
							// shows the forever text or nothing, depending on the config flag.
							int nValidTime = x.m_validDate;
							if (nValidTime < 24)
							{
								buyday = nValidTime.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
							}
							else
							{
								nValidTime /= 24;
								buyday = nValidTime.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
							}
							if (nValidTime == 0)
							{
								if (GlobalConfig.IsOpenShopMallTimeLimit)
								{
									buyday = Singleton<UIText>.Instance.GetTextValue("Forever");
								}
								else
								{
									buyday = string.Empty;
								}
							}
						}

						// One of three tip texts is chosen: member with a high enough level,
						// member below the required level, or non-member.
						if( GlobalData.Instance.PlayerInfo.isSvip())
						{
							if( GlobalData.Instance.PlayerInfo.Sviplevel >= itemVo.Catalog_displayTab[0] )
							{
								LabelTip.text = ColorPresets.FormatColor(string.Format(Singleton<UIText>.Instance.GetTextValue("Text_wangjueBuy"),buyday,itemVo.Template_itemName,ShoppingMall_Utils.curPrice(itemVo, nIndexDay, 1),UtilsEx.GetMoneyStrByType((MoneyType)(itemVo.ShopItemList[nIndexDay].m_currencyType)),ShoppingMall_Utils.SvipCurPrice(itemVo, nIndexDay, 1),UtilsEx.GetMoneyStrByType((MoneyType)(itemVo.ShopItemList[nIndexDay].m_currencyType))));
							}
							else
							{
								LabelTip.text = ColorPresets.FormatColor(string.Format(Singleton<UIText>.Instance.GetTextValue("Text_wangjueBuy_LVNotEnough"),buyday,itemVo.Template_itemName,ShoppingMall_Utils.curPrice(itemVo, nIndexDay, 1),UtilsEx.GetMoneyStrByType((MoneyType)(itemVo.ShopItemList[nIndexDay].m_currencyType)),ShoppingMall_Utils.SvipCurPrice(itemVo, nIndexDay, 1),UtilsEx.GetMoneyStrByType((MoneyType)(itemVo.ShopItemList[nIndexDay].m_currencyType))));
							}
						}
						else
						{
							LabelTip.text = ColorPresets.FormatColor(string.Format(Singleton<UIText>.Instance.GetTextValue("Text_wangjueBuy_CommonUser"),buyday,itemVo.Template_itemName,ShoppingMall_Utils.curPrice(itemVo, nIndexDay, 1),UtilsEx.GetMoneyStrByType((MoneyType)(itemVo.ShopItemList[nIndexDay].m_currencyType)),ShoppingMall_Utils.SvipCurPrice(itemVo, nIndexDay, 1),UtilsEx.GetMoneyStrByType((MoneyType)(itemVo.ShopItemList[nIndexDay].m_currencyType))));
						}
					}
				}
				else
				{
					t.Find("SvipOne").gameObject.SetActive(false);
					t.Find("SvipTwo").gameObject.SetActive(false);
					if( type == MSG_CAR_AND_UP.DressUp )
					{
						t.Find("One").SetLocalPositionY(13);
						t.Find("Two").SetLocalPositionY(13);
					}
					Transform svipBgTrans1 = t.Find("SvipSpriteBg");
					if (svipBgTrans1) { svipBgTrans1.gameObject.SetActive(false); }
					Transform svipLabelTrans1 = t.Find("SvipLabel");
					if (svipLabelTrans1) { svipLabelTrans1.gameObject.SetActive(false); }

                    Transform nolabel1 = t.Find("LabelNoSvip");
                    if (nolabel1) { nolabel1.gameObject.SetActive(false); }
                    Transform label1 = t.Find("LabelHasSvip");
                    if (label1) { label1.gameObject.SetActive(false); }
				}

				EventDelegate eventDelegate = new EventDelegate(this, "onBuyItem");
				eventDelegate.parameters[0] = new EventDelegate.Parameter((int)x.m_currencyType);
				if( itemVo.Catalog_displayTab[1] == (int)DisplayTabType.Svip && GlobalData.Instance.PlayerInfo.isSvip() )
				{
					eventDelegate.parameters[1] = new EventDelegate.Parameter(ShoppingMall_Utils.SvipCurPrice(itemVo,nIndexDay,1));
				}
				else
				{
					eventDelegate.parameters[1] = new EventDelegate.Parameter(count);
				}
				firstSubmitButton.GetComponent<UIButton>().onClick.Add(eventDelegate);
				firstSubmitButton.transform.Find("Label").GetComponent<UILabel>().text = setButtonName((int)x.m_currencyType);
                
			}
			// Keyed by template id, so rows that share a template id also share one selected
			// option; updateTotalMoney and BuyItemRequest read this entry.
			dicSelectIndex[itemVo.templateId] = nIndexDay;
			updateTotalMoney();
		}
	}

    /// <summary>
    /// Turns a currency code into the submit button's text key. -1, -2 and -12 (the codes
    /// updateTotalMoney adds to the gold, diamond and cash-coupon totals) each have a buy and a
    /// gift variant, 0 gives the free text, and any other code returns null.
    /// </summary>
    private string setButtonName(int type)
    {
        string buttonName = null;
        switch (type)
        {
            case -1:
                // The gift text is used only when the shop controller exists and is in gift mode.
                if (null != ShoppingMallControl.Instance && ShoppingMallControl.Instance.IsGiveGift)
                {
                    buttonName = Singleton<UIText>.Instance.GetTextValue("金币赠送");
                }
                else
                {
                    buttonName = Singleton<UIText>.Instance.GetTextValue("金币购买");
                }
                break;
            case -2:
                if (null != ShoppingMallControl.Instance && ShoppingMallControl.Instance.IsGiveGift)
                {
                    buttonName = Singleton<UIText>.Instance.GetTextValue("钻石赠送");
                }
                else
                {
                    buttonName = Singleton<UIText>.Instance.GetTextValue("钻石购买");
                }
                break;
            case -12:
                if (null != ShoppingMallControl.Instance && ShoppingMallControl.Instance.IsGiveGift)
                {
                    buttonName = Singleton<UIText>.Instance.GetTextValue("点券赠送");
                }
                else
                {
                    buttonName = Singleton<UIText>.Instance.GetTextValue("点券购买");
                }
                break;
            case 0:
                buttonName = Singleton<UIText>.Instance.GetTextValue("免费购买");
                break;
            default:
                break;
        }
        return buttonName;
    }

    /// <summary>
    /// Removes the row and clears every recorded selection, so each remaining row falls back to
    /// option 0 the next time updateTotalMoney runs.
    /// </summary>
    void onDelItem(int nIndex)
    {
        _toBuyList.RemoveAt(nIndex);
        dicSelectIndex.Clear();
        // The rebuild is delayed through a coroutine rather than done inside the button's click
        // handler.
        StartCoroutine(toUpdateUI());
    }

    /// <summary>
    /// After 0.1 s it rebuilds everything with updateUI(list), which also resets ToggleArray to
    /// zeros, then re-enables the scroll view and returns the content position and clip offset to
    /// the top.
    /// </summary>
    IEnumerator toUpdateUI()
    {
        yield return new WaitForSeconds(0.1f);
        updateUI(_toBuyList);
        transform.Find("RootTween/Content").GetComponent<UIScrollView>().enabled = true;
        Vector3 p = transform.Find("RootTween/Content").localPosition;
        p.y = 0;
        transform.Find("RootTween/Content").localPosition = p;
        Vector2 clipOffset = transform.Find("RootTween/Content").GetComponent<UIPanel>().clipOffset;
        clipOffset.y = 0;
        transform.Find("RootTween/Content").GetComponent<UIPanel>().clipOffset = clipOffset;
    }
    /// <summary>
    /// Same as toUpdateUI but calls updateUI(), which keeps ToggleArray and the row count and only
    /// redraws rows; used after a free-mode switch.
    /// </summary>
    IEnumerator toUpdateUI2()
    {
        yield return new WaitForSeconds(0.1f);
        updateUI();
        transform.Find("RootTween/Content").GetComponent<UIScrollView>().enabled = true;
        Vector3 p = transform.Find("RootTween/Content").localPosition;
        p.y = 0;
        transform.Find("RootTween/Content").localPosition = p;
        Vector2 clipOffset = transform.Find("RootTween/Content").GetComponent<UIPanel>().clipOffset;
        clipOffset.y = 0;
        transform.Find("RootTween/Content").GetComponent<UIPanel>().clipOffset = clipOffset;
    }
    /// <summary>
    /// Called through OnItemChange for each row the wrap table shows. It hides every option
    /// checkbox, rebinds the row's toggles, delete button and free panel to this row index, and
    /// fills the option labels. It then sets the remembered toggle, and that toggle's onChange
    /// draws the prices through onDayToggleClick.
    /// </summary>
    void updateBuyItem(MallItemVo ItemVo, Transform itemTrans, int nIndex)
    {
        if (ItemVo == null || itemTrans == null)
        {
            // Logs and leaves the row as it was when the item or its transform is missing.
            D.LogError("updateBuyItem param itemVo is null, Check!");
            return;
        }

        // The delete button is hidden when one or no item remains, so the last item cannot be
        // removed from the window.
        if (_listitemVoToBuy.Count <= 1)
        {
            itemTrans.Find("ButDel").gameObject.SetActive(false);
        }

        string[] daysname = { "One", "Two", "Three" };
        UILabel[] labelDays = new UILabel[3];
        UIToggle[] toggleDays = new UIToggle[3];
        for (int i = 0; i < daysname.Length; ++i)
        {
            string path = "buyDays/checkBox" + daysname[i];
            var checkBoxTrans = itemTrans.Find(path).gameObject;
            // All three checkboxes start hidden; the loop further down shows only as many as the
            // item has options.
            checkBoxTrans.SetActive(false);
            
            objCheckBoxs[i] = checkBoxTrans;
            string pathDays = "buyDays/checkBox" + daysname[i] + "/labelDay";
            var labelDay = itemTrans.Find(pathDays).gameObject;
            labelDay.SetActive(false);
            UILabel label = itemTrans.Find(pathDays).GetComponent<UILabel>();
            labelDays[i] = label;
            string path2 = "buyDays/checkBox" + daysname[i] + "/spriteNormal";
            UIToggle toggle = itemTrans.Find(path2).GetComponent<UIToggle>();
            // Each option toggle passes row index, option index and row transform to
            // onDayToggleClick when its value changes.
            EventDelegate eventDelegate = new EventDelegate(this, "onDayToggleClick");
            eventDelegate.parameters[0] = new EventDelegate.Parameter(nIndex);
            eventDelegate.parameters[1] = new EventDelegate.Parameter(i);
            eventDelegate.parameters[2] = new EventDelegate.Parameter(itemTrans);
            toggle.onChange.Clear();
            toggle.onChange.Add(eventDelegate);

            UIButton spriteNormalButton = itemTrans.Find(path2).GetComponent<UIButton>();
            // A click on an option also calls onButtonNoFree, which leaves free mode when the row
            // was in it.
            EventDelegate eventDelegate1 = new EventDelegate(this, "onButtonNoFree");
            eventDelegate1.parameters[0] = new EventDelegate.Parameter(nIndex);
            eventDelegate1.parameters[1] = new EventDelegate.Parameter(itemTrans);
            eventDelegate1.parameters[2] = new EventDelegate.Parameter(i);
            spriteNormalButton.onClick.Clear();
            spriteNormalButton.onClick.Add(eventDelegate1);
            // Each row gets its own radio group, for example row 2 uses group 412, so checking an
            // option in one row does not uncheck options in other rows.
            toggle.group = 410 + nIndex;
            toggleDays[i] = toggle;
        }

		// Rows of free-choice items always start on the "One" panel, with all member price
		// decorations hidden.
		if( ItemVo.Catalog_displayTab[1] == 1 )
		{
			itemTrans.Find("One").gameObject.SetActive(true);
			itemTrans.Find("Two").gameObject.SetActive(false);
            itemTrans.Find("buyDays/SvipFreeTipChoose").gameObject.SetActive(true);

            ShopItemInfo info = ShopItemConfig.GetInstance().GetSvipFreeInfoByCatalogId(ItemVo.shopCatalogId);
            if( info != null )
            {
                itemTrans.Find("buyDays/SvipFreeTipChoose/labelDay").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("免费") + GetDayOrCount(ItemVo, info);
                if( type != MSG_CAR_AND_UP.DressUp )
                {
                    GameObject obj = itemTrans.Find("SvipFreeTipLabel").gameObject;
                    obj.SetActive(true);
                    if( !GlobalData.Instance.PlayerInfo.isSvip() )
                    {
                        obj.GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("Text_wangjue_NotBuy");
                    }
                    else
                    {
                        obj.GetComponent<UILabel>().text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_wangjue_CanBuyTimes"),GlobalData.Instance.PlayerInfo.Sviplevel,ItemVo.Template_itemName,GetDayOrCount(ItemVo, info), GlobalData.Instance.PlayerInfo.Sviplevel >= ItemVo.Catalog_displayTab[0] ? GetSvipFreeLimit(ItemVo.templateId) : 0 );
                    }
                }
            }
            else
            {
                itemTrans.Find("buyDays/SvipFreeTipChoose").gameObject.SetActive(false);
                if( type != MSG_CAR_AND_UP.DressUp )
                {
                    itemTrans.Find("SvipFreeTipLabel").gameObject.SetActive(false);
                }
            }

			//svip表格需要减少行距
			if( type == MSG_CAR_AND_UP.DressUp )
			{
				itemTrans.Find("One").SetLocalPositionY(13);
				itemTrans.Find("Two").SetLocalPositionY(13);
			}

			itemTrans.Find("SvipOne").gameObject.SetActive(false);
			itemTrans.Find("SvipTwo").gameObject.SetActive(false);
			Transform svipBgTrans1 = itemTrans.Find("SvipSpriteBg");
			if (svipBgTrans1) { svipBgTrans1.gameObject.SetActive(false); }
			Transform svipLabelTrans1 = itemTrans.Find("SvipLabel");
			if (svipLabelTrans1) { svipLabelTrans1.gameObject.SetActive(false); }
            Transform nolabel1 = itemTrans.Find("LabelNoSvip");
            if (nolabel1) { nolabel1.gameObject.SetActive(false); }
            Transform label1 = itemTrans.Find("LabelHasSvip");
            if (label1) { label1.gameObject.SetActive(false); }
		}





        UIGrid grid = itemTrans.Find("buyDays").GetComponent<UIGrid>();

        string butdel = "ButDel";
        // The delete delegate holds this row's index, so it is rebound on each redraw to match the
        // row's current position.
        UIButton buttonDel = itemTrans.Find(butdel).GetComponent<UIButton>();
        EventDelegate eventDelegate121 = new EventDelegate(this, "onDelItem");
        eventDelegate121.parameters[0] = new EventDelegate.Parameter(nIndex);
        buttonDel.onClick.Clear();
        buttonDel.onClick.Add(eventDelegate121);

        // One checkbox and label is shown per configured option, counted from ShopItemList.
        int nDays = ItemVo.ShopItemList.Count;
        int hasSvip = ItemVo.Template_mainItemType;
        // Same rule as in onDayToggleClick: types 4, 6, 3 and 9 show counts, and other types show
        // hours or days.
        if (hasSvip == 4 || hasSvip == 6 || hasSvip == 3 || hasSvip == 9)
        {
            for (int i = 0; i < nDays; ++i)
            {
                objCheckBoxs[i].SetActive(true);
                labelDays[i].transform.gameObject.SetActive(true);
                int nNum = ItemVo.ShopItemList[i].m_count;
                string str = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_count");
                labelDays[i].text = string.Format(str, nNum);
            }
            UILabel labelBuyDay = itemTrans.Find("labelBuyDay").GetComponent<UILabel>();
            labelBuyDay.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_buyCount");
        }
        else
        {
            for (int i = 0; i < nDays; ++i)
            {
                objCheckBoxs[i].SetActive(true);
                labelDays[i].transform.gameObject.SetActive(true);
                int nValidTime = ItemVo.ShopItemList[i].m_validDate;
                if (nValidTime < 24)
                {
                    labelDays[i].text = nValidTime.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
                }
                else
                {
                    nValidTime /= 24;
                    labelDays[i].text = nValidTime.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
                }
                if (nValidTime == 0)
                {
                    if (GlobalConfig.IsOpenShopMallTimeLimit)
                    {
                        labelDays[i].text = Singleton<UIText>.Instance.GetTextValue("Forever");
                    }
                    else
                    {
                        labelDays[i].text = string.Empty;
                    }
                }
            }
            UILabel labelBuyDay = itemTrans.Find("labelBuyDay").GetComponent<UILabel>();
            labelBuyDay.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_buyDays");
        }
        
        // Calling Set(false) then Set(true) makes the toggle fire onChange even if it was already
        // checked, so a reused row always redraws prices for the remembered option.
        if (ToggleArray == null)
        {
            toggleDays[0].Set(false);
            toggleDays[0].Set(true);
        }
        else
        {
            // The remembered option for this row decides which toggle is checked and drawn.
            toggleDays[ToggleArray[nIndex]].Set(false);
            toggleDays[ToggleArray[nIndex]].Set(true);
        }

		UILabel labelName = itemTrans.Find("LabelName").GetComponent<UILabel>();
        labelName.text = ItemVo.Template_itemName;
        TextureTemplateViewCtrl texView = itemTrans.Find("textureIcon").GetComponent<TextureTemplateViewCtrl>();
        if (texView)
        {
            texView.SetTextureById(ItemVo.templateId, true);
        }
        // The grid is repositioned after the checkbox visibility changes so the shown options
        // close up.
        grid.Reposition();
    }
    /// <summary>
    /// Sums the cost of each row's selected option into one of three totals. A row with no recorded
    /// selection gets option 0. Each row adds to at most one total, the first currency matched, and
    /// UseGold decides the order of the checks. Example: option currencies -2 and -1 go to the
    /// diamond total from slot 1 when UseGold is false, or to the gold total from slot 2 when it is
    /// true.
    /// </summary>
    void updateTotalMoney()
    {
        int listSize = _toBuyList.Count;         //list size
        nTotalCASHCOUPON = 0;
        nTotalDIAMOND = 0;
        nTotalGOLD = 0;
        for (int i=0; i<listSize; i++)
        {
            int templateId = _toBuyList[i].mallItemVo.templateId;
            if (dicSelectIndex.ContainsKey(templateId) == false)
            {
                // Adding a default of 0 ensures the lookup below always succeeds and lets
                // BuyItemRequest index dicSelectIndex for every row.
                dicSelectIndex.Add(templateId,0);
            }
            if (true == dicSelectIndex.ContainsKey(templateId))
            {
                int NowSelectedIndex = dicSelectIndex[templateId];
                MallItemVo item = _toBuyList[i].mallItemVo;
                // This local holds the row's free flag and hides the window's type field inside
                // the loop.
                int type = _toBuyList[i].free;

                // Rows without purchase options add nothing to any total.
                if (null == item.ShopItemList || item.ShopItemList.Count <= 0)
                {
                    continue;
                }
                ShopItemInfo tempShopItem = item.ShopItemList[NowSelectedIndex];
                int money = 0;
                if(UseGold)
                {
                    if (tempShopItem.m_currencyType == -1)
                    {
                        money = GetMoney(tempShopItem, 1,item,type);
                        nTotalGOLD += money;
                    }
                    else if (tempShopItem.m_currencyType2 == -1)
                    {
                        money = GetMoney(tempShopItem, 2, item,type);
                        nTotalGOLD += money;
                    }
                    else if (tempShopItem.m_currencyType == -2)
                    {
                        money = GetMoney(tempShopItem, 1, item,type);
                        nTotalDIAMOND += money;
                    }
                    else if (tempShopItem.m_currencyType2 == -2)
                    {
                        money = GetMoney(tempShopItem, 2,item,type);
                        nTotalDIAMOND += money;
                    }
                    else if (tempShopItem.m_currencyType == -12)
                    {
                        money = GetMoney(tempShopItem, 1,item,type);
                        nTotalCASHCOUPON += money;
                    }
                    else if (tempShopItem.m_currencyType2 == -12)
                    {
                        money = GetMoney(tempShopItem, 2,item,type);
                        nTotalCASHCOUPON += money;
                    }
                }
                else
                {
                    if (tempShopItem.m_currencyType == -2)
                    {
                        money = GetMoney(tempShopItem, 1,item,type);
                        nTotalDIAMOND += money;
                    }
                    else if (tempShopItem.m_currencyType2 == -2)
                    {
                        money = GetMoney(tempShopItem, 2,item,type);
                        nTotalDIAMOND += money;
                    }
                    else if (tempShopItem.m_currencyType == -12)
                    {
                        money = GetMoney(tempShopItem, 1,item,type);
                        nTotalCASHCOUPON += money;
                    }
                    else if (tempShopItem.m_currencyType2 == -12)
                    {
                        money = GetMoney(tempShopItem, 2,item,type);
                        nTotalCASHCOUPON += money;
                    }
                    else if (tempShopItem.m_currencyType == -1)
                    {
                        money = GetMoney(tempShopItem, 1,item,type);
                        nTotalGOLD += money;
                    }
                    else if (tempShopItem.m_currencyType2 == -1)
                    {
                        money = GetMoney(tempShopItem, 2,item,type);
                        nTotalGOLD += money;
                    }
                }
               
            }
        }
        // Diamond total goes to labelMoneyCount; gold and cash coupon have their own labels.
        labelMoneyCount.text = nTotalDIAMOND.ToString();
        GoldlabelMoneyCount.text = nTotalGOLD.ToString();
        CASHCOUPONlabelMoneyCount.text = nTotalCASHCOUPON.ToString();
    }
    private int nTotalNeedMoney = 0;
	/// <summary>
	/// Static and overwritten by each createPurchaseCarAndDressWindow call, so the most recently
	/// created window's values are the ones onReceiveBuyItemListDone uses.
	/// </summary>
	private static bool isFromExpireView = false;
	private static int ExpireViewId = 0;

    /// <summary>
    /// Price of one currency slot of an option as counted in the totals. Free-claim rows cost 0.
    /// The discount applies when a member meets the level on the Svip tab or when the catalog is in
    /// its discount time, and it rounds up. Example: 199 needed at Catalog_Discount 80 gives 159.2,
    /// rounded to 160.
    /// </summary>
    int GetMoney(ShopItemInfo tempShopItem, int moneyNo, MallItemVo item, int type)
    {
        // 免费 不需要改钱
		if( item.Catalog_displayTab[1] == 1 && type == 1 )
		{
			return (int)0;
		}

		bool isSvipDiscount = false;
		if( item.Catalog_displayTab[1] == (int)DisplayTabType.Svip && GlobalData.Instance.PlayerInfo.isSvip() )
		{
			if( GlobalData.Instance.PlayerInfo.Sviplevel >= item.Catalog_displayTab[0] )
			{
				isSvipDiscount = true;
			}
		}

        // The promotion window sets the same flag, so a promotion uses the same Catalog_Discount
        // percentage as the member discount.
        if ( ShoppingMall_Utils.CheckIsInDiscountTime(item.Catalog_proBeginTime, item.Catalog_proEndTime, item.Catalog_displayTab[1]) )
        {
			isSvipDiscount = true;
        }

        if (moneyNo == 1)
        {
			return isSvipDiscount ? Mathf.CeilToInt( tempShopItem.m_currencyNeeded * item.Catalog_Discount / 100.0f ) : tempShopItem.m_currencyNeeded;
		
		}
        else if (moneyNo == 2)
        {
			return isSvipDiscount ? Mathf.CeilToInt( tempShopItem.m_currencyNeeded2 * item.Catalog_Discount / 100.0f ) : tempShopItem.m_currencyNeeded2;
        }
        // Any moneyNo other than 1 or 2 costs 0.
        return 0;
    }

    /// <summary>
    /// Full rebuild for a new or shortened list. It sets title and button texts by gift mode, turns
    /// scrolling on only above two rows, and picks the submit buttons for a single row. It then
    /// resets ToggleArray, stores the list, sets the wrap table's row count and recalculates
    /// totals.
    /// </summary>
    void updateUI(List<MsgBoxPuchaseItem> listitemVoToBuy)
    {
        // A null or empty list leaves the whole window as it is.
        if (listitemVoToBuy == null)
        {
            return;
        }
        if (listitemVoToBuy.Count == 0)
        {
            return;
        }
        GameObject firstSubmitButton = transform.Find("RootTween/Template/BuyButton/ButtonSubmit1").gameObject;
        GameObject secondSubmitButton = transform.Find("RootTween/Template/BuyButton/ButtonSubmit2").gameObject;
        
        if ( null == ShoppingMallControl.Instance )
        {
            if (labelTitle != null)
            {
				labelTitle.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_LabelTitle");
            }
            labelbtnSubmit.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_ButtonSubmit_Label");
        }
        else if(ShoppingMallControl.Instance.IsGiveGift)
        {
            if (labelTitle != null)
            {
                labelTitle.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateUI_giveSure");
            }
            labelbtnSubmit.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateUI_sureGive");
        }
        else
        {
            if (labelTitle != null)
            {
				labelTitle.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_LabelTitle");
            }
            labelbtnSubmit.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_ButtonSubmit_Label");
        }
        int listCount = listitemVoToBuy.Count;
        // Scrolling stays off for one or two rows.
        if (listCount <= 2)
        {
            scrollView.enabled = false;
        }
        else
        {
            scrollView.enabled = true;
        }
        Transform itemTrans = transform.Find(sItemBase + "0");
        GameObject objDel = itemTrans.Find("ButDel").gameObject;
        // A single row uses the per-currency submit buttons and hides the shared ButtonSubmit and
        // TotalPrice; multiple rows hide the per-currency buttons and show the delete button.
        if(listCount == 1)
        {
            objDel.SetActive(false);
            
            // Whether a second currency button is shown depends on the first option of the only
            // item.
            if(listitemVoToBuy[0].mallItemVo.ShopItemList!=null && listitemVoToBuy[0].mallItemVo.ShopItemList.Count>0)
            {
                if(listitemVoToBuy[0].mallItemVo.ShopItemList[0].m_currencyType2 != 0)
                {
                    firstSubmitButton.SetActive(true);
                    secondSubmitButton.SetActive(true);
                }
                else
                {
                    firstSubmitButton.transform.localPosition = new Vector3(0, firstSubmitButton.transform.localPosition.y);
                    firstSubmitButton.SetActive(true);
                    secondSubmitButton.SetActive(false);
                }
            }
            else
            {
                firstSubmitButton.transform.localPosition = new Vector3(0, firstSubmitButton.transform.localPosition.y);
                firstSubmitButton.SetActive(true);
                secondSubmitButton.SetActive(false);
            }
            transform.Find("RootTween/Template/BuyButton/ButtonSubmit").gameObject.SetActive(false);
            transform.Find("RootTween/TotalPrice").gameObject.SetActive(false);
        }
        else
        {
            firstSubmitButton.SetActive(false);
            secondSubmitButton.SetActive(false);
            objDel.SetActive(true);
        }

        // ToggleArray must hold one entry per row before ItemCount is set, because updateBuyItem
        // indexes it by row.
        ToggleArray.Clear();
        for (int i = 0; i < listCount; ++i)
        {
            ToggleArray.Add(0);
        }

        _listitemVoToBuy = listitemVoToBuy;
        wrapTable.ItemCount = listCount;
        updateTotalMoney();
    }

    /// <summary>
    /// Redraw without changing rows: it keeps ToggleArray and _listitemVoToBuy and uses WrapValue
    /// to refresh the visible rows. It relies on an earlier updateUI(list) having set
    /// _listitemVoToBuy.
    /// </summary>
    void updateUI()
    {
        GameObject firstSubmitButton = transform.Find("RootTween/Template/BuyButton/ButtonSubmit1").gameObject;
        GameObject secondSubmitButton = transform.Find("RootTween/Template/BuyButton/ButtonSubmit2").gameObject;

        if (null == ShoppingMallControl.Instance)
        {
            if (labelTitle != null)
            {
                labelTitle.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_LabelTitle");
            }
            labelbtnSubmit.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_ButtonSubmit_Label");
        }
        else if (ShoppingMallControl.Instance.IsGiveGift)
        {
            if (labelTitle != null)
            {
                labelTitle.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateUI_giveSure");
            }
            labelbtnSubmit.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateUI_sureGive");
        }
        else
        {
            if (labelTitle != null)
            {
                labelTitle.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_LabelTitle");
            }
            labelbtnSubmit.text = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_RootTween_Template_ButtonSubmit_Label");
        }
        int listCount = _listitemVoToBuy.Count;
        if (listCount <= 2)
        {
            scrollView.enabled = false;
        }
        else
        {
            scrollView.enabled = true;
        }
        Transform itemTrans = transform.Find(sItemBase + "0");
        GameObject objDel = itemTrans.Find("ButDel").gameObject;
        if (listCount == 1)
        {
            objDel.SetActive(false);

            if (_listitemVoToBuy[0].mallItemVo.ShopItemList != null && _listitemVoToBuy[0].mallItemVo.ShopItemList.Count > 0)
            {
                if (_listitemVoToBuy[0].mallItemVo.ShopItemList[0].m_currencyType2 != 0)
                {
                    firstSubmitButton.SetActive(true);
                    secondSubmitButton.SetActive(true);
                }
                else
                {
                    firstSubmitButton.transform.localPosition = new Vector3(0, firstSubmitButton.transform.localPosition.y);
                    firstSubmitButton.SetActive(true);
                    secondSubmitButton.SetActive(false);
                }
            }
            else
            {
                firstSubmitButton.transform.localPosition = new Vector3(0, firstSubmitButton.transform.localPosition.y);
                firstSubmitButton.SetActive(true);
                secondSubmitButton.SetActive(false);
            }
            transform.Find("RootTween/Template/BuyButton/ButtonSubmit").gameObject.SetActive(false);
            transform.Find("RootTween/TotalPrice").gameObject.SetActive(false);
        }
        else
        {
            firstSubmitButton.SetActive(false);
            secondSubmitButton.SetActive(false);
            objDel.SetActive(true);
        }

        wrapTable.WrapValue();
        updateTotalMoney();
    }

    /// <summary>
    /// Wrap table callback; it does nothing until the first updateUI(list) has stored the list.
    /// </summary>
    void OnItemChange(int index, Transform obj)
    {
        if (_listitemVoToBuy == null)
        {
            return;
        }
        updateBuyItem(_listitemVoToBuy[index].mallItemVo, obj.transform, index);
    }

	/// <summary>
	/// Returns the option's amount text: a formatted count for types 4, 6, 3 and 9, otherwise hours
	/// below 24, whole days from 24 up, and the forever text or empty string when the duration is
	/// 0.
	/// </summary>
	public string GetDayOrCount( MallItemVo itemVo, ShopItemInfo tempShopItem )
    {
		string path = string.Empty,buyday = string.Empty;
		int mainItemType = itemVo.Template_mainItemType;
		if (mainItemType == 4 || mainItemType == 6||mainItemType == 3||mainItemType == 9)
		{
			path = Singleton<UIText>.Instance.GetTextValue("MsgBoxPuchaseCarAndDressUp_updateBuyItem_count");
			buyday = string.Format(path,tempShopItem.m_count);
		}
		else
		{
			int nValidTime = tempShopItem.m_validDate;
			if (nValidTime < 24)
			{
				buyday = nValidTime.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
			}
			else
			{
				nValidTime /= 24;
				buyday = nValidTime.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
			}
			if (nValidTime == 0)
			{
				if (GlobalConfig.IsOpenShopMallTimeLimit)
				{
					buyday = Singleton<UIText>.Instance.GetTextValue("Forever");
				}
				else
				{
					buyday = string.Empty;
				}
			}
		}
        return buyday;
    }

    /// <summary>
    /// Entry point after the prefab is instantiated. It clears earlier selections, copies the list
    /// keeping only the first entry for each shopCatalogId (ids 5, 7, 5 become 5, 7), and fills the
    /// single-item header when exactly one entry remains. It then rebuilds the rows through
    /// updateUI.
    /// </summary>
    public void SetBuyInfo(List<MsgBoxPuchaseItem> toBuyList )
    {
        if (toBuyList == null)
        {
            D.LogError("SetBuyInfo Param toBuyList is null, Check!");
            return;
        }
        dicSelectIndex.Clear();
        _toBuyList.Clear();
        int maxIndex = toBuyList.Count;
        for (int i=0; i<maxIndex; i++)
        {
            bool isExist = false;
            foreach (var temp in _toBuyList)
            {
                if (temp.mallItemVo.shopCatalogId == toBuyList[i].mallItemVo.shopCatalogId)
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                _toBuyList.Add(toBuyList[i]);
            }
        }
        // The texture, title, description and car-performance lookups run only when one entry
        // remains after duplicates are removed.
        if (_toBuyList.Count == 1)
        {
            var texView = transform.FindChild("RootTween/textureIcon").GetComponent<TextureTemplateViewCtrl>();
            texView.SetTextureById(_toBuyList[0].mallItemVo.templateId, true);

            var label = transform.FindChild("RootTween/LabelTitle").GetComponent<UILabel>();
            label.text = _toBuyList[0].mallItemVo.Template_itemName;

            var labelDes = transform.FindChild("RootTween/Template/LabelDescribe").GetComponent<UILabel>();
            labelDes.text = _toBuyList[0].mallItemVo.Template_description;

            if (_toBuyList[0].mallItemVo.Template_mainItemType == 1)
            {
                CarVO carVo = new CarVO(_toBuyList[0].mallItemVo.templateId);
                var carViewCtrl = transform.FindChild("RootTween/CarDevicePerformances").GetComponent<CarPerformanceViewCtrl>();
                carViewCtrl.Init(carVo);
            }
        }
        updateUI(_toBuyList);
    }

    /// <summary>
    /// Normal close path: it plays the hide tween first when there is one, then finishes in
    /// onCloseIndeed.
    /// </summary>
    public void onClose()
    {
        if (hideTween)
        {
            hideTween.onAllFinished = new EventDelegate.Callback(onCloseIndeed);
            hideTween.Play(true);
        }
        else
        {
            onCloseIndeed();
        }
    }

    /// <summary>
    /// Runs the close callback once, detaches both tweens' finish callbacks, leaves gift mode on
    /// the shop controller and destroys the window.
    /// </summary>
    void onCloseIndeed()
    {
        // Unity's overloaded null check also returns early when the object has already been
        // destroyed.
        if (gameObject == null)
        {
            return;
        }
        if (onCloseCallBack != null)
        {
            onCloseCallBack();
            onCloseCallBack = null;
        }
        if (showTween)
        {
            showTween.onAllFinished = null;
            showTween = null;
        }
        if (hideTween)
        {
            hideTween.onAllFinished = null;
            hideTween = null;
        }
        if (ShoppingMallControl.Instance != null)
        {
            ShoppingMallControl.Instance.IsGiveGift = false;
        }
        Destroy(transform.gameObject);
    }

    public void setCloseCallBack(System.Action callBack)
    {
        if (callBack != null)
        {
            onCloseCallBack = callBack;
        }
    }

    /// <summary>
    /// Close path after a successful purchase; it ends in onBuyItemTweenDone instead of
    /// onCloseIndeed.
    /// </summary>
    public void onBuyItemFinish()
    {
        if (hideTween)
        {
            hideTween.onAllFinished = new EventDelegate.Callback(onBuyItemTweenDone);
            hideTween.Play(true);
        }
        else
        {
            onBuyItemTweenDone();
        }
    }

    void onBuyItemTweenDone()
    {
        if (gameObject == null)
        {
            return;
        }
        // Shows the purchase-result tip for the results stored by onReceiveBuyItemListDone before
        // destroying the window.
        ShoppingMall_Utils.ShowBuyItemTip(_listItem);
        Destroy(transform.gameObject);
    }

    /// <summary>
    /// Bound to each option click. It does nothing for rows not in free mode; otherwise it hides
    /// the select sprites, clears the free flag, remembers the clicked option and redraws rows
    /// through toUpdateUI2.
    /// </summary>
    public void onButtonNoFree(int index, Transform tranItem,int nIndexDay)
    {
        if (_toBuyList[index].free == 0)
        {
            return;
        }

		string[] daysname = {"One","Two","Three"};
		for (int i=0; i<daysname.Length; i++)
		{
			string path3 = "buyDays/checkBox" + daysname[i] + "/spriteSelect";
			
			tranItem.Find(path3).GetComponent<UISprite>().alpha = 0.0f;
		}
		_toBuyList[index].free = 0;
		ToggleArray[index] = nIndexDay;

        StartCoroutine(toUpdateUI2());
    }
    /// <summary>
    /// Switches the row's free flag between 0 and 1, then redraws rows so the free or paid layout
    /// and the totals follow.
    /// </summary>
    public void onButtonFree(int index = 0)
    {
        _toBuyList[index].free = (_toBuyList[index].free == 0) ? 1 : 0;

        StartCoroutine(toUpdateUI2());

    }
    /// <summary>
    /// Bound to the submit buttons. Three membership checks run in order: paid catalog items for
    /// non-members, free claims with no level or count left, and level requirements. Each joins the
    /// blocked item names with '、', shows a message box and stops. Only then are balances checked,
    /// and the request is sent through BuyItemRequest.
    /// </summary>
    public void onBuyItem(int Types = 0, int MoneyNeed = 0)
    {	
		// 王爵限制
		List<MallItemVo> ItemList = new List<MallItemVo>();
		for( int i = 0; i < _toBuyList.Count; i ++ )
		{
			// SvipGrade 0 blocks items whose tab is none of UnSale, Svip or SvipFree, and also
			// SvipFree items that are set to a free claim.
			if( GlobalData.Instance.PlayerInfo.SvipGrade == 0 && 
				_toBuyList[i].mallItemVo.Catalog_displayTab[1] != (int)DisplayTabType.UnSale &&
				_toBuyList[i].mallItemVo.Catalog_displayTab[1] != (int)DisplayTabType.Svip &&
				_toBuyList[i].mallItemVo.Catalog_displayTab[1] != (int)DisplayTabType.SvipFree  )
			{
				ItemList.Add(_toBuyList[i].mallItemVo);
			}
			if( GlobalData.Instance.PlayerInfo.SvipGrade == 0 &&
				_toBuyList[i].mallItemVo.Catalog_displayTab[1] == (int)DisplayTabType.SvipFree &&
				_toBuyList[i].free == 1 )
			{
				ItemList.Add(_toBuyList[i].mallItemVo);
			}
		}
		if( ItemList.Count > 0 )
		{
			string str = string.Empty; 
			if( ItemList.Count == 1 )
			{
				str = ItemList[0].Template_itemName;
			}
			else
			{
				str = ItemList[0].Template_itemName;
				for( int i = 1; i < ItemList.Count; i ++ )
				{
					str += '、' + ItemList[i].Template_itemName;
				}
			}

			// Choosing Ok in this box opens the recharge scene; any other answer just dismisses
			// it.
			MsgBox.Show(string.Format(Singleton<UIText>.Instance.GetTextValue("您购物车中的[FBAB23]{0}[-]为王爵专属物品，您不是王爵成员，暂时无法购买"),str),Singleton<UIText>.Instance.GetTextValue("开通王爵"),( callback ) => {
				   if( callback == MsgBoxEvent.Ok )
				   {
					   Singleton<SceneManager>.Instance.AutoPush(SceneId.Recharge,6); 
				   }
			     });

			return ;
		}

		// 王爵免费限制
		ItemList = new List<MallItemVo>();
		for( int i = 0; i < _toBuyList.Count; i ++ )
		{
			if( _toBuyList[i].free == 1 && _toBuyList[i].mallItemVo.Catalog_displayTab[1] == (int)DisplayTabType.SvipFree )
			{
				// A free claim is blocked when the player's level is below Catalog_displayTab[0]
				// or GetSvipFreeLimit reports no claims left.
				if( GlobalData.Instance.PlayerInfo.Sviplevel < _toBuyList[i].mallItemVo.Catalog_displayTab[0] ||
				    GetSvipFreeLimit( _toBuyList[i].mallItemVo.templateId ) <= 0 )
				{
					ItemList.Add(_toBuyList[i].mallItemVo);
				}
			}
		}
		if( ItemList.Count > 0 )
		{
			string str = string.Empty; 
			if( ItemList.Count == 1 )
			{
				str = ItemList[0].Template_itemName;
			}
			else
			{
				str = ItemList[0].Template_itemName;
				for( int i = 1; i < ItemList.Count; i ++ )
				{
					str += '、' + ItemList[i].Template_itemName;
				}
			}

			MsgBox.Show(string.Format(Singleton<UIText>.Instance.GetTextValue("您购物车中的[FBAB23]{0}[-]暂无可用免费购买次数，暂时无法购买"),str));

			return ;
		}

		// 王爵等级限制
		ItemList = new List<MallItemVo>();
		for( int i = 0; i < _toBuyList.Count; i ++ )
		{
			// Level check for items on tabs other than SvipFree, Svip and UnSale.
			if( GlobalData.Instance.PlayerInfo.Sviplevel < _toBuyList[i].mallItemVo.Catalog_displayTab[0] && 
				_toBuyList[i].mallItemVo.Catalog_displayTab[1] != (int)DisplayTabType.SvipFree &&
			    _toBuyList[i].mallItemVo.Catalog_displayTab[1] != (int)DisplayTabType.Svip &&
			    _toBuyList[i].mallItemVo.Catalog_displayTab[1] != (int)DisplayTabType.UnSale )
			{
				ItemList.Add(_toBuyList[i].mallItemVo);
			}
		}
		if( ItemList.Count > 0 )
		{
			string str = string.Empty; 
			if( ItemList.Count == 1 )
			{
				str = ItemList[0].Template_itemName;
			}
			else
			{
				str = ItemList[0].Template_itemName;
				for( int i = 1; i < ItemList.Count; i ++ )
				{
					str += '、' + ItemList[i].Template_itemName;
				}
			}
			
			MsgBox.Show(string.Format(Singleton<UIText>.Instance.GetTextValue("您尚未达到可够买王爵等级，暂时无法购买[FBAB23]{0}[-]"),str));

			return ;
		}


        // A MoneyNeed of 0 (multi-row or free buttons) checks the per-currency totals; Types 0
        // checks all three currencies, and a single code checks only that currency.
        if (MoneyNeed == 0)  //judge money
        {
            if (Types == 0 || Types == -2)
            {
                // Passed to the diamond check; when invoked it sets UseGold to false for a diamond
                // purchase and sends the request with Types 0.
                System.Action actionBuyNow = new System.Action(() =>
                {
                    if (Types == -2)
                    {
                        UseGold = false;
                    }
                    BuyItemRequest(0);
                });
                // A zero total skips the check, so currencies the cart does not use never block
                // the purchase.
                if (nTotalDIAMOND > 0 && !UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, nTotalDIAMOND, true, actionBuyNow))
                {
                    return;
                }
            }

            if (Types == 0 || Types == -12)
            {
                if (nTotalCASHCOUPON > 0 && !UtilsEx.HasEnoughMoney(MoneyType.CASHCOUPON, nTotalCASHCOUPON))
                {
                    return;
                }
            }

            if (Types == 0 || Types == -1)
            {
                if (nTotalGOLD > 0 && !UtilsEx.HasEnoughMoney(MoneyType.GOLD, nTotalGOLD))
                {
                    return;
                }
               
            }
         
            BuyItemRequest(Types);
        }
        else
        {
            if (Types == 0 || Types == -2)
            {
                System.Action actionBuyNow = new System.Action(() =>
                {
                    if (Types == -2 )
                    {
                        UseGold = false;
                    }
                    BuyItemRequest(0);
                });
                if (MoneyNeed > 0 && !UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, MoneyNeed, true ,actionBuyNow))
                {
                    return;
                }
            }
            if (Types == 0 || Types == -12)
            {
                if (MoneyNeed > 0 && !UtilsEx.HasEnoughMoney(MoneyType.CASHCOUPON, MoneyNeed ))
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
          
            BuyItemRequest(Types);
        }
        
    }

    /// <summary>
    /// Builds four parallel lists, one entry per row: shop item id, template id, quantity 1 and
    /// free flag. Rows in free mode use the free-purchase config instead of the selected option. It
    /// then subscribes the matching response handler, sends a buy or gift request and shows the
    /// loading indicator.
    /// </summary>
    public void BuyItemRequest(int Types = 0)
    {
        MallItemVo item = _toBuyList[0].mallItemVo;
        Action callBack = onClose;

        int size = _toBuyList.Count;

        List<int> listShopId = new List<int>();
        List<int> listIdxShopItem = new List<int>();
        List<int> listCount = new List<int>();
        List<int> free = new List<int>();
        for (int nIndexItem = 0; nIndexItem < size; ++nIndexItem)
        {
            MallItemVo targetItem = _toBuyList[nIndexItem].mallItemVo;

            // Indexing dicSelectIndex assumes an entry for every paid row's template id;
            // updateTotalMoney adds those entries.
            ShopItemInfo tempShopItem = _toBuyList[nIndexItem].free == 0 ? 
                                                                targetItem.ShopItemList[dicSelectIndex[targetItem.templateId]] : 
                                                                ShopItemConfig.GetInstance().GetSvipFreeInfoByCatalogId( targetItem.shopCatalogId );

            listShopId.Add(tempShopItem.m_shopItemId);
            listIdxShopItem.Add(tempShopItem.m_templateId);
            
			free.Add( _toBuyList[nIndexItem].free );
			
			listCount.Add(1);
            
        }

		// Without a shop controller, or when it is not in gift mode, a normal purchase is sent.
		if (null == ShoppingMallControl.Instance)
		{
			ShoppingMallAction.Instance.onReceiveBuyItemListDone += onReceiveBuyItemListDone;
			ShoppingMallSend.OnBuyItems(listShopId, listIdxShopItem, listCount ,free, UseGold, true, Types);
            Loading.ShowSimple();
		}
		else if (!ShoppingMallControl.Instance.IsGiveGift)
		{
			ShoppingMallAction.Instance.onReceiveBuyItemListDone += onReceiveBuyItemListDone;
			ShoppingMallSend.OnBuyItems(listShopId, listIdxShopItem, listCount, free, UseGold, true, Types);
            Loading.ShowSimple();
		}
		else
        {
            // The gift recipient's id, name and message are read from the MsgBoxGiveGift instance.
            int nToPlayerId = MsgBoxGiveGift.Instance.ToPlayerId;
            string sToPlayerName = MsgBoxGiveGift.Instance.ToPlayerName;
            string sToGiveWords = MsgBoxGiveGift.Instance.ToGiveWords;
            ShoppingMallAction.Instance.onReceiveSendGiftDone += onReceiveSendGiftDone;
			ShoppingMallSend.OnGiveAsGift(listShopId, listIdxShopItem, listCount, free, nToPlayerId, sToPlayerName, sToGiveWords, UseGold, true, Types);
            Loading.ShowSimple();
        }

    }
    /// <summary>
    /// Results from the last purchase response, kept for the tip shown after the close tween.
    /// </summary>
    List<ItemBuyResult> _listItem = new List<ItemBuyResult>();

    public void SetVisable(bool bVisible)
    {
        transform.gameObject.SetActive(bVisible);
    }

    /// <summary>
    /// Unsubscribes itself so a later gift response does not run it twice, then hides the loading
    /// indicator and closes.
    /// </summary>
    public void onReceiveSendGiftDone()
    {
        ShoppingMallAction.Instance.onReceiveSendGiftDone -= onReceiveSendGiftDone;
		Loading.DismissSimple();

        onReceiveSendGiftTween();
    }

    public void onReceiveSendGiftTween()
    {
        if (hideTween)
        {
            hideTween.onAllFinished = new EventDelegate.Callback(onReceiveSendGiftTweenFinish);
            hideTween.Play(true);
        }
        else
        {
            onReceiveSendGiftTweenFinish();
        }
    }

    /// <summary>
    /// Shows the success toast, leaves gift mode and destroys the window.
    /// </summary>
    void onReceiveSendGiftTweenFinish()
    {
        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("SendItemSuccess"), 0.5f, ToastMark.correct);
        ShoppingMallControl.Instance.IsGiveGift = false;
        Destroy(transform.gameObject);
    }

    /// <summary>
    /// Purchase response: it unsubscribes, removes the expiry entry when the window came from the
    /// expire view, plays the buy sound and hides the loading indicator. It also forwards the
    /// results to the account-limit listeners and stores them for the closing tip.
    /// </summary>
    public void onReceiveBuyItemListDone(List<ItemBuyResult> listItem)
    {
        ShoppingMallAction.Instance.onReceiveBuyItemListDone -= onReceiveBuyItemListDone;

        if (isFromExpireView)
        {
            ExpireViewData.Instance.RemoveId(ExpireViewId);
        }
        
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sfx_menu_buy");
		

        
		Loading.DismissSimple();

        GlobalConfig.isSomethingChanged = false;

        ShoppingMallAction.Instance.onReceiveLimitByAccountNoticeDone.Invoke(listItem);
        List<ObtainItemData> reObtainGoodsData = new List<ObtainItemData>();
        for (int i = 0; i < listItem.Count; ++i)
        {
            ObtainItemData temp = new ObtainItemData();
            temp.nTemplateId = listItem[i].templateId;
            temp.nCount = listItem[i].nCount;
            temp.nDays = listItem[i].nValidTime;
            reObtainGoodsData.Add(temp);
        }

        _listItem = listItem;
        int templateId = _toBuyList[0].mallItemVo.templateId;
        // When the first row's template id is between 27200 and 27214, the window is hidden and
        // GetObtainGoods runs after 0.2 s instead of the normal close tween.
        if (templateId >= 27200 && templateId <= 27214)
        {
            SetVisable(false);
            Singleton<GlobalDelegate>.Instance.View.CallDelay(GetObtainGoods, 0.2f);
        }
        else
        {
            onBuyItemFinish();
        }
    }

    /// <summary>
    /// Queues an obtain message for the first row's template with a count of 1.
    /// </summary>
    private void GetObtainGoods()
    {
        int templateId = _toBuyList[0].mallItemVo.templateId;
        List<ObtainItemData> reObtainGoodsData = new List<ObtainItemData>();
        ObtainItemData temp = new ObtainItemData();
        temp.nTemplateId = templateId;
        temp.nCount = 1;
        reObtainGoodsData.Add(temp);
        WindowPriorityMessageQueue.SendItemObtainMessage(reObtainGoodsData);
    }
    /// <summary>
    /// Static factory. It records the expire-view values, picks the prefab by item count and type,
    /// and builds the cart entries with their initial free flags. It then loads the prefab
    /// asynchronously and shows the loading indicator until the load callback runs.
    /// </summary>
    public static void createPurchaseCarAndDressWindow( List<MallItemVo> toBuyList, Transform parent,int free = 0,bool isFromExpireView = false,int ExpireViewId = 0 )
    {
		// These statics are written before the null check, so even a rejected call replaces the
		// values from an earlier window.
		MsgBoxPuchaseCarAndDressUp.isFromExpireView = isFromExpireView;
		MsgBoxPuchaseCarAndDressUp.ExpireViewId = ExpireViewId;
        if (toBuyList == null)
        {
            D.LogError("createPurchaseCarAndDressWindow:toBuyList is nul;");
            return;
        }
        if (null != parent)
        {
            tranParent = parent;
        }
        string path = null;
        if (toBuyList.Count == 1)
        {
            if (toBuyList[0].Template_mainItemType == 1)
            {
                path = strPathCar;
            }
            else
            {
                path = strPathDress;
            }
        }
        else
        {
            path = strPath;
        }

        Loading.ShowSimple();

		List<MsgBoxPuchaseItem> _toBuyList = new List<MsgBoxPuchaseItem>();
		for( int i = 0; i < toBuyList.Count; i ++ )
		{
			if( toBuyList[i].Catalog_displayTab[1] == 1 )
			{
				// The free count is 0 when the player's level is below the item's required level
				// in Catalog_displayTab[0].
				int freeCount = GlobalData.Instance.PlayerInfo.Sviplevel >= toBuyList[i].Catalog_displayTab[0] ? GetSvipFreeLimit( toBuyList[i].templateId ) : 0;

				ShopItemInfo sviptoBuy = ShopItemConfig.GetInstance().GetSvipFreeInfoByCatalogId( toBuyList[i].shopCatalogId );

				// Since && binds tighter than ||, this reads as (claims left and free config
				// present) or no paid options at all; either case starts the row in free mode.
				if ( freeCount > 0 && null != sviptoBuy || toBuyList[i].ShopItemList.Count <= 0)
				{
					_toBuyList.Add( new MsgBoxPuchaseItem(toBuyList[i],1) );
				}
				else
				{
					_toBuyList.Add( new MsgBoxPuchaseItem(toBuyList[i],0) );
				}
			}
			else
			{
				_toBuyList.Add( new MsgBoxPuchaseItem(toBuyList[i],0) );
			}
		}
        // In the load callback, the copy is instantiated, filled through SetBuyInfo, subscribed to
        // scene changes, parented and scaled to one.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (go, extra) =>
        {
            // instantiate the loaded resource.
			GameObject win = Instantiate(go) as GameObject;
            MsgBoxPuchaseCarAndDressUp ctrl = win.transform.GetComponent<MsgBoxPuchaseCarAndDressUp>();
            if (ctrl)
            {
			   ctrl.SetBuyInfo( _toBuyList );
				// Removing before adding keeps exactly one RemoveShowed subscription for this
				// window.
				SceneManager.OnChange -= ctrl.RemoveShowed;
				SceneManager.OnChange += ctrl.RemoveShowed;
            }
            if (parent)
            {
                win.transform.parent = parent;
            }
            // reset properties.
            win.transform.localScale = Vector3.one;
            Loading.DismissSimple();
        }, null);
    }


    /// <summary>
    /// Changes the currency order updateTotalMoney uses and recalculates the totals at once.
    /// </summary>
    public void OnUseGold(bool setting)
    {
        UseGold = setting;
        updateTotalMoney();
    }
	/// <summary>
	/// Also sent with every buy or gift request; the diamond fallback action in onBuyItem sets it
	/// to false.
	/// </summary>
	bool UseGold = false;
	int nTotalCASHCOUPON = 0;
	int nTotalDIAMOND = 0;
	int nTotalGOLD = 0;

    /// <summary>
    /// Subscribed to scene changes, so switching scenes closes the window through the normal close
    /// path.
    /// </summary>
    public void RemoveShowed(SceneGame pre, SceneGame next)
    {
        onClose();
    }
	float bottonX = 0;
    public void ShowSvipTip()
    {
        SvipTip.SetActive(true);
    }
    public void HideSvipTip()
    {
        SvipTip.SetActive(false);
    }

	/// <summary>
	/// Returns how many free claims the player has left for a template. The limit type from FLUtils
	/// decides whether the daily count (nNum) or the permanent count (kingCount) is subtracted. A
	/// limit of 0 gives 999. No record, or a limit type other than 1 or 2, gives the full limit.
	/// Example: limit 3 with 1 used gives 2.
	/// </summary>
	public static int GetSvipFreeLimit( int nTemplateId )
	{
		int limitType = FLUtils.getRoleLimitType(nTemplateId);				// 1-每日刷新 2-永久
		int nFirstBuyLimit = FLUtils.getRoleLimitTotalCount(nTemplateId,limitType);	// 每日限购次数 或 永久限购次数
		
		int buyCount = -1;							// 今天已购次数
		
		List<LimitBuItem> listRoleLimitBuy = GlobalData.Instance.PlayerInfo.listRoleLimitBuy;
		for( int j = 0, max = listRoleLimitBuy.Count; j < max; j ++ )
		{
			if( nTemplateId == listRoleLimitBuy[j].nTemplateId )
			{
				if( limitType == 1 )
					buyCount = listRoleLimitBuy[j].nNum;	// 当天 已购 次数
				else if( limitType == 2 )
					buyCount = listRoleLimitBuy[j].kingCount; // 永久类型 已购 次数
				break;
			}
		}
		
		if( nFirstBuyLimit == 0 ) // 如果为0代表不限购次数
		{
			return 999;
		}
		
		// No matching record means nothing has been bought yet, so the whole limit is available.
		if( buyCount == -1 )
		{
			return nFirstBuyLimit; // 今日已购买次数为-1代表今日还未购买过，这时购买次数就是最大购买次数
		}
		
		return nFirstBuyLimit - buyCount;
	}
}
