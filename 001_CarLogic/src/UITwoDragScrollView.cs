using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Attaching this script to a child of a scroll view will make it so dragging on that child will drag the scroll view that it's a part of.
/// This code has to be attached to a child of the scroll view because clicking on the scroll view directly is already reserved for dragging it.
/// This works well for dragging the scroll view via buttons, labels, sprites, etc.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Drag Scroll View")]
public class UITwoDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
    public UIScrollView scrollView2;
    [HideInInspector]
    [SerializeField]
    UIScrollView draggablePanel;
    [HideInInspector]
    [SerializeField]
    UIScrollView draggablePanel2;

    Transform mTrans;
    UIScrollView mScroll;
    UIScrollView mScroll2;
    bool mAutoFind = false;
    bool mStarted = false;

    /// <summary>
    /// Automatically find the scroll view if possible.
    /// </summary>

    void OnEnable()
    {
        mTrans = transform;

        // Migrates serialized draggablePanel values only when both old fields are set and both new
        // fields are empty.
        if (scrollView == null && draggablePanel != null && draggablePanel2 != null && scrollView2 == null)
        {
            scrollView = draggablePanel;
            scrollView2 = draggablePanel2;
            draggablePanel = null;
            draggablePanel2 = null;
        }
    }

    void Start() { mStarted = true; }

    /// <summary>
    /// Pass the press state on to both scroll views.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (mAutoFind && mScroll != scrollView && mScroll2 != scrollView2)
        {
            mScroll = scrollView;
            mScroll2 = scrollView2;
            mAutoFind = false;
        }

        // Both views must be assigned, or the press is not forwarded to either.
        if (scrollView && scrollView2 && enabled && NGUITools.GetActive(gameObject))
        {
            scrollView.Press(pressed);
            scrollView2.Press(pressed);

            // If this script was set to automatically find the scroll view, keep track of it
            if (!pressed && mAutoFind)
            {
                mScroll = scrollView;
                mScroll2 = scrollView2;
            }
        }
    }

    /// <summary>
    /// Drag both scroll views.
    /// </summary>

    void OnDrag(Vector2 delta)
    {
        // Only scrollView is checked; scrollView2 must be assigned too for drag and scroll.
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Drag();
            scrollView2.Drag();
        }
    }

    /// <summary>
    /// If the object should support the scroll wheel, do it.
    /// </summary>

    void OnScroll(float delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            scrollView.Scroll(delta);
            scrollView2.Scroll(delta);
        }
    }
}
