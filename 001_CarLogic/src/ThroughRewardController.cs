/*
 * Fills the sweep reward window from ThroughDefines.sweptReward: experience and gold labels, then
 * one grid cell per reward item cloned from a template, with icons loaded asynchronously. Init
 * registers the click handler and builds the view at once, so the reward data must be set before
 * it is called. Closing shrinks the window with a tween, then Free destroys the window object,
 * every loaded icon and this component's game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThroughRewardController : MonoBehaviour
{
    public UIItem ItemGold;
    public UIItem ItemExp;
    public UILabel EXPCountLabel;
    public UILabel goldCountLabel;
    public UIGrid itemGrid;
    public GameObject itemTemplate;
    public UILabel emptyPromptLabel;
    public GameObject window;

    private GameObject parent;
    private BaseGenerate windowGB;
    private UIMessageSender createWindowSender;
    private TweenScale windowTween;
    private List<BaseGenerate> BGs = new List<BaseGenerate>();

    #region Handlers

    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Init(BaseGenerate windowBG_, UIHandler handler_, GameObject parent_, UIMessageSender msgSender_)
    {
        handler_.AddListener(OnMessage);
        parent = parent_;
        windowGB = windowBG_;
        createWindowSender = msgSender_;
        Listen();
        UpdateView();
    }

    public void Free()
    {
        windowGB.OnDestory();
        windowGB = null;
        foreach (BaseGenerate bg in BGs)
        {
            bg.OnDestory();
        }
        BGs.Clear();

        Destroy(this.gameObject);
    }

    #endregion

    #region Private function

    /// <summary>
    /// 自身的监听器
    /// </summary>
    private void Listen()
    {
    }

    private void UpdateView()
    {
        List<ThroughSweptReward.SweptRewardItem> items = ThroughDefines.sweptReward.items;

        EXPCountLabel.text = ""+ThroughDefines.sweptReward.exp;
        goldCountLabel.text = ""+ThroughDefines.sweptReward.goldCount;
        // The gold and experience slots get fixed template ids, -1 and -4, and no icon.
        ItemGold.TemplateId = -1;
        ItemGold.TemplateIcon = null;
        ItemExp.TemplateId = -4;
        ItemExp.TemplateIcon = null;

        // 如果没有道具，提示没有
        if (items.Count == 0)
        {
            // With no items only the empty prompt shows; the template is hidden but kept, and no
            // icon load starts.
            NGUITools.SetActive(itemTemplate, false);
            emptyPromptLabel.gameObject.SetActive(true);
            return;
        }

        emptyPromptLabel.gameObject.SetActive(false);
        itemTemplate.SetActive(true);
        LoadParams[] lps = new LoadParams[items.Count];

        //构建道具格子
        for (int i = 0; i < items.Count; ++i)
        {
            int itemID = items[i].templateID;
            GameObject itemGB = Instantiate(itemTemplate) as GameObject;
            // Passing false keeps the clone's local layout, placing it beside the template under
            // the grid.
            itemGB.transform.SetParent(itemTemplate.transform.parent, false);
            UIItem item = itemGB.GetComponent<UIItem>();
            item.TemplateId = itemID;
            item.TemplateCount = items[i].count;
            // Each load parameter carries its UIItem, so the callback knows which cell gets the
            // icon.
            lps[i] = ResourcesManager.BuildLoadParma(itemID, item);
        }

        // The template is removed before Reposition so the grid lays out only the clones;
        // afterwards itemTemplate is null, so a second build would have no template.
        DestroyImmediate(itemTemplate);
        itemGrid.Reposition();
        itemTemplate = null;

        // Shows a loading indicator with a 3-second argument; the callback dismisses it once the
        // loader reports the last icon finished.
        Loading.ShowSimple(3.0f);
        Singleton<ResourcesManager>.Instance.LoadIcons(lps, (bg, extra, finished) =>
        {
            // Every loaded resource is kept so Free can release it.
            BGs.Add(bg);
            Texture icon = bg.BaseLoadObject as Texture;
            UIItem owner = (UIItem)extra;
            owner.TemplateIcon = icon;

            if (finished)
                Loading.DismissSimple();
        });
    }

    #endregion

    #region 事件响应函数

    private void OnMessage(UIMessage msg)
    {
        UIMessageSender sender = msg.Script;
        FunctionType eventType = msg.Type;

        switch (eventType)
        {
            case FunctionType.BUTTON_CLICK:
                // Only a button named CloseBtn is handled; other clicks are logged as errors and
                // other event types are ignored.
                switch (msg.Script.name)
                {
                    case "CloseBtn":
                        this.OnCloseBtnClick(sender);
                        break;
                    default:
                        D.LogError("QRT: ThroughRewardController: OnMessage(): Unknow click event sender!");
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// 关闭按钮所触发的动作
    /// </summary>
    /// <param name="msgSender"></param>
    private void OnCloseBtnClick(UIMessageSender msgSender)
    {
        // Scales the window from full size down to 0.01 over 0.15 seconds, then calls Free when
        // the tween ends.
        windowTween = UITweener.Begin<TweenScale>(window, 0.3f);
        windowTween.from = new Vector3(1f, 1f, 1f);
        windowTween.to = new Vector3(0.01f, 0.01f, 0.01f);
        windowTween.duration = 0.15f;
        windowTween.SetOnFinished(() => Free());
        windowTween.Play();
    }

    #endregion
}
