/*
 * Runs a prize-draw screen that shows diamond and coupon draw costs, starts single or ten-item
 * draws, and asks the player to drag across a row of lights to trigger the result. The line
 * follows the finger through a DrawLineViewCtrl that is found or added on the parent UICamera.
 * Lifting the finger after at least one light is lit sends the draw request. The award view opens
 * only after both the effect delay and the server reply have set their flags, whichever comes
 * first. Server replies arrive as GambleViewModel events, subscribed in OnEnable and removed in
 * OnDisable. The guide tip tipDiamondGamble is moved through steps 2 to 7 along the way.
 */
using UnityEngine;
using System.Collections.Generic;

public class GambleViewCtrl : MonoBehaviour
{
    [Header("从连线界面返回星愿主界面")]
    public GameObject gObjGoBackInside;
    [Header("从星愿主界面返回主界面")]
    public GameObject gObjGoBackOutside;
    public Transform tranRootBottom;

    /// <summary>
    /// Root of the diamond draw buttons; InitUI looks up its "BtnOnce" child and UpdateGambleFreeUI
    /// refreshes its free-draw state.
    /// </summary>
    public Transform tranGambleDiamind;
    public UILabel labelDiamondOne;
    public UILabel labelDiamondTen;
    /// <summary>
    /// Free-draw countdown; shown only while TimeLeftFreeDiamond is above zero.
    /// </summary>
    public UILabel labelFree;
    /// <summary>
    /// Shown only when the free diamond draw is ready, that is when TimeLeftFreeDiamond is zero or
    /// less.
    /// </summary>
    public GameObject gObjRedPoint;

    public Transform tranGambleCoupon;
    public UILabel labelCouponOne;
    public UILabel labelCouponTen;

    public Transform tranAwardView;
    /// <summary>
    /// Shows moneyValue, the price of the last chosen draw, as the cost of repeating it.
    /// </summary>
    public UILabel labelOnceMore;
    public UILabel labelAgainDes;
    public UISprite spriteOnceMore;
    /// <summary>
    /// Its ItemCount is set to curAwardData.Count in OnShowCarEndCallback, and each row is filled
    /// by OnItemChangeAward.
    /// </summary>
    public UIWrapTable wrapTableAward;

    //hide view
    public UIPlayTween tweenHideBottom;
    //effects
    public UIPlayTween tweenEffectScale;
    //3D camera
    public UIPlayTween tween3DCamera;

    public GameObject gObjEffect1;
    /// <summary>
    /// Its "liang_kaiguan" child holds the lights; each light's "liang" child is the lit state.
    /// </summary>
    public GameObject gObjEffectToLine;
    public GameObject gObjEffectShowAward;

    public Transform tranPeep;
    public UIWrapTable wrapTablePeep;

    public GameObject gObjAwardDetial;

    /// <summary>
    /// Copied into drawLine only when Update first resolves it, so later inspector edits do not
    /// reach the line.
    /// </summary>
    public Color drawLineColor = Color.red;

    public float lineWidth = 2;

    /// <summary>
    /// Seconds between releasing the lights and EffectShowAwardFinish marking the effect as done.
    /// </summary>
    public float delayShowAward = 2f;

    /// <summary>
    /// Currency sent to the server in draw requests; set by each Gamble* entry point and reused by
    /// GambleOnceMore and OnLightRelease.
    /// </summary>
    private GambleCurrencyType moneyTypeGamble = GambleCurrencyType.NOSET;

    /// <summary>
    /// Currency used for the balance check in OnGambleCommon and for choosing the repeat-button
    /// sprite.
    /// </summary>
    private MoneyType moneyTypeSys = MoneyType.DIAMOND;

    /// <summary>
    /// Stays -1 until a draw button is pressed.
    /// </summary>
    private int moneyValue = -1;

    /// <summary>
    /// Blocks a second draw and preview requests while a draw is in progress; the static IsGambling
    /// is kept in step with it.
    /// </summary>
    private bool isGambling;

    private DrawLineViewCtrl drawLine;

    /// <summary>
    /// Prize list from the last draw reply; read by the award table and by ShowResolveTip.
    /// </summary>
    private List<GamblePrizeData> curAwardData;
    /// <summary>
    /// Preview prize list; both OnItemChangePeep and OnShowAwardDetail index into it.
    /// </summary>
    private List<GamblePrizeData> awardPeep;

    private GambleNumberType numType;

    #region test function
    /// <summary>
    /// Inspector toggle; Update clears it and schedules CreateTestData one second later.
    /// </summary>
    public bool ResetTestData = false;
    #endregion

    /// <summary>
    /// True from the finger release until the next ShowEffectWaitToLine. While set, lights ignore
    /// presses and the delayed callbacks do not show the inside back button.
    /// </summary>
    public bool HadShowAward;

    /// <summary>
    /// Set only by the free diamond path. It makes OnLightRelease send a free request, and the free
    /// reply clears it.
    /// </summary>
    private bool isFreeGamble;

    /// <summary>
    /// Marks a repeat draw, which skips the light selection and sends the request right away.
    /// </summary>
    private bool IsOnceMore;

    /// <summary>
    /// A release counts only if at least one light was lit since ShowEffectWaitToLine.
    /// </summary>
    private bool hasOneLightOn;

    /// <summary>
    /// This flag and isGotDataFinish must both be true before ShowAwardView runs; OnShowAwardView
    /// clears both together.
    /// </summary>
    private bool isEffectFinish;

    private bool isGotDataFinish;

    /// <summary>
    /// Filled by HideOtherChildrenOfCamera in Start and handed back in OnDisable to restore the
    /// hidden siblings.
    /// </summary>
    private List<Transform> tranList = new List<Transform>();

    /// <summary>
    /// Fetched when the component is constructed; InitFocus fetches it again on every enable.
    /// </summary>
    private Tip tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);

    /// <summary>
    /// Static, so other code can check whether a draw is running without a reference to this view.
    /// </summary>
    public static bool IsGambling = false;

    /// <summary>
    /// Resolves drawLine lazily on the first frame; the handlers that read drawLine rely on this
    /// having run.
    /// </summary>
    void Update()
    {
        if (ResetTestData)
        {
            ResetTestData = false;
            Invoke("CreateTestData", 1f);
        }

        if (drawLine == null)
        {
            // Needs a UICamera among the ancestors. The DrawLineViewCtrl lives on that camera
            // object and is added there if absent.
            Transform tran = this.transform.GetComponentInParent<UICamera>().transform;
            drawLine = tran.transform.GetComponent<DrawLineViewCtrl>();
            if (drawLine == null)
            {
                drawLine = tran.gameObject.AddComponent<DrawLineViewCtrl>();
            }
            drawLine.enabled = true;
            drawLine.lineColor = drawLineColor;
            drawLine.lineWidth = this.lineWidth;
        }

        if (!hasHideUI)
        {
            hasHideUI = true;
        }
    }

    private void CreateTestData()
    {
        GambleViewModel.Instance.ServerDataTest();
    }

    // Use this for initialization
    void Start()
    {
        // Start runs once per component. OnDisable restores the same tranList each time the view
        // is turned off.
        UtilsEx.HideOtherChildrenOfCamera(transform, ref this.tranList, true);
    }

    void OnDestroy()
    {
    }

    bool hasHideUI = true;

    /// <summary>
    /// Removing the gesture handlers before adding them keeps one subscription per handler across
    /// repeated enables.
    /// </summary>
    void OnEnable()
    {
        IsGambling = false;

        hasHideUI = false;

        RemoveFingerGesturesDelegate();
        AddFingerGesturesDelegate();

        Init();

        ChatSpeakerPool.Instance.Pause(SceneId.Gamble.ToString());
        Singleton<GlobalDelegate>.Instance.RemoveBackKeyListener(onBackPress);
        Singleton<GlobalDelegate>.Instance.AddBackKeyListener(onBackPress);

        // Guide step 3 means the tutorial is waiting on the draw button, so entering the screen is
        // logged as an analytics event.
        if (tipDiamondGamble.CurStep == 3)
        {
            DataAmbush.OnEvent(AmbushEvent.ClickLottery);
        }
    }

    /// <summary>
    /// Lifting the back key wipes every point of the drawn line.
    /// </summary>
    private void onBackPress(KeyState state)
    {
        if (state == KeyState.UP)
        {
            drawLine._posList.Clear();
        }
    }

    /// <summary>
    /// Subscribes to the view-model events before RequestState, so that the state reply reaches
    /// OnReceiveGambleState.
    /// </summary>
    void Init()
    {
        InitDeleate();

        InitEffect();

        wrapTableAward.OnItemChange = OnItemChangeAward;
        wrapTablePeep.OnItemChange = OnItemChangePeep;

        GambleSender.RequestState();

        InitFocus();
    }

    /// <summary>
    /// Undoes OnEnable. It unsubscribes, clears the line and disables the camera's
    /// DrawLineViewCtrl, restores the hidden siblings, and resumes the alerts it paused.
    /// </summary>
    void OnDisable()
    {
        GambleViewModel.Instance.actionOfReceiveGambleState -= OnReceiveGambleState;
        GambleViewModel.Instance.actionOfReceiveGamblePeep -= OnReceiveGamblePeep;
        GambleViewModel.Instance.actionOfReceiveGambleFree -= OnReceiveGambleFree;
        GambleViewModel.Instance.actionOfReceiveGambleUnFree -= OnReceiveGambleUnFree;

        Singleton<GlobalDelegate>.Instance.RemoveBackKeyListener(onBackPress);
        RemoveFingerGesturesDelegate();
        drawLine._posList.Clear();
        drawLine.enabled = false;

        UtilsEx.HideOtherChildrenOfCamera(transform, ref this.tranList, false);

        IsGambling = false;
        PvpInvitationAlert.Resume(SceneId.Gamble.ToString());
        SceneLovers.Resume(SceneId.Gamble.ToString());
        ChatSpeakerPool.Instance.Resume(SceneId.Gamble.ToString());
    }

    /// <summary>
    /// Removing a handler that is not subscribed does nothing in C#, so this remove-then-add
    /// pattern never leaves duplicates.
    /// </summary>
    void InitDeleate()
    {
        GambleViewModel.Instance.actionOfReceiveGambleState -= OnReceiveGambleState;
        GambleViewModel.Instance.actionOfReceiveGamblePeep -= OnReceiveGamblePeep;
        GambleViewModel.Instance.actionOfReceiveGambleFree -= OnReceiveGambleFree;
        GambleViewModel.Instance.actionOfReceiveGambleUnFree -= OnReceiveGambleUnFree;

        GambleViewModel.Instance.actionOfReceiveGambleState += OnReceiveGambleState;
        GambleViewModel.Instance.actionOfReceiveGamblePeep += OnReceiveGamblePeep;
        GambleViewModel.Instance.actionOfReceiveGambleFree += OnReceiveGambleFree;
        GambleViewModel.Instance.actionOfReceiveGambleUnFree += OnReceiveGambleUnFree;
    }

    /// <summary>
    /// Turns every light off and routes both press and drag-over to OnLightOn, so dragging across
    /// lights adds each one to the line.
    /// </summary>
    void InitEffect()
    {
        Transform lightsRoot = gObjEffectToLine.transform.Find("liang_kaiguan");
        int count = lightsRoot.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform light = lightsRoot.GetChild(i);
            light.Find("liang").gameObject.SetActive(false);

            UIEventListener listen = UIEventListener.Get(light.gameObject);
            listen.onPress = OnLightPress;
            listen.onDragOver = OnLightOn;
        }
    }

    /// <summary>
    /// Registers the controls for guide steps 3 to 6 and shows step 3.
    /// </summary>
    void InitFocus()
    {
        GameObject gObjOncePressed = NGUIExtension.Find<GameObject>(this, "RootTween/RootBottom/BottomTween/GambleDiamond/BtnOnce");
        GameObject gObjCouponTen = tranGambleCoupon.gameObject;
        GameObject gObjGoBackMain = gObjGoBackOutside;
        GameObject gObjTwinklePanel = NGUIExtension.Find<GameObject>(this, "GambleEffects");
        GameObject gObjCloseAward = NGUIExtension.Find<GameObject>(this, "GamblePrizes/RootTween/SprBgBtns/ButtonConfirm");

        tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);

        // For example, with the new-feature flag on and the guide at step 1, the coupon buttons
        // stay hidden; at step 2 or later they show.
        gObjCouponTen.SetActive(!GlobalConfig.IsOpenNewFeature || tipDiamondGamble.CurStep >= 2);
        tipDiamondGamble.Click(2);
        tipDiamondGamble.Register(gObjOncePressed, 3);
        tipDiamondGamble.Display(3);
        tipDiamondGamble.Register(gObjTwinklePanel, 4);
        tipDiamondGamble.Register(gObjCloseAward, 5);
        tipDiamondGamble.Register(gObjGoBackMain.gameObject, 6);
    }

    void ResetLights()
    {
        Transform lightsRoot = gObjEffectToLine.transform.Find("liang_kaiguan");
        int count = lightsRoot.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform light = lightsRoot.GetChild(i);
            light.Find("liang").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// NGUI sends the release to the object first pressed, so lifting the finger anywhere ends the
    /// selection.
    /// </summary>
    private void OnLightPress(GameObject go, bool isPress)
    {
        if (isPress)
        {
            OnLightOn(go);
        }
        else
        {
            OnLightRelease();
        }
    }

    /// <summary>
    /// Fills both cost pairs from the view-model status. UpdateGambleFreeUI then replaces the
    /// single diamond price with free text when a free draw is ready.
    /// </summary>
    void InitUI()
    {
        Transform tranGambleOnceDiamond = tranGambleDiamind.Find("BtnOnce");

        GambleDiamondStatusData diamondStatus = GambleViewModel.Instance.diamondStatus;
        GambleGoldStatusData couponStatus = GambleViewModel.Instance.couponStatus;
        labelDiamondOne.text = diamondStatus.CostOneDiamond.ToString();
        labelDiamondTen.text = diamondStatus.CostTenDiamond.ToString();

        labelCouponOne.text = couponStatus.CostOneGold.ToString();
        labelCouponTen.text = couponStatus.CostTenGold.ToString();

        UpdateGambleFreeUI(tranGambleDiamind);
    }

    /// <summary>
    /// Type 0 shows the GOLD rule text and one title; any other type shows the DIAMOND rule text.
    /// ItemCount is set last so rows bind to the new awardPeep.
    /// </summary>
    void ShowPeepView(int type, List<GamblePrizeData> prizes)
    {
        awardPeep = prizes;
        string content = string.Empty;
        if (type == 0)
        {
            content = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_GOLD_GAMBLE_RULE");
            tranPeep.Find("BasicView/LabelTitle").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("炫影星愿预览");
        }
        else
        {
            content = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_DIAMOND_GAMBLE_RULE");
            tranPeep.Find("BasicView/LabelTitle").GetComponent<UILabel>().text = Singleton<UIText>.Instance.GetTextValue("普通星愿预览");
        }
        tranPeep.Find("BasicView/LblRuleDesc").GetComponent<UILabel>().text = content;

        tranPeep.gameObject.SetActive(true);
        wrapTablePeep.ItemCount = prizes.Count;
    }

    /// <summary>
    /// Sets up the repeat button, then unlocks the window queue and the new-car popups. The award
    /// table itself opens in OnShowCarEndCallback, which is passed as the callback.
    /// </summary>
    void ShowAwardView()
    {

        drawLine._posList.Clear();

        //once more
        labelOnceMore.text = moneyValue.ToString();

        // Any currency other than diamond gets the coupon icon.
        if (moneyTypeSys == MoneyType.DIAMOND)
        {
            spriteOnceMore.spriteName = "Common_zuanshi_Background_Normal";
        }
        else
        {
            spriteOnceMore.spriteName = "Common_dianquanicon_Background_Normal";
        }

        if (numType == GambleNumberType.ONE)
        {
            labelAgainDes.text = Singleton<UIText>.Instance.GetTextValue("Gamble_BuyOneMore");
        }
        else
        {
            labelAgainDes.text = Singleton<UIText>.Instance.GetTextValue("Gamble_BuyTenMore");
        }

        Singleton<WindowPriorityMessageQueue>.Instance.Locked = false;
        Singleton<WindowPriorityMessageQueue>.Instance.Pop();
        GarageViewModel.Instance.NewCarEventLock = false;
        GarageViewModel.Instance.NewCarEventPop(OnShowCarEndCallback);
    }

    /// <summary>
    /// Effect serves as the quality for the background, and a value of 2 also turns on the
    /// highlight effect. The pack badge needs main type 4 and sub type 29.
    /// </summary>
    void OnItemChangeAward(int index, Transform tran)
    {
        GamblePrizeData data = curAwardData[index];
        ItemViewCtrl itemCtrl = tran.GetComponent<ItemViewCtrl>();

        itemCtrl.UpdateAllUI(data.TemplateID, data.Count, data.Day);

        tran.Find("SpriteBg").GetComponent<UISprite>().spriteName = QualityBackGroud.GetBgByQuality(data.Effect);

        bool isPack = false;
        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId((int)data.TemplateID);
        if (itemInfo.m_mainItemType == 4 && itemInfo.m_subItemType == 29)
        {
            isPack = true;
        }
        tran.FindChild("SpriteIsPack").gameObject.SetActive(isPack);

        if (data.Effect == 2)
        {
            tran.Find("ui_choujiang_effect").gameObject.SetActive(true);
        }
        else
        {
            tran.Find("ui_choujiang_effect").gameObject.SetActive(false);
        }
    }

    void OnItemChangePeep(int index, Transform tran)
    {
        GamblePrizeData data = awardPeep[index];
        ItemViewCtrl itemCtrl = tran.GetComponent<ItemViewCtrl>();

        itemCtrl.UpdateBasicUI(data.TemplateID);

        // For example, qualitysForPeep 3 yields the sprite name ending in "Normal3".
        string name = "HotScene2_toukanbg_Background_Normal" + data.qualitysForPeep.ToString();
        tran.Find("PeepItem_Bg").GetComponent<UISprite>().spriteName = name;


        UISprite spriteQaDegree = tran.Find("CarQua").GetComponent<UISprite>();
        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId((int)data.TemplateID);

        // Only main type 1 gets a rank icon, computed from a CarVO built on the template id.
        if (itemInfo.m_mainItemType == 1)
        {
            CarVO bcd = new CarVO(data.TemplateID);
            string spriteName = GarageViewModel.Instance.GetCarRankIconName(bcd);
            spriteQaDegree.spriteName = spriteName;
            spriteQaDegree.gameObject.SetActive(true);
        }
        else
        {
            spriteQaDegree.gameObject.SetActive(false);
        }


        // Main types 1 and 2 are timed items. A timeForPeep of 0 shows the permanent badge, and
        // any other value shows the limit badge with formatted time.
        if (itemInfo.m_mainItemType == 1 || itemInfo.m_mainItemType == 2)
        {
            tran.Find("SpriteForever").gameObject.SetActive(data.timeForPeep == 0);
            tran.Find("SpriteLimit").gameObject.SetActive(data.timeForPeep != 0);
            if (data.timeForPeep != 0)
            {
                string str = UtilsEx.GetTimeStrOfHourOrDay(data.timeForPeep);
                tran.Find("SpriteLimit/LabelTime").GetComponent<UILabel>().text = str;
            }
        }
        else
        {
            tran.Find("SpriteForever").gameObject.SetActive(false);
            tran.Find("SpriteLimit").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A free draw is ready when TimeLeftFreeDiamond is zero or less. Otherwise the countdown shows
    /// and the paid price is restored.
    /// </summary>
    void UpdateGambleFreeUI(Transform tran)
    {
        GambleDiamondStatusData diamondStatus = GambleViewModel.Instance.diamondStatus;
        bool gambleOnceFree = diamondStatus.TimeLeftFreeDiamond <= 0;

        NGUITools.SetActive(labelFree.gameObject, !gambleOnceFree);
        NGUITools.SetActive(gObjRedPoint.gameObject, gambleOnceFree);

        if (!gambleOnceFree)
        {
            labelFree.text = string.Format(Singleton<UIText>.Instance.GetTextValue("GamblePrefab_RootTween_RootGold_GambleWidget_RootTween_LblDelay"), GambleDefine.ScondsFormat(diamondStatus.TimeLeftFreeDiamond));
            labelDiamondOne.text = diamondStatus.CostOneDiamond.ToString();
        }
        else
        {
            labelDiamondOne.text = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_RootTween_RootGold_GambleWidget_RootTwee_CostOnce_LblVal");
        }
		//找不到免费有钻石抽奖提示
        if (!gambleOnceFree && TipManager.CanDiamondGambleFocus() && tipDiamondGamble.CurStep <= 3)
        {
            tipDiamondGamble.Click(3);
            tipDiamondGamble.SendDone(3);
            tipDiamondGamble.CurStep = 6;
            tipDiamondGamble.Display(6);
			MsgBox.ShowDebug("找不到免费有钻石抽奖");
        }
    }

    /// <summary>
    /// Ends the award sequence: it fills and shows the award table, clears both gambling flags,
    /// restores the menu and alerts, and advances the guide to step 5.
    /// </summary>
    public void OnShowCarEndCallback()
    {
        wrapTableAward.ItemCount = curAwardData.Count;

        tranAwardView.gameObject.SetActive(true);

        IsGambling = false;
        isGambling = false;

        UITopWidget.Current.MenuVisable = true;
        PvpInvitationAlert.Resume(SceneId.Gamble.ToString());
        SceneLovers.Resume(SceneId.Gamble.ToString());

        ShowResolveTip();
        tipDiamondGamble.Display(5);
    }

    /// <summary>
    /// Builds one "original, resolve text, given x count;" entry per prize with isResolve above 0,
    /// then cuts the final semicolon. Two resolved prizes give "A…Bx1;C…Dx2".
    /// </summary>
    void ShowResolveTip()
    {
        if (curAwardData == null || curAwardData.Count == 0)
        {
            return;
        }

        string tipStr = string.Empty;
        for (int i = 0; i < curAwardData.Count; i++)
        {
            int resolute = curAwardData[i].isResolve;
            if (resolute > 0)
            {
                int origID = curAwardData[i].orginId;
                ItemTemplateInfo originalItem = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(origID);
                ItemTemplateInfo givenItem = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(curAwardData[i].TemplateID);

                tipStr += originalItem.m_itemName + Singleton<UIText>.Instance.GetTextValue("Roulette_Resolve") + givenItem.m_itemName + "x" + curAwardData[i].Count.ToString() + ";";
            }
        }
        if (!string.IsNullOrEmpty(tipStr))
        {
            tipStr = tipStr.Substring(0, tipStr.Length - 1);
            Toast.MakeText(tipStr, 2f, ToastMark.correct);
        }
    }

    /// <summary>
    /// Leaves the scene and forces the guide's step 6 click before showing step 7.
    /// </summary>
    public void OnQuickGambleScene()
    {
        //quit gamble scene
        Singleton<SceneManager>.Instance.PopScene();
        tipDiamondGamble.Click(6, true);
        tipDiamondGamble.Display(7);
    }

    /// <summary>
    /// Also passed to HasEnoughMoney in OnGambleCommon. It clears the draw flags and plays the
    /// tweens backward to return to the main layout.
    /// </summary>
    public void OnBackToGambleMainView()
    {
        IsGambling = false;
        isGambling = false;
        IsOnceMore = false;

        gObjEffectShowAward.SetActive(false);
        gObjEffectToLine.SetActive(false);

        gObjGoBackInside.SetActive(false);
        gObjGoBackOutside.SetActive(true);

        PlayEffectTween(false);
    }

    /// <summary>
    /// Resets lights, effects and back buttons. For a repeat draw the tweens are left forward so
    /// the effect view stays up; IsOnceMore is cleared at the end either way.
    /// </summary>
    public void OnCloseAwardView()
    {
        gObjEffect1.transform.Find("choujiang").gameObject.SetActive(true);

        gObjEffectShowAward.SetActive(false);
        gObjEffectToLine.SetActive(false);

        gObjGoBackInside.SetActive(false);
        gObjGoBackOutside.SetActive(true);

        wrapTableAward.ItemCount = 0;
        tranAwardView.gameObject.SetActive(false);

        ResetLights();

        if (!IsOnceMore)
        {
            PlayEffectTween(false);
        }

        IsGambling = false;
        isGambling = false;
        IsOnceMore = false;

        drawLine._posList.Clear();

        tipDiamondGamble.Click(5);
        tipDiamondGamble.Display(6);
    }

    public void OnCloseAwardPeep()
    {
        tranPeep.gameObject.SetActive(false);
    }

    #region method of Peep

    public void OnDiamondPeep()
    {
        GamblePeep(GambleCurrencyType.DIAMOND);
    }

    public void OnCouponPeep()
    {
        GamblePeep(GambleCurrencyType.COUPON);
    }

    /// <summary>
    /// Does nothing while a draw runs. The loading indicator shown here is dismissed in
    /// OnReceiveGamblePeep.
    /// </summary>
    private void GamblePeep(GambleCurrencyType type)
    {
        if (isGambling)
        {
            return;
        }

        Loading.ShowSimple();
        GambleSender.RequestPeep(type);
    }

    #endregion

    #region method of Gamble

    /// <summary>
    /// A positive TimeLeftFreeDiamond means the free draw is still on cooldown, so the paid path
    /// runs. Otherwise the free path skips the balance check and goes straight to the effects.
    /// </summary>
    public void GambleDiamondOnce()
    {
        if (tipDiamondGamble.CurStep == 3)
        {
            DataAmbush.OnEvent(AmbushEvent.ClickPurchase);
        }
        if (isGambling)
        {
            return;
        }

        GambleDiamondStatusData diamondStatus = GambleViewModel.Instance.diamondStatus;

        moneyTypeSys = MoneyType.DIAMOND;
        moneyValue = (int)diamondStatus.CostOneDiamond;
        moneyTypeGamble = GambleCurrencyType.DIAMOND;
        numType = GambleNumberType.ONE;

        if (diamondStatus.TimeLeftFreeDiamond > 0)
        {
            OnGambleCommon();
        }
        else
        {
            IsGambling = true;
            isGambling = true;
            isFreeGamble = true;

            gObjGoBackOutside.SetActive(false);

            // After the delay, shows the inside back button only if the player has not already
            // released the lights.
            Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate()
            {
                if (!this.HadShowAward)
                {
                    this.gObjGoBackInside.SetActive(true);
                }
            }, 1);

            PlayEffectTween(true);
            Invoke("ShowEffectWaitToLine", 0.5f);

            tipDiamondGamble.Click(3);
            // The scale tween is enabled only while guide steps remain. Its finish handler unhooks
            // itself, so step 4 is shown once.
            if (!tipDiamondGamble.IsAllStepDone())
            {
                tweenEffectScale.enabled = true;
            }
            tweenEffectScale.onAllFinished = delegate()
            {
                tweenEffectScale.onAllFinished = null;
                tipDiamondGamble.Display(4);
            };
        }
    }

    /// <summary>
    /// The other entry points follow the same pattern: set currency, price and count, then share
    /// OnGambleCommon.
    /// </summary>
    public void GambleDiamondTen()
    {
        if (isGambling)
        {
            return;
        }

        GambleDiamondStatusData diamondStatus = GambleViewModel.Instance.diamondStatus;

        moneyTypeSys = MoneyType.DIAMOND;
        moneyValue = (int)diamondStatus.CostTenDiamond;
        moneyTypeGamble = GambleCurrencyType.DIAMOND;
        numType = GambleNumberType.TEN;

        OnGambleCommon();
    }

    public void GambleCouponOnce()
    {
        if (isGambling)
        {
            return;
        }

        GambleGoldStatusData couponStatus = GambleViewModel.Instance.couponStatus;

        moneyTypeSys = MoneyType.CASHCOUPON;
        moneyValue = (int)couponStatus.CostOneGold;
        moneyTypeGamble = GambleCurrencyType.COUPON;
        numType = GambleNumberType.ONE;

        OnGambleCommon();
    }

    public void GambleCouponTen()
    {
        if (isGambling)
        {
            return;
        }

        GambleGoldStatusData couponStatus = GambleViewModel.Instance.couponStatus;

        moneyTypeSys = MoneyType.CASHCOUPON;
        moneyValue = (int)couponStatus.CostTenGold;
        moneyTypeGamble = GambleCurrencyType.COUPON;
        numType = GambleNumberType.TEN;

        OnGambleCommon();
    }

    /// <summary>
    /// OnCloseAwardView clears IsOnceMore and the gambling flags, so they must be set again after
    /// it and before OnGambleCommon reads them.
    /// </summary>
    public void GambleOnceMore()
    {
        IsOnceMore = true;

        OnCloseAwardView();

        IsGambling = true;
        IsOnceMore = true;
        isGambling = true;

        OnGambleCommon();
    }

    /// <summary>
    /// HasEnoughMoney gets onSuccess, OnBackToGambleMainView and onCancel as callbacks, and
    /// onSuccess also runs right away when it returns true.
    /// </summary>
    void OnGambleCommon()
    {
        isGambling = false;
        System.Action onSuccess = delegate()
        {
            IsGambling = true;
            isGambling = true;

            gObjGoBackOutside.SetActive(false);

            Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate()
            {
                if (!this.HadShowAward)
                {
                    this.gObjGoBackInside.SetActive(true);
                }
            }, 1);

            PvpInvitationAlert.Pause(SceneId.Gamble.ToString());
            SceneLovers.Pause(SceneId.Gamble.ToString());
            // A repeat draw skips the lights, so isEffectFinish is set in advance and the award
            // view opens as soon as the reply arrives.
            if (IsOnceMore)
            {
                D.Log("=========== gamble once more");
                Singleton<WindowPriorityMessageQueue>.Instance.Locked = true;
                GarageViewModel.Instance.NewCarEventLock = true;
                isEffectFinish = true;

                GambleSender.RequestUnFreeGamble(moneyTypeGamble, numType);
            }
            else
            {
                D.Log("=========== gamble normal");
                PlayEffectTween(true);
                Invoke("ShowEffectWaitToLine", 0.5f);
            }
        };

        // Only a cancelled repeat draw needs undoing, because a normal draw has changed nothing
        // yet.
        System.Action onCancel = delegate()
        {
            if (IsOnceMore)
            {
                IsOnceMore = false;
                IsGambling = false;
                isGambling = false;

                PlayEffectTween(false);

                gObjGoBackInside.SetActive(false);
                gObjGoBackOutside.SetActive(true);

                UITopWidget.Current.MenuVisable = true;
            }
        };

        bool isEnough = UtilsEx.HasEnoughMoney(moneyTypeSys, moneyValue, true, onSuccess, OnBackToGambleMainView, onCancel, true);
        if (isEnough)
        {
            onSuccess();
        }
    }

    #endregion

    #region method of light
    /** select lucky : begin */
    /** select lucky : Update deal */
    public void OnLightOn(GameObject gObj)
    {
        if (!HadShowAward)
        {
            hasOneLightOn = true;

            gObj.transform.Find("liang").gameObject.SetActive(true);
            // Line points use screen coordinates from the UI camera, the same space as the finger
            // positions in OnFingerDragMove.
            Vector3 pos = NGUITools.FindInParents<UICamera>(gObj).GetComponent<Camera>().WorldToScreenPoint(gObj.transform.position);

            if (drawLine._posList.Count > 1)
            {
                DrawLineViewCtrl.LineInfo last1 = new DrawLineViewCtrl.LineInfo(pos, Vector3.zero);
                drawLine._posList[drawLine._posList.Count - 1] = last1;
            }
            drawLine._posList.Add(new DrawLineViewCtrl.LineInfo(pos, Vector3.zero));

            if (drawLine._posList.Count == 1)
            {
                drawLine._posList.Add(new DrawLineViewCtrl.LineInfo(pos, Vector3.zero));
            }

            if (drawLine._posList.Count > 1)
            {
                // Stores on the second-to-last point the normalized cross product of forward with
                // the vector from that point to pos.
                DrawLineViewCtrl.LineInfo before = drawLine._posList[drawLine._posList.Count - 2];
                Vector3 normal = Vector3.Normalize(Vector3.Cross(Vector3.forward, pos - before.Pos));
                before.Normal = normal;
                drawLine._posList[drawLine._posList.Count - 2] = before;
            }
        }
    }

    /** select lucky : Update deal */
    /** select lucky : end */
    public void OnLightRelease()
    {
        if (!HadShowAward && hasOneLightOn)
        {
            D.Log("============== OnRelease1");
            HadShowAward = true;
            drawLine._posList.RemoveAt(drawLine._posList.Count - 1);
            gObjGoBackInside.SetActive(false);
            gObjEffectShowAward.SetActive(true);
            gObjEffect1.transform.Find("choujiang").gameObject.SetActive(false);

            UITopWidget.Current.MenuVisable = false;

            Singleton<WindowPriorityMessageQueue>.Instance.Locked = true;
            GarageViewModel.Instance.NewCarEventLock = true;

            if (isFreeGamble)
            {
                GambleSender.RequestFreeGamble(GambleCurrencyType.DIAMOND);
            }
            else
            {
                GambleSender.RequestUnFreeGamble(moneyTypeGamble, numType);
            }

            Invoke("EffectShowAwardFinish", delayShowAward);

            tipDiamondGamble.Click(4);
        }
    }

    void EffectShowAwardFinish()
    {
        isEffectFinish = true;
        OnShowAwardView();
    }

    /// <summary>
    /// Called from both the effect timer and the reply handlers, so the view opens whichever of the
    /// two finishes last.
    /// </summary>
    void OnShowAwardView()
    {
        if (isEffectFinish && isGotDataFinish)
        {
            isEffectFinish = false;
            isGotDataFinish = false;

            ShowAwardView();
        }
    }

    public void OnFinishRootBottomMove()
    {
    }

    /// <summary>
    /// Runs 0.5 s after the forward tweens start; it clears the selection state so a new line can
    /// be drawn.
    /// </summary>
    void ShowEffectWaitToLine()
    {
        HadShowAward = false;
        hasOneLightOn = false;
        gObjEffectShowAward.SetActive(false);
        //to link line
        gObjEffectToLine.SetActive(true);
    }

    /// <summary>
    /// Forward hides the bottom bar, scales in the effects and moves the 3D camera; backward
    /// reverses all three.
    /// </summary>
    void PlayEffectTween(bool isForward)
    {
        tweenHideBottom.Play(isForward);
        tweenEffectScale.Play(isForward);
        tween3DCamera.Play(isForward);
    }

    /// <summary>
    /// The index comes from wrapTablePeep, so this works only for preview rows. Non-timed items get
    /// their info label cleared and detached, so UpdateAllUI writes no time to it.
    /// </summary>
    public void OnShowAwardDetail(Transform tran)
    {
        gObjAwardDetial.SetActive(true);
        int index = wrapTablePeep.GetIndexOfItem(tran);
        GamblePrizeData data = awardPeep[index];
        ItemViewCtrl itemCtrl = gObjAwardDetial.transform.GetComponent<ItemViewCtrl>();

        //check item is car or store
        ItemTemplateInfo itemInfo = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId((int)data.TemplateID);
        bool isTimeItem = itemInfo.m_mainItemType == 1 || itemInfo.m_mainItemType == 2;

        if (isTimeItem)
        {
            itemCtrl.labelShowInfo = gObjAwardDetial.transform.Find("LabelCountOrTime").GetComponent<UILabel>();
        }
        else
        {
            if (itemCtrl.labelShowInfo != null)
            {
                itemCtrl.labelShowInfo.text = string.Empty;
            }
            itemCtrl.labelShowInfo = null;
        }

        itemCtrl.UpdateAllUI(data.TemplateID, 0, data.timeForPeep);
    }

    public void OnCloseAwardDetail()
    {
        gObjAwardDetial.SetActive(false);
    }

    #endregion

    #region deal Receive event
    /// <summary>
    /// Answers the RequestState sent in Init.
    /// </summary>
    void OnReceiveGambleState()
    {
        InitUI();

        Loading.DismissSimple();
    }

    /// <summary>
    /// Refreshes the free-draw countdown; result, parms and isResolve are not read here.
    /// </summary>
    void OnReceiveGambleFree(int result, List<GamblePrizeData> prizeDatas, List<int> parms, bool isResolve)
    {
        isFreeGamble = false;
        UpdateGambleFreeUI(tranGambleDiamind);

        curAwardData = prizeDatas;
        isGotDataFinish = true;
        OnShowAwardView();
    }

    /// <summary>
    /// Clears IsOnceMore once the reply arrives, then marks the data as ready.
    /// </summary>
    void OnReceiveGambleUnFree(int result, List<GamblePrizeData> prizeDatas, int luckyVal, bool isResolve)
    {
        D.Log("========== response gamble data");
        curAwardData = prizeDatas;

        IsOnceMore = false;
        isGotDataFinish = true;
        OnShowAwardView();
    }

    void OnReceiveGamblePeep(int type, List<GamblePrizeData> prizes)
    {
        Loading.DismissSimple();
        ShowPeepView(type, prizes);
    }
    #endregion

    #region FingerGestures
    /// <summary>
    /// Delegates built from the same target and method compare equal, so the matching removal below
    /// detaches these.
    /// </summary>
    private void AddFingerGesturesDelegate()
    {
        FingerGestures.OnFingerDown += new FingerGestures.FingerDownEventHandler(OnFingerDown);
        FingerGestures.OnFingerUp += new FingerGestures.FingerUpEventHandler(OnFingerUp);
        FingerGestures.OnFingerDragMove += new FingerGestures.FingerDragMoveEventHandler(OnFingerDragMove);
    }

    private void RemoveFingerGesturesDelegate()
    {
        FingerGestures.OnFingerDown -= new FingerGestures.FingerDownEventHandler(OnFingerDown);
        FingerGestures.OnFingerUp -= new FingerGestures.FingerUpEventHandler(OnFingerUp);
        FingerGestures.OnFingerDragMove -= new FingerGestures.FingerDragMoveEventHandler(OnFingerDragMove);
    }

    /// <summary>
    /// Moves only the floating endpoint, and only once a line has started (more than one point), so
    /// the line trails the finger between lights.
    /// </summary>
    private void OnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (drawLine._posList.Count > 1)
        {
            Vector3 current = new Vector3(fingerPos.x, fingerPos.y, 0);
            DrawLineViewCtrl.LineInfo last1 = new DrawLineViewCtrl.LineInfo(current, Vector3.zero);
            drawLine._posList[drawLine._posList.Count - 1] = last1;
        }
    }

    private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {

    }

    private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {

    }
    #endregion
}
