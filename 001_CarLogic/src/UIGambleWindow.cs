/*
 * Controls the gamble screen. On init it finds the gold widget, clones it as the diamond widget
 * and attaches UIGoldGamble, UIDiamondGamble, UIGamblePrizes and UIGambleHelp. It then exposes
 * itself through Current so those components can call back. Enabling sends a status request, and
 * each response fills both widgets and schedules the next request for when the sooner positive
 * free-draw countdown ends. To show prizes, a widget first hides both widgets, then ShowGetPrizeUI
 * plays the spine animation, shows the prize list and updates the main-scene red point.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGambleWindow : UIBehaviour
{
    /// <summary>
    /// Set in OnInit; UIGoldGamble reaches the window, its widgets and the prize panel through
    /// this.
    /// </summary>
    public static UIGambleWindow Current = null;

    public UIGoldGamble _gambleGold;
    public UIDiamondGamble _gambleDiamond;
    public GameObject GobjGambleAnim;
    public GameObject GobjRootTween;
    public GameObject GobjGamblePrizes;

    public GambleGoldStatusData GoldStatusData;
    public GambleDiamondStatusData DiamondStatusData;

    private Transform _tsfRootGold;
    private Transform _tsfRootDiamond;

    private Tip tipDiamondGamble;

    public override void OnInit()
    {
        Current = this;
        GobjRootTween = GetTransformByNodePath("RootTween").gameObject;
        _tsfRootGold = GetTransformByNodePath("RootTween/RootGold");
        _tsfRootDiamond = GetTransformByNodePath("RootTween/RootDiamond");

        GobjGamblePrizes = GetTransformByNodePath("GamblePrizes").gameObject;

        UIGamblePrizes uiGamblePrizes = GobjGamblePrizes.AddComponent<UIGamblePrizes>();

        GameObject goGold = GetTransformByNodePath("RootTween/RootGold/GambleWidget").gameObject;
        // Cloned before UIGoldGamble is added at the gold node, so the copy carries no gold
        // component and takes UIDiamondGamble instead.
        GameObject goDiamond = UnityEngine.Object.Instantiate(goGold) as GameObject;

        UIGambleHelp.Current = GetTransformByNodePath("GambleHelp").gameObject.AddComponent<UIGambleHelp>();  

        UIEventListener elGoBack = GetTransformByNodePath("RootTween/Anchor/SpriteGoBack").GetComponent<UIEventListener>();
        elGoBack.onClick = OnGoBackClick;

        _gambleGold = goGold.AddComponent<UIGoldGamble>();
        _gambleGold.gameObject.name = "GambleGold";

        // 初始化钻石界面
        _gambleDiamond = goDiamond.AddComponent<UIDiamondGamble>();
        _gambleDiamond.gameObject.name = "GambleDiamond";

        Transform tsfGamle = _gambleDiamond.transform;
        // Instantiate leaves the clone outside this hierarchy, so it is reparented under
        // RootDiamond and its local position and scale are reset.
        tsfGamle.parent = this._tsfRootDiamond;
        tsfGamle.localPosition = Vector3.zero;
        tsfGamle.localScale = Vector3.one;

        tipDiamondGamble = TipManager.Instance.GetTip(FocusId.DiamondGambleFocus);
        // The diamond widget is visible when the new-feature flag is off, or once the diamond tip
        // has reached step 2.
        goDiamond.SetActive(!GlobalConfig.IsOpenNewFeature || tipDiamondGamble.CurStep >= 2); // 第二轮没有引导0,1,
        tipDiamondGamble.Register(elGoBack.gameObject, TipChildren.MountHolder6);

        if (GlobalConfig.IsOpenNewFeature)
        {
            // With the new-feature flag on, a failed gold-gamble focus check sends the player
            // straight to the main scene and stops initialization here.
            if (!TipManager.CanGoldGambleFocus())
            {
                SceneManager.Instance.SetScene(SceneId.Main);
                return;
            }
        }
    }

    protected override void OnEnable()
    {
        // Removing before adding keeps a single subscription when the window is enabled
        // repeatedly.
        GambleAction.Instance.OnGambleStatusResponse -= GambleStatusResponse;
        GambleAction.Instance.OnGambleStatusResponse += GambleStatusResponse;

        GambleSender.RequestState();
    }

    public override void OnRelease()
    {
        base.OnRelease();
        // Destroys the animation instance that PlayAnimationGetPrize creates lazily on first use.
        UnityEngine.Object.Destroy(this.GobjGambleAnim);

        GambleAction.Instance.OnGambleStatusResponse -= GambleStatusResponse;

        StopAllCoroutines();
    }

    // 返回主界面
    void OnGoBackClick(GameObject obj)
    {
        tipDiamondGamble.Click(TipChildren.MountHolder6);

        // PopScene runs only after the diamond hide tween finishes.
        HideGamblesUI(() =>
        {
            SceneManager.Instance.PopScene();
        });

    }

    /// <summary>
    /// 金币和钻石都关闭后的回调
    /// </summary>
    /// <param name="callback"></param>
    public void HideGamblesUI(Action callback)
    {
        // 金币抽奖只有关闭效果
        _gambleDiamond.PlayHideTween(callback);
        // Only the diamond tween carries the callback, so the callback does not wait for the gold
        // slide-out.
        _gambleGold.PlayHideTween(null);
    }

    /// <summary>
    /// 收到抽奖系统金币或钻石抽奖状态
    /// </summary>
    /// <param name="goldData"></param>
    /// <param name="diamondData"></param>
    private void GambleStatusResponse(GambleGoldStatusData goldData, GambleDiamondStatusData diamondData)
    {
        // The handler detaches itself on every response, and RequestStatus re-attaches it, so each
        // request is handled once.
        GambleAction.Instance.OnGambleStatusResponse -= GambleStatusResponse;
        GoldStatusData = goldData;
        DiamondStatusData = diamondData;
        _gambleGold.SetUIData(goldData);
        _gambleDiamond.SetUIData(diamondData);

        int nTimeLeftFreeGold = goldData.TimeLeftFreeGold;
        int nTimeLeftFreeDiamond = diamondData.TimeLeftFreeDiamond;
        // Cancels any pending delayed request so at most one timer is running.
        StopAllCoroutines();
        // Waits for whichever positive countdown ends first. For example, gold 30 and diamond 120
        // gives a 30-second wait. When both are 0 or below, no follow-up request is scheduled.
        if (nTimeLeftFreeGold <= 0 && nTimeLeftFreeDiamond > 0)
        {
            StartCoroutine(RequstStatusDelay(nTimeLeftFreeDiamond));
        }
        else if (nTimeLeftFreeGold > 0 && nTimeLeftFreeDiamond <= 0)
        {
            StartCoroutine(RequstStatusDelay(nTimeLeftFreeGold));
        }
        else if (nTimeLeftFreeGold > 0 && nTimeLeftFreeDiamond > 0)
        {
            StartCoroutine(RequstStatusDelay(nTimeLeftFreeGold < nTimeLeftFreeDiamond ? nTimeLeftFreeGold : nTimeLeftFreeDiamond));
        }

        // 红点显示
        bool bGoldRed = goldData.TimeLeftFreeGold <= 0 && goldData.CountLeftFreeGold > 0;
        bool bDimondRed = diamondData.TimeLeftFreeDiamond <= 0;
        // When a free diamond draw is ready and the diamond tip is at step 3 or earlier, the tip
        // completes its CashPage4 step and jumps to step 6.
        if (bDimondRed && TipManager.CanDiamondGambleFocus() && tipDiamondGamble.CurStep <= 3)
        {
            tipDiamondGamble.Click(TipChildren.CashPage4);
            tipDiamondGamble.SendDone(TipChildren.CashPage4);
            tipDiamondGamble.CurStep = 6;
            tipDiamondGamble.Display();
        }
    }

    private void RequestStatus()
    {
        GambleAction.Instance.OnGambleStatusResponse -= GambleStatusResponse;
        GambleAction.Instance.OnGambleStatusResponse += GambleStatusResponse;

        GambleSender.RequestState();
    }

    /// <summary>
    /// 延时请求抽奖数据
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    IEnumerator RequstStatusDelay(float time)
    {
        // WaitForSeconds counts scaled game time, with the whole-second countdown passed in as a
        // float.
        yield return new WaitForSeconds(time);

        RequestStatus();
    }

    /// <summary>
    /// 播放抽奖动画
    /// </summary>
    /// <param name="currencyType"></param>
    /// <param name="data"></param>
    public void PlayAnimationGetPrize(GambleCurrencyType currencyType, List<GamblePrizeData> data)
    {
        // The spine prefab is loaded and instantiated once, then reused for later draws.
        if (GobjGambleAnim == null)
        {
            var prefap = Resources.Load("Effects/prefab/Spine/Largecar_animation") as GameObject;
            GobjGambleAnim = GameObject.Instantiate(prefap) as GameObject;
            GobjGambleAnim.GetComponent<SpineGambleCtrl>().PlayAnimation(currencyType, data);
            GobjGambleAnim.transform.localPosition = new Vector3(10000, 0, 0);
        }
        else
        {
            GobjGambleAnim.GetComponent<SpineGambleCtrl>().PlayAnimation(currencyType, data);
        }

        // Hides the widget root while the prize animation plays.
        GobjRootTween.SetActive(false);
    }

    /// <summary>
    /// 展示抽奖结果
    /// </summary>
    /// <param name="currencyType"></param>
    /// <param name="numType"></param>
    /// <param name="data"></param>
    /// <param name="isResolve"></param>
    public void ShowPrizesGamble(GambleCurrencyType currencyType, GambleNumberType numType, List<GamblePrizeData> data, bool isResolve)
    {
        // Relies on the UIGamblePrizes component added in OnInit.
        GobjGamblePrizes.GetComponent<UIGamblePrizes>().ShowPirzes(currencyType, numType, data, isResolve);
    }

    /// <summary>
    /// 显示抽奖结果
    /// </summary>
    /// <param name="currencyType"></param>
    /// <param name="numType"></param>
    /// <param name="data"></param>
    /// <param name="isResolve"></param>
    public void ShowGetPrizeUI(GambleCurrencyType currencyType, GambleNumberType numType, List<GamblePrizeData> data, bool isResolve)
    {
        this.PlayAnimationGetPrize(currencyType, data);
        this.ShowPrizesGamble(currencyType, numType, data, isResolve);

        SetRedPointMainScene();
    }

    private void SetRedPointMainScene()
    {
        GambleDiamondStatusData statusData = this._gambleDiamond.StatusData;

        bool bShowDiamondRedPoint = false;

        // Only the diamond countdown drives the main-scene red point: it is lit when the countdown
        // is 0 or below.
        bShowDiamondRedPoint = statusData.TimeLeftFreeDiamond <= 0;
        UIMainScene.SetExistUnreadType(MainUnreadType.Gameble, bShowDiamondRedPoint);
    }
}
