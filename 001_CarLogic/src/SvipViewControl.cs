/*
 * Fills the SVIP panel from server data. OnEnable requests base info, and initInfo then fills the
 * level hints, status block, help text and three wrap tables (privileges, level gifts, weekly
 * gifts), whose row callbacks read the list fields assigned just before each table is updated. The
 * left and right buttons move cacheLevel and reload only the two gift tables. GotoBuySvip waits
 * for two server replies, the product list and buy info, before it opens BuyView. The buy and gift
 * buttons map slot 0, 1 or 2 of productId to a product in the player's product list.
 */
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;
using DG.Tweening;
using Glow11;
using UnityEngine;

public class SvipViewControl : MonoBehaviour
{
    public UIWrapTable IconItemList;
    public UIWrapTable LevelGifeList;
    public UIWrapTable WeekGifeList;

    private List<SvipGiftInfo> WeekList;
    private List<SvipGiftInfo> LevelList;
    private List<MarquisPower> MarquisPower;

    /// <summary>
    /// Set in Awake, so Instance is null until the panel's Awake has run.
    /// </summary>
    private static SvipViewControl instance;

    public GameObject TranAwardDetail;

    public GameObject NoVip;
    public GameObject HasVip;
    public GameObject HelpButton;
    public GameObject Helpdes;


    public GameObject BuyView;

    public GameObject LeftButton;
    public GameObject RightButton;

    public UILabel LabelLevelGife;
    public UILabel LabelWeekGife;
    public UILabel LabelBuySvip;

    public UILabel LabelMarquisPower;
    public UILabel LabelAdd;

    public UILabel Labelclose;
    public UILabel Labelclose1;

    public UILabel LabelHelp;

    public UILabel LabelExp;
    public UILabel LabelNextLevel;
    public UISlider ExpSlider;


    public GameObject Icon;
    public GameObject icon2;

    public List<UILabel> BuyLabel;
    public List<UILabel> PriceLabel;
    public List<GameObject> GifeButton;

    /// <summary>
    /// Filled by initBuyInfo. Index 0 is read by "BuyMonth", 1 by "BuySeason" and 2 by "BuyYear".
    /// </summary>
    public int[] productId;

    public static SvipViewControl Instance
    {
        get
        {
            return instance;
        }
    }

    public void initBuyInfo(int[] ids, string[] descriptions, int[] prices, int[] productIds)
    {
        // Slot ids are 1-based and the array has three entries, so each ids[i] must be 1, 2 or 3.
        // For example, id 2 writes BuyLabel[1], PriceLabel[1] and productId[1].
        productId = new int[3];
        for (int i = 0; i < ids.Length; i++)
        {
            // Turns the two-character sequence backslash-n in the description into a real line
            // break.
            BuyLabel[ids[i] - 1].text = descriptions[i].Replace("\\n", "\n");
            float p = prices[i];
            // Prices arrive in hundredths, so a price of 499 is shown as "$4.99".
            PriceLabel[ids[i] - 1].text = "$" + (p / 100f);
            productId[ids[i] - 1] = productIds[i];
        }
    }

    /// <summary>
    /// GotoBuySvip sets this one-shot callback. Invoking it clears the field and completes that
    /// branch of the parallel wait.
    /// </summary>
    public System.Action GetSvipRechargeOk;

    /// <summary>
    /// The level whose gifts are on screen. It starts at the player's level, or 1 when the level is
    /// 0 or below, and the arrows keep it between 1 and 8 by hiding at the edges.
    /// </summary>
    private int cacheLevel;


    private void OnEnable()
    {
        SvipSend.GetBaseInfo();
        BuyView.SetActive(false);
        foreach (GameObject go in GifeButton)
        {
            // Every gift button is shown or hidden together by the global sending-gift switch.
            go.SetActive(GlobalConfig.IsOpenSendingGift);
        }
    }


    void Awake()
    {
        instance = this;
    }

    public void initInfo(int grade, int level, int exp, int bTime, double yearExpire, double seasonExpire, double monthExpire, double exYearExpire, double exSeasonExpire, double exMonthExpire, int toNext)
    {
        // Paired with DismissSimple at the end of the method, so an exception part-way through
        // would leave the loading indicator on screen.
        Loading.ShowSimple();
        if (!GlobalConfig.IsOpenSvip)
        {
            transform.Find("Root/top/gotoShopping").gameObject.SetActive(false);
        }
        // A positive toNext shows a hint built from the current grade name, the toNext amount and
        // the name of grade + 1.
        if (toNext > 0)
        {
            LabelNextLevel.gameObject.SetActive(true);
            LabelNextLevel.text = ColorPresets.FormatColor(string.Format(
                    Singleton<UIText>.Instance.GetTextValue("Text_wangjue_CurrentLV_Tip"),
                    SvipData.GetSvipGradeString(grade),
                    toNext,
                    SvipData.GetSvipGradeString(grade + 1)));
        }else{
            LabelNextLevel.gameObject.SetActive(false);
        }
        Icon.GetComponent<SvipIcon>().SetIcon(grade, level);
        icon2.GetComponent<SvipIcon>().SetIcon(grade, level);
        Labelclose.gameObject.SetActive(false);
        Labelclose1.gameObject.SetActive(false);
        // A positive grade shows the daily growth value. With grade 0 and a positive level, the
        // close labels are shown instead, together with the level's decline value.
        if (grade > 0)
        {
            LabelAdd.text = Singleton<UIText>.Instance.GetTextValue("成长值每天") + "+" + SvipData.Instance.GetGrowthValue(grade, level) + Singleton<UIText>.Instance.GetTextValue("点");
        }
        else if (level > 0)
        {
            Labelclose.gameObject.SetActive(true);
            Labelclose1.gameObject.SetActive(true);
            LabelAdd.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Text_wangjue_LVDown_Tip"), SvipData.Instance.GetSvipInfoItem(level).declineValue);
        }

        LabelMarquisPower.text = ColorPresets.FormatColor(Singleton<UIText>.Instance.GetTextValue("已解锁特权") + ":[#10]" + SvipData.Instance.GetAllOpenMarquisPowerCount(grade, level).ToString() + "[-]");
        // A level of 0 or below is shown as level 1, which matches the level used to load the gift
        // lists below.
        LabelLevelGife.text = Singleton<UIText>.Instance.GetTextValue("王爵") + (level <= 0 ? 1 : level) + Singleton<UIText>.Instance.GetTextValue("等级礼包");
        LabelWeekGife.text = Singleton<UIText>.Instance.GetTextValue("王爵") + (level <= 0 ? 1 : level) + Singleton<UIText>.Instance.GetTextValue("周礼包");
        LabelBuySvip.text = grade == 0 ? Singleton<UIText>.Instance.GetTextValue("开通王爵") : Singleton<UIText>.Instance.GetTextValue("续费王爵");
        // The exp target comes from the same clamped level, so a player with level 0 is measured
        // against level 1's exp.
        SetSvipStatusType(grade, level, exp, SvipData.Instance.GetSvipInfoItem(level <= 0 ? 1 : level).exp);
        string Help = string.Empty;
        if (bTime > 0)
        {
            // Days a member = the absolute difference between now and the begin time, in whole
            // days. Duration() keeps the count positive even if the begin time is later than the
            // local clock.
            System.TimeSpan nowSpan = new System.TimeSpan(System.DateTime.Now.Ticks);
            System.TimeSpan beginSpan = new System.TimeSpan((FLUtils.ConvertIntDateTime(bTime)).Ticks);
            Help += Singleton<UIText>.Instance.GetTextValue("您已成为王爵") + ":[#10]" + nowSpan.Subtract(beginSpan).Duration().Days + Singleton<UIText>.Instance.GetTextValue("MailExView_Days") + "[-]\n";
        }
        Help += Singleton<UIText>.Instance.GetTextValue("当前为") + ":[#10]" + Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GetSvipGradeString() + "[-]\n";
        // Each of the six expiry values adds a line only when it is positive, in the order exYear,
        // year, exSeason, season, exMonth, month. Dates are printed as year.month.day without zero
        // padding, so month 3 and day 5 appear as "3" and "5".
        if (exYearExpire > 0)
        {
            System.DateTime dt = (FLUtils.ConvertIntDateTime(exYearExpire)).Date;
            int ye = dt.Year;
            int mo = dt.Month;
            int d = dt.Day;
            Help += Singleton<UIText>.Instance.GetTextValue("体验年费王爵到期") + ":[#10]" + string.Format("{0}.{1}.{2}", ye, mo, d) + "[-]\n";
        }
        if (yearExpire > 0)
        {
            System.DateTime dt = (FLUtils.ConvertIntDateTime(yearExpire)).Date;
            int ye = dt.Year;
            int mo = dt.Month;
            int d = dt.Day;
            Help += Singleton<UIText>.Instance.GetTextValue("年费王爵到期") + ":[#10]" + string.Format("{0}.{1}.{2}", ye, mo, d) + "[-]\n";
        }
        if (exSeasonExpire > 0)
        {
            System.DateTime dt = (FLUtils.ConvertIntDateTime(exSeasonExpire)).Date;
            int ye = dt.Year;
            int mo = dt.Month;
            int d = dt.Day;
            Help += Singleton<UIText>.Instance.GetTextValue("体验季费王爵到期") + ":[#10]" + string.Format("{0}.{1}.{2}", ye, mo, d) + "[-]\n";
        }
        if (seasonExpire > 0)
        {
            System.DateTime dt = (FLUtils.ConvertIntDateTime(seasonExpire)).Date;
            int ye = dt.Year;
            int mo = dt.Month;
            int d = dt.Day;
            Help += Singleton<UIText>.Instance.GetTextValue("季费王爵到期") + ":[#10]" + string.Format("{0}.{1}.{2}", ye, mo, d) + "[-]\n";
        }
        if (exMonthExpire > 0)
        {
            System.DateTime dt = (FLUtils.ConvertIntDateTime(exMonthExpire)).Date;
            int ye = dt.Year;
            int mo = dt.Month;
            int d = dt.Day;
            Help += Singleton<UIText>.Instance.GetTextValue("体验月费王爵到期") + ":[#10]" + string.Format("{0}.{1}.{2}", ye, mo, d) + "[-]\n";
        }
        if (monthExpire > 0)
        {
            System.DateTime dt = (FLUtils.ConvertIntDateTime(monthExpire)).Date;
            int ye = dt.Year;
            int mo = dt.Month;
            int d = dt.Day;
            Help += Singleton<UIText>.Instance.GetTextValue("月费王爵到期") + ":[#10]" + string.Format("{0}.{1}.{2}", ye, mo, d) + "[-]\n";
        }
        LabelHelp.text = ColorPresets.FormatColor(Help);
        // The arrows start from here, using the same 1-based clamp as the labels.
        cacheLevel = level <= 0 ? 1 : level;
        upDateButton();
        // Each OnItemChange is assigned, and its backing list filled, before UpdateWrapTable,
        // because the callbacks index into MarquisPower, LevelList and WeekList.
        IconItemList.OnItemChange = IconItemListChange;
        // Players with grade 0 get the privileges for level 0 whatever their level, so the list
        // can differ from the gift lists.
        MarquisPower = SvipData.Instance.GetMarquisPower(grade == 0 ? 0 : level);
        IconItemList.UpdateWrapTable(MarquisPower.Count);
        LevelGifeList.OnItemChange = LevelItemListChange;
        LevelList = SvipData.Instance.GetSvipLevelGife(level <= 0 ? 1 : level);
        LevelGifeList.UpdateWrapTable(LevelList.Count);
        WeekGifeList.OnItemChange = WeekItemListChange;
        WeekList = SvipData.Instance.GetSvipWeekGife(level <= 0 ? 1 : level);
        WeekGifeList.UpdateWrapTable(WeekList.Count);
        Loading.DismissSimple();
    }

    void Start()
    {

    }


    public void LeftButtonDown()
    {
        // No lower bound is checked here. The button is hidden by upDateButton once cacheLevel
        // reaches 1, so this is only reached from level 2 or above.
        cacheLevel--;

        LevelList = SvipData.Instance.GetSvipLevelGife(cacheLevel);
        LevelGifeList.UpdateWrapTable(LevelList.Count);

        WeekList = SvipData.Instance.GetSvipWeekGife(cacheLevel);
        WeekGifeList.UpdateWrapTable(WeekList.Count);

        LabelLevelGife.text = Singleton<UIText>.Instance.GetTextValue("王爵") + cacheLevel + Singleton<UIText>.Instance.GetTextValue("等级礼包");
        LabelWeekGife.text = Singleton<UIText>.Instance.GetTextValue("王爵") + cacheLevel + Singleton<UIText>.Instance.GetTextValue("周礼包");

        upDateButton();
    }

    public void RightButtonDown()
    {

        // Likewise, the right button is hidden at 8 or above, which keeps the gift level within 1
        // to 8.
        cacheLevel++;

        LevelList = SvipData.Instance.GetSvipLevelGife(cacheLevel);
        LevelGifeList.UpdateWrapTable(LevelList.Count);

        WeekList = SvipData.Instance.GetSvipWeekGife(cacheLevel);
        WeekGifeList.UpdateWrapTable(WeekList.Count);

        LabelLevelGife.text = Singleton<UIText>.Instance.GetTextValue("王爵") + cacheLevel + Singleton<UIText>.Instance.GetTextValue("等级礼包");
        LabelWeekGife.text = Singleton<UIText>.Instance.GetTextValue("王爵") + cacheLevel + Singleton<UIText>.Instance.GetTextValue("周礼包");
        upDateButton();
    }

    public void upDateButton()
    {
        // At 1 or below only the right arrow shows, at 8 or above only the left arrow shows, and
        // any level in between shows both.
        if (cacheLevel <= 1)
        {
            LeftButton.SetActive(false);
            RightButton.SetActive(true);
        }
        else if (cacheLevel >= 8)
        {
            LeftButton.SetActive(true);
            RightButton.SetActive(false);
        }
        else
        {
            LeftButton.SetActive(true);
            RightButton.SetActive(true);
        }
    }

    public void IconItemListChange(int index, Transform Obj)
    {
        Obj.FindChild("LabelMarquisPower").GetComponent<UILabel>().text = (SvipData.Instance.GetDes(MarquisPower[index].id));
        Obj.FindChild("BG").GetComponent<UISprite>().spriteName = (SvipData.Instance.GetIcon(MarquisPower[index].id));

        // When IsOpen is 0 the overlay and label are hidden. Any other value shows them with the
        // level at which the privilege opens.
        if (MarquisPower[index].IsOpen == 0)
        {
            Obj.FindChild("BG1").gameObject.SetActive(false);
            Obj.FindChild("LabelOpen").gameObject.SetActive(false);
        }
        else
        {
            Obj.FindChild("BG1").gameObject.SetActive(true);
            Obj.FindChild("LabelOpen").gameObject.SetActive(true);
            Obj.FindChild("LabelOpen").GetComponent<UILabel>().text = (Singleton<UIText>.Instance.GetTextValue("王爵") + SvipData.Instance.GetOpenLevel(MarquisPower[index].id) + Singleton<UIText>.Instance.GetTextValue("开启"));
        }
    }

    public void WeekItemListChange(int index, Transform Obj)
    {
        {
            Obj.GetComponent<ItemViewCtrl>().UpdateAllUI(WeekList[index].id, WeekList[index].count, WeekList[index].time);
            // EventDelegate resolves the method by its name, so OnShowAwardDetailView must keep
            // that name even though it is private. The item id is passed as its only parameter.
            EventDelegate eventDelegate = new EventDelegate(this, "OnShowAwardDetailView");
            eventDelegate.parameters[0] = new EventDelegate.Parameter(WeekList[index].id);
            // A row object can be filled again for a different index, so the old handler is
            // cleared and each row keeps exactly one click handler.
            Obj.GetComponent<UIEventTrigger>().onClick.Clear();
            Obj.GetComponent<UIEventTrigger>().onClick.Add(eventDelegate);
        }
    }

    public void LevelItemListChange(int index, Transform Obj)
    {
        {
            Obj.GetComponent<ItemViewCtrl>().UpdateAllUI(LevelList[index].id, LevelList[index].count, LevelList[index].time);
            EventDelegate eventDelegate = new EventDelegate(this, "OnShowAwardDetailView");
            eventDelegate.parameters[0] = new EventDelegate.Parameter(LevelList[index].id);
            // Same as the weekly table: clearing keeps a refilled row from also firing the handler
            // for the item it showed before.
            Obj.GetComponent<UIEventTrigger>().onClick.Clear();
            Obj.GetComponent<UIEventTrigger>().onClick.Add(eventDelegate);
        }
    }

    public void GotoShopMall()
    {
        // Jumping to the shop is blocked while the current scene's parent is the cupid match
        // scene, and a toast is shown instead.
        if (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.TheLoveOfCupid)
        {
            Singleton<SceneManager>.Instance.AutoPush(SceneId.Shop, 11, false);
        }
        else
        {
            Toast.MakeText(UIText.Str("正在比赛房间中，无法跳转"), 2.0f, ToastMark.correct);
        }

    }

    public void GotoBuySvip()
    {
        // The transparent loading overlay stays up until both parallel steps have called back, and
        // Then runs only after that.
        Loading.ShowTransparent(LoadingKey.Global);

        Async.Start().Parallel(new AsyncDelegateAction.AsyncThenDelegate[] {
                    RequestProductList,
                    (done) => {
                        // This branch completes only when GetSvipRechargeOk is invoked after the
                        // buy-info reply. If that never happens, the overlay stays up.
                        SvipSend.GetBuyInfo();
                        GetSvipRechargeOk = ()=>{
                            GetSvipRechargeOk = null;
                            done();
                        };
                    }
                })
            .Then(() =>
            {
                Loading.DismissTransparent();
                BuyView.SetActive(true);

                // Going back from the buy view closes it and requests base info again, so the main
                // panel is refreshed.
                UITopWidget.Current.SetGoBackDelegate("Svip-1", () =>
                {
                    BuyView.SetActive(false);
                    SvipSend.GetBaseInfo();
                }, false);
            });
    }

    private void RequestProductList(System.Action callback)
    {
        var receive = new RechargeReceive();

        // Receiver 13 is registered only for this request and is unregistered in the list
        // callback.
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(13, receive);
        // The variable is declared as null first so the lambda can refer to itself and remove
        // itself as a listener, which makes it fire only once.
        System.Action<List<ProductData>> onListReceive = null;
        onListReceive = (list) =>
        {

            Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(13, receive);

            Singleton<RechargeAction>.Instance.RemoveDiamondListListener(onListReceive);

            // The recharge window's list is updated before callback, so the purchase view opens
            // with current products.
            RechargeWindowLogic.Instance.updateDiamondProductList(list);

            callback();
        };
        Singleton<RechargeAction>.Instance.AddDiamondListListener(onListReceive);

        RechargeSend.RequestDiamondProductList();
    }

    void Update()
    {

    }

    void SetSvipStatusType(int grade, int Level, int exp, int totalExp)
    {
        NoVip.SetActive(false);
        HasVip.SetActive(false);

        // Both blocks are hidden first, and then exactly one is shown. The help button shows only
        // for a non-zero grade.
        if (Level <= 0)
        {
            NoVip.SetActive(true);
        }
        else
        {
            if (grade == 0)
            {
                HasVip.SetActive(true);
                HelpButton.SetActive(false);
                // For example, exp 30 with totalExp 120 gives a slider value of 0.25 and the label
                // "30/120".
                ExpSlider.value = (float)exp / (float)totalExp;
                LabelExp.text = exp + "/" + totalExp;
            }
            else
            {
                ExpSlider.value = (float)exp / (float)totalExp;
                LabelExp.text = exp + "/" + totalExp;
                HasVip.SetActive(true);
                HelpButton.SetActive(true);
            }
        }
    }

    public void HideDes()
    {
        Helpdes.SetActive(false);
    }

    public void ShowDes()
    {
        Helpdes.SetActive(true);
    }


    public void OnbuttonBuy(GameObject type)
    {
        // The action is chosen by the clicked GameObject's name, so buttons must be named exactly
        // "BuyMonth", "BuySeason" or "BuyYear". Any other name does nothing.
        switch (type.name)
        {
            case "BuyMonth":
                RechargeWindowLogic.Instance.PurchaseDiamondProduct(GetProductData(productId[0]), 0, 0, 0, 0);
                break;
            case "BuySeason":
                RechargeWindowLogic.Instance.PurchaseDiamondProduct(GetProductData(productId[1]), 0, 0, 0, 0);
                break;
            case "BuyYear":
                RechargeWindowLogic.Instance.PurchaseDiamondProduct(GetProductData(productId[2]), 0, 0, 0, 0);
                break;
            default:
                break;
        }
    }

    public void OnbuttonGife(GameObject type)
    {
        // The gift flow uses the same name-to-slot mapping as OnbuttonBuy and also passes the
        // matching Svip_TYPE.
        switch (type.name)
        {

            case "BuyMonth":
                SvipGife.createGiveGiftWindow(transform, Svip_TYPE.MONTH, GetProductData(productId[0]));
                break;
            case "BuySeason":
                SvipGife.createGiveGiftWindow(transform, Svip_TYPE.SEASON, GetProductData(productId[1]));
                break;
            case "BuyYear":
                SvipGife.createGiveGiftWindow(transform, Svip_TYPE.YEAR, GetProductData(productId[2]));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This searches the player's product list linearly for the first product with a matching id,
    /// and returns null when there is none.
    /// </summary>
    private ProductData GetProductData(int productId)
    {
        var list = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.productList;
        for (int i = 0; i < list.Count; i++)
        {
            var product = list[i];
            if (product.productId == productId)
            {
                return product;
            }
        }
        return null;
    }
    void OnShowAwardDetailView(int id)
    {
        // Count and time are passed as 0 because the detail view shows only the item identified by
        // id.
        TranAwardDetail.GetComponent<ItemViewCtrl>().UpdateAllUI(id, 0, 0);
        TranAwardDetail.gameObject.SetActive(true);

    }

    public void OnHideAwardDetailView()
    {
        TranAwardDetail.gameObject.SetActive(false);
    }
}
