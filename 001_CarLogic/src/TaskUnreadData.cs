/*
 * Records per task sub-panel whether it has unread entries. Setting a panel again overwrites its
 * flag, and the dictionary is static, so the flags last for the whole run.
 */
using System.Collections.Generic;

/// <summary>
/// 任务子面板的未读标记
/// </summary>
public static class TaskUnreadData
{
    private static readonly Dictionary<SceneTaskSub, bool> existUnread = new Dictionary<SceneTaskSub, bool>();

    public static void setExistUnread(SceneTaskSub sub, bool isExist)
    {
        existUnread[sub] = isExist;
    }
}
