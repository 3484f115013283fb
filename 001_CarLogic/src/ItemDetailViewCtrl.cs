/*
 * Drives the backpack's item detail panel and the reward screen that follows using an item.
 * UpdateDetailView picks one of the car, dress-up, ring or common panels from the item template
 * and remembers the selected bag item. The use, activate and resolve handlers send requests
 * through BackPackModel, and OnShowAwardView then plays an opening effect and fills a wrap table
 * with the rewards. The reward screen's buttons either reopen the same item or close the view.
 * Invitation alerts are paused while a request is pending and resumed when the reward view closes
 * or the component is disabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reward row shown in the award table; nSpecial also selects the row's quality background.
/// </summary>
public class AwardDataStruct
{
    public int id;
    public int originalId;
    public int count;
    public int leftTime;
    public int nSpecial; //是否奖励的高价值的道具
}

/// <summary>
/// InitAwardView runs from Start and resolves every award-view child reference, so the award
/// methods rely on Start having run first.
/// </summary>
public class ItemDetailViewCtrl : MonoBehaviour
{
    public GameObject gObjCommon; //一般物品
    public GameObject gObjDressUp; //装扮类代金券
    public GameObject gObjDressUpRing;//装扮类比赛戒指
    public GameObject gObjCar;//车辆类代金券
    public GameObject gObjNothing; //空物品

    public UILabel commonLabelName;
    public UILabel commonLabelCount;
    public UILabel commonLabelDec;
    public GameObject commonBtnUse;
    public TextureTemplateViewCtrl commonTTVC;

    public UILabel dressUpLabelName;
    public UILabel dressUpLabelCount;
    public UILabel dressUpLabelDec;
    public UILabel dressUpLabelLimitTime;
    public TextureTemplateViewCtrl dressUpTTVC;

	public UILabel ringLabelName;
	public UILabel ringLabelTime;
	public UILabel ringLabelDec;
	public UILabel ringLabelDec2;
	public TextureTemplateViewCtrl ringTTVC;

    public UILabel carLabelDec;
    public UILabel carLabelLimitTime;
    public CarInfosViewCtrl carInfoViewCtrl;
    public CarPerformanceViewCtrl carPerViewCtrl;

    public GameObject gObjResolveView;
    public GameObject btnResolve;
    public GameObject btnUse;
    public GameObject btnCancel;

    public Transform tranBoxAward;
    GameObject gObjAwardActionUse;
    GameObject gObjAwardActionClose;
    UIWrapTable wrapTableOfAward;
    UIPlaySound soundGetSomething;
    UIPlaySound soundUseItemFail;
    Transform tranAwardEffect;

    public Transform tranMultiOpner;

    GameObject effectShow;
    GameObject effectJin;
    GameObject effectYin;
    GameObject effectTong;
    GameObject effectBoxH;
    GameObject effectBoxM;
    GameObject effectBoxL;

    Dictionary<string, GameObject> effectDic = new Dictionary<string, GameObject>();

    public bool isShowAwardView = false;

    public Action _callbackRecreateGrid;

    /// <summary>
    /// Template id that the award screen's "use one more" button acts on; OnCloseAwardView and
    /// UsePackItem clear it, and the award callback tests it with CanUseItem.
    /// </summary>
    int? currentUseNormalItemId;
    public int? currentUseSpecialItemId;
    /// <summary>
    /// The bag item last passed to UpdateDetailView; every use and resolve handler acts on it.
    /// </summary>
    PersonInfo_BagItemVo currentUsualItemData;
    List<AwardDataStruct> _awardDataList;
    /// <summary>
    /// Template of the item a voucher grants, read from the voucher's m_value; the dress-up and
    /// resolve paths read it.
    /// </summary>
    ItemTemplateInfo itemWillGet;
    /// <summary>
    /// Preview car built for a car voucher; OnUseCarItem reads its category.
    /// </summary>
    CarVO currentPreviewCarVO;
    /// <summary>
    /// Maps each listed id to its partner in both directions, e.g. 100001 to 100002 and 100002 back
    /// to 100001.
    /// </summary>
    Dictionary<int, int> useItemMatchupDic = new Dictionary<int, int>()
    {
        {100001, 100002},
        {100002, 100001},
        {100003, 100004},
        {100004, 100003},
        {100005, 100006},
        {100006, 100005},
    };

    /// <summary>
    /// Ids of the player's non-time-limited cars, refreshed before each use or resolve request.
    /// </summary>
    List<int> ownCarIds = new List<int>();

    /// <summary>
    /// Static so other code can tell that a use or resolve request was sent; both request methods
    /// set it.
    /// </summary>
    public static bool IsUsingItem = false;

    void Start()
    {
        InitAwardView();
    }

    void OnEnable()
    {
    }
    void Update()
    {
    }

    /// <summary>
    /// Undoes the pauses made by the request methods and tears down any open award view or batch
    /// box opener, so nothing stays paused or open after the panel hides.
    /// </summary>
    void OnDisable()
    {
        PvpInvitationAlert.Resume(SceneId.BackPack.ToString());
        UIInvitationAlert.Resume(SceneId.BackPack.ToString());

        if (isShowAwardView)
        {
            OnCloseAwardView();
        }

        // The batch opener is instantiated under tranMultiOpner by MultiObtainBoxOpener.Show, so
        // its clone name is searched for here.
        if (GameObjectTools.ContainChild(tranMultiOpner, "MultiObtainBoxOpener(Clone)"))
        {
            tranMultiOpner.Find("MultiObtainBoxOpener(Clone)").GetComponent<MultiObtainBoxOpener>().Close();
        }
    }

    void OnDestroy()
    {
        
    }

    //展示开箱子的效果
    void InitAwardView()
    {
        // The wrap table calls OnItemUpdate for each visible row, indexed into _awardDataList.
        wrapTableOfAward = tranBoxAward.Find("WrapTable").GetComponent<UIWrapTable>();
        tranAwardEffect = tranBoxAward.Find("Effect");
        wrapTableOfAward.OnItemChange = OnItemUpdate;

        effectJin = tranBoxAward.Find("kaisuo_jin").gameObject;
        effectYin = tranBoxAward.Find("kaisuo_yin").gameObject;
        effectTong = tranBoxAward.Find("kaisuo_tong").gameObject;
        effectBoxH = tranBoxAward.Find("Box_h").gameObject;
        effectBoxM = tranBoxAward.Find("Box_m").gameObject;
        effectBoxL = tranBoxAward.Find("Box_L").gameObject;

        // Keys match the child object names, and OnUseSpecialItem looks an item's effectName up in
        // this dictionary to choose the opening effect.
        effectDic.Add("kaisuo_jin", effectJin);
        effectDic.Add("kaisuo_yin", effectYin);
        effectDic.Add("kaisuo_tong", effectTong);
        effectDic.Add("Box_h", effectBoxH);
        effectDic.Add("Box_m", effectBoxM);
        effectDic.Add("Box_L", effectBoxL);

        soundGetSomething = tranBoxAward.GetComponent<UIPlaySound>();
        soundUseItemFail = transform.Find("SoundUseItemFail").GetComponent<UIPlaySound>();

        gObjAwardActionUse = tranBoxAward.Find("CanUseMore").gameObject;
        gObjAwardActionClose = tranBoxAward.Find("CanNotUseMore").gameObject;

        var btnUse = tranBoxAward.Find("CanUseMore/BtnUseOneMore").GetComponent<UIButton>();
        var clickUse = new EventDelegate(this, "OnUseSpecialItem");
        btnUse.onClick.Add(clickUse);

        var btnSure = tranBoxAward.Find("CanUseMore/BtnOK").GetComponent<UIButton>();
        var clickSure = new EventDelegate(this, "OnButtonOK");
        btnSure.onClick.Add(clickSure);

        // Both OK buttons share one delegate, so either one ends in OnButtonOK.
        var btnSureClose = tranBoxAward.Find("CanNotUseMore/BtnOK").GetComponent<UIButton>();
        btnSureClose.onClick.Add(clickSure);

        
    }

    /// <summary>
    /// Fills one award row, which reads _awardDataList, so OnShowAwardView must have set that list
    /// first.
    /// </summary>
    void OnItemUpdate(int index, Transform tranItem)
    {
        AwardDataStruct awardItem = _awardDataList[index];
        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(awardItem.id);
        string msg = String.Empty;

        // leftTime is in hours; 0 means a permanent item, shown with its count instead of a
        // duration.
        int leftHour = awardItem.leftTime;
        
        if (leftHour == 0)
        {
            msg = itemInfo.m_itemName + " " + awardItem.count.ToString();
        }
        else if (leftHour < 24 && leftHour > 0)
        {
            // Under a day the hours are shown, e.g. 5 gives the name, "5" and the hour text.
            msg = itemInfo.m_itemName + String.Empty + leftHour.ToString() + Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Hour");
        }
        else
        {
            // A day or more is shown in whole days by integer division, e.g. 50 hours shows 2
            // days.
            msg = itemInfo.m_itemName + String.Empty + (leftHour / 24).ToString() + Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Day");
        }

        tranItem.Find("Label").GetComponent<UILabel>().text = msg;
        tranItem.Find("TextureTemplate").GetComponent<TextureTemplateViewCtrl>().SetTextureById(awardItem.id, true);
        tranItem.Find("Bg").GetComponent<UISprite>().spriteName = QualityBackGroud.GetBgByQuality(awardItem.nSpecial);
        // nSpecial 2 marks a high-value reward and turns on the row's highlight effect, which is
        // switched off otherwise because rows are reused.
        if (awardItem.nSpecial == 2) // 根据是否是高级道具显示动画效果
        {
            tranItem.Find("ui_choujiang_effect").gameObject.SetActive(true);
        }
        else
        {
            tranItem.Find("ui_choujiang_effect").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs after the opening effect's delay. It sizes the table, shows resolve notices, then shows
    /// the "use more" or "close" button pair.
    /// </summary>
    void UpdateAwardView(List<AwardDataStruct> awardDataList, bool isResolve, int oldGiftCount, List<string> recolveStrings)
    {
        tranAwardEffect.gameObject.SetActive(true);
        wrapTableOfAward.transform.gameObject.SetActive(true);

        if (isResolve)
        {
            // In resolve mode only the first oldGiftCount rewards are listed, matching the list
            // OnShowAwardView built.
            wrapTableOfAward.ItemCount = oldGiftCount;
            // Fewer than four resolve messages are toasted one by one; a null list or four or more
            // gives a single generic toast.
            if (recolveStrings != null && recolveStrings.Count < 4)
            {
                if (recolveStrings.Count > 0)
                {

                    for (int i = 0; i < recolveStrings.Count; i++)
                    {
                        Toast.MakeKeyText(recolveStrings[i]);
                    }
                }
            }
            else
            {
                Toast.MakeText("已拥有的永久物品，再次获得会被分解", 2f);
            }
        }
        else
        {
            wrapTableOfAward.ItemCount = awardDataList.Count;
        }

        // ShowNewCar calls the callback at once, so the button pair appears straight after the
        // table is filled.
        ShowNewCar(awardDataList, () =>
        {
            SceneShowNewCar.onFinishShowNewCar = null;
            string tip;
            // The "use one more" pair appears only while the same item still passes CanUseItem,
            // e.g. a key is still owned.
            if (currentUseSpecialItemId != null && CanUseItem(currentUseSpecialItemId.Value, out tip))
            {
                gObjAwardActionUse.SetActive(true);
            }
            else
            {
                gObjAwardActionClose.SetActive(true);
            }
        });
    }

    void ShowNewCar(List<AwardDataStruct> awardDataList, Action finishCallback)
    {
        finishCallback();
    }

    /// <summary>
    /// Lets queued new-car events and gift windows show again and drops the batch opener's cached
    /// list before closing.
    /// </summary>
    void OnButtonOK()
    {
        GarageViewModel.Instance.IsReceiveNewCarEvent = true;

        PetData.GetData().CanShowGotsWindow = true;
        MultiObtainBoxOpener.ClearCache(); // 清理掉内存的物品列表

        OnCloseAwardView();
    }

    /// <summary>
    /// Clears the table and the pending item id, hides the award box, asks the backpack grid to
    /// rebuild, and resumes the invitation alerts.
    /// </summary>
    void OnCloseAwardView()
    {
        isShowAwardView = false;
        wrapTableOfAward.ItemCount = 0;
        currentUseSpecialItemId = null;
        tranBoxAward.gameObject.SetActive(false);
        if (_callbackRecreateGrid != null)
        {
            _callbackRecreateGrid();
        }

        PvpInvitationAlert.Resume(SceneId.BackPack.ToString());
        UIInvitationAlert.Resume(SceneId.BackPack.ToString());
    }

    /// <summary>
    /// Handles both opening a box item from the detail panel and the award screen's "use one more"
    /// button.
    /// </summary>
    void OnUseSpecialItem()
    {
        // Read before OnCloseAwardView runs, since the close step resets award state.
        int subType = currentUsualItemData.BagItem_subItemType;

        // OnCloseAwardView clears currentUseSpecialItemId, so the check below sets it back from
        // the selected bag item.
        OnCloseAwardView();

        if (currentUseSpecialItemId == null)
        {
            //解决打开显示赠品物品的BUG 
            currentUseSpecialItemId = currentUsualItemData.BagItem_itemTemplateId;
        }

        string strError = string.Empty;

        bool canUse = CanUseItem(currentUseSpecialItemId.Value, out strError);

        if (canUse)
        {
            wrapTableOfAward.transform.gameObject.SetActive(false);

            // The effect chosen here is stored in effectShow and played by OnShowAwardView when
            // the reward reply arrives; an unknown name means no effect and a 0.1 s delay.
            string effectName = currentUsualItemData.effectName;
            if (effectDic.ContainsKey(effectName))
            {
                effectShow = effectDic[effectName];
            }
            else
            {
                effectShow = null;
            }
            // Box types that allow batch opening open the batch opener when the openable count is
            // above the batchOpenNumber setting; otherwise one box is requested.
            if (GlobalConfig.CanOpenMultiBox(subType)) // 多开 宝箱
            {
                if (BackPackModel.Instance.GetMaxOpenBoxCount(currentUsualItemData) > GlobalConfig.Get<int>("batchOpenNumber"))
                {
                    MultiObtainBoxOpener.Show(currentUsualItemData, tranMultiOpner);
                }
                else
                {
                    RequestUseItem(currentUsualItemData);
                }
            }
            else
            {
                RequestUseItem(currentUsualItemData);
            }
        }
        else
        {
            // On failure the pending id is dropped, and the fail sound and the missing-item toast
            // come 0.1 s later.
            currentUseSpecialItemId = null;
            Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
            {
                if (soundUseItemFail != null)
                {
                    soundUseItemFail.Play();
                    Toast.MakeText(strError, 0.5f);
                }
            }, 0.1f);
        }
    }
    /// <summary>
    /// An item can be used when at least one is in the bag and, unless m_correlationItem is "0",
    /// every id in that ';'-separated list is also held. For "101;102" with 102 missing, the loop
    /// stops at 102 and strError names item 102.
    /// </summary>
    public bool CanUseItem(int id, out string strError)
    {
        strError = String.Empty;
        bool canUse = false;
        int needItemId = 0;

        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetItemById(id);
        string correlationItem = itemInfo.m_correlationItem;

        canUse = BackPackModel.Instance.GetItemCountById(id) > 0;

        if (canUse && correlationItem != "0")
        {
            string[] items = correlationItem.Split(new char[] { ';' },
                StringSplitOptions.RemoveEmptyEntries);
            canUse = false;
            int count = 0;

            for (int i = 0; i < items.Length; i++)
            {
                int needId = int.Parse(items[i]);
                bool isFind = false;

                if (BackPackModel.Instance.GetItemCountById(needId) > 0)
                {
                    count++;
                    isFind = true;
                }

                if (!isFind)
                {
                    needItemId = needId;
                    break;
                }
            }

            // count reaches items.Length only if the loop never broke, that is when every required
            // id was found.
            if (count == items.Length)
            {
                canUse = true;
            }

            if (!canUse)
            {
                ItemTemplateInfo needItemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(needItemId);
                strError = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_ShortOf") + needItemInfo.m_itemName;
            }
        }

        return canUse;
    }

    /// <summary>
    /// Formats hours as days plus leftover hours, e.g. 50 gives 2 days and 2 hours, and 48 gives 2
    /// days with no hour part.
    /// </summary>
    string GetTimeByHour(int hour)
    {
        string timeInfo = string.Empty;

        if (hour < 24)
        {
            timeInfo = hour.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
        }
        else
        {
            timeInfo = (hour / 24).ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_DATE");
            int temp = hour % 24;
            if (temp != 0)
            {
                timeInfo += temp.ToString() + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
            }
        }

        return timeInfo;
    }

    public void HideAll()
    {
        gObjCar.SetActive(false);
        gObjCommon.SetActive(false);
        gObjDressUp.SetActive(false);
        gObjDressUpRing.SetActive(false);
    }

    private void UpdateCommonItemDetails(PersonInfo_BagItemVo bagItemData)
    {
        gObjCommon.SetActive(true);

        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(bagItemData.BagItem_itemTemplateId);
        string content = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Count") + bagItemData.BagItem_count;
        string dec = itemInfo.m_description;

        commonLabelName.text = itemInfo.m_itemName;
        commonLabelCount.text = content;
        commonLabelDec.text = dec;

        // Main type 4, sub type 40 is the redeem-code voucher that OnUseCommonItem sends to the
        // exchange screen, so its button reads as exchange instead of use.
        string msg = itemInfo.m_mainItemType == 4 && itemInfo.m_subItemType == 40 ? Singleton<UIText>.Instance.GetTextValue("SettingWindow_LeftToggle_Label_CDKey_Exchange") : Singleton<UIText>.Instance.GetTextValue("PersonProp_Use");
        commonBtnUse.transform.Find("Label").GetComponent<UILabel>().text = msg;

        // The use button is shown only for templates flagged m_useActive.
        bool isUse = itemInfo.m_useActive;
        commonBtnUse.SetActive(isUse);
        commonTTVC.SetTextureById(bagItemData.BagItem_itemTemplateId, true);
    }

    /// <summary>
    /// itemInfo is the granted dress-up template, while the count comes from the voucher in the
    /// bag; time 0 reads as unlimited.
    /// </summary>
    private void UpdateDressUpItemDetails(PersonInfo_BagItemVo bagItemData, ItemTemplateInfo itemInfo, int time)
    {
        D.Log("使用可得物品ID： " + itemInfo.m_templateId);

        gObjDressUp.SetActive(true);
        string content = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_Count") + bagItemData.BagItem_count;
        string dec = itemInfo.m_description;

        dressUpLabelName.text = itemInfo.m_itemName;
        dressUpLabelCount.text = content;
        dressUpLabelDec.text = dec;

        string timeStr = string.Empty;

        if (time == 0)
        {
            timeStr = Singleton<UIText>.Instance.GetTextValue("CAR_TIME_UNLIMIT");
        }
        else
        {
            timeStr = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_LimitTime") + GetTimeByHour(time);
        }

        dressUpLabelLimitTime.text = timeStr;
        dressUpTTVC.SetTextureById(itemInfo.m_templateId, true);
    }

	private void UpdateDressUpRingDetails(PersonInfo_BagItemVo bagItemData, ItemTemplateInfo itemInfo, int time)
	{
		gObjDressUpRing.SetActive(true);
		string dec = itemInfo.m_description;
		
		ringLabelName.text = itemInfo.m_itemName;
		ringLabelDec.text = dec;

        string timeStr = UtilsEx.GetLeftTimeForBag(bagItemData.BagItem_startTime, bagItemData.BagItem_timeLeft);
        ringLabelTime.text = timeStr;

		// Sub type 9 items also show their ring dress-up description and time on a second label.
		bool isShow = bagItemData.BagItem_subItemType == 9;
		ringLabelDec2.gameObject.SetActive(isShow);
		if(isShow)
		{
			ringLabelDec2.text = bagItemData.GetRingDressUpDes() + "\n" + bagItemData.GetRingDressUpTime();
		}

		ringTTVC.SetTextureById(itemInfo.m_templateId, true);
	}

    /// <summary>
    /// itemInfo is the granted car template; the car info and performance views are filled from a
    /// CarVO built here.
    /// </summary>
    void UpdateCarItemDetails(PersonInfo_BagItemVo bagItemData, ItemTemplateInfo itemInfo, int time)
    {
        D.Log("使用可得物品ID： " + itemInfo.m_templateId);
        gObjCar.SetActive(true);
        string dec = itemInfo.m_description;

        carLabelDec.text = dec;
        // The two 56-unit values move the description panel's clip offset and its position in
        // opposite directions, putting the text back at a fixed starting point each time a car is
        // shown.
        Vector2 offsetT = new Vector2(0, -56);
        Vector3 offsetV = new Vector3(0, 56, 0);
        carLabelDec.transform.parent.GetComponent<UIPanel>().clipOffset = offsetT;
        carLabelDec.transform.parent.localPosition = offsetV;

        string timeStr = string.Empty;

        if (time == 0)
        {
            timeStr = Singleton<UIText>.Instance.GetTextValue("CAR_TIME_UNLIMIT");
        }
        else
        {
            timeStr = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_LimitTime") + GetTimeByHour(time);
        }

        carLabelLimitTime.text = timeStr;

        // Only car_id and end_time are set; the stored VO is what OnUseCarItem checks against
        // owned permanent cars.
        CarVO carVO = new CarVO();
        carVO.car_id = itemInfo.m_templateId;
        carVO.end_time = bagItemData.BagItem_timeLeft;  //carVO.end_time 不正确，将会影响计算出的时间

        currentPreviewCarVO = carVO;
        carInfoViewCtrl.BasicSetting(false, false, false);
        carInfoViewCtrl.InitUI(carVO);

        carPerViewCtrl.SetIsShowAddScore(false);
        carPerViewCtrl.UpdateAllBasicUI(carVO);
    }

    /// <summary>
    /// Shows the confirm dialog; Cancel appears unless both Resolve and Use are offered, and the
    /// grid is repositioned for the buttons that remain.
    /// </summary>
    void UpdateOperationView(string content, bool canResolve, bool canUse)
    {
        gObjResolveView.transform.Find("GameObjectBg/LabelContent").GetComponent<UILabel>().text = content;
        btnResolve.SetActive(canResolve);
        btnUse.SetActive(canUse);

        btnCancel.SetActive(!(canResolve && canUse));
        btnUse.transform.parent.GetComponent<UIGrid>().repositionNow = true;

        gObjResolveView.SetActive(true);
    }

    #region 物品相关方法
    /// <summary>
    /// Entry point when a bag item is selected. It stores the item, reads the template it grants
    /// from m_value, hides all panels and opens the one that fits.
    /// </summary>
    public void UpdateDetailView(PersonInfo_BagItemVo bagItemData)
    {
        D.Log("物品ID：" + bagItemData.BagItem_itemTemplateId);

        currentUsualItemData = bagItemData;
        
        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(bagItemData.BagItem_itemTemplateId);

        int getItemId = itemInfo.m_value;
        ItemTemplateInfo itemWillGetInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(getItemId);
        itemWillGet = itemWillGetInfo;

        gObjCar.SetActive(false);
        gObjCommon.SetActive(false);
        gObjDressUp.SetActive(false);
		gObjDressUpRing.SetActive(false);

        // A voucher whose granted template is neither a car (1) nor dress-up (2) leaves every
        // panel hidden.
        if (itemInfo.m_mainItemType == 4 && itemInfo.m_subItemType == 29) // 一般该类物品是代金券，里面保存有一个新的ID
        {
            int time = bagItemData.BagItem_timeLeft;

            if (itemWillGetInfo.m_mainItemType == 1) // 车
            {
                UpdateCarItemDetails(bagItemData, itemWillGetInfo, time);
            }
            else if (itemWillGetInfo.m_mainItemType == 2)//装扮
            {
                UpdateDressUpItemDetails(bagItemData, itemWillGetInfo, time);
            }
        }
		else if(itemInfo.m_mainItemType == 2)//装扮
		{
			int time = bagItemData.BagItem_timeLeft;
			UpdateDressUpRingDetails(bagItemData, itemInfo, time);
		}
        else
        {
            UpdateCommonItemDetails(bagItemData);
        }

    }
    #endregion
    /// <summary>
    /// Called with the reward list when a use or resolve succeeds. In resolve mode only the first
    /// oldGiftCount entries are kept, so awardDataList must hold at least that many.
    /// </summary>
    public void OnShowAwardView(List<AwardDataStruct> awardDataList, bool isResolve, int oldGiftCount, List<string> recolveStrings = null)
    {
        isShowAwardView = true;
        _awardDataList = new List<AwardDataStruct>();

        if (isResolve)
        {
            for (int i = 0; i < oldGiftCount; i++)
            {
                _awardDataList.Add(awardDataList[i]);
            }
        }
        else
        {
            _awardDataList.AddRange(awardDataList);
        }

        // Both button pairs and the reward effect stay hidden until the delayed callback below.
        gObjAwardActionUse.SetActive(false);
        gObjAwardActionClose.SetActive(false);
        tranAwardEffect.gameObject.SetActive(false);
        tranBoxAward.gameObject.SetActive(true);

        float timeout = 0.1f;
        // The effect is switched off then on to restart it, and the table waits 1.1 s for it
        // instead of 0.1 s.
        if (effectShow != null)
        {
            effectShow.SetActive(false);
            effectShow.SetActive(true);
            timeout = 1.1f;
        }


        Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
        {
            tranAwardEffect.GetComponent<TweenPosition>().enabled = true;
            // The reward effect's tween is enabled and its start position set to x 840 just before
            // the table is filled.
            tranAwardEffect.localPosition = new Vector3(840, 0, 0);

            UpdateAwardView(awardDataList, isResolve, oldGiftCount, recolveStrings);

            // effectShow is cleared so a later reward without a chosen effect does not replay it.
            if (effectShow != null)
            {
                effectShow.SetActive(false);
                effectShow = null;
            }
        }, timeout);
    }

    public void OnCloseRingView()
    {
        gObjDressUpRing.SetActive(false);
    }

    /// <summary>
    /// Sends the selected common item down one of three paths: redeem-code exchange, debris shop,
    /// or box opening.
    /// </summary>
    public void OnUseCommonItem()
    {
        int itemId = currentUsualItemData.BagItem_itemTemplateId;
        int mainItemType = currentUsualItemData.BagItem_mainItemType;
        int subItemType = currentUsualItemData.BagItem_subItemType;

        if (mainItemType == 4 && subItemType == 40) //兑换劵
        {
            // Outside an SDK build a notice is toasted, but the exchange check below still runs.
            if (!EnvUtil.IsSdk())
            {
                Toast.MakeText("== backpack == basic 包没法兑换冠军赛流量币", 2f);
            }
            //请求流量服
            string redeemCode = string.Empty;

            if (!HeroHelperPlugin.Instance.IsCloseStatusExchange())
            {
                HeroHelperPlugin.Instance.ShowExchange();
            }
            else
            {
                Toast.MakeText("暂未开放", 2f);
            }
        }
        else if (mainItemType == 4 && subItemType == 60)
        {
            // The shop reads these statics when it opens, so they are set before the push.
            SceneShop.isFromBackPack = true;
            SceneShop.DebrisShopId = currentUsualItemData.BagItem_DebrisShop;
            Singleton<SceneManager>.Instance.AutoPush(SceneId.Shop, 18, false);
        }
        else
        {
            //使用宝箱类物品
            OnUseSpecialItem();
        }
    }

    /// <summary>
    /// If a permanent copy (timeLeft 0) of the granted dress-up is already owned, only resolving is
    /// offered; otherwise only use.
    /// </summary>
    public void OnUseDressUpItem()
    {
        bool canResolve = false;
        bool canUse = true;
        foreach (PersonInfo_BagItemVo item in BackPackModel.Instance.BagDressList)
        {
            if (item.BagItem_itemTemplateId == itemWillGet.m_templateId && item.BagItem_timeLeft == 0)
            {
                canResolve = true;
                canUse = false;
                break;
            }
        }
        UsePackItem(canResolve, canUse);
    }

    /// <summary>
    /// Use is always offered; resolving is also offered when the player owns a permanent car of the
    /// same category.
    /// </summary>
    public void OnUseCarItem()
    {
        bool canResolve = false;
        PlayerData playerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        if (playerData.HasThisCategoryForeverCar(currentPreviewCarVO.carInfo.Caregory))
        {
            canResolve = true;
        }
        UsePackItem(canResolve, true);
    }

    /// <summary>
    /// Builds the confirm text and clears award state so the reward screen from this voucher opens
    /// without a box effect or "use more" target.
    /// </summary>
    void UsePackItem(bool canResolve, bool canUse)
    {
        this.effectShow = null;
        currentUseSpecialItemId = null;
        gObjAwardActionUse.SetActive(false);
        gObjAwardActionClose.SetActive(false);

        string content = string.Empty;
        if (canResolve)
        {
            content += Singleton<UIText>.Instance.GetTextValue("BackPack_UI_HaveSameForeverGoods");
            content += Singleton<UIText>.Instance.GetTextValue("BackPack_UI_ResolveGoodsCanGet");

            Dictionary<ItemTemplateInfo, int> outputItemTemplateInfos = ItemResolveInfo.GetOutputItemTemplateInfos(itemWillGet.m_templateId);
            // Resolve output scales with the voucher's hours left, e.g. 0 hours gives 0.2283, so
            // an output of 100 shows floor(22.83) = 22.
            float value = 0.0171f * this.currentUsualItemData.BagItem_timeLeft + 0.2283f;
            foreach (KeyValuePair<ItemTemplateInfo, int> pair in outputItemTemplateInfos)
            {
                string itemInfo = pair.Key.m_itemName + Math.Floor(pair.Value * value) + "、";
                content += itemInfo;
            }
        }

        // When use is offered, the text is replaced and not appended to, so any resolve list built
        // above is dropped.
        if (canUse)
        {
            content = Singleton<UIText>.Instance.GetTextValue("BackPack_UI_UseGoodsCanGet") + itemWillGet.m_itemName;
            content += ";";
        }

        // Drops the trailing '、' or ';' left by the branches above before the closing question is
        // added.
        content = content.Remove(content.Length - 1, 1);
        content += Singleton<UIText>.Instance.GetTextValue("BackPack_UI_PerformOrNot");

        UpdateOperationView(content, canResolve, canUse);
    }

    void ResetOwnCarIds()
    {
        ownCarIds.Clear();
        foreach (CarVO car in Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.carList)
        {
            if (!car.IsTimeLimitCar())
            {
                ownCarIds.Add(car.car_id);
            }
        }
    }

    /// <summary>
    /// The owned-car list is refreshed and the dialog closed before the resolve reply arrives.
    /// </summary>
    public void OnResolve()
    {
        ResetOwnCarIds();
        RequestResolveItem(currentUsualItemData);
        OnClose();
    }

    public void OnActivate()
    {
        RequestUseItem(currentUsualItemData);
        OnClose();
    }
    public void OnClose()
    {
        gObjResolveView.SetActive(false);
    }

    /// <summary>
    /// Pauses invitation alerts, shows a 15 s loading screen that toasts a network error if it
    /// expires, and locks new-car events until OnButtonOK releases them.
    /// </summary>
    void RequestUseItem(PersonInfo_BagItemVo bagItemData)
    {
        PvpInvitationAlert.Pause(SceneId.BackPack.ToString());
        UIInvitationAlert.Pause(SceneId.BackPack.ToString());

        IsUsingItem = true;
        ResetOwnCarIds();
        D.Log("======== use item id = " + bagItemData.BagItem_itemTemplateId);
        Loading.ShowSimple(15f, true, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 1f);
        });

        GarageViewModel.Instance.NewCarEventLock = true;

        BackPackModel.Instance.RequestUseItem(bagItemData);
    }

    /// <summary>
    /// Same as RequestUseItem but asks the server to break the item down, without locking new-car
    /// events or refreshing owned cars here.
    /// </summary>
    void RequestResolveItem(PersonInfo_BagItemVo bagItemData)
    {
        PvpInvitationAlert.Pause(SceneId.BackPack.ToString());
        UIInvitationAlert.Pause(SceneId.BackPack.ToString());

        IsUsingItem = true;
        Loading.ShowSimple(15f, true, () =>
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 1f);
        });

        BackPackModel.Instance.RequestResolveItem(bagItemData);
    }
}
