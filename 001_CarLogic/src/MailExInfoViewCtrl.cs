/*
 * Shows one mail in a pop-up panel, either to read an inbox, outbox or announcement mail or to
 * write a new mail to chosen friends or to the whole guild. On each enable the panel clears its
 * recipient rows, then reads the static mode and mail data on SceneMailEx and sends them to one of
 * the entry methods. Each entry method sets MailStructInfo and the edit type before calling
 * InitUIByEditType, because every init step reads both. Replies and sends reopen the same panel in
 * write mode. Closing always runs through the submit button's play tween: its finish handler waits
 * 0.1 seconds, then deactivates the panel and pops the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailExInfoViewCtrl : MonoBehaviour
{
    public enum EditType
    {
        Edit_ReadReceive,
        Edit_ReadSend,
        Edit_Annouce,
        Edit_Write,
        Edit_WriteToGuild,
        Edit_WriteWithReceiver,
    }

    public UILabel _labelMailType;
    public UILabel _labelPlayerType;
    public GameObject _gObjReceive;
    public GameObject _gObjAddFriend;

    public BoxCollider _bcTitle;
    public BoxCollider _bcContent;

    public UITable _tableReceiverList;
    public GameObject _receiveTempalte;
    public UILabel _labelName;
    public UILabel _labelReceiverCount;

    public UIInput _inputTopic;
    public UIInput _inputContent;

    public GameObject _gObjSubmit;
    public GameObject _gObjCancel;
    public GameObject _gObjAttachment;

    private UIPlayTween hideTween;

    /// <summary>
    /// Chosen recipients, kept in the same order as the rows under _tableReceiverList, because
    /// RemoveReceiver finds the entry to drop by row position.
    /// </summary>
    private List<FriendVO> _receiverList = new List<FriendVO>();
    private EditType _currentEditType;

    public EditType CurrentEditType
    {
        get
        {
            return _currentEditType;
        }
        set
        {
            if (value != _currentEditType)
            {
                _currentEditType = value;
            }
        }
    }

    private MailShowStruct _mailStruct;
    public MailShowStruct MailStructInfo { get; set; }

    /// <summary>
    /// Shared by every instance and reset at the start of InitGfitUI, so they only ever describe
    /// the mail shown most recently.
    /// </summary>
    private static int giftCount = 1;
    private static int giftTime = 1;
    private static int _templateIdOfGift = -1000;

    /// <summary>
    /// hideTween is the UIPlayTween on the submit button. When it finishes it calls HideMailExView
    /// by name, so that method's name must not change. Every path that closes the panel plays this
    /// tween.
    /// </summary>
    private void Awake()
    {
        hideTween = _gObjSubmit.GetComponent<UIPlayTween>();

        EventDelegate hideDelegate = new EventDelegate(this, "HideMailExView");
        hideTween.onFinished.Add(hideDelegate);
    }

    /// <summary>
    /// The view-model callbacks are added here and removed only in OnDestroy, so they still fire
    /// while the panel is inactive.
    /// </summary>
    void Start()
    {
        MailViewModel.Instance._delegateGetMailAttachmentByIDOK += OnGetMailAttachmentOK;
        MailViewModel.Instance._delegateOnSendMailOK += OnSendMailOK;
    }

    void OnDestroy()
    {
        MailViewModel.Instance._delegateOnSendMailOK -= OnSendMailOK;
        MailViewModel.Instance._delegateGetMailAttachmentByIDOK -= OnGetMailAttachmentOK;
    }

    void Update()
    {

    }

    /// <summary>
    /// Old rows are destroyed at once, so the table repositions with no stale children. Only then
    /// is the panel rebuilt for the current SceneMailEx mode.
    /// </summary>
    void OnEnable()
    {
        _receiverList.Clear();
        foreach (Transform tran in _tableReceiverList.GetChildList())
        {
            DestroyImmediate(tran.gameObject);
        }
        _labelReceiverCount.text = "0";
        _tableReceiverList.repositionNow = true;
        InitWithEditType();
    }

    /// <summary>
    /// For an inbox mail with an attachment, both ends of the RootTween get x = -100, so the panel
    /// stays at that x through the tween. The order of the init calls matters: InitEditState sets
    /// the guild label text, and InitContentInfoUI overwrites _labelName only in the three read
    /// modes.
    /// </summary>
    public void InitUIByEditType()
    {
        if (_currentEditType == EditType.Edit_ReadReceive
            && !string.IsNullOrEmpty(MailStructInfo.annex))
        {
            var rootTween = transform.Find("RootTween").GetComponent<TweenPosition>();
            Vector3 to = rootTween.to;
            to.x = -100f;
            rootTween.to = to;
            Vector3 from = rootTween.from;
            from.x = -100f;
            rootTween.from = from;
        }
        UIPlayTween tween = gameObject.GetComponent<UIPlayTween>();
        tween.Play(true);

        InitEditState();
        InitBasicUI();
        InitContentInfoUI();
        InitGfitUI();
    }


    private void InitBasicUI()
    {
        EditType editType = _currentEditType;
        if (editType == EditType.Edit_Write || editType == EditType.Edit_WriteToGuild)
        {
            _labelMailType.text = Singleton<UIText>.Instance.GetTextValue("MailExView_WriteMail");
            _labelPlayerType.text = Singleton<UIText>.Instance.GetTextValue("MailExView_ShouJianRen");
            _gObjSubmit.transform.Find("Label").GetComponent<UILabel>().text
                    = Singleton<UIText>.Instance.GetTextValue("MailExView_Send");
            _gObjCancel.transform.Find("Label").GetComponent<UILabel>().text
                    = Singleton<UIText>.Instance.GetTextValue("MailExView_Cancel");

        }
        else
        {
            _labelMailType.text = MailStructInfo.topicType;
            _labelPlayerType.text = MailStructInfo.playerType;
            _gObjCancel.transform.Find("Label").GetComponent<UILabel>().text = MailStructInfo.btnCancelText;
            // A mail whose sender name is exactly "SYSTEM" shows the confirm text instead of
            // btnSubmitText. OnSubmit then just closes the panel for such a mail.
            if (editType == EditType.Edit_ReadReceive && MailStructInfo.name.Equals("SYSTEM"))
            {
                _gObjSubmit.transform.Find("Label").GetComponent<UILabel>().text
                    = Singleton<UIText>.Instance.GetTextValue("MailExView_Confirm");
            }
            else
            {
                _gObjSubmit.transform.Find("Label").GetComponent<UILabel>().text = MailStructInfo.btnSubmitText;
            }
        }
    }


    /// <summary>
    /// Only the two write modes show the recipient picker or guild label and enable the title and
    /// content colliders. Read modes disable both colliders, and announcements also hide the submit
    /// button.
    /// </summary>
    void InitEditState()
    {
        EditType editType = _currentEditType;

        _gObjSubmit.SetActive(true);
        if (editType == EditType.Edit_Write)
        {
            _labelName.gameObject.SetActive(false);
            _gObjReceive.SetActive(true);

            _bcTitle.enabled = true;
            _bcContent.enabled = true;

        }
        else if (editType == EditType.Edit_WriteToGuild)
        {
            _labelName.text = Singleton<UIText>.Instance.GetTextValue("MailExView_AllGuildMenber");
            _labelName.gameObject.SetActive(true);
            _gObjReceive.SetActive(false);

            _bcTitle.enabled = true;
            _bcContent.enabled = true;

        }
        else
        {
            _labelName.gameObject.SetActive(true);
            _gObjReceive.SetActive(false);

            _bcTitle.enabled = false;
            _bcContent.enabled = false;

            if (editType == EditType.Edit_Annouce)
            {
                _gObjSubmit.SetActive(false);
            }
        }
    }

    void InitContentInfoUI()
    {
        if (_currentEditType == EditType.Edit_ReadReceive
            || _currentEditType == EditType.Edit_ReadSend
            || _currentEditType == EditType.Edit_Annouce)
        {
            _labelName.text = MailStructInfo.name;

            // The values are cleared and the mail text goes into defaultText, so it shows as the
            // input's placeholder text rather than as an editable value.
            _inputTopic.value = String.Empty;
            _inputContent.value = String.Empty;
            _inputTopic.defaultText = MailStructInfo.title;
            _inputContent.defaultText = MailStructInfo.content;
        }
        else if (_currentEditType == EditType.Edit_Write
            || _currentEditType == EditType.Edit_WriteToGuild)
        {
            _inputTopic.value = String.Empty;
            _inputContent.value = String.Empty;

            _inputTopic.defaultText = Singleton<UIText>.Instance.GetTextValue("MailExView_ClickInPut20Word");
            _inputContent.defaultText = Singleton<UIText>.Instance.GetTextValue("MailExView_ClickInPut100Word");
        }
    }

    /// <summary>
    /// An attachment shows only for an inbox mail with a non-empty annex in the form id*count*time.
    /// For example, "1005*3*24" gives template 1005, count 3 and time 24. If there are fewer than
    /// three parts, the error is logged, count stays 0 and time stays -1, but the id is still
    /// parsed.
    /// </summary>
    void InitGfitUI()
    {
        giftCount = 0;
        giftTime = -1;

        if (_currentEditType != EditType.Edit_ReadReceive
            || string.IsNullOrEmpty(MailStructInfo.annex))
        {
            _gObjAttachment.SetActive(false);
            return;
        }

        string[] attachments = MailStructInfo.annex.Split(new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries);
        if (attachments.Length >= 3)
        {
            // If TryParse fails, it writes 0 into giftCount or giftTime, so a bad count shows as
            // "x0" and a bad time counts as 0.
            if (!System.Int32.TryParse(attachments[1], out giftCount))
            {
                D.LogError("邮箱收件箱附件数量出错");
            }
            if (!System.Int32.TryParse(attachments[2], out giftTime))
            {
                D.LogError("邮箱收件箱附件时间出错");
            }
        }
        else
        {
            D.LogError("邮箱收件箱附件格式出错，应为 id*count*time");
        }
        // If the id does not parse, the method returns before the attachment object is activated,
        // so it stays as it was before.
        if (!Int32.TryParse(attachments[0], out _templateIdOfGift))
        {
            return;
        }

        ItemTemplateInfo firstTemplate = ShopDataManager.GetInstance().GetTemplateVoByTemplateId(_templateIdOfGift);
        // An unknown template still shows the attachment, with the unknown-item text and a count
        // of 1, so the player can still claim it.
        if (firstTemplate == null)
        {
            D.LogError("获取模板信息失败！_templateIdOfGift = " + _templateIdOfGift);
            _gObjAttachment.SetActive(true);
            _gObjAttachment.transform.Find("GameObjectGift/LabelName").GetComponent<UILabel>().text
                = Singleton<UIText>.Instance.GetTextValue("MailExView_UnKnown");
            _gObjAttachment.transform.Find("GameObjectGift/LabelCount").GetComponent<UILabel>().text = "" + 1;
            return;
        }
        _gObjAttachment.SetActive(true);
        _gObjAttachment.transform.Find("GameObjectGift/LabelName").GetComponent<UILabel>().text = firstTemplate.m_itemName;

        string specialTimeStr = "x" + giftCount;
        // Items with main type 1 or 2 show a duration instead of a count. With time 24, the label
        // reads "24" plus the hour text, and time 0 gives the forever text. For any other type and
        // count 3, the label reads "x3".
        if (firstTemplate.m_mainItemType == 1 || firstTemplate.m_mainItemType == 2)
        {
            if (giftTime != 0)
            {
                specialTimeStr = "" + giftTime + Singleton<UIText>.Instance.GetTextValue("MailExView_Hour");
            }
            else
            {
                specialTimeStr = "" + Singleton<UIText>.Instance.GetTextValue("MailExView_ForEver");
            }
        }
        _gObjAttachment.transform.Find("GameObjectGift/LabelCount").GetComponent<UILabel>().text = specialTimeStr;

        string iconPath = Utils.GetIconPath(firstTemplate.m_pic);
        // The icon loads asynchronously, and the texture is set only when the callback brings back
        // a loaded object. Otherwise the icon keeps its old texture.
        Singleton<ResourcesManager>.Instance.CreatBase(iconPath, firstTemplate.m_pic,
            (BaseGenerate bg, object o) =>
            {
                if (bg != null && bg.BaseLoadObject != null)
                {
                    UITexture tex = _gObjAttachment.transform.Find("GameObjectGift/TextureIcon").GetComponent<UITexture>();
                    tex.mainTexture = bg.BaseLoadObject as Texture;
                }
            }
        , null, true);
    }

    /// <summary>
    /// 注意：该方法用于“从好友界面选定添加好友“，该方法调用之后，收件人通常不为空
    /// </summary>
    void AddReceiver(FriendVO vo)
    {
        if (!IsCanAddReceiver(vo))
        {
            return;
        }

        // The list entry is added before the row is created. This keeps the list order and the
        // table order in step for RemoveReceiver.
        _receiverList.Add(vo);
        GameObject newReceiver = GameObject.Instantiate(_receiveTempalte) as GameObject;
        newReceiver.SetActive(true);
        newReceiver.transform.Find("Label").GetComponent<UILabel>().text = vo.name;
        // The clone is parented under the table, and its scale and position are reset so the table
        // lays it out. Then the count label is updated from the list.
        newReceiver.transform.parent = _tableReceiverList.transform;
        newReceiver.transform.localScale = Vector3.one;
        newReceiver.transform.localPosition = Vector3.zero;
        _tableReceiverList.repositionNow = true;
        _labelReceiverCount.text = "" + _receiverList.Count;
    }

    /// <summary>
    /// Rejects a seventh recipient and any friend whose id is already in the list. Each rejection
    /// shows its own toast.
    /// </summary>
    bool IsCanAddReceiver(FriendVO newFriend)
    {
        if (_receiverList.Count >= 6)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_MostFriend"), 1f, ToastMark.correct);
            return false;
        }
        foreach (FriendVO vo in _receiverList)
        {
            if (vo.id == newFriend.id)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_FriendHadChoose"), 1f, ToastMark.correct);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Starts at -1. The first removal squares it to 1, and it stays 1 after that, so each removal
    /// moves the clip offset right by 1.
    /// </summary>
    static int random = -1;

    /// <summary>
    /// The index is the row's position among the table's children. For example, removing the second
    /// row drops _receiverList[1]. The row is detached before DestroyImmediate so the repositioned
    /// table no longer counts it.
    /// </summary>
    public void RemoveReceiver(Transform tran)
    {
        int index = 0;
        foreach (Transform t1 in _tableReceiverList.GetChildList())
        {
            if (tran == t1) break;
            index++;
        }
        tran.parent = null;
        DestroyImmediate(tran.gameObject);
        _tableReceiverList.repositionNow = true;

        // After 0.05 seconds the scroll view's spring is switched off and the panel's clip offset
        // x is moved by random.
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
        {
            _tableReceiverList.transform.parent.GetComponent<UIScrollView>().DisableSpring();
            UIPanel panel = _tableReceiverList.transform.parent.GetComponent<UIPanel>();
            Vector3 temp = panel.clipOffset;
            random *= random;
            temp.x += random;
            panel.clipOffset = temp;
        }, 0.05f);

        _receiverList.RemoveAt(index);
        _labelReceiverCount.text = "" + _receiverList.Count;

        // When the last recipient is removed, the table goes back to x = -281.6, the scroll view
        // to x = 768 - 787.3 = -19.3, and the clip offset to zero.
        if (_receiverList.Count == 0)
        {
            _tableReceiverList.transform.localPosition = new Vector3(-281.6f, 0, 0);
            Transform panel = _tableReceiverList.transform.parent;
            panel.GetComponent<UIScrollView>().transform.localPosition = new Vector3(768 - 787.3f, 0, 0);
            panel.GetComponent<UIPanel>().clipOffset = Vector2.zero;
        }
    }

    /// <summary>
    /// Edit_WriteWithReceiver is not a mode of its own: WriteMailToSpecifiedFriend runs the panel
    /// as Edit_Write with one recipient added in advance.
    /// </summary>
    void InitWithEditType()
    {
        switch (SceneMailEx.editType)
        {
            case EditType.Edit_ReadReceive:
                ReadInBoxMail(SceneMailEx.mailShowStruct);
                break;
            case EditType.Edit_ReadSend:
                ReadOutBoxMail(SceneMailEx.mailShowStruct);
                break;
            case EditType.Edit_Annouce:
                ReadAnnouce(SceneMailEx.mailShowStruct);
                break;
            case EditType.Edit_Write:
                WriteMail();
                break;
            case EditType.Edit_WriteWithReceiver:
                WriteMailToSpecifiedFriend(SceneMailEx.friendVO);
                break;
            case EditType.Edit_WriteToGuild:
                WriteToGuild();
                break;
        }
    }

    public void WriteMail()
    {
        CurrentEditType = EditType.Edit_Write;
        gameObject.SetActive(true);
        InitUIByEditType();
    }

    public void WriteToGuild()
    {
        CurrentEditType = EditType.Edit_WriteToGuild;
        InitUIByEditType();
    }

    /// <summary>
    /// The UI is built first and the friend added afterwards, because InitUIByEditType does not
    /// touch the recipient list. OnEnable clears that list.
    /// </summary>
    public void WriteMailToSpecifiedFriend(FriendVO vo)
    {
        CurrentEditType = EditType.Edit_Write;
        InitUIByEditType();
        AddReceiver(vo);
    }

    public void ReadAnnouce(MailShowStruct mailStruct)
    {
        MailStructInfo = mailStruct;
        gameObject.SetActive(true);
        CurrentEditType = EditType.Edit_Annouce;
        InitUIByEditType();
    }

    public void ReadInBoxMail(MailShowStruct mailStruct)
    {
        MailStructInfo = mailStruct;
        gameObject.SetActive(true);
        CurrentEditType = EditType.Edit_ReadReceive;
        InitUIByEditType();
    }

    public void ReadOutBoxMail(MailShowStruct mailStruct)
    {
        MailStructInfo = mailStruct;
        gameObject.SetActive(true);
        CurrentEditType = EditType.Edit_ReadSend;
        InitUIByEditType();
    }

    /// <summary>
    /// Opens the friend picker with AddReceiver as its callback, so every pick passes through the
    /// cap and duplicate checks.
    /// </summary>
    public void AddOneReceiver()
    {
        SceneFriend.createSimpleFriendWindow(AddReceiver, true);
    }

    /// <summary>
    /// Content is required. An empty title asks the user to confirm first. On OK, the title is
    /// replaced with a localized text before acSend runs, and acSend sees the new value because the
    /// lambda captures the title variable.
    /// </summary>
    void SendMail()
    {
        string content = _inputContent.value;
        if (string.IsNullOrEmpty(content))
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_InPutContent"), 2f, ToastMark.correct);
            return;
        }

        string title = _inputTopic.value;
        Action acSend = () =>
        {
            // Only Edit_Write needs recipients. The other path is reached only from
            // Edit_WriteToGuild and sends to the guild without a list.
            if (_currentEditType == EditType.Edit_Write)
            {
                if (_receiverList.Count == 0)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_ChooseReceiver"), 2f, ToastMark.correct);
                    return;
                }
                // The loading overlay shows the send-failed toast if it runs 5 seconds without
                // being dismissed. OnSendMailOK dismisses it on success.
                Loading.ShowSimple(5f, true, () =>
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_SendFail"), 2f, ToastMark.correct);
                });
                List<int> idList = new List<int>();
                List<string> nameList = new List<string>();
                foreach (FriendVO vo in _receiverList)
                {
                    idList.Add(vo.id);
                    nameList.Add(vo.name);
                }
                MailViewModel.Instance.SendMail(idList, nameList, title, content);
            }
            else
            {
                Loading.ShowSimple(5f, true, () =>
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_SendFail"), 2f, ToastMark.correct);
                });
                MailViewModel.Instance.SendMailToGuild(title, content);
            }
        };
        if (String.IsNullOrEmpty(title))
        {
            string content2 = "你要发送的邮件没有标题，是否确认发送？";
            MsgBox.Show(content2, MsgBoxType.OK_CANCEL, (e) =>
            {
                if (e == MsgBoxEvent.OK)
                {
                    title = Singleton<UIText>.Instance.GetTextValue("GuildMember_RootTween_Content_RightBottomAnchor_Buttons_RootOffset_ButtonEmail_Label");

                    acSend();
                }
            });
            return;
        }
        acSend();
    }

    /// <summary>
    /// In read modes, submit means reply. The sender's receiverId and name become the only
    /// recipient of a new write-mode panel.
    /// </summary>
    public void OnSubmit()
    {
        if (CurrentEditType == EditType.Edit_Write || CurrentEditType == EditType.Edit_WriteToGuild)
        {
            SendMail();
        }
        else if (CurrentEditType == EditType.Edit_ReadReceive)
        {
            FriendVO vo = new FriendVO();
            vo.id = MailStructInfo.receiverId;
            vo.name = MailStructInfo.name;

            // A mail from sender id 0 or from the name "SYSTEM" cannot be answered, so submit just
            // closes the panel.
            if (vo.id == 0 || vo.name == "SYSTEM")
            {
                hideTween.Play(true);
                return;
            }
            WriteMailToSpecifiedFriend(vo);
        }
        else if (CurrentEditType == EditType.Edit_ReadSend)
        {
            FriendVO vo = new FriendVO();
            vo.id = MailStructInfo.receiverId;
            vo.name = MailStructInfo.name;
            WriteMailToSpecifiedFriend(vo);
        }
    }

    public void OnCancel()
    {
        hideTween.Play(true);
    }

    /// <summary>
    /// The 10-second overlay dismisses itself and shows the failure toast if no answer arrives.
    /// OnGetMailAttachmentOK dismisses it on success.
    /// </summary>
    public void OnGetAttach()
    {
        Loading.ShowSimple(10f, true, () =>
        {
            Loading.DismissImmediate(LoadingKey.Global);
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_GetFail"), 2f, ToastMark.correct);
        });
        MailViewModel.Instance.getAttachmentByID(MailStructInfo.id);
    }

    public void HideGiftUI()
    {
        _gObjAttachment.SetActive(false);
    }

    /// <summary>
    /// Closes the panel after a send has succeeded and moves mail quest progress forward by calling
    /// Done_Mail_SendFriendMail.
    /// </summary>
    void OnSendMailOK()
    {
        Loading.DismissImmediate(LoadingKey.Global);
        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MailExView_SendSuccess"), 1f, ToastMark.correct);
        Mail_QuestManager.Instance.Done_Mail_SendFriendMail();
        hideTween.Play(true);
    }

    /// <summary>
    /// Uses a 0.1-second Invoke so the tween can finish before the panel is deactivated and the
    /// scene popped. QuickScene is called by name.
    /// </summary>
    void HideMailExView()
    {
        Invoke("QuickScene", 0.1f);
    }

    void QuickScene()
    {
        gameObject.SetActive(false);
        Singleton<SceneManager>.Instance.PopScene();
    }

    /// <summary>
    /// Resets the panel's local position, hides the attachment block and passes the received items
    /// to the item-obtained message queue.
    /// </summary>
    void OnGetMailAttachmentOK(int id, List<ObtainItemData> itemList)
    {
        transform.localPosition = Vector3.zero;
        HideGiftUI();
        Loading.DismissImmediate(LoadingKey.Global);
        WindowPriorityMessageQueue.SendItemObtainMessage(itemList, string.Empty);
    }

    private MailShowStruct FriendVOToMailStruct(FriendVO vo)
    {
        return null;
    }

}
