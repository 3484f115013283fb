/*
 * Shows a section's gift window: each time it becomes visible it reads the shared ThroughDefines
 * state, sets the claim button's look and text, the star count and the pass prompt, then rebuilds
 * the reward grid from a template and loads each item's icon asynchronously. Init must run before
 * OnRegister and UpdateView, because it looks up every widget they use. A PVE chapter guide tip
 * runs alongside: it is clicked on open, close and claim, and it is pointed at the claim button
 * while the gift can be taken. UnRegister destroys each entry in BGs and empties the list.
 */
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

public class UISectionGiftWindow : BaseView
{
    private UIButton btnGift;
    private UILabel lblGiftState;
    private UILabel lblStarsCount;
    private UIButton btnCross;
    private UILabel _noPassLabel;
    private UILabel _passLabel;
    public UIGrid itemGrid;
    public GameObject itemTemplate;
    private UIButton btnClose;
    private List<BaseGenerate> BGs = new List<BaseGenerate>();
    /// <summary>
    /// Fetched from TipManager when the window object is constructed, so every later call in this
    /// class uses that same tip instance.
    /// </summary>
    private Tip tipPVEChapter = Singleton<TipManager>.Instance.GetTip(FocusId.PVEChapterFocus);

    public override void Init()
    {
        btnGift = gameObject.Find<UIButton>("RootTween/Buttons/ButtonGet");
        lblGiftState = gameObject.Find<UILabel>("RootTween/Buttons/ButtonGet/Label");
        lblStarsCount = gameObject.Find<UILabel>("RootTween/Star/LabelStarsCount");
        btnClose = gameObject.Find<UIButton>("RootTween/Buttons/ButtonClose");
        btnCross = gameObject.Find<UIButton>("RootTween/Prompt/Cross");
        _noPassLabel = gameObject.Find<UILabel>("RootTween/Prompt/LabelNoPass");
        _passLabel = gameObject.Find<UILabel>("RootTween/Prompt/LabelPass");
        itemGrid = gameObject.Find<UIGrid>("RootTween/RewardItem/Container");
        itemTemplate = gameObject.Find<GameObject>("RootTween/RewardItem/ItemTemplate");
        tipPVEChapter.Click((int) FocusGenerateNumber.NewHandGiftCardOpenFocus);
    }

    public override void OnRegister()
    {
        AddClickEvent(btnGift.gameObject, OnButtonGiftClick);
        AddClickEvent(btnClose.gameObject, OnButtonCloseClick);
    }

    public override void UnRegister()
    {
        foreach (var item in BGs)
        {
            item.OnDestory();
        }

        BGs.Clear();
    }

    public override void OnVisable(bool val)
    {
        base.SetVisable(val);
        if (val)
        {
            UpdateView();
        }
        else
        {
            tipPVEChapter.Click((int) FocusGenerateNumber.NewHandGiftCardCloseFocus);
        }
    }

    void UpdateView()
    {
        ThroughStyleInfo giftCard = ThroughDefines.GiftCard;
        // Status 1 is the only branch that enables the button; it also registers the guide step on
        // the button and shows it. Statuses 0 and 2 disable the button and differ only in label
        // text, and any other value leaves the button untouched.
        if (ThroughDefines.sectionGift.giftStatus == 1)
        {
            btnGift.isEnabled = true;
            btnGift.GetComponentInChildren<UISprite>().spriteName = "Common_xuanzeanniu_Button_Normal";
            lblGiftState.text = Singleton<UIText>.Instance.GetTextValue("ThroughGiftWindow_Get");
            tipPVEChapter.Register(btnGift.gameObject, (int) FocusGenerateNumber.GetGiftFocus);
            TipData tipData = tipPVEChapter[(int) FocusGenerateNumber.GetGiftFocus];
            // When the claim step finishes, the guide is marked done if the diamond gamble steps
            // are not all done; otherwise it moves on to the diamond gamble open step.
            tipData.OnStepFinish = () =>
            {
                if (Singleton<TipManager>.Instance.IsAllStepDone(FocusId.DiamondGambleFocus) == false)
                {
                    tipPVEChapter.SendDone();
                }
                else
                {
                    tipPVEChapter.Display((int) FocusGenerateNumber.DiamondGambleOpenFocus);
                }
            };
            tipPVEChapter.Display((int) FocusGenerateNumber.GetGiftFocus);
        }
        else if (ThroughDefines.sectionGift.giftStatus == 0)
        {
            btnGift.isEnabled = false;
            btnGift.GetComponentInChildren<UISprite>().spriteName = "Common_xuanzeanniu_Button_Normal3";
            lblGiftState.text = Singleton<UIText>.Instance.GetTextValue("ThroughGiftWindow_Get");
            lblGiftState.effectColor = Color.black;
        }
        else if (ThroughDefines.sectionGift.giftStatus == 2)
        {
            btnGift.isEnabled = false;
            btnGift.GetComponentInChildren<UISprite>().spriteName = "Common_xuanzeanniu_Button_Normal3";
            lblGiftState.text = Singleton<UIText>.Instance.GetTextValue("ThroughGiftWindow_HasGet");
            lblGiftState.effectColor = Color.black;
        }
        // If the guide is on the claim step but the status is not 1, the guide is released and
        // marked done, since its target button was not enabled by the branch above.
        if(tipPVEChapter.CurStep == (int)FocusGenerateNumber.GetGiftFocus && ThroughDefines.sectionGift.giftStatus != 1)
        {
            tipPVEChapter.OnRelease();
            tipPVEChapter.SendDone();
            D.LogError("兼容处理");
        }
        int giftType = ThroughDefines.sectionGift.giftType;
        int allStars = 0;
        // Example: giftType 1, currentStar 5 and primaryStar 12 give the label "5/12". Any
        // giftType other than 1 uses seniorStar instead.
        if (giftType == 1)
        {
            allStars = ThroughDefines.sectionGift.primaryStar;
        }
        else
        {
            allStars = ThroughDefines.sectionGift.seniorStar;
        }
        lblStarsCount.text = giftCard.currentStar + "/" + allStars;
        // Only the first entry of GiftCard.giftStatus is read. A 0 shows the no-pass label alone,
        // and any other value shows the cross and the pass label tinted (251,171,35)/255.
        int states = giftCard.giftStatus[0];
        if (states == 0)
        {
            btnCross.gameObject.SetActive(false);
            _noPassLabel.gameObject.SetActive(true);
            _passLabel.gameObject.SetActive(false);
        }
        else
        {
            btnCross.gameObject.SetActive(true);
            _noPassLabel.gameObject.SetActive(false);
            _passLabel.gameObject.SetActive(true);
            _passLabel.color = new Color(251/255.0f,171/255.0f,35/255.0f);
        }
        List<ThroughSectionGift.Item> items = ThroughDefines.sectionGift.items;
        // A null or empty list returns before the grid is cleared, so items from an earlier update
        // stay visible.
        if (items == null || items.Count == 0)
        {
            return;
        }
        // Walking backwards with DestroyImmediate removes each child at once, so the next index
        // stays valid and the grid is empty before new items are added.
        for (int i = itemGrid.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(itemGrid.transform.GetChild(i).gameObject);
        }
        LoadParams[] loadParams = new LoadParams[items.Count];
        for (int i = 0; i < items.Count; i++)
        {
            ThroughSectionGift.Item item = items[i];
            GameObject go = Instantiate(itemTemplate);
            go.transform.SetParent(itemGrid.transform, false);
            UIItem uiItem = go.GetComponent<UIItem>();
            uiItem.TemplateId = item.templateID;
            uiItem.TemplateCount = item.count;
            // The UIItem is passed as the load's extra data and comes back in the icon callback.
            loadParams[i] = ResourcesManager.BuildLoadParma(item.templateID, uiItem);
        }
        // The callback runs once per loaded icon: it sets that item's texture and activates it.
        // When the finished flag is set, the grid is repositioned.
        Singleton<ResourcesManager>.Instance.LoadIcons(loadParams, (bg, extra, finished) =>
        {
            UIItem uiItem = (UIItem) extra;
            uiItem.TemplateIcon = bg.BaseLoadObject as Texture;
            uiItem.gameObject.SetActive(true);
            if (finished)
            {
                itemGrid.repositionNow = true;
            }
        });
    }

    void OnButtonGiftClick(GameObject target)
    {
        // The window hides and the guide's close step is clicked only in the completion callback
        // of the claim request.
        PVESectionData.Data.OnGetGiftMessage(() =>
        {
            SetVisable(false);
            tipPVEChapter.Click((int)FocusGenerateNumber.NewHandGiftCardCloseFocus);
        });
    }

    void OnButtonCloseClick(GameObject target)
    {
        SetVisable(false);
    }
}
