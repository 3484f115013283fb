/// <summary>
/// Reports mail actions to quest conditions; an action counts only when a condition container for
/// it exists.
/// </summary>
public class Mail_QuestManager
{
    private static Mail_QuestManager m_Instance = null;

    public static Mail_QuestManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new Mail_QuestManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// 完成发送好友邮件
    /// </summary>
    public void Done_Mail_SendFriendMail()
    {
        if (CondContainerManager.Manager(CondId.Mail_SendFriendMail) != null)
        {
            Singleton<ListenerManager>.Instance.listener.Invoke(CondId.Mail_SendFriendMail, true, BaseId.Mail_SendFriendMail, null);
        }
    }
}
