/*
 * Runs the guild screen's tab bar: each of five buttons calls OnClick with its section id, which
 * highlights that button and asks UIGuildScene to open that section and close the other four. It
 * also mirrors two red-dot indicators from GuildModel, reading the stored counts whenever the bar
 * is enabled and updating through change events subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;

public class UIGuildNavigationBar : MonoBehaviour {

    public UISprite SprBtnInfo;
    public UISprite SprBtnUpgrad;
    public UISprite SprBtnShop;
    public UISprite SprBtnMileage;
    public UISprite SprBtnRanking;

    public UIButton BtnInfo;
    public UIButton BtnUpgrad;
    public UIButton BtnShop;
    public UIButton BtnMileage;
    public UIButton BtnRanking;

    public UIGrid Grid;

    public GameObject GoRedPoint;
    public GameObject GoRedPointMileage;

    private const string SPRITE_NAME_SELECTED = "Common_zhuxian_Button_Pressed";
    private const string SPRITE_NAME_NORMAL = "Common_renwuanniu_Button_Hover";

    void Awake()
    {
        BtnInfo.onClick.Add(new EventDelegate(() => { OnClick(GuildSubId.INFO); }));
        BtnUpgrad.onClick.Add(new EventDelegate(() => { OnClick(GuildSubId.GROWTH); }));
        BtnShop.onClick.Add(new EventDelegate(() => { OnClick(GuildSubId.SHOP); }));
        BtnMileage.onClick.Add(new EventDelegate(() => { OnClick(GuildSubId.MILEAGE); }));
        BtnRanking.onClick.Add(new EventDelegate(() => { OnClick(GuildSubId.RANKING); }));
        // Unsubscribing first ensures this instance's handler is attached only once.
        GuildModel.Instance.OnNewMsgResponse -= OnRedPointStateChange;
        GuildModel.Instance.OnNewMsgResponse += OnRedPointStateChange;
        GuildModel.Instance.OnNewMsgResponseMileage -= OnRedPointStateChangeMileage;
        GuildModel.Instance.OnNewMsgResponseMileage += OnRedPointStateChangeMileage;
    }

    void OnDestroy()
    {
        GuildModel.Instance.OnNewMsgResponse -= OnRedPointStateChange;
        GuildModel.Instance.OnNewMsgResponseMileage -= OnRedPointStateChangeMileage;
    }

    /// <summary>
    /// Any positive count shows the dot; zero or negative hides it.
    /// </summary>
    void OnRedPointStateChange(int state)
    {
        GoRedPoint.SetActive(state > 0);
    }

    void OnRedPointStateChangeMileage(int state)
    {
        GoRedPointMileage.SetActive(state > 0);
    }

    /// <summary>
    /// Shop and mileage buttons follow global feature switches, and the grid is repositioned so
    /// hidden buttons leave no gap. Both dots are read from the model's stored counts so they match
    /// its state as soon as the bar appears.
    /// </summary>
    void OnEnable()
    {
        BtnShop.gameObject.SetActive(GlobalConfig.IsOpenGuildShop);
        BtnMileage.gameObject.SetActive(GlobalConfig.IsOpenGuildmilepost);
        Grid.repositionNow = true;
        GoRedPoint.SetActive(GuildModel.Instance.StatePointApply > 0);
        GoRedPointMileage.SetActive(GuildModel.Instance.StatePointApplyMileage>0);
    }

    /// <summary>
    /// 设置帮派未选中按钮的背景样式
    /// </summary>
    private void SetBtnSelected(GuildSubId type)
    {
        // Only the button matching type gets the selected sprite; all others reset to normal.
        SprBtnInfo.spriteName = type == GuildSubId.INFO ? SPRITE_NAME_SELECTED : SPRITE_NAME_NORMAL;
        SprBtnUpgrad.spriteName = type == GuildSubId.GROWTH ? SPRITE_NAME_SELECTED : SPRITE_NAME_NORMAL;
        SprBtnShop.spriteName = type == GuildSubId.SHOP ? SPRITE_NAME_SELECTED : SPRITE_NAME_NORMAL;
        SprBtnMileage.spriteName = type == GuildSubId.MILEAGE ? SPRITE_NAME_SELECTED : SPRITE_NAME_NORMAL;
        SprBtnRanking.spriteName = type == GuildSubId.RANKING ? SPRITE_NAME_SELECTED : SPRITE_NAME_NORMAL;
    }

    /// <summary>
    /// Each case opens one section and closes the other four. A type outside these five cases only
    /// changes the highlight, leaving every section as it was.
    /// </summary>
    public void OnClick(GuildSubId type)
    {
        SetBtnSelected(type);
        switch (type)
        {
            case GuildSubId.INFO:
                UIGuildScene.Instance.OpenMyGuildInfo();
                UIGuildScene.Instance.CloseGuildUpgrad();
                UIGuildScene.Instance.CloseGuildShop();
                UIGuildScene.Instance.CloseGuildRanking();
                UIGuildScene.Instance.CloseGuildMileage();
                break;
            case GuildSubId.GROWTH:
                UIGuildScene.Instance.CloseGuildInfo();
                UIGuildScene.Instance.OpenGuildUpgrad();
                UIGuildScene.Instance.CloseGuildShop();
                UIGuildScene.Instance.CloseGuildRanking();
                UIGuildScene.Instance.CloseGuildMileage();
                break;
            case GuildSubId.SHOP:
                UIGuildScene.Instance.CloseGuildInfo();
                UIGuildScene.Instance.CloseGuildUpgrad();
                UIGuildScene.Instance.OpenGuildShop();
                UIGuildScene.Instance.CloseGuildRanking();
                UIGuildScene.Instance.CloseGuildMileage();
                break;
            case GuildSubId.RANKING:
                UIGuildScene.Instance.CloseGuildInfo();
                UIGuildScene.Instance.CloseGuildUpgrad();
                UIGuildScene.Instance.CloseGuildShop();
                UIGuildScene.Instance.OpenGuildRanking();
                UIGuildScene.Instance.CloseGuildMileage();
                break;
            case GuildSubId.MILEAGE:
                UIGuildScene.Instance.CloseGuildInfo();
                UIGuildScene.Instance.CloseGuildUpgrad();
                UIGuildScene.Instance.CloseGuildShop();
                UIGuildScene.Instance.CloseGuildRanking();
                UIGuildScene.Instance.OpenGuildMileage();
                break;
        }
    }
}
