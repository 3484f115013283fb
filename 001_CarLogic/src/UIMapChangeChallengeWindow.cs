/*
 * Specializes the map-change window's widget lookup for a prefab with no random toggle. togRandom
 * stays null, so every null-checked random branch in the base class is skipped. Unlike the base
 * Init, it clicks, registers and displays no tip.
 */
using UnityEngine;

public class UIMapChangeChallengeWindow : UIMapChangeWindow 
{
    public override void Init()
    {
        rootTable = gameObject.Find<UIWrapTable>("RootTween/RightAnchor/RootTable");
        scrollView = gameObject.Find<UIScrollView>("RootTween/RightAnchor/RootTable/Content");
        togAll = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleAll");
        togPri = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/TogglePri");
        togMiddle = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleMiddle");
        togHigh = gameObject.Find<UIToggle>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleHigh");
        spGoBack = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/SpriteGoBlack");

        // Each new-map dot lookup is null-checked, so a prefab that lacks a dot still initializes;
        // UpdateNewPoint checks them again.
        spNewPointPri = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/ToggleLeftList/TogglePri/SpriteNewPoint");
        if (spNewPointPri != null)
        {
            spNewPointPri.gameObject.SetActive(false);
        }

        spNewPointMiddle = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleMiddle/SpriteNewPoint");
        if (spNewPointMiddle != null)
        {
            spNewPointMiddle.gameObject.SetActive(false);
        }

        spNewPointHigh = gameObject.Find<UISprite>("RootTween/LeftDockAnchor/ToggleLeftList/ToggleHigh/SpriteNewPoint");
        if (spNewPointHigh != null)
        {
            spNewPointHigh.gameObject.SetActive(false);
        }
    }
}
