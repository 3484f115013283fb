/*
 * Shows a help panel for one gamble currency, chosen by the static CurrencyType that the opener
 * sets before activating the panel. On enable it shows the matching rule text and grid. If that
 * grid is still empty, it sends a peep request and subscribes to the response. The response
 * handler builds one item per prize and starts an icon load for each prize. Each load callback
 * fills the item at its prize index, and a shared counter dismisses the loading indicator once
 * every prize is handled. Disabling resets CurrencyType to NOSET, so it must be set again before
 * each opening.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGambleHelp : UIBehaviour
{

    private GameObject _goPrizeItem;
    private UILabel _lblRuleDesc;
    private UIGrid _gridPrizesDiamond;
    private UIGrid _gridPrizesCoin;
    /// <summary>
    /// Items in creation order, so index i belongs to _listPrizes[i] and matches the index carried
    /// back to loadFinished.
    /// </summary>
    private List<GameObject> _listItem;
    private List<GamblePrizeData> _listPrizes;
    /// <summary>
    /// Counts prizes handled so far: those skipped for having no shop entry plus those whose icon
    /// arrived. When it equals the prize count, the loading indicator is dismissed.
    /// </summary>
    private int _nIconLoadCount;

    /// <summary>
    /// Read by OnEnable and CreatePrizeItems to pick the rule text, grid and request, and put back
    /// to NOSET by OnDisable.
    /// </summary>
    public static GambleCurrencyType CurrencyType = GambleCurrencyType.NOSET;

    public static UIGambleHelp Current;

    private UIScrollView _scrollView;
    private UITable _tblContent;

    private Transform tsfRootTween;
    private static System.Action ccm;

    private void Awake()
    {
        string tsfNodePathRoot = string.Concat(
            "RootTween/",
            "ScrollView"
            );
        string tsfNodePathContent = string.Concat(
            tsfNodePathRoot + "/",
                        "Content"
            );

        _scrollView = GetTransformByNodePath(tsfNodePathRoot).GetComponent<UIScrollView>();
        _tblContent = GetTransformByNodePath(tsfNodePathContent).GetComponent<UITable>();

        _goPrizeItem = GetTransformByNodePath(
            string.Concat(
                tsfNodePathContent,
                "/ItemTemplate"
                )
        ).gameObject;

        _lblRuleDesc = GetTransformByNodePath(
                        string.Concat(
                        tsfNodePathContent,
                        "/LblRuleDesc"
                        )
                        ).GetComponent<UILabel>();

        _gridPrizesDiamond = GetTransformByNodePath(
                            string.Concat(
                            tsfNodePathContent,
                            "/GridDiamond"
                            )
                            ).GetComponent<UIGrid>();
        _gridPrizesCoin = GetTransformByNodePath(
                    string.Concat(
                        tsfNodePathContent,
                        "/GridCoin"
                        )
                    ).GetComponent<UIGrid>();
        GetTransformByNodePath("RootTween/RootMsgBox/BtnClose").GetComponent<UIEventListener>().onClick = OnCloseClick;

        tsfRootTween = GetTransformByNodePath("RootTween");
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Forces the opener to choose a currency again. An opening without it reaches the error
        // branch in OnEnable and builds nothing.
        CurrencyType = GambleCurrencyType.NOSET;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        _gridPrizesDiamond.gameObject.SetActive(CurrencyType == GambleCurrencyType.DIAMOND);
        _gridPrizesCoin.gameObject.SetActive(CurrencyType == GambleCurrencyType.COUPON);

        if (CurrencyType == GambleCurrencyType.DIAMOND)
        {
            _lblRuleDesc.text = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_DIAMOND_GAMBLE_RULE");

            // A grid that already has children keeps the items from an earlier opening, and no new
            // request is sent. Only an empty grid starts the peep request.
            if (_gridPrizesDiamond.transform.childCount < 1)
            {
                _nIconLoadCount = 0;
                _listItem = new List<GameObject>();
                GambleSender.RequestPeep(CurrencyType);
                // Removing before adding leaves exactly one subscription, even if OnEnable runs
                // again before the response arrives.
                GambleAction.Instance.OnPeepResponse -= OnPeepResponse;
                GambleAction.Instance.OnPeepResponse += OnPeepResponse;
            }
        }
        else if (CurrencyType == GambleCurrencyType.COUPON)
        {
            _lblRuleDesc.text = Singleton<UIText>.Instance.GetTextValue("GamblePrefab_Const_GOLD_GAMBLE_RULE");
            if (_gridPrizesCoin.transform.childCount < 1)
            {
                _nIconLoadCount = 0;
                _listItem = new List<GameObject>();
                GambleSender.RequestPeep(CurrencyType);
                GambleAction.Instance.OnPeepResponse -= OnPeepResponse;
                GambleAction.Instance.OnPeepResponse += OnPeepResponse;
            }
        }
        else
        {
            D.LogError("Have not set _currencyType!");
        }
        // Runs on every opening, including when items are reused, so the view starts at the top
        // with a fresh table layout.
        _scrollView.ResetPosition();
        _tblContent.repositionNow = true;
        UIHelper.PingPongShow(transform, () =>
        {
        });
    }

    private void CreatePrizeItem(Transform tsfGrid)
    {
        // Setting transform.parent keeps the world transform, so local scale and position are
        // reset to sit correctly under the grid. The added UIGamblePrizeItem is what loadFinished
        // later calls InitUIs on.
        GameObject go = (GameObject)Instantiate(_goPrizeItem);
        if (go != null)
        {
            go.transform.parent = tsfGrid;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.AddComponent<UIGamblePrizeItem>();
            go.SetActive(true);
            _listItem.Add(go);
        }
    }

    private void CreatePrizeItems(int count)
    {
        // Clearing restarts the index mapping at 0. Items go under the grid of the current
        // currency, so with NOSET none are created.
        _listItem.Clear();
        for (int i = 0; i < count; i++)
        {
            if (CurrencyType == GambleCurrencyType.DIAMOND)
            {
                CreatePrizeItem(_gridPrizesDiamond.transform);
            }
            else if (CurrencyType == GambleCurrencyType.COUPON)
            {
                CreatePrizeItem(_gridPrizesCoin.transform);
            }
        }
        if (CurrencyType == GambleCurrencyType.COUPON)
        {
            _gridPrizesCoin.repositionNow = true;
        }
        else if (CurrencyType == GambleCurrencyType.DIAMOND)
        {
            _gridPrizesDiamond.repositionNow = true;
        }
        // Icon loads start only after all items exist, so each callback can find its item by
        // index.
        initIcons();
    }

    private void OnCloseClick(GameObject go)
    {
        DelayCallFunc();
    }
    private void DelayCallFunc()
    {
        UIGambleWindow.Current._gambleGold.gameObject.SetActive(true);
        // The diamond widget shows when the new-feature flag is off, or when the
        // DiamondGambleFocus tip step is at least 2. For example, with the flag on and step 1, it
        // stays hidden.
        UIGambleWindow.Current._gambleDiamond.gameObject.SetActive(!GlobalConfig.IsOpenNewFeature || Singleton<TipManager>.Instance.CurrentStep(FocusId.DiamondGambleFocus) >= 2);
        gameObject.SetActive(false);
    }

    private void OnPeepResponse(List<GamblePrizeData> prizes)
    {
        // Unsubscribing first means one request leads to at most one build.
        GambleAction.Instance.OnPeepResponse -= OnPeepResponse;
        // The panel was closed before the response arrived; the next opening requests again.
        if (CurrencyType == GambleCurrencyType.NOSET)
        {
            return;
        }
        // The indicator shown here is dismissed by initIcons or loadFinished once the counter
        // reaches the prize count.
        Loading.ShowSimple(-1);
        _listPrizes = prizes;
        CreatePrizeItems(_listPrizes.Count);
    }

    private void initIcons()
    {
        for (int i = 0; i < _listPrizes.Count; i++)
        {
            MallItemVo vo = ShopDataManager.GetInstance().GetItemInfoByTemplateId(_listPrizes[i].TemplateID);
            // A prize with no shop entry gets no icon request and is counted as loaded here.
            if (vo == null)
            {
                // Example: with 8 prizes of which 2 have no shop entry, these two increments plus
                // 6 icon callbacks reach 8 and dismiss the indicator.
                _nIconLoadCount++;
                if (_nIconLoadCount == _listPrizes.Count)
                {
                    Loading.DismissSimple();
                }
            }
            else
            {
                string icon = vo.Template_pic;
                string iconPath = Utils.GetIconPath(icon);
                GamblePeepInfo info = new GamblePeepInfo();
                info.index = i;
                info.vo = vo;
                info.special = _listPrizes[i].Effect;
                // The info object travels to loadFinished as the user argument, telling it which
                // item and shop entry the loaded icon belongs to.
                Singleton<ResourcesManager>.Instance.CreatBase(iconPath, icon, loadFinished, info);
            }
        }
    }

    private void loadFinished(BaseGenerate bg, object o)
    {
        GamblePeepInfo info = (GamblePeepInfo)o;
        // A callback whose index has no matching item is ignored and does not advance the counter.
        if (info.index < _listItem.Count)
        {
            GameObject goCur = _listItem[info.index];
            if (goCur != null)
            {
                _nIconLoadCount++;
                goCur.GetComponent<UIGamblePrizeItem>().InitUIs(info.vo.Template_itemName, info.special, bg.BaseLoadObject as Texture);
                if (_nIconLoadCount == _listPrizes.Count)
                {
                    Loading.DismissSimple();
                }
            }
        }
    }
}
