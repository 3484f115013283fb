/*
 * Hands each mail-module reply or notice to the MailViewModel singleton, choosing the handler by
 * the packet's sub code; packets with any other main code are declined so another receiver can
 * take them.
 */
using NetModule;

/// <summary>
/// Replies and notices of the mail module (main 38), handed to MailViewModel.
/// </summary>
public class Mail_NetReceive : IModuleReceive
{
    public bool Process(NetPacket pack)
    {
        if (pack.protocolMain != Protocol.MAIN_MAIL)
            return false;
        MailViewModel model = MailViewModel.Instance;
        switch (pack.protocolSub)
        {
            case Protocol.MAIL_GetInboxMailOk:
                model.OnGetInboxMailOK(pack);
                break;
            case Protocol.MAIL_GetOutboxMailOk:
                model.OnGetOutboxMailOK(pack);
                break;
            case Protocol.MAIL_SendMailOK:
                model.OnSendMailOK(pack);
                break;
            case Protocol.MAIL_GetMailAttachmentOK:
                model.OnGetMailAttachmentOK(pack);
                break;
            case Protocol.MAIL_GetMailAttachmentFailed:
                model.OnGetMailAttachmentFailed(pack);
                break;
            case Protocol.MAIL_GetMailAttachmentsOK:
                model.OnGetMailAttachmentsOK(pack);
                break;
            case Protocol.MAIL_NewMailNotification:
                model.OnNewMailNotification(pack);
                break;
        }
        // Any mail packet counts as handled, even one whose sub code has no case above, so it is
        // never passed on.
        return true;
    }

    /// <summary>
    /// Holds no state of its own, so there is nothing to clear.
    /// </summary>
    public void ClearAllAction()
    {
    }
}
