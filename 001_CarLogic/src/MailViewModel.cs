using System;
using System.Collections.Generic;
using NetModule;

/// <summary>
/// Mail requests of the mail views, and the mail receiver's replies: the box lists are kept and
/// each reply raises its delegate.
/// </summary>
public class MailViewModel : Singleton<MailViewModel>, IInit
{
    public List<Mail_Receive_InBox> InboxMails = new List<Mail_Receive_InBox>();
    public List<Mail_Receive_OutBox> OutboxMails = new List<Mail_Receive_OutBox>();

    public Action _delegateOnSendMailOK;
    /// <summary>(mail id, items received)</summary>
    public Action<int, List<ObtainItemData>> _delegateGetMailAttachmentByIDOK;
    public GetInboxMailOK_Delegate _delegateGetInboxMailOK;
    public GetOutboxMailOk_Delegate _delegateGetOutboxMailOK;
    public GetMailAttachmentFailed_Delegate _delegateGetMailAttachmentFailed;
    public GetMailAttachmentsOK_Delegate _delegateGetMailAttachmentsOK;
    public NewMailNotification_Delegate _delegateNewMailNotification;

    public void Init()
    {
    }

    public void SendMail(List<int> receiverIds, List<string> receiverNames, string theme, string content)
    {
        NetPacket pack = new NetPacket();
        pack.SetField(FieldName.Mail_ReceiverId, receiverIds);
        pack.SetField(FieldName.Mail_ReceiverName, receiverNames);
        Send(pack, Mail_Type.Mail_Type_Person, theme, content);
    }

    public void SendMailToGuild(string theme, string content)
    {
        Send(new NetPacket(), Mail_Type.Mail_Type_Guild, theme, content);
    }

    private void Send(NetPacket pack, Mail_Type type, string theme, string content)
    {
        pack.SetField(FieldName.Mail_Type, (int)type);
        pack.SetField(FieldName.Mail_Theme, theme);
        pack.SetField(FieldName.Mail_Content, content);
        NetManager.Instance.GSend(pack, Protocol.MAIN_MAIL, Protocol.MAIL_SendMail);
    }

    public void getInboxMail()
    {
        NetManager.Instance.GSend(new NetPacket(), Protocol.MAIN_MAIL, Protocol.MAIL_GetInboxMail);
    }

    public void getAttachmentByID(int mailId)
    {
        NetPacket pack = new NetPacket();
        pack.SetField(FieldName.Mail_MailId, mailId);
        NetManager.Instance.GSend(pack, Protocol.MAIN_MAIL, Protocol.MAIL_GetMailAttachment);
    }

    static List<NetPacket> MailList(NetPacket pack)
    {
        return pack.GetField<List<NetPacket>>(FieldName.Mail_MailList) ?? new List<NetPacket>();
    }

    public void OnGetInboxMailOK(NetPacket pack)
    {
        InboxMails.Clear();
        foreach (NetPacket mail in MailList(pack))
        {
            InboxMails.Add(new Mail_Receive_InBox
            {
                mailID = mail.GetField<int>(FieldName.Mail_MailId),
                senderID = mail.GetField<int>(FieldName.Mail_SenderId),
                senderName = mail.GetField<string>(FieldName.Mail_SenderName),
                theme = mail.GetField<string>(FieldName.Mail_Theme),
                content = mail.GetField<string>(FieldName.Mail_Content),
                sendTimeStr = mail.GetField<string>(FieldName.Mail_SendTime),
                annex = mail.GetField<string>(FieldName.Mail_Annex),
            });
        }
        if (_delegateGetInboxMailOK != null)
            _delegateGetInboxMailOK(InboxMails);
    }

    public void OnGetOutboxMailOK(NetPacket pack)
    {
        OutboxMails.Clear();
        foreach (NetPacket mail in MailList(pack))
        {
            OutboxMails.Add(new Mail_Receive_OutBox
            {
                mailId = mail.GetField<int>(FieldName.Mail_MailId),
                receiverId = mail.GetField<int>(FieldName.Mail_ReceiverId),
                receiverName = mail.GetField<string>(FieldName.Mail_ReceiverName),
                theme = mail.GetField<string>(FieldName.Mail_Theme),
                content = mail.GetField<string>(FieldName.Mail_Content),
                sendTimeStr = mail.GetField<string>(FieldName.Mail_SendTime),
            });
        }
        if (_delegateGetOutboxMailOK != null)
            _delegateGetOutboxMailOK(OutboxMails);
    }

    public void OnSendMailOK(NetPacket pack)
    {
        if (_delegateOnSendMailOK != null)
            _delegateOnSendMailOK();
    }

    /// <summary>
    /// The annex is "id*count*time", one item.
    /// </summary>
    public void OnGetMailAttachmentOK(NetPacket pack)
    {
        string[] annex = (pack.GetField<string>(FieldName.Mail_Annex) ?? string.Empty).Split('*');
        ObtainItemData item = new ObtainItemData();
        item.nTemplateId = annex[0].ToInt32();
        item.nCount = annex.Length > 1 ? annex[1].ToInt32() : 1;
        if (annex.Length > 2)
            item.nDays = annex[2].ToInt32();
        if (_delegateGetMailAttachmentByIDOK != null)
            _delegateGetMailAttachmentByIDOK(pack.GetField<int>(FieldName.Mail_MailId), new List<ObtainItemData> { item });
    }

    public void OnGetMailAttachmentFailed(NetPacket pack)
    {
        if (_delegateGetMailAttachmentFailed != null)
            _delegateGetMailAttachmentFailed(pack.GetField<int>(FieldName.Mail_MailId), pack.GetField<string>(FieldName.Mail_Errmsg_GetAttachments), pack.GetField<int>(FieldName.Mail_Type));
    }

    public void OnGetMailAttachmentsOK(NetPacket pack)
    {
        if (_delegateGetMailAttachmentsOK != null)
            _delegateGetMailAttachmentsOK(pack.GetField<int>("result"), pack.GetField<List<int>>(FieldName.Mail_MailIds));
    }

    public void OnNewMailNotification(NetPacket pack)
    {
        if (_delegateNewMailNotification != null)
            _delegateNewMailNotification(pack.GetField<int>(FieldName.Mail_MailId));
    }
}
