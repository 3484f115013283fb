/*
 * Drives a first-recharge offer panel that shows one or two reward cars, two reward cards of items
 * with their prices, and purchase buttons. ShowInView or ShowWindow loads the prefab
 * asynchronously and sets the style. SetDisplay(true) then subscribes to recharge state changes
 * and either uses the cached global recharge data or first fetches the product list and reward
 * info in parallel. UpdateUi fills both award grids and chooses a layout from the data's State.
 * The style must be set before SetDisplay, because it decides whether alerts are paused and
 * whether the mask and close button appear.
 */
using System;
using System.Collections.Generic;
using CarRaceGlobal;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 首充界面
/// </summary>
public class UIFirstRecharge : UIBehaviour
{
    /// <summary>
    /// Static flag readable by other code: set by SetDisplay and cleared in OnDestroy, so it
    /// reflects the last shown or hidden instance.
    /// </summary>
    public static bool IsOpened = false;

    /// <summary>
    /// Duration in seconds shared by every tween in one car swap, so all parts finish together.
    /// </summary>
    private const float TWEEN_TIME = 0.3f;

    /// <summary>
    /// Local transform for the small car behind the front one; only used when two different cars
    /// are shown.
    /// </summary>
    private static readonly Vector3 backCarPosition = new Vector3(-83f, 208f, 0);
    private static readonly Vector3 backCarScale = new Vector3(0.27f, 0.27f, 1f);
    private static readonly Vector3 frontCarPosition = new Vector3(0, 0, 0);
    private static readonly Vector3 frontCarScale = Vector3.one;

    /// <summary>
    /// Corners between which the item tip is interpolated by grid index: top row for type 1 awards,
    /// bottom row for type 2.
    /// </summary>
    private static readonly Vector3 tipsTopLeftPos = new Vector3(-200, 132, 0);
    private static readonly Vector3 tipsTopRightPos = new Vector3(80, 132, 0);
    private static readonly Vector3 tipsBottomLeftPos = new Vector3(-200, -77, 0);
    private static readonly Vector3 tipsBottomRightPos = new Vector3(80, -77, 0);

    /// <summary>
    /// Non-null only while a car swap animation runs; ChangeCar uses it as a re-entry guard and the
    /// completion callback clears it.
    /// </summary>
    private Sequence changeCarTween;

    /// <summary>
    /// Defaults to View, the first enum value, until SetStyle is called.
    /// </summary>
    private Style style;

    private UIEventListener buttonClose;
    private UISprite spriteMask;
    private GameObject goCarA;
    private GameObject goCarB;
    private UIEventListener changeCarBtn;

    private UILabel carNameLabel;
    private UISprite carNameIcon;

    private GameObject awardB;
    private GameObject awardA;
    private UIGrid awardBGrid;
    private UILabel awardBPay;
    private UILabel awardBCarName;
    private UILabel awardBTime;
    private UIGrid awardAGrid;
    private UILabel awardAPay;
    private UILabel awardATitlePay;
    private UILabel awardACarName;
    private UILabel awardATime;

    private UISprite itemTips;
    private UILabel itemTipsName;
    private UILabel itemTipsCount;
    private UILabel itemTipsDesc;

    private UIEventListener chargeBtn1;
    private UIEventListener chargeBtn2;
    private UILabel chargeTips;

    /// <summary>
    /// Whichever of goCarA or goCarB is currently in front; ShowCar and the end of a swap set it,
    /// and the name label and toggle read it.
    /// </summary>
    private GameObject curFrontCar;

    /// <summary>
    /// Assigned only in UpdateUi, so the click and award handlers assume UpdateUi has already run.
    /// </summary>
    private RechargeData data;

    /// <summary>
    /// Stored by SetDisplay and invoked after the close button destroys the object.
    /// </summary>
    private Action onCloseAction;

    private UILabel btnAPay;
    private UILabel btnBPay;


    /// <summary>
    /// View embeds the panel without mask or close button; Window shows both and recentres the
    /// panel.
    /// </summary>
    public enum Style
    {
        View,
        Window
    }

    public override void OnInit()
    {
        base.OnInit();

        // Binding must come first because InitEvent assigns handlers on the listeners found here.
        InitBind();
        InitEvent();
    }

    private void InitBind()
    {
        buttonClose = FindPath<UIEventListener>("ButtonClose");
        spriteMask = FindPath<UISprite>("Mask");

        goCarA = FindPath<GameObject>("CarShow/CarA");
        goCarB = FindPath<GameObject>("CarShow/CarB");
        changeCarBtn = FindPath<UIEventListener>("CarShow/ChangeBtn");
        carNameLabel = FindPath<UILabel>("CarShow/CarName/Label");
        carNameIcon = FindPath<UISprite>("CarShow/CarName/Icon");

        awardB = FindPath<GameObject>("AwardShow/AwardB");
        awardBGrid = FindPath<UIGrid>("AwardShow/AwardB/Grid");
        awardBPay = FindPath<UILabel>("AwardShow/AwardB/Pay");
        awardBCarName = FindPath<UILabel>("AwardShow/AwardB/CarName");
        awardBTime = FindPath<UILabel>("AwardShow/AwardB/CarName/Time");
        awardA = FindPath<GameObject>("AwardShow/AwardA");
        awardAGrid = FindPath<UIGrid>("AwardShow/AwardA/Grid");
        awardAPay = FindPath<UILabel>("AwardShow/AwardA/Pay");
        awardATitlePay = FindPath<UILabel>("AwardShow/AwardA/TitlePay");
        awardACarName = FindPath<UILabel>("AwardShow/AwardA/CarName");
        awardATime = FindPath<UILabel>("AwardShow/AwardA/CarName/Time");

        itemTips = FindPath<UISprite>("AwardShow/ItemTips");
        itemTipsName = FindPath<UILabel>("AwardShow/ItemTips/Name");
        itemTipsCount = FindPath<UILabel>("AwardShow/ItemTips/Count");
        itemTipsDesc = FindPath<UILabel>("AwardShow/ItemTips/Desc");

        chargeBtn1 = FindPath<UIEventListener>("AwardShow/ButtonBar/Btn1");
        chargeBtn2 = FindPath<UIEventListener>("AwardShow/ButtonBar/Btn2");
        chargeTips = FindPath<UILabel>("AwardShow/ButtonBar/Tips");
        btnAPay = FindPath<UILabel>("AwardShow/ButtonBar/Btn1/Label");
        btnBPay = FindPath<UILabel>("AwardShow/ButtonBar/Btn2/Label");

        // The name icon and swap button stay hidden until UpdateUi or a finished swap decides to
        // show them.
        carNameIcon.gameObject.SetActive(false);
        changeCarBtn.gameObject.SetActive(false);
    }

    private void InitEvent()
    {
        chargeBtn1.onClick = OnRechargeBtnClick;
        chargeBtn2.onClick = OnRechargeBtnClick;
        changeCarBtn.onClick = OnChangeCarClick;
        buttonClose.onClick = OnClickClose;
    }

    private void OnClickClose(GameObject go)
    {
        // Unity defers Destroy to the end of the frame, so the close callback still runs against a
        // live object, and OnDestroy later resumes alerts and unsubscribes.
        Destroy(gameObject);

        if (onCloseAction != null)
        {
            onCloseAction();
        }
    }

    private void OnChangeCarClick(GameObject go)
    {
        // 切换汽车
        if (curFrontCar == goCarA)
        {
            // Goes back to the default front car unless goCarA is in front, so an unset
            // curFrontCar also brings goCarA forward.
            ChangeCar(goCarB, goCarA);
        }
        else
        {
            ChangeCar(goCarA, goCarB);
        }
    }

    private void OnRechargeBtnClick(GameObject go)
    {
        ProductData pd = null;
        // Both buttons share this handler, so the clicked object decides which product is bought:
        // Btn1 maps to Product1, Btn2 to Product2.
        if (go == chargeBtn1.gameObject)
        {
            pd = data.Product1;
        }
        else if (go == chargeBtn2.gameObject)
        {
            pd = data.Product2;
        }

        // Covers a product missing from the data as well as a click from any other object; a toast
        // is shown and nothing is bought.
        if (pd == null)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Stall_ID_does_not_exist"), 2f, ToastMark.correct);
            return;
        }

        RechargeWindowLogic.Instance.PurchaseDiamondProduct(pd, 0);
        // After starting the purchase, the button price is reported as an analytics event under
        // the key "price".
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("price", pd.buttonValue.ToString());
        DataAmbush.OnEvent(AmbushEvent.ClickFirstPay, dic);
    }

    #region 设置

    private void ChangeCar(GameObject frontCar, GameObject backCar)
    {
        // Clicks during a running swap are ignored rather than queued.
        if (changeCarTween != null)
        {
            return;
        }
        // Transparent loading overlay stays up until OnComplete dismisses it, blocking input for
        // the length of the tween.
        Loading.ShowTransparent(LoadingKey.Global);

        // Depth swap makes the incoming front car's texture draw above the other before they
        // cross.
        frontCar.Find<UITexture>("Texture").depth = 1;
        backCar.Find<UITexture>("Texture").depth = 0;
        changeCarBtn.gameObject.SetActive(false);
        changeCarTween = DOTween.Sequence();
        // Icon starts at half size and the label starts off to the right at x 350, so the tween
        // grows the icon to 1 and slides the label to 235 with an OutBack overshoot.
        carNameIcon.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        carNameLabel.transform.SetLocalPositionX(350);
        // The name is taken from the incoming front car, since curFrontCar only changes when the
        // swap completes.
        var frontCarInfo = frontCar == goCarA ? data.CarAInfo : data.CarBInfo;
        carNameLabel.text = frontCarInfo != null ? frontCarInfo.m_name : string.Empty;

        // Every tween is inserted at time 0, so scale, move and label animations run in parallel
        // for TWEEN_TIME rather than one after another.
        changeCarTween.Append(frontCar.transform.DOScale(frontCarScale, TWEEN_TIME))
                        .Insert(0, frontCar.transform.DOLocalMove(frontCarPosition, TWEEN_TIME))
                        .Insert(0, backCar.transform.DOScale(backCarScale, TWEEN_TIME))
                        .Insert(0, backCar.transform.DOLocalMove(backCarPosition, TWEEN_TIME))
                        .Insert(0, carNameIcon.transform.DOScale(1f, TWEEN_TIME).SetEase(Ease.OutBack))
                        .Insert(0, carNameLabel.transform.DOLocalMoveX(235f, TWEEN_TIME).SetEase(Ease.OutBack))
                        .OnComplete(() =>
                        {
                            // The front car is only recorded once the swap finishes; clearing
                            // changeCarTween here re-enables swapping and the button comes back.
                            curFrontCar = frontCar;

                            changeCarTween = null;

                            Loading.DismissTransparent();
                            changeCarBtn.gameObject.SetActive(true);
                        });
    }

    /// <summary>
    /// With no back car only frontCar is visible and placed at its single-car spot; with a back car
    /// both are placed, the back one small and offset.
    /// </summary>
    private void ShowCar(GameObject frontCar, GameObject backCar = null)
    {
        frontCar.transform.localScale = Vector3.one;
        frontCar.transform.localPosition = frontCarPosition;
        frontCar.gameObject.SetActive(true);
        curFrontCar = frontCar;
        UpdateCarNameLabel();
        // Single-car case hides the other car explicitly, because a previous two-car layout may
        // have left it active.
        if (backCar == null)
        {
            if (frontCar == goCarA)
            {
                goCarB.gameObject.SetActive(false);
            }
            else
            {
                goCarA.gameObject.SetActive(false);
            }
            // Keeps z from frontCarPosition but moves x and y to -52 and 33, which differs from
            // the two-car front position of the origin.
            frontCar.transform.localScale = frontCarScale;
            frontCar.transform.SetLocalPositionX(-52);
            frontCar.transform.SetLocalPositionY(33);
            frontCar.Find<UIIcon>("Texture").IconName = "backgroundtextures_shouchongcara";
        }
        else
        {
            // In the two-car case the back car and front car receive different icon names, while a
            // lone car gets the same name as the back car here.
            backCar.transform.localScale = backCarScale;
            backCar.transform.localPosition = backCarPosition;
            backCar.gameObject.SetActive(true);
            backCar.Find<UIIcon>("Texture").IconName = "backgroundtextures_shouchongcara";
            frontCar.Find<UIIcon>("Texture").IconName = "backgroundtextures_shouchongcarb";
        }
    }

    private void UpdateCarNameLabel()
    {
        // Any value other than goCarA, including null, reads CarBInfo; a missing info leaves the
        // label empty.
        var carInfo = curFrontCar == goCarA? data.CarAInfo : data.CarBInfo;
        carNameLabel.text = carInfo != null ? carInfo.m_name : string.Empty;
    }

    private void HideUi()
    {
        goCarA.gameObject.SetActive(false);
        goCarB.gameObject.SetActive(false);
        carNameLabel.text = string.Empty;

        awardA.gameObject.SetActive(false);
        awardB.gameObject.SetActive(false);

        chargeBtn1.gameObject.SetActive(false);
        chargeBtn2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Type 1 fills the AwardB card, the price label and Btn1's label; type 2 fills the AwardA
    /// card, Btn2's label, and also a title price taken from type 1. Any other type only logs a
    /// debug toast.
    /// </summary>
    private void UpdateAwards(int type)
    {
        List<AwardInfo> awardInfos;
        data.Awards.TryGetValue(type, out awardInfos);

        var moneyYuan = 0f;
        UIGrid grid;
        GameObject card;
        UILabel time;
        UILabel carName;
        UILabel pay;
        UILabel btnPay;

        if (type == 1)
        {
            grid = awardBGrid;
            card = awardB;
            time = awardBTime;
            carName = awardBCarName;
            pay = awardBPay;
            btnPay = btnAPay;
        }
        else if (type == 2)
        {
            grid = awardAGrid;
            card = awardA;

            time = awardATime;
            carName = awardACarName;
            pay = awardAPay;
            btnPay = btnBPay;
            // Title price of the type 2 card shows the type 1 amount, so a missing type 1 entry
            // blanks it instead of failing.
            if (data.RechargeTypes.ContainsKey(1))
            {
                moneyYuan = data.RechargeTypes[1].Money;
                moneyYuan = (float)Math.Round(moneyYuan / 100, 2);
                awardATitlePay.text = string.Format("${0}", moneyYuan);
            }
            else
            {
                awardATitlePay.text = string.Empty;
            }
        }
        else
        {
            Toast.Debug("配置错误, 不存在首充档位: {0}", type);
            return;
        }

        // Money is divided by 100 and rounded to two decimals: 499 becomes 4.99 and is shown as
        // "$4.99", and the same value is formatted into the button label.
        moneyYuan = data.RechargeTypes[type].Money;
        moneyYuan = (float)Math.Round(moneyYuan / 100, 2);
        pay.text = string.Format("${0}", moneyYuan);
        // A positive car Time selects the limited-time text, zero or less the permanent text;
        // carTime itself is not assigned to any label in this method.
        string carTime = data.Cars[type].Time > 0 ? UIText.Str("BackPack_UI_LimitTime") : UIText.Str("permanent");

        carName.text = string.Empty;
        btnPay.text = Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_TaskWindow_RootList_TemplateTask_ButtonRecharge_Label") + string.Format(Singleton<UIText>.Instance.GetTextValue("Yuan_in_Taiwan"), moneyYuan);

        // Card is hidden when the type has no award list or an empty one; UpdateUi later overrides
        // this per State.
        card.gameObject.SetActive(awardInfos != null && awardInfos.Count > 0);

        if (awardInfos != null)
        {
            // Exactly five awards get narrower cells (86 instead of 100) and a start further left
            // (-188 instead of -168) so they fit the card.
            if (awardInfos.Count == 5)
            {
                grid.transform.SetLocalPositionX(-188);
                grid.cellWidth = 86;
            }
            else
            {
                grid.transform.SetLocalPositionX(-168);
                grid.cellWidth = 100;
            }

            // InitGrid calls the lambda once per award index, so each cell is filled from the
            // award at the same index.
            UIHelper.InitGrid(grid, awardInfos.Count, (index, item) =>
            {
                var info = awardInfos[index];

                var icon = item.FindPath<UIIcon>("Icon");
                var loading = item.FindPath<GameObject>("Loading");
                var count = item.FindPath<UILabel>("Count");
                var limit = item.FindPath<UILabel>("Limit");

                // 资源加载器
                loading.SetActive(false);

                // 显示物品数量
                if (info.Info.IsCar)
                {
                    count.text = string.Empty;

                    limit.gameObject.SetActive(true);
                    // Car awards show a duration instead of a count: Time divided by 24 plus a day
                    // suffix, so 72 shows 3 days, and a Time of 0 shows the permanent text.
                    limit.text = info.Time > 0 ? (info.Time / 24) + Singleton<UIText>.Instance.GetTextValue("天") : Singleton<UIText>.Instance.GetTextValue("永久");
                }
                else
                {
                    // Non-car counts of 1 or less are left blank, so only stacks above one show a
                    // number.
                    count.text = info.Count > 1 ? info.Count.ToString() : string.Empty;
                    limit.gameObject.SetActive(false);
                }

                // 显示图标
                icon.TempateId = info.TmpId;

                // 显示 ItemTips
                var itemInfo = info.Info;
                // Pressing shows the tip and releasing hides it, because the press state is passed
                // through as the show flag.
                item.GetComponent<UIEventListener>().onPress = (go, state) =>
                {
                    ShowItemTips(itemInfo, type, index, info.Count, state);
                };
            });
        }
    }

    /// <summary>
    /// Fills the tip from the item template, places it over the pressed cell, grows it for long
    /// descriptions and toggles visibility; on release only the visibility is changed.
    /// </summary>
    private void ShowItemTips(ItemTemplateInfo itemInfo, int type, int index, int count, bool show)
    {
        if (show)
        {
            itemTipsName.text = itemInfo.m_itemName;
            itemTipsCount.text = UIText.Str("数量:") + " " + count;
            itemTipsDesc.text = itemInfo.m_description;
            switch (type)     // 为了兼容 UIGrid 的排列方式
            {
                case 1:
                    // Index over 4 spreads five cells from left to right corner: index 0 sits at x
                    // -200, index 2 at -60, index 4 at 80.
                    itemTips.transform.localPosition = Vector3.Lerp(tipsTopLeftPos, tipsTopRightPos, index / 4f);
                    break;
                case 2:
                    itemTips.transform.localPosition = Vector3.Lerp(tipsBottomLeftPos, tipsBottomRightPos, index / 4f);
                    break;
                default:
                    itemTips.transform.localPosition = tipsTopLeftPos;
                    break;
            }
            // Each pixel of description beyond 40 adds to the base height of 140 and moves the tip
            // up by the same amount, capped at y 198: a description 70 high gives height 170 and a
            // top row y of 162.
            int plus = Mathf.Max(0, itemTipsDesc.height - 40);
            itemTips.height = 140 + plus;
            float y = Mathf.Min(198, itemTips.transform.localPosition.y + plus);
            itemTips.transform.SetLocalPositionY(y);
        }

        itemTips.gameObject.SetActive(show);
    }

    /// <summary>
    /// Applies the style, name icon, both award cards and a State-driven layout; it is the single
    /// refresh path for initial show, async load and state change events.
    /// </summary>
    private void UpdateUi(RechargeData rechargeData)
    {
        // Unity's overloaded equality reports a destroyed component as null, which guards against
        // late async callbacks and events after Destroy.
        if (this == null)
        {
            D.LogWarning("界面已经被销毁了, 忽略界面更新操作!");
            return;
        }

        // Checks the global cache rather than the argument, so a refresh is dropped while the
        // global recharge data reports no data.
        if (!Singleton<GlobalData>.Instance.RechargeData.HasData)
        {
            return;
        }

        data = rechargeData;

        gameObject.SetActive(true);

        UpdateStyle();

        // Name icon is shown as soon as any car has Time 0; nothing here hides it again.
        foreach (var car in rechargeData.Cars)
        {
            if (car.Value.Time == 0)
            {
                carNameIcon.gameObject.SetActive(true);
                break;
            }
        }
        UpdateAwards(1);
        UpdateAwards(2);
        // Both infos null also counts as the same, which results in a single car and no swap
        // button.
        bool isTheSame = rechargeData.CarAInfo == rechargeData.CarBInfo;

        // States other than 0, 1 and 2 match no branch, leaving card visibility as UpdateAwards
        // set it and the cars and buttons unchanged.
        if (rechargeData.State == 0)
        {   // 未充值: 展示汽車切換按钮, 展示大卡片和小卡片, 显示充值二个按钮
            changeCarBtn.gameObject.SetActive(!isTheSame);                         // 不相同的时候才显示切换汽车

            if (isTheSame)
            {
                ShowCar(goCarA);
            }
            else
            {
                ShowCar(goCarB, goCarA);
            }

            awardB.gameObject.SetActive(true);
            awardA.gameObject.SetActive(true);
            awardA.transform.SetLocalPositionX(11);
            awardA.transform.SetLocalPositionY(-192.1f);
            chargeBtn1.gameObject.SetActive(true);
            chargeBtn2.gameObject.SetActive(true);

            chargeTips.gameObject.SetActive(false);
        }
        else if (rechargeData.State == 1)
        {   // 只能参与定期的, 只展示小卡片, 显示充值一个按钮
            changeCarBtn.gameObject.SetActive(false);

            ShowCar(goCarA);

            awardB.gameObject.SetActive(false);
            awardA.gameObject.SetActive(true);
            awardA.transform.SetLocalPositionY(-95);
            chargeBtn1.gameObject.SetActive(false);
            chargeBtn2.gameObject.SetActive(true);

            chargeTips.gameObject.SetActive(false);
        }
        else if (rechargeData.State == 2)
        {   // 已充值, 展示汽車切換按钮, 展示大卡片和小卡片, 显示充值二个按钮(不可点击)
            changeCarBtn.gameObject.SetActive(!isTheSame);                         // 不相同的时候才显示切换汽车

            if (isTheSame)
            {
                ShowCar(goCarA);
            }
            else
            {
                ShowCar(goCarB, goCarA);
            }

            awardB.gameObject.SetActive(true);
            awardA.gameObject.SetActive(true);
            awardA.transform.SetLocalPositionX(11);
            awardA.transform.SetLocalPositionY(-192.1f);
            chargeBtn1.gameObject.SetActive(false);
            chargeBtn2.gameObject.SetActive(false);

            chargeTips.gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// 设置窗口样式
    /// </summary>
    private void SetStyle(Style style)
    {
        this.style = style;
    }

    /// <summary>
    /// 更新窗口样式
    /// </summary>
    private void UpdateStyle()
    {
        // Called from UpdateUi, so the style set earlier only takes visual effect once data
        // arrives.
        if (style == Style.View)
        {   // 界面内显示
            spriteMask.gameObject.SetActive(false);
            buttonClose.gameObject.SetActive(false);
        }
        else if (style == Style.Window)
        {   // 窗口显示
            buttonClose.gameObject.SetActive(true);
            spriteMask.gameObject.SetActive(true);
            transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 显示/隐藏
    /// </summary>
    public void SetDisplay(bool isDisplay, Action onClose = null)
    {
        // Replaced on every call, including hide calls, so the latest onClose wins.
        onCloseAction = onClose;

        // 主界面的时候显示/隐藏
        if (isDisplay)
        {
            // Subscribing on show and unsubscribing on hide or destroy keeps the panel refreshing
            // while visible.
            FRechargeReceiver.StateChangeEvent += StateChangeEvent;

            // 请求数据
            if (Singleton<GlobalData>.Instance.RechargeData.HasData)
            {
                UpdateUi(Singleton<GlobalData>.Instance.RechargeData);
            }
            else
            {
                Loading.ShowTransparent(LoadingKey.Global);
                // Product list and reward info are requested together; Then runs only after both
                // callbacks signal done, then the overlay is dismissed and the UI is refreshed
                // from the global data.
                Async
                    .Start()
                    .Parallel(RequestProductList, done =>
                    {
                        FRechargeSend.RequestRewardInfo(rechargeData => done());        // 奖励信息
                    })
                    .Then(() =>
                    {
                        Loading.DismissTransparent();
                        UpdateUi(Singleton<GlobalData>.Instance.RechargeData);
                    });
            }

            // Only window style pauses alerts, matching the resume on hide and in OnDestroy.
            if (style == Style.Window)
            {
                PauseAlerts();
            }
        }
        else
        {
            FRechargeReceiver.StateChangeEvent -= StateChangeEvent;

            if (style == Style.Window)
            {
                ResumeAlerts();
            }
        }

        // Runs before any async data returns, so the panel may be visible briefly before UpdateUi
        // fills it.
        gameObject.SetActive(isDisplay);
        IsOpened = isDisplay;
    }

    /// <summary>
    /// Each alert source is paused under the same key that ResumeAlerts passes back.
    /// </summary>
    private static void PauseAlerts()
    {
        PvpInvitationAlert.Pause("UIFirstRecharge");
        GuildDefine.PauseGoToGuildRank("UIFirstRecharge");
        SceneLovers.Pause("UIFirstRecharge");
        ChatSpeakerPool.Instance.Pause("UIFirstRecharge");
    }

    private static void ResumeAlerts()
    {
        PvpInvitationAlert.Resume("UIFirstRecharge");
        GuildDefine.ResumeGoToGuildRank("UIFirstRecharge");
        SceneLovers.Resume("UIFirstRecharge");
        ChatSpeakerPool.Instance.Resume("UIFirstRecharge");
    }

    // 請求商品列表
    private void RequestProductList(Action callback)
    {
        var receive = new RechargeReceive();
        // Receiver is registered for id 13 only until the list arrives, then removed inside the
        // handler.
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(13, receive);

        // 這個閉包容器的作用是, 為了能在接受協議回來的時候(不是要相應的協議), 把事件取消掉
        Action<List<ProductData>> action = null;
        // Declaring action as null first lets the lambda refer to itself, so it can remove its own
        // listener on the first list it receives.
        action = list =>
        {
            Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver(13, receive);
            Singleton<RechargeAction>.Instance.RemoveDiamondListListener(action);
            RechargeWindowLogic.Instance.updateDiamondProductList(list);

            // Signals the Parallel step in SetDisplay that the product list is done.
            callback();
        };
        Singleton<RechargeAction>.Instance.AddDiamondListListener(action);
        RechargeSend.RequestDiamondProductList();
    }

    private void StateChangeEvent()
    {
        // State changes always refresh from the global cache, not from any event argument.
        UpdateUi(Singleton<GlobalData>.Instance.RechargeData);
    }
    #endregion

    #region 显示接口

    /// <summary>
    /// 作为界面的显示
    /// </summary>
    public static void ShowInView(Transform parent, Action<UIFirstRecharge> finished)
    {
        // Simple loading indicator spans the prefab load and is dismissed after the finished
        // callback returns.
        Loading.ShowSimple();

        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/HotScene/UIFirstRecharge", (obj, data) =>
        {
            var go = Instantiate(obj);
            // Passing false keeps the prefab's local transform relative to the new parent instead
            // of its world placement.
            go.transform.SetParent(parent, false);

            var view = go.GetComponent<UIFirstRecharge>();
            // Style is set but SetDisplay is not called here, so the caller must show the view
            // from the finished callback.
            view.SetStyle(Style.View);

            if (finished != null)
            {
                finished(view);
            }

            Loading.DismissSimple();
        });
    }

    /// <summary>
    /// 作为窗口显示
    /// </summary>
    /// <param name="onClose">窗口关闭时</param>
    /// <param name="finished">界面创建完毕</param>
    public static void ShowWindow( Action onClose = null, Action<UIFirstRecharge> finished = null)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/HotScene/UIFirstRecharge", (obj, data) =>
        {
            var go = Instantiate(obj);

            var view = go.GetComponent<UIFirstRecharge>();

            // Reuses an existing UIPopZ or adds one, then Reflash is called on it before the
            // window is shown.
            var popz = view.GetComponent<UIPopZ>() ?? view.gameObject.AddComponent<UIPopZ>();
            popz.Reflash();

            // Scene changes hide the window through OnChangeToScene; OnDestroy removes this
            // subscription.
            SceneManager.OnChangeToScene += view.OnChangeToScene;

            // Style must precede SetDisplay so alerts are paused and UpdateStyle shows the mask
            // and close button.
            view.SetStyle(Style.Window);
            view.SetDisplay(true, onClose);

            if (finished != null)
            {
                finished(view);
            }
        });
    }

    private void OnChangeToScene(SceneGame sceneGame)
    {
        // Passes the stored callback back in, so hiding here does not clear onCloseAction, and the
        // callback is not invoked.
        SetDisplay(false, onCloseAction);
    }

    private void OnDestroy()
    {
        // Window style resumes alerts on destroy as well as on hide, covering closes that never
        // call SetDisplay(false).
        if (style == Style.Window)
        {
            ResumeAlerts();
        }

        FRechargeReceiver.StateChangeEvent -= StateChangeEvent;
        SceneManager.OnChangeToScene -= OnChangeToScene;

        IsOpened = false;
    }
    #endregion
}
