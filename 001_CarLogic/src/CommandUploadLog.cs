/*
 * Each time the command pane is drawn, this command calls LoggerWritter.SyncLog and shows a label
 * sized to the pane's right side.
 */
using UnityEngine;

public class CommandUploadLog : CommandBase
{
    public CommandUploadLog()
    {
    }
    public override string CommandName()
    {
        return "上传日志";
    }

    public override void OnDraw()
    {
        LoggerWritter.SyncLog();
        GUILayout.Label("日志文件将持续同步到服务器",
                        GUILayout.Width(CommandPaneManager.s_RightSideWidth),
                        GUILayout.Height(CommandPaneManager.s_RightSideHeight));
    }
}
