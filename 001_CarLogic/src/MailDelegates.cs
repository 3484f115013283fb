/*
 * Callback signatures for mail operations: inbox and outbox lists, attachment claims succeeding or
 * failing, loaded content, new-mail notices and sends.
 */
using System.Collections.Generic;

public delegate void GetInboxMailOK_Delegate(List<Mail_Receive_InBox> mails);
public delegate void GetMailAttachmentFailed_Delegate(int id, string errmsg, int mainType);
public delegate void GetMailAttachmentOK_Delegate(int id);
/// <summary>
/// Batch attachment callback carries an int result code alongside the list of ids.
/// </summary>
public delegate void GetMailAttachmentsOK_Delegate(int result, List<int> ids);
public delegate void GetMailContentOK_Delegate(string conteng, string sendTime, int id);
public delegate void GetOutboxMailOk_Delegate(List<Mail_Receive_OutBox> mails);
public delegate void NewMailNotification_Delegate(int id);
public delegate void SendMailOK_Delegate(int pkgId);
