/*
 * Guild help popup: the close button and the background both route to OnCloseClick, which hides
 * the panel through OnHideTweenFinish. Show activates the object and plays the ping-pong show
 * animation, and Hide takes the same path as a click.
 */
using System;
using UnityEngine;

public class UIGuildHelp : UIBase
{
    private const string _pathLblContent = "RootTween/ScrollView/Content/Label";
    private const string _pathBtnClose = "RootTween/ButtonClose";
    private const string _pathBtnBg = "TextureBg";
    private UILabel _lblContent;
    private UIButton _btnClose;
    private UIEventNotify _ntfBackgroud;
    private Transform tsfRootTween;

    /// <summary>
    /// Widgets are found by fixed child paths, so the path constants must match the prefab
    /// hierarchy.
    /// </summary>
    private void Awake()
    {
        _lblContent = transform.FindChild(_pathLblContent).GetComponent<UILabel>();
        _btnClose = transform.FindChild(_pathBtnClose).GetComponent<UIButton>();
        _btnClose.onClick.Add(new EventDelegate(this, "OnCloseClick"));
        _ntfBackgroud = transform.FindChild(_pathBtnBg).GetComponent<UIEventNotify>();
        _ntfBackgroud.onClick = new EventDelegate(this, "OnCloseClick");
        tsfRootTween = transform.FindChild("RootTween");
    }

    private void OnCloseClick()
    {
        OnHideTweenFinish();
    }

    private void OnEnable()
    {
        // Adds the scene's background message box under this panel each time it is enabled.
        UIGuildScene.Instance.GenerateBgMsgbox(transform);
    }

    protected override void OnHideTweenFinish()
    {
        base.OnHideTweenFinish();

        Visable = false;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        UIHelper.PingPongShow(transform, new Action(() =>
        {
        }));
    }

    public void Hide()
    {
        OnCloseClick();
    }
}//end of class
