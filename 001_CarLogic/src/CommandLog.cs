/*
 * Keeps the latest messages from the GlobalManager log callback and shows them in a scroll view.
 * Each message rebuilds the whole text. Once the text is taller than the pane, the scroll position
 * moves to the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// 日志模块
/// </summary>
public class CommandLog : CommandBase
{
	
    Vector2 scrollPosition = Vector2.zero;
    LinkedList<string> logList = new LinkedList<string>();
    GUIContent content = new GUIContent();
    float totalHeight = CommandPaneManager.s_RightSideHeight;

    /// <summary>
    /// Once this count is reached, one oldest entry is dropped per add, so with 100 the list holds
    /// at most 100 lines.
    /// </summary>
    public static int s_LogMaxSize = 100;

    public CommandLog()
    {
        D.LogError("Create");
        Singleton<GlobalManager>.Instance.AddLogCallBack(LogListener);
    }
    void LogListener(string condition, string stackTrace, UnityEngine.LogType type)
    {
        if (logList.Count >= s_LogMaxSize)
        {
            logList.RemoveFirst();
        }

        // Only the message text is kept; the stack trace and type are dropped.
        string log = condition;
        logList.AddLast(log);

        StringBuilder sb = new StringBuilder();
        var node = logList.First;

        while (node != null)
        {
            sb.AppendLine(node.Value);
            node = node.Next;
        }

        //用于大块匿本
        if (content != null)
        {
            content.text = sb.ToString();
        }
        //用于滚动条跳转
        if (content != null && BoxStyle != null)
        {
            float height = BoxStyle.CalcHeight(content, CommandPaneManager.s_RightSideWidth);
            totalHeight = Mathf.Max(CommandPaneManager.s_RightSideHeight, height);
            if (height > CommandPaneManager.s_RightSideHeight)
            {
                // A y at full content height puts the view at its end, showing the newest line.
                scrollPosition = new Vector2() { y = totalHeight };
            }
        }
    }

    public override string CommandName()
    {
        return "日志输出";
    }

    public override void OnDraw()
    {
        lock (content)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.Label(
                content,
                GUILayout.Width(CommandPaneManager.s_RightSideWidth),
                GUILayout.Height(totalHeight));
            GUILayout.EndScrollView();
        }
    }
}
