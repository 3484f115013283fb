/*
 * Drives the membership purchase panel and holds the player's membership state and tier rules.
 * Price rows and tier rows are read through TableReader: MembershipCard turns price rows into
 * VIPPrice for its labels and confirm dialogs, and MembershipCardData parses tier rows into
 * VIPGuest, keyed 0, 1 and 2 for no card, normal card and advanced card. Membership state is two
 * expiry times in server UTC seconds. checkMembershipCardType compares them with the server clock,
 * and the limit, rate and map queries pick a tier row from its result. A confirmed purchase sends
 * MS_RequestActiveMem and leaves BuyCallBack set to report the outcome once it is invoked.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Price entry for one card type, copied from an XmlVIPGuestPriceInfo row. currency_number is the
/// list price, and discount_price is the price shown as current and checked against the player's
/// coupons.
/// </summary>
public class VIPGuestPrice
{
    public int  currency_id;
    public int currency_number;
    public int discount_price; 
}
/// <summary>
/// Table row for one purchasable card. LoadXMLVIPGuestPrice keys it by card_type and keeps only the
/// three currency fields, so vip_type and day are not read in this file.
/// </summary>
[TableFile(PK = "card_type")]
public class XmlVIPGuestPriceInfo : DUniqueInfo
{
  
    public int card_type;
    public int vip_type;
    public int day;
    public int currency_id;
    public int currency_number;
    public int discount_price;
}
/// <summary>
/// Table row for one membership tier, keyed by vip_type. Every column stays a raw string array
/// here, and LoadXMLVIPGuest parses it into vipGuestInfo. There, resource_id lines up index by
/// index with resource_add_rate, limit_number, limit_rate and guest_resource_add_rate.
/// </summary>
[TableFile(PK = "vip_type")]
public class XmlVIPGuestInfo : DUniqueInfo
{
    public int vip_type;
    [TableColumn(Sp = ";")]
    public string[] map_off;

    [TableColumn(Sp = ";")]
    public string[] is_go_out;

    [TableColumn(Sp = ";")]
    public string[] go_out_type;

    [TableColumn(Sp = ";")]
    public string[] exclusive_mission;

    [TableColumn(Sp = ";")]
    public string[] badge_icon;

    [TableColumn(Sp = ";")]
    public string[] special_shop;

    [TableColumn(Sp = ";")]
    public string[] resource_id;

    [TableColumn(Sp = ";")]
    public string[] resource_add_rate;


    [TableColumn(Sp = ";")]
 public string[] limit_number;

    [TableColumn(Sp = ";")]
    public string[] limit_rate;

    [TableColumn(Sp = ";")]
    public string[] guest_resource_add_rate;

}
/// <summary>
/// UI component for the membership panel. It shows the current tier and remaining time, lists the
/// three cards with their prices, and runs the confirm-then-send flow for each purchase. It
/// publishes itself through Instance in Awake so that MembershipCardData.trialFlag can refresh it.
/// </summary>
public class MembershipCard : MonoBehaviour
{
    #region 成员
    public GameObject BuyView;
    public GameObject GifeGameObject;
    private UILabel TypeLabel;
    private UILabel TimeLabel;
    public GameObject RemainingTimeText;
    public GameObject CardExperience;
    public GameObject BuyGrid;
    public UILabel BuyButtonLabel;
    public UILabel MembershipCardLabel;
    public UILabel AdvancedMembershipCardLabel;
    /// <summary>
    /// Card prices by card_type, filled in Awake. The code reads keys 100 (experience), 101
    /// (normal) and 200 (advanced), the same numbers each buy method sends as memId, so a table
    /// without these keys makes Awake throw KeyNotFoundException.
    /// </summary>
    public Dictionary<int, VIPGuestPrice> VIPPrice = new Dictionary<int, VIPGuestPrice>();
    /// <summary>
    /// Starts as an empty delegate, so invoking it before any purchase does nothing. Each confirmed
    /// purchase replaces it with a one-shot handler that shows the result, dismisses the loading
    /// view and resets it to empty.
    /// </summary>
    public System.Action BuyCallBack = delegate { };
    #endregion

    #region 构造函数等
    /// <summary>
    /// Assigned in Awake and null until a panel has awoken; the trialFlag setter checks this before
    /// refreshing the UI.
    /// </summary>
    static MembershipCard instance = null;
    public static MembershipCard Instance { get { return instance; } }
    /// <summary>
    /// Order matters here. MembershipCardData.Instance is touched first, which loads the tier
    /// table, and prices are loaded before any VIPPrice lookup.
    /// </summary>
    private void Awake()
    {
        instance = this;
        var vipGuestInfo = MembershipCardData.Instance.VIPGuest;
        // resource_add_rate and limit_rate are dictionaries keyed by resource id, so [-1] looks up
        // the entry whose resource id is -1 in tiers 1 and 2. Those entries must exist or Awake
        // throws.
        MembershipCardLabel.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_RechargeWindow_TweenRoot_Root_RightContainer_ViewMembershipCard_ShowMembershipCard_Root_MembershipCardLabel"),vipGuestInfo[1].resource_add_rate[-1],vipGuestInfo[1].limit_rate[-1]) ;
        AdvancedMembershipCardLabel.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_RechargeWindow_TweenRoot_Root_RightContainer_ViewMembershipCard_ShowMembershipCard_Root_AdvancedMembershipCardLabel"), vipGuestInfo[2].resource_add_rate[-1], vipGuestInfo[2].limit_rate[-1]);
        TypeLabel = transform.FindChild("Root/RemainingTime/TypeLabel").GetComponent<UILabel>();
        TimeLabel = transform.FindChild("Root/RemainingTime/TimeLabel").GetComponent<UILabel>();
        // Must come before the price labels below, which index VIPPrice directly.
        LoadXMLVIPGuestPrice();
        // When list and discount prices differ, the list price is written in bracketed markup
        // beside the current price; when they are equal, the text is cleared. Example:
        // currency_number 300 with discount_price 240 shows both figures, while 240 with 240 shows
        // only the current one.
        if (VIPPrice[200].currency_number != VIPPrice[200].discount_price)
        {
            transform.FindChild("Root/BuyViewPanel/BuyView/BuyAdvancedMembershipCard/currency_number").GetComponent<UILabel>().text = "[s]原价" + VIPPrice[200].currency_number + "点券[-]";
        }
        else
        {
            transform.FindChild("Root/BuyViewPanel/BuyView/BuyAdvancedMembershipCard/currency_number").GetComponent<UILabel>().text = null;
        }
        if (VIPPrice[101].currency_number != VIPPrice[101].discount_price)
        {
            transform.FindChild("Root/BuyViewPanel/BuyView/BuyMembershipCard/currency_number").GetComponent<UILabel>().text = "[s]原价" + VIPPrice[101].currency_number + "点券[-]";
        }
        else
        {
            transform.FindChild("Root/BuyViewPanel/BuyView/BuyMembershipCard/currency_number").GetComponent<UILabel>().text = null;
        }
        if (VIPPrice[100].currency_number != VIPPrice[100].discount_price)
        {
            transform.FindChild("Root/BuyViewPanel/BuyView/BuyExperienceMembershipCard/currency_number").GetComponent<UILabel>().text = "[s]原价" + VIPPrice[100].currency_number + "点券[-]";
        }
        else
        {
            transform.FindChild("Root/BuyViewPanel/BuyView/BuyExperienceMembershipCard/currency_number").GetComponent<UILabel>().text = null;
        }

        // Current-price labels are always written, unlike the list-price labels above.
        transform.FindChild("Root/BuyViewPanel/BuyView/BuyAdvancedMembershipCard/discount_price").GetComponent<UILabel>().text = "现价" + VIPPrice[200].discount_price + "点券";
        transform.FindChild("Root/BuyViewPanel/BuyView/BuyMembershipCard/discount_price").GetComponent<UILabel>().text = "现价" + VIPPrice[101].discount_price + "点券";
        transform.FindChild("Root/BuyViewPanel/BuyView/BuyExperienceMembershipCard/discount_price").GetComponent<UILabel>().text = "现价" + VIPPrice[100].discount_price + "点券";
        // The buy list starts hidden; OnButtonContinuation opens it.
        BuyView.SetActive(false);
    }
    #endregion

    #region 接口API 服务器协议处理等
    /// <summary>
    /// Shows the panel and sends an MS_RequestCurInfo request. This method does not wait for or
    /// read any reply.
    /// </summary>
    public void UpdateInfo()
    {
        gameObject.SetActive(true);
        RequestRemainingTime();
    }
    /// <summary>
    /// Adds one VIPGuestPrice per table row, keyed by card_type. Dictionary.Add throws on a
    /// repeated card_type; the catch reports it and break ends the loop, so rows after the
    /// duplicate are dropped while earlier ones stay. Awake calls it on an empty dictionary, so
    /// calling it a second time would take the duplicate path on the first row.
    /// </summary>
    public void LoadXMLVIPGuestPrice()
    { 
        var infos = TableReader.GetInfos<XmlVIPGuestPriceInfo>();
        foreach (var info in infos)
        {
            try
            {
                var price = new VIPGuestPrice();
                var cardType = info.card_type;
                price.currency_id = info.currency_id;
                price.currency_number = info.currency_number;
                price.discount_price = info.discount_price;
                VIPPrice.Add(cardType, price);
            }
            catch (Exception)
            {
                MsgBox.ShowDebug("表VIPGuestPrice出现读取异常");
                break;
            } 
        }
    }
    /// <summary>
    /// trialFlag 0 shows the experience card and 1 hides it; any other value leaves it as it is.
    /// Setting repositionNow asks the UIGrid to lay out the remaining buy buttons again after the
    /// change.
    /// </summary>
    public void SetCardExperience()
    {
        switch(MembershipCardData.Instance.trialFlag)
        {
            case 0:
                CardExperience.SetActive(true);
                BuyGrid.GetComponent<UIGrid>().repositionNow = true;
                break;
            case 1:
                CardExperience.SetActive(false);
                BuyGrid.GetComponent<UIGrid>().repositionNow = true;
                break;
        }
    }
    #endregion
    #region 界面响应事件等

    /// <summary>
    /// 向服务器请求剩余时间
    /// </summary>
    void RequestRemainingTime()
    {
        // The packet carries no fields; only the main and sub protocol ids describe the request.
        NetModule.NetPacket packet = new NetModule.NetPacket();
        NetManager.Instance.GSend(packet, Protocol.MAIN_Membership, Protocol.MS_RequestCurInfo);
    }
    /// <summary>
    /// 点击顶部TimeWidget关闭界面
    /// </summary>
    public void closeBuyView()
    {
        // Closes by triggering the top widget's back action rather than touching BuyView here.
        UITopWidget.Current.OnSpriteGoBlackClick();
    }

    /// <summary>
    /// 买体验会员卡
    /// </summary>
    public void BuyExperienceMembershipCard()
    {
        // Blocks this purchase only for an active advanced member. A normal member may still buy
        // it, and the reply text then uses the renewal wording.
        if (MembershipCardData.Instance.checkMembershipCardType() == ID_MEMBERSHIP_CARD.AdvancedMembershipCard)
        {

            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("你已经拥有更高级的会员资格"), MsgBoxType.OK_ONLY);
            return;
        }
        // memId 100 is the same key used to read the price for the prompt and the money check.
        NetModule.NetPacket tempPkg = new NetModule.NetPacket();
        tempPkg.SetField("memId", 100);
        // The prompt puts three translated fragments around the discount price, so the amount
        // confirmed is the amount HasEnoughMoney checks.
        string Tips = Singleton<UIText>.Instance.GetTextValue("是否使用") + VIPPrice[100].discount_price + Singleton<UIText>.Instance.GetTextValue("点券") + Singleton<UIText>.Instance.GetTextValue("购买体验会员？");
        MsgBox.Show(Tips, MsgBoxType.OK_CANCEL,
                     (MsgBoxEvent e) =>
                     {
                         if (e == MsgBoxEvent.OK)
                         {
                             // Sucess repeats the send-and-callback steps below. It is handed to
                             // HasEnoughMoney and is not run directly in this method.
                             Action Sucess = () =>
                             {
                                 Loading.ShowSimple();
                                 NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestActiveMem);
                                 BuyCallBack = () =>
                                 {
                                     // The card type is read when BuyCallBack runs, not when the
                                     // request is sent, so the got-versus-renewed wording reflects
                                     // the state at that moment.
                                     if ((int)MembershipCardData.Instance.checkMembershipCardType() == (int)ID_MEMBERSHIP_CARD.None)
                                     {
                                         MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您获得7天会员"), MsgBoxType.OK_ONLY);
                                     }
                                     else
                                     {
                                         MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您成功续费7天会员"), MsgBoxType.OK_ONLY);
                                     }
                                     Loading.DismissSimple();
                                     // Resetting to an empty delegate makes the handler fire once
                                     // per purchase.
                                     BuyCallBack = () => { };
                                 };
                             };
                             // When HasEnoughMoney returns true, the request goes out at once with
                             // the same steps as Sucess. When it returns false, nothing is sent
                             // here.
                             if (UtilsEx.HasEnoughMoney(MoneyType.CASHCOUPON, VIPPrice[100].discount_price, true, Sucess))
                             {
                                 Loading.ShowSimple();
                                 NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestActiveMem);
                                 BuyCallBack = () =>
                                 {
                                     if ((int)MembershipCardData.Instance.checkMembershipCardType() == (int)ID_MEMBERSHIP_CARD.None)
                                     {
                                         MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您获得7天会员"), MsgBoxType.OK_ONLY);
                                     }
                                     else
                                     {
                                         MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您成功续费7天会员"), MsgBoxType.OK_ONLY);
                                     }
                                     Loading.DismissSimple();
                                     BuyCallBack = () => { };
                                 };
                             }

                         }
                     }
                     );
    }
    /// <summary>
    /// 买普通会员
    /// </summary>
    public void BuyMembershipCard()
    {
        // Same guard as the experience card: only an active advanced member is stopped.
        if (MembershipCardData.Instance.checkMembershipCardType() == ID_MEMBERSHIP_CARD.AdvancedMembershipCard)
        {

            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("你已经拥有更高级的会员资格"), MsgBoxType.OK_ONLY);
            return;
        }
        NetModule.NetPacket tempPkg = new NetModule.NetPacket();
        // memId 101 matches the VIPPrice key used for the normal card's price.
        tempPkg.SetField("memId", 101);
        string Tips = Singleton<UIText>.Instance.GetTextValue("是否使用") + VIPPrice[101].discount_price + Singleton<UIText>.Instance.GetTextValue("点券") + Singleton<UIText>.Instance.GetTextValue("购买普通会员？");
        MsgBox.Show(Tips, MsgBoxType.OK_CANCEL,
                      (MsgBoxEvent e) =>
                      {
                          if (e == MsgBoxEvent.OK)
                          {
                              // Handed to HasEnoughMoney as in the experience flow; it duplicates
                              // the immediate-send branch below with the one-month wording.
                              Action Sucess = () =>
                              {
                                  Loading.ShowSimple();
                                  NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestActiveMem);
                                  BuyCallBack = () =>
                                  {
                                      // Decided when the callback runs. None gives the
                                      // first-purchase text, and any active card gives the renewal
                                      // text.
                                      if ((int)MembershipCardData.Instance.checkMembershipCardType() == (int)ID_MEMBERSHIP_CARD.None)
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您获得1个月会员"), MsgBoxType.OK_ONLY);
                                      }
                                      else
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您成功续费1个月会员"), MsgBoxType.OK_ONLY);
                                      }
                                      Loading.DismissSimple();
                                      BuyCallBack = () => { };
                                  };
                              };
                              // Sends immediately only when the money check returns true.
                              if (UtilsEx.HasEnoughMoney(MoneyType.CASHCOUPON, VIPPrice[101].discount_price, true, Sucess))
                              {
                                  Loading.ShowSimple();
                                  NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestActiveMem);
                                  BuyCallBack = () =>
                                  {
                                      if ((int)MembershipCardData.Instance.checkMembershipCardType() == (int)ID_MEMBERSHIP_CARD.None)
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您获得1个月会员"), MsgBoxType.OK_ONLY);
                                      }
                                      else
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您成功续费1个月会员"), MsgBoxType.OK_ONLY);
                                      }
                                      Loading.DismissSimple();
                                      BuyCallBack = () => { };
                                  };
                              }

                          }
                      }
                      );
    }
    /// <summary>
    /// 买高级会员
    /// </summary>
    public void BuyAdvancedMembershipCard()
    {
        // There is no tier guard before this purchase, so an active advanced member also reaches
        // the confirm dialog. memId 200 matches the advanced price key.
        NetModule.NetPacket tempPkg = new NetModule.NetPacket();
        tempPkg.SetField("memId", 200);
        string Tips = Singleton<UIText>.Instance.GetTextValue("是否使用") + VIPPrice[200].discount_price + Singleton<UIText>.Instance.GetTextValue("点券") + Singleton<UIText>.Instance.GetTextValue("购买高级会员？");
        MsgBox.Show(Tips, MsgBoxType.OK_CANCEL,
                      (MsgBoxEvent e) =>
                      {
                          if (e == MsgBoxEvent.OK)
                          {
                              // Passed to HasEnoughMoney like the other two flows; the body
                              // matches the immediate-send branch below.
                              Action Sucess = () =>
                              {
                                  Loading.ShowSimple();
                                  NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestActiveMem);
                                  BuyCallBack = () =>
                                  {
                                      // Because any active card counts as not None, a player
                                      // holding only a normal card also gets the renewal wording
                                      // here.
                                      if ((int)MembershipCardData.Instance.checkMembershipCardType() == (int)ID_MEMBERSHIP_CARD.None)
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您获得1个月高级会员"), MsgBoxType.OK_ONLY);
                                      }
                                      else
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您成功续费1个月高级会员"), MsgBoxType.OK_ONLY);
                                      }
                                      Loading.DismissSimple();
                                      BuyCallBack = () => { };
                                  };
                              };
                              // As in the other flows, nothing is sent here when the check returns
                              // false.
                              if (UtilsEx.HasEnoughMoney(MoneyType.CASHCOUPON, VIPPrice[200].discount_price, true, Sucess))
                              {
                                  Loading.ShowSimple();
                                  NetManager.Instance.GSend(tempPkg, Protocol.MAIN_Membership, Protocol.MS_RequestActiveMem);
                                  BuyCallBack = () =>
                                  {
                                      if ((int)MembershipCardData.Instance.checkMembershipCardType() == (int)ID_MEMBERSHIP_CARD.None)
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您获得1个月高级会员"), MsgBoxType.OK_ONLY);
                                      }
                                      else
                                      {
                                          MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("恭喜您成功续费1个月高级会员"), MsgBoxType.OK_ONLY);
                                      }
                                      Loading.DismissSimple();
                                      BuyCallBack = () => { };
                                  };
                              }
                          }
                      }
                      );
    }
    /// <summary>
    /// 更新面板
    /// </summary>
    /// <param name="Type"> 会员卡类型 </param>
    /// <param name="time">剩余时间</param>
    public void UpdateRemainingTime(ID_MEMBERSHIP_CARD Type, int time)
    {
        // ExperienceMembershipCard has no case, so for it the button and type labels keep their
        // previous text and only TimeLabel changes.
        switch (Type)
        {
            case ID_MEMBERSHIP_CARD.None:
                RemainingTimeText.SetActive(false);
                BuyButtonLabel.text = Singleton<UIText>.Instance.GetTextValue("成为会员");
                break;
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                RemainingTimeText.SetActive(true);
                BuyButtonLabel.text = Singleton<UIText>.Instance.GetTextValue("续费会员");
                TypeLabel.text = Singleton<UIText>.Instance.GetTextValue("高级会员");
                break;
            case ID_MEMBERSHIP_CARD.MembershipCard:
                RemainingTimeText.SetActive(true);
                BuyButtonLabel.text = Singleton<UIText>.Instance.GetTextValue("续费会员");
                TypeLabel.text = Singleton<UIText>.Instance.GetTextValue("会员");
                break;
        }
        // time is shown as a raw number with no unit conversion. It is written even for None,
        // where RemainingTimeText is hidden.
        TimeLabel.text = time.ToString(); 
    }
    public void OnButtonGifeMembershipCard()
    {
        MembershipCardGife.createGiveGiftWindow(this.transform, 0);
    }
    /// <summary>
    /// Opens the buy list and registers a back action under the key "MemberShip-1" that hides it
    /// again.
    /// </summary>
    public void OnButtonContinuation()
    {
        BuyView.SetActive(true);
        UITopWidget.Current.SetGoBackDelegate("MemberShip-1", () => { BuyView.SetActive(false); });
    }
    #endregion
}
/// <summary>
/// Parsed form of one XmlVIPGuestInfo row. The four per-resource dictionaries share the same keys,
/// the ids from resource_id, because LoadXMLVIPGuest fills them in one loop.
/// </summary>
public class vipGuestInfo //Xml普通vip具体信息类的转换类 
{
    public List<int> map_off = new List<int>();
    public List<int> is_go_out = new List<int>();
    public List<int> go_out_type = new List<int>();
    public List<int> exclusive_mission = new List<int>();
    public List<string> badge_icon = new List<string>();
    public Dictionary<int, float> resource_add_rate = new Dictionary<int, float>();
    public Dictionary<int, int> limit_number = new Dictionary<int, int>();
    public Dictionary<int, float> limit_rate = new Dictionary<int, float>();
    public Dictionary<int, float> guestResourceAddRate = new Dictionary<int, float>();
}
/// <summary>
/// Holds the player's membership expiry times and the parsed tier table, and answers tier-dependent
/// queries. It is a lazily created singleton and has no Unity dependency.
/// </summary>
public class MembershipCardData
{
    #region 成员

    /// <summary>
    /// Created on first access to Instance.
    /// </summary>
    static MembershipCardData instance = null;
    //进行会员相关处理
    /// <summary>
    /// 部分vip信息，从服务器传过来的
    /// </summary>
    public int AdvancedMembershipCardTime = 0;
    /// <summary>
    /// Expiry moments in server UTC seconds, compared by checkMembershipCardType. With the default
    /// 0, a tier counts as expired for any positive server time.
    /// </summary>
    public int MembershipCardTime = 0;

    /// <summary>
    /// Tier rows by vip_type. The queries below read keys 0, 1 and 2 directly, so each must be
    /// present in the table.
    /// </summary>
    public Dictionary<int, vipGuestInfo> VIPGuest = new Dictionary<int, vipGuestInfo>();//读xmlVIPGuest
    #endregion

    #region 构造函数等
    /// <summary>
    /// Because the constructor loads the table, the first Instance access reads it. If a malformed
    /// row throws here, instance stays null and the next access tries again.
    /// </summary>
    public MembershipCardData()
    {
        LoadXMLVIPGuest();
    }
    public static MembershipCardData Instance {
						get
						{
							if (instance == null)
							{
								instance = new MembershipCardData();
							}

							return instance;
						} 
				}
    /// <summary>
    /// Defaults to 0, which SetCardExperience treats as showing the experience card.
    /// </summary>
    int _trialFlag = 0;
    public int trialFlag {
        get
        {
            return _trialFlag;
        }
        // Every assignment refreshes an awoken panel, even when the value is unchanged. With no
        // panel the value is only stored, and Awake does not read it back.
        set
        {
            _trialFlag = value;
            if (MembershipCard.Instance != null)
            {
                MembershipCard.Instance.SetCardExperience(); ;
            }
        }
    }

    #endregion
    #region 接口API等
    #region 判断玩家此时的vip状态
    /// <summary>
    /// 判断玩家此时的vip状态
    /// </summary>
    /// <returns></returns>
    public ID_MEMBERSHIP_CARD checkMembershipCardType()
    {
        // Advanced is tested before normal, so a player holding both gets AdvancedMembershipCard.
        // Example: server time 1000 with advanced expiry 900 and normal expiry 1500 gives
        // MembershipCard; at time 1500 the strict < gives None. ExperienceMembershipCard is never
        // returned.
        long Time = UtilsEx.CulServerUtcTimeSecond();
        if (Time < AdvancedMembershipCardTime)
        { return ID_MEMBERSHIP_CARD.AdvancedMembershipCard; }
        if (Time < MembershipCardTime)
        { return ID_MEMBERSHIP_CARD.MembershipCard; }
        return ID_MEMBERSHIP_CARD.None;
    }
    /// <summary>
    /// Same rule as above, but with expiry times supplied by the caller instead of the stored
    /// fields.
    /// </summary>
    public ID_MEMBERSHIP_CARD checkMembershipCardType(long AdvancedTime, long NormalTime)
    {
        long Time = UtilsEx.CulServerUtcTimeSecond();
        if (Time < AdvancedTime)
        { return ID_MEMBERSHIP_CARD.AdvancedMembershipCard; }
        if (Time < NormalTime)
        { return ID_MEMBERSHIP_CARD.MembershipCard; }
        return ID_MEMBERSHIP_CARD.None;
    }
    /// <summary>
    /// 得到距离高级会员截止还有多少天  仅提示作用，可能不正确
    /// </summary>
    /// <returns></returns>
    public int GetAdvancedTime()
    {
        // Ceiling rounds any partial day up. For example, 90000 seconds left is 1.04 days and
        // returns 2, and exactly 86400 returns 1. After expiry the result is 0 or negative; -90000
        // seconds gives -1.
        float t = AdvancedMembershipCardTime - UtilsEx.CulServerUtcTimeSecond();
        return (int)System.Math.Ceiling(t / 86400f);
    }
    /// <summary>
    /// 得到距离普通会员截止还有多少天  仅提示作用，可能不正确
    /// </summary>
    /// <returns></returns>
    public int GetNormalTime()
    {
        // Same rounding as GetAdvancedTime, applied to the normal-card expiry.
        float t = MembershipCardTime - UtilsEx.CulServerUtcTimeSecond();
        return (int)System.Math.Ceiling(t / 86400f);
    }
    /// <summary>
    /// 得到购物上限  <see cref="MoneyType"/>
    /// </summary>
    /// <param name="Type"></param>
    /// <returns></returns>
    public int GetLimitNumber(int Type)
    {
        // Maps the current state to a tier row: 2 for advanced, 1 for normal or experience, and 0
        // otherwise. Type must be a resource id in that row's limit_number, or the lookup throws.
        switch (checkMembershipCardType())
        {
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                return VIPGuest[2].limit_number[Type];
            case ID_MEMBERSHIP_CARD.ExperienceMembershipCard:
            case ID_MEMBERSHIP_CARD.MembershipCard:
                return VIPGuest[1].limit_number[Type];
            default:
                return VIPGuest[0].limit_number[Type];
        }

    }
    /// <summary>
    /// 根据会员卡类型和需要判断的type返回资源增加倍数
    /// </summary>
    /// <param name="mem">会员卡类型</param>
    /// <param name="type">要判断的type</param>
    /// <returns></returns>
    public float GetResource_add_rate(ID_MEMBERSHIP_CARD mem, int type)
    {

        // Uses the caller's card type instead of the current state, with the same tier mapping as
        // GetLimitNumber.
        switch (mem)
        {
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                return VIPGuest[2].resource_add_rate[type];
            case ID_MEMBERSHIP_CARD.ExperienceMembershipCard:
            case ID_MEMBERSHIP_CARD.MembershipCard:
                return VIPGuest[1].resource_add_rate[type];
            default:
                return VIPGuest[0].resource_add_rate[type];
        }
    }
    /// <summary>
    /// 在guest中资源倍数加成
    /// </summary>
    /// <param name="mem">会员卡类型</param>
    /// <param name="type">要判断的type</param> //资源type
    /// <returns></returns>
    public float GetGuestResourceAddRate(ID_MEMBERSHIP_CARD mem, int type)
    {

        // Same tier mapping, reading values parsed from the guest_resource_add_rate column.
        switch (mem)
        {
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                return VIPGuest[2].guestResourceAddRate[type];
            case ID_MEMBERSHIP_CARD.ExperienceMembershipCard:
            case ID_MEMBERSHIP_CARD.MembershipCard:
                return VIPGuest[1].guestResourceAddRate[type];
            default:
                return VIPGuest[0].guestResourceAddRate[type];
        }
    }
    /// <summary>
    /// 根据会员卡类型和需要判断的type返回购物上限
    /// </summary>
    /// <param name="mem">会员卡类型</param>
    /// <param name="type">要判断的type</param>
    /// <returns></returns>
    public int GetLimitNumber(ID_MEMBERSHIP_CARD mem, int type = (int)MoneyType.GOLD)
    {

        // The default type is MoneyType.GOLD cast to int. A caller passing only the card type gets
        // the gold limit, provided gold's value appears as a resource id in the table.
        switch (mem)
        {
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                return VIPGuest[2].limit_number[type];
            case ID_MEMBERSHIP_CARD.ExperienceMembershipCard:
            case ID_MEMBERSHIP_CARD.MembershipCard:
                return VIPGuest[1].limit_number[type];
            default:
                return VIPGuest[0].limit_number[type];
        }
    }
    /// <summary>
    /// 读XML，判断哪些map玩家不可以探索
    /// </summary>
    /// <returns></returns>
    public List<int> GetMapOFF()
    {
        // Blocked lists accumulate downward: advanced blocks only tier 2's list, normal and
        // experience block tiers 2 and 1, and no card blocks all three. Example: if tier 2 lists 5
        // and tier 1 lists 7, a normal member gets [5, 7] and an advanced member gets [5].
        ID_MEMBERSHIP_CARD cardType = checkMembershipCardType();
        List<int> mapList = new List<int>();
        switch (cardType)
        {
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                mapList.AddRange(VIPGuest[2].map_off);
                break;
            case ID_MEMBERSHIP_CARD.ExperienceMembershipCard:
            case ID_MEMBERSHIP_CARD.MembershipCard:
                mapList.AddRange(VIPGuest[2].map_off);
                mapList.AddRange(VIPGuest[1].map_off);
                break;
            default:
                mapList.AddRange(VIPGuest[2].map_off);
                mapList.AddRange(VIPGuest[1].map_off);
                mapList.AddRange(VIPGuest[0].map_off);
                break;
        }
        // A new list is built on each call. A map listed in several tiers appears more than once,
        // which Contains handles.
        return mapList;

    }
    public List<int> GetAllMapOFF()
    { 
        List<int> mapList = new List<int>(); 
        // Combines every tier's list, so IsMemebershipMap counts a map as a membership map if any
        // tier blocks it.
        foreach (var item in VIPGuest.Values)
        {
            mapList.AddRange(item.map_off);
        } 
        return mapList;

    }
    public static string TypeFromEnumToString(ID_MEMBERSHIP_CARD Type)
    {
        // None and any value without a case return null.
        string MemTpypString = null;
        switch (Type)
        {
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                MemTpypString = Singleton<UIText>.Instance.GetTextValue("高级会员");
                break;
            case ID_MEMBERSHIP_CARD.MembershipCard:
            case ID_MEMBERSHIP_CARD.ExperienceMembershipCard:
                MemTpypString = Singleton<UIText>.Instance.GetTextValue("普通会员");
                break;
        }
        return MemTpypString;
    }
    /// <summary>
    /// 判断一个地图玩家是否可以进入
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    public static bool CanPlayMembershipMap(MapInfo info)
    {
        // A null map is treated as not playable.
        if (info == null)
        {
            return false;
        }
        return CanPlayMembershipMap(info.mapId);
    }
    public static bool CanPlayMembershipMap(int id)
    {
        // Rebuilds the blocked list from the current state on each call, so the answer changes as
        // soon as a card expires.
        List<int> mapOff = Instance.GetMapOFF();
        return !mapOff.Contains(id);
    }
    public static bool IsMemebershipMap(MapInfo info)
    {
        // A null map is not counted as a membership map.
        if (info == null)
        {
            return false;
        }
        return IsMemebershipMap(info.mapId); 
    }
    public static bool IsMemebershipMap(int id)
    {
        List<int> mapOff = Instance.GetAllMapOFF();
        return   mapOff.Contains(id);
    }
    public ID_MEMBERSHIP_CARD MapNeedMemberShip(int mapId)
    {
        // Tiers are checked from 2 down to 0 and the first match returns. A map in no list falls
        // through to MembershipCard.
        if (VIPGuest[2].map_off.Contains(mapId))
        { D.LogError("未定义"); return ID_MEMBERSHIP_CARD.AdvancedMembershipCard; }
        if (VIPGuest[1].map_off.Contains(mapId))
        { return ID_MEMBERSHIP_CARD.AdvancedMembershipCard; }
        if (VIPGuest[0].map_off.Contains(mapId))
        { return ID_MEMBERSHIP_CARD.MembershipCard; }
        return ID_MEMBERSHIP_CARD.MembershipCard;
    }
    /// <summary>
    /// Status codes 0, 1 and 2 map to None, normal and advanced; any other code becomes None.
    /// </summary>
    public static ID_MEMBERSHIP_CARD ConvertTo(int status)
    {
        if (status == 0)
            return ID_MEMBERSHIP_CARD.None;
        if (status == 1)
            return ID_MEMBERSHIP_CARD.MembershipCard;
        if (status == 2)
            return ID_MEMBERSHIP_CARD.AdvancedMembershipCard;
        return ID_MEMBERSHIP_CARD.None;
    }
    /// <summary>
    /// Inverse of the above. ExperienceMembershipCard and any other value map to 0.
    /// </summary>
    public static int ConvertTo(ID_MEMBERSHIP_CARD status)
    {
        if (status == ID_MEMBERSHIP_CARD.None)
            return 0;
        if (status == ID_MEMBERSHIP_CARD.MembershipCard)
            return 1;
        if (status == ID_MEMBERSHIP_CARD.AdvancedMembershipCard)
            return 2;
        return 0;
    }
    #endregion





    #region 进行XML读取并对应转换保存
    /// <summary>
    /// 进行XML读取并对应转换保存等
    /// </summary>
    public void LoadXMLVIPGuest()
    {
        // Each row becomes one vipGuestInfo keyed by vip_type. VIPGuest.Add throws on a repeated
        // vip_type, and nothing here catches it.
        var infos = TableReader.GetInfos<XmlVIPGuestInfo>();
        foreach (var info in infos)
        {
            var guestInfo = new vipGuestInfo();
            var vipType = info.vip_type;
            //由玩家状态确定的对map的控制
            var mapOffs = info.map_off;
            // Null or empty entries are skipped. Any other entry must be an integer, or int.Parse
            // throws.
            for (int i = 0; i < mapOffs.Length; i++)
            {
                if (!string.IsNullOrEmpty(mapOffs[i]))
                {
                    guestInfo.map_off.Add(int.Parse(mapOffs[i]));
                }

            }
            //由玩家状态确定的对计划外的控制
            var goOutFlags = info.is_go_out;
            // The same skip-and-parse rule applies to is_go_out, go_out_type and
            // exclusive_mission.
            for (int i = 0; i < goOutFlags.Length; i++)
            {
                if (!string.IsNullOrEmpty(goOutFlags[i]))
                {
                    guestInfo.is_go_out.Add(int.Parse(goOutFlags[i]));
                }

            }
            //由玩家状态确定的对计划外的类型控制
            var goOutTypes = info.go_out_type;
            for (int i = 0; i < goOutTypes.Length; i++)
            {
                if (!string.IsNullOrEmpty(goOutTypes[i]))
                {
                    guestInfo.go_out_type.Add(int.Parse(goOutTypes[i]));
                }

            }
            //由玩家状态确定的对任务限制
            var exclusiveMissions = info.exclusive_mission;
            for (int i = 0; i < exclusiveMissions.Length; i++)
            {
                if (!string.IsNullOrEmpty(exclusiveMissions[i]))
                {
                    guestInfo.exclusive_mission.Add(int.Parse(exclusiveMissions[i]));
                }

            }
            //由玩家状态确定的Icon状态
            guestInfo.badge_icon = new List<string>(info.badge_icon); 
            //由玩家状态确定资源增加倍数
            var resourceIds = info.resource_id;
            var resourceAddRates = info.resource_add_rate; 
            var limitNumbers = info.limit_number;
            var limitRates = info.limit_rate;
            var guestResourceAddRates = info.guest_resource_add_rate; 
            // resource_id drives the loop and the other four arrays are read at the same index, so
            // each needs at least as many entries. Unlike the lists above, empty entries are not
            // skipped here, and a repeated resource id makes Add throw. Example: resource_id "1;2"
            // with resource_add_rate "1.5;2" gives {1: 1.5, 2: 2}.
            for (int i = 0; i < resourceIds.Length; i++)
            {
                guestInfo.resource_add_rate.Add(int.Parse(resourceIds[i]), float.Parse(resourceAddRates[i]));
                guestInfo.limit_number.Add(int.Parse(resourceIds[i]), int.Parse(limitNumbers[i]));
                guestInfo.limit_rate.Add(int.Parse(resourceIds[i]), float.Parse(limitRates[i]));
                guestInfo.guestResourceAddRate.Add(int.Parse(resourceIds[i]), float.Parse(guestResourceAddRates[i]));
            }
            // Added only after all parsing for the row succeeds, so a row that throws never lands
            // half-filled.
            VIPGuest.Add(vipType, guestInfo);
        }

    }
    #endregion
    #region 会员状态显示用
    /// <summary>
    /// Returns sprite names: experience and normal share the normal icon, and None or any other
    /// value gets null.
    /// </summary>
    public static string GetMemberShipIcon(ID_MEMBERSHIP_CARD Type)
    {
        switch (Type)
        {
            case ID_MEMBERSHIP_CARD.ExperienceMembershipCard:
            case ID_MEMBERSHIP_CARD.MembershipCard:
                return "HotScene_huiyuanicon_Background_Normal";
            case ID_MEMBERSHIP_CARD.AdvancedMembershipCard:
                return "HotScene_gaojihuiyuanicon_Background_Normal";
        }
        return null;
    }
    #endregion
    #endregion
}
