/*
 * Two mail scenes. SceneMail registers its inbox callback, sends the request and fills table rows
 * from the returned list. SceneMailEx is only pushed, and its static fields are set first so the
 * detail view can read them. Those statics outlive the scene, so each entry point sets only what
 * it needs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 邮件列表: asks the inbox on entering and lists its mails (sender and title); a tap reads one in MailEx
/// </summary>
public class SceneMail : SceneGame
{
    private UIDynamicTable _mailTable;
    private List<Mail_Receive_InBox> _mails = new List<Mail_Receive_InBox>();

    public override void OnEnter(GameObject obj)
    {
        base.OnEnter(obj);
        _mailTable = obj.transform.Find("_mailTable").GetComponent<UIDynamicTable>();
        _mailTable.OnItemChange = OnItemChange;
        // The callback is registered before the request is sent so the reply has somewhere to go.
        MailViewModel.Instance._delegateGetInboxMailOK = OnGetInboxMailOK;
        MailViewModel.Instance.getInboxMail();
    }

    public override void OnExit()
    {
        // Cleared so that a reply arriving after exit is not handed to this scene's table.
        MailViewModel.Instance._delegateGetInboxMailOK = null;
        base.OnExit();
    }

    void OnGetInboxMailOK(List<Mail_Receive_InBox> mails)
    {
        _mails = mails;
        // The list is stored before Count is set, so row callbacks index the new list.
        _mailTable.Count = _mails.Count;
    }

    void OnItemChange(int index, Transform target)
    {
        Mail_Receive_InBox mail = _mails[index];
        target.gameObject.SetActive(true);
        target.Find("LabelName").GetComponent<UILabel>().text = mail.senderName;
        target.Find("LabelTitle").GetComponent<UILabel>().text = mail.theme;
        // The lambda captures this row's mail, and refilling a row replaces its handler.
        UIEventListener.Get(target.gameObject).onClick = go =>
        {
            SceneMailEx.createWindow(MailExInfoViewCtrl.EditType.Edit_ReadReceive, new MailShowStruct(mail));
        };
    }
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
