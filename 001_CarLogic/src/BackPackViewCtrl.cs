/*
 * Runs the backpack screen. Each tab picks an item main type, and ReCreateBagGrid loads the
 * matching list from BackPackModel into currentBagList and hands its size to a UIWrapTable. The
 * table calls OnItemChange to fill each visible cell, and OnItemClick routes a cell click either
 * to a put-on or take-off request for dress items or to the item detail view. OnEnable builds the
 * 3D character, pet and car view and subscribes to BackPackModel and PersonInfoAction callbacks,
 * and OnDisable removes them and tears the 3D scene down. Item updates pushed to
 * OnReceiveUpdateBackPackItem are applied at once, or are only recorded in isNeedReCreateBagGrid
 * for a later rebuild while the source book is open, an item is being used, or the change belongs
 * to another tab. currentIndexOfDataSource and tranCurrentItem hold the current selection, and
 * every grid rebuild clears them.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using DG.Tweening;
using EventSpace;
using System.Linq;
using UnityEngine;

public class BackPackViewCtrl : MonoBehaviour
{
    /// <summary>
    /// Index into currentBagList of the selected cell; -10000 means nothing is selected.
    /// OnItemChange compares each cell's index against it, and Load3DModel reads it only when it is
    /// zero or more.
    /// </summary>
    private int currentIndexOfDataSource = -10000;
    private ItemMainType currentBackPackItemType = ItemMainType.DRAWING;
    /// <summary>
    /// BagItem_place of the last clicked item. ReCreateBagGrid(true) looks this place up to start
    /// the rebuilt grid at the same item.
    /// </summary>
    private int lastSelectItemPlace = -1;
    /// <summary>
    /// Dress sub-type filter. None and All both list every dress item of the player's sex, and any
    /// other value filters by sub-type.
    /// </summary>
    private DressUpType currentDressUpSubType = DressUpType.None;

    private Transform tranDetailViewAnchor;

    private Transform tranDressUpView;
    public Transform tranDressUpType;
    public UIScrollView scrollViewSubDressUp;
    public UIToggle toggleAllDressUp;
    private UIToggledButtonObjects itemDressUp;

    private UIToggledButtonObjects itemGoods;
    private UIToggledButtonObjects itemMaterial;
    private UIToggledButtonObjects itemPart;
    private UIToggledButtonObjects itemCarPart;

    /// <summary>
    /// Recycles a few cell transforms over currentBagList. InitUI hooks its OnItemChange to fill
    /// each cell by data index.
    /// </summary>
    public UIWrapTable wrapTable;
    private UILabel labelGlamour;
    private GameObject _gObjWarn;

    private UIPlaySound soundDressUp;
    public GameObject _gObjShowCar;
    public GameObject _gObjHideCar;
    /// <summary>
    /// List the wrap table indexes into. A rebuild replaces it, and an Update push overwrites a
    /// single entry in place.
    /// </summary>
    private List<PersonInfo_BagItemVo> currentBagList;
    private Transform tranItemDetailAnchor;

    private ItemDetailViewCtrl detailViewCtrl;

    private Transform tranCurrentItem;
    private GameObject SourceBook;
    private SourceBookViewCtrl sourceBookVC;

    private Tip tipDress;
    /// <summary>
    /// Flag that can be set from the inspector. Update consumes it once and clears the change-sex
    /// flag in BackPackModel.
    /// </summary>
    public bool ResetChangeSexTest = false;
    /// <summary>
    /// Cleared on each OnEnable, so the first Update after enabling runs ResetModels exactly once.
    /// </summary>
    private bool hadUpdateModel = false;
    public GameObject gObjChangeSexTip;
    private Transform tranAnchorPet;
    private PetView petView;

    public GameObject gObjMaleSelect;
    public GameObject gObjFemaleSelect;

    void Awake()
    {
        // InitUI must run first because it assigns tranDressUpView, which the drag listener is
        // attached to.
        InitUI();
        UIEventListener.Get(tranDressUpView.gameObject).onDrag = OnDrag3DRect;
    }

    void OnEnable()
    {
        // Guidance tip for dressing up. Step 1 completes when its dialog is clicked, and step 4 is
        // registered here but displayed later by the cell and click handlers.
        tipDress = TipManager.Instance.GetTip(FocusId.DressFocus);
        tipDress.Register(null, 1);
        tipDress[1].OnDialogClickCalls = () =>
        {
            tipDress.Click(1, true, 3);
        };

        tipDress.Display(1);

        tipDress.Register(null, 4);
        ItemDetailViewCtrl.IsUsingItem = false;
        hadUpdateModel = false;
        OnHideCar();
        SourceBook = transform.Find<GameObject>("SourceBook");
        SourceBook.SetActive(false);

        UI3DBgMainViewCtrl.Instance.Visable = false;
        UI3DBgSubViewCtrl.Instance.Visable = true;
        UI3DBgSubViewCtrl.Instance.ResetShowType();
        UI3DBgSubViewCtrl.Instance.Show3DBackground(Scene3DType.ShopPlayer);
        // Load3DModel assigns tranAnchorPet in its async callback, and LoadPetModel's own callback
        // parents the pet under that anchor.
        Load3DModel();
        LoadPetModel();
        // A car that is already loaded is hidden on entry, so the screen opens with only the
        // character showing.
        PersonalShowCache.Instance.GetCurCarModel((bg, o) =>
        {
            if (bg != null)
            {
                PersonalShowCache.Instance.CarVisibale = false;
            }
        });

        InitDelegate();
        UpdateGlamour();
        UpdateSexUI(GlobalData.Instance.PlayerInfo.Sex);
        UpdateChangeSexTip();

        // Removing before adding keeps exactly one appearance listener, which reloads the
        // character model when the player's look changes.
        EventDispatcher.Instance.RemoveEventListener(EventConstant.Update_Player_Appears, Load3DModel);
        EventDispatcher.Instance.AddEventListener(EventConstant.Update_Player_Appears, Load3DModel);
    }

    /// <summary>
    /// Maps a scene sub id to a tab: 0 and 2 both open the dress tab, and any id without a case
    /// does nothing.
    /// </summary>
    public void LoadScene(int subId)
    {
        switch (subId)
        {
            case 0:
            case 2:
                OnShowDressUp();
                return;
            case 4:
                OnShowGoods();
                return;
            case 3:
                OnShowMaterial();
                return;
            case 6:
                OnShowPart();
                return;
            case 9:
                OnShowCarPart();
                return;
        }
    }

    void Update()
    {
        // Runs the model check on the first frame after each enable, not in OnEnable itself.
        if (!hadUpdateModel)
        {
            D.Log("============ updateModel ");
            hadUpdateModel = true;
            ResetModels();
        }

        if (ResetChangeSexTest)
        {
            ResetChangeSexTest = false;
            BackPackModel.Instance.ResetChangeSexFlag();
        }
    }

    void OnDisable()
    {
        // Mirrors InitDelegate, and also drops the change-sex handler that ChangeSex may have left
        // subscribed.
        BackPackModel.Instance._callbackOnReceiveBackPackList -= OnReceiveBackPackList;
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= OnReceiveUpdateBackPackItem;
        BackPackModel.Instance._callbackOnReceiveBoxDraw -= OnReceiveBoxDraw;
        BackPackModel.Instance._callbackOnReceiveResolve -= OnReceiveResolve;
        BackPackModel.Instance._callbackOnReceiveUseItem -= OnReceiveUseItem;
        PersonInfoAction.Instance.onReceiveUpdateGlamour -= UpdateGlamour;
        PersonInfoAction.Instance.onReceiveChangeSexOk -= OnReceiveChangeSex;
        BackPackModel.Instance.onResponseEquip -= OnResponseEquit;

        EventDispatcher.Instance.RemoveEventListener(EventConstant.Update_Player_Appears, Load3DModel);

        if (sourceBookVC != null)
        {
            sourceBookVC.gameObject.SetActive(false);
        }

        // Empties the grid so a stale list is not shown on the next enable.
        wrapTable.ResetWrapTable(0, 0);

        if (_tranOfModelAnchor != null)
        {
            // Resets the drag rotation made in OnDrag3DRect.
            _tranOfModelAnchor.localEulerAngles = Vector3.zero;
        }

        UI3DBgSubViewCtrl.Instance.ResetShowType();
        UI3DBgSubViewCtrl.Instance.Visable = false;
        UI3DBgSubViewCtrl.Instance.Destroy();

        if (petView != null)
        {
            petView.OnDestroy();
            petView = null;
        }

        if (detailViewCtrl != null)
        {
            detailViewCtrl.HideAll();
        }
    }

    /// <summary>
    /// Checks the cached player model. If it is missing, inactive or has no parent, the model is
    /// shown again through ShowCharactor. In every case PlayerDressUpVisible ends true; the healthy
    /// path sets it false first and then true. Any car model is hidden. The action parameter is not
    /// used.
    /// </summary>
    private void ResetModels(Action action = null)
    {
        PersonalShowCache.Instance.GetCurPlayerModel((player) =>
        {
            bool hadError = false;
            string outStr = string.Empty;
            if (player == null || player.BaseObjectInstance == null)
            {
                hadError = true;
                outStr += "============ player is null\n";
            }
            else if (!player.BaseObjectInstance.GetActive())
            {
                hadError = true;
                outStr += "============ player is unVisiable\n";
            }
            else if (player.BaseObjectInstance.transform.parent == null)
            {
                hadError = true;
                outStr += "============ player's parent is null\n";
            }
            else
            {
                GameObject root = NGUITools.GetRoot(player.BaseObjectInstance);
                D.Log("============ player is Ok. root parent is: " + root.name);
                PersonalShowCache.Instance.PlayerDressUpVisible = false;
            }

            if (!string.IsNullOrEmpty(outStr))
            {
                D.LogError(outStr);
            }

            if (hadError)
            {
                D.LogError("============ models is something wrong");
                // In the first error case player itself may be null and is still passed on.
                UI3DBgSubViewCtrl.Instance.ShowCharactor(player);
                PersonalShowCache.Instance.PlayerDressUpVisible = true;
            }
            else
            {
                D.Log("============ models is ok, reset visible");
                PersonalShowCache.Instance.PlayerDressUpVisible = true;
            }
        });

        PersonalShowCache.Instance.GetCurCarModel((bg, o) =>
        {
            if (bg != null)
            {
                PersonalShowCache.Instance.CarVisibale = false;
            }
        });
    }

    /// <summary>
    /// The tip shows only while BackPackModel reports no sex change yet. It sits under the button
    /// of the other sex: sex 1, the male button in UpdateSexUI, puts it under the female button's
    /// parent.
    /// </summary>
    private void UpdateChangeSexTip()
    {
        gObjChangeSexTip.SetActive(false);
        if (!BackPackModel.Instance.HadChangeSex())
        {
            int sex = GlobalData.Instance.PlayerInfo.Sex;
            var tranParent = sex == 1 ? gObjFemaleSelect.transform.parent : gObjMaleSelect.transform.parent;
            gObjChangeSexTip.transform.parent = tranParent;
            gObjChangeSexTip.transform.localPosition = Vector3.zero;
            gObjChangeSexTip.transform.localScale = Vector3.one;
            gObjChangeSexTip.transform.localEulerAngles = Vector3.one;
            gObjChangeSexTip.SetActive(true);
        }
    }

    /// <summary>
    /// Looks up child objects by fixed hierarchy paths, so renaming a node in the prefab breaks
    /// these lookups. The car-part tab is shown only when GlobalConfig.isOpenXUAN is set.
    /// </summary>
    private void InitUI()
    {
        tranDetailViewAnchor = transform.Find("DetailViewAnchor");
        _gObjWarn = transform.Find("RootRight/RootContent/LabelWarning").gameObject;
        tranDressUpView = transform.Find("RootLeft/DressUpView");
        itemDressUp = transform.FindChild("RootRight/GameObject/ScrollView/Grid/ItemDressUp").GetComponent<UIToggledButtonObjects>();
        itemGoods = transform.FindChild("RootRight/GameObject/ScrollView/Grid/ItemGoods").GetComponent<UIToggledButtonObjects>();
        itemMaterial = transform.FindChild("RootRight/GameObject/ScrollView/Grid/ItemMaterial").GetComponent<UIToggledButtonObjects>();
        itemPart = transform.FindChild("RootRight/GameObject/ScrollView/Grid/ItemPart").GetComponent<UIToggledButtonObjects>();
        itemCarPart = transform.FindChild("RootRight/GameObject/ScrollView/Grid/ItemCarPart").GetComponent<UIToggledButtonObjects>();
        itemCarPart.gameObject.SetActive(GlobalConfig.isOpenXUAN);

        soundDressUp = tranDressUpView.Find("SoundDressUp").GetComponent<UIPlaySound>();
        labelGlamour = tranDressUpView.Find("LabelGlamour").GetComponent<UILabel>();
        wrapTable.OnItemChange = OnItemChange;
    }

    /// <summary>
    /// Unsubscribes before subscribing, so repeated OnEnable calls leave exactly one handler on
    /// each event. OnDisable removes the same set.
    /// </summary>
    private void InitDelegate()
    {
        BackPackModel.Instance._callbackOnReceiveBackPackList -= OnReceiveBackPackList;
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal -= OnReceiveUpdateBackPackItem;
        BackPackModel.Instance._callbackOnReceiveBoxDraw -= OnReceiveBoxDraw;
        BackPackModel.Instance._callbackOnReceiveResolve -= OnReceiveResolve;
        BackPackModel.Instance._callbackOnReceiveUseItem -= OnReceiveUseItem;
        BackPackModel.Instance.onResponseEquip -= OnResponseEquit;
        PersonInfoAction.Instance.onReceiveUpdateGlamour -= UpdateGlamour;

        BackPackModel.Instance._callbackOnReceiveBackPackList += OnReceiveBackPackList;
        BackPackModel.Instance.onReceivePersonBagUpdateForGlobal += OnReceiveUpdateBackPackItem;
        BackPackModel.Instance._callbackOnReceiveBoxDraw += OnReceiveBoxDraw;
        BackPackModel.Instance._callbackOnReceiveResolve += OnReceiveResolve;
        BackPackModel.Instance._callbackOnReceiveUseItem += OnReceiveUseItem;
        BackPackModel.Instance.onResponseEquip += OnResponseEquit;
        PersonInfoAction.Instance.onReceiveUpdateGlamour += UpdateGlamour;
    }

    private void UpdateGlamour()
    {
        labelGlamour.text = GlobalData.Instance.PlayerInfo.Glamour.ToString();
    }

    /// <summary>
    /// The dress tab does not rebuild directly. OnShowAllDressUp runs after 0.1 seconds through
    /// Invoke by name, so renaming that method silently breaks this tab. Reset runs at once, so the
    /// tab visuals switch before the grid does.
    /// </summary>
    public void OnShowDressUp()
    {
        currentBackPackItemType = ItemMainType.DRESS;
        if (detailViewCtrl != null)
        {
            detailViewCtrl.HideAll();
        }
        Invoke("OnShowAllDressUp", 0.1f);
        Reset();
    }

    public void OnShowGoods()
    {
        currentBackPackItemType = ItemMainType.PROPS;
        // The other tabs rebuild at once, and for them ReCreateBagGrid also selects the first
        // shown item.
        ReCreateBagGrid();
        Reset();
    }

    public void OnShowMaterial()
    {
        currentBackPackItemType = ItemMainType.FITTING;

        ReCreateBagGrid();
        Reset();
    }

    public void OnShowPart()
    {
        currentBackPackItemType = ItemMainType.PART;

        ReCreateBagGrid();
        Reset();
    }

	public void OnShowCarPart() {
		currentBackPackItemType = ItemMainType.CarPart;

        ReCreateBagGrid();
        Reset();
	}

    /// <summary>
    /// The dress panel and sub-type bar are visible only on the dress tab. Each tab toggle is on
    /// only when its own type is current.
    /// </summary>
    public void Reset()
    {
        tranDressUpView.gameObject.SetActive(currentBackPackItemType == ItemMainType.DRESS);
        tranDressUpType.gameObject.SetActive(currentBackPackItemType == ItemMainType.DRESS);
        itemDressUp.FlToggle(currentBackPackItemType == ItemMainType.DRESS);
        itemGoods.FlToggle(currentBackPackItemType == ItemMainType.PROPS);
        itemMaterial.FlToggle(currentBackPackItemType == ItemMainType.FITTING);
        itemPart.FlToggle(currentBackPackItemType == ItemMainType.PART);
        itemCarPart.FlToggle(currentBackPackItemType == ItemMainType.CarPart);
    }

    /// <summary>
    /// Rebuilds the grid from fresh model data. With resumeSelectLastItem, the grid starts at the
    /// item whose place equals lastSelectItemPlace: for places [5, 8, 12] and last place 8 the
    /// start index is 1, and an unknown place falls back to 0. Calling this clears any pending
    /// deferred-rebuild flag.
    /// </summary>
    private void ReCreateBagGrid(bool resumeSelectLastItem = false)
    {
        isNeedReCreateBagGrid = false;
        UpdateCurrentDataSource();
        int rtartIndex = 0;
        if (resumeSelectLastItem)
        {
            PersonInfo_BagItemVo bagItemOfLastSelect = currentBagList.Find((PersonInfo_BagItemVo vo) =>
            {
                return vo.BagItem_place == lastSelectItemPlace;
            });
            if (bagItemOfLastSelect != null)
            {
                rtartIndex = currentBagList.IndexOf(bagItemOfLastSelect);
            }
        }

        if (currentBagList.Count == 0)
        {
            _gObjWarn.SetActive(true);
        }
        else
        {
            _gObjWarn.SetActive(false);
        }

        // The selection must be cleared before the auto-click below. Otherwise OnUsualItemClick
        // would skip an item whose index matches the old selection and would not refresh the
        // detail view.
        currentIndexOfDataSource = -10000;
        tranCurrentItem = null;
        wrapTable.startIndex = rtartIndex;
        wrapTable.ItemCount = currentBagList.Count;
        // Only non-dress tabs auto-select the start item. Clicking a dress cell would send a
        // put-on or take-off request.
        if (currentBackPackItemType != ItemMainType.DRESS)
        {
            if (detailViewCtrl != null)
            {
                detailViewCtrl.HideAll();
            }

            if (currentBagList.Count != 0)
            {
                Transform tranItem = wrapTable.GetItemTranByIndex(rtartIndex);
                if (tranItem != null)
                {
                    OnItemClick(tranItem);
                }
            }
        }
    }

    /// <summary>
    /// Dress items come from BackPackModel filtered by the player's sex. None and All list all of
    /// them, and any other sub-type is filtered through GetDressUpListBySubType. Other tabs use
    /// the main-type number.
    /// </summary>
    private void UpdateCurrentDataSource()
    {
        List<PersonInfo_BagItemVo> bagList = null;
        if (currentBackPackItemType == ItemMainType.DRESS)
        {
            if (currentDressUpSubType == DressUpType.None || currentDressUpSubType == DressUpType.All)
            {
                bagList = BackPackModel.Instance.GetDressUpBySex(GlobalData.Instance.PlayerInfo.Sex);
            }
            else
            {
                // This call also writes currentDressUpSubType.
                bagList = GetDressUpListBySubType(currentDressUpSubType);
            }
        }
        else
        {
            // The ItemMainType value is passed as its integer main-type number.
            bagList = BackPackModel.Instance.GetBagItemListByType((int)currentBackPackItemType);
        }

        currentBagList = bagList;
    }

    /// <summary>
    /// Called by the wrap table for each visible cell. index must be below currentBagList.Count,
    /// which holds as long as ItemCount was set from the same list. The selected cell gets a
    /// border, and on the dress tab a check mark as well.
    /// </summary>
    private void OnItemChange(int index, Transform tranItem)
    {
        bool isSelectedItem = currentIndexOfDataSource == index;
        tranItem.Find("SpriteBorder").gameObject.SetActive(isSelectedItem);
        if (currentBackPackItemType == ItemMainType.DRESS)
        {
            tranItem.Find("SpriteCheck").gameObject.SetActive(isSelectedItem);
        }
        else
        {
            tranItem.Find("SpriteCheck").gameObject.SetActive(false);
        }

        PersonInfo_BagItemVo item = currentBagList[index];
        ItemTemplateInfo templateInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(item.BagItem_itemTemplateId);
        if (tranItem != null && templateInfo != null)
        {
            tranItem.gameObject.SetActive(true);
            UIToggle toggle = tranItem.GetComponent<UIToggle>();
            tranItem.Find("LabelName").GetComponent<UILabel>().text = templateInfo.m_itemName;
            string leftTime = null;
            if (currentBackPackItemType == ItemMainType.DRESS)
            {
                // Dress items show remaining time, and all other items show a count followed by a
                // localized unit.
                leftTime = UtilsEx.GetLeftTimeForBag(item.BagItem_startTime, item.BagItem_timeLeft);
            }
            else
            {
                leftTime = "  " + item.BagItem_count + UIText.Instance.GetTextValue("BackPack_UI_Ge");
            }

            tranItem.Find("LabelTimeOrCount").GetComponent<UILabel>().text = leftTime;
            tranItem.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(templateInfo.m_templateId, true);
            // Only items whose template main and sub types are 4 and 29 show the SpritePack
            // marker.
            bool isUseable = templateInfo.m_mainItemType == 4 && templateInfo.m_subItemType == 29;
            tranItem.Find("SpritePack").gameObject.SetActive(isUseable);
            if (currentBackPackItemType == ItemMainType.DRESS)
            {
                tranItem.Find("SpriteDressUp").gameObject.SetActive(item.IsPutOn());
                if (!item.IsPutOn())
                {
                    // While the guide is active, an unworn dress cell shown at step 1 or 2
                    // finishes step 2 and becomes the anchor for step 3.
                    if (!tipDress.IsAllStepDone() && TipManager.CanDressFocus())
                    {
                        if (tipDress.CurStep == 1 || tipDress.CurStep == 2)
                        {
                            tipDress.Click(2, false, 1);
                            tipDress.Register(tranItem.gameObject, 3);
                            tipDress.Display(3);
                        }
                    }
                }
                tranItem.Find("Glamour/LabelGlamour").GetComponent<UILabel>().text = templateInfo.m_baseGlamour + string.Empty;
                tranItem.Find("Glamour").gameObject.SetActive(true);
            }
            else
            {
                tranItem.Find("SpriteDressUp").gameObject.SetActive(false);
                tranItem.Find("Glamour").gameObject.SetActive(false);
            }

        }
        else
        {
            // A bag item whose template id has no config is logged, and its cell is destroyed.
            D.LogError("====== itemTemplateId： " + item.BagItem_itemTemplateId);
            Destroy(tranItem);
            tranItem = null;
        }

        // Runs for every cell refresh, after the cell content is set.
        if (tipDress.CurStep == 2)
        {
            tipDress.Click(2, false, 1);
            tipDress.Click(3, false, 1);
            tipDress.Display(4);
        }
    }

    /// <summary>
    /// Shows the detail view for a dress cell without putting the item on or taking it off.
    /// </summary>
    public void OnCheckDressUpInfo(Transform tranDressUp)
    {
        int indexOfDataSource = wrapTable.GetIndexOfItem(tranDressUp);
        PersonInfo_BagItemVo selectedItemData = currentBagList[indexOfDataSource];
        UpdateDetailView(selectedItemData);
    }

    public void OnItemClick(Transform tran)
    {
        int indexOfDataSource = wrapTable.GetIndexOfItem(tran);
        PersonInfo_BagItemVo item = currentBagList[indexOfDataSource];
        // Recorded before dispatch, so a later ReCreateBagGrid(true) returns to this item.
        lastSelectItemPlace = item.BagItem_place;
        if (currentBackPackItemType == ItemMainType.DRESS)
        {
            OnDressUpItemClick(tran, indexOfDataSource);
        }
        else
        {
            OnUsualItemClick(tran, indexOfDataSource);
        }
    }

    /// <summary>
    /// Clicking the already-selected index does nothing. Otherwise the old border is cleared and
    /// the detail view is refreshed for the new item.
    /// </summary>
    private void OnUsualItemClick(Transform tran, int indexOfDataSource)
    {
        if (currentIndexOfDataSource != indexOfDataSource)
        {
            if (tranCurrentItem != null)
            {
                tranCurrentItem.Find("SpriteBorder").gameObject.SetActive(false);
            }
            currentIndexOfDataSource = indexOfDataSource;
            tranCurrentItem = tran;
            tranCurrentItem.Find("SpriteBorder").gameObject.SetActive(true);
            PersonInfo_BagItemVo itemSelected = currentBagList[indexOfDataSource];
            UpdateDetailView(itemSelected);
        }
    }

    /// <summary>
    /// Unlike OnUsualItemClick, this always acts, even on the selected item, so a second click
    /// toggles the worn state again. A worn item gets a take-off request. An unworn one gets a
    /// put-on request unless it has expired.
    /// </summary>
    private void OnDressUpItemClick(Transform tran, int indexOfDataSource)
    {
        if (currentIndexOfDataSource != indexOfDataSource)
        {
            if (tranCurrentItem != null)
            {
                tranCurrentItem.Find("SpriteBorder").gameObject.SetActive(false);
                tranCurrentItem.Find("SpriteCheck").gameObject.SetActive(false);
            }
        }

        if (detailViewCtrl != null)
        {
            detailViewCtrl.HideAll();
        }

        currentIndexOfDataSource = indexOfDataSource;
        tranCurrentItem = tran;
        tranCurrentItem.Find("SpriteBorder").gameObject.SetActive(true);
        tranCurrentItem.Find("SpriteCheck").gameObject.SetActive(true);
        PersonInfo_BagItemVo selectedItemData = currentBagList[indexOfDataSource];
        bool isPutOn = selectedItemData.IsPutOn();
        if (isPutOn)
        {
            RequestGetOffClothes(selectedItemData);
        }
        else
        {
            bool isOutTime = true;
            // A timeLeft of 0 is treated as never expiring, so only items with a time limit are
            // checked against their start time.
            if (selectedItemData.BagItem_timeLeft == 0)
            {
                isOutTime = false;
            }
            else
            {
                isOutTime = UtilsEx.IsTimeOut(selectedItemData.BagItem_startTime, selectedItemData.BagItem_timeLeft);
            }

            if (isOutTime)
            {
                // Expired items only show a toast; no request is sent.
                Toast.MakeText(UIText.Instance.GetTextValue("Garage_OutTime"), 1f, ToastMark.correct);
            }
            else
            {
                RequestPutOnClothes(selectedItemData);
            }
        }

        // A dress click completes step 3 of the guide. Reaching step 4 marks the guide done and
        // keeps step 4 displayed.
        tipDress.Click(3, false, 1);
        if (tipDress.CurStep == 4)
        {
            tipDress.SendDone();
            tipDress.CurStep = 4;
            tipDress.Display(4);
        }
    }

    /// <summary>
    /// True while the source book view is open. Load3DModel then does nothing, and item updates are
    /// deferred.
    /// </summary>
    bool isShowSourceBook;
    private Transform _tranOfModelAnchor;
    /// <summary>
    /// Degrees of Y rotation per unit of horizontal drag.
    /// </summary>
    private float rotateFactor = 1f;

    /// <summary>
    /// Fetches the current player model asynchronously behind a loading indicator and places it in
    /// the 3D background. It caches the rotation anchor and the pet anchor, plays a dress-up
    /// animation for the selected item's sub-type when the selection is valid, and plays the
    /// dress-up sound.
    /// </summary>
    private void Load3DModel()
    {
        if (isShowSourceBook)
        {
            return;
        }

        ShowLoadingForAsyn();
        PersonalShowCache.Instance.GetCurPlayerModel((player =>
        {
            Loading.DismissSimple();
            if (player != null)
            {
                UI3DBgSubViewCtrl.Instance.ShowCharactor(player);
                PersonalShowCache.Instance.PlayerDressUpVisible = true;
                _tranOfModelAnchor = UI3DBgSubViewCtrl.Instance.CharactorAnchor;
				tranAnchorPet = _tranOfModelAnchor.parent.Find("PetAnchor");
                AnimationPlayer animation = player.BaseObjectInstance.GetComponent<AnimationPlayer>();
                if (animation == null)
                {
                    animation = player.BaseObjectInstance.AddComponent<AnimationPlayer>();
                }
                if (animation != null)
                {
                    // Bounds checks here also reject the -10000 "no selection" value.
                    if (currentBagList != null && currentIndexOfDataSource >= 0 && currentIndexOfDataSource < currentBagList.Count)
                    {
                        PersonInfo_BagItemVo item = currentBagList[currentIndexOfDataSource];
                        if (item != null)
                        {
                            DressUpType type = (DressUpType)item.BagItem_subItemType;
                            animation.PlayDressUpAnimationRandom(type);
                        }
                    }
                }
                else
                {
                    D.LogError("========== something wrong");
                }
                soundDressUp.Play();
            }
        }));
    }

	/// <summary>
	/// Loads a pet only when a config exists for the player's petId. The view is kept in petView so
	/// OnDisable can destroy it.
	/// </summary>
	private void LoadPetModel()
	{
		int cid = GlobalData.Instance.PlayerInfo.petId;
		PetCfgVo pet = PetData.GetCfgPet(cid);
		if (pet != null)
		{
            ShowLoadingForAsyn();
            Singleton<ResourcesManager>.Instance.Pet(cid, PetPerformer.PerformPlace.Bag, (PetView view, object obj) => {
                Loading.DismissSimple();
                petView = view;
                if (view != null)
				{
					view.transform.SetParentNode(tranAnchorPet, true);
					view.transform.Identity();
				}
				else 
				{
					D.LogError("======= Pet load fail! ");
				}
			});
		}
	}

    /// <summary>
    /// Has a side effect: it sets currentDressUpSubType to type. Returns the player's dress items
    /// whose main type is 2 and whose sub type is the number mapped from type.
    /// </summary>
    private List<PersonInfo_BagItemVo> GetDressUpListBySubType(DressUpType type)
    {
        currentDressUpSubType = type;
        int subType = UtilsEx.dressUpTypeToSubType[type];
        return BackPackModel.Instance.GetDressUpBySex(GlobalData.Instance.PlayerInfo.Sex).Where<PersonInfo_BagItemVo>((PersonInfo_BagItemVo item) => {
            return item.BagItem_mainItemType == 2 && item.BagItem_subItemType == subType;
        }).ToList<PersonInfo_BagItemVo>();
    }

    /// <summary>
    /// Reacts only when the toggle turns on. None, or the sub-type already shown, skips the
    /// rebuild, but the detail view is hidden in every case.
    /// </summary>
    public void OnShowDressUpByType(UIToggle toggle, DressUpSubTypeEnum typeParam)
    {
        if (toggle.value)
        {
            if (typeParam.type == DressUpType.None || currentDressUpSubType == typeParam.type)
            {
                D.Log("============= illegal dressUpType or select same dressUpType = " + typeParam.type);
            }
            else
            {
                currentDressUpSubType = typeParam.type;
                this.ReCreateBagGrid();
            }

            if (detailViewCtrl != null)
            {
                detailViewCtrl.HideAll();
            }
        }
    }

    /// <summary>
    /// The sub-type bar panel's x stays within [-1328, -368]. Each arrow press moves it 120,
    /// clamped in OnMoveScrollViewSubDressUp.
    /// </summary>
    public void OnSrollMoveLeft()
    {
        if (scrollViewSubDressUp.panel.transform.localPosition.x < -368)
        {
            OnMoveScrollViewSubDressUp(120);
        }
    }

    public void OnSrollMoveRight()
    {
        if (scrollViewSubDressUp.panel.transform.localPosition.x > -1328)
        {
            OnMoveScrollViewSubDressUp(-120);
        }
    }

    /// <summary>
    /// Springs the panel by width and clamps the target into [-1328, -368]. For example, x = -400
    /// plus 120 is -280, which clamps to -368.
    /// </summary>
    private void OnMoveScrollViewSubDressUp(float width)
    {
        Vector3 offset = new Vector3(width, 0, 0) + scrollViewSubDressUp.panel.transform.localPosition;
        float mOffsetStep = width + scrollViewSubDressUp.panel.clipOffset.x;
        if (offset.x > -368)
        {
            offset.x = -368;
        }
        else if (offset.x < -1328)
        {
            offset.x = -1328;
        }
        SpringPanel.Begin(scrollViewSubDressUp.panel.cachedGameObject, offset, 13);
    }

    /// <summary>
    /// A shift of 1200 from any x in range lands at or above -128, so the bar always springs to
    /// -368. If the All toggle is already on, the grid is rebuilt for All. Otherwise the toggle is
    /// only switched on and nothing is rebuilt here.
    /// </summary>
    private void OnShowAllDressUp()
    {
        OnMoveScrollViewSubDressUp(1200);
        if (toggleAllDressUp.value)
        {
            currentDressUpSubType = DressUpType.All;
            this.ReCreateBagGrid();
        }
        else
        {
            toggleAllDressUp.value = true;
        }
    }

    public void OnShowCar()
    {
        UpdateBtnShowCarState(true);
        loadCar();
    }

    public void OnHideCar()
    {
        UpdateBtnShowCarState(false);
        PersonalShowCache.Instance.CarVisibale = false;
    }

    private void UpdateBtnShowCarState(bool isShowCar)
    {
    }

    /// <summary>
    /// Shows the car only if the cache returns a model. The loading indicator is dismissed in
    /// either case.
    /// </summary>
    private void loadCar()
    {
        ShowLoadingForAsyn();
        PersonalShowCache.Instance.GetCurCarModel((bg, o) =>
        {
            Loading.DismissSimple();
            if (bg != null)
            {
                PersonalShowCache.Instance.CarVisibale = true;
                UI3DBgSubViewCtrl.Instance.ShowCar(bg);
            }
        });
    }

    public void OnChangeSexMale()
    {
        ChangeSex(1);
    }

    public void OnChangeSexFemale()
    {
        ChangeSex(2);
    }

    /// <summary>
    /// Requests a sex change from the server unless it is unchanged: 1 is male and 2 is female in
    /// these buttons. The handler is subscribed one-shot and unsubscribes itself in
    /// OnReceiveChangeSex.
    /// </summary>
    private void ChangeSex(int sex)
    {
        int oldSex = GlobalData.Instance.PlayerInfo.Sex;
        if (oldSex == sex)
        {
            return;
        }

        ShowLoadingForNet();
        AccountSend.SendChangeSex(sex);
        PersonInfoAction.Instance.onReceiveChangeSexOk -= OnReceiveChangeSex;
        PersonInfoAction.Instance.onReceiveChangeSexOk += OnReceiveChangeSex;
    }

    private void UpdateSexUI(int sex)
    {
        // 1 selects the male marker, and any other value selects the female marker.
        bool isMaleSelect = sex == 1;
        gObjMaleSelect.SetActive(isMaleSelect);
        gObjFemaleSelect.SetActive(!isMaleSelect);
    }

    /// <summary>
    /// Loads the source book prefab on first use and only reactivates it afterwards.
    /// isShowSourceBook is set before loading, so updates that arrive meanwhile are already
    /// deferred.
    /// </summary>
    public void OnShowSourceBookView()
    {
        isShowSourceBook = true;
        if (sourceBookVC == null)
        {
            Transform tranAnchor = transform.Find("SourceBookAnchor");
            string path = "ResUIPrefabs/BackPackScene/SourceBookPrefab";

            Action<Transform> action = (tran) =>
            {
                sourceBookVC = tran.GetComponent<SourceBookViewCtrl>();
                sourceBookVC.actionClose = callbackOfCloseSourceBookView;
                sourceBookVC.gameObject.SetActive(true);
                Loading.DismissSimple();
            };

			ShowLoadingForAsyn();
			UtilsEx.LoadPrefabAsyn(path, tranAnchor, action);
        }
        else
        {
            sourceBookVC.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Applies work skipped while the book was open: the model reload, and on the dress tab either
    /// the deferred rebuild or a refresh of the visible cells through WrapValue.
    /// </summary>
    private void callbackOfCloseSourceBookView()
    {
        isShowSourceBook = false;
        Load3DModel();
        if (currentBackPackItemType == ItemMainType.DRESS)
        {
            if (isNeedReCreateBagGrid)
            {
                D.Log("============ ReCreate grid");
                isNeedReCreateBagGrid = false;
                ReCreateBagGrid(true);
            }
            else
            {
                D.Log("============ update wrapTable value");
                wrapTable.WrapValue();
                if (detailViewCtrl != null)
                {
                    detailViewCtrl.HideAll();
                }
            }
        }
    }

    /// <summary>
    /// Horizontal drag turns the character anchor about Y. A delta.x of 10 with factor 1 lowers the
    /// angle by 10 degrees.
    /// </summary>
    private void OnDrag3DRect(GameObject go, Vector2 delta)
    {
        if (_tranOfModelAnchor == null)
        {
            return;
        }

        Vector3 inputDelta = _tranOfModelAnchor.localEulerAngles;
        inputDelta.y -= delta.x * rotateFactor;
        _tranOfModelAnchor.localEulerAngles = inputDelta;
    }

    public void OnCollider3DBackgroundClick()
    {
        UI3DBgSubViewCtrl.Instance.Enter3DView();
    }

    /// <summary>
    /// Loads the detail prefab on first use and fills it in the load callback. Later calls update
    /// it directly.
    /// </summary>
    private void UpdateDetailView(PersonInfo_BagItemVo bagItemData)
    {
        if (detailViewCtrl == null)
        {
            string path = "ResUIPrefabs/BackPackScene/DetailViewPrefab";
            Action<Transform> action = (tran1) =>
            {
                Loading.DismissSimple();
                detailViewCtrl = tran1.GetComponent<ItemDetailViewCtrl>();
                // The detail view calls this to rebuild the grid after it changes items. The guard
                // skips the rebuild when this screen has been destroyed or deactivated, and
                // Unity's overloaded null test covers the destroyed case.
                detailViewCtrl._callbackRecreateGrid = () =>
                {
                    if (this == null || gameObject == null || !gameObject.GetActive())
                    {
                        return;
                    }
                    ItemDetailViewCtrl.IsUsingItem = false;
                    isNeedReCreateBagGrid = false;
                    ReCreateBagGrid(true);
                };
                detailViewCtrl.UpdateDetailView(bagItemData);
            };
			ShowLoadingForAsyn();
			UtilsEx.LoadPrefabAsyn(path, tranDetailViewAnchor, action);
        }
        else
        {
            detailViewCtrl.UpdateDetailView(bagItemData);
        }
    }

    /// <summary>
    /// Network waits get a default timeout action that toasts a network-failure message.
    /// </summary>
    private void ShowLoadingForNet(int showTime = 15, bool ignoreShowFlag = false, Action ac = null)
    {
        if (ac == null)
        {
            ac = () => {
                Toast.MakeText(UIText.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
            };
        }
        Loading.ShowSimple(showTime, ignoreShowFlag, ac);
    }

    /// <summary>
    /// Waits on local async loads have no timeout action unless one is passed.
    /// </summary>
    private void ShowLoadingForAsyn(int showTime = 15, bool ignoreShowFlag = false, Action ac = null)
    {
        Loading.ShowSimple(showTime, ignoreShowFlag, ac);
    }

    /// <summary>
    /// Set while updates are deferred and one of them adds or removes an item in the shown list.
    /// ReCreateBagGrid or closing the source book consumes it.
    /// </summary>
    bool isNeedReCreateBagGrid = false;
    // while update item, it need be careful, mabe need ReCreate grid
    private bool IsNeedReCreateBagGrid(int itemMainType, PersonInfo_BagItemVo bagItemVo, UpdateItemType updateType)
    {
        bool isNeed = false;
        if (itemMainType == 2)
        {
            if (currentDressUpSubType == DressUpType.None || currentDressUpSubType == (DressUpType)bagItemVo.BagItem_subItemType)
            {
                if (updateType == UpdateItemType.Add || updateType == UpdateItemType.Remove)
                {
                    isNeed = true;
                }
            }
        }
        else
        {
            if (itemMainType == (int)currentBackPackItemType)
            {
                if (updateType == UpdateItemType.Add || updateType == UpdateItemType.Remove)
                {
                    isNeed = true;
                }
            }
        }

        return isNeed;
    }

    private void RequestBackPackList()
    {
        ShowLoadingForNet();
        BackPackModel.Instance.RequestBackPackList();
    }

    private void RequestGetOffClothes(PersonInfo_BagItemVo bagItemData)
    {
        ShowLoadingForNet();
        BackPackModel.Instance.RequestGetOffClothes(bagItemData);
    }

    private void RequestPutOnClothes(PersonInfo_BagItemVo bagItemData)
    {
        ShowLoadingForNet();
        BackPackModel.Instance.RequestPutOnClothes(bagItemData);
    }

    /// <summary>
    /// Full list responses only refresh glamour and close the loading indicator.
    /// </summary>
    private void OnReceiveBackPackList()
    {
        UpdateGlamour();
        Loading.DismissSimple();
    }

    /// <summary>
    /// Any nonzero code is logged as a failed equip; the grid itself changes through the
    /// item-update push.
    /// </summary>
    private void OnResponseEquit(int rtCode)
    {
        Loading.DismissSimple();
        if (rtCode != 0)
        {
            D.LogError("============== change clothes fail");
        }
    }

    private bool isDelayUpdate = false;
    /// <summary>
    /// Decides whether a pushed item change is shown now or deferred. It defers while the source
    /// book is open or an item is in use, for another tab, or for a dress item outside the current
    /// sub-type filter. A deferred Add or Remove can set isNeedReCreateBagGrid, and once set it is
    /// not recomputed until consumed.
    /// </summary>
    private void OnReceiveUpdateBackPackItem(int itemMainType, int itemIndex, PersonInfo_BagItemVo bagItemVo, UpdateItemType updateType)
    {
        isDelayUpdate = false;
        if (isShowSourceBook || ItemDetailViewCtrl.IsUsingItem)
        {
            isDelayUpdate = true;
        }
        else
        {
            if (itemMainType != (int)currentBackPackItemType)
            {
                isDelayUpdate = true;
            }
            // All lists every dress item, as None does, so its updates apply at once.
            else if (itemMainType == 2 && currentDressUpSubType != DressUpType.None && currentDressUpSubType != DressUpType.All)
            {
                if (currentDressUpSubType != (DressUpType)bagItemVo.BagItem_subItemType)
                {
                    isDelayUpdate = true;
                }
            }
            else
            {
                isDelayUpdate = false;
            }
        }

        if (isDelayUpdate)
        {
            if (!isNeedReCreateBagGrid)
            {
                isNeedReCreateBagGrid = IsNeedReCreateBagGrid(itemMainType, bagItemVo, updateType);
            }
            return;
        }

        if (itemMainType == 2 && updateType == UpdateItemType.Update)
        {
            // For dress updates the target row is found by BagItem_place in currentBagList, not by
            // the incoming itemIndex.
            PersonInfo_BagItemVo item = currentBagList.Find((PersonInfo_BagItemVo vo) =>
            {
                return vo.BagItem_place == bagItemVo.BagItem_place;
            });

            itemIndex = currentBagList.IndexOf(item);
        }

        if (updateType == UpdateItemType.Update)
        {
            // Updates only rewrite the entry and redraw one cell. Non-dress updates also refresh
            // the detail view.
            currentBagList[itemIndex] = bagItemVo;
            wrapTable.UpdateItemByIndex(itemIndex);
            if (itemMainType != 2)
            {
                detailViewCtrl.UpdateDetailView(bagItemVo);
            }
        }
        else
        {
            // Adds and removes rebuild the grid and return to the last selected item.
            ReCreateBagGrid(true);
            if (detailViewCtrl != null)
            {
                detailViewCtrl.HideAll();
            }
        }
    }

    /// <summary>
    /// Shows the box rewards in the detail view, then releases the new-car event lock and pops the
    /// next queued event.
    /// </summary>
    private void OnReceiveBoxDraw(List<AwardDataStruct> awardData, bool isResolve, int oldGiftCount)
    {
        Loading.DismissSimple();
        detailViewCtrl.OnShowAwardView(awardData, isResolve, oldGiftCount);

        GarageViewModel.Instance.NewCarEventLock = false;
        GarageViewModel.Instance.NewCarEventPop();
    }

    private void OnReceiveResolve(List<AwardDataStruct> awardData, bool isResolve, int oldGiftCount, List<string> recolveStrings)
    {
        Loading.DismissSimple();
        detailViewCtrl.OnShowAwardView(awardData, isResolve, oldGiftCount, recolveStrings);
        GarageViewModel.Instance.NewCarEventLock = false;
        GarageViewModel.Instance.NewCarEventPop();
    }

    /// <summary>
    /// Shows the server message on failure. On success it rebuilds the grid, returning to the last
    /// selection. The new-car event lock is released either way.
    /// </summary>
    private void OnReceiveUseItem(int rtCode, string msg)
    {
        Loading.DismissSimple();
        if (rtCode != 0)
        {
            var text = UIText.Instance.GetTextValue("BackPack_UI_OperationFail") + ": " + msg;
            Toast.MakeText(text, 2f, ToastMark.correct);
        }
        else
        {
            Toast.MakeText(UIText.Instance.GetTextValue("BackPack_UseOk"), 2f, ToastMark.correct);
            ReCreateBagGrid(true);
        }

        GarageViewModel.Instance.NewCarEventLock = false;
        GarageViewModel.Instance.NewCarEventPop();
    }

    /// <summary>
    /// Unsubscribes the one-shot handler and rebuilds the dress list for the new sex through
    /// OnShowAllDressUp. It clears cached activity and roulette values and resets the item path
    /// tips, then sets the change-sex flag in BackPackModel and hides the change-sex tip.
    /// </summary>
    private void OnReceiveChangeSex()
    {
        Loading.DismissSimple();
        PersonInfoAction.Instance.onReceiveChangeSexOk -= OnReceiveChangeSex;
        UpdateSexUI(GlobalData.Instance.PlayerInfo.Sex);
        OnShowAllDressUp();
        if (detailViewCtrl != null)
        {
            detailViewCtrl.HideAll();
        }

		if (_tranOfModelAnchor != null) {
			_tranOfModelAnchor.localEulerAngles = Vector3.zero;
		}

        ActivitySceneViewModel.Instance.requestTime = null;
        RouletteViewModel.Instance.version = null;
        ItemGetPathTips.Instance.Reset();
        BackPackModel.Instance.SetChangeSexFlag(1f);
        gObjChangeSexTip.SetActive(false);

        DataAmbushChangeSex();
    }

    /// <summary>
    /// The previous sex is the other value of 1 or 2: if nowSex is 2, preSex is 1. hasLover is sent
    /// as "1" or "0".
    /// </summary>
    private void DataAmbushChangeSex()
    {
        int nowSex = Singleton<GlobalData>.Instance.PlayerInfo.Sex;
        int preSex = nowSex == 1 ? 2 : 1;
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        paramDict.Add("hasLover", GlobalData.Instance.PlayerInfo.loverData.HaveLover() ? "1" : "0");
        paramDict.Add("preSex", preSex.ToString());
        paramDict.Add("nowSex", nowSex.ToString());
        DataAmbush.OnEvent(AmbushEvent.ChangeSex, paramDict);
    }
}
