/*
 * Runs the maintain screen for the car the garage is showing. Each of three maintain tiers is tied
 * to a card item, and a request spends that tier's cards to add time or make the car permanent. On
 * enable, the screen reads the three card ids from the car's keepCardIds, subscribes to the
 * maintain and record replies, caches the card names and fills icons and bag counts. A tier button
 * checks the bag, then either sends the request behind a loading indicator or opens a warning that
 * leads to the purchase window. The record view requests history; the reply sets the wrap table's
 * count, and OnItemChanged fills each row.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

/// <summary>
/// One row of maintain history as passed to OnReceiveMaintainRecordOK; in the row display, an
/// addHour of 0 means the car became permanent.
/// </summary>
public class CarMaintainRecordData
{
    //维护时间
    public int operateTime;
    //车ID
    public int carId;
    //卡片ID
    public int cardId;
    //维护类型
    public int type;
    //增加时间
    public int addHour = -1;
}

public class CarMaintainViewCtrl : MonoBehaviour
{
    public GameObject gObjWarnView;
    public GameObject gObjRuleView;
    public GameObject gObjRecordView;
    public UIPlaySound soundGetForeverCar;
    public UIWrapTable wrapTableRecord;

    /// <summary>
    /// Replaced as a whole by each record reply and indexed by wrap-table row.
    /// </summary>
    private List<CarMaintainRecordData> recordDatas;
    /// <summary>
    /// Cards needed per tier; each tier needs 1.
    /// </summary>
    private Dictionary<CarMaintainType, int> maintainCardCount;
    /// <summary>
    /// Card item id for each tier. OnEnable replaces these constructor defaults with the ids taken
    /// from the shown car.
    /// </summary>
    private Dictionary<CarMaintainType, int> maintainCardId;
    /// <summary>
    /// Filled in Init from the item templates; the not-enough warning reads it.
    /// </summary>
    private Dictionary<CarMaintainType, string> maintainCardName;

    public TextureTemplateViewCtrl textNormal, textAdvanced, textDiamond;
    public UILabel labelCountNormal, labelCountAdvanced, labelCountDiamond;

    /// <summary>
    /// Tier of the latest request, reused by the warning text and the purchase window.
    /// </summary>
    private CarMaintainType currentType;

    /// <summary>
    /// Builds the collections with defaults so they exist before the first OnEnable.
    /// </summary>
    public CarMaintainViewCtrl()
    {
        recordDatas = new List<CarMaintainRecordData>();
        maintainCardCount = new Dictionary<CarMaintainType, int>() { 
                            { CarMaintainType.Normal,1}, 
                            { CarMaintainType.Advanced, 1}, 
                            { CarMaintainType.Diamond, 1}, 
        };
        maintainCardId = new Dictionary<CarMaintainType, int>() { 
                            { CarMaintainType.Normal,50026}, 
                            { CarMaintainType.Advanced, 50025}, 
                            { CarMaintainType.Diamond, 50024},  
        };
        maintainCardName = new Dictionary<CarMaintainType, string>();

    }

    void OnEnable()
    {
        CarVO carDefalut = GarageViewModel.Instance.ShowCar;
        if (!string.IsNullOrEmpty(carDefalut.keepCardIds))
        {
            // Empty entries are dropped, and at least three numeric ids must remain, in the order
            // Normal, Advanced, Diamond, e.g. "11;12;13;" gives Normal 11, Advanced 12 and Diamond
            // 13.
            string[] str = carDefalut.keepCardIds.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Add throws on a duplicate key, so the map is cleared first to let this run on every
            // enable.
            maintainCardId.Clear();
            maintainCardId.Add(CarMaintainType.Normal, int.Parse(str[0]));
            maintainCardId.Add(CarMaintainType.Advanced, int.Parse(str[1]));
            maintainCardId.Add(CarMaintainType.Diamond, int.Parse(str[2]));
            // Init must run after the ids are set because it looks up the card names from them.
            Init();
            InitUI();
        }
        else
        {
            // Without ids, nothing is subscribed and the labels keep their earlier values.
            D.LogError("==================== this car can not maintain !!! carId = " + carDefalut.car_id);
        }
    }

    void OnDisable()
    {
        // Unsubscribes so replies that arrive while the screen is hidden do not reach it.
        GarageViewModel.Instance._delegateOnReceiveCarMaintain -= OnReceiveCarMaintainOK;
        RefitAction.Instance.onReceiveMaintainRecord -= OnReceiveMaintainRecordOK;
    }

    void Init()
    {
        // Removing before adding keeps exactly one subscription per handler, however often Init
        // runs.
        GarageViewModel.Instance._delegateOnReceiveCarMaintain -= OnReceiveCarMaintainOK;
        GarageViewModel.Instance._delegateOnReceiveCarMaintain += OnReceiveCarMaintainOK;

        RefitAction.Instance.onReceiveMaintainRecord -= OnReceiveMaintainRecordOK;
        RefitAction.Instance.onReceiveMaintainRecord += OnReceiveMaintainRecordOK;

        wrapTableRecord.OnItemChange = OnItemChanged;

        maintainCardName.Clear();
        maintainCardName.Add(CarMaintainType.Normal, GetMaintainCardName(CarMaintainType.Normal));
        maintainCardName.Add(CarMaintainType.Advanced, GetMaintainCardName(CarMaintainType.Advanced));
        maintainCardName.Add(CarMaintainType.Diamond, GetMaintainCardName(CarMaintainType.Diamond));
    }

    void InitUI()
    {
        gObjRuleView.SetActive(false);
        gObjRecordView.SetActive(false);
        textNormal.SetTextureById(maintainCardId[CarMaintainType.Normal]);
        textAdvanced.SetTextureById(maintainCardId[CarMaintainType.Advanced]);
        textDiamond.SetTextureById(maintainCardId[CarMaintainType.Diamond]);
        UpdateCardCount();
    }

    public void UpdateCardCount()
    {
        // Each label shows the bag count at call time with an "x" prefix, e.g. 3 cards gives "x3".
        labelCountNormal.text = "x" + PersonInfo_Util.GetBagItemNumber(maintainCardId[CarMaintainType.Normal]);
        labelCountAdvanced.text = "x" + PersonInfo_Util.GetBagItemNumber(maintainCardId[CarMaintainType.Advanced]);
        labelCountDiamond.text = "x" + PersonInfo_Util.GetBagItemNumber(maintainCardId[CarMaintainType.Diamond]);
    }

    private string GetMaintainCardName(CarMaintainType type)
    {
        string name;
        int cardId = maintainCardId[type];
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(cardId);
        name = info.m_itemName;
        return name;
    }

    private void BuyMaintainCard()
    {
        string strContext = Singleton<UIText>.Instance.GetTextValue("CarMaintain_NotEnoughCard");
        string str = string.Format(strContext, maintainCardName[currentType]);
        gObjWarnView.transform.Find("Content/LabelCardName").GetComponent<UILabel>().text = str;
        gObjWarnView.SetActive(true);
    }

    /// <summary>
    /// 是否有足够的维护卡
    /// </summary>
    private bool HaveEnoughMaintainCard(CarMaintainType type)
    {
        bool bEnough = false;
        int maintainCardNeed   = maintainCardCount[type];
        int maintainCardNumber = PersonInfo_Util.GetBagItemNumber(maintainCardId[type]);
        // Enough when the bag holds at least the needed count; with a need of 1, any count of 1 or
        // more passes.
        bEnough = maintainCardNeed <= maintainCardNumber ? true : false;
        return bEnough;
    }

    void OnItemChanged(int index, Transform tran)
    {
        CarMaintainRecordData data = recordDatas[index];
        // A CarVO is built from the id only to read the name, level and rank icon for the row.
        CarVO carVO = new CarVO(data.carId);
        tran.Find("LabelCarName").GetComponent<UILabel>().text = carVO.CarName;
        UILabel levelLabel = tran.Find("LabelCarLevel").GetComponent<UILabel>();
        // The shown level is CarLevelValue minus one: a value of 1 shows nothing, and 3 shows
        // "+2".
        int level = carVO.CarLevelValue - 1;
        if (level == 0)
        {
            levelLabel.text = string.Empty;
        }
        else
        {
            levelLabel.text = "+" + level;
        }
        string spriteName = GarageViewModel.Instance.GetCarRankIconName(carVO);
        tran.Find("SpriteCarQuality").GetComponent<UISprite>().spriteName = spriteName;
        // 0 marks a permanent result: the forever label is shown and the time text cleared. Any
        // other value shows hours, e.g. 24 shows "24" followed by the hour text.
        if (data.addHour == 0)
        {
            tran.Find("LabelForEver").gameObject.SetActive(true);
            tran.Find("LabelAddTime").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            tran.Find("LabelForEver").gameObject.SetActive(false);
            tran.Find("LabelAddTime").GetComponent<UILabel>().text = string.Empty + data.addHour + Singleton<UIText>.Instance.GetTextValue("GUILD_HOUR");
        }
        tran.Find("LabelOperateTime").GetComponent<UILabel>().text = UtilsEx.GetTimeFromNow(data.operateTime);
        ItemTemplateInfo info = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(data.cardId);
        tran.Find("LabelOperateType").GetComponent<UILabel>().text = info.m_itemName;
    }

    public void OnShowBuyMaintainCard()
    {
        gObjWarnView.SetActive(false);
        // Buys the card of the tier whose request failed the bag check.
        int cardId = maintainCardId[currentType];
        MsgBoxPurchase.CreateGlobalPurchasePropWindow(cardId);
    }

    public void OnCloseWarnView()
    {
        gObjWarnView.SetActive(false);
    }

    public void OnMaintainNormal()
    {
        RequestMaintain(CarMaintainType.Normal);
    }

    public void OnMaintainAdvanced()
    {
        RequestMaintain(CarMaintainType.Advanced);
    }

    public void OnMaintainDiamond()
    {
        RequestMaintain(CarMaintainType.Diamond);
    }

    public void OnShowRuleView()
    {
        gObjRuleView.SetActive(true);

        gObjRuleView.GetComponent<UIPlayTween>().Play(true);
    }

    public void OnShowRecordView()
    {
        gObjRecordView.SetActive(true);

        gObjRecordView.GetComponent<UIPlayTween>().Play(true);
        RequestMaintainRecord();
    }

    public void OnCloseRuleView()
    {
        gObjRuleView.SetActive(false);
    }

    public void OnCloseRecordView()
    {
        gObjRecordView.SetActive(false);
    }

    private void RequestMaintain(CarMaintainType type)
    {
        // The tier is stored before the check so a warning or a purchase uses this tier.
        currentType = type;
        bool bHaveEnoughMaintainCard = HaveEnoughMaintainCard(type);
        if (bHaveEnoughMaintainCard)
        {
            // The loading indicator appears only when a request is actually sent;
            // OnReceiveCarMaintainOK dismisses it.
            Loading.ShowSimple();
            int cardId = maintainCardId[type];
            CarSend.RequestCarMaintain(GarageViewModel.Instance.ShowCar.car_id, cardId);
        }
        else
        {
            BuyMaintainCard();
        }
    }

    private void RequestMaintainRecord()
    {
        // The 5f argument is passed only here; OnReceiveMaintainRecordOK dismisses the indicator.
        Loading.ShowSimple(5f);
        CarSend.RequestMaintainRecord();
    }

    private void OnReceiveCarMaintainOK(bool result, int carId, int addHour, int endTime)
    {
        // Dismissed first so that every outcome clears the indicator.
        Loading.DismissImmediate();
        if (result)
        {
            D.Log("addHour: " + addHour + "\tendTime: " + endTime);
            // An endTime of 0 means the car is now permanent, which plays a sound and shows a
            // dialog with quality, colour and name; otherwise a toast reports the hours added.
            if (endTime == 0)
            {//这里是永久车tips
                soundGetForeverCar.Play();
                string quality = GarageViewModel.Instance.ShowCar.carInfo.m_carQuality.ToString();
                string col = GarageViewModel.Instance.GetCarNameColorByLevel();
                string carname = GarageViewModel.Instance.ShowCar.CarName;
                string strContext = Singleton<UIText>.Instance.GetTextValue("CarMaintain_Congratulate");
                string str = string.Format(strContext, quality, col, carname);
                MsgBox.Show(str, MsgBoxType.OK_ONLY);
            }
            else
            {
                string tipStr = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_Maintenance_Success"), addHour);
                Toast.MakeText(tipStr, 2, ToastMark.correct);
            }
        }
        else
        {
            Toast.MakeKeyText("maintain fail");
        }
    }

    private void OnReceiveMaintainRecordOK(List<CarMaintainRecordData> records)
    {
        Loading.DismissImmediate();
        // The list is stored before the count is set, so rows built from the new count index into
        // the new list.
        recordDatas = records;
        wrapTableRecord.ItemCount = records.Count;
    }
}
