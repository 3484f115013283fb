/*
 * Base for the panes of the command panel: the manager calls OnActive when the panel opens or
 * closes, and OnGUI each frame for the selected pane. Subclasses supply CommandName and OnDraw.
 */
using UnityEngine;

/// <summary>
/// 命令菜单的扩展性
/// </summary>
public abstract class CommandBase
{
    public bool CanDisplay { get; set; }

    public float X { get { return CommandPaneManager.s_CurrentLeftSideWidth; } }
    public float Y { get { return 0; } }
    public float Width { get { return CommandPaneManager.s_RightSideWidth; } }
    public float Height { get { return CommandPaneManager.s_RightSideHeight; } }

    public GUIStyle BoxStyle { get; set; }
    public GUIStyle LabelStyle { get; set; }
    public GUIStyle ScrollStyle { get; set; }

    public void OnGUI()
    {
        // Styles are taken from GUI.skin here because the skin is only usable inside OnGUI; a
        // style set earlier is kept.
        if (BoxStyle == null)
        {
            BoxStyle = GUI.skin.box;
        }
        if (LabelStyle == null)
        {
            LabelStyle = GUI.skin.label;
        }
        if (ScrollStyle == null)
        {
            ScrollStyle = GUI.skin.scrollView;
        }
        GUILayout.BeginVertical();
        // This changes the shared skin's label style, so every later label, in this pane or
        // elsewhere, uses size 24.
        GUI.skin.label.fontSize = 24;
        OnDraw();
        GUILayout.EndVertical();
    }

    public abstract string CommandName();
    /// <summary>
    /// 是否显示命令菜单
    /// </summary>
    /// <param name="val"></param>
    public virtual void OnActive(bool val)
    {
        // The manager's Reset reads this flag to decide which names appear in the menu.
        this.CanDisplay = val;
    }

    public abstract void OnDraw();
}
