/*
 * Shows a fixed help text about the swipe gestures, sized to fill the right side of the panel.
 */
using UnityEngine;

public class CommandGesturesHelp : CommandBase
{
    /// <summary>
    /// As a verbatim string, it keeps its line breaks and indentation, including the leading empty
    /// line.
    /// </summary>
    const string des = @"
1. 显示/隐藏命令面板： 1秒内完成，从左到右，上到下操作
2. 左侧命令菜单
    显示 1秒内完成，2次从左到右操作
    隐藏 1滗内完成，2次从右到左操作
";
    public CommandGesturesHelp()
    {

    }

    public override string CommandName()
    {
        return "手势说明";
    }

    public override void OnDraw()
    {
        GUILayout.Label(
            des,
            GUILayout.Width(CommandPaneManager.s_RightSideWidth),
            GUILayout.Height(CommandPaneManager.s_RightSideHeight)
        );
    }
}
