/*
 * Drives one card in the expiring-items list. Awake looks up the card's child widgets by path and
 * wires every button to this component. InitCard fills in the icon, name, car rank and remaining
 * time for an item template id, and InitButton picks which button set is shown. InitCard must run
 * before any click handler, because each handler acts on the stored id. Maintaining an unexpired
 * item opens the garage for it. An expired one is dropped from the list, and the list is requested
 * again from the server.
 */
using UnityEngine;

public class ExpireViewCard : MonoBehaviour
{

    public GameObject maintainButton;
    public GameObject maintainButtonGroup;
    public GameObject maintainBuyButton;
    public GameObject maintainInfoButton;
    public GameObject NotmaintainButton;
    public GameObject NotmaintainBuyButton;
    public GameObject NotmaintainInfoButton;
    public GameObject CarLevel;
    public GameObject timeOut;
   /// <summary>
   /// Item template id set by InitCard. It is also the key into
   /// ExpireViewData.Instance.tempDictionary and into the shop lookup.
   /// </summary>
   int id;
    void Awake()
    {
        maintainButtonGroup = transform.FindChild("Button/Maintain").gameObject;
        maintainButton = transform.FindChild("Button/Maintain/MaintainButton").gameObject;
        timeOut= transform.FindChild("TimeOut").gameObject;
        // Clearing onClick before adding leaves exactly one handler on the button, even if the
        // prefab already carried one.
        maintainButton.GetComponent<UIButton>().onClick.Clear();
        maintainButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(this,"onMaintainButton"));
	
        maintainBuyButton = maintainButtonGroup.transform.FindChild("BuyItemButton/BuyButton").gameObject;
        maintainBuyButton.GetComponent<UIButton>().onClick.Clear();
        maintainBuyButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "onBuyButton"));
        maintainInfoButton = maintainButtonGroup.transform.FindChild("BuyItemButton/InfoButton").gameObject;
        maintainInfoButton.GetComponent<UIButton>().onClick.Clear();
        maintainInfoButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "onInfoButton"));
        NotmaintainButton = transform.FindChild("Button/NotMaintain").gameObject;

        // The NotMaintain group mirrors the Maintain group, and its buy and info buttons reach the
        // same handlers.
        NotmaintainBuyButton = NotmaintainButton.transform.FindChild("BuyItemButton/BuyButton").gameObject;
        NotmaintainBuyButton.GetComponent<UIButton>().onClick.Clear();
        NotmaintainBuyButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "onBuyButton"));
        NotmaintainInfoButton = NotmaintainButton.transform.FindChild("BuyItemButton/InfoButton").gameObject;
        NotmaintainInfoButton.GetComponent<UIButton>().onClick.Clear();
        NotmaintainInfoButton.GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "onInfoButton"));
        CarLevel = transform.FindChild("CarLevel").gameObject;
    }

    /// <summary>
    /// time is the remaining seconds. Any nonzero isExpired counts as expired. id must exist in
    /// ItemTemplateConfig m_Defines, or the dictionary indexer throws.
    /// </summary>
    public void InitCard(int id, int time,int isExpired) {
        this.id = id;
        var itemtemp = ItemTemplateConfig.GetInstance().m_Defines[id];
        transform.FindChild("Icon").GetComponent<TextureTemplateViewCtrl>().SetTextureById(id,true);
       
        // Main item type 1 is handled as a car, and its rank icon comes from a CarVO built on the
        // same id.
        if (itemtemp.m_mainItemType == 1)
        {
            CarLevel.GetComponent<UISprite>().spriteName = GarageViewModel.Instance.GetCarRankIconName(new CarVO(id));
            CarLevel.GetComponent<UISprite>().MakePixelPerfect();
                                 CarLevel.SetActive(true); 
        }
        else {
            CarLevel.SetActive(false);
        }
        transform.FindChild("LabelName").GetComponent<UILabel>().text = itemtemp.m_itemName;

        if (isExpired == 0)
        {
            timeOut.SetActive(false);
            // Integer division truncates: 7200 shows 2 hours and 5399 shows 1 hour. 3599 gives 0
            // hours, so the minutes branch shows 59.
            int hours = time / 3600;
           // The color is set on every refill because the expired branch turns this same label
           // red.
           transform.FindChild("TimeBox/TimeLabel").GetComponent<UILabel>().color = new Color32(251, 171, 75, 255);
            if (hours > 0)
            {
                transform.FindChild("TimeBox/TimeLabel").GetComponent<UILabel>().text = hours + Singleton<UIText>.Instance.GetTextValue("小时");
            }
            else
            {
               
                transform.FindChild("TimeBox/TimeLabel").GetComponent<UILabel>().text = time / 60 + Singleton<UIText>.Instance.GetTextValue("分钟");
            }
        }
        else
        {
            transform.FindChild("TimeBox/TimeLabel").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("已过期");
            transform.FindChild("TimeBox/TimeLabel").GetComponent<UILabel>().color = new Color32(240,23,23,255);
            timeOut.SetActive(true);
           

        }
    }
    /// <summary>
    /// isMaintain chooses which group is visible. canBuy chooses, in both groups, whether the buy
    /// or the info button shows, so each group shows exactly one of the two.
    /// </summary>
    public void InitButton(bool isMaintain,bool canBuy)
    {
        if (isMaintain)
        {
            maintainButtonGroup.SetActive(true);
            NotmaintainButton.SetActive(false);
        }
        else {
            maintainButtonGroup.SetActive(false);
            NotmaintainButton.SetActive(true);
        }
        if (canBuy)
        {
            maintainBuyButton.SetActive(true);
            maintainInfoButton.SetActive(false);
            NotmaintainBuyButton.SetActive(true);
            NotmaintainInfoButton.SetActive(false);
        }
        else {
            maintainBuyButton.SetActive(false);
            maintainInfoButton.SetActive(true);
            NotmaintainBuyButton.SetActive(false);
            NotmaintainInfoButton.SetActive(true);
        }
    }

    public void onBuyButton() {
        ExpireView.Instance.OnBuy(ShopDataManager.GetInstance().GetItemInfoByTemplateId(id));
    }
    public void onMaintainButton() {
        // The expiry moment is the server's sendTime plus the item's leftTimes. id must still be
        // in tempDictionary, or the indexer throws.
        if (!UtilsEx.IsTimeOut(ExpireViewData.Instance.tempDictionary[id].leftTimes + ExpireViewData.Instance.sendTime))
        {
            // The list is closed before the scene switch, and the car is handed over through the
            // static SceneGarage.carId.
            ExpireViewData.Instance.close();
            SceneGarage.carId = id;
            Singleton<SceneManager>.Instance.AutoPush(SceneId.Garage, 3, false);
        }
        else
        {
            // On timeout the id is removed from the shown list and the player is told. A fresh
            // list request then refreshes the data from the server.
            ExpireViewData.Instance.RemoveId(id);
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Merchandise_expired"), 2, ToastMark.correct);
           NetManager.Instance.GSend(new NetModule.NetPacket(), Protocol.MAIN_ExpireRemind, Protocol.RequestExpireRemindList);
        }
    }
    public void onInfoButton() {
        Singleton<ItemGetPathTips>.Instance.ShowView(null, id, null);
    }
}
