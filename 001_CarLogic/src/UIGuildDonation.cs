/*
 * Runs a guild donation panel. Making it visible sends two requests: one for the player's donation
 * count and remaining donations, one for the first page of donation records. Their handlers fill
 * the gold and diamond cost rows from the tier table in GuildDefine.GuildDonationList, and turn
 * the records into a date-grouped list for a wrap table that loads more pages at its edges. A
 * donate button checks remaining donations and currency before sending the donation. Every server
 * event handler unsubscribes itself when it fires, and each request first removes and then re-adds
 * its handler so only one copy is subscribed.
 */
using System;
using Glow11;
using System.Collections.Generic;
using System.Linq;
using CarRaceGlobal;
using UnityEngine;

public class UIGuildDonation : UIBehaviour
{
    private UIWrapTable table;
    private UILabel lblRemainTime;
    private UIGrid gridRootCost;
    private GameObject rootGold;
    private GameObject rootDiamond;

    private UIButton btnGold;
    private UILabel lblGoldCost;
    private UILabel lblGoldGuildCoin;
    private UILabel lblGoldGuildIntegral;

    private UIButton btnDiamond;
    private UILabel lblDiamondCost;
    private UILabel lblDiamondGuildCoin;
    private UILabel lblDiamondGuildIntegral;

    /// <summary>
    /// Rows the wrap table shows: blank spacers (type 0), date titles (type 1) and donation records
    /// (type 2), built from listSources in OnDonateListOk.
    /// </summary>
    private List<GuildDonationRecordVo> listDonations = new List<GuildDonationRecordVo>();
    /// <summary>
    /// Raw records received so far with duplicates removed, kept newest first; rebuilt into
    /// listDonations after every page.
    /// </summary>
    private List<GuildDonationRecordVo> listSources = new List<GuildDonationRecordVo>();

    /// <summary>
    /// Offset for the next page request; it grows only by the number of new records each reply
    /// adds.
    /// </summary>
    private int reqBegin;
    /// <summary>
    /// Size of listDonations after the previous page, used to place the table's start index when
    /// the list grows.
    /// </summary>
    private int displayCount;

    public const int c_GuildDonationPageSize = 11;

    /// <summary>
    /// Stays -1 until the info reply arrives, and ReqDondate treats any value of 0 or less as no
    /// donations left.
    /// </summary>
    private int remainTime = -1;
    /// <summary>
    /// Unix epoch; record times are seconds from it, converted to local time for display.
    /// </summary>
    private DateTime utc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// The 1-based tier picked for the next donation, kept so OnDoDonateOk can look up the same
    /// tier's cost and points.
    /// </summary>
    private int donateTimesUsed = -1;
    /// <summary>
    /// Set to -1 when the current tier has no gold option.
    /// </summary>
    private int costGold = -1;
    private int costDiamond = -1;
    /// <summary>
    /// The currency of the donation in flight, read back in OnDoDonateOk.
    /// </summary>
    private MoneyType currentDonateType;

    /// <summary>
    /// OnDisable invokes this with no null check, so it must be assigned before the panel is
    /// disabled.
    /// </summary>
    [HideInInspector]
    public Action OnClose;

    public override void OnInit()
    {
        table = UIHelper.FindNodeByPath<UIWrapTable>("RootTween/RootContent/LeftSide/WrapTable", transform);
        lblRemainTime = UIHelper.FindNodeByPath<UILabel>("RootTween/RootContent/RightSide/LabelRemainTimes", transform);
        gridRootCost = UIHelper.FindNodeByPath<UIGrid>("RootTween/RootContent/RightSide/GridCosts", transform);

        rootGold = UIHelper.FindNodeByPath<GameObject>("RootTween/RootContent/RightSide/GridCosts/RootGold", transform);
        rootDiamond = UIHelper.FindNodeByPath<GameObject>("RootTween/RootContent/RightSide/GridCosts/RootDiamond", transform);

        btnGold = UIHelper.FindNodeByPath<UIButton>("RootTween/RootContent/RightSide/GridCosts/RootGold/ButtonGold", transform);
        lblGoldCost = UIHelper.FindNodeByPath<UILabel>("RootTween/RootContent/RightSide/GridCosts/RootGold/LabelCoin", transform);
        lblGoldGuildCoin = UIHelper.FindNodeByPath<UILabel>("RootTween/RootContent/RightSide/GridCosts/RootGold/LabelGuildCoin", transform);
        lblGoldGuildIntegral = UIHelper.FindNodeByPath<UILabel>("RootTween/RootContent/RightSide/GridCosts/RootGold/LabelGuildIntegral", transform);

        btnDiamond = UIHelper.FindNodeByPath<UIButton>("RootTween/RootContent/RightSide/GridCosts/RootDiamond/ButtonDiamond", transform);
        lblDiamondCost = UIHelper.FindNodeByPath<UILabel>("RootTween/RootContent/RightSide/GridCosts/RootDiamond/LabelCoin", transform);
        lblDiamondGuildCoin = UIHelper.FindNodeByPath<UILabel>("RootTween/RootContent/RightSide/GridCosts/RootDiamond/LabelGuildCoin", transform);
        lblDiamondGuildIntegral = UIHelper.FindNodeByPath<UILabel>("RootTween/RootContent/RightSide/GridCosts/RootDiamond/LabelGuildIntegral", transform);

        // The list and the cost rows stay hidden until their server replies arrive.
        table.gameObject.SetActive(false);
        gridRootCost.gameObject.SetActive(false);
    }

    public void OnEnable()
    {
        UIGuildScene.Instance.GenerateBgMsgbox(this.transform);
    }

    protected override void OnRegister()
    {
        table.OnItemChange = OnItemChange;
        table.OnWrapTableEdge = OnWrapTableEdge;

        AddButtonClick(btnGold, OnCoinButtonClick);
        AddButtonClick(btnDiamond, OnDiamondButtonClick);
    }

    protected override void UnRegister()
    {
    }

    public override void OnRelease()
    {
        // Removes handlers that may still be subscribed if the panel is released while a request
        // is waiting for its reply.
        GuildModel.Instance.OnDonateInfoByIdResult -= OnReqDonateInfoByIdResult;
        GuildModel.Instance.OnDonateListOk -= OnDonateListOk;
        GuildModel.Instance.OnDoDonateOk -= OnDoDonateOk;
    }

    public override bool Visable
    {
        get
        {
            return base.Visable;
        }
        set
        {
            // Only showing the panel triggers a refresh; hiding it sends nothing.
            base.Visable = value;
            if (value)
            {
                Reflash();
            }
        }
    }

    private void Reflash()
    {
        GuildVO myGuildVO = Singleton<GlobalData>.Instance.PlayerInfo.guildData;

        //发送请求请求捐献次数及剩余时间
        GuildModel.Instance.OnDonateInfoByIdResult -= OnReqDonateInfoByIdResult;
        GuildModel.Instance.OnDonateInfoByIdResult += OnReqDonateInfoByIdResult;

        // Two requests each show a loading indicator, and each result handler dismisses one of
        // them.
        GuildSendData.ReqDonateInfoById();
        Loading.ShowSimple(-1, true);

        //发送请求捐献列表
        GuildModel.Instance.OnDonateListOk -= OnDonateListOk;
        GuildModel.Instance.OnDonateListOk += OnDonateListOk;

        // Paging restarts from the first record, so a refresh always rebuilds the list from
        // scratch.
        reqBegin = 0;
        displayCount = 0;
        listSources.Clear();

        GuildSendData.ReqDonateList(myGuildVO.guild_id, reqBegin, c_GuildDonationPageSize);
        Loading.ShowSimple(-1, true);
    }

    /// <summary>
    /// Binds one wrap-table cell to listDonations[index]. Type 0 hides both child nodes and leaves
    /// a blank spacer. Type 1 shows only the "MM-DD" title. Type 2 shows "HH:mm", the player, the
    /// currency's item name with the amount (for example "name" + "x" + 500), and the award text.
    /// </summary>
    private void OnItemChange(int index, Transform target)
    {
        var vo = listDonations[index];
        GameObject onlyTitleObj = target.Find<GameObject>("OnlyTitle");
        GameObject contentObj = target.Find<GameObject>("Content");
        UILabel lblTitle = onlyTitleObj.Find<UILabel>("Title");
        UILabel lblTime = contentObj.Find<UILabel>("LabelTime");
        UILabel lblPlayer = contentObj.Find<UILabel>("LabelPlayer");
        UILabel lblCoin = contentObj.Find<UILabel>("LabelMoney");
        UILabel lblGuildInteger = contentObj.Find<UILabel>("LabelAward");

        DateTime time = utc.AddSeconds(vo.time).ToLocalTime();

        if (vo.type == 0)
        {
            onlyTitleObj.SetActive(false);
            contentObj.SetActive(false);
        }
        else if (vo.type == 1)
        {
            lblTitle.text = string.Format("{0:D2}-{1:D2}", time.Month, time.Day);
            onlyTitleObj.SetActive(true);
            contentObj.SetActive(false);
        }
        else if (vo.type == 2)
        {
            lblTime.text = string.Format("{0:D2}:{1:D2}", time.Hour, time.Minute);
            lblPlayer.text = vo.player;
            // vo.moneyType is used directly as a key into the item template table.
            ItemTemplateInfo conf = ItemTemplateConfig.GetInstance().m_Defines[vo.moneyType];
            lblCoin.text = conf.m_itemName + "x" + vo.cost;
            lblGuildInteger.text = UIText.Str("Guild_Donation_Award_Fmt", vo.points);
            onlyTitleObj.SetActive(false);
            contentObj.SetActive(true);
        }
    }

    private void OnWrapTableEdge(UIWrapContent.WrapEdge edge)
    {
        // Reaching the top reloads the first page and resets paging; reaching the bottom asks for
        // the next page from reqBegin.
        if (edge == UIWrapContent.WrapEdge.Top)
        {
            ReqTopTable();
        }
        else if (edge == UIWrapContent.WrapEdge.Bottom)
        {
            ReqBottomTable();
        }
    }

    private void ReqTopTable()
    {
        GuildVO myGuildVO = Singleton<GlobalData>.Instance.PlayerInfo.guildData;

        //发送请求捐献列表
        GuildModel.Instance.OnDonateListOk -= OnDonateListOk;
        GuildModel.Instance.OnDonateListOk += OnDonateListOk;

        reqBegin = 0;
        displayCount = 0;
        listSources.Clear();

        GuildSendData.ReqDonateList(myGuildVO.guild_id, reqBegin, c_GuildDonationPageSize);
    }

    private void ReqBottomTable()
    {
        GuildVO myGuildVO = Singleton<GlobalData>.Instance.PlayerInfo.guildData;

        //发送请求捐献列表
        GuildModel.Instance.OnDonateListOk -= OnDonateListOk;
        GuildModel.Instance.OnDonateListOk += OnDonateListOk;

        // Paging is not reset here, so the reply is appended to the records already held.
        GuildSendData.ReqDonateList(myGuildVO.guild_id, reqBegin, c_GuildDonationPageSize);
    }

    private int ShortDonateRecords(Transform lhs, Transform rhs)
    {
        UIDataBind lhsBind = lhs.GetComponent<UIDataBind>();
        UIDataBind rhsBind = rhs.GetComponent<UIDataBind>();
        GuildDonationRecordVo lhsDonation = (GuildDonationRecordVo)lhsBind.parameter;
        GuildDonationRecordVo rhsDonation = (GuildDonationRecordVo)rhsBind.parameter;
        return (int)(lhsDonation.time - rhsDonation.time);
    }

    /// <summary>
    /// Handles the donation-info reply. It shows the remaining donations and works out which cost
    /// tier the next donation will use.
    /// </summary>
    private void OnReqDonateInfoByIdResult(int useTime, int remainTime)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnDonateInfoByIdResult -= OnReqDonateInfoByIdResult;
        this.remainTime = remainTime;
        gridRootCost.gameObject.SetActive(true);
        lblRemainTime.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Guild_Donation_Time"), remainTime.ToString());

        List<GuildDonationVo> guildDonationList = GuildDefine.GuildDonationList;
        // The next donation is one past those already used, capped at the last tier. For example,
        // with 5 tiers, 3 used picks tier 4, and 5 used picks 6, which is capped to 5.
        useTime += 1;

        if (useTime > guildDonationList.Count)
        {
            useTime = guildDonationList.Count;
        }
        donateTimesUsed = useTime;

        // The tier table must contain an entry whose count equals this value, or vo is null and
        // the next line throws.
        GuildDonationVo vo = guildDonationList.Find(temp => temp.count == useTime);
        // A currencyType of -1 marks the gold option. FindIndex returns -1 when the tier has none,
        // which hides the gold row.
        int goldIndex = Array.FindIndex(vo.currencyType, val => val == -1);

        if (goldIndex < 0 || goldIndex >= vo.currencyType.Length)
        {
            rootGold.SetActive(false);
            
            costGold = -1;
        }
        else
        {
            costGold = vo.currencyMount[goldIndex];
            lblGoldCost.text = costGold.ToString();
            // Both reward labels show the points at the same index as the cost.
            lblGoldGuildCoin.text = vo.points[goldIndex].ToString();
            lblGoldGuildIntegral.text = vo.points[goldIndex].ToString();
            rootGold.SetActive(true);
        }
        
        // A currencyType of -2 marks the diamond option and is handled the same way as gold.
        int diamondIndex = Array.FindIndex(vo.currencyType, val => val == -2);
        if (diamondIndex < 0 || diamondIndex >= vo.currencyType.Length)
        {
            rootDiamond.SetActive(false);
            
            costDiamond = -1;
        }
        else
        {
            costDiamond = vo.currencyMount[diamondIndex];
            lblDiamondCost.text = costDiamond.ToString();
            lblDiamondGuildCoin.text = vo.points[diamondIndex].ToString();
            lblDiamondGuildIntegral.text = vo.points[diamondIndex].ToString();
            rootDiamond.SetActive(true);
        }
    }

    /// <summary>
    /// Merges one page of records into the list and rebuilds the rows.
    /// </summary>
    private void OnDonateListOk(List<GuildDonationRecordVo> list)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnDonateListOk -= OnDonateListOk;
        table.gameObject.SetActive(true);

        // Drops incoming records whose timestamp matches one already held, so two records made in
        // the same second count as one.
        for (int i = 0, max = listSources.Count; i < max; ++i)
        {
            int index = list.FindIndex(record => record.time == listSources[i].time);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }

        // If nothing new arrived, the table and reqBegin stay unchanged, and paging stops
        // advancing at the bottom.
        if (list.Count <= 0)
        {
            return;
        }

        reqBegin += list.Count;

        listSources.AddRange(list);
        // Sorts newest first. The time difference is cast to int before it is used as the
        // comparison result.
        listSources.Sort((lhs, rhs) => (int)(rhs.time - lhs.time));

        string lhsMonthDay = string.Empty;
        listDonations.Clear();
        for (int i = 0, max = listSources.Count; i < max; ++i)
        {
            var vo = listSources[i];
            DateTime time = utc.AddSeconds(vo.time).ToLocalTime();

            // Each time the local month-day changes, a spacer and a title row are inserted before
            // that day's first record. For example, two records on one day and one on the previous
            // day give [spacer, title, rec, rec, spacer, title, rec].
            string thisMonthDay = time.Month + "-" + time.Day;
            if (thisMonthDay != lhsMonthDay)
            {
                GuildDonationRecordVo seperator = new GuildDonationRecordVo();
                seperator.type = 0;
                listDonations.Add(seperator);

                GuildDonationRecordVo empty = new GuildDonationRecordVo();
                empty.time = vo.time;
                empty.type = 1;
                listDonations.Add(empty);

                lhsMonthDay = thisMonthDay;
            }

            vo.type = 2;
            listDonations.Add(vo);
        }

        string tooltip = string.Empty;
        for (int i = 0, max = listDonations.Count; i < max; ++i)
        {
            var vo = listDonations[i];
            DateTime time = utc.AddSeconds(vo.time).ToLocalTime();
            if (vo.type == 0)
            {
                tooltip += Singleton<UIText>.Instance.GetTextValue("Guild_Donation_Empty");
            }
            else if (vo.type == 1)
            {
                tooltip += Singleton<UIText>.Instance.GetTextValue("Guild_Donation_Title") + time.Month + "-" + time.Day;
            }
            else if (vo.type == 2)
            {
                tooltip += time.Month + "-" + time.Day + " " + vo.player + " " + vo.moneyType + " " + vo.cost;
            }

            tooltip += "\n";
        }

        // Starts the table near where the previous content ended, with a minimum of 1. For
        // example, the first load gives 0-11=-11, which becomes 1; after a list of 20 rows, the
        // next load gives 20-11=9.
        table.startIndex = this.displayCount - c_GuildDonationPageSize;
        table.startIndex = UnityEngine.Mathf.Max(table.startIndex, 1);
        table.ItemCount = listDonations.Count;

        this.displayCount = listDonations.Count;
    }

    /// <summary>
    /// Handles the donation reply. A nonzero ret goes to the error handler and nothing is
    /// refreshed.
    /// </summary>
    private void OnDoDonateOk(int ret, int point)
    {
        Loading.DismissSimple();
        GuildModel.Instance.OnDoDonateOk -= OnDoDonateOk;
        if (ret != 0)
        {
            GuildErrorKey.HandleErrorKey(ret);
            return;
        }

        // Reflash only sends requests. The lookup below depends on donateTimesUsed still naming
        // the tier that was just paid for.
        Reflash();

        GuildDonationVo vo = GuildDefine.GuildDonationList.Find(temp => temp.count == donateTimesUsed);
        int index = Array.FindIndex(vo.currencyType, val => val == (int)currentDonateType);
        if (index < 0 || index >= vo.currencyType.Length)
        {
            D.LogError("currencyType数组访问越界了" + index + "," + vo.currencyType.Length);
            return;
        }

        // Extra points above the tier's base value decide the message. For example, point 120
        // against base 100 gives a bonus of 20 and message Msg1; point 100 gives 0 and message
        // Msg2.
        int delPoints = point - vo.points[index];
        int cost = vo.currencyMount[index];
        int meritPoints = vo.points[index];
        string tips = delPoints > 0 ? UIText.Str("Txt_CostAndGetMsg1", cost, GetCurrencyStr(currentDonateType),meritPoints, delPoints)
                                 : UIText.Str("Txt_CostAndGetMsg2", cost, GetCurrencyStr(currentDonateType), meritPoints)
                                 ;
        Toast.MakeText(tips, 2, ToastMark.correct);

        PlayerData data = Singleton<GlobalData>.Instance.PlayerInfo;
        // The player's guild integral is raised locally by the full amount the server returned.
        data.guildData.guild_integral += point;
    }

    private string GetCurrencyStr(MoneyType type)
    {
        string goldStr = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ResultLineSingle_LineContainer_variable_DetailContainer_GoldGroup_GoldTitle");
        string diamondStr = Singleton<UIText>.Instance.GetTextValue("CAR_RECHARGE_DIAMOND");
        // Any type other than GOLD gets the diamond label.
        return type == MoneyType.GOLD ? goldStr : diamondStr;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        OnClose();
        UIGuildScene.Instance.HideBgMsgbox();
    }

    void OnCoinButtonClick()
    {
        this.ReqDondate(MoneyType.GOLD);        //金币
    }

    void OnDiamondButtonClick()
    {
        ReqDondate(MoneyType.DIAMOND);      //钻石
    }

    void ReqDondate(MoneyType type)
    {
        // With no donations left, a player at max VIP gets a toast. Anyone else gets a message box
        // whose Yes button opens the VIP recharge window.
        if (remainTime <= 0)
        {
            PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;
            int curVipLevel = (int)playerData.VipLevel;
            if (curVipLevel >= VipCommon.max_level)
            {
                Toast.MakeKeyText("Guild_Error_VIP_Donation_Max");
                return;
            }
            
            string notEnoughTimeTips = Singleton<UIText>.Instance.GetTextValue("Guild_Donation_NotEnoughTime");
            MsgBox.Show(notEnoughTimeTips, MsgBoxType.THREE_BUTTONS, e => 
            {
                if (e == MsgBoxEvent.Yes)
                {
                    SceneRecharge.CreateRechargeWindow(RechargeType.VIP);
                }
            });

            return;
        }

        PlayerData data = Singleton<GlobalData>.Instance.PlayerInfo;
        // When diamonds are short, the check goes to UtilsEx.HasEnoughMoney, with DoDonation
        // passed as the callback.
        if (type == MoneyType.DIAMOND && (int)data.Diamond < costDiamond)
        {
            UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, costDiamond, true, () =>
            {
                DoDonation(type);
            });
        }
        else if (type == MoneyType.GOLD && (int)data.Gold < costGold)
        {
            //金币不足,无法捐献
            string notEnoughGoldFmtTips = Singleton<UIText>.Instance.GetTextValue("Guild_Donation_NotEnoughGold");
            string tips = string.Format(notEnoughGoldFmtTips, costGold);
            Toast.MakeKeyText(tips);
        }
        else
        {
            DoDonation(type);
        }
    }

    void DoDonation(MoneyType type)
    {
        // Paging is reset because a successful donation calls Reflash, which reloads the records
        // from the first page.
        reqBegin = 0;
        displayCount = 0;
        listSources.Clear();

        GuildModel.Instance.OnDoDonateOk -= OnDoDonateOk;
        GuildModel.Instance.OnDoDonateOk += OnDoDonateOk;

        GuildSendData.ReqDoDonate((int)type);
        // The type is stored so the reply handler can find the matching cost and points in the
        // tier.
        currentDonateType = type;
        Loading.ShowSimple(-1, true);
    }
}
