/// <summary>
/// Reports chat actions to the condition listener through a lazily created singleton, with one
/// method per action. Each method looks up the condition container for its CondId and, if one
/// exists, invokes the shared listener with that CondId, true, the matching BaseId and null. Three
/// actions (sending a quick phrase, a guild message and a world message) first call
/// CondContainer.CreateContainer with their single BaseId when the lookup returns null, then look
/// up again before invoking. The other actions invoke only when a container is already present and
/// otherwise do nothing.
/// </summary>
public class Chat_QuestManager
{
    private static Chat_QuestManager m_Instance = null;

    public static Chat_QuestManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new Chat_QuestManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Has no body, so calling it has no effect on the Done methods.
    /// </summary>
    public void Init()
    {
    }

    /// <summary>
    /// 完成发送大喇叭
    /// </summary>
    public void Done_Chat_SendTrumpet()
    {
        D.LogError("--------------Done_Chat_SendTrumpet");
        // Without a container for this condition, the method only writes the log line.
        if (CondContainerManager.Manager(CondId.Chat_SendTrumpet) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SendTrumpet, true, BaseId.Chat_SendTrumpet, null);
        }
    }

    /// <summary>
    /// 查看玩家消息
    /// </summary>
    public void Done_Chat_ChatShowPersonInfo()
    {
        if (CondContainerManager.Manager(CondId.Chat_ChatShowPersonInfo) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_ChatShowPersonInfo, true, BaseId.Chat_ChatShowPersonInfo, null);
        }
    }

    /// <summary>
    /// 查看物品消息
    /// </summary>
    public void Done_Chat_ChatShowObjectInfo()
    {
        if (CondContainerManager.Manager(CondId.Chat_ChatShowObjectInfo) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_ChatShowObjectInfo, true, BaseId.Chat_ChatShowObjectInfo, null);
        }
    }

    /// <summary>
    /// 发送物品
    /// </summary>
    public void Done_Chat_SendObject()
    {
        if (CondContainerManager.Manager(CondId.Chat_SendObject) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SendObject, true, BaseId.Chat_SendObject, null);
        }
    }

    /// <summary>
    /// 完成发送表情
    /// </summary>
    public void Done_Chat_SendFace()
    {
        D.Log("Done_Chat_SendFace1");
        if (CondContainerManager.Manager(CondId.Chat_SendFace) != null)
        {
            D.Log("Done_Chat_SendFace2");
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SendFace, true, BaseId.Chat_SendFace, null);
        }
    }

    /// <summary>
    /// 完成发送快捷语
    /// </summary>
    public void Done_Chat_SendQuick()
    {
        // If no container is registered for quick phrases, one is created that holds only
        // BaseId.Chat_SendQuick. The two true arguments are interpreted by CondContainer.
        if (CondContainerManager.Manager(CondId.Chat_SendQuick) == null)
        {
            BaseId[] baseIds = {BaseId.Chat_SendQuick};
            CondContainer.CreateContainer(CondId.Chat_SendQuick, baseIds, true, true);
        }

        // The lookup is repeated rather than assumed, so the invoke is skipped if creation did not
        // register a container.
        if (CondContainerManager.Manager(CondId.Chat_SendQuick) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SendQuick, true, BaseId.Chat_SendQuick, null);
        }
    }

    /// <summary>
    /// 设置快捷语
    /// </summary>
    public void Done_Chat_SetQuick()
    {
        if (CondContainerManager.Manager(CondId.Chat_SetQuick) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SetQuick, true, BaseId.Chat_SetQuick, null);
        }
    }

    /// <summary>
    /// 发送私聊
    /// </summary>
    public void Done_Chat_SendPrivate()
    {
        if (CondContainerManager.Manager(CondId.Chat_SendPrivate) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SendPrivate, true, BaseId.Chat_SendPrivate, null);
        }
    }

    /// <summary>
    /// 发送公会消息
    /// </summary>
    public void Done_Chat_SendGuild()
    {
        // Same create-then-check pattern as Done_Chat_SendQuick, here for the guild message
        // condition.
        if (CondContainerManager.Manager(CondId.Chat_SendGuild) == null)
        {
            BaseId[] baseIds = {BaseId.Chat_SendGuild};
            CondContainer.CreateContainer(CondId.Chat_SendGuild, baseIds, true, true);
        }

        if (CondContainerManager.Manager(CondId.Chat_SendGuild) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SendGuild, true, BaseId.Chat_SendGuild, null);
        }
    }

    /// <summary>
    /// 发送世界消息
    /// </summary>
    public void Done_Chat_SendWorldMsg()
    {
        // Same create-then-check pattern, here for the world message condition.
        if (CondContainerManager.Manager(CondId.Chat_SendWorldMsg) == null)
        {
            BaseId[] baseIds = {BaseId.Chat_SendWorldMsg};
            CondContainer.CreateContainer(CondId.Chat_SendWorldMsg, baseIds, true, true);
        }

        if (CondContainerManager.Manager(CondId.Chat_SendWorldMsg) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Chat_SendWorldMsg, true, BaseId.Chat_SendWorldMsg, null);
        }
    }
}
