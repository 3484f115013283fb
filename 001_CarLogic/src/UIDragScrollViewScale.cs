/*
 * Scrolls the assigned UIScrollView by drag movement multiplied by scale, along the view's single
 * axis.
 */
using UnityEngine;

/// <summary>
/// Drag scroll view whose drag distance is multiplied by a scale.
/// </summary>
public class UIDragScrollViewScale : UIDragScrollView
{
    public float scale = 1.0f;

    #region Event Notifications

    /// <summary>
    /// Empty press handler, so a press on this component does nothing.
    /// </summary>
    void OnPress(bool pressed)
    {
    }

    void OnDrag(Vector2 delta)
    {
        if (scrollView && NGUITools.GetActive(this))
        {
            // Only Horizontal and Vertical produce movement. The other modes log a warning and
            // leave val at 0, so a zero scroll is still sent. Example: Horizontal with delta.x 10
            // and scale 0.5 gives Scroll(-5).
            float val = 0;
            if (scrollView.movement == UIScrollView.Movement.Horizontal)
                val = delta.x * scale;
            else if (scrollView.movement == UIScrollView.Movement.Vertical)
                val = delta.y * scale;
            else if (scrollView.movement == UIScrollView.Movement.Unrestricted)
            {
                Debug.LogWarning("UIDragScrollViewScale未没处理类型为UIScrollView.Movement.Unrestricted的划动");
            }
            else if (scrollView.movement == UIScrollView.Movement.Custom)
            {
                Debug.LogWarning("UIDragScrollViewScale未没处理类型为UIScrollView.Movement.Custom划动");
            }
            else
            {
                Debug.LogWarning("没法识别的类型");
            }

            OnScroll(-val);
        }
    }
    /// <summary>
    /// Propagate the scroll event to the UIScrollView.
    /// </summary>

    void OnScroll(float delta)
    {
        if (scrollView && NGUITools.GetActive(this)) scrollView.Scroll(delta);
    }
    #endregion
}
