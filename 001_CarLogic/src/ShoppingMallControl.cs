//商城Main所有的方法动作
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CarRaceGlobal;

/// <summary>
/// Shop screen controller. LoadScene builds or reuses the shop panel. Category buttons go through a
/// choose* handler and then an update*Check method; these reset the panel and set
/// _shoppingMallLogic._currentCategory. Sub-toggle handlers narrow ItemList into _MallTableControl.
/// The try-on preview keeps three parallel views of the outfit: _curClothStr (picture paths),
/// dressUpIds (template ids) and showDressUpData (grid cells). The class also runs the buy and gift
/// checks, the 3D car, character and pet loading, and the fragment (debris) shop.
/// </summary>
public class ShoppingMallControl : UIBehaviour
{
    /// <summary>
    /// Built together with the control. Init is called only once, inside the first LoadScene prefab
    /// callback.
    /// </summary>
    public ShoppingMall_TaskManager shoppingMallQuestMgr = new ShoppingMall_TaskManager();
    /// <summary>
    /// Chooses which LoadScene path runs. It becomes false only at the end of the first prefab-load
    /// callback, so every field that callback assigns is missing until then.
    /// </summary>
    private bool isFirstLoad = true;

    /// <summary>
    /// AnchorMallPanel参考：挂点GameObject的引用
    /// </summary>
    public GameObject AnchorMallPanel;
    /// <summary>
    /// Unity gives instantiated objects a "(Clone)" suffix. This name and strGiveGift are searched
    /// directly under this transform, to hide the purchase and gift windows on a PvP invite and to
    /// reuse an open gift window.
    /// </summary>
    string sBuyCarAndDressUp =  "MsgBoxPuchaseCarAndDressUp(Clone)";
    string strGiveGift = "MsgBoxGiveGift(Clone)";
    /// <summary>
    /// Anchor paths, relative to this transform, of the panel children created in LoadScene. Every
    /// Find below concatenates a sub-path onto one of these.
    /// </summary>
    private const string anchorLeft = "AnchorMallPanel/AnchorLeft";
    private const string anchorRight = "AnchorMallPanel/AnchorRight";
    private const string anchorCenter = "AnchorMallPanel/AnchorCenter";

    /// <summary>
    /// 选中当前车辆的id
    /// </summary>
    public int _currentCarId;

    /// <summary>
    /// Starts with 21 empty slots. clothingInfo replaces the whole array with BoxConfig's slot
    /// array for a clothes box, so its length then follows that config.
    /// </summary>
    public string[] lastSuitCloth = new string[21];

    /// <summary>
    /// Set in OnInit and cleared in OnDestroy. The Instance getter only logs when this is null and
    /// still returns null, so callers such as LoadCarInfo and ChangeCar need OnInit to have run.
    /// </summary>
    private static ShoppingMallControl m_instance = null;
    public static ShoppingMallControl Instance
    {
        get
        {
            if (m_instance == null)
            {
                D.Log("ShoppingMallControl is null");
            }
            return m_instance;
        }
    }

    #region 载入 LoadScene
    /// <summary>
    /// 场景载入接口. 载入所有的预设到场景并执行成功后的回调函数. 外部调用入口
    /// </summary>
    public void LoadScene(int subId)
    {
        // The matching DismissSimple is inside the async callback on the first path, so the
        // overlay stays up until the prefab has been instantiated and wired.
        Loading.ShowSimple(-1, true, null);
        UI3DBgMainViewCtrl.Instance.Visable = false;
        UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer);
        // Drag rotation and the category switches reset this anchor's angles. It is replaced
        // whenever a new 3D background is shown.
        _tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;
		
        // OnShopVisbaleCallBack releases models, pets and listeners when the shop is hidden, and
        // subscribes to the PvP invite event when it is shown.
        OnVisbaleCallBack = OnShopVisbaleCallBack;
        UIBottomWidget.Current.ResetChatPosistion();
        if (isFirstLoad)
        {
            // Everything inside this delegate runs later, once the prefab is ready. It creates and
            // wires the whole panel tree and finally flips isFirstLoad.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/ShopScene/AnchorMallPanel", delegate(GameObject prefab, object obj)
            {
                GameObject obj_clone = GameObject.Instantiate(prefab) as GameObject;
                if (null != obj_clone)
                {
                    // The clone is reparented under this transform and renamed AnchorMallPanel.
                    // The anchorLeft, anchorRight and anchorCenter paths begin with that name, so
                    // the rename must happen before any Find below.
                    obj_clone.transform.parent = this.transform;
                    obj_clone.transform.localPosition = Vector3.one;
                    obj_clone.transform.localRotation = Quaternion.identity;
                    obj_clone.transform.localScale = Vector3.one;
                    obj_clone.name = "AnchorMallPanel";

                    AnchorMallPanel = obj_clone;
                    bIsOpen = true;

                    // Placeholder only. InitDefaultDressUp replaces it with an array sized to
                    // GlobalDefines.DefaultMalePicPath.
                    _curClothStr = new string[21];

                    _currentCarId = Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id;
                    m_currentSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;

                    int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
                    nSelectSex = sex;

                    // Unity defers Destroy to the end of the frame, so a Svip checkbox destroyed
                    // here can still be found by the Finds later in this callback. After that,
                    // SvipNewSprite compares equal to null, which UpdataRedPointSvip checks for.
                    ShopCheckBoxInit();

                    // At this point _gridOfShowDressUp is still null, because InitDressUpView runs
                    // further down. The grid methods therefore return early, and this call only
                    // fills _curClothStr and dressUpIds.
                    InitDefaultDressUp(sex);

                    // The logic object is given this control and the requested category. The
                    // category is set again further down before the data request.
                    _shoppingMallLogic = new ShoppingMallLogic(this);
                    _shoppingMallLogic._currentCategory = subId;
                

                    // Must run after ShopCheckBoxInit, because it finds the sub-category panels
                    // and attaches click handlers to their checkboxes.
                    SetChildrenToggleListValue();

                    // GameObject.Find searches the whole scene by name and returns only active
                    // objects. If "mallitemList" is inactive or missing, _MallTableControl stays
                    // null, and the ad table setup below dereferences it.
                    GameObject ObjMallTableControl = GameObject.Find("mallitemList");
                    if (null != ObjMallTableControl)
                    {
                        _MallTableControl = ObjMallTableControl.GetComponent<MallTableControl>();
                    }

                    // The two gender toggles. onSelectMan and onSelectWoman enable one collider
                    // and disable the other, so the selected toggle cannot be clicked again.
                    string ManSelectCollider = anchorRight + "/CategoryDeressUP/checkMan";
                    uiToggleSelectMan = transform.Find(ManSelectCollider).GetComponent<UIToggle>();
                    string WomanSelectCollider = anchorRight + "/CategoryDeressUP/checkWoman";
                    uiToggleSelectWoman = transform.Find(WomanSelectCollider).GetComponent<UIToggle>();

                    // FetureSprite and SvipNewSprite are the red-dot markers switched by
                    // UpdataRedPointFeture and UpdataRedPointSvip.
                    FetureSprite = transform.Find("AnchorMallPanel/AnchorLeft/SvipType/SvipTypeToggle/Grid/CheckBox_Future/Sprite").gameObject;
                    SvipNewSprite = transform.Find("AnchorMallPanel/AnchorLeft/ConMainToggle/Grid/CheckBox_Category_Svip/Sprite").gameObject;
                    _objItemList = GameObject.Find("mallitemList");
                    _gObjBackScreen = this.transform.Find("BackScreen").gameObject;

                    // Built before the views are initialised. Every update*Check and sub-filter
                    // method calls SetOriSubCheckByMainType on it.
                    viewCatalogMgr = new ViewCatalogManager(this, gameObject);

                    string strDressUp = anchorRight + "/DressUpView";
                    _transDressUpView = this.transform.Find(strDressUp);
                    string strCarView = anchorRight + "/CarView";
                    _transCarView = this.transform.Find(strCarView);
                    _transPetView = this.transform.Find(anchorRight + "/PetView");

                    // Dragging on the pet view rotates _tranOfModelAnchor through OnDrag3DRect, as
                    // the dress-up view does.
                    _transPetView.GetComponent<UIEventListener>().onDrag = OnDrag3DRect;

                    // Wires the grid cells and the car view. Both must run before any category
                    // switch calls SetCarViewVisible or SetDressUpViewVisible.
                    InitDressUpView();
                    InitCarView();

                    _btnToBackPack = transform.Find(anchorRight + "/buttonBackPack").gameObject;
                    _btnToSourceBook = transform.Find(anchorRight + "/SourceBook").gameObject;

                    _btnToDebrisShop = transform.Find(anchorRight + "/buttonFragmentShop").gameObject;
                    // Hidden here and on each later LoadScene. ShowDebrisShop is the public setter
                    // that can show it again after the open check sent on the next line.
                    _btnToDebrisShop.SetActive(false);
                    ShoppingMallSend.OnDebrisshopCheckOpen();
                    shoppingMallQuestMgr.Init();
                    _objBtnGiveGift = transform.Find(anchorCenter + "/ConCenter/buttonGiveGift").gameObject;
                    _objBtnAllBuy = transform.Find(anchorCenter + "/ConCenter/SpriteBuyAll").gameObject;
                    _objBtnChangeCar = transform.Find(anchorRight + "/buttonChangeCarOrDress/buttonToShowCar").gameObject;
                    _objBtnChangeDress = transform.Find(anchorRight + "/buttonChangeCarOrDress/buttonToShowDress").gameObject;


                    // The UIButton is kept so that SetGiveGiftButtonEnable and SetBuyBtnState can
                    // toggle isEnabled without another lookup.
                    _btnGiveGift = _objBtnGiveGift.GetComponent<UIButton>();
                    AddButtonClick(_btnGiveGift, "onBtnGiveGift");
                    AddButtonClick(_objBtnAllBuy.GetComponent<UIButton>(), "OnBtnBuyAllDressItem");

			        AddButtonClick(transform.Find(anchorRight + "/buttonBackPack").GetComponent<UIButton>(), "GoTOBackPack");
					AddButtonClick(transform.Find(anchorRight + "/buttonFragmentShop").GetComponent<UIButton>(), "GoTOFragmentShop");
			        AddButtonClick(transform.Find(anchorRight + "/SourceBook").GetComponent<UIButton>(), "GoTOSourceBook");
			        // Sets up the ad carousel. With URLs, it gets one point per URL and the
			        // configured turn times. Without URLs, it gets one point and a 3-second
			        // timing. UpdateTableADonChange returns early when there are no URLs, so the
			        // single fallback slot is left as the prefab has it.
			        if (ShoppingMallAction.Instance.AdUrl != null)
			        {
			            int adAmount = ShoppingMallAction.Instance.AdUrl.Length;
			            _MallTableControl._UIWrapTableAD.GetComponent<UIWrapTable>().OnItemChange = UpdateTableADonChange;
			           _MallTableControl._UIWrapTableAD.GetComponent<MallTableMove>().SetPointMoveTime(ShoppingMallAction.Instance.turnTimess);
			           _MallTableControl.InitMallTableADPoint(adAmount);

			            // The table is given at least one slot. For example, an empty AdUrl array
			            // gives a size of 1.
			            _MallTableControl._UIWrapTableAD.GetComponent<UIWrapTable>().UpdateWrapTable((adAmount <= 0 ? 1 : adAmount), 0);
			        }
			        else
			        {
			            _MallTableControl._UIWrapTableAD.GetComponent<UIWrapTable>().OnItemChange = UpdateTableADonChange;
			           _MallTableControl._UIWrapTableAD.GetComponent<MallTableMove>().SetPointMoveTime(new int[] { 3 });
			           _MallTableControl.InitMallTableADPoint(1);
			            _MallTableControl._UIWrapTableAD.GetComponent<UIWrapTable>().UpdateWrapTable((1), 0);
			        }
			        UIButton _objMallTableRecommend = transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Recommend").gameObject.GetComponent<UIButton>();
			        UIButton _objMallTableSVIP = transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Svip").gameObject.GetComponent<UIButton>();
			        UIButton _objMallTableCar = transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Car").gameObject.GetComponent<UIButton>();
			        UIButton _objMallTableDressUp = transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_DressUp").gameObject.GetComponent<UIButton>();
			        UIButton _objMallTableProps = transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Props").gameObject.GetComponent<UIButton>();
			        UIButton _objMallTablePet = transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Pet").gameObject.GetComponent<UIButton>();
			        UIButton _objMallTableCannotBuyShop = transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_CannotBuy").gameObject.GetComponent<UIButton>();

			        // The gender toggles use UIEventNotify with method names. NGUI-style name
			        // binding means renaming onSelectWoman or onSelectMan silently breaks these
			        // clicks.
			        transform.Find(anchorRight + "/CategoryDeressUP/checkWoman").gameObject.GetComponent<UIEventNotify>().onClick.Set(this, "onSelectWoman");
			        transform.Find(anchorRight + "/CategoryDeressUP/checkMan").gameObject.GetComponent<UIEventNotify>().onClick.Set(this, "onSelectMan");

			        AddButtonClick(_objMallTableRecommend, "chooseRecommend");
			        AddButtonClick(_objMallTableSVIP, "chooseSvip");
			        AddButtonClick(_objMallTableCar, "chooseCar");
			        AddButtonClick(_objMallTableDressUp, "chooseDress");
			        AddButtonClick(_objMallTablePet, "choosePet");
			        AddButtonClick(_objMallTableProps, "chooseProp");
			        AddButtonClick(_objMallTableCannotBuyShop, "chooseCannotBuy");

			        // Set again after all wiring so that handlers triggered during setup cannot
			        // leave a different category in place before the data arrives.
			        _shoppingMallLogic._currentCategory = subId;

			        // Removing before adding keeps at most one updateList subscription. LoadScene
			        // runs on every entry, and OnShopVisbaleCallBack only unsubscribes on hide.
			        ShoppingMallAction.Instance.onReceiveMallDate -= updateList;
			        ShoppingMallAction.Instance.onReceiveMallDate += updateList;
			        // Requests the mall data, then empties the table until the reply arrives.
			        // updateList then calls ResetList, which re-enters the current category.
			        ShoppingMallSend.OnGetMallDate();
			        _MallTableControl.UpdateTableNow(new List<MallItemVo>());

			        // subId values 0, 11, 1, 2, 7 and 3 select the matching main category toggle.
			        // The debris shop value opens the fragment shop instead. Any other value
			        // leaves every toggle as the prefab has it.
			        switch (subId)
			        {
			            case 0:
			                (this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Recommend").gameObject.GetComponent("UIToggle") as UIToggle).Set(true);
			                break;
			            case 11:
			                (this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Svip").gameObject.GetComponent("UIToggle") as UIToggle).Set(true);
			                break;
			            case 1:
			                (this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Car").gameObject.GetComponent("UIToggle") as UIToggle).Set(true);
			                break;
			            case 2:
			                (this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_DressUp").gameObject.GetComponent("UIToggle") as UIToggle).Set(true);
			                break;
			            case 7:
			                (this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Pet").gameObject.GetComponent("UIToggle") as UIToggle).Set(true);
			                break;
			            case 3:
			                (this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Props").gameObject.GetComponent("UIToggle") as UIToggle).Set(true);
			                break;
			            case (int)ShoppingMallAction.DataType.sDataTypeCategoryDebrisShop:
			                GoTOFragmentShop();
			            break;
			        }
			        // Both red dots read _shoppingMallLogic.GetAllSvip, so they run after the
			        // logic object exists. They are refreshed again on every later LoadScene.
			        UpdataRedPointFeture();
			        UpdataRedPointSvip();
			        // The car info panel is loaded last and asynchronously. SetCarInfoVisible
			        // tolerates _gObjCarInfo still being null until this completes.
			        LoadShopCarInfoPrefab("ResUIPrefabs/ShopScene/ShopCarInfosPrefab");

			        isFirstLoad = false;

			        Loading.DismissSimple();
			    }
			});
		}
		else
		{
			// Reuse path. Every reference was assigned on the first load, so only the category,
			// the data request, the debris button and the toggle selection are refreshed.
			_shoppingMallLogic._currentCategory = subId;
			
			ShoppingMallAction.Instance.onReceiveMallDate -= updateList;
            ShoppingMallAction.Instance.onReceiveMallDate += updateList;
            ShoppingMallSend.OnGetMallDate();
            _btnToDebrisShop.SetActive(false);
            ShoppingMallSend.OnDebrisshopCheckOpen();
            _MallTableControl.UpdateTableNow(new List<MallItemVo>());

            // Unlike the first path, this one sets UIToggle.value directly. UpDataToggle then
            // pushes each toggle's value into its UIToggledObjects.
            switch (subId)
            {
                case 0:
                    {
                        UIToggle uitoggle = (UIToggle)(this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Recommend")).gameObject.GetComponent("UIToggle");
                        uitoggle.value = true;
                    }break;
                case 11:
                    {
                        UIToggle uitoggle = (UIToggle)(this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Svip")).gameObject.GetComponent("UIToggle");
                        uitoggle.value = true;
                    }break;
                case 1:
                    {
                        UIToggle uitoggle = (UIToggle)(this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Car")).gameObject.GetComponent("UIToggle");
                        uitoggle.value = true;
                    }break;
                case 2:
                    {
                        UIToggle uitoggle = (UIToggle)(this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_DressUp")).gameObject.GetComponent("UIToggle");
                        uitoggle.value = true;
                    }break;
                case 7:
                    {
                        UIToggle uitoggle = (UIToggle)(this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Pet")).gameObject.GetComponent("UIToggle");
                        uitoggle.value = true;
                    }break;
                case 3:
                    {
                        UIToggle uitoggle = (UIToggle)(this.transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Props")).gameObject.GetComponent("UIToggle");
                        uitoggle.value = true;
                    }break;
                case (int)ShoppingMallAction.DataType.sDataTypeCategoryDebrisShop:
                    {
                        GoTOFragmentShop();
                    }break;
            }
            UpdataRedPointFeture();
            UpdataRedPointSvip();
            UpDataToggle();
            Loading.DismissSimple();
		}
    }
    #endregion

    /// <summary>
    /// 根据全局开关隐藏或移除商城分类按钮
    /// </summary>
    private void ShopCheckBoxInit()
    {
        if (!GlobalConfig.IsOpenPetShop)
        {
            transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Pet").gameObject.SetActive(false);
        }
        if (!GlobalConfig.IsOpenNotForSale)
        {
            transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_CannotBuy").gameObject.SetActive(false);
        }
        if (!GlobalConfig.IsOpenSvip)
        {
            GameObject.Destroy(transform.Find(anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Svip").gameObject);
        }
        if (!GlobalConfig.IsOpenGuidebook)
        {
            transform.Find(anchorRight + "/SourceBook").gameObject.SetActive(false);
        }
        Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate()
        {
            transform.Find(anchorLeft + "/ConMainToggle/Grid").gameObject.GetComponent<UIGrid>().enabled = true;
        }, 0.02f);
    }

    /// <summary>
    /// 刷新SVIP未来红点
    /// </summary>
    public void UpdataRedPointFeture()
    {
        //检测未来红点
        string markString = NetManager.GateWay.ServerName + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + "ShopFutureRedPoint";
        if (PlayerPrefs.HasKey(markString))
        {
            var sourceList = _shoppingMallLogic.GetAllSvip();
            // Catalog_displayTab[1] holds the Svip tab type. GetSvipByType filters with the same
            // index.
            List<MallItemVo> tempListByCarQuality = sourceList.Where(delegate(MallItemVo t) { return t.Catalog_displayTab[1] == (int)ShopSvipType.Future; }).ToList();
            List<string> oldCatchIds = new List<string>(PlayerPrefs.GetString(markString).Split(';'));
            for (int i = 0; i < tempListByCarQuality.Count; i++)
            {
                int listIndex = oldCatchIds.FindIndex(delegate(string tempItem)
                {
                    if (string.IsNullOrEmpty(tempItem))
                    {
                        return false;
                    }
                    // int.Parse throws FormatException if a stored entry is not an integer. Only
                    // GetSvipByType writes this key, and it writes templateIds joined with ';'.
                    if (int.Parse(tempItem) == tempListByCarQuality[i].templateId)
                    {
                        return true;
                    }
                    return false;
                });
                // The first unseen item is enough to show the dot, so the method returns without
                // checking the rest. It reaches the hide below only when every item was found.
                if (listIndex < 0)
                {
                    FetureSprite.SetActive(true);
                    return;
                }
            }
            FetureSprite.SetActive(false);
        }
        else
        {
            FetureSprite.SetActive(true);
        }
    }

    /// <summary>
    /// 刷新SVIP红点
    /// </summary>
    public void UpdataRedPointSvip()
    {
        //检测Svip红点
        if (SvipNewSprite == null)
        {
            return;
        }
        string markString = NetManager.GateWay.ServerName + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + "ShopSvipRedPoint";
        if (PlayerPrefs.HasKey(markString))
        {
            var sourceList = _shoppingMallLogic.GetAllSvip();
            List<MallItemVo> tempListByCarQuality = sourceList;
            List<string> oldCatchIds = new List<string>(PlayerPrefs.GetString(markString).Split(';'));
            for (int i = 0; i < tempListByCarQuality.Count; i++)
            {
                int listIndex = oldCatchIds.FindIndex(delegate(string tempItem)
                {
                    if (string.IsNullOrEmpty(tempItem))
                    {
                        return false;
                    }
                    if (int.Parse(tempItem) == tempListByCarQuality[i].templateId)
                    {
                        return true;
                    }
                    return false;
                });
                if (listIndex < 0)
                {
                    SvipNewSprite.SetActive(true);
                    return;
                }
            }
            SvipNewSprite.SetActive(false);

        }
        else
        {
            SvipNewSprite.SetActive(true);
        }
    }
    public ShoppingMallControl()
    {
    }

    /// <summary>
    /// Treats the value as a DressUpType, maps it through UtilsEx.dressUpTypeToSubType and
    /// subtracts 1 to get a zero-based slot. A mapped value of 3 gives index 2, the index into
    /// showDressUpData and the dress-up grid children.
    /// </summary>
    private int ClothesSubTypeToEnum(int type)
    {
        return UtilsEx.dressUpTypeToSubType[(DressUpType)type] - 1;
    }
    /// <summary>
    /// Fill callback of the ad wrap table. It sets the slot's texture, path and jump type from the
    /// parallel AdUrl, GotoPath and jumpTypes arrays at the same index, then installs a click
    /// action.
    /// </summary>
    public void UpdateTableADonChange(int index, Transform itemTransform)
    {
        if (ShoppingMallAction.Instance.AdUrl == null || ShoppingMallAction.Instance.AdUrl.Length <= 0)
        {
            return;
        }
        try
        {
        AdItemInfo adItemInfo = itemTransform.GetComponent<AdItemInfo>();
        adItemInfo.setTexture(ShoppingMallAction.Instance.AdUrl[index]);
        adItemInfo.setPath(ShoppingMallAction.Instance.GotoPath[index],ShoppingMallAction.Instance.jumpTypes[index]);
        Action< AdItemInfo> clickEvent = (info) => 
        { 
            string tipInfo = string.Empty;
            // Jump type 4 treats the path as an item id and scrolls the table to that item. A
            // non-numeric path or an id absent from the current table only produces a debug toast.
            if (info.jumpType == 4)
            {
                int tempid = 0;
                if (int.TryParse(info.path,out tempid))
                {
                    if (!_MallTableControl.LocationItemById(tempid))
                    {
                        tipInfo = "======= 推荐列表无此商品： ID = " + info.path;
                        Toast.Debug(tipInfo);
                    }
                }
                else
                {
                        tipInfo = "======= 商品ID有误： ID = " + info.path;
                        Toast.Debug(tipInfo);
                }
            }
            else
            {
                // Every other jump type goes through UtilsEx.GlobalJumpOrBuy. A non-empty tip it
                // returns is shown as a toast.
                UtilsEx.GlobalJumpOrBuy(info.path, out tipInfo, null, info.jumpType);
                if (!String.IsNullOrEmpty(tipInfo))
                    Toast.MakeText(tipInfo, 2.0f, ToastMark.correct);
            }

    };
            adItemInfo.SetClickEvent(clickEvent);
        }
        catch (Exception e)
        {
            if(!EnvUtil.IsSdk())
                Toast.Debug(e.Message);
        }

    }
    /// <summary>
    /// For each main category toggle found, calls FlToggle with the toggle's current value so that
    /// its toggled objects match. LoadScene's reuse path runs this after setting UIToggle.value
    /// directly.
    /// </summary>
    private void UpDataToggle()
    {
        UIToggle toggle = NGUIExtension.Find<UIToggle>(transform, anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Recommend");
        if (toggle)
        {
            toggle.GetComponent<UIToggledObjects>().FlToggle(toggle.value);
        }
        toggle = NGUIExtension.Find<UIToggle>(transform, anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Svip");
        if (toggle)
        {
            toggle.GetComponent<UIToggledObjects>().FlToggle(toggle.value);
        }
        toggle = NGUIExtension.Find<UIToggle>(transform, anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Car");
        if (toggle)
        {
            toggle.GetComponent<UIToggledObjects>().FlToggle(toggle.value);
        }
        toggle = NGUIExtension.Find<UIToggle>(transform, anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_DressUp");
        if (toggle)
        {
            toggle.GetComponent<UIToggledObjects>().FlToggle(toggle.value);
        }
        toggle = NGUIExtension.Find<UIToggle>(transform, anchorLeft + "/ConMainToggle/Grid/CheckBox_Category_Props");
        if (toggle)
        {
            toggle.GetComponent<UIToggledObjects>().FlToggle(toggle.value);
        }

    }
    /// <summary>
    /// Opens the shop vis call.
    /// </summary>
    /// <param name="visbale">If set to <c>true</c> visbale.</param>
    public void OnShopVisbaleCallBack(bool visbale)
    {
        UI3DBgSubViewCtrl.Instance.ResetShowType();
        if (!visbale)
        {
            // These static flags describe how the shop was entered. They are cleared so the next
            // entry starts fresh.
            SceneShop.DebrisShopId = 0;
            SceneShop.isFromBackPack = false;
            _MallTableControl.closeDetailNow();
            if (_tranOfModelAnchor != null)
                _tranOfModelAnchor.localEulerAngles = Vector3.zero;

            // Emptying ItemList also empties the table, so a later filter click before new data
            // arrives works on an empty list.
            UpdateItemList(new List<MallItemVo>());
            UI3DBgSubViewCtrl.Instance.Visable = false;
	
            // The cached player and car models from PersonalShowCache are only detached and
            // deactivated, not destroyed.
            PersonalShowCache.Instance.GetCurPlayerModel(    (CharacterGenerate cg) =>
                                                           {
                                                               cg.BaseObjectInstance.transform.parent = null;
                                                               cg.BaseObjectInstance.SetActive(false);
                                                           }
                );
			PersonalShowCache.Instance.GetCurCarModel((BaseGenerate cg,object o)=>
			                                          {
			                                              cg.BaseObjectInstance.transform.parent = null;
			                                              cg.BaseObjectInstance.SetActive(false);
			                                          });
            // Generators owned by the shop are destroyed, and the matching references on
            // UI3DBgSubViewCtrl are released first. The fields are nulled so that later null
            // checks start a fresh load.
            if (actorBaseGene != null)
            {
                UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
                actorBaseGene.OnDestory(0);
                actorBaseGene = null;
            }
            if (carBaseGene != null)
            {
                UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
                carBaseGene.OnDestory(0);
                carBaseGene = null;
            }
            CleanPetCache(true);

            if (_gObjSourceBookView != null)
            {
                GameObject.Destroy(_gObjSourceBookView);
            }
            _gObjSourceBookView = null;

            ShoppingMallAction.Instance.onReceiveMallDate -= updateList;
            Singleton<EventSpace.EventDispatcher>.Instance.RemoveEventListener(EventSpace.EventConstant.PVPINVITE_jump, OnRespnsePvpInvite);
        }
        else
        {
            Singleton<EventSpace.EventDispatcher>.Instance.AddEventListener(EventSpace.EventConstant.PVPINVITE_jump, OnRespnsePvpInvite);
        }

    }

    /// <summary>
    /// Loads the shop car info prefab.
    /// </summary>
    /// <param name="loadPath">Load path.</param>
    private void LoadShopCarInfoPrefab(string loadPath)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(loadPath, delegate(GameObject prefab, object userData)
                                        {
                                            GameObject obj_clone = GameObject.Instantiate(prefab) as GameObject;
                                            if (null != obj_clone)
                                            {
                                                _gObjCarInfo = obj_clone;
                                                _gObjCarInfo.transform.parent = CarInfoPoint.transform;
                                                _gObjCarInfo.transform.localPosition = Vector3.zero;
                                                _gObjCarInfo.transform.localRotation.eulerAngles.Set(0, 0, 0);
                                                _gObjCarInfo.transform.localScale = Vector3.one;
                                                _gObjCarInfo.transform.name = "ShopCarInfosPrefab";
                                                _gObjCarInfo.SetActive(false);
                                                _carInfoViewCtrl = _gObjCarInfo.gameObject.transform.GetComponent<CarInfosViewCtrl>();

                                                _carInfoViewCtrl.BasicSetting(false, true);
                                            }
                                        });


    }

    /// <summary>
    /// Opens the member ship shop.
    /// </summary>
    public void OpenMemberShipShop()
    {
        MsgBox.Show("暂未开放");
    }

    private void GoTOBackPack()
    {
		//临时调用SceneManager临时修改方法，push表示界面入栈
		Singleton<SceneManager>.Instance.AutoPush(SceneId.BackPack, 0);
    }

    /// <summary>
    /// Gos to source book.
    /// </summary>
    private void GoTOSourceBook()
    {
        if (_gObjSourceBookView == null)
        {
            Transform sourceBookTran = transform.Find(anchorRight + "/SourceBookAnchor");
            string sSourceBookPrefab = "ResUIPrefabs/BackPackScene/SourceBookPrefab";

            Action<Transform> generateDone = delegate(Transform tran)
            {
                _gObjSourceBookView = tran.gameObject;
                _gObjSourceBookView.SetActive(true);
                Loading.DismissImmediate();
            };

            Loading.ShowSimple(8f);
            UtilsEx.LoadPrefabAsyn(sSourceBookPrefab, sourceBookTran, generateDone);
        }
        else
        {
            _gObjSourceBookView.SetActive(true);
        }

    }

    /// <summary>
    /// Clears the singleton so that Instance logs and returns null after this component is gone.
    /// </summary>
    public void OnDestroy()
    {
        viewCatalogMgr = null;
        m_instance = null;
    }

    /// <summary>
    /// GetComponent returns the first ShoppingMallControl on this GameObject. Instance is valid
    /// only after this runs.
    /// </summary>
    public override void OnInit()
    {
        m_instance = GetComponent<ShoppingMallControl>();
    }

    protected override void OnRegister()
    {
    }
    //给ChildrenToggleList的数组赋值,这些位是固定的.
    private void SetChildrenToggleListValue()
    {
        ChildrenToggleList[0] = gameObject.transform.Find(anchorLeft + "/RecommendChildren/RecommendChildrenToggle").gameObject;//找到推荐大类里面的小类
        ChildrenToggleList[1] = gameObject.transform.Find(anchorLeft + "/CarQuality/CarQualityToggle").gameObject;//找到汽车质量里面的小类
        ChildrenToggleList[2] = gameObject.transform.Find(anchorLeft + "/DressType/DressTypeToggle").gameObject;//找到服装种类里面的小类
        ChildrenToggleList[7] = gameObject.transform.Find(anchorLeft + "/PetType/PetTypeToggle").gameObject;//查找宠物里面的小类
        ChildrenToggleList[3] = gameObject.transform.Find(anchorLeft + "/PropsType/PropsTypeToggle").gameObject;//道具的小类
        ChildrenToggleList[10] = gameObject.transform.Find(anchorLeft + "/CannotBuyType/CannotBuyTypeToggle").gameObject;//不可购买商店小类
        ChildrenToggleList[11] = gameObject.transform.Find(anchorLeft + "/SvipType/SvipTypeToggle").gameObject;//查找SVIP里面的小类
        //标签页
        ChildrenToggleListButton[1] = gameObject.transform.Find(anchorLeft + "/CarQualityTogglebutton").gameObject;//汽车质量里面的sprite
        ChildrenToggleListButton[2] = gameObject.transform.Find(anchorLeft + "/DressTypeToggleButton").gameObject;//服装种类的sprite
        ChildrenToggleListButton[7] = gameObject.transform.Find(anchorLeft + "/PetTypeToggleButton").gameObject;//宠物种类的sprite
        ChildrenToggleListButton[3] = gameObject.transform.Find(anchorLeft + "/PropsTypeToggleButton").gameObject;//道具种类的sprite
        ChildrenToggleListButton[10] = gameObject.transform.Find(anchorLeft + "/CannotBuyTypeToggleButton").gameObject;//不可购买商店种类的Sprite
        ChildrenToggleListButton[11] = gameObject.transform.Find(anchorLeft + "/SvipTypeToggleButton").gameObject;//SVIP种类的Sprite
        //标签页
        for (int i = 0; i < ChildrenToggleList.Length; i++)
        {
            if (ChildrenToggleList[i] == null)
            {
                continue;
            }
            if (i!=11)
            {
                GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[i], "ALL");
                ChildrenToggleListGameObject[i] = gameObjChildren;
                // NGUI's EventDelegate(target, name) resolves the handler by method name, so
                // renaming any handler named in this method breaks the click with no compile
                // error.
                EventDelegate eventAll = new EventDelegate(this, "ShowAllWithCategory");
                gameObjChildren.GetComponent<UIButton>().onClick.Add(eventAll);
            }
            else
            {
                GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[11], ShopSvipType.Free.ToString());
                ChildrenToggleListGameObject[i] = gameObjChildren;
                EventDelegate eventAll = new EventDelegate(this, "GetSvipByType");
                eventAll.parameters[0] = new EventDelegate.Parameter(ShopSvipType.Free);
                gameObjChildren.GetComponent<UIButton>().onClick.Add(eventAll);
            }

        }
        //SVIP
        bool[] tempSvipbool = ShopCatalogConfig.GetInstance().SvipOpen;
        for (int i = 1; i <= 5; i++)
        {
            GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[11], ((ShopSvipType)i).ToString());
            EventDelegate eventSvip = new EventDelegate(this, "GetSvipByType");
            eventSvip.parameters[0] = new EventDelegate.Parameter((ShopSvipType)i);
            gameObjChildren.GetComponent<UIButton>().onClick.Add(eventSvip);
            if (!tempSvipbool[i])
            {
                
                gameObjChildren.SetActive(false);
                
                gameObjChildren.transform.parent.GetComponent<UIGrid>().repositionNow = true;
                gameObjChildren.transform.parent.parent.GetComponent<UIScrollView>().enabled = false;      
            }
        }
        //SVIP
        //汽车质量
        bool[] tempbool = ShopCatalogConfig.GetInstance().theCarCtoSss;
        // Starts at quality value 4 and runs to the last CarQualityClass value. theCarCtoSss is
        // indexed by that value. This loop alone checks whether the child exists, so a missing
        // quality checkbox is skipped rather than throwing.
        for (int i = 4; i < Enum.GetNames(typeof(CarQualityClass)).Length; i++)
        {

            GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[1], ((CarQualityClass)i).ToString());
            if (gameObjChildren)
            {
                EventDelegate eventQuality = new EventDelegate(this, "GetCarByQuality");
                eventQuality.parameters[0] = new EventDelegate.Parameter((CarQualityClass)i);
                gameObjChildren.GetComponent<UIButton>().onClick.Add(eventQuality);
                if (!tempbool[i])
                {
                    gameObjChildren.SetActive(false);
                    gameObjChildren.transform.parent.GetComponent<UIGrid>().repositionNow = true;

                    gameObjChildren.transform.parent.parent.GetComponent<UIScrollView>().enabled = false;
                }
            }
 
        }
        //汽车质量
        //服装类型（这个类型并不喝商城里面的类型一样）
        bool[] tempdressbool = ShopCatalogConfig.GetInstance().dressOpen;
        // Of the DressUpType values 0 to maxDressBox (12), only 1 to 8, 11 and 12 get a checkbox.
        // The click argument and the dressOpen index are the mapped sub item type, not the
        // DressUpType value.
        for (int i = 0; i <= maxDressBox; i++)
        {
            if (i == 1 || i == 5 || i == 7 || i == 6 || i == 8 || i == 2 || i == 3 || i == 4 || i == 11 || i == maxDressBox)
            {
                GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[2], ((DressUpType)i).ToString());
                EventDelegate eventdress = new EventDelegate(this, "GetDressUpBySexAndSubItemType");
                eventdress.parameters[0] = new EventDelegate.Parameter(UtilsEx.dressUpTypeToSubType[(DressUpType)i]);
                gameObjChildren.GetComponent<UIButton>().onClick.Add(eventdress);
                if (!tempdressbool[UtilsEx.dressUpTypeToSubType[(DressUpType)i]])
                {
                    gameObjChildren.SetActive(false);
                    gameObjChildren.transform.parent.GetComponent<UIGrid>().repositionNow = true;
                }
            }
        }
        //服装
        //宠物
        bool[] petbool = ShopCatalogConfig.GetInstance().petOpen;
        // Only pet types 0 and 1 are wired. GetPetByType treats 0 as pets and any other value as
        // pet accessories.
        for (int i = 0; i < 2; i++)
        {
            GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[7], ((SHOP_Pet_TYPE)i).ToString());
            EventDelegate eventPet = new EventDelegate(this, "GetPetByType");
            eventPet.parameters[0] = new EventDelegate.Parameter((SHOP_Pet_TYPE)i);
            gameObjChildren.GetComponent<UIButton>().onClick.Add(eventPet);
            if (!petbool[i])
            {
                gameObjChildren.SetActive(false);
                gameObjChildren.transform.parent.GetComponent<UIGrid>().repositionNow = true;

            }
        }
        //宠物
        //道具
        bool[] propsbool = ShopCatalogConfig.GetInstance().propsOpen;
        // Prop types 0 to 6 each get a checkbox. propsOpen therefore needs at least 7 entries.
        for (int i = 0; i <= 6; i++)
        {
            GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[3], ((SHOP_Props_TYPE)i).ToString());
            EventDelegate eventPet = new EventDelegate(this, "GetPropsByType");
            eventPet.parameters[0] = new EventDelegate.Parameter((SHOP_Props_TYPE)i);
            gameObjChildren.GetComponent<UIButton>().onClick.Add(eventPet);
            if (!propsbool[i])
            {
                gameObjChildren.SetActive(false);
                gameObjChildren.transform.parent.GetComponent<UIGrid>().repositionNow = true;

            }
        }

        //不可购买
        GameObject gameObjChildrenC = GetChildrenToggleList(ChildrenToggleList[10], "Car");
        EventDelegate eventC = new EventDelegate(this, "GetAllCarInList");
        gameObjChildrenC.GetComponent<UIButton>().onClick.Add(eventC);
        if (!ShopCatalogConfig.GetInstance().CarCannotBuyOpen)
        {
            gameObjChildrenC.SetActive(false);
            gameObjChildrenC.transform.parent.GetComponent<UIGrid>().repositionNow = true;

        }
        GameObject gameObjChildrenP = GetChildrenToggleList(ChildrenToggleList[10], "Pet");
        EventDelegate eventP = new EventDelegate(this, "GetAllPetInList");
        gameObjChildrenP.GetComponent<UIButton>().onClick.Add(eventP);
        if (!ShopCatalogConfig.GetInstance().PetCannotBuyOpen)
        {
            gameObjChildrenP.SetActive(false);
            gameObjChildrenP.transform.parent.GetComponent<UIGrid>().repositionNow = true;

        }
        GameObject gameObjChildrenPr = GetChildrenToggleList(ChildrenToggleList[10], "Props");
        EventDelegate eventPr = new EventDelegate(this, "GetAllPropInList");
        gameObjChildrenPr.GetComponent<UIButton>().onClick.Add(eventPr);
        if (!ShopCatalogConfig.GetInstance().PropCannotBuyOpen)
        {
            gameObjChildrenPr.SetActive(false);
            gameObjChildrenPr.transform.parent.GetComponent<UIGrid>().repositionNow = true;

        }
        //不可购买男装
        bool[] dressCannotBuybool = ShopCatalogConfig.GetInstance().dressCannotBuyOpen;
        // Same DressUpType set as above, starting at 1. Here the DressUpType value i itself is the
        // click argument and the index into dressCannotBuyOpen.
        for (int i = 1; i <= maxDressBox; i++)
        {
            if (i == 1 || i == 5 || i == 7 || i == 6 || i == 8 || i == 2 || i == 3 || i == 4 || i == 11 || i == maxDressBox)
            {
                GameObject gameObjChildren = GetChildrenToggleList(ChildrenToggleList[10], ((DressUpType)i).ToString());
                EventDelegate gameObjCCChildrenleG = new EventDelegate(this, "GetDressUpBySexAndSubItemType");
                gameObjCCChildrenleG.parameters[0] = new EventDelegate.Parameter(i);
                gameObjChildren.GetComponent<UIButton>().onClick.Add(gameObjCCChildrenleG);
                if (!dressCannotBuybool[i])
                {
                    gameObjChildren.SetActive(false);
                    gameObjChildren.transform.parent.GetComponent<UIGrid>().repositionNow = true;
                }
            }
        }

        // Every sub panel and tab button starts hidden. ResetChildrenToggleList shows only the
        // current category's panel and tab button.
        for (int i = 0; i < ChildrenToggleList.Length; i++) // initToggle.
        {
            if (ChildrenToggleList[i])
            {
                ChildrenToggleList[i].SetActive(false);
            }

            if (ChildrenToggleListButton[i] != null)
            {
                ChildrenToggleListButton[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks for "Grid/CheckBox_&lt;name&gt;" under the given panel and returns null when it is
    /// absent. Every caller here except the car-quality loop dereferences the result directly, so
    /// those checkboxes must exist in the prefab.
    /// </summary>
    private GameObject GetChildrenToggleList(GameObject fatherGameObject, string findString)
    {
        Transform child = fatherGameObject.transform.FindChild("Grid/CheckBox_" + findString);
        if (child)
        {
            return child.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Filters all Svip items by Catalog_displayTab[1] and clears the table selection and detail.
    /// Opening the Future tab also records the shown ids and hides the Future dot. For example,
    /// items 101 and 102 store "101;102;" under the per-player key.
    /// </summary>
    public void GetSvipByType(ShopSvipType chooseSvipType)
    {
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        List<MallItemVo> sourceList = _shoppingMallLogic.GetAllSvip();
        List<MallItemVo> tempListByCarQuality = sourceList.Where(delegate(MallItemVo t) { return t.Catalog_displayTab[1] == (int)chooseSvipType; }).ToList();
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        if (chooseSvipType == ShopSvipType.Future)
        {
            string markString = string.Empty;
            for (int i = 0; i < tempListByCarQuality.Count; i++)
            {
                markString += string.Concat(tempListByCarQuality[i].templateId, ';');
            }
            string key = NetManager.GateWay.ServerName + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + "ShopFutureRedPoint";
            FetureSprite.SetActive(false);
            PlayerPrefs.SetString(key, markString);
        }
        _MallTableControl.UpdateTableNow(tempListByCarQuality);
    }
    /// <summary>
    /// Builds a CarVO from every ItemList entry to read its quality, then keeps entries of main
    /// item type 1 whose quality matches. ItemList must already hold the current category's data.
    /// </summary>
    public void GetCarByQuality(CarQualityClass chooseCarQuality)
    {
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);

        var sourceList = ItemList.Select(temp => new { temp = temp, carInfoTemp = new CarVO(temp.templateId) });
        var carsOfQuality = sourceList.Where(a => a.carInfoTemp.carInfo.m_carQuality == chooseCarQuality && a.temp.Template_mainItemType == 1);
        List<MallItemVo> tempListByCarQuality = carsOfQuality.Select(a => a.temp).ToList();
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempListByCarQuality);
    }

    /// <summary>
    /// All main-type-1 items, with the catalog view synced to main type 1. Each GetAll* method
    /// resets the table selection and detail before replacing the rows.
    /// </summary>
    public void GetAllCarInList()
    {
        List<MallItemVo> tempListByCarQuality = ItemList.Where(t => t.Template_mainItemType == 1).ToList();
        viewCatalogMgr.SetOriSubCheckByMainType(1);
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempListByCarQuality);
    }

    /// <summary>
    /// Pet items are main type 7, main type 4 with sub type 50 or 51, or main type 2 with sub type
    /// 10. GetAllPropInList excludes exactly those type-4 sub types, so no type-4 item appears in
    /// both lists.
    /// </summary>
    public void GetAllPetInList()
    {
        List<MallItemVo> tempListByCarQuality = ItemList.Where(t => t.Template_mainItemType == 7 || (t.Template_mainItemType == 4 && (t.Template_subItemType == 50 || t.Template_subItemType == 51)) || (t.Template_mainItemType == 2 && t.Template_subItemType == 10)).ToList();
        viewCatalogMgr.SetOriSubCheckByMainType(7);
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempListByCarQuality);
    }

    /// <summary>
    /// Props are main types 3, 6 and 9, plus main type 4 except sub types 50 and 51.
    /// </summary>
    public void GetAllPropInList()
    {
        List<MallItemVo> tempListByCarQuality = ItemList.Where(t => (t.Template_mainItemType == 3 || t.Template_mainItemType == 6 || (t.Template_mainItemType == 4 && t.Template_subItemType != 50 && t.Template_subItemType != 51) || t.Template_mainItemType == 9)).ToList();
        viewCatalogMgr.SetOriSubCheckByMainType(3);
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempListByCarQuality);
    }

    /// <summary>
    /// Keeps main-type-2 items whose sub item type equals the argument. It does not filter by sex
    /// itself, so it shows whatever sex-specific list ItemList currently holds.
    /// </summary>
    public void GetDressUpBySexAndSubItemType(int clothesIdentifier)
    {
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        List<MallItemVo> tempListByDressUp = ItemList.Where(temp => temp.Template_subItemType == clothesIdentifier && temp.Template_mainItemType == 2).ToList();
        viewCatalogMgr.SetOriSubCheckByMainType(2);
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempListByDressUp);
    }

    /// <summary>
    /// LIMITBYVIP and LIMITBYNUM both return the union of the two statuses. Any other status
    /// returns only items with exactly that status.
    /// </summary>
    public void GetRecommendByType(SHOP_ITEM_STATUS shopItemStatus)
    {
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);

        List<MallItemVo> tempList = new List<MallItemVo>();
        if (shopItemStatus == SHOP_ITEM_STATUS.LIMITBYVIP || shopItemStatus == SHOP_ITEM_STATUS.LIMITBYNUM)
        {
            tempList.AddRange(ItemList.Where(temp => temp.Catalog_shopItemStatus == (int)SHOP_ITEM_STATUS.LIMITBYVIP || temp.Catalog_shopItemStatus == (int)SHOP_ITEM_STATUS.LIMITBYNUM));
        }
        else // shopItemStatus == PAY || HOT || NEW
        {
            tempList.AddRange(ItemList.Where(temp => temp.Catalog_shopItemStatus == (int)shopItemStatus));
        }
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempList);
    }

    /// <summary>
    /// Value 0 gives main-type-7 pets. Any other value gives the pet accessories, using the same
    /// type pairs as GetAllPetInList.
    /// </summary>
    public void GetPetByType(SHOP_Pet_TYPE shopItemStatus)
    {
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        List<MallItemVo> tempList = new List<MallItemVo>();
        if (shopItemStatus == 0)
        {
            tempList.AddRange(ItemList.Where(temp => temp.Template_mainItemType == 7));
        }
        else
        {
            tempList.AddRange(ItemList.Where(temp => ((temp.Template_mainItemType == 4 && (temp.Template_subItemType == 50 || temp.Template_subItemType == 51)) || (temp.Template_mainItemType == 2 && temp.Template_subItemType == 10))));
        }
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempList);
    }

    /// <summary>
    /// Sorts ItemList into the chosen prop tab. Card is main type 4 with sub 2 to 8, 11 to 14 or
    /// 31. Adaptations is main type 6 with sub 30 or 8. Low and high accessories are main type 3
    /// with sub 1 to 9 and 11 to 19. CarXUAN is main type 9. Ring is main type 4 with sub 35.
    /// </summary>
    public void GetPropsByType(SHOP_Props_TYPE shopItemStatus)
    {
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        List<MallItemVo> tempList = new List<MallItemVo>();
        for (int i = 0; i < ItemList.Count; i++)
        {
            MallItemVo t = ItemList[i];
            switch (shopItemStatus)
            {
                case SHOP_Props_TYPE.Card:
                    if (t.Template_mainItemType == 4)
                    {
                        if ((t.Template_subItemType >= 2 && t.Template_subItemType <= 8) || (t.Template_subItemType >= 11 && t.Template_subItemType <= 14) || t.Template_subItemType == 31)
                        {
                            tempList.Add(t);
                        }
                    }
                    break;
                case SHOP_Props_TYPE.Adaptations:
                    if (t.Template_mainItemType == 6)
                    {
                        if (t.Template_subItemType == 30 || t.Template_subItemType == 8)
                        {
                            tempList.Add(t);
                        }
                    }
                    break;
                case SHOP_Props_TYPE.LowAccessories:
                    if (t.Template_mainItemType == 3)
                        if (t.Template_subItemType > 0 && t.Template_subItemType < 10)
                        {
                            tempList.Add(t);
                        }
                    break;
                case SHOP_Props_TYPE.HightAccessories:
                    if (t.Template_mainItemType == 3)
                        if (t.Template_subItemType > 10 && t.Template_subItemType < 20)
                        {
                            tempList.Add(t);
                        }
                    break;
                case SHOP_Props_TYPE.CarXUAN:
                    if (t.Template_mainItemType == 9)
                    {
                        tempList.Add(t);
                    }
                    break;
                case SHOP_Props_TYPE.Ring:
                    if (t.Template_mainItemType == 4 && t.Template_subItemType == 35)
                    {
                        tempList.Add(t);
                    }
                    break;
                // The remaining tab takes main-type-4 items outside the Card set and sub types 30
                // and 35. For example, a type-4 item with sub 9 lands here, while one with sub 31
                // lands under Card.
                default:
                    {
                        if (t.Template_mainItemType == 4)
                        {
                            if ((t.Template_subItemType >= 2 && t.Template_subItemType <= 8) || (t.Template_subItemType >= 11 && t.Template_subItemType <= 14) || t.Template_subItemType == 31 || t.Template_subItemType == 30 || t.Template_subItemType == 35)
                            {
                            }
                            else
                            {
                                tempList.Add(t);
                            }
                        }
                    }break;
            }
        }
        // FirstChange is set only in the prop paths: here, in chooseProp, and in
        // ShowAllWithCategory when the current category is props.
        _MallTableControl.FirstChange = true;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(tempList);
    }
    //显示同类商品Category
    public void ShowAllWithCategory()
    {
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        if (_shoppingMallLogic._currentCategory == (int)ShoppingMallAction.DataType.sDataTypeCategoryProps)
        {
            _MallTableControl.FirstChange = true;
        }
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        _MallTableControl.UpdateTableNow(ItemList);
    }

    /// <summary>
    /// Runs over categories 0 up to the Svip category. The one equal to _currentCategory gets its
    /// panel shown; all others are hidden. Its ALL or Free checkbox is selected only when that
    /// category also has a tab button. For example, Recommend (0) has no tab button, so its panel
    /// opens without a checkbox being reset.
    /// </summary>
    public void ResetChildrenToggleList()
    {
        int subitem = _shoppingMallLogic._currentCategory;

        for (int i = 0; i <= (int)ShoppingMallAction.DataType.sDataTypeCategorySvip; i++)
        {
            if (i == subitem)
            {
                if (ChildrenToggleList[i])
                {
                    ChildrenToggleList[i].SetActive(true);
                }
                if (ChildrenToggleListButton[i] != null)
                {
                    ChildrenToggleListButton[i].SetActive(true);
                    ChildrenToggleListGameObject[i].GetComponent<UIToggle>().Set(true);
                }
            }
            else
            {
                if (ChildrenToggleList[i])
                {
                    ChildrenToggleList[i].SetActive(false);
                }
                if (ChildrenToggleListButton[i] != null)
                {
                    ChildrenToggleListButton[i].SetActive(false);
                }
            }

        }
    }

    #region 商品显示
    /// <summary>
    /// 集合数据(不同类型的商品的存储地)
    /// </summary>
    /// <param name="itemListTemp">Item list temp.</param>
    public void UpdateItemList(List<MallItemVo> itemListTemp)
    {
        ItemList = itemListTemp;
        _MallTableControl.UpdateTableNow(ItemList);
    }
    #endregion

    #region 按键选择分类
    /// <summary>
    /// Each choose* handler first resets model rotation and releases the shown car and character
    /// references and all pets. Only then does its update*Check load the new category, so nothing
    /// from the previous category stays on screen.
    /// </summary>
    public void chooseRecommend()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
        CleanPetCache(true);
        UpdateRecommendCheck();
    }

    public void chooseSvip()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
        CleanPetCache(true);
        UpdateSvipCheck();
    }

    public void chooseCar()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
        CleanPetCache(true);
        updateCarCheck();
    }

    public void chooseDress()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
        CleanPetCache(true);
        updateDressUpCheck();
    }

    public void choosePet()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        CleanPetCache(true);
        UpdatePetCheck();
    }

    public void chooseProp()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;
        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
        // Props are the only category whose handler sets FirstChange before switching.
        _MallTableControl.FirstChange = true;
        CleanPetCache(true);
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        updatePropCheck();
    }

    public void chooseCannotBuy()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        UI3DBgSubViewCtrl.Instance.RemoveCharacterReference();
        CleanPetCache(true);
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        updateCannotBuyCheck();
    }

    /// <summary>
    /// 更改为推荐商城面板
    /// </summary>
    public void UpdateRecommendCheck()
    {
        _objBtnAllBuy.SetActive(false);
        SetBuyButtonVisible(false);
        SetGiveGiftButtonVisible(false);
        SetBuyButtonEnable(true);
        SetGiveGiftButtonEnable(true);

        _objItemList.SetActive(true);
        SetCarInfoVisible(false);
        SetDressUpViewVisible(false);
        SetPetViewVisible(true);
        _gObjBackScreen.SetActive(false);
        ClearAllDressUpGird();

        ResetSelectIndex();

        int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        nSelectSex = sex;

        InitDefaultDressUp(sex);


        ClearBuyList();
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        if (_shoppingMallLogic != null)
        {
            // The category must be set before ResetChildrenToggleList and LoadDressUp, because
            // both read it.
            _shoppingMallLogic._currentCategory = (int)ShoppingMallAction.DataType.sDataTypeCategoryRecommend;
        }

        ResetChildrenToggleList();

        viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategoryRecommend);

        BackgroundShowType = BACKGROUND_SHOW_TYPE.Dress;

        LoadDressUp();
        _shoppingMallLogic.On_CategoryByRecommend();
    }

    /// <summary>
    /// 更改为SVIP商城面板
    /// </summary>
    public void UpdateSvipCheck()
    {
        _objBtnAllBuy.SetActive(false);
        SetBuyButtonVisible(false);
        SetGiveGiftButtonVisible(false);
        SetBuyButtonEnable(true);
        SetGiveGiftButtonEnable(true);

        _objItemList.SetActive(true);
        SetCarInfoVisible(false);
        SetDressUpViewVisible(false);
        SetPetViewVisible(true);
        _gObjBackScreen.SetActive(false);
        ClearAllDressUpGird();

        ResetSelectIndex();

        int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        nSelectSex = sex;

        InitDefaultDressUp(sex);


        ClearBuyList();
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        if (_shoppingMallLogic != null)
        {
            _shoppingMallLogic._currentCategory = (int)ShoppingMallAction.DataType.sDataTypeCategorySvip;
        }

        ResetChildrenToggleList();

        viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategorySvip);

        BackgroundShowType = BACKGROUND_SHOW_TYPE.Dress;
        LoadDressUp();
        // Sex 1 selects the man toggle; any other value selects the woman toggle. The handler acts
        // only when its toggle's value is true, so value is set first.
        if (Singleton<GlobalData>.Instance.PlayerInfo.Sex != 1)
        {
            uiToggleSelectWoman.value = true;
            onSelectWoman();
        }
        else
        {
            uiToggleSelectMan.value = true;
            onSelectMan();
        }
        //更新svip红点
        List<MallItemVo> tempListByCarQuality = _shoppingMallLogic.GetAllSvip();
        string markString = string.Empty;
        for (int i = 0; i < tempListByCarQuality.Count; i++)
        {
            markString += string.Concat(tempListByCarQuality[i].templateId, ';');
        }
        string key = NetManager.GateWay.ServerName + Singleton<GlobalData>.Instance.PlayerInfo.PlayerId + "ShopSvipRedPoint";
        SvipNewSprite.SetActive(false);
        PlayerPrefs.SetString(key, markString);
    }

    /// <summary>
    /// 更改为汽车商城面板
    /// </summary>
    public void updateCarCheck()
    {
        _objBtnAllBuy.SetActive(false);
        SetBuyButtonVisible(false);
        SetGiveGiftButtonVisible(false);
        SetBuyButtonEnable(true);
        SetGiveGiftButtonEnable(true);

        SetCarInfoVisible(false);
        SetDressUpViewVisible(false);
        SetCarViewVisible(true);
        _gObjBackScreen.SetActive(false);
        ResetSelectIndex();

        int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        nSelectSex = sex;

        ClearBuyList();
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        if (_shoppingMallLogic != null)
        {
            _shoppingMallLogic._currentCategory = (int)ShoppingMallAction.DataType.sDataTypeCategoryCar;
        }
        ResetChildrenToggleList();

        viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategoryCar);
        BackgroundShowType = BACKGROUND_SHOW_TYPE.Car;
        LoadMyCar();
        _shoppingMallLogic.On_CategoryByCar();
    }

    /// <summary>
    /// 更改为服装商城面板
    /// </summary>
    public void updateDressUpCheck()
    {
        _objBtnAllBuy.SetActive(false);
        SetBuyButtonVisible(false);
        SetGiveGiftButtonVisible(false);
        SetBuyButtonEnable(true);
        SetGiveGiftButtonEnable(true);
        bFirstSelectSex = true;
        bFirstSelectDressUpSubType = true;

        SetCarInfoVisible(false);
        SetCarViewVisible(false);
        SetDressUpViewVisible(true);
        _gObjBackScreen.SetActive(false);

        int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        nSelectSex = sex;
        ResetSelectIndex();

        ClearBuyList();
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        if (_shoppingMallLogic != null)
        {
            _shoppingMallLogic._currentCategory = (int)ShoppingMallAction.DataType.sDataTypeCategoryDressup;
        }

        ResetChildrenToggleList();
        viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategoryDressup);
        if (Singleton<GlobalData>.Instance.PlayerInfo.Sex != 1)
        {
            uiToggleSelectWoman.value = true;
            onSelectWoman();
        }
        else
        {
            uiToggleSelectMan.value = true;
            onSelectMan();
        }


    }

    /// <summary>
    /// 欢颜宠物
    /// </summary>
    public void UpdatePetCheck()
    {
        BackgroundShowType = BACKGROUND_SHOW_TYPE.None;
        _objBtnAllBuy.SetActive(false);
        SetGiveGiftButtonVisible(true);
        SetBuyButtonVisible(true);
        SetBuyButtonEnable(true);
        SetGiveGiftButtonEnable(true);

        _objItemList.SetActive(true);
        SetCarInfoVisible(false);
        SetCarViewVisible(false);
        SetPetViewVisible(true);
        SetDressUpViewVisible(false);
        _gObjBackScreen.SetActive(true);
        ResetSelectIndex();

        int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        nSelectSex = sex;

        ClearBuyList();
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        if (_shoppingMallLogic != null)
        {
            _shoppingMallLogic._currentCategory = (int)ShoppingMallAction.DataType.sDataTypeCategoryPet;
        }

        ResetChildrenToggleList();

        viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategoryPet);

        LoadPetOrPlayerWithPet();

        _shoppingMallLogic.GetAllPet();

    }

    /// <summary>
    /// 更改为道具商城面板
    /// </summary>
    public void updatePropCheck()
    {
        BackgroundShowType = BACKGROUND_SHOW_TYPE.None;
        _objBtnAllBuy.SetActive(false);
        SetGiveGiftButtonVisible(true);
        SetBuyButtonVisible(true);
        SetBuyButtonEnable(true);
        SetGiveGiftButtonEnable(true);

        _objItemList.SetActive(true);
        SetCarInfoVisible(false);
        SetCarViewVisible(false);
        SetDressUpViewVisible(false);
        _gObjBackScreen.SetActive(true);
        ResetSelectIndex();

        int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        nSelectSex = sex;

        ClearBuyList();
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        if (_shoppingMallLogic != null)
        {
            _shoppingMallLogic._currentCategory = (int)ShoppingMallAction.DataType.sDataTypeCategoryProps;
        }

        ResetChildrenToggleList();

        viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategoryProps);

        _shoppingMallLogic.On_CategoryByProps();
    }

    /// <summary>
    /// The background type is first set to None, then to Dress before LoadDressUp, so Dress is what
    /// remains. The gender handler then reaches GetAllCannotBuyBySex through OnReceiveChangeSexOk.
    /// </summary>
    public void updateCannotBuyCheck()
    {
        BackgroundShowType = BACKGROUND_SHOW_TYPE.None;
        _objBtnAllBuy.SetActive(false);
        SetGiveGiftButtonVisible(true);
        SetBuyButtonVisible(true);
        SetBuyButtonEnable(true);
        SetGiveGiftButtonEnable(true);

        _objItemList.SetActive(true);
        SetCarInfoVisible(false);
        SetCarViewVisible(false);
        SetDressUpViewVisible(true);
        _gObjBackScreen.SetActive(true);

        int sex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        nSelectSex = sex;
        InitDefaultDressUp(sex);

        ResetSelectIndex();

        ClearBuyList();
        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.NCurSelectIndex = -1;
        _MallTableControl.ShowDetail(false);
        if (_shoppingMallLogic != null)
        {
            _shoppingMallLogic._currentCategory = (int)ShoppingMallAction.DataType.sDataTypeCategoryCannotBuyShop;
        }

        ResetChildrenToggleList();

        viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategoryCannotBuyShop);
        BackgroundShowType = BACKGROUND_SHOW_TYPE.Dress;
        LoadDressUp();
        if (Singleton<GlobalData>.Instance.PlayerInfo.Sex != 1)
        {
            uiToggleSelectWoman.value = true;
            onSelectWoman();
        }
        else
        {
            uiToggleSelectMan.value = true;
            onSelectMan();
        }

    }

    /// <summary>
    /// 通过分类重置商城面板
    /// </summary>
    public void ResetList()
    {
        switch (_shoppingMallLogic._currentCategory)
        {
            case (int)ShoppingMallAction.DataType.sDataTypeCategoryRecommend:
                chooseRecommend();
                break;
            case (int)ShoppingMallAction.DataType.sDataTypeCategorySvip:
                chooseSvip();
                break;
            case (int)ShoppingMallAction.DataType.sDataTypeCategoryCar:
                chooseCar();
                break;
            case (int)ShoppingMallAction.DataType.sDataTypeCategoryDressup:
                chooseDress();
                break;
            case (int)ShoppingMallAction.DataType.sDataTypeCategoryPet:
                choosePet();
                break;
            case (int)ShoppingMallAction.DataType.sDataTypeCategoryProps:
                chooseProp();
                break;
            case (int)ShoppingMallAction.DataType.sDataTypeCategoryCannotBuyShop:
                updateCannotBuyCheck();
                break;

            default:
                chooseRecommend();
                break;
        }
    }

    /// <summary>
    /// Subscribed to ShoppingMallAction.onReceiveMallDate in LoadScene. OnBtnBuyItem also calls it
    /// when an item is off shelf.
    /// </summary>
    public void updateList()
    {
        ResetList();
    }
    #endregion

    #region 添加按键事件

    public void SetGiveGiftButtonEnable(bool bEnable)
    {
        _btnGiveGift.isEnabled = bEnable;
    }

    public void SetGiveGiftButtonVisible(bool bVisible)
    {
        if (GlobalConfig.IsOpenSendingGift == true)
        {
            _objBtnGiveGift.SetActive(false);
        }
        else
        {
            _objBtnGiveGift.SetActive(false);
        }
    }

    public void SetBuyButtonVisible(bool bVisible)
    {
    }

    /// <summary>
    /// Acts on the buy-all button. OnReceiveChangeSexOk enables it only when the previewed sex
    /// equals the player's sex.
    /// </summary>
    public void SetBuyButtonEnable(bool bEnable)
    {
        _objBtnAllBuy.GetComponent<UIButton>().isEnabled = bEnable;
    }

    private void ResetSelectIndex()
    {
        // Unity's bool conversion also treats a destroyed MallTableControl as false.
        if (_MallTableControl)
        {
            _MallTableControl.NCurSelectIndex = -1;
        }

    }

    /// <summary>
    /// Acts only when the man toggle has become true, not when it is being turned off. Its own
    /// collider is disabled and the woman's enabled, then the outfit is rebuilt with nSelectSex 1.
    /// </summary>
    public void onSelectMan()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        BackgroundShowType = BACKGROUND_SHOW_TYPE.Dress;

        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();
        if (uiToggleSelectMan.value)
        {
            uiToggleSelectMan.gameObject.GetComponent<Collider>().enabled = false;
            uiToggleSelectWoman.gameObject.GetComponent<Collider>().enabled = true;

            nSelectSex = 1;
            OnReceiveChangeSexOk();

        }
    }
    //切换到女装.
    public void onSelectWoman()
    {
        if (_tranOfModelAnchor != null)
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;

        BackgroundShowType = BACKGROUND_SHOW_TYPE.Dress;

        UI3DBgSubViewCtrl.Instance.RemoveCarReferenceCount();

        if (uiToggleSelectWoman.value)
        {
            uiToggleSelectWoman.gameObject.GetComponent<Collider>().enabled = false;
            uiToggleSelectMan.gameObject.GetComponent<Collider>().enabled = true;

            nSelectSex = 2;
            OnReceiveChangeSexOk();

        }
    }

    /// <summary>
    /// 切换男女性别的处理事件发送
    /// </summary>
    public void OnReceiveChangeSexOk()
    {
        SetDressUpViewVisible(true);
        ClearBuyList();
        ClearAllDressUpGird();

        // This must come before LoadDressUp, which reads _curClothStr and nSelectSex to decide
        // between the cached player model and building a new character.
        InitDefaultDressUp(nSelectSex);

        _MallTableControl.CurMallItemVo = null;
        _MallTableControl.ShowDetail(false);

        _MallTableControl.NCurSelectIndex = -1;



        LoadDressUp();

        SetBuyButtonVisible(false);

        SetGiveGiftButtonVisible(false);
        SetBuyButtonEnable(nSelectSex == Singleton<GlobalData>.Instance.PlayerInfo.Sex);

        _objBtnAllBuy.SetActive(false);

        SetGiveGiftButtonEnable(true);

        SetBuyBtnState();

        ResetChildrenToggleList();

        if (_shoppingMallLogic != null)
        {
            if (_shoppingMallLogic._currentCategory == (int)ShoppingMallAction.DataType.sDataTypeCategorySvip)
            {
                GetSvipByType(ShopSvipType.Free);
            }
            if (_shoppingMallLogic._currentCategory == (int)ShoppingMallAction.DataType.sDataTypeCategoryDressup)
            {
                _shoppingMallLogic.on_CategoryDressUpBySex();
            }
            if (_shoppingMallLogic._currentCategory == (int)ShoppingMallAction.DataType.sDataTypeCategoryCannotBuyShop)
            {
                _shoppingMallLogic.GetAllCannotBuyBySex();
            }
        }
    }

    void SetBuyBtnState()
    {
        _btnGiveGift.isEnabled = true;
    }

    /// <summary>
    /// The array is sized to DefaultMalePicPath's length. When nSex equals the player's sex, 21
    /// entries are copied from the player's clothes; otherwise from the default male or female
    /// paths. Array.Copy with 21 throws if either array is shorter. An nSex of 0 falls back to the
    /// player's sex, but only after the equality check; for example, player sex 1 and nSex 0 take
    /// the default male outfit.
    /// </summary>
    public void InitDefaultDressUp(int nSex)
    {
        int clothesAmount = GlobalDefines.DefaultMalePicPath.Length;
        _curClothStr = new string[clothesAmount];
        for (int i = 0; i < clothesAmount; i++)
        {
            _curClothStr[i] = null;
        }

        if (nSex == Singleton<GlobalData>.Instance.PlayerInfo.Sex)
        {
            Array.Copy(Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes, _curClothStr, 21);
        }
        else
        {
            if (nSex == 0)
            {
                nSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
            }
            string[] defaultPathList = (nSex == 1) ? GlobalDefines.DefaultMalePicPath : GlobalDefines.DefaultFemalePicPath;
            Array.Copy(defaultPathList, _curClothStr, 21);
        }

        // Converts paths to ids, then rebuilds the grid from dressUpIds. While _gridOfShowDressUp
        // is null the grid part returns early.
        ChangeClothesStrToId();
        updateDressUpGrid();
    }

    /// <summary>
    /// A slot keeps a template id only when its path is non-empty and differs from the default path
    /// for nSelectSex. Default and empty slots become 0. For example, the default shirt path gives
    /// 0 and a bought shirt's path gives its id. With bReturn true a new array is returned and
    /// dressUpIds is untouched; otherwise dressUpIds is overwritten and returned. clothesStr must
    /// not be longer than dressUpIds (21) or the default list.
    /// </summary>
    public int[] ChangeClothesStrToId(string[] strClothes = null,bool bReturn = false) //_curClothStr
    {
		string[] clothesStr = strClothes ?? _curClothStr;
        int clothesAmount = clothesStr.Length;
        string[] defaultPathList = (nSelectSex == 1) ? GlobalDefines.DefaultMalePicPath : GlobalDefines.DefaultFemalePicPath;

  		if(bReturn){
			var curClothesId = new int[dressUpIds.Length];
			for (int icc = 0; icc < dressUpIds.Length; icc++)
            {
				curClothesId[icc]=0;
			}
            for (int i = 0; i < clothesAmount; i++)
            {
                if (!string.IsNullOrEmpty(clothesStr[i]))
                {
                    if (defaultPathList[i] != clothesStr[i])
                    {
						int templateId = ShopDataManager.GetInstance().GetTemplateIdByPicPath(clothesStr[i]);
						curClothesId[i] = templateId;
					}
				}
			}
			return curClothesId;

		}else{
	        for (int i = 0, length = dressUpIds.Length; i < length; i++)
	        {
	            dressUpIds[i] = 0;
	        }

	        for (int i = 0; i < clothesAmount; i++)
	        {
	            if (!string.IsNullOrEmpty(clothesStr[i]))
	            {
	                if (defaultPathList[i] != clothesStr[i])
	                {
	                    int templateId = ShopDataManager.GetInstance().GetTemplateIdByPicPath(clothesStr[i]);
	                    dressUpIds[i] = templateId;
	                }
	            }
	        }
		}
        return dressUpIds;
    }

    public void ClearBuyList()
    {
        _listToBuy.Clear();
    }

    /// <summary>
    /// Binds every cell of the dress-up grid to OnShowClothesItemClick with that cell's transform.
    /// A cell click then takes off the item shown in that cell.
    /// </summary>
    private void InitDressUpView()
    {
        _gridOfShowDressUp = _transDressUpView.Find("Grid").GetComponent<UIGrid>();
        foreach (Transform gridItem in _gridOfShowDressUp.GetChildList())
        {
            EventDelegate eventOnShowClothesItemClick = new EventDelegate(this, "OnShowClothesItemClick");
            eventOnShowClothesItemClick.parameters[0] = new EventDelegate.Parameter(gridItem);
            gridItem.GetComponent<UIButton>().onClick.Add(eventOnShowClothesItemClick);
        }

        UIEventListener uiEventListener = _transDressUpView.GetComponent<UIEventListener>();
        uiEventListener.onDrag = OnDrag3DRect;
        _labelGlamour = _transDressUpView.Find("LabelGlamour").GetComponent<UILabel>();

        NGUITools.SetActive(_transDressUpView.gameObject, true);
    }

    /// <summary>
    /// Both a click and a drag-over on the car view enter the 3D view.
    /// </summary>
    private void InitCarView()
    {
        UIEventTrigger uietbg = _transCarView.GetComponent<UIEventTrigger>();
        uietbg.onClick.Add(new EventDelegate(this, "OnCollider3DBackgroundClick"));
        uietbg.onDragOver.Add(new EventDelegate(this, "OnCollider3DBackgroundClick"));

        NGUITools.SetActive(_transCarView.gameObject, true);
    }

    /// <summary>
    /// The car, dress-up and pet views are exclusive only when one is shown. Hiding one never shows
    /// another.
    /// </summary>
    public void SetCarViewVisible(bool bVisible)
    {
        _transCarView.gameObject.SetActive(bVisible);
        if (bVisible)
        {
            _transPetView.gameObject.SetActive(false);
            _transDressUpView.gameObject.SetActive(false);
        }
    }

    public void SetDressUpViewVisible(bool bShow)
    {
        _transDressUpView.gameObject.SetActive(bShow);
        if (bShow)
        {
            _transCarView.gameObject.SetActive(false);
            _transPetView.gameObject.SetActive(false);
        }
        // The inner grid of slot icons is hidden on every call, including when the view is shown.
        _transDressUpView.FindChild("Grid").gameObject.SetActive(false);
    }
    public void SetPetViewVisible(bool bShow)
    {
        _transPetView.gameObject.SetActive(bShow);
        if (bShow)
        {
            _transCarView.gameObject.SetActive(false);
            _transDressUpView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Negative glamour is shown as 0. Before InitDressUpView finds the label, the value is
    /// dropped.
    /// </summary>
    public void SetLabelGlamour(int nGlamour)
    {
        if (nGlamour < 0)
        {
            nGlamour = 0;
        }

        if (_labelGlamour != null)
        {
            _labelGlamour.text = nGlamour.ToString();
        }

    }

    /// <summary>
    /// Finds the grid cell holding the same template id and runs that cell's click handler. Taking
    /// off from the detail panel and clicking the cell therefore share one path.
    /// </summary>
    public void OnTakeOffDressUpButton(MallItemVo mallVo)
    {
        _MallTableControl.ShowDetail(false);
        for (int i = 0; i < showDressUpData.Length; i++)
        {
            if (showDressUpData[i] == null)
            {
                continue;
            }
            if (showDressUpData[i].templateId == mallVo.templateId)
            {
                OnShowClothesItemClick(_gridOfShowDressUp.GetChild(i));
                return;
            }
        }
    }

    /// <summary>
    /// True only when the item is in _listToBuy and none of that sex's default outfit paths
    /// resolves to the same template id. For example, a default shirt that is also listed returns
    /// false, so TakeOffDressUp leaves it in the buy list.
    /// </summary>
    private bool CheckUpdateBuyList(int nSex, int nTemplateId)
    {
        bool bIsCanDelFromBuyList = true;
        string[] defaultPathList = (nSex == 1) ? GlobalDefines.DefaultMalePicPath : GlobalDefines.DefaultFemalePicPath;
        bool bIsInBuyList = false;
        foreach (MallItemVo localMallVo in _listToBuy)
        {
            if (localMallVo.templateId == nTemplateId)
            {
                bIsInBuyList = true;
            }
        }
        if (!bIsInBuyList)
        {
            return false;
        }

        for (int i = defaultPathList.Length, j = 0; j < i; j++)
        {
            if (!string.IsNullOrEmpty(defaultPathList[j]))
            {
                int nTemId = ShopDataManager.GetInstance().GetTemplateIdByPicPath(defaultPathList[j]);
                if (nTemId == nTemplateId)
                {
                    bIsCanDelFromBuyList = false;
                    break;
                }
            }
        }

        return bIsCanDelFromBuyList;
    }

    void OnCollider3DBackgroundClick()
    {
        UI3DBgSubViewCtrl.Instance.Enter3DView();
    }

    /// <summary>
    /// An unknown id returns without touching the texture. A failed icon load only logs, leaving
    /// the previous texture in place.
    /// </summary>
    private void SetTextureById(UITexture texture, int id)
    {
        MallItemVo vo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(id);
        if (vo == null)
        {
            return;
        }
        string icon = vo.Template_pic;
        string iconpath = Utils.GetIconPath(icon);
        Singleton<ResourcesManager>.Instance.CreatBase(iconpath,
            delegate(BaseGenerate bg, object o)
            {
                if (bg != null && bg.BaseLoadObject != null)
                {
                    texture.mainTexture = bg.BaseLoadObject as Texture;
                }
                else
                {
                    D.LogError("找不到icon id = " + id);
                }

            }
            );
    }

    public void SetCarInfoVisible(bool bVisiual)
    {
        if (_gObjCarInfo != null)
        {
            _gObjCarInfo.SetActive(bVisiual);
        }
    }

    /// <summary>
    /// Builds a CarVO holding only the item's template id and the first non-zero validity date
    /// among its shop entries. A car with no dated entry keeps the default end_time.
    /// </summary>
    public void UpdateCurCarInfo()
    {
        MallItemVo showCarMallVo = _MallTableControl.CurMallItemVo;
        if (showCarMallVo == null)
        {
            return;
        }
        CarVO curCarInfo = new CarVO();
        curCarInfo.car_id = showCarMallVo.templateId;
        List<ShopItemInfo> shopItemList = showCarMallVo.ShopItemList;
        foreach (ShopItemInfo thisShopItem in shopItemList)
        {
            if (thisShopItem.m_validDate != 0)
            {
                curCarInfo.end_time = thisShopItem.m_validDate;
                break;
            }
        }

        _carInfoViewCtrl.InitUIByShop(curCarInfo);
    }

    /// <summary>
    /// Sub item type 10 is never a grid slot here and returns false. Otherwise the result is true
    /// when the slot holds an item with the same shop catalog id.
    /// </summary>
    public bool CheakDressUp(MallItemVo selectMallVo)
    {
		if (selectMallVo.Template_subItemType == 10){
			return false;
		}
        int i = ClothesSubTypeToEnum(selectMallVo.Template_subItemType);
        MallItemVo tempMallVo = showDressUpData[i];
        if (tempMallVo != null && tempMallVo.shopCatalogId == selectMallVo.shopCatalogId)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Calls UpdateDressUpShowGrid only when the slot is empty or holds a different catalog entry.
    /// That method removes an item when the same catalog id is already there, so this guard keeps a
    /// worn item from being removed.
    /// </summary>
    public void ChangeDressUp(MallItemVo selectMallVo)
    {
        int i = ClothesSubTypeToEnum(selectMallVo.Template_subItemType);
        MallItemVo tempMallVo = showDressUpData[i];
        if (tempMallVo == null || tempMallVo.shopCatalogId != selectMallVo.shopCatalogId)
        {
            UpdateDressUpShowGrid(selectMallVo);
        }
    }

    /// <summary>
    /// Hides the icons of the first maxDressBox (12) cells and clears their data. It does nothing
    /// before InitDressUpView has found the grid.
    /// </summary>
    public void ClearAllDressUpGird()
    {
        int clothesAmount = maxDressBox;
        if (_gridOfShowDressUp == null)
        {
            return;
        }
        for (var i = 0; i < clothesAmount; i++)
        {
            UITexture texture = _gridOfShowDressUp.GetChild(i).Find("Texture").GetComponent<UITexture>();

            texture.gameObject.SetActive(false);
            showDressUpData[i] = null;
        }
    }

    /// <summary>
    /// Toggles one slot. An empty slot or a different catalog id puts the item in and loads its
    /// icon. The same catalog id takes it out and hides the icon. For example, calling twice with
    /// the same item leaves the slot empty.
    /// </summary>
    private void UpdateDressUpShowGrid(MallItemVo itemData)
    {
        if (_gridOfShowDressUp == null)
        {
            return;
        }
        int index = ClothesSubTypeToEnum(itemData.Template_subItemType);

        UITexture texture = _gridOfShowDressUp.GetChild(index).Find("Texture").GetComponent<UITexture>();
        bool bIsJoin = (showDressUpData[index] == null) ? true : ((showDressUpData[index].shopCatalogId == itemData.shopCatalogId) ? false : true);
        texture.gameObject.SetActive(bIsJoin);
        if (bIsJoin)
        {
            showDressUpData[index] = itemData;

            SetTextureById(texture, itemData.templateId); //设置图标

        }
        else
        { //去掉
            showDressUpData[index] = null;
        }

    }

    #endregion

    #region 购买相关
    /// <summary>
    /// _isBuyAll is read only in the synchronous start of OnBtnBuyItem, before the confirmation
    /// chain, so resetting it right after the call is enough.
    /// </summary>
    public void OnBtnBuyAllDressItem()
    {
        _isBuyAll = true;
        OnBtnBuyItem();
        _isBuyAll = false;
    }

    /// <summary>
    /// Buy flow. Pick the list, reject empty or off-shelf items, convert exchange items to their
    /// cars, check sex, VIP level and limits, confirm owned and unusable items, then open the
    /// purchase window.
    /// </summary>
    public void OnBtnBuyItem()
    {
        List<MallItemVo> listToBuy;
        if (!_isBuyAll)
        {
            listToBuy = new List<MallItemVo>();
            if (_MallTableControl.CurMallItemVo != null)
            {
                listToBuy.Add(_MallTableControl.CurMallItemVo);
            }
        }
        else
        {
            listToBuy = _listToBuy;
        }
        if (listToBuy.Count == 0)
        {
            string tempSSS = Singleton<UIText>.Instance.GetTextValue("SHOP_CHOOSE_THE_BUY_ITEM");

            Toast.MakeText(tempSSS, 2.0f, ToastMark.correct);
            return; // 没有物品可购买.
        }
        //判断分类是否不能购买.
        foreach (MallItemVo mallVo in listToBuy)
        {
            // One off-shelf item cancels the whole purchase and reloads the current category
            // through updateList.
            if (!ShoppingMall_Utils.checkCanSell(mallVo.Catalog_beginTime, mallVo.Catalog_endTime))
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("商品没有上架"), 2.0f, ToastMark.correct);
                updateList();
                return;
            }
        }

        List<MallItemVo> listFinal = new List<MallItemVo>();
        bool bHasConvertibel = false;

        foreach (MallItemVo m in listToBuy)
        {
            // Main type 4 with sub type 29 is an exchange item. Its template m_value is the id of
            // the car it converts to, and that car's shop entry is bought instead.
            if (m.Template_mainItemType == 4 && m.Template_subItemType == 29)
            {
                int tempid = m.templateId;
                ItemTemplateInfo tempItemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(tempid);
                int tempCarIDAfterConvert = tempItemInfo.m_value; //兑换车辆的ID
                MallItemVo tempMallItemVO = ShopDataManager.GetInstance().GetItemInfoByTemplateId(tempCarIDAfterConvert);
                listFinal.Add(tempMallItemVO);
                bHasConvertibel = true;
                //购买兑换车这个物品之后，会添加一条与其ctos相对于的一个车，这样好些
            }
        }
        // listFinal is replaced by listToBuy only when nothing was converted. When any item is
        // converted, listFinal holds only the converted cars.
        if (!bHasConvertibel)
        {
            listFinal = listToBuy;
        }
        // Gifts skip the sex check. Otherwise any item whose needSex is neither 0 nor the player's
        // sex stops the purchase.
        if (!IsGiveGift)
        {
            foreach (MallItemVo checktempmallVo in listFinal)
            {
                if (checktempmallVo.Template_needSex != 0 && checktempmallVo.Template_needSex != Singleton<GlobalData>.Instance.PlayerInfo.Sex)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("SHOP_NOT_BUY_SEX"), 2.0f, ToastMark.correct);
                    return;
                }
            }
        }

        bool bIsContainPropMallVo = false;
        foreach (MallItemVo m in listFinal)
        {
            if (m.Template_mainItemType == 4 || m.Template_mainItemType == 6
                || m.Template_mainItemType == 9)
            {
                bIsContainPropMallVo = true;
            }
        }
        // The VIP level and VIP limit count are checked against the first item only, and only when
        // the list contains a type 4, 6 or 9 item.
        if (bIsContainPropMallVo && listFinal[0].Catalog_shopItemStatus == (int)SHOP_ITEM_STATUS.LIMITBYVIP)
        {
            if (listFinal[0].Catalog_VIPLevelNeeded > (int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel)
            {

                Toast.MakeText(string.Format(Singleton<UIText>.Instance.GetTextValue("SHOP_VIP_NOT_ENOUGH"), listFinal[0].Catalog_VIPLevelNeeded, Singleton<GlobalData>.Instance.PlayerInfo.VipLevel), 2.0f, ToastMark.correct);
                return; // 没有vip的等级.
            }

            if (_MallTableControl.CheckVipLimitBuyTimesFull(listFinal[0].templateId))
            {
                string showMessage = Singleton<UIText>.Instance.GetTextValue("该物品可购买数量达到上限");
                Toast.MakeText(showMessage, 2.0f, ToastMark.correct);
                return;
            }
        }

        string haveNames = string.Empty;
        bool hasForever = false;
        PlayerData myPlayerData = Singleton<GlobalData>.Instance.PlayerInfo;
        for (int i = 0; i < listFinal.Count; i++)
        {
            MallItemVo t = listFinal[i];
            if (myPlayerData.HasForeverItem(t))
            {
                haveNames = haveNames + " " + t.Template_itemName;
                hasForever = true;
            }
        }

        string notCanUsedCarItemNames = string.Empty;
        bool hasXUANCar = false;
        for (int i = 0; i < listFinal.Count; i++)
        {
            MallItemVo t = listFinal[i];
            if (t.Template_mainItemType == 9
                && !Singleton<CarSuitConfig>.Instance.hasSpeCarUseCarPart(t.templateId))
            {
                notCanUsedCarItemNames = notCanUsedCarItemNames + " " + t.Template_itemName;
                hasXUANCar = true;
            }
        }

        // Each confirmation step continues only on OK; cancel dismisses the box and the chain
        // stops there. Gifts skip both the already-owned and the no-matching-car prompts.
        Async.Start(next =>
        {
            if (hasForever && !IsGiveGift)
            {
                string sTemp = string.Format(Singleton<UIText>.Instance.GetTextValue("SHOP_ALREADY_HAVE_THE_SAME_MALLITEM"), haveNames.Trim());
                MsgBox.Show(sTemp, MsgBoxType.OK_CANCEL,
                    (MsgBoxEvent msgEvent) =>
                    {
                        if (msgEvent == MsgBoxEvent.OK_EVT)
                        {
                            next();
                        }
                        else
                        {
                            Singleton<MsgBox>.Instance.Dismiss();
                        }
                    });
            }
            else
            {
                next();
            }
        }).Then(next_hascar =>
        {
            if (hasXUANCar && !IsGiveGift)
            {
                string _sTemp = Singleton<UIText>.Instance.GetTextValue("你当前没有该炫装可装备的赛车，是否继续购买？");
                MsgBox.Show(_sTemp, MsgBoxType.OK_CANCEL,
                    (MsgBoxEvent msgEvent) =>
                    {
                        if (msgEvent == MsgBoxEvent.OK_EVT)
                        {
                            next_hascar();
                        }
                        else
                        {
                            Singleton<MsgBox>.Instance.Dismiss();
                        }
                    });
            }
            else
            {
                next_hascar();
            }
        }).Then(() =>
        {
            // The purchase window receives 1 in the Svip category and the Free Svip type value
            // everywhere else.
            if (_shoppingMallLogic._currentCategory == (int)ShoppingMallAction.DataType.sDataTypeCategorySvip)
            {
                MsgBoxPuchaseCarAndDressUp.createPurchaseCarAndDressWindow(listFinal, this.transform, 1,false,0);
                        
            }
            else
            {
                MsgBoxPuchaseCarAndDressUp.createPurchaseCarAndDressWindow(listFinal, this.transform, (int)ShopSvipType.Free,false,0);
            }
            Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        });

    }

    private bool _isBuyAll = false;
    /// <summary>
    /// Set true by btnGiveGift before the gift window opens. OnBtnBuyItem reads it to skip the sex
    /// check and the confirmation prompts.
    /// </summary>
    private bool _isGiveGift = false;
    public bool IsGiveGift
    {
        get { return _isGiveGift; }
        set { _isGiveGift = value; }
    }
    #endregion

    #region 送礼相关
    /// <summary>
    /// VIP level 0 is refused at once. Any other level asks VipSuperPowerConfig for the Vip_CanGift
    /// value in a callback and continues only when it is above 0.
    /// </summary>
    public void onBtnGiveGift()
    {
        int myPlayerVipLevel = (int)Singleton<GlobalData>.Instance.PlayerInfo.VipLevel;
        if (myPlayerVipLevel == 0)
        {
            string tempMsgLineOne = string.Format(Singleton<UIText>.Instance.GetTextValue("SHOP_VIP_LEVEL_NOT_ENOUGH"), GlobalConfig.MallGifeOpenVipLevel.ToString());
            Toast.MakeText(tempMsgLineOne, 2.0f, ToastMark.correct);
            return;
        }
        Singleton<VipSuperPowerConfig>.Instance.GetValue<int>(myPlayerVipLevel, SuperPowerTypes.Vip_CanGift, delegate(int canSendFlag)
        {
            if (canSendFlag > 0)
            {
                btnGiveGift();
            }
            else
            {
                string tempMsgLineOne = string.Format(Singleton<UIText>.Instance.GetTextValue("SHOP_VIP_LEVEL_NOT_ENOUGH"), GlobalConfig.MallGifeOpenVipLevel.ToString());
                Toast.MakeText(tempMsgLineOne, 2.0f, ToastMark.correct);
                return;
            }

        });
    }

    /// <summary>
    /// Only the currently selected table item can be gifted. LIMITBYVIP and LIMITBYNUM items are
    /// refused with their name. An existing gift window, found by clone name under this transform,
    /// is reshown instead of created again.
    /// </summary>
    private void btnGiveGift()
    {
        List<MallItemVo> listToBuy = new List<MallItemVo>();
        if (_MallTableControl.CurMallItemVo != null)
        {
            listToBuy.Add(_MallTableControl.CurMallItemVo);
        }
        if (listToBuy.Count == 0)
        {
            string tempMsgLineOne = Singleton<UIText>.Instance.GetTextValue("SHOP_CHOOSE_THE_GIFT");
            Toast.MakeText(tempMsgLineOne, 2.0f, ToastMark.correct);
            return;
        }
        for (int i = listToBuy.Count, j = 0; j < i; j++)
        {
            MallItemVo checkStatVo = listToBuy[j];
            if (checkStatVo.Catalog_shopItemStatus == (int)SHOP_ITEM_STATUS.LIMITBYVIP || checkStatVo.Catalog_shopItemStatus == (int)SHOP_ITEM_STATUS.LIMITBYNUM) //限量 限量 或者 限时
            {
                string itemName = checkStatVo.Template_itemName;
                string tempString = Singleton<UIText>.Instance.GetTextValue("SHOP_CANNOT_SEND_TO_OTHR");
                string tempFormatString = string.Format(tempString, itemName);
                Toast.MakeText(tempFormatString, 2.0f, ToastMark.correct);
                return;

            }
        }

        IsGiveGift = true;

        Transform giveGiftWindow = transform.Find(strGiveGift);
        if (giveGiftWindow)
        {
            MsgBoxGiveGift giveGiftBox = giveGiftWindow.GetComponent<MsgBoxGiveGift>();
            giveGiftBox.SetVisible(true);
            Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        }
        else
        {
            MsgBoxGiveGift.createGiveGiftWindow(this.transform);
            Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_tanchu", null, -1f);
        }
    }
    #endregion

    #region 购物车更新

    /// <summary>
    /// Sums Template_BaseGlamour over non-zero ids in dressUpIds. For example, ids with 30 and 20
    /// glamour give 50. Call it after ChangeClothesStrToId so the ids match the current outfit.
    /// </summary>
    void updateGlamour()
    {
        int[] clothesUpIds = dressUpIds;
        int clothesAmount = clothesUpIds.Length;
        int temGlamour = 0;
        for (int i = 0; i < clothesAmount; i++)
        {
            if (clothesUpIds[i] != 0)
            {
                MallItemVo clothesVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(clothesUpIds[i]);
                int tempBaseGlamour = clothesVo.Template_BaseGlamour;
                temGlamour += tempBaseGlamour;
            }
        }
        SetLabelGlamour(temGlamour);
    }

    /// <summary>
    /// Records the tried-on item into ShoppingCartData.TempClothes. A clothes box (main 4, sub 15)
    /// copies every non-empty slot of its box config and stores the box array in lastSuitCloth. A
    /// clothes item (main 2) writes its picture into the slot derived from its path.
    /// </summary>
    void clothingInfo(MallItemVo _itemVo)
    {
        if (_itemVo == null)
        {
            D.LogError("clothingInfo:param _itemVo is null");
            return;
        }

        int templateId = _itemVo.templateId;
        int itemType = _itemVo.Template_mainItemType;
        int estimateType = _itemVo.Template_subItemType;
        int i = 0;

        string[] makes = null;

        if (itemType == 4 && estimateType == 15)
        {
            makes = new string[21];
            makes = Singleton<BoxConfig>.Instance.GetClothesBoxStr(templateId);
            if (makes != null)
            {
                i = 0;
                for (; i < makes.Length; i++)
                {
                    if (!string.IsNullOrEmpty(makes[i]))
                    {
                        ShoppingCartData.TempClothes[i] = makes[i];
                    }
                }
            }
            lastSuitCloth = Singleton<BoxConfig>.Instance.GetClothesBoxStr(templateId);
        }
        else if (itemType == 2)
        {
            ClothesIdentifier index = SuitConfig.PicPathToIdentifier(_itemVo.Template_pic);
            ShoppingCartData.TempClothes[(int)index] = _itemVo.Template_pic;
        }

    }

    /// <summary>
    /// 更新显示窗口的显示
    /// </summary>
    public void updateDressUpGrid(MallItemVo item = null)
    {
        Loading.ShowSimple();
        ClearAllDressUpGird();
        foreach (var item_id in dressUpIds)
        {
            if (item_id != 0)
            {
                MallItemVo itemVo;
                if (item != null)
                {
                    itemVo = item;
                }
                else
                { //非试装备读取.
                    itemVo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(item_id);
                }

                if (itemVo != null)
                {
                    ChangeDressUp(itemVo);
                }

            }
        }
        if (OnDressUpUpdateAction != null)
        {
            OnDressUpUpdateAction();
        }
        Loading.DismissSimple();
    }
    #endregion

    /// <summary>
    /// The number of cells in the dress-up grid and of showDressUpData entries, and the upper bound
    /// of the dress-type toggle loops.
    /// </summary>
    private const int maxDressBox = 12;

    /// <summary>
    /// 服装搭配展示面板相关参数
    /// </summary>
    public GameObject CarInfoPoint;

    /// <summary>
    /// 用于更新面板多个按钮状态的委托
    /// </summary>
    public Action OnDressUpUpdateAction;

    /// <summary>
    /// When a PvP invite jump event arrives, the open gift and purchase windows are hidden (not
    /// destroyed).
    /// </summary>
    private void OnRespnsePvpInvite()
    {
        Transform ttemp = transform.Find(strGiveGift);
        if (ttemp != null)
        {
            ttemp.gameObject.SetActive(false);
        }

        ttemp = transform.Find(sBuyCarAndDressUp);
        if (ttemp != null)
        {
            ttemp.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 判断服装是否与玩家当前穿戴的一致
    /// </summary>
    private bool isTheSameClothes(string[] clothes)
    {
        if (clothes == null || clothes.Length == 0)
        {
            D.LogError("[isTheSameClothes] param clothes is not lawful");
            return false;
        }
        string[] playerClothes = Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes;
        for (int i = 0; i < clothes.Length; i++)
        {
            if (string.IsNullOrEmpty(clothes[i]) && string.IsNullOrEmpty(playerClothes[i]))
            {
                continue;
            }
            if (clothes[i] != Singleton<GlobalData>.Instance.PlayerInfo.PlayerClothes[i])
            {
                return false;
            }
        }
        return true;
    }

    #region 数据
    //性别.
    private UIToggle uiToggleSelectMan;
    private UIToggle uiToggleSelectWoman;

    /// <summary>
    /// 分类子选项列表
    /// </summary>
    private GameObject[] ChildrenToggleList = new GameObject[12];
    /// <summary>
    /// 分类选择图标sprite装换用数据
    /// </summary>
    private GameObject[] ChildrenToggleListButton = new GameObject[12];
    /// <summary>
    /// 分类选择图标UIButton装换用数据
    /// </summary>
    private GameObject[] ChildrenToggleListGameObject = new GameObject[12];

    /// <summary>
    /// 是否第一次选择性别
    /// </summary>
    public bool bFirstSelectSex = false;

    /// <summary>
    /// 是否第一次选择服装分类
    /// </summary>
    public bool bFirstSelectDressUpSubType = false;

    /// <summary>
    /// The previewed outfit as one picture path per clothing slot. LoadDressUp and TakeOffDressUp
    /// edit it in place, and ChangeClothesStrToId derives dressUpIds from it.
    /// </summary>
    public string[] _curClothStr;

    /// <summary>
    /// 当前选择的性别
    /// </summary>
    public int nSelectSex = 1;

    /// <summary>
    /// 当前穿戴服装的模板id
    /// </summary>
    public int[] dressUpIds = new int[21];

    /// <summary>
    /// 待购买物品列表
    /// </summary>
    public List<MallItemVo> _listToBuy = new List<MallItemVo>();

    /// <summary>
    /// Parent for pets loaded without an explicit point. It is reassigned to the PetAnchor beside
    /// the character anchor whenever a player model is shown.
    /// </summary>
    public Transform PetCachePoint;
    public GameObject FetureSprite;
    public GameObject SvipNewSprite;

    /// <summary>
    /// 模型旋转挂点
    /// </summary>
    public Transform _tranOfModelAnchor;

    private BACKGROUND_SHOW_TYPE _backgroundShowType;
    /// <summary>
    /// The setter shows only the matching car or dress switch button, selects its UIToggle, and
    /// applies its UIToggledObjects lists directly. None hides both. Before LoadScene has found the
    /// two buttons, only the field is stored.
    /// </summary>
    public BACKGROUND_SHOW_TYPE BackgroundShowType
    {
        get
        {
            return _backgroundShowType;
        }
        set
        {
            _backgroundShowType = value;
            if (_objBtnChangeCar && _objBtnChangeDress)
            {
                switch (_backgroundShowType)
                {
                    case BACKGROUND_SHOW_TYPE.None:
                        {
                            _objBtnChangeCar.SetActive(false);
                            _objBtnChangeDress.SetActive(false);
                        }
                        break;
                    case BACKGROUND_SHOW_TYPE.Car:
                        {
                            _objBtnChangeDress.SetActive(false);

                            _objBtnChangeCar.SetActive(true);
                            _objBtnChangeCar.GetComponent<UIToggle>().Set(true);
                            var listActivates = _objBtnChangeCar.GetComponent<UIToggledObjects>().activate;
                            var listDeactivates = _objBtnChangeCar.GetComponent<UIToggledObjects>().deactivate;
                            for (int i = 0; i < listActivates.Count; i++)
                            {
                                NGUITools.SetActive(listActivates[i], true);
                            }
                            for (int i = 0; i < listDeactivates.Count; i++)
                            {
                                NGUITools.SetActive(listDeactivates[i], false);
                            }
                        }
                    break;
                    case BACKGROUND_SHOW_TYPE.Dress:
                        {
                            _objBtnChangeCar.SetActive(false);

                            _objBtnChangeDress.SetActive(true);
                            _objBtnChangeDress.GetComponent<UIToggle>().Set(true);
                            var listActivates = _objBtnChangeDress.GetComponent<UIToggledObjects>().activate;
                            var listDeactivates = _objBtnChangeDress.GetComponent<UIToggledObjects>().deactivate;
                            for (int i = 0; i < listActivates.Count; i++)
                            {
                                NGUITools.SetActive(listActivates[i], true);
                            }
                            for (int i = 0; i < listDeactivates.Count; i++)
                            {
                                NGUITools.SetActive(listDeactivates[i], false);
                            }
                        }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 界面打开状态，用于在已经打开的情况下切换分类再次回到商城不同步报背包满了的情况
    /// </summary>
    bool bIsOpen = false;

    /// <summary>
    /// 当前分类的商品列表
    /// </summary>
    private List<MallItemVo> ItemList;

    /// <summary>
    /// _shoppingMallLogic对象的引用
    /// </summary>
    public ShoppingMallLogic _shoppingMallLogic;

    /// <summary>
    /// _MallTableControl物品列表实例
    /// </summary>
    public MallTableControl _MallTableControl;

    /// <summary>
    /// mallDebrisShop碎片商城
    /// </summary>
    public DebrisShop _MallDebrisShop;

    public int[] _alreadyHaveRcarIds;
    #endregion

    #region GameObject引用
    /// <summary>
    /// ItemList
    /// </summary>
    private GameObject _objItemList;

    /// <summary>
    /// Degrees of yaw per pixel of horizontal drag.
    /// </summary>
    private float rotateFactor = 1f;
    #endregion
    private List<DebrisShopType> FragmentShopType;
    private List<DebrisShopItem> FragmentShopItemList;


    #region 背景 GameObject引用
    /// <summary>
    /// _gObjBackScreen 背景
    /// </summary>
    private GameObject _gObjBackScreen;
    #endregion

    private UIGrid _gridOfShowDressUp;

    private UILabel _labelGlamour;

    #region 视图部分
    /// <summary>
    /// 商城种类显示视图ViewCatalogs的引用
    /// </summary>
    public ViewCatalogManager viewCatalogMgr;

    /// <summary>
    /// 车辆和汽车飞翼视图汽车属性视图的控制脚本CarInfosViewCtrl的引用
    /// </summary>
    public CarInfosViewCtrl _carInfoViewCtrl;

    /// <summary>
    ///  车辆信息面板的go的引用
    /// </summary>
    public GameObject _gObjCarInfo;


    /// <summary>
    ///  碎片商城分类物品列表的go的引用
    /// </summary>
    public GameObject _gObjFragment;

    public int m_currentSex;
    public int cartBuy_currentSex; //这是购物车性别的判断

    /// <summary>
    /// 人物服装展示视图
    /// </summary>
    public Transform _transDressUpView;

    /// <summary>
    /// 欢颜宠物展示面板
    /// </summary>
    public Transform _transPetView;

    /// <summary>
    /// 角色的GameObject生成类
    /// </summary>
    public CharacterGenerate actorBaseGene;

    /// <summary>
    /// The item shown in each grid cell, at the slot index from ClothesSubTypeToEnum.
    /// </summary>
    private MallItemVo[] showDressUpData = new MallItemVo[maxDressBox];

    /// <summary>
    /// 汽车的GameObject生成类
    /// </summary>
    public BaseGenerate carBaseGene;

    /// <summary>
    /// 欢颜宠物视图类引用
    /// </summary>
    public PetView _petView;
    #endregion

    #region Button按钮引用
    private GameObject _objBtnBuy;
    public GameObject _objBtnAllBuy;
    private GameObject _objBtnGiveGift;
    private GameObject _objBtnChangeCar;
    private GameObject _objBtnChangeDress;
    private UIButton _btnGiveGift;
    private UIButton _btnToBuy;
    public GameObject _btnToBackPack;
    public GameObject _btnToSourceBook;
    public GameObject _btnToDebrisShop;
    private GameObject _gObjSourceBookView;

    /// <summary>
    /// 车辆展示面板
    /// </summary>
    public Transform _transCarView;
    #endregion

    #region 模型加载
    /// <summary>
    /// With nIndex -1, shows the player model with the player's own pet. Otherwise shows the
    /// current table item as the pet, reusing actorBaseGene's model when one is alive.
    /// </summary>
    public void LoadPetOrPlayerWithPet(int nIndex = -1)
    {
        Loading.ShowSimple();
        if (nIndex != -1)
        {
            if (actorBaseGene== null || actorBaseGene.BaseObjectInstance == null)
            {
                
                PersonalShowCache.Instance.GetCurPlayerModel((CharacterGenerate cg) =>
                {
                    if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
                    {
                        cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
                    }
                    // The previous character generator is destroyed before the cached player model
                    // is shown in its place.
                    if (actorBaseGene != null)
                    {
                        actorBaseGene.OnDestory();
                        actorBaseGene = null;
                    }
                    
                    if (cg.BaseObjectInstance != null)
                    {
                        UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);
						_tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;
                        PetCachePoint = UI3DBgSubViewCtrl.Instance.CharactorAnchor.parent.FindChild("PetAnchor");
                        var animationPlayer = (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() ?? cg.BaseObjectInstance.AddComponent<AnimationPlayer>());
                        animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
                        animationPlayer.PlayAnimationOnce();
                        MallItemVo itemVo = _MallTableControl.CurMallItemVo;
                        LoadPet(itemVo.templateId, PetPerformer.PerformPlace.MallScene, null, _petView != null);
                    }
                }
                );
            } else {
                MallItemVo itemVo = _MallTableControl.CurMallItemVo;
				UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, actorBaseGene);
				_tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;

                LoadPet(itemVo.templateId, PetPerformer.PerformPlace.MallScene, null, _petView != null);
            }
        }
        else
        {
            PersonalShowCache.Instance.GetCurPlayerModel((CharacterGenerate cg) =>
            {
                if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
                {
                    cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
                }

                if (actorBaseGene != null)
                {
                    actorBaseGene.OnDestory();
                    actorBaseGene = null;
                }
                if (cg.BaseObjectInstance != null)
                {
					UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);
					_tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;
                    PetCachePoint = UI3DBgSubViewCtrl.Instance.CharactorAnchor.parent.FindChild("PetAnchor");
                    var animationPlayer = (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() ?? cg.BaseObjectInstance.AddComponent<AnimationPlayer>());
                    animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
                    animationPlayer.PlayAnimationOnce();
                    LoadPet(Singleton<GlobalData>.Instance.PlayerInfo.petId, PetPerformer.PerformPlace.MallScene, null, _petView != null);
                }

            }
                );
        }

    }

    /// <summary>
    /// The main pet view is always destroyed. The change-car pet cache is destroyed only when isAll
    /// is true.
    /// </summary>
    public void CleanPetCache(bool isAll = false)
    {
        if (_petView != null)
        {
            _petView.OnDestroy();
            _petView = null;
        }
        if (isAll && _changeCarPetViewCache != null) {
            _changeCarPetViewCache.OnDestroy();
            _changeCarPetViewCache = null;
        }
    }
    public PetView _changeCarPetViewCache;

    /// <summary>
    /// Returns after dismissing the loading overlay when the pet id has no config. isMain chooses
    /// whether the loaded pet replaces _petView or _changeCarPetViewCache, destroying the previous
    /// one. Every exit dismisses the overlay shown by the caller.
    /// </summary>
    private void LoadPet(int petId, PetPerformer.PerformPlace performPace, Transform point, bool isMain)
    {
        if (PetData.GetCfgPet(petId) == null)
        {
            Loading.DismissSimple();
            return;
        }
        Singleton<ResourcesManager>.Instance.Pet(petId, performPace, delegate(PetView pet, object arg)
        {
            if (pet == null)
            {
                Loading.DismissSimple();
                D.LogError("load pet fail!");
                return;
            }
            if (isMain) {
                if (_petView != null)
                {
                    _petView.OnDestroy();
                    _petView = null;
                }
                _petView = pet;
            } else {
                if (_changeCarPetViewCache != null) {
                    _changeCarPetViewCache.OnDestroy();
                    _changeCarPetViewCache = null;
                }
                _changeCarPetViewCache = pet;
            }
            
            // An explicit point wins; otherwise the pet goes under PetCachePoint.
            pet.transform.parent = point ?? this.PetCachePoint;
            pet.transform.Identity();
            Loading.DismissSimple();
	    });

    }

    /// <summary>
    /// 加载车辆界面
    /// </summary>
    public void LoadCarInfo(int nIndex = -1)
    {
        Loading.ShowSimple();
        _MallTableControl.bLoadingCarorDressUp = true;
        MallItemVo itemVo = _MallTableControl.CurMallItemVo;
        if (itemVo.Template_mainItemType == 1) //车辆
        {
			if(Instance.carBaseGene!= null){
				Instance.carBaseGene.OnDestory();
			}else
			{
            PersonalShowCache.Instance.GetCurCarModel((BaseGenerate cg,object o)=>
			                                          {
			                                              cg.BaseObjectInstance.transform.parent = null;
			                                              cg.BaseObjectInstance.SetActive(false);
			                                          });
			}
			ChangeCar(itemVo);
        }
    }

    /// <summary>
    /// 读取本人车辆
    /// </summary>
    public void LoadMyCar()
    {
        Loading.ShowSimple();
        CarGenerate.getInstance().LoadCar(Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id, true, delegate(BaseGenerate bg, object o)
        {
            Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_change", null, -1f);
            LoadCar(bg, false);
        }, false);
    }

    /// <summary>
    /// Records the previewed car id on the singleton, then loads that car asynchronously.
    /// </summary>
    private void ChangeCar(MallItemVo itemVo)
    {
        Instance._currentCarId = itemVo.templateId;
        CarGenerate.getInstance().LoadCar(itemVo.templateId, true, delegate(BaseGenerate bg, object o)
        {
            Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_change", null, -1f);
            LoadCar(bg, false);
        }, false);
    }

    /// <summary>
    /// If the user has left the shop (the current scene's parent is not Shop), a fresh car is
    /// destroyed and nothing is shown. A cached one is left alone. Otherwise every child is put on
    /// layer 0, the car is shown, and a fresh generator replaces and destroys the previous
    /// carBaseGene.
    /// </summary>
    public void LoadCar(BaseGenerate carBase,bool isFromCache)
    {
        if (Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.ParentScene != null && Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.Shop)
        {
            if (carBase != null && !isFromCache)
            {
                carBase.OnDestory();
            }
            Loading.DismissSimple();
            return;
        }

        CarVO playerCarInfo = Singleton<GlobalData>.Instance.PlayerInfo.currentCar;
		foreach( Transform child in carBase.BaseObjectInstance.GetComponentsInChildren<Transform>() ){
			child.gameObject.layer = 0;
		}
		UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopCar, carBase);

        if (!isFromCache)
        {
            if (carBaseGene != null)
            {
                carBaseGene.OnDestory();
            }
            carBaseGene = carBase;
        }
		_MallTableControl.bLoadingCarorDressUp = false;
		Loading.DismissSimple();
    }

    /// <summary>
    /// 加载角色服饰
    /// </summary>
    public void LoadDressUp(int nIndex = -1)
    {
        Loading.ShowSimple();
        if (nIndex != -1)
        {
            MallItemVo curMallVo = _MallTableControl.CurMallItemVo;
            int needSex = curMallVo.Template_needSex;
            m_currentSex = needSex;
            cartBuy_currentSex = needSex;
            // Putting on a lower or upper piece removes the suit shown in slot
            // ClothesSubTypeToEnum(1). Putting on full clothes removes whatever sits in slots
            // ClothesSubTypeToEnum(3) and (2). A suit and its separate parts never stay worn
            // together.
            if (curMallVo.Template_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesLow] || curMallVo.Template_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothesUp])
            {
                if (showDressUpData[ClothesSubTypeToEnum(1)] != null)
                {
                    string[] suitClothes = Singleton<BoxConfig>.Instance.GetClothesBoxStr(showDressUpData[ClothesSubTypeToEnum(1)].templateId);
                    showDressUpData[ClothesSubTypeToEnum(1)] = null;
                    ChangeClothesLogic.TakeOffSuitForce(needSex, _curClothStr, suitClothes);
                }
            }
            else if (curMallVo.Template_subItemType == UtilsEx.dressUpTypeToSubType[DressUpType.DressUpClothes])
            {
                if (showDressUpData[ClothesSubTypeToEnum(3)] != null)
                {
                    string[] suitClothes = Singleton<BoxConfig>.Instance.GetClothesBoxStr(showDressUpData[ClothesSubTypeToEnum(3)].templateId);
                    showDressUpData[ClothesSubTypeToEnum(3)] = null;
                    ChangeClothesLogic.TakeOffSuitForce(needSex, _curClothStr, suitClothes);
                }
                if (showDressUpData[ClothesSubTypeToEnum(2)] != null)
                {
                    string[] suitClothes = Singleton<BoxConfig>.Instance.GetClothesBoxStr(showDressUpData[ClothesSubTypeToEnum(2)].templateId);
                    showDressUpData[ClothesSubTypeToEnum(2)] = null;
                    ChangeClothesLogic.TakeOffSuitForce(needSex, _curClothStr, suitClothes);
                }
            }
            ChangeClothesLogic.DressUpClothes(needSex, _curClothStr, curMallVo.templateId);
            ChangeClothesStrToId();
            updateGlamour();
            updateDressUpGrid();
            // A live character model is reclothed in place. The callback reshows the background,
            // plays a dress-up animation for the item's sub type and reloads the player's pet.
            if (actorBaseGene != null && actorBaseGene.BaseObjectInstance != null)
            {
                actorBaseGene.BaseObjectInstance.GetComponent<ActorView>().ResetClothes(_curClothStr, false, delegate()
				{
					UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, actorBaseGene);
					_tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;

                    Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_huanzhuang", null, -1f);
                    AnimationPlayer animationPlayer = actorBaseGene.BaseObjectInstance.GetComponent<AnimationPlayer>();
                    animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
                    animationPlayer.PlayDressUpAnimationRandom((DressUpType)curMallVo.Template_subItemType);
                    Loading.ShowSimple(); // 由于一切换装备，就会延迟的切换动作, 这里补充loadingbegin， 在动作完成后loadingend加载第一次进入主角背包父母信息的3D模型视图
                    LoadPet(Singleton<GlobalData>.Instance.PlayerInfo.petId, PetPerformer.PerformPlace.MallScene, null, _petView != null);
					Loading.DismissSimple();
                }
                );
            }
            else
            { 
                //不再每次都创建, 第一次创建后直接用这个缓存缓存这个GO, 下一次使用的时候直接更新.
                PersonalShowCache.Instance.GetCurPlayerModel((CharacterGenerate cg) =>
                {
                    cg.BaseObjectInstance.transform.parent = null;
                    cg.BaseObjectInstance.SetActive(false);
                }
                );
                Singleton<ResourcesManager>.Instance.Character(_curClothStr, loadSuitCallBack, curMallVo);
            }
        }
        else
        {
            ChangeClothesStrToId();
            updateGlamour();
            updateDressUpGrid();
            // When the previewed sex is the player's, the cached player model is shown. Otherwise
            // a new character is built from _curClothStr and handed to loadSuitCallBack.
            if (Singleton<GlobalData>.Instance.PlayerInfo.Sex == nSelectSex)
            { 
                //存的之前穿戴的服装之后在切回来,如果重新下载服装,那死定了.
                if (actorBaseGene != null)
                {
                    actorBaseGene.OnDestory();
                }

                PersonalShowCache.Instance.GetCurPlayerModel((CharacterGenerate cg) =>
                {
                    if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
                    {
                        cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
                    }
                    if (cg.BaseObjectInstance != null)
                    {

                        UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, cg);
						_tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;

						var animationPlayer = (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() ?? cg.BaseObjectInstance.AddComponent<AnimationPlayer>());
						animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
						animationPlayer.PlayAnimationOnce();
                        PetCachePoint = UI3DBgSubViewCtrl.Instance.CharactorAnchor.parent.FindChild("PetAnchor");
                        Loading.ShowSimple(); // 由于一切换赛车，就会延迟的切换动作, 这里补充loadingbegin， 在动作完成后loadingend加载第一次进入主角背包父母信息的3D模型视图
                        LoadPet(Singleton<GlobalData>.Instance.PlayerInfo.petId, PetPerformer.PerformPlace.MallScene, null, _petView != null);

                    }
					Loading.DismissSimple(); 
                }
                );
            }
            else
            {//每次切换的时候看这个服装包是否下载过, 这里不再换男装的时候把女装直接清楚掉了, 男看做男的, 女看做女的,这样省掉了再次更换男装的时候重复申请的内存
                PersonalShowCache.Instance.GetCurPlayerModel((CharacterGenerate cg) =>
                {
                    cg.BaseObjectInstance.transform.parent = null;
                    cg.BaseObjectInstance.SetActive(false);
                }
                );
                Singleton<ResourcesManager>.Instance.Character(_curClothStr, loadSuitCallBack);
            }
        }
        // Set on every call, try-on or not.
        GlobalConfig.isSomethingChanged = true;
        if (nIndex != -1)
        {
            clothingInfo(_MallTableControl.CurMallItemVo);
        }
    }

    /// <summary>
    /// Callback for characters built from _curClothStr. It destroys the previous generator, then
    /// LoadActorCallBack stores and shows the new one and loads the player's pet.
    /// </summary>
    void loadSuitCallBack(CharacterGenerate cg, object o)
    {
        if (cg.BaseObjectInstance.GetComponent<AnimationPlayer>() == null)
        {
            cg.BaseObjectInstance.AddComponent<AnimationPlayer>();
        }
        if (actorBaseGene != null)
        {
            actorBaseGene.OnDestory();
            actorBaseGene = null;
        }
        Loading.ShowSimple(); // 由于一切换装备，就会延迟的切换动作,  在动作完成后loadingend加载第一次进入主角背包父母信息的3D模型视图
        LoadActorCallBack(cg, o);
        Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_huanzhuang", null, -1f);
        Loading.ShowSimple(); // 由于一切换装备，就会延迟的切换动作, 这里补充loadingbegin， 在动作完成后loadingend加载第一次进入主角背包父母信息的3D模型视图
        LoadPet(Singleton<GlobalData>.Instance.PlayerInfo.petId, PetPerformer.PerformPlace.MallScene, null, _petView != null);
        Loading.DismissSimple();
    }

    /// <summary>
    /// 点击展示格子, 脱下对应的服装
    /// </summary>
    private void OnShowClothesItemClick(Transform trans)
    {
        Loading.ShowSimple();
        int index = _gridOfShowDressUp.GetIndex(trans);
        MallItemVo mallVo = showDressUpData[index];
        if (mallVo != null)
        {
            UITexture texture = trans.Find("Texture").GetComponent<UITexture>();
            texture.gameObject.SetActive(false);
            TakeOffDressUp(mallVo);
            showDressUpData[index] = null;
        }
        else
        {
            Loading.DismissSimple();
        }
    }

    /// <summary>
    /// 脱下服装并刷新模型
    /// </summary>
    public void TakeOffDressUp(MallItemVo mallVo)
    {
        string[] suitClothes = Singleton<BoxConfig>.Instance.GetClothesBoxStr(mallVo.templateId);
        int needSex = mallVo.Template_needSex;
        if (needSex == 0)
        {
            needSex = nSelectSex;
        }
        ChangeClothesLogic.TakeOffSuit(needSex, _curClothStr, suitClothes);
        ChangeClothesStrToId();
        updateGlamour();
        updateDressUpGrid();
        if (CheckUpdateBuyList(needSex, mallVo.templateId))
        {
            _MallTableControl.GetComponent<MallTableControl>().updateToBuyList(mallVo, false);
        }
        if (actorBaseGene == null || actorBaseGene.BaseObjectInstance == null)
        {
            PersonalShowCache.Instance.GetCurPlayerModel((CharacterGenerate cg) =>
            {
                cg.BaseObjectInstance.transform.parent = null;
                cg.BaseObjectInstance.SetActive(false);
            }
            );
            Singleton<ResourcesManager>.Instance.Character(_curClothStr, loadSuitCallBack, mallVo);
        }
        else
        {
            actorBaseGene.BaseObjectInstance.GetComponent<ActorView>().ResetClothes(_curClothStr, false, delegate()
            {
                LoadActorCallBack(actorBaseGene, mallVo);
            });
        }
        GlobalConfig.isSomethingChanged = true;
    }

    /// <summary>
    /// 角色模型加载完成后的显示处理
    /// </summary>
    public void LoadActorCallBack(CharacterGenerate cg, object o)
    {
        if (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.Shop)
        {
            if (cg != null)
            {
                cg.OnDestory();
            }
            return;
        }
        actorBaseGene = cg;
        actorBaseGene.BaseObjectInstance.layer = 0;
        if (actorBaseGene != null && actorBaseGene.BaseObjectInstance != null)
        {
            UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer, actorBaseGene);
            _tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;
            AnimationPlayer animationPlayer = NGUITools.AddMissingComponent<AnimationPlayer>(actorBaseGene.BaseObjectInstance);
            animationPlayer.SetCurAnimGroup(AnimationPlayer.AnimationGroup.MallScene);
            if (o != null)
            {
                animationPlayer.PlayDressUpAnimationRandom((DressUpType)((MallItemVo)o).Template_subItemType);
            }
            else
            {
                animationPlayer.PlayAnimationOnce();
            }
            Loading.ShowSimple();
            LoadPet(Singleton<GlobalData>.Instance.PlayerInfo.petId, PetPerformer.PerformPlace.MallScene, null, _petView != null);
        }
        Loading.DismissSimple();
    }
    #endregion

    #region 碎片商城
    /// <summary>
    ///  碎片的商城
    /// </summary>
    public void GoTOFragmentShop() // 前往,碎片商城
    {
        //回掉成功的事件
        ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetDebrislist = delegate(List<int> ids, List<string> names, List<int> orders)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/ShopScene/MallFragment", delegate(GameObject prefab, object userData)
                                            {
                                                GameObject obj_clone = GameObject.Instantiate(prefab) as GameObject;
                                                if (null != obj_clone)
                                                {
                                                    //这时候要外字面板删除掉,然后显示碎片的界面//AnchorMallPanel
                                                    AnchorMallPanel.transform.Find("AnchorLeft").gameObject.SetActive(false);
                                                    _gObjFragment = obj_clone;
                                                    _gObjFragment.transform.parent = AnchorMallPanel.transform.Find("AnchorFragment");
                                                    _gObjFragment.transform.localPosition = Vector3.zero;
                                                    _gObjFragment.transform.localRotation.eulerAngles.Set(0, 0, 0);
                                                    _gObjFragment.transform.localScale = Vector3.one;
                                                    // Removing before adding keeps one subscription. Any
                                                    // scene change then hides the top-bar fragment
                                                    // counter.
                                                    SceneManager.OnChangeToScene -= RemoveTopWidgetFragmentShowed;
                                                    SceneManager.OnChangeToScene += RemoveTopWidgetFragmentShowed;
                                                    TopWidgetFragmentShowedSetting(true);
                                                    initFragmentShop(ids,names,orders, SceneShop.DebrisShopId);
                                                    SceneShop.DebrisShopId = 0;
                                                    _btnToBackPack.SetActive(false);
                                                    _btnToSourceBook.SetActive(false);
                                                    _btnToDebrisShop.SetActive(false);
                                                    _MallDebrisShop = _gObjFragment.transform.Find("AnchorLeft/mallitemList").GetComponent<DebrisShop>();
                                                    //选中分类chooseMallFragmentType
                                                    viewCatalogMgr.SetOriSubCheckByMainType((int)ShoppingMallAction.DataType.sDataTypeCategoryDebrisShop);

                                                    if (_tranOfModelAnchor != null)
                                                        _tranOfModelAnchor.localEulerAngles = Vector3.zero;


                                                    // The back button leaves the fragment shop. It
                                                    // re-enters the current category, restores the
                                                    // backpack and debris buttons (the source book stays
                                                    // hidden), destroys the fragment panel and shows the
                                                    // left panel again. When the shop was opened from
                                                    // the backpack, it pops scenes after 0.1 seconds.
                                                    UITopWidget.Current.SetGoBackDelegate("Shop-1",delegate()
                                                    {
                                                            DebrisShop.Instance.whenDisable();
                                                            ResetList();
                                                            _btnToBackPack.SetActive(true);
                                                            _btnToSourceBook.SetActive(false);
                                                            _btnToDebrisShop.SetActive(true);
                                                            TopWidgetFragmentShowedSetting(false);
                                                            SceneManager.OnChangeToScene -= RemoveTopWidgetFragmentShowed;
                                                            GameObject.Destroy(_gObjFragment);
                                                            _gObjFragment = null;
                                                            AnchorMallPanel.transform.Find("AnchorLeft").gameObject.SetActive(true);
                                                            
                                                            if (SceneShop.isFromBackPack)
                                                            {
                                                                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate(){
                                                                    Singleton<SceneManager>.Instance.PopScene(4);
                                                                },0.1f);
                                                            }
                                                            SceneShop.isFromBackPack = false;
                                                    },false);
                                                }
                                            });


        };

        ShoppingMallSend.OnGetDebrislist();//完成的请求
    }
    /// <summary>
    /// 删除顶部的碎片显示
    /// </summary>
    /// <param name="next"></param>
    public void RemoveTopWidgetFragmentShowed(SceneGame next)
    {
        TopWidgetFragmentShowedSetting(false);
    }

    /// <summary>
    ///处理顶部的碎片显示与否
    /// </summary>
    /// <param name="state"></param>
    public void TopWidgetFragmentShowedSetting(bool state)
    {
        UITopWidget.Current.ShowFragment(state);
    }

    /// <summary>
    /// 处理更新用户碎片个数
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    public void TopWidgetFragmentShowedValue(int type, int count) 
    {
        UITopWidget.Current.UpdateFragment(type, count);
    }
    private int curFragmentShopTypeIndex;
    //初始化碎片商店
    private void initFragmentShop(List<int> ids, List<string> names, List<int> orders,int curIndex)
    {
        List<int> ids_temp = ids;
        List<string> names_temp = names;
        List<int> orders_temp = orders;
        FragmentShopType = new List<DebrisShopType>();
        for (int i = 0; i < ids_temp.Count; i++)
        {
            DebrisShopType shopType = new DebrisShopType();
            shopType.id = ids_temp[i];
            shopType.name = names_temp[i];
            shopType.Order = orders_temp[i];
            FragmentShopType.Add(shopType);
        }
        FragmentShopType.Sort((a, b) =>
        {
            return a.Order.CompareTo(b.Order);
        });

        SetCurIndex(curIndex);

        _gObjFragment.transform.Find("AnchorLeft/ConMainToggle").GetComponent<UIWrapTable>().OnItemChange = UpDateFragmentShopType;
        _gObjFragment.transform.Find("AnchorLeft/ConMainToggle").GetComponent<UIWrapTable>().UpdateWrapTable(ids.Count, 0);
    }

    /// <summary>
    /// Fill callback for recycled rows. The old onClick is cleared before binding
    /// SetCurIndex(nIndex), so a reused row does not keep the previous row's index.
    /// </summary>
    private void UpDateFragmentShopType(int nIndex, Transform tempTrans)
    {
        tempTrans.Find("LabelName").GetComponent<UILabel>().text = FragmentShopType[nIndex].name;
        if (nIndex == curFragmentShopTypeIndex)
        {
            tempTrans.Find("SelectState").gameObject.SetActive(true);
        }
        else
        {
            tempTrans.Find("SelectState").gameObject.SetActive(false);
        }
        UIButton btn = tempTrans.GetComponent<UIButton>();
        btn.onClick.Clear();
        EventDelegate selcet = new EventDelegate(this, "SetCurIndex");
        selcet.parameters[0] = new EventDelegate.Parameter(nIndex);
        btn.onClick.Add(selcet);
    }
    /// <summary>
    /// Indexes past the last type are ignored. The item-list callback is replaced before requesting
    /// that type's items. The callback updates the fragment count and fills the list. Invoke finds
    /// resetFragmentShopType by name after 0.1 seconds to refresh the row highlight and dismiss the
    /// overlay.
    /// </summary>
    private void SetCurIndex(int index)
    {
        if (FragmentShopType.Count-1 < index)
        {
            return;
        }
        Loading.ShowSimple();
        curFragmentShopTypeIndex = index;
        ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetItemList = delegate(int debrisIds, int debrisCounts, List<DebrisShopItem> itemList)
        {
            TopWidgetFragmentShowedValue(debrisIds, debrisCounts);
            FragmentShopItemList = itemList;
            _gObjFragment.transform.Find("AnchorLeft/mallitemList").GetComponent<DebrisShop>().Show(FragmentShopItemList);
        };
        ShoppingMallSend.OnGetDebrisItemlist(FragmentShopType[curFragmentShopTypeIndex].id);
        Invoke("resetFragmentShopType", 0.1f);
    }
    private void resetFragmentShopType()
    {
        _gObjFragment.transform.Find("AnchorLeft/ConMainToggle").GetComponent<UIWrapTable>().WrapValue();
        Loading.DismissSimple();
    }
    public void ShowDebrisShop(bool value)
    {
        _btnToDebrisShop.SetActive(value);
    }

    /// <summary>
    /// Horizontal drag turns the model anchor around its y axis. For example, a drag with delta.x
    /// 10 and rotateFactor 1 lowers the y angle by 10 degrees. Vertical movement is ignored.
    /// </summary>
    private void OnDrag3DRect(GameObject go, Vector2 delta)
    {
        if (_tranOfModelAnchor == null)
        {
            return;
        }
        Vector3 newModelAngles = _tranOfModelAnchor.localEulerAngles;

        newModelAngles.y -= delta.x * rotateFactor;
        _tranOfModelAnchor.localEulerAngles = newModelAngles;

    }

    #endregion
}
