
/// <summary>
/// Builds one mail-viewer entry from one of three sources: an outbox mail, an inbox mail or an
/// announcement. Each constructor copies the source fields and picks localized labels and button
/// texts through UIText. receiverId holds the receiver for outbox mail but the sender for inbox
/// mail, so its meaning depends on which constructor built the object.
/// </summary>
public class MailShowStruct
{
    /// <summary>
    /// 邮件ID
    /// </summary>
    public int id;

    /// <summary>
    /// 玩家ID
    /// </summary>
    public int receiverId;

    /// <summary>
    /// 玩家名字
    /// </summary>
    public string name;

    /// <summary>
    /// 主题
    /// </summary>
    public string title;

    /// <summary>
    /// 内容
    /// </summary>
    public string content;

    /// <summary>
    /// 发送时间
    /// </summary>
    public string sendTime;

    /// <summary>
    /// 邮件主题
    /// </summary>
    public string topicType;

    /// <summary>
    /// 邮件类型
    /// </summary>
    public string playerType;

    /// <summary>
    /// 按钮提交文字
    /// </summary>
    public string btnSubmitText = string.Empty;

    /// <summary>
    /// 按钮取消文字
    /// </summary>
    public string btnCancelText = string.Empty;

    /// <summary>
    /// 附件
    /// </summary>
    public string annex;

    public MailShowStruct(Mail_Receive_OutBox mail)
    {
        id = mail.mailId;
        receiverId = mail.receiverId;
        topicType = Singleton<UIText>.Instance.GetTextValue("MailExView_YiFaYouJian");
        playerType = Singleton<UIText>.Instance.GetTextValue("MailExView_ShouJianRen");
        name = mail.receiverName;
        title = mail.theme;
        content = mail.content;
        sendTime = mail.sendTimeStr;

        btnSubmitText = Singleton<UIText>.Instance.GetTextValue("MailExView_WriteMailMoreOne");
        btnCancelText = Singleton<UIText>.Instance.GetTextValue("MailExView_Close");
    }

    public MailShowStruct(Mail_Receive_InBox mail)
    {
        id = mail.mailID;
        // For inbox mail the sender's id is stored here, so a reply can target it.
        receiverId = mail.senderID;
        topicType = Singleton<UIText>.Instance.GetTextValue("MailExView_YouJianZhengWen");
        playerType = Singleton<UIText>.Instance.GetTextValue("MailExView_FaJianRen");
        name = mail.senderName;
        title = mail.theme;
        content = mail.content;
        sendTime = mail.sendTimeStr;
        // Only inbox mail carries an attachment; the other two constructors leave annex null.
        annex = mail.annex;

        btnSubmitText = Singleton<UIText>.Instance.GetTextValue("MailExView_Reply");
        btnCancelText = Singleton<UIText>.Instance.GetTextValue("MailExView_Close");
    }

    public MailShowStruct(AnnounceSingleVo announData)
    {
        // Only types 1 and 2 set a topic label; any other type leaves topicType null. id,
        // receiverId and sendTime keep their defaults for announcements.
        if (announData.type == 1)//系统公告
        {
            topicType = Singleton<UIText>.Instance.GetTextValue("MailExView_XiTongGongGao");
        }
        else if (announData.type == 2)
        {
            topicType = Singleton<UIText>.Instance.GetTextValue("MailExView_HuoDongGongGao");
        }
        playerType = Singleton<UIText>.Instance.GetTextValue("MailExView_FaJianRen");
        // Announcements have no player sender, so a fixed "SYSTEM" name fills the sender slot.
        name = "SYSTEM";
        title = announData.title;
        content = announData.msg;

        btnSubmitText = Singleton<UIText>.Instance.GetTextValue("MailExView_Reply");
        btnCancelText = Singleton<UIText>.Instance.GetTextValue("MailExView_Confirm");
    }
}
