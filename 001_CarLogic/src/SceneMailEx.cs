/// <summary>
/// 邮件列表
/// </summary>
public class SceneMail : SceneGame
{
}

/// <summary>
/// 邮件详情和写邮件(MailExInfoViewCtrl reads what to show from here)
/// </summary>
public class SceneMailEx : SceneGame
{
    public static MailExInfoViewCtrl.EditType editType;
    public static MailShowStruct mailShowStruct;
    public static FriendVO friendVO;

    public static void createWindow(MailExInfoViewCtrl.EditType type, MailShowStruct mail)
    {
        editType = type;
        mailShowStruct = mail;
        Singleton<SceneManager>.Instance.PushScene(SceneId.MailEx);
    }

    public static void createWindowForGuild()
    {
        editType = MailExInfoViewCtrl.EditType.Edit_WriteToGuild;
        Singleton<SceneManager>.Instance.PushScene(SceneId.MailEx);
    }
}
