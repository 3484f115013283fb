/*
 * Runs the gold (coupon-currency) gamble widget. OnInit binds its labels, sprites and buttons
 * under RootTween. SetUIData copies a status snapshot into StatusData and redraws costs and the ad
 * texture. Update lowers TimeLeftFreeGold once per whole second of real time while free draws
 * remain. The once and ten buttons check the player's CashCoupon, send a paid gamble request and
 * subscribe GambleUnFreeResponse. That handler unsubscribes itself and passes the prizes to
 * UIGambleWindow after both widgets hide.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UIGoldGamble : UIBehaviour
{
    private UILabel _lblTitle;

    private UIEventListener _elHelp;

    private UISprite _sprAdvertise;

    private UILabel _lblFreeDelay;

    private UILabel _lblLuckyVal;

    private UIEventListener _elOnce;

    private UIEventListener _elTen;

    private UISprite _sprIconOnce;

    private UISprite _sprIconTen;

    private UILabel _lblCostOnce;

    private UILabel _lblCostTen;

    private TextureTemplateViewCtrl _txtrViewCtrlAds;

    private Transform _tsfRootTween;

    public GambleGoldStatusData StatusData;

    /// <summary>
    /// Whole seconds of realtimeSinceStartup at the last countdown tick; 0 means counting has not
    /// started.
    /// </summary>
    private int lastTime;

    private bool isRunUpdate;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each enable slides the widget in horizontally from -1000 to 0; PlayHideTween runs the
        // reverse slide.
        _tsfRootTween = this.transform.FindChild("RootTween");
        UIHelper.PrimalFryHorizontal(_tsfRootTween, -1000, 0, null);
    }

    public void PlayHideTween(Action callbackFinished)
    {
        UIHelper.PrimalFryHorizontal(_tsfRootTween, 0, -1000, callbackFinished);
    }

    void Update()
    {
        UpdateTimeFree();
    }

    private void UpdateTimeFree()
    {
        // No countdown runs before the first status arrives or when no free draws remain.
        if (StatusData == null || StatusData.CountLeftFreeGold <= 0)
            return;

        if (lastTime == 0)
        {
            // If less than a second has passed since startup, the cast yields 0, so this branch
            // repeats until a whole second is reached.
            lastTime = (int)Time.realtimeSinceStartup;
            return;
        }

        // Fractions carry over because lastTime advances only by whole seconds. For example,
        // lastTime 100 and real time 102.7 gives elapsed 2, new lastTime 102, and TimeLeftFreeGold
        // lowered by 2.
        int elapsedSeconds = (int)(Time.realtimeSinceStartup - lastTime);
        if (elapsedSeconds >= 1)
        {
            lastTime += elapsedSeconds;
            StatusData.TimeLeftFreeGold -= elapsedSeconds;
            // Passing null redraws from the current StatusData without copying new values.
            SetUIData(null);
        }
    }

    public override void OnInit()
    {
        _lblTitle = GetTransformByNodePath("RootTween/SprBgTitle/LblTitle").GetComponent<UILabel>();
        _elHelp = GetTransformByNodePath("RootTween/BtnHelp").GetComponent<UIEventListener>();
        _elHelp.onClick = OnHelpClick;

        _lblFreeDelay = GetTransformByNodePath("RootTween/LblDelay").GetComponent<UILabel>();
        NGUITools.SetActive(_lblFreeDelay.gameObject, false);

        _lblLuckyVal = GetTransformByNodePath("RootTween/LblLuckyVal").GetComponent<UILabel>();

        _elOnce = GetTransformByNodePath("RootTween/BtnOnce").GetComponent<UIEventListener>();
        _elOnce.onClick = OnOnceClick;
        _elTen = GetTransformByNodePath("RootTween/BtnTen").GetComponent<UIEventListener>();
        _elTen.onClick = OnTenClick;
        _sprIconOnce = GetTransformByNodePath("RootTween/CostOnce/SprIcon").GetComponent<UISprite>();
        _sprIconTen = GetTransformByNodePath("RootTween/CostTen/SprIcon").GetComponent<UISprite>();
        _lblCostOnce = GetTransformByNodePath("RootTween/CostOnce/LblVal").GetComponent<UILabel>();
        _lblCostTen = GetTransformByNodePath("RootTween/CostTen/LblVal").GetComponent<UILabel>();
    }

    void Start()
    {

    }

    public void SetUIData(GambleGoldStatusData data)
    {
        // Creating an empty status on the first call gives a null redraw an object to read from.
        if (StatusData == null)
            StatusData = new GambleGoldStatusData();
        if (data != null)
        {
            StatusData.CopyValFrom(data);

            // The ad texture controller is added only when the node lacks one, and the texture is
            // sized 310 by 420 at that time.
            if (GetTransformByNodePath("RootTween/RootAds").GetComponent<TextureTemplateViewCtrl>() == null)
            {
                _txtrViewCtrlAds = GetTransformByNodePath("RootTween/RootAds").gameObject.AddComponent<TextureTemplateViewCtrl>();
                UITexture uiTx = _txtrViewCtrlAds.transform.FindChild("TextureIcon").GetComponent<UITexture>();
                uiTx.width = 310;
                uiTx.height = 420;
                _txtrViewCtrlAds.SetTextureByPath("Icon/" + StatusData.TxtrNameGold, false);
            }
        }

        _lblTitle.text = UIText.Instance.GetTextValue("GamblePrefab_RootTween_RootGold_GambleWidget_RootTween_SprBgTitle_LblTitle");
        _lblLuckyVal.gameObject.SetActive(false);
        _sprIconOnce.spriteName = "Common_dianquanicon_Background_Normal";
        _sprIconTen.spriteName = "Common_dianquanicon_Background_Normal";
        _sprIconOnce.MakePixelPerfect();
        _sprIconTen.MakePixelPerfect();
        _lblCostOnce.text = StatusData.CostOneGold.ToString();
        _lblCostTen.text = StatusData.CostTenGold.ToString();
        // Re-applies the ad texture on every redraw, including countdown ticks.
        _txtrViewCtrlAds.SetTextureByPath("Icon/" + StatusData.TxtrNameGold, false);
    }

    /// <summary>
    /// 显示帮助界面
    /// </summary>
    /// <param name="go"></param>
    void OnHelpClick(GameObject go)
    {
        // The help panel opens only after the diamond hide tween finishes; both gamble widgets are
        // then deactivated.
        UIGambleWindow.Current.HideGamblesUI(() =>
        {
            UIGambleHelp.CurrencyType = GambleCurrencyType.COUPON;
            UIGambleHelp.Current.gameObject.SetActive(true);
            UIGambleWindow.Current._gambleGold.gameObject.SetActive(false);
            UIGambleWindow.Current._gambleDiamond.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 一次领取金币
    /// </summary>
    /// <param name="go"></param>
    void OnOnceClick(GameObject go)
    {
        // Compares the one-draw cost with the player's CashCoupon cast to int; a shortfall offers
        // recharge instead of sending a request.
        if (StatusData.CostOneGold > (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.CashCoupon)
        {
            ShowMsgBoxNotEnoughGold();
            return;
        }

        GambleSender.RequestUnFreeGamble(GambleCurrencyType.COUPON, GambleNumberType.ONE);
        // Remove-then-add keeps one subscription even after repeated clicks.
        GambleAction.Instance.OnGambleUnFreeResponse -= GambleUnFreeResponse;
        GambleAction.Instance.OnGambleUnFreeResponse += GambleUnFreeResponse;
    }

    public void ShowMsgBoxNotEnoughGold()
    {
        MsgBox.Show(UIText.Instance.GetTextValue("Gamble_NotEnoughCoupon"), MsgBoxType.OK_CANCEL, (e) =>
        {
            if (e == MsgBoxEvent.YES)
            {

                // The gamble window is hidden only if the recharge window actually opened, and it
                // reappears when that window's close event fires.
                bool windowOpened = SceneRecharge.CreateRechargeWindow();
                if (windowOpened)
                {
                    UIGambleWindow.Current.gameObject.SetActive(false);

                    UIRechargeWindow.OnWindowCloseEvent -= CallbackCloseRechargeWindow;
                    UIRechargeWindow.OnWindowCloseEvent += CallbackCloseRechargeWindow;
                }
            }
        });
    }

    void CallbackCloseRechargeWindow()
    {
        // Detaches itself, so each recharge visit restores the gamble window once.
        UIRechargeWindow.OnWindowCloseEvent -= CallbackCloseRechargeWindow;

        UIGambleWindow.Current.gameObject.SetActive(true);
    }

    /// <summary>
    /// 免费领取金币回调
    /// </summary>
    /// <param name="result"></param>
    /// <param name="prizeDatas"></param>
    /// <param name="parms"></param>
    /// <param name="isResolve"></param>
    public void GambleFreeResponse(int result, List<GamblePrizeData> prizeDatas, List<int> parms, bool isResolve)
    {
        // Detaches itself first, so each subscription handles one response.
        GambleAction.Instance.OnGambleFreeResponse -= GambleFreeResponse;
        if (result == (int)GambleDefine.Result.SUCCESS)
        {
            // parms[4] holds the free-draw outcome; the prize flow starts only when both the
            // result and this outcome are SUCCESS.
            if (parms[4] == (int)GambleDefine.FreeResultType.SUCCESS)
            {
                UIGambleWindow.Current.HideGamblesUI(() =>
                {
                    UIGambleWindow.Current.ShowGetPrizeUI(GambleCurrencyType.COUPON, GambleNumberType.ONE, prizeDatas, isResolve);
                });
            }
        }
        else
        {
            GambleDefine.ResetGambleUI();
        }

        // parms[0], [1] and [2] refresh the free-draw time, remaining count and configured count
        // whether or not the draw succeeded.
        StatusData.TimeLeftFreeGold = parms[0];
        StatusData.CountLeftFreeGold = parms[1];
        StatusData.CountCfgFreeGold = parms[2];
        SetUIData(null);
    }

    public void GambleUnFreeResponse(int result, List<GamblePrizeData> prizeDatas, int luckyVal, bool isResolve)
    {
        GambleAction.Instance.OnGambleUnFreeResponse -= GambleUnFreeResponse;
        if (result == (int)GambleDefine.Result.SUCCESS)
        {
            // Hides any earlier prize panel before the new draw is shown.
            UIGambleWindow.Current.GobjGamblePrizes.SetActive(false);
            // Exactly 10 prizes are shown as a ten-draw; any other count is shown as a single
            // draw.
            GambleNumberType numType = prizeDatas.Count == 10 ? GambleNumberType.TEN : GambleNumberType.ONE;

            UIGambleWindow.Current.HideGamblesUI(() =>
            {
                UIGambleWindow.Current.ShowGetPrizeUI(GambleCurrencyType.COUPON, numType, prizeDatas, isResolve);
            });
        }
        else
        {
            GambleDefine.ResetGambleUI();
        }

    }

    void OnTenClick(GameObject go)
    {
        // Same affordability check and request flow as OnOnceClick, using the ten-draw cost.
        if (StatusData.CostTenGold > (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.CashCoupon)
        {
            ShowMsgBoxNotEnoughGold();
            return;
        }

        GambleSender.RequestUnFreeGamble(GambleCurrencyType.COUPON, GambleNumberType.TEN);
        GambleAction.Instance.OnGambleUnFreeResponse -= GambleUnFreeResponse;
        GambleAction.Instance.OnGambleUnFreeResponse += GambleUnFreeResponse;
    }
}
