/*
 * Shows the result of a gamble draw and handles confirm and draw-again. ShowPirzes is the entry:
 * it hides every part, stores the currency and count type, then builds or reuses the prize
 * objects. A single draw gets one big item under an anchor, any other draw a grid of small items.
 * It then fills the price and luck labels and starts icon loads, and ShowPrizeItems reveals the
 * parts. Each icon callback fills the item at its prize index and advances a shared counter that
 * dismisses loading. Draw-again checks funds, subscribes the matching gamble widget's response
 * handler and sends a paid request; a shortfall can open a recharge window, whose closing restores
 * the gamble window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGamblePrizes : UIBehaviour
{

    GameObject _goItemPrize;

    GameObject _goItemPrizeBig;

    GameObject _goTitle;
    UISprite _sprIcon;
    UILabel _lblPrice;
    UILabel _lblNumType;

    UIGrid _gridIcons;
    /// <summary>
    /// Holds the single big item of a one-prize draw; loadFinished uses its first child whenever
    /// the list is not 10 long.
    /// </summary>
    Transform _prizeDefaultAnchor;

    public GameObject GobjRootButtons;
    UILabel _lblNotice;

    /// <summary>
    /// Grid items in prize order, so a callback's index selects the right item.
    /// </summary>
    List<GameObject> _listGoItem;

    GameObject _goItem;
    List<GamblePrizeData> _listPrize;
    GambleNumberType _gambleNumType;
    GambleCurrencyType _gambleCurrencyType;
    UIGrid _gridVal;
    GameObject _gobjRootLuckVal;
    UILabel _lblLuckVal;
    /// <summary>
    /// Reset by initIcons and by the single-prize branch of BuildPrizeGrid before loads start.
    /// </summary>
    int _nIconLoadCount;
    Tip tipDiamondGamble;

    public override void OnInit()
    {
        base.OnInit();
        _goItemPrize = GetTransformByNodePath("RootTween/ItemPrize").gameObject;
        _goItemPrizeBig = GetTransformByNodePath("RootTween/ItemPrizeBig").gameObject;

        _goTitle = GetTransformByNodePath("RootTween/Gongxihuode").gameObject;

        GobjRootButtons = GetTransformByNodePath("RootTween/SprBgBtns").gameObject;

        _lblNotice = GobjRootButtons.transform.FindChild("LblNotice").GetComponent<UILabel>();

        _sprIcon = GetTransformByNodePath("RootTween/SprBgBtns/Grid/RootWorth/SprIcon").GetComponent<UISprite>();

        _lblPrice = GetTransformByNodePath("RootTween/SprBgBtns/Grid/RootWorth/LblVal").GetComponent<UILabel>();

        _gridVal = GetTransformByNodePath("RootTween/SprBgBtns/Grid").GetComponent<UIGrid>();

        _lblLuckVal = GetTransformByNodePath("RootTween/SprBgBtns/Grid/RootLuckVal/LblVal").GetComponent<UILabel>();

        _gridIcons = GetTransformByNodePath("RootTween/Grid").GetComponent<UIGrid>();

        _prizeDefaultAnchor = GetTransformByNodePath("RootTween/Anchor");

        _listGoItem = new List<GameObject>();

        UIEventListener btnConfirm = GetTransformByNodePath("RootTween/SprBgBtns/ButtonConfirm").GetComponent<UIEventListener>();
        btnConfirm.onClick = OnConfirmClick;

        UIEventListener btnAgain = GetTransformByNodePath("RootTween/SprBgBtns/ButtonAgain").GetComponent<UIEventListener>();
        btnAgain.onClick = OnAgainClick;
        _lblNumType = GetTransformByNodePath("RootTween/SprBgBtns/ButtonAgain/Label").GetComponent<UILabel>();
        tipDiamondGamble = Singleton<TipManager>.Instance.GetTip(FocusId.DiamondGambleFocus);
        // The confirm button is registered with the DiamondGambleFocus tip, which ShowPirzes and
        // OnConfirmClick later report to.
        tipDiamondGamble.Register(btnConfirm.gameObject, (int)FocusPriority.DiamondGambleConfirm);
    }

    void OnConfirmClick(GameObject go)
    {
        // Returns to the main gamble view, hides the title and marks the tip step finished.
        ResetGambleUI();
        _goTitle.SetActive(false);
        tipDiamondGamble.Click((int)FocusPriority.DiamondGambleConfirm, true, (int)FocusState.Finish);
    }

    private void ResetGambleUI()
    {
        UIGambleWindow.Current.GobjGambleAnim.SetActive(false);
        UIGambleWindow.Current.GobjGamblePrizes.SetActive(false);
        UIGambleWindow.Current.GobjRootTween.SetActive(true);
    }
    void OnAgainClick(GameObject go)
    {
        // The price is read back from the label SetUI wrote, so that label must hold a plain
        // integer or int.Parse throws.
        int neededMoney = int.Parse(_lblPrice.text);
        if (_gambleCurrencyType == GambleCurrencyType.COUPON)
        {
            // Example: a price of 100 with 80 coupons shows the shortfall message and sends no
            // request.
            if (neededMoney > (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.CashCoupon)
            {
                ShowMsgBoxNotEnoughCurrency();
                return;
            }
            else
            {
                // Remove-then-add keeps one subscription of the gold widget's handler across
                // repeated clicks.
                GambleAction.Instance.OnGambleUnFreeResponse -= UIGambleWindow.Current._gambleGold.GambleUnFreeResponse;
                GambleAction.Instance.OnGambleUnFreeResponse += UIGambleWindow.Current._gambleGold.GambleUnFreeResponse;
            }
        }
        else
        {
            // When HasEnoughMoney returns false, this method returns without sending. The first
            // callback subscribes the diamond handler and sends the same request itself. The
            // second hides the gamble window parts and waits for the recharge window to close.
            if (!UtilsEx.HasEnoughMoney(MoneyType.DIAMOND, neededMoney, true,
                () =>
                {
                    GambleAction.Instance.OnGambleUnFreeResponse -= UIGambleWindow.Current._gambleDiamond.GambleUnFreeResponse;
                    GambleAction.Instance.OnGambleUnFreeResponse += UIGambleWindow.Current._gambleDiamond.GambleUnFreeResponse;
                    DoRequest(_gambleCurrencyType, _gambleNumType);
                },
                () =>
                {
                    UIGambleWindow.Current.Visable = false;
                    UIGambleWindow.Current.GobjGamblePrizes.SetActive(false);
                    UIGambleWindow.Current.GobjGambleAnim.SetActive(false);

                    UIRechargeWindow.OnWindowCloseEvent -= CallbackCloseRechargeWindow;
                    UIRechargeWindow.OnWindowCloseEvent += CallbackCloseRechargeWindow;
                }))
            {
                return;
            }
            else
            {
                GambleAction.Instance.OnGambleUnFreeResponse -= UIGambleWindow.Current._gambleDiamond.GambleUnFreeResponse;
                GambleAction.Instance.OnGambleUnFreeResponse += UIGambleWindow.Current._gambleDiamond.GambleUnFreeResponse;
            }
        }
        // Reached for coupons with enough balance and for diamonds when HasEnoughMoney returns
        // true.
        DoRequest(_gambleCurrencyType, _gambleNumType);
    }

    void DoRequest(GambleCurrencyType type, GambleNumberType numType)
    {
        GambleSender.RequestUnFreeGamble(type, numType);
    }

    GameObject BuildItem(GamblePrizeData prize, Transform parent)
    {
        GameObject goItemPrize = (GameObject)Object.Instantiate(_goItemPrize);
        if (goItemPrize != null)
        {
            Transform tsfItemPrize = goItemPrize.transform;
            // Reparenting keeps the world transform, so local position and scale are reset to fit
            // under the parent.
            tsfItemPrize.parent = parent;
            tsfItemPrize.localPosition = Vector3.zero;
            tsfItemPrize.localScale = Vector3.one;
            goItemPrize.SetActive(true);
        }
        return goItemPrize;
    }

    GameObject BuildItemBig(GamblePrizeData prize, Transform parent)
    {
        GameObject goItemPrize = (GameObject)Object.Instantiate(_goItemPrizeBig);
        if (goItemPrize != null)
        {
            Transform tsfItemPrize = goItemPrize.transform;
            tsfItemPrize.parent = parent;
            tsfItemPrize.localPosition = Vector3.zero;
            tsfItemPrize.localScale = Vector3.one;
            goItemPrize.SetActive(true);
        }
        return goItemPrize;
    }

    private void BuildGrid(List<GamblePrizeData> prizes, Transform parent)
    {
        // One small item per prize, added to _listGoItem in list order before icons load, so
        // indices line up.
        foreach (GamblePrizeData prize in prizes)
        {
            GameObject go = BuildItem(prize, parent);
            _listGoItem.Add(go);
        }
        _gridIcons.repositionNow = true;
        initIcons();
    }

    void SetItemUI(GameObject goItemPrize, string name, Texture icon, GamblePrizeData prizeData, bool isPack)
    {
        Transform tsfItemPrize = goItemPrize.transform;
        UILabel lblName = tsfItemPrize.FindChild("LblName").GetComponent<UILabel>();
        lblName.text = name;
        D.Log("name=" + name);
        UITexture txtrIco = tsfItemPrize.FindChild("TxtrIcon").GetComponent<UITexture>();
        txtrIco.mainTexture = icon;
        int day = prizeData.Day;
        string daystr = string.Empty;
        // A positive Day shows the time-limited text; otherwise the count text is shown. For
        // example, Day 7 uses GetTimeLimited.
        if (day > 0)
        {
            daystr = prizeData.GetTimeLimited();
        }
        else
        {
            daystr = prizeData.getCount();
        }
        UILabel lblCount = tsfItemPrize.FindChild("LblCount").GetComponent<UILabel>();

        lblCount.text = daystr;
        int effect = prizeData.Effect;
        D.Log("effect=" + effect);
        GameObject goSpCount = tsfItemPrize.FindChild("lihe_zi").gameObject;
        // The lihe_zi child shows only for a positive effect.
        goSpCount.SetActive(effect > 0);

        GameObject gobjIsPacked = tsfItemPrize.FindChild("SpriteIsPack").gameObject;
        gobjIsPacked.SetActive(isPack);
    }

    private void initIcons()
    {
        // Restarts the counter for the new prize list. A prize with no shop entry starts no load
        // in initIcon.
        _nIconLoadCount = 0;
        for (int i = 0; i < _listPrize.Count; i++)
        {
            initIcon(_listPrize[i], i);
        }
    }

    private void initIcon(GamblePrizeData prizeData, int index)
    {
        MallItemVo vo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(prizeData.TemplateID);
        if (vo != null)
        {
            string icon = vo.Template_pic;
            string iconPath = Utils.GetIconPath(icon);
            GamblePeepInfo info = new GamblePeepInfo();
            info.index = index;
            info.vo = vo;
            Singleton<ResourcesManager>.Instance.CreatBase(iconPath, icon, loadFinished, info);
        }
    }

    private void loadFinished(BaseGenerate bg, object o)
    {
        GamblePeepInfo info = (GamblePeepInfo)o;
        if (info.index < _listPrize.Count)
        {
            GameObject goCur = null;
            // A list of exactly 10 prizes maps each index to its grid item. Any other count uses
            // the anchor's first child, the big item of a single draw.
            if (_listPrize.Count == 10)
            {
                goCur = _listGoItem[info.index];
            }
            else
            {
                goCur = _prizeDefaultAnchor.GetChild(0).gameObject;
            }
            if (goCur != null)
            {
                _nIconLoadCount++;
                // The pack marker shows only when the shop entry has main item type 4 and sub type
                // 29.
                bool isPack = info.vo.Template_mainItemType == 4 && info.vo.Template_subItemType == 29;
                SetItemUI(goCur, info.vo.Template_itemName, bg.BaseLoadObject as Texture, _listPrize[info.index], isPack);
                // Example: for a 10-prize draw, the tenth successful callback dismisses loading.
                if (_nIconLoadCount == _listPrize.Count)
                {
                    Loading.DismissSimple();
                }
            }
        }
    }

    public void ShowPrizeItems()
    {
        bool showOnePrize = _gambleNumType == GambleNumberType.ONE;
        _gridIcons.gameObject.SetActive(!showOnePrize);
        _prizeDefaultAnchor.gameObject.SetActive(showOnePrize);
        _goTitle.SetActive(true);
        // The button row stays hidden when GambleDefine.hasCarPrizes reports a car among the
        // prizes.
        GobjRootButtons.SetActive(!GambleDefine.hasCarPrizes(_listPrize));
    }
    public void ShowPirzes(GambleCurrencyType currencyType, GambleNumberType prizeNum, List<GamblePrizeData> listPrize, bool isShowResolve)
    {
        this.gameObject.SetActive(true);
        // Everything starts hidden, so only ShowPrizeItems reveals the built parts.
        _gridIcons.gameObject.SetActive(false);
        _prizeDefaultAnchor.gameObject.SetActive(false);
        _goTitle.SetActive(false);
        GobjRootButtons.SetActive(false);
        // Stored before SetUI, which reads both values, and kept for OnAgainClick's repeat
        // request.
        _gambleNumType = prizeNum;
        _gambleCurrencyType = currencyType;
        bool showOnePrize = prizeNum == GambleNumberType.ONE;
        BuildPrizeGrid(listPrize, showOnePrize);
        SetUI(isShowResolve);
        tipDiamondGamble.Click((int)FocusPriority.TipDraw, false, (int)FocusState.Enter);
    }

    private void SetUI(bool isShowResolve)
    {
        D.Log("isShowResolve=" + isShowResolve);
        // The notice label shows only when isShowResolve is true.
        _lblNotice.gameObject.SetActive(isShowResolve);
        // The price label written here is what OnAgainClick parses. The luck label is updated only
        // on the diamond path.
        if (_gambleCurrencyType == GambleCurrencyType.COUPON)
        {
            _sprIcon.spriteName = "Common_dianquanicon_Background_Normal";
            if (_gambleNumType == GambleNumberType.ONE)
            {
                _lblPrice.text = UIGambleWindow.Current.GoldStatusData.CostOneGold.ToString();
            }
            else
            {
                _lblPrice.text = UIGambleWindow.Current.GoldStatusData.CostTenGold.ToString();
            }
        }
        else
        {
            _sprIcon.spriteName = "Common_zuanshi_Background_Normal";
            if (_gambleNumType == GambleNumberType.ONE)
            {
                _lblPrice.text = UIGambleWindow.Current.DiamondStatusData.CostOneDiamond.ToString();
            }
            else
            {
                _lblPrice.text = UIGambleWindow.Current.DiamondStatusData.CostTenDiamond.ToString();
            }
            _lblLuckVal.text = string.Format(Singleton<UIText>.Instance.GetTextValue("UIRoot_GamblePrefab_RootTween_RootGold_GambleWidget_RootTween_LblLuckyVal"), UIGambleWindow.Current._gambleDiamond.StatusData.LuckyVal);
        }
    }

    private void BuildPrizeGrid(List<GamblePrizeData> listPrize, bool isShowOnePrize)
    {
        if (isShowOnePrize)
        {
            _listPrize = listPrize;
            // initIcon does not reset the counter itself, so it is reset here before the single
            // load.
            _nIconLoadCount = 0;
            // An existing big item is reused; otherwise one is built, resized by InitIconOnprize,
            // and then loaded.
            if (_prizeDefaultAnchor.transform.childCount > 0)
            {
                initIcon(_listPrize[0], 0);
            }
            else
            {
                GameObject goItem = BuildItemBig(_listPrize[0], _prizeDefaultAnchor);
                InitIconOnprize(goItem.transform);
                initIcon(_listPrize[0], 0);
            }
            _lblNumType.text = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Constant_Once_Again");
        }
        else
        {
            _listPrize = listPrize;
            // Existing grid children are reused, and the new list's icons are loaded into them by
            // index; only an empty grid gets new items.
            if (_gridIcons.transform.childCount > 0)
            {
                initIcons();
            }
            else
            {
                BuildGrid(_listPrize, _gridIcons.transform);
            }
            _lblNumType.text = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Constant_Ten_Again");
        }
        // The value grid is re-laid out after the button label text changes.
        _gridVal.repositionNow = true;
    }

    private void ShowMsgBoxNotEnoughCurrency()
    {
        string CurrencyName = _gambleCurrencyType == GambleCurrencyType.COUPON ? "Gamble_NotEnoughCoupon" : "Gamble_NotEnoughDiamond";
        D.Log("not enough message=" + CurrencyName);
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue(CurrencyName), MsgBoxType.OK_CANCEL, (selBtn) =>
        {
            if (selBtn == MsgBoxEvent.OK)
            {
                bool result = false;
                // Only the coupon path opens a recharge window. For diamonds, result stays false
                // and OK does nothing more.
                if (_gambleCurrencyType == GambleCurrencyType.COUPON)
                {
                    result = SceneRecharge.CreateRechargeWindow(RechargeType.Recharge, RechargeDataAmbush.RechargeReason.None);
                }
                if (result)
                {
                    UIGambleWindow.Current.Visable = false;
                    UIGambleWindow.Current.GobjGamblePrizes.SetActive(false);
                    UIGambleWindow.Current.GobjGambleAnim.SetActive(false);

                    // Remove-then-add keeps one subscription if the window is opened repeatedly.
                    UIRechargeWindow.OnWindowCloseEvent -= CallbackCloseRechargeWindow;
                    UIRechargeWindow.OnWindowCloseEvent += CallbackCloseRechargeWindow;
                }
            }
        });
    }

    void CallbackCloseRechargeWindow()
    {
        // Unsubscribes itself, so each registration restores the gamble window only once.
        UIRechargeWindow.OnWindowCloseEvent -= CallbackCloseRechargeWindow;

        UIGambleWindow.Current.Visable = true;
        UIGambleWindow.Current.GobjRootTween.SetActive(true);
    }

    void InitIconOnprize(Transform target)
    {
        UITexture iconTexture = target.FindChild("TxtrIcon").GetComponent<UITexture>();
        // Enlarges the icon to 210 by 210 and moves the name and count labels to fit the big
        // layout, without its background.
        iconTexture.height = 210;
        iconTexture.width = 210;
        target.FindChild("LblName").localPosition = new Vector3(-6, -151, 0);
        target.FindChild("LblCount").localPosition = new Vector3(-5.2f, -121.5f, 0);
        target.FindChild("SpriteBg").gameObject.SetActive(false);
    }
}
