/*
 * Diamond gamble panel: it tweens in and shows the free-draw countdown, the lucky value and the
 * one- and ten-draw costs. Button clicks become gamble requests, and each request attaches a
 * handler to GambleAction's response events, removing it first so it is never attached twice. A
 * successful response updates StatusData, hides the gamble panels and opens the prize view; a
 * failed one calls GambleDefine.ResetGambleUI. Update counts the free-draw timer down in whole
 * seconds and redraws through SetUIData. OnInit must run before SetUIData or Start, because both
 * use the components and tip it caches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDiamondGamble : UIBehaviour
{
    private UILabel _lblTitle;
    private UIEventListener _elHelp;
    private UISprite _sprAdvertise;
    private UILabel _lblFreeDelay;
    private UILabel _lblLuckyVal;
    private UIEventListener _elOnce;
    private UISprite _sprPoint;
    private UIEventListener _elTen;
    private UISprite _sprIconOnce;
    private UISprite _sprIconTen;
    private UILabel _lblCostOnce;
    private UILabel _lblCostTen;
    private TextureTemplateViewCtrl _txtrViewCtrlAds;//用来显示广告图片
    private bool isRunUpdate = false;
    /// <summary>
    /// Time.time in whole seconds at the last countdown step; 0 means no countdown is running, and
    /// the next frame starts one.
    /// </summary>
    private int lastTime = 0;

    private Transform _tsfRootTween;

    /// <summary>
    /// SetUIData fills this through CopyValFrom; the countdown and the responses then change it in
    /// place.
    /// </summary>
    public GambleDiamondStatusData StatusData;

    private Tip tipDiamondGamble;

    protected override void OnEnable()
    {
        base.OnEnable();
        _tsfRootTween = transform.FindChild("RootTween");
        // Horizontal tween of the root from 1000 to 0 on every enable. PlayHideTween runs the
        // reverse and passes its callback to the same helper.
        UIHelper.PrimalFryHorizontal(_tsfRootTween, 1000f, 0f, null, 1f);
    }

    public void PlayHideTween(Action callbackFinished)
    {
        UIHelper.PrimalFryHorizontal(_tsfRootTween, 0f, 1000f, callbackFinished, 1f);
    }

    public override void OnInit()
    {
        _lblTitle = GetTransformByNodePath("RootTween/SprBgTitle/LblTitle").GetComponent<UILabel>();
        _elHelp = GetTransformByNodePath("RootTween/BtnHelp").GetComponent<UIEventListener>();
        _elHelp.onClick = OnHelpClick;
        _lblFreeDelay = GetTransformByNodePath("RootTween/LblDelay").GetComponent<UILabel>();
        _lblLuckyVal = GetTransformByNodePath("RootTween/LblLuckyVal").GetComponent<UILabel>();
        _elOnce = GetTransformByNodePath("RootTween/BtnOnce").GetComponent<UIEventListener>();
        _elOnce.onClick = OnOnceClick;
        _sprPoint = GetTransformByNodePath("RootTween/BtnOnce/SprPoint").GetComponent<UISprite>();
        _elTen = GetTransformByNodePath("RootTween/BtnTen").GetComponent<UIEventListener>();
        _elTen.onClick = OnTenClick;
        _sprIconOnce = GetTransformByNodePath("RootTween/CostOnce/SprIcon").GetComponent<UISprite>();
        _sprIconTen = GetTransformByNodePath("RootTween/CostTen/SprIcon").GetComponent<UISprite>();
        _lblCostOnce = GetTransformByNodePath("RootTween/CostOnce/LblVal").GetComponent<UILabel>();
        _lblCostTen = GetTransformByNodePath("RootTween/CostTen/LblVal").GetComponent<UILabel>();

        tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
    }

    private void Start()
    {
        tipDiamondGamble.Click(2, false);
        // Step 3 of the tip points at the single-draw button and is displayed at once; step 5
        // points at the lucky value label.
        tipDiamondGamble.Register(_elOnce.gameObject, 3);

        tipDiamondGamble[3].backPaneHalfBoardVisable = false;
        tipDiamondGamble.Display(3);
        tipDiamondGamble.Register(_lblLuckyVal.gameObject, 5);
    }

    /// <summary>
    /// Called either with new status data or with no argument to redraw from StatusData alone,
    /// which the countdown does every second.
    /// </summary>
    public void SetUIData(GambleDiamondStatusData data = null)
    {
        if (StatusData == null)
        {
            StatusData = new GambleDiamondStatusData();
        }

        if (data != null)
        {
            StatusData.CopyValFrom(data);

            // The ad texture is set up only when RootAds has no TextureTemplateViewCtrl yet. Later
            // calls keep the first texture even if TxtrNameDiamond changes.
            if (GetTransformByNodePath("RootTween/RootAds").GetComponent<TextureTemplateViewCtrl>() == null)
            {
                _txtrViewCtrlAds = GetTransformByNodePath("RootTween/RootAds").gameObject.AddComponent<TextureTemplateViewCtrl>();
                UITexture adIcon = _txtrViewCtrlAds.transform.FindChild("TextureIcon").GetComponent <UITexture>();
                adIcon.width = 310;
                adIcon.height = 420;
                _txtrViewCtrlAds.SetTextureByPath("Icon/" + StatusData.TxtrNameDiamond, false);

            }

        }

        _lblTitle.text = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_RootTween_RootGold_GambleWidget_RootTween_SprBgTitle_LblTitle1");
        // A free draw is ready when the countdown is at or below 0. The red point then shows, and
        // the one-draw cost label shows a text instead of a price. Otherwise the delay label shows
        // the formatted remaining time and the label shows the cost in diamonds.
        bool isHide = StatusData.TimeLeftFreeDiamond <= 0;
        NGUITools.SetActive(_lblFreeDelay.gameObject, !isHide);
        NGUITools.SetActive(_sprPoint.gameObject, isHide);
        if (!isHide)
        {
            _lblFreeDelay.text = string.Format(Singleton<UIText>.Instance.GetTextValue("GamblePrefab_RootTween_RootGold_GambleWidget_RootTween_LblDelay"),GambleDefine.ScondsFormat(StatusData.TimeLeftFreeDiamond));
            _lblCostOnce.text = StatusData.CostOneDiamond.ToString();
        }
        else
        {
            _lblCostOnce.text = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_RootTween_RootGold_GambleWidget_RootTwee_CostOnce_LblVal");
        }
        _lblLuckyVal.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_GamblePrefab_RootTween_RootGold_GambleWidget_RootTween_LblLuckyVal"), StatusData.LuckyVal);
        _sprIconOnce.spriteName = "Common_zuanshi_Background_Normal";
        _sprIconTen.spriteName = "Common_zuanshi_Background_Normal";
        _lblCostTen.text = StatusData.CostTenDiamond.ToString();
    }

    private void OnHelpClick(GameObject go)
    {
        UIGambleWindow.Current.HideGamblesUI(() =>
        {
            UIGambleWindow.Current._gambleGold.gameObject.SetActive(false);
            UIGambleWindow.Current._gambleDiamond.gameObject.SetActive(false);
            UIGambleHelp.CurrencyType = GambleCurrencyType.DIAMOND;
            UIGambleHelp.Current.gameObject.SetActive(true);
        });
    }

    private void OnOnceClick(GameObject go)
    {
        int curCount = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Diamond;
        int cashCoupon = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.CashCoupon;

        // Balances are checked against diamonds alone and against diamonds plus cash coupons. With
        // 50 diamonds and 30 coupons, a cost of 60 asks for confirmation, a cost of 100 offers a
        // recharge, and a cost of 40 sends the request at once.
        if (StatusData.TimeLeftFreeDiamond > 0) //已开局
        {
            if (StatusData.CostOneDiamond > curCount && StatusData.CostOneDiamond <= cashCoupon + curCount)
            {
                ShowMsgBoxNotEnoughDiamond(GambleNumberType.ONE);
                return;
            }
            if (StatusData.CostOneDiamond > cashCoupon + curCount)
            {
                ShowMsgBoxCouponAndDiamondNotEnough();
                return;
            }
            GambleSender.RequestUnFreeGamble(GambleCurrencyType.DIAMOND, GambleNumberType.ONE);
            GambleAction.Instance.OnGambleUnFreeResponse -= GambleUnFreeResponse;
            GambleAction.Instance.OnGambleUnFreeResponse += GambleUnFreeResponse;
        }
        else //未开局
        {
            // With no countdown running the free draw is available, so no balance is checked.
            GambleSender.RequestFreeGamble(GambleCurrencyType.DIAMOND);
            GambleAction.Instance.OnGambleFreeResponse -= GambleFreeResponse;
            GambleAction.Instance.OnGambleFreeResponse += GambleFreeResponse;
        }
    }

    /// <summary>
    /// 钻石赌档金额不足提示框
    /// </summary>
    public void ShowMsgBoxCouponAndDiamondNotEnough()
    {

        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Gamble_CoupnAndDiamondNotEnough"), MsgBoxType.OK_CANCEL, e =>
        {
            if (e == MsgBoxEvent.OK)
            {
                // The gamble window is hidden, and a close handler is attached to bring it back,
                // only when the recharge window actually opened.
                bool windowOpened = SceneRecharge.CreateRechargeWindow(RechargeType.Recharge);
                if (windowOpened)
                {
                    UIGambleWindow.Current.gameObject.SetActive(false);
                    UIRechargeWindow.OnWindowCloseEvent -= CallbackCloseRechargeWindow;
                    UIRechargeWindow.OnWindowCloseEvent += CallbackCloseRechargeWindow;
                }
            }
        });
    }


    public void ShowMsgBoxNotEnoughDiamond(GambleNumberType lotteryType)
    {
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Gamble_NotEnoughDiamond"), MsgBoxType.OK_CANCEL, e =>
            {
                if (e == MsgBoxEvent.OK)
                {
                    // Confirming sends the same paid request as a direct click, for one draw or
                    // ten.
                    GambleSender.RequestUnFreeGamble(GambleCurrencyType.DIAMOND, lotteryType);
                    GambleAction.Instance.OnGambleUnFreeResponse -= GambleUnFreeResponse;
                    GambleAction.Instance.OnGambleUnFreeResponse += GambleUnFreeResponse;
                }
            });
    }

    private void CallbackCloseRechargeWindow()
    {
        // Detaches itself so a later recharge window close does not reactivate the gamble window.
        UIRechargeWindow.OnWindowCloseEvent -= CallbackCloseRechargeWindow;
        UIGambleWindow.Current.gameObject.SetActive(true);
    }

    private void UpdateTimeCalc()
    {
        if (StatusData == null || StatusData.TimeLeftFreeDiamond <= 0)
        {
            // Resetting here lets the next countdown start from a fresh timestamp.
            lastTime = 0;
            return;
        }
        // The first frame of a countdown only records the time; subtraction starts on the next
        // frame.
        if (lastTime == 0)
        {
            lastTime = (int)Time.time;
            return;
        }

        if (StatusData.TimeLeftFreeDiamond <= 0)
        {
            return;
        }

        // Only whole seconds are taken, and lastTime advances by the same amount, so fractions
        // carry over. For example, lastTime 100 and Time.time 102.7 give an offset of 2, set
        // lastTime to 102 and take two seconds off the countdown.
        int offset = (int)(Time.time - lastTime);
        if (offset >= 1)
        {
            lastTime += offset;

            StatusData.TimeLeftFreeDiamond -= offset;

            SetUIData();
        }
    }

    void Update()
    {
        UpdateTimeCalc();
    }

    public void GambleFreeResponse(int result, List<GamblePrizeData> prizeDatas, List<int> parms, bool isResolve) //value0为freetimeleft
    {
        if (result == 0)
        {
            // parms[4] is the mType, and only mType 1 is handled. Any other value changes nothing
            // and leaves the handler attached. parms[0] is the new free-draw time and parms[3] the
            // lucky value, in the order GambleViewModel builds them.
            if (parms[4] == 1)
            {
                GambleAction.Instance.OnGambleFreeResponse -= GambleFreeResponse;
                StatusData.TimeLeftFreeDiamond = parms[0];
                StatusData.LuckyVal = parms[3];
                SetUIData();
                UIGambleWindow.Current.HideGamblesUI(() =>
                {
                    UIGambleWindow.Current.ShowGetPrizeUI(GambleCurrencyType.DIAMOND, GambleNumberType.ONE, prizeDatas, isResolve);
                });
            }

        }
        else
        {
            // On failure the handler stays attached.
            GambleDefine.ResetGambleUI();
        }
    }

    private void OnTenClick(GameObject go)
    {
        int curCount = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Diamond;
        int cashCoupon = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.CashCoupon;

        // The same two-step balance check as the single draw, against the ten-draw price, with no
        // free path.
        if (StatusData.CostTenDiamond > curCount && StatusData.CostTenDiamond <= cashCoupon + curCount)
        {
            ShowMsgBoxNotEnoughDiamond(GambleNumberType.TEN);
            return;
        }
        if (StatusData.CostTenDiamond > cashCoupon + curCount)
        {
            ShowMsgBoxCouponAndDiamondNotEnough();
            return;
        }
        GambleSender.RequestUnFreeGamble(GambleCurrencyType.DIAMOND, GambleNumberType.TEN);
        GambleAction.Instance.OnGambleUnFreeResponse -= GambleUnFreeResponse;
        GambleAction.Instance.OnGambleUnFreeResponse += GambleUnFreeResponse;
    }

    public void GambleUnFreeResponse(int result, List<GamblePrizeData> prizeDatas, int luckyVal, bool isResolve)
    {
        if (result == 0)
        {
            // The previous prize panel is hidden before the new result is shown.
            UIGambleWindow.Current.GobjGamblePrizes.SetActive(false);
            GambleAction.Instance.OnGambleUnFreeResponse -= GambleUnFreeResponse;

            StatusData.LuckyVal = luckyVal;
            // This writes the bare number, while SetUIData formats it with a text template.
            _lblLuckyVal.text = luckyVal.ToString();
            // Ten prizes mean a ten-draw; any other count, including 0, is shown as a single draw.
            GambleNumberType numType = (prizeDatas.Count == 10) ? GambleNumberType.TEN : GambleNumberType.ONE;
            UIGambleWindow.Current.HideGamblesUI(() =>
            {
                UIGambleWindow.Current.ShowGetPrizeUI(GambleCurrencyType.DIAMOND, numType, prizeDatas, isResolve);
            });

        }
        else
        {
            GambleDefine.ResetGambleUI();
        }
    }

}
