using UnityEngine;

/// <summary>
/// This script, when added to a toggle, will make it contol the 'isChecked' state of a specified UIPlayTween instead.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Toggle Controlled PlayTween")]
public class UIToggleControlledPlayTween : MonoBehaviour
{
    /// <summary>
    /// Object that will have the 'isChecked' property modified.
    /// </summary>

    public UIPlayTween target;

    /// <summary>
    /// Whether the object's value will be toggled when the toggle's state changes, or set explicitly (state = enabled and !state = disabled).
    /// </summary>

    public bool inverse = false;

    /// <summary>
    /// Needs a UIToggle on the same object. The handler is added again on every enable.
    /// </summary>
    void OnEnable()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        EventDelegate.Add(toggle.onChange, Toggle);
    }

    void Toggle()
    {
        bool val = UIToggle.current.value;
        if (target != null)
        {
            // Checked plays forward and unchecked plays in reverse; inverse swaps them.
            target.Play(inverse ? !val : val);

            // The panel is found from the tween's parents, not the toggle's.
            UIPanel panel = NGUITools.FindInParents<UIPanel>(target.gameObject);
            if (panel != null)
            {
                //解决渲染后，播放动画效果，需要进行一帧显示才能播放的问题
                panel.Refresh();
            }
        }
    }
}
