using UnityEngine;

/// <summary>
/// Animated tutorial hand over focus, drawn above the panel that holds depthFocue.
/// </summary>
public class NewbeeTweenMouse : NewbeeWidget
{
    public GameObject depthFocue;

    protected override string PrefabPath { get { return "ResUIPrefabs/Common/NewbeeTweenMouse"; } }

    protected override void OnShow()
    {
        UIPanel panel = bg.GetComponent<UIPanel>();
        UIPanel focusPanel = NGUITools.FindInParents<UIPanel>(depthFocue);
        if (panel != null && focusPanel != null)
        {
            panel.depth = focusPanel.depth + 5;
        }
    }
}
