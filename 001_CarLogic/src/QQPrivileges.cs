/*
 * Privilege panel with four tab pages (help, daily, newcomer and level) and two purchase buttons.
 * _pageType picks the page. UpdateView highlights the matching tab button, activates only that
 * page object and refreshes the level number. The static ShowInView and ShowWindow load the prefab
 * asynchronously and take the starting page from SceneRecharge.QQPrivilegesPageType, then reset
 * that value to Help, so only the next opening uses a requested page. In window mode the panel
 * subscribes to scene changes and closes itself on the next one, with SetDisplay(false) doing the
 * unsubscribe and the destroy.
 */
using UnityEngine;
using System;

public class QQPrivileges : UIBehaviour
{
    public enum Style
    {
        View,
        Window,
    }

    /// <summary>
    /// Close callback stored by SetDisplay. OnChangeToScene passes it back in, so a close caused by
    /// a scene change keeps the same value.
    /// </summary>
    System.Action _onCloseAction;

    Style _style;

    public enum PageType
    {
        Help,
        EveryDay,
        NewBee,
        Level,
    }
    PageType _pageType;


    UIEventTrigger _buyNormal;
    UIEventTrigger _buyYear;

    UILabel _labelNormal;
    UILabel _labelYear;

    UILabel _labelLevel;

    ItemViewCtrl _awardDetailView;
    UIEventTrigger _awardDetailViewBg;

    GameObject _objPrivilegesHelp;
    GameObject _objPrivilegesEveryDay;
    GameObject _objPrivilegesNewBee;
    GameObject _objPrivilegesLevel;

    UIEventTrigger _btnPrivilegesHelp;
    UIEventTrigger _btnPrivilegesEveryDay;
    UIEventTrigger _btnPrivilegesNewBee;
    UIEventTrigger _btnPrivilegesLevel;

    /// <summary>
    /// Records the display mode and redraws the tabs. Both static openers call it after setting
    /// _pageType, so the first view shows the requested page.
    /// </summary>
    private void SetStyle(Style style)
    {
        _style = style;
        ResetButton();
    }

    public override void OnInit()
    {
        _buyNormal = FindPath<UIEventTrigger>("Root/center/BuyNormal");
        _buyYear = FindPath<UIEventTrigger>("Root/center/BuyYear");

        _labelNormal = FindPath<UILabel>("Root/center/BuyNormal/LabelName");
        // The label joins one of two text keys with the platform string from GetPfString. The key
        // is chosen by whether the player already has privileges, and the year label does the same
        // with its own pair of keys.
        _labelNormal.text = ((!QQPrivilegesTools.IsHasPrivileges()) ? Singleton<UIText>.Instance.GetTextValue("开通") : Singleton<UIText>.Instance.GetTextValue("续费")) + QQPrivilegesTools.GetPfString();
        _labelYear = FindPath<UILabel>("Root/center/BuyYear/LabelName");
        _labelYear.text = ((!QQPrivilegesTools.IsHasPrivileges()) ? Singleton<UIText>.Instance.GetTextValue("开通年费") : Singleton<UIText>.Instance.GetTextValue("续费年费")) + QQPrivilegesTools.GetPfString();
        _labelLevel = FindPath<UILabel>("Root/top/LevelIcon/LevelIconNumber");
        _awardDetailView = FindPath<ItemViewCtrl>("Root/AwardDetailView");
        _awardDetailViewBg = FindPath<UIEventTrigger>("Root/AwardDetailView/BackScreen");

        _objPrivilegesHelp = FindPath<GameObject>("Root/center/privilegesHelp");
        _objPrivilegesEveryDay = FindPath<GameObject>("Root/center/privilegesEveryDay");
        // Each page component gets a reference back to this panel, so page code can reach its
        // public methods.
        _objPrivilegesEveryDay.GetComponent<privilegesEveryDay>().privileges = this;
        _objPrivilegesNewBee = FindPath<GameObject>("Root/center/privilegesNewBee");
        _objPrivilegesNewBee.GetComponent<privilegesNewBee>().privileges = this;
        _objPrivilegesLevel = FindPath<GameObject>("Root/center/privilegesLevel");
        _objPrivilegesLevel.GetComponent<privilegesLevelControl>().privileges = this;

        _btnPrivilegesHelp = FindPath<UIEventTrigger>("Root/top/buttonHelp");
        _btnPrivilegesEveryDay = FindPath<UIEventTrigger>("Root/top/buttonEveryDay");
        _btnPrivilegesNewBee = FindPath<UIEventTrigger>("Root/top/buttonNewBee");
        _btnPrivilegesLevel = FindPath<UIEventTrigger>("Root/top/buttonLevel");

        // The background and the three icons are optional. Each is changed only if it is found,
        // and each picks its sprite by whether the platform is yellow.
        UISprite bg = FindPath<UISprite>("Root/center/bg");
        if(bg)
            bg.spriteName = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? "HotScene2_lanzuanjiemianbg_Background_Normal" : "HotScene2_lanzuanjiemianbg_Background_Normal1";

        UISprite levelIcon = FindPath<UISprite>("Root/top/LevelIcon");
        if (levelIcon)
            levelIcon.spriteName = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? "HotScene2_dahuangzuanicon_Background_Normal" : "HotScene2_dalanzuanicon_Background_Normal";

        UISprite icon1 = FindPath<UISprite>("Root/center/BuyNormal/Icon");
        if (icon1)
            icon1.spriteName = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? "HotScene2_vipzuanicon_Background_Normal1" : "HotScene2_zuanicon_Background_Normal1";

        UISprite icon2 = FindPath<UISprite>("Root/center/BuyYear/Icon");
        if (icon2)
            icon2.spriteName = QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow ? "HotScene2_vipzuanicon_Background_Normal2" : "HotScene2_zuanicon_Background_Normal2";
    }

    protected override void OnRegister()
    {
        EventDelegate ed1 = new EventDelegate(OnButtonHelp);
        SetEventTriggerClick(_btnPrivilegesHelp, ed1);
        EventDelegate ed2 = new EventDelegate(OnButtonEveryDay);
        SetEventTriggerClick(_btnPrivilegesEveryDay, ed2);
        EventDelegate ed3 = new EventDelegate(OnButtonNewBee);
        SetEventTriggerClick(_btnPrivilegesNewBee, ed3);
        EventDelegate ed4 = new EventDelegate(OnButtonLevel);
        SetEventTriggerClick(_btnPrivilegesLevel, ed4);
        EventDelegate ed7 = new EventDelegate(OnButtonBuyNormal);
        SetEventTriggerClick(_buyNormal, ed7);
        EventDelegate ed8 = new EventDelegate(OnButtonBuyYear);
        SetEventTriggerClick(_buyYear, ed8);

        // Bound by method name with the first parameter fixed to true. A click on the detail
        // view's background therefore calls OnCloseAwardDetailView(true), which hides the view.
        EventDelegate ed5 = new EventDelegate(this, "OnCloseAwardDetailView");
        ed5.parameters[0] = new EventDelegate.Parameter(true);
        SetEventTriggerClick(_awardDetailViewBg, ed5);
    }

    public void OnButtonHelp()
    {
        _pageType = PageType.Help;
        ResetButton();
    }
    public void OnButtonEveryDay()
    {
        _pageType = PageType.EveryDay;
        ResetButton();
    }
    public void OnButtonNewBee()
    {
        _pageType = PageType.NewBee;
        ResetButton();
    }
    public void OnButtonLevel()
    {
        _pageType = PageType.Level;
        ResetButton();
    }

    void ResetButton()
    {
        UpdateView();
    }
    /// <summary>
    /// Each tab button gets the selected sprite only when it matches _pageType, and the other
    /// sprite otherwise. The four page comparisons exclude one another, so for any of the four
    /// values exactly one page object ends up active.
    /// </summary>
    public void UpdateView()
    {
        _btnPrivilegesHelp.GetComponent<UISprite>().spriteName = _pageType == PageType.Help ? "Common_xuanzeanniu_Button_Normal" : "Common_xuanzeanniu_Button_Normal2";
        _btnPrivilegesEveryDay.GetComponent<UISprite>().spriteName = _pageType == PageType.EveryDay ? "Common_xuanzeanniu_Button_Normal" : "Common_xuanzeanniu_Button_Normal2";
        _btnPrivilegesNewBee.GetComponent<UISprite>().spriteName = _pageType == PageType.NewBee ? "Common_xuanzeanniu_Button_Normal" : "Common_xuanzeanniu_Button_Normal2";
        _btnPrivilegesLevel.GetComponent<UISprite>().spriteName = _pageType == PageType.Level ? "Common_xuanzeanniu_Button_Normal" : "Common_xuanzeanniu_Button_Normal2";

        _objPrivilegesHelp.SetActive(_pageType == PageType.Help);
        _objPrivilegesEveryDay.SetActive(_pageType == PageType.EveryDay);
        _objPrivilegesNewBee.SetActive(_pageType == PageType.NewBee);
        _objPrivilegesLevel.SetActive(_pageType == PageType.Level);

        if(_labelLevel)
        {
            _labelLevel.text = QQPrivilegesTools.GetLevel().ToString();
        }
    }

    /// <summary>
    /// Fills the detail view for the given item and then shows it. The false argument opens the
    /// view, because OnCloseAwardDetailView activates it when given false.
    /// </summary>
    public void OnShowAwardDetailView(int templateId, int count, int timeHour)
    {
        _awardDetailView.UpdateAllUI(templateId, count, timeHour, true, true, false);
        OnCloseAwardDetailView(false);
    }

    /// <summary>
    /// Passing true hides the view and passing false shows it.
    /// </summary>
    public void OnCloseAwardDetailView(bool type)
    {
        _awardDetailView.gameObject.SetActive(!type);
    }

    /// <summary>
    /// Both buy buttons hand the purchase to QQPrivilegesTools: this one calls GetDrill and the
    /// year button calls GetYearDrill.
    /// </summary>
    public void OnButtonBuyNormal()
    {
        QQPrivilegesTools.GetDrill();
    }
    public void OnButtonBuyYear()
    {
        QQPrivilegesTools.GetYearDrill();
    }

    public static void ShowInView(Transform parent, Action<QQPrivileges> finished)
    {
        // A loading indicator stays up from here until the prefab has been instantiated and the
        // finished callback has run.
        Loading.ShowSimple(-1.0f);
        
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/HotScene/QQPrivileges", delegate(GameObject obj, object data) {
            GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;

            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent, instead of preserving its world values.
            go.transform.SetParent(parent, false);

            var p = go.GetComponent<QQPrivileges>();
            // Takes the requested page, then resets the shared value to Help so that a later
            // opening without a request starts on Help.
            p._pageType = SceneRecharge.QQPrivilegesPageType;
            SceneRecharge.QQPrivilegesPageType = PageType.Help;
            SceneRecharge.IsPopedQQPrivileges = true;

            p.SetStyle(Style.View);

            if (finished != null)
                finished.Invoke(p);
            
            Loading.DismissSimple();
        });
    }
    public static void ShowWindow(Action onClose = null, Action<QQPrivileges> finished = null)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/HotScene/QQPrivileges", delegate(GameObject obj, object data)
        {
            GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
            var p = go.GetComponent<QQPrivileges>();

            // Reuses an existing UIPopZ or adds one, and Reflash is called on it before the panel
            // is shown.
            UIPopZ popZ = p.GetComponent<UIPopZ>() ?? p.gameObject.AddComponent<UIPopZ>();
            popZ.Reflash();

            // A scene change destroys the window. This handler is removed from
            // OnChangeToScene when the window is hidden.
            SceneManager.OnChangeToScene += p.OnChangeToScene;

            p._pageType = SceneRecharge.QQPrivilegesPageType;
            SceneRecharge.QQPrivilegesPageType = PageType.Help;
            SceneRecharge.IsPopedQQPrivileges = true;

            p.SetStyle(Style.Window);
            // Shows the window and stores onClose for a later close.
            p.SetDisplay(true, onClose);

            if (finished != null)
                finished.Invoke(p);
        });
    }
    /// <summary>
    /// Scene change handler. It closes with the same stored callback, which unsubscribes this
    /// handler and destroys the panel.
    /// </summary>
    void OnChangeToScene(SceneGame sceneGame)
    {
        SetDisplay(false, _onCloseAction);
    }
    /// <summary>
    /// Showing only activates the object. Hiding removes the scene-change subscription before
    /// destroying, so a destroyed panel is not called on later scene changes. ShowInView never
    /// subscribes, and removing a handler that was never added has no effect.
    /// </summary>
    public void SetDisplay(bool isDisplay, Action onClose = null)
    {
        this._onCloseAction = onClose;
        if (isDisplay)
        {
            gameObject.SetActive(true);
        }
        else
        {
            SceneManager.OnChangeToScene -= OnChangeToScene;
            Destroy(gameObject);
        }
    }

}
