/*
 * Drives a gift-preview popup in which a player browses a shop item's bundled gifts, sees its
 * price, and previews each gift on a 3D stage. The static Show or ShowDebrisShop entry points look
 * up the gift config, load or reuse one shared instance, fill its fields and call Init. Init
 * builds the gift list, fills the price area and loads a default-dressed character. Clicks on list
 * rows then send each gift by its main type to the dress-up, pet or car handlers, which swap
 * models and the 3D background. The isDebrisShop flag picks which host screen gets the buy and
 * give actions and whose models are hidden and later restored; deactivating the popup runs
 * OnDisable, which tears down every model it created.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class ShopGiftViewCtrl : MonoBehaviour
{
    #region Public UI

    public UIWrapTable wrapTable;
    public ItemViewCtrl basicItem;
    public UILabel labelDiscount;
    public UILabel labelSoldOut;

    // 商城界面
    public GameObject gObjNormal;
    public GameObject gObjPriceNormal;
    public GameObject gObjPriceDiscount;

    //碎片商城界面
    public GameObject gObjDebrisShop;
    public GameObject gObjDebrisShopPriceNormal;
    public GameObject gObjDebrisShopPriceDiscount;

    #endregion Public UI

    #region Public Fields

    /// <summary>
    /// Template id of the shop item being previewed; Init passes it to basicItem to draw the item
    /// header.
    /// </summary>
    public int itemId;

    #endregion Public Fields

    #region Private Fields

    /// <summary>
    /// Gift config entry for itemId, set by Show or ShowDebrisShop only after the lookup returned
    /// non-null.
    /// </summary>
    private ShopGiftItemInfo giftItem;

    /// <summary>
    /// Gifts filtered by the player's sex; row indexes from wrapTable and every selectIndex field
    /// index into this list.
    /// </summary>
    private List<ShopGiftItem> shopGiftList;

    private MallItemVo mallItem;

    /// <summary>
    /// Shared popup instance: both entry points reuse it when it exists, and OnDestroy clears it so
    /// the next call loads the prefab again.
    /// </summary>
    private static ShopGiftViewCtrl giftVC = null;
    private const string prefabPath = "ResUIPrefabs/ShopScene/ShopGiftPrefab";

    /// <summary>
    /// Buy and give callbacks supplied by ShowDebrisShop; they are used only when isDebrisShop is
    /// true.
    /// </summary>
    private System.Action DebrisShopBuy;
    private System.Action DebrisShopGift;
    private DebrisShopItem itemDebrisShop;
    /// <summary>
    /// Chooses the price layout, where OnBuy and OnGive send the click, and whether the mall screen
    /// or the debris shop owns the models and pet view that are hidden and restored.
    /// </summary>
    private bool isDebrisShop;

    #endregion Private Fields

    #region Public Functions

    /// <summary>
    /// shows the gift
    /// </summary>
    /// <returns><c>true</c>, if shop gift view was shown, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public static bool Show(int id, MallItemVo item, Transform parent = null)
    {
        // A missing config entry returns false and leaves the popup untouched. When the prefab has
        // to be loaded, the fields are filled inside the async callback, so true is returned
        // before the view exists.
        ShopGiftItemInfo itemTemp = Singleton<ShopGiftConfig>.Instance.GetItemById(id);
        if(itemTemp == null)
            return false;

        if(giftVC == null)
        {
            UtilsEx.LoadPrefabAsyn(prefabPath, parent, delegate(Transform tran)
            {
                Loading.DismissSimple();
                giftVC = tran.GetComponent<ShopGiftViewCtrl>();
                giftVC.isDebrisShop = false;
                giftVC.itemId = id;
                giftVC.giftItem = itemTemp;
                giftVC.mallItem = item;
                giftVC.gameObject.SetActive(true);
                giftVC.Init();
            });
        }
        else
        {
            giftVC.isDebrisShop = false;
            giftVC.itemId = id;
            giftVC.giftItem = itemTemp;
            giftVC.mallItem = item;
            giftVC.gameObject.SetActive(true);
            giftVC.Init();
        }

        return true;
    }

    /// <summary>
    /// shows the gift
    /// </summary>
    /// <returns><c>true</c>, if shop gift view was shown, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public static bool ShowDebrisShop(int id, MallItemVo item,DebrisShopItem itemDebrisShop, System.Action OnTrue, System.Action buyItem, System.Action giftItem, Transform parent = null)
    {
        ShopGiftItemInfo itemTemp = Singleton<ShopGiftConfig>.Instance.GetItemById(id);
        if(itemTemp == null)
            return false;

        //将控件实例化局外
        OnTrue.Invoke();
        // OnTrue runs synchronously, after the config lookup succeeds and before the instance is
        // loaded or reused, so the caller can act before any model swap.
        if(giftVC == null)
        {
            UtilsEx.LoadPrefabAsyn(prefabPath, parent, delegate(Transform tran)
            {
                Loading.DismissSimple();
                giftVC = tran.GetComponent<ShopGiftViewCtrl>();
                giftVC.DebrisShopBuy = buyItem;
                giftVC.DebrisShopGift = giftItem;
                giftVC.itemDebrisShop = itemDebrisShop;
                giftVC.isDebrisShop = true;
                giftVC.itemId = id;
                giftVC.giftItem = itemTemp;
                giftVC.mallItem = item;
                giftVC.gameObject.SetActive(true);
                giftVC.Init();
            });
        }
        else
        {
            giftVC.DebrisShopBuy = buyItem;
            giftVC.DebrisShopGift = giftItem;
            giftVC.itemDebrisShop = itemDebrisShop;
            giftVC.isDebrisShop = true;
            giftVC.itemId = id;
            giftVC.giftItem = itemTemp;
            giftVC.mallItem = item;
            giftVC.gameObject.SetActive(true);
            giftVC.Init();
        }

        return true;
    }

    void Start()
    {
        // Lets the wrap table call OnItemChange to draw each row it shows.
        wrapTable.OnItemChange = OnItemChange;
    }


    void OnDestroy()
    {
        // Lets the next Show call load a fresh prefab instead of using a destroyed component.
        giftVC = null;
    }

    void OnDisable()
    {
        // Shows the host screen's own character again and points the 3D background back at it,
        // undoing the hiding done while this popup was open.
        SetOldModelsDressUp(true, true);

        // Destroys the preview character generated for each sex and empties the cache, so the next
        // Init loads new ones.
        foreach(var kv in playerCg)
        {
            kv.Value.OnDestory(0);
        }
        playerCg.Clear();
        actorBaseGene = null;

        // Releases the car's 3D background reference before destroying the car model.
        if(car3DModel != null)
        {
            if(car3DModel.BaseObjectInstance != null)
            {
                car3DModel.BaseObjectInstance.SetActive(false);
                UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
                car3DModel.OnDestory(0);
            }
            car3DModel = null;
        }

        if(petView != null)
        {
            petView.OnDestroy();
        }

        // Shows the host screen's cached pet view again; OnPetClick hid it while one of this
        // popup's pets was displayed.
        if(!isDebrisShop && ShoppingMallControl.Instance._changeCarPetViewCache != null)
        {
            ShoppingMallControl.Instance._changeCarPetViewCache.gameObject.SetActive(true);
        }

        if(isDebrisShop && DebrisShop.Instance.petView != null)
        {
            DebrisShop.Instance.petView.gameObject.SetActive(true);
        }

    }

    #endregion Public Functions

    #region Private Functions

    private void Init()
    {
        // Clears selection state from the previous showing first, because OnItemChange reads it
        // while the table redraws.
        selectIndexCar = -1;
        selectIndexPet = -1;
        selectIndexDressUp.Clear();
        curIndex = -1;

        if(giftItem != null)
        {
            // The player's sex picks the gift list, and its count sizes the wrap table.
            shopGiftList = giftItem.GetGiftListBySex((SexType)Singleton<GlobalData>.Instance.PlayerInfo.Sex);
            wrapTable.UpdateWrapTable(shopGiftList.Count);
        }

        basicItem.UpdateBasicUI(itemId);

        // Debris-shop prices come from itemDebrisShop; normal prices come from mallItem.
        if(!isDebrisShop)
            InitPriceUI();
        else
            InitDebrisShopPriceUI();

        // Loads a character of the player's sex wearing the default outfit (21 clothing slots);
        // loadSuitCallBack stores it as the displayed model.
        currentSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        string[] clothes = new string[21];
        ChangeClothesLogic.SetupDefaultClothes((SexType)currentSex, ref clothes);

        Load3DModelSuit(clothes, currentSex);
    }

    //碎片商店界面价格的显示问题
    private void InitDebrisShopPriceUI()
    {
        gObjNormal.SetActive(false);
        gObjDebrisShop.SetActive(true);

        //折扣标示
        bool isDiscount = (itemDebrisShop.discount > 0 && itemDebrisShop.discount < 100) ? true:false;
        // A discount counts only when it lies strictly between 0 and 100. At 0 or 100 the normal
        // price layout shows the full currency. At 85 the label shows 85/10 = 8 followed by the
        // localized discount suffix.
        labelDiscount.gameObject.SetActive(isDiscount);
        if(isDiscount)
        {
            int disCount = itemDebrisShop.discount;
            string strDiscount = (disCount/10) + Singleton<UIText>.Instance.GetTextValue("折");
            labelDiscount.text = strDiscount;
        }

        gObjDebrisShopPriceDiscount.SetActive(isDiscount);
        gObjDebrisShopPriceNormal.SetActive(!isDiscount);
        // The Label, Sprite, LabelOld and SpriteOld children are looked up under whichever price
        // node is active.
        Transform tran = isDiscount ? gObjDebrisShopPriceDiscount.transform : gObjDebrisShopPriceNormal.transform;

        // price
        int curPrice = isDiscount ? Mathf.CeilToInt(itemDebrisShop.currency * itemDebrisShop.discount / 100.0f) : itemDebrisShop.currency;

        // The discounted price is computed as an integer product and then divided as a float and
        // rounded up: currency 99 at discount 85 gives 8415 / 100 = 84.15, shown as 85.
        tran.Find("Label").GetComponent<UILabel>().text = curPrice.ToString();
        int moneytype = itemDebrisShop.currencyType;
        // The currency type id picks the texture of the currency icon, both here and for the
        // struck-through old price.
        tran.Find("Sprite").GetComponent<TextureTemplateViewCtrl>().SetTextureById(moneytype);

        //原价
        if(isDiscount)
        {
            // Original price, shown only next to a discounted one.
            tran.Find("LabelOld").GetComponent<UILabel>().text = itemDebrisShop.currency.ToString();
            tran.Find("SpriteOld").GetComponent<TextureTemplateViewCtrl>().SetTextureById(moneytype);
        }

        // show time to die
        labelSoldOut.gameObject.SetActive(false);
    }


    //原物品商店界面界面的价格显示
    private void InitPriceUI()
    {
        // Switches to the mall layout. A discount needs the catalog discount window, checked with
        // display tab 1, to be active and a non-zero promotion end time.
        gObjNormal.SetActive(true);
        gObjDebrisShop.SetActive(false);

        // discount
        bool isDiscount = ShoppingMall_Utils.CheckIsInDiscountTime(mallItem.Catalog_proBeginTime, mallItem.Catalog_proEndTime, mallItem.Catalog_displayTab[1]) && mallItem.Catalog_proEndTime != 0;
        labelDiscount.gameObject.SetActive(isDiscount);
        if(isDiscount)
        {
            // The mall discount value is shown as stored, with no division, unlike the debris shop
            // value.
            string strDiscount = mallItem.Catalog_Discount.ToString() + Singleton<UIText>.Instance.GetTextValue("折");
            labelDiscount.text = strDiscount;
        }

        gObjPriceDiscount.SetActive(isDiscount);
        gObjPriceNormal.SetActive(!isDiscount);
        Transform tran = isDiscount ? gObjPriceDiscount.transform : gObjPriceNormal.transform;

        // price
        int curPrice = ShoppingMall_Utils.curPrice(mallItem, 0, 1);

        // ShoppingMall_Utils.curPrice is given mallItem with arguments 0 and 1. The icon and old
        // price use the first entry of ShopItemList.
        tran.Find("Label").GetComponent<UILabel>().text = curPrice.ToString();
        string moneytype = ShoppingMall_Utils.GetMoneyType(mallItem.ShopItemList[0].m_currencyType);
        tran.Find("Sprite").GetComponent<UISprite>().spriteName = moneytype;

        if(isDiscount)
        {
            tran.Find("LabelOld").GetComponent<UILabel>().text = mallItem.ShopItemList[0].m_currencyNeeded.ToString();
            tran.Find("SpriteOld").GetComponent<UISprite>().spriteName = moneytype;
        }

        // show time to die
        if(mallItem.Catalog_beginTime != mallItem.Catalog_endTime 
            && ShoppingMall_Utils.checkCanSell(mallItem.Catalog_beginTime, mallItem.Catalog_endTime)
            && mallItem.Catalog_shopItemStatus !=3
            && mallItem.Catalog_shopItemStatus !=4
            && mallItem.Catalog_endTime != 0)
        {
            // Reached only when the item has a real sale window (begin differs from end, end is
            // non-zero), can currently sell, and its status is neither 3 nor 4.
            string soldOutText = string.Empty;
            
            // Seconds left until the catalog end time, measured against server UTC time.
            long totalSec = mallItem.Catalog_endTime - UtilsEx.CulServerUtcTimeSecond();
            
            // Example: 200000 seconds gives day = 2 and hour = (200000 % 86400) / 3600 = 7, so the
            // day text is used. 30000 seconds gives day 0 and hour 8, so the hour text is used.
            long day = totalSec / (3600 * 24);
            long hour = totalSec % (3600 * 24) / 3600;
            // Eight or more whole days show a fixed limited-time label instead of a countdown.
            if(day > 7)
            {
                soldOutText = "限时";
            }
            else if(day >= 1)
            {
                soldOutText = Singleton<UIText>.Instance.GetTextValue("距下架") + day + Singleton<UIText>.Instance.GetTextValue("天");
            }
            else
            {
                soldOutText = Singleton<UIText>.Instance.GetTextValue("距下架") + hour + Singleton<UIText>.Instance.GetTextValue("小时");
            }
            
            labelSoldOut.text = soldOutText;
            labelSoldOut.gameObject.SetActive(true);
        }
        else
        {
            labelSoldOut.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws one row: clears its marker, sets a background sprite whose suffix is gift type + 1
    /// (type 0 gives the ...Normal1 sprite), draws the icon, then turns the marker back on if the
    /// row is selected.
    /// </summary>
    private void OnItemChange(int index, Transform tran)
    {
        ShopGiftItem item = shopGiftList[index];

        tran.Find ("SpriteSelect").gameObject.SetActive(false);
        tran.Find ("Sprite").GetComponent< UISprite> ().spriteName = "HotScene2_toukanbg_Background_Normal" + (item.type + 1);
        tran.GetComponent<ItemViewCtrl> ().UpdateBasicUI (item.giftId);

        // With no template info, or a main type other than 2, 7 or 1, the row stays unmarked.
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item.giftId);
        if(info != null)
        {
            bool isCurSelected = false;
            // Dress-up items (type 2) may be selected several at a time; pets (7) and cars (1)
            // have a single selected index each.
            if(info.m_mainItemType == 2)
            {
                isCurSelected = selectIndexDressUp.Contains(index);
            }
            else if(info.m_mainItemType == 7)
            {
                isCurSelected = (index == selectIndexPet);
            }
            else if(info.m_mainItemType == 1)
            {
                isCurSelected = (index == selectIndexCar);
            }

            tran.Find ("SpriteSelect").gameObject.SetActive(isCurSelected);
        }
    }

    public void OnItemClick(Transform tran)
    {
        int index = wrapTable.GetIndexOfItem (tran);
        // Stored before dispatch so loadSuitCallBack can play the dress-up animation for the
        // clicked gift once a new character finishes loading.
        curIndex = index;

        ShopGiftItem item = shopGiftList[index];
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item.giftId);
        if(info == null)
        {
            D.LogError("======== ItemTemplateInfo is null, id = " + item.giftId);
            return;
        }

        if(info.m_mainItemType == 2)
        {
            D.Log("======== dressUp");
            // A needSex of 0 fits either sex. A different non-zero value switches the preview sex
            // before OnDressUpClick looks up that sex's cached character.
            if((info.m_needSex != 0) && (info.m_needSex != currentSex))
            {
                currentSex = info.m_needSex;
            }
            OnDressUpClick(index, info);
        }
        else if(info.m_mainItemType == 7)
        {
            D.Log("======== pet");
            OnPetClick(index, info);
        }
        else if(info.m_mainItemType == 1)
        {
            D.Log("======== car");
            OnCarClick(index, info);
        }
        else
        {
            D.Log("======== other");
            // Non-previewable gifts only reset the display type; the models on stage stay as they
            // are.
            currentGiftType = ShopGiftItemMainType.TypeNone;
        }
    }


    /// <summary>
    /// Deactivating the popup triggers OnDisable, which does all the model cleanup.
    /// </summary>
    public void OnClose()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Normal mode hands the purchase to the mall controller; debris mode calls the supplied
    /// callback, and a null callback does nothing.
    /// </summary>
    public void OnBuy()
    {
        D.Log("======== OnBuy");
        if(!isDebrisShop)
            ShoppingMallControl.Instance.OnBtnBuyItem();
        else
        {
            if(DebrisShopBuy != null)
                DebrisShopBuy();
        }
    }

    public void OnGive()
    {
        D.Log("======== OnGive");
        if(!isDebrisShop)
            ShoppingMallControl.Instance.onBtnGiveGift();
        else
        {
            if(DebrisShopGift != null)
                DebrisShopGift();
        }
    }

    #endregion Private Functions

    #region Private Functions - DressUp

    /// <summary>
    /// Records what the 3D background currently shows. Handlers check it so a car or character
    /// background reference is released once when the stage switches between car and character.
    /// </summary>
    private ShopGiftItemMainType currentGiftType = ShopGiftItemMainType.TypeNone;
    /// <summary>
    /// Indexes of dress-up gifts currently worn on the preview character;
    /// UpdateSelectIndexWhenChangeClothes drops entries that a new piece replaces.
    /// </summary>
    private List<int> selectIndexDressUp = new List<int>();
    /// <summary>
    /// Sex of the character being previewed. Init resets it to the player's sex, and OnItemClick
    /// may switch it for sex-specific clothes.
    /// </summary>
    private int currentSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
    private CharacterGenerate actorBaseGene;
    private string[] clothes = new string[21];
    /// <summary>
    /// One generated preview character per sex, keyed by sex value and filled by loadSuitCallBack;
    /// OnDisable destroys them all.
    /// </summary>
    private Dictionary<int, CharacterGenerate> playerCg = new Dictionary<int, CharacterGenerate>();

    /// <summary>
    /// cg is the cached character for the current sex, or null if none has been generated yet. act
    /// either loads that character with the item on, or toggles the item on the cached one.
    /// </summary>
    private void OnDressUpClick(int index, ItemTemplateInfo itemInfo)
    {
        CharacterGenerate cg = null;
        if(playerCg.ContainsKey(currentSex))
        {
            cg = playerCg[currentSex];
        }
        System.Action act = () => {
            // First character of this sex: the clicked piece is applied over an empty 21-slot
            // outfit and the model is loaded, and loadSuitCallBack caches it.
            if(cg == null)
            {
                if(actorBaseGene != null)
                {
                    actorBaseGene.BaseObjectInstance.SetActive(false);
                }
                selectIndexDressUp.Add(index);
                clothes = new string[21];
                ChangeClothesLogic.ChangeClothes((SexType)currentSex, new string[]{ itemInfo.m_pic}, ref clothes);
                Load3DModelSuit(clothes, currentSex);
            }
            else
            {
                if(actorBaseGene != null && actorBaseGene != cg)
                {
                    actorBaseGene.BaseObjectInstance.SetActive(false);
                }

                // Coming from a car or an empty stage releases the car background reference once;
                // a pet alongside a suit keeps the stage in suit mode.
                if(currentGiftType != ShopGiftItemMainType.TypeSuit
                    && currentGiftType != ShopGiftItemMainType.TypePet)
                {
                    UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
                    currentGiftType = ShopGiftItemMainType.TypeSuit;
                }

                actorBaseGene = cg;
                cg.BaseObjectInstance.SetActive(true);
                UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);

                Loading.ShowSimple();
                D.Log("================= " + itemInfo.m_pic);

                // Runs after ChangeCloth finishes. It plays a random dress-up animation of the
                // item's sub-type, hides the host screen's model and closes the loading indicator
                // opened above.
                System.Action<object> afterChangeClothAction = (obj) =>
                {
                    AnimationPlayer ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
                    if (ap != null)
                    {
                        ap.PlayDressUpAnimationRandom((DressUpType)ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(itemInfo.m_templateId).m_subItemType);
                    }
                    SetOldModelsDressUp(false);
                    Loading.DismissSimple();
                };

                // Clicking a worn piece takes it off. Otherwise the pieces in the same slot are
                // cleared from the selection before this one is added.
                bool isUnwear = selectIndexDressUp.Contains (index);
                Singleton<ResourcesManager>.Instance.ChangeCloth(itemInfo.m_pic, cg, afterChangeClothAction, null, false, isUnwear);
                if(isUnwear)
                {
                    selectIndexDressUp.Remove (index);
                }
                else
                {
                    UpdateSelectIndexWhenChangeClothes(itemInfo);
                    selectIndexDressUp.Add(index);
                }
            }

            wrapTable.WrapValue();
        };

        // Runs when the displayed model belongs to the other sex. Example: a boy is shown and a
        // girl-only dress is clicked, so currentSex is already girl, cg is null, and the boy model
        // is hidden and reset to boy defaults. act runs only after that reset completes.
        if(actorBaseGene != null  && actorBaseGene != cg)
        {
            actorBaseGene.BaseObjectInstance.SetActive(false);
            selectIndexDressUp.Clear();
            // Since currentSex has just switched, the other sex is the sex of the model being
            // reset.
            SexType theOtherSex = (currentSex == (int)SexType.Boy) ? SexType.Girl : SexType.Boy;
            string[] newClothes = new string[21];
            ChangeClothesLogic.SetupDefaultClothes(theOtherSex, ref newClothes);
            actorBaseGene.BaseObjectInstance.GetComponent<ActorView>().ResetClothes(newClothes, false, act);
        }
        else
        {
            act();
        }
    }

    /// <summary>
    /// Opens the loading indicator with an empty callback; loadSuitCallBack closes it.
    /// loadSuitCallBack reads the sex back from its object argument as an int.
    /// </summary>
    private void Load3DModelSuit(string[] clothes, int sex)
    {
        Loading.ShowSimple(8, true,delegate()
        {
        });
        Singleton<ResourcesManager>.Instance.Character(clothes, loadSuitCallBack, sex, false, false);
    }

    /// <summary>
    /// Makes the loaded character the displayed model, points the player background at it, plays a
    /// dress-up animation for curIndex when it is a valid row, hides the host screen's model, puts
    /// it on the PlayerModel layer and caches it by sex.
    /// </summary>
    void loadSuitCallBack(CharacterGenerate cg, object o)
    {
        if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
        {
            cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        actorBaseGene = cg;
        if(cg != null && cg.BaseObjectInstance != null)
        {
            if(currentGiftType != ShopGiftItemMainType.TypeSuit
                && currentGiftType != ShopGiftItemMainType.TypePet)
            {
                UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
                currentGiftType = ShopGiftItemMainType.TypeSuit;
            }

            UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);
            
            AnimationPlayer ap = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
            if(ap != null)
            {
                ap.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
                if(curIndex >= 0 && curIndex <= shopGiftList.Count - 1)
                {
                    ap.PlayDressUpAnimationRandom((DressUpType)ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(shopGiftList[curIndex].giftId).m_subItemType);
                }
            }
        }
        SetOldModelsDressUp(false);

        AnimationPlayer animPlayer = cg.BaseObjectInstance.GetComponent<AnimationPlayer>();
        GameObjectTools.SetLayer(cg.BaseObjectInstance, LayerMask.NameToLayer("PlayerModel"));
        if(animPlayer == null)
        {	
            animPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
            animPlayer.PlayAnimationOnce(null);
        }
        
        int TempSex = (int)o;
        if(playerCg.ContainsKey(currentSex))
        {
            D.LogError("=============== should not happy");
            playerCg[currentSex] = cg;
        }
        else
        {
            playerCg.Add(TempSex, cg);
        }
        
        Loading.DismissSimple();
    }
    
    /// <summary>
    /// Hides or shows the host screen's character, and with isReset points the 3D background back
    /// at it. In normal mode it uses the mall controller's model, or else fetches the cached player
    /// model through a callback. In debris mode it uses the debris shop's model for its current
    /// sex, if one exists.
    /// </summary>
    private void SetOldModelsDressUp(bool isShow, bool isReset = false)
    {
        if(!isDebrisShop)
        {
            if(ShoppingMallControl.Instance.actorBaseGene != null && ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance != null)
            {
                ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance.SetActive(isShow);
                if(isReset)
                {
                    UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, ShoppingMallControl.Instance.actorBaseGene);
                }
            }
            else
            {
                PersonalShowCache.Instance.GetCurPlayerModel(delegate(CharacterGenerate cg) {
                    cg.BaseObjectInstance.SetActive(isShow);
                    if(isReset)
                    {
                        UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);
                    }
                });
            }
        }
        else
        {
            if(DebrisShop.Instance.playerCg.ContainsKey(DebrisShop.Instance.currentSex))
            {
                DebrisShop.Instance.playerCg[DebrisShop.Instance.currentSex].BaseObjectInstance.SetActive(isShow);
                if(isReset)
                {
                    UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, DebrisShop.Instance.playerCg[DebrisShop.Instance.currentSex]);
                }
            }
        }
    }
    
    /// <summary>
    /// Works out which clothing sub-types the new piece replaces, then drops selected dress-up rows
    /// of those sub-types. Lower or upper pieces replace their own kind plus full outfits; a full
    /// outfit replaces lower, upper and full; any other sub-type replaces only itself.
    /// </summary>
    private void UpdateSelectIndexWhenChangeClothes(ItemTemplateInfo itemInfo)
    {
        List<int> newSubTypeList = new List<int>();
        if(itemInfo.m_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesLow])
        {
            newSubTypeList.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesLow]);
            newSubTypeList.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes]);
        }
        else if(itemInfo.m_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesUp])
        {
            newSubTypeList.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesUp]);
            newSubTypeList.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes]);
        }
        else if(itemInfo.m_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes])
        {
            newSubTypeList.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesLow]);
            newSubTypeList.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesUp]);
            newSubTypeList.Add(UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes]);
        }
        else
        {
            newSubTypeList.Add(itemInfo.m_subItemType);
        }
        
        // Indexes are collected first and removed afterwards, so the list is not changed while the
        // loop walks it.
        List<int> removeIndexs = new List<int>();
        for(int i = 0; i < selectIndexDressUp.Count; i++)
        {
            int index = selectIndexDressUp[i];
            int itemId = shopGiftList[index].giftId;
            ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(itemId);
            if(info.m_mainItemType == 2 && newSubTypeList.Contains(info.m_subItemType))
            {
                removeIndexs.Add(index);
            }
        }
        for(int i = 0; i < removeIndexs.Count; i++)
        {
            selectIndexDressUp.Remove(removeIndexs[i]);
        }
    }

    #endregion Private Functions - DressUp

    #region Private Functions - Pet

    private PetView petView;

    private int selectIndexPet = -1;

    private int curIndex = -1;

    /// <summary>
    /// Clicking the selected pet again while the stage is in pet mode removes it. In suit mode the
    /// type stays TypeSuit, so the same click loads the pet again.
    /// </summary>
    private void OnPetClick(int index, ItemTemplateInfo itemInfo)
    {
        if(index == selectIndexPet && currentGiftType == ShopGiftItemMainType.TypePet)
        {
            if(petView != null)
            {
                petView.OnDestroy();
                selectIndexPet = -1;
                // Redraws only that row so its selection marker goes away.
                wrapTable.UpdateItemByIndex(index);
            }

            if(!isDebrisShop && ShoppingMallControl.Instance._changeCarPetViewCache != null)
            {
                ShoppingMallControl.Instance._changeCarPetViewCache.gameObject.SetActive(true);
            }
            if(isDebrisShop && DebrisShop.Instance.petView != null)
            {
                DebrisShop.Instance.petView.gameObject.SetActive(true);
            }

            return;
        }

        // Releases any car background and points the player background at the displayed character,
        // which may still be null at this point.
        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, actorBaseGene);

        int petId = itemInfo.m_templateId;
        // Pets without a pet config are ignored, and no loading indicator is shown for them.
        if(PetData.GetCfgPet(petId) != null)
        {
            Loading.ShowSimple(8, true, delegate()
            {
            });

            Singleton<ResourcesManager>.Instance.Pet(petId, PetPerformer.PerformPlace.MallScene, delegate(PetView view, object obj) {
                Loading.DismissSimple();
                // A failed load only clears the pet selection; the previous pet view and the
                // host's pet stay as they are.
                if(view == null)
                {
                    D.LogError("======= Pet load fail! ");
                    selectIndexPet = -1;
                    return;
                }

                if(!isDebrisShop && ShoppingMallControl.Instance._changeCarPetViewCache != null)
                {
                    ShoppingMallControl.Instance._changeCarPetViewCache.gameObject.SetActive(false);
                }
                if(isDebrisShop && DebrisShop.Instance.petView != null)
                {
                    DebrisShop.Instance.petView.gameObject.SetActive(false);
                }

                // Only one preview pet exists at a time; the previous one is destroyed before the
                // new view is stored.
                if(petView != null)
                {
                    petView.OnDestroy();
                }

                selectIndexPet = index;
                petView = view;

                // Parents the pet next to the character and resets its local transform. It
                // switches the display type to pet only from car or none, so a suit preview stays
                // in suit mode.
                System.Action<Transform> act = delegate(Transform tran) { 
                     if(currentGiftType != ShopGiftItemMainType.TypeSuit
                         && currentGiftType != ShopGiftItemMainType.TypePet)
                     {
                         currentGiftType = ShopGiftItemMainType.TypePet;
                     }
                     GameObjectTools.SetParentNode(view.transform, tran);
                     GameObjectTools.Identity(view.transform);
                     wrapTable.WrapValue();
                };

                // The pet is placed beside, in order of preference, this popup's character, the
                // mall controller's character, or the cached player model once it arrives.
                Transform petParent = null;
                if(actorBaseGene != null)
                {
                    petParent = actorBaseGene.BaseObjectInstance.transform.parent;
                    act(petParent);
                }
                else if(ShoppingMallControl.Instance.actorBaseGene != null && ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance != null)
                {
                    petParent = ShoppingMallControl.Instance.actorBaseGene.BaseObjectInstance.transform.parent;
                    act(petParent);
                }
                else
                {
                    PersonalShowCache.Instance.GetCurPlayerModel(delegate(CharacterGenerate cg) {
                        petParent = cg.BaseObjectInstance.transform.parent;
                        act(petParent);
                    });
                }
            }, null, false);
        }
    }

    #endregion Private Functions - Pet

    #region Private Functions - Car

    private int selectIndexCar = -1;

    private BaseGenerate car3DModel;

    /// <summary>
    /// Re-clicking the shown car in car mode does nothing. Otherwise the car loads asynchronously
    /// and replaces any previous car model.
    /// </summary>
    private void OnCarClick(int index, ItemTemplateInfo itemInfo)
    {
        if(index == selectIndexCar && currentGiftType == ShopGiftItemMainType.TypeCar)
        {
            return;
        }

        int carId = itemInfo.m_templateId;
        D.Log("=========== load car, id : " + carId);

        Loading.ShowSimple();

        string path = CarGenerate.GetCarPath(carId);
        // On failure the loading indicator closes and the previous car stays. On success the
        // wheels are rotated for display and the old car is hidden and destroyed before the new
        // one is stored.
        System.Action<BaseGenerate, object> act = delegate(BaseGenerate bg, object o) {
            if(bg == null || bg.BaseObjectInstance == null)
            {
                Loading.DismissSimple();
                D.LogError("=========== load car fail! id = " + o);
                return;
            }

            CarGenerate.getInstance().RotateTheWhellForShow(bg.BaseObjectInstance.transform);

            if(car3DModel != null)
            {
                if(car3DModel.BaseObjectInstance != null)
                {
                    car3DModel.BaseObjectInstance.SetActive(false);
                }

                // 清理资源
                car3DModel.OnDestory(0);
                car3DModel = null;
            }
            
            selectIndexCar = index;
            car3DModel = bg;
            wrapTable.WrapValue();

            // Entering car mode releases the character background reference once; further car
            // swaps skip it.
            if(currentGiftType != ShopGiftItemMainType.TypeCar)
            {
                UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
                currentGiftType = ShopGiftItemMainType.TypeCar;
            }
            UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopCar, bg);
            Loading.DismissSimple();
        };
        // The car id is passed as the final argument, and the callback prints it as o when a load
        // fails.
        CarGenerate.getInstance().LoadCar(carId, true, act,false,-1,carId);
    }
    #endregion Private Functions - Car
}
