/*
 * NGUI window component for private chat. The left column holds conversation cells built from
 * ChatPrivateMainStatusUI. The right side shows the message list of the selected conversation
 * (_privateId), with an input box, a face picker and a voice button. Selecting a conversation
 * passes ChatHelpfulUtil.CheckSendPrivate before refreshList rebuilds the messages from
 * ChatPrivate_MsgDataPool. Sending passes the same check and a small rate limiter before
 * Chat_NetSender. Update marks the selected conversation read each frame. Close paths unhook the
 * camera events and make ChatPrivateMain drop its references before destroying the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CarRaceGlobal;
using CarLogic;
using Glow11;

public class UIChatPrivateMain : UIBase
{
    public UIWrapTable tableFace;
    public GameObject rightContainer;
    public UIInput inputChat;
    public UIChatMsgList msgList;
    public UILabel labelInputChat;
    public UIPanel panelInput;
    public UITable tablePerson;
    public GameObject chatPrivatePersonTemplate;
    public UIPlayTween tweenClose;

    [SerializeField]
    private UIChatPersonWindow playerWindow;

    [SerializeField]
    private GameObject voiceBtnObj;//语音按钮

    /// <summary>
    /// Which right-side panel is open; chooseRightType toggles it.
    /// </summary>
    private ChatMainRightType _rightType;
    private string _sendText;
    /// <summary>
    /// Conversation shown in msgList and the target of send. It keeps the int default of 0 until a
    /// choosePrivatePerson callback sets it.
    /// </summary>
    private int _privateId;

    /// <summary>
    /// Rate limiter: _frequencyFactor counts recent accepted sends, updateFrequency removes one per
    /// accumulated second in _frequencyTime, and _frequencyState switches between Calm and Hot.
    /// </summary>
    private Chat_FrequencyState _frequencyState;
    private int _frequencyFactor;
    private float _frequencyTime;
    /// <summary>
    /// True while playerWindow is shown; the camera click and drag handlers close it only while
    /// this is set.
    /// </summary>
    private bool _isShowPlayerDetail;

    public ChatVoiceViewCtrl voiceViewCtrl;

    /// <summary>
    /// Player of the last clicked message head; onBlackListClick closes this conversation.
    /// </summary>
    int _curPlayerId = -1;
    string _curPlayerName = string.Empty;

    public override void OnInit()
    {
        CarRaceUIStyle.SetKeyboardType(inputChat);
        inputChat.defaultText = Singleton<UIText>.Instance.GetTextValue("Chat_ClickToInput");
        voiceBtnObj.SetActive(GlobalConfig.IsOpenChatVoiceSwitchMain);//语音开关

        chooseRightType(ChatMainRightType.None);
        _sendText = string.Empty;

        _frequencyFactor = 0;
        _frequencyTime = 0;
        _frequencyState = Chat_FrequencyState.Calm;

        updateStatusUI();

		// Each handler is removed before it is added, so running OnInit again does not register it
		// twice.
		UICamera.onClick -= onCameraClickEvent;
		UICamera.onClick += onCameraClickEvent;
		UICamera.onDrag -= onCameraDragEvent;
		UICamera.onDrag += onCameraDragEvent;
        SceneManager.OnChangeToScene += onSceneChange;

        base.OnInit();
    }

    //---------------------------------------
    // UI事件
    //---------------------------------------
    void onSceneChange(SceneGame game)
    {
        // Unsubscribes itself first, then tears the window down the same way as onMiniClose.
        SceneManager.OnChangeToScene -= onSceneChange;
        onMiniClose();
    }

    public void onMiniClose()
    {
        // Keeps the conversation list in ChatPrivateMainStatusUI; onClose additionally resets that
        // list and refreshes the bottom icon, which then hides unless messages are unread.
        UICamera.onClick -= onCameraClickEvent;
        UICamera.onDrag -= onCameraDragEvent;
        ChatPrivateMain.GetInstance().DestroyMainChat();
        Destroy(this.gameObject);
    }

    public void onClose()
    {
        UICamera.onClick -= onCameraClickEvent;
        UICamera.onDrag -= onCameraDragEvent;
        ChatPrivateMain.GetInstance().DestroyMainChat();
        Destroy(this.gameObject);
        ChatPrivateMainStatusUI.GetInstance().reset();
        ChatPrivateMain.GetInstance().refreshIcon();
    }

    public void onCameraDragEvent(GameObject go, Vector2 delta)
    {
        if (_isShowPlayerDetail)
        {
            dismissPlayerDetailWindow(false);
        }
    }

    public void onCameraClickEvent(GameObject go)
    {
        // A null target counts as an empty name, so it also closes the detail window. Only clicks
        // on objects named with the PlayerDetail_ prefix leave it open.
        string goName = go != null ? go.name : string.Empty;

        if (_isShowPlayerDetail && goName.StartsWith("PlayerDetail_") == false)
        {
            dismissPlayerDetailWindow(false);
        }
    }

    public void onCloseWithTween()
    {
        tweenClose.Play(true);
    }

    public void onSend()
    {
        // The trimmed text is written back first, so the box shows exactly what send receives.
        inputChat.value = StringValidEx.TrimEx(inputChat.value);
        send(inputChat.value);
    }

    public void onFace()
    {
        chooseRightType(ChatMainRightType.Face);
    }

    public void onRightBg()
    {
        chooseRightType(ChatMainRightType.None);
    }

    public void onInputChange()
    {
        // After cutting the text to 40 through the helper, the label is shifted left once it
        // reaches the clip width minus 2 px, which keeps the end of the text visible. For example,
        // with a clip width of 300 and a label width of 320, x = 300 - 320 - 2 = -22.
        inputChat.value = ChatHelpfulUtil.GetInputLimitStr(inputChat.value, 40);//限制下字数
        float padding = 2f;
        float xBoundary = panelInput.baseClipRegion.z;
        UILabel label = inputChat.label;
        if (label.localSize.x >= xBoundary - padding)
        {
            label.transform.localPosition = new Vector3(xBoundary - label.localSize.x - padding, 0, 0);
        }
        else
        {
            label.transform.localPosition = Vector3.zero;
        }
    }

    public void onVoice()
    {
        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Public_Txt_Wait"), 2f, ToastMark.correct);
    }

    public void OnDestroy()
    {
        // Runs the same teardown when the object is destroyed by other means, such as unloading,
        // and empties msgList first.
        SceneManager.OnChangeToScene -= onSceneChange;
        msgList.Clear();
        onMiniClose();
    }

    //点击语音按钮
    public void OnBtnVoicePress()
    {
        string  openSystemDesc = string.Empty;
        // Checks run in this order: chat system open (the returned text gets the chat suffix), the
        // main voice switch, the private voice switch, then voiceViewCtrl.CanSendVoice. Only when
        // all pass does recording start, and the resulting string goes through the same send path
        // as typed text.
        if(!TipManager.IsSystemOpen(SystemLimitType.Chat, out openSystemDesc))
        {
            openSystemDesc += "聊天";
            Toast.MakeText(openSystemDesc, 2f, ToastMark.correct);
            return;
        }
        if (false == GlobalConfig.IsOpenChatVoiceSwitchMain)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Public_Txt_Wait"), 2f, ToastMark.correct);
        }
        else if (false == GlobalConfig.IsOpenChatVoiceSwitchPrivate)
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("当前频道暂未开放发送语音功能"), 2f, ToastMark.correct);
        }
        else
        {
            if (voiceViewCtrl.CanSendVoice())
            {
                System.Action<string> sendVoice = (string msg) => 
                {
                    send(msg);
                };
                voiceViewCtrl.OnBtnVoicePress(sendVoice);
            }
            else
            {
                string mainDesc = Singleton<UIText>.Instance.GetTextValue("Text_Turn_on_level");
                // The template is filled with the required player level and VIP level from
                // GlobalConfig.
                string openDesc = string.Format(mainDesc, GlobalConfig.playerLevelOfChatVoice.ToString(), GlobalConfig.vipLevelOfChatVoice.ToString());
                Toast.MakeText(openDesc, 2f, ToastMark.correct);
            }
        }
    }

    //放开语音按钮
    public void OnBtnVoiceRelease()
    {
        voiceViewCtrl.OnBtnVoiceRelease();
    }

    //拖出语音按钮
    public void OnBtnVoiceDragOut()
    {
        voiceViewCtrl.OnBtnVoiceDragOut();
    }

    //---------------------------------------
    private void showFaceTable(bool isShow)
    {
        // The wrap table is filled only the first time it is shown; after that, ItemCount is
        // positive and the setup is skipped.
        if (isShow && tableFace.ItemCount <= 0)
        {
            tableFace.OnItemChange = updateCellFace;
            tableFace.ItemCount = ChatFaceInfos.GetFaceNumbers();
        }
        tableFace.gameObject.SetActive(isShow);
    }

    private void updateCellFace(int index, Transform tran)
    {
        UICellChatFace info = tran.GetComponentInChildren<UICellChatFace>();
        // Picking a face appends its string to the input and closes the face panel.
        info.selectFace = addFaceString;
        info.Info = ChatFaceInfos.GetById(index);
    }

    private void addFaceString(string faceShowString)
    {
        inputChat.value = inputChat.value + faceShowString;
        chooseRightType(ChatMainRightType.None);
    }

    void Update()
    {
        // Marks the open conversation read on every frame, so messages arriving for it do not stay
        // unread; then decays the rate counter.
        if (_privateId != -1)
        {
            ChatPrivate_MsgDataPool.GetInstance().readMsg(_privateId);
        }
        updateFrequency();
    }

    public void updateStatusUI()
    {
        // Existing child cells are reused by position, and extra cells are created from the
        // template; callbacks are wired only on creation. For example, with 3 children and 5
        // conversations, indices 0-2 are reused and 3-4 are created; with 5 children and 2
        // conversations, children 2-4 are hidden afterwards.
        int privateNum = ChatPrivateMainStatusUI.GetInstance().ListOrder.Count;
        int index = 0;
        foreach (int id in ChatPrivateMainStatusUI.GetInstance().ListOrder)
        {
            UIChatPrivatePersonCell info;
            if (index < Mathf.Min(tablePerson.transform.childCount, privateNum))
            {
                Transform tran = tablePerson.transform.GetChild(index);
                info = tran.GetComponent<UIChatPrivatePersonCell>();
            }
            else
            {
                GameObject go = NGUITools.AddChild(tablePerson.gameObject, chatPrivatePersonTemplate);
                info = go.GetComponent<UIChatPrivatePersonCell>();
                info.selectPrivate = choosePrivatePerson;
                info.closePrivate = closeSimplePrivate;
            }

            if (info)
            {
                info.ID = id;
                info.Name = ChatPrivateMainStatusUI.GetInstance().DictPrivate[id];
                info.gameObject.SetActive(true);

                // When the chosen cell's toggle is already on, switching it on again changes
                // nothing, so choosePrivatePerson is called directly; otherwise only the toggle is
                // switched on.
                if (info.ID == ChatPrivateMainStatusUI.GetInstance().ChooseId)
                {
                    if (info.togglePrivate.value)
                    {
                        choosePrivatePerson(id);
                    }
                    else
                    {
                        info.togglePrivate.value = true;
                    }
                }
            }
            index++;
        }

        for (; index < tablePerson.transform.childCount; index++)
        {
            tablePerson.transform.GetChild(index).gameObject.SetActive(false);
        }

        tablePerson.Reposition();
    }

    /// <summary>
    /// 响应服务器传递闲置的信息，修正名字显示
    /// </summary>
    public void updateNames(int playerId, string name)
    {
        // Depends on child order matching ListOrder, as laid out by updateStatusUI. It returns
        // early for unlisted players or unchanged names, and it rewrites names in msgList only
        // when that player's conversation is open.
        int index = ChatPrivateMainStatusUI.GetInstance().ListOrder.FindIndex((int id) => playerId == id);
        if (index == -1)
        {
            return;
        }

        Transform tran = tablePerson.transform.GetChild(index);
        UIChatPrivatePersonCell info = tran.GetComponentInChildren<UIChatPrivatePersonCell>();

        if (info.Name == name)
        {
            return;
        }

        info.Name = name;

        if (_privateId == playerId)
        {
            msgList.UpdateAllName(playerId, name);
        }
    }

    public void setNewMsgTip(int playerId)
    {
        int index = 0;
        // Walks ListOrder in step with the child index until it finds the cell holding playerId;
        // only that cell gets the red dot.
        foreach (int id in ChatPrivateMainStatusUI.GetInstance().ListOrder)
        {
            Transform tran = tablePerson.transform.GetChild(index);
            UIChatPrivatePersonCell info = tran.GetComponent<UIChatPrivatePersonCell>();
            if (info.ID == playerId)
            {
                info.setRedPoint(true);
                break;
            }
            index++;
        }
    }

    //关闭某个对话
    public void closeSimplePrivate(int id)
    {
        // With more than one conversation, the closed one leaves the list and the pool; if it was
        // chosen, the new head is chosen instead, which exists because the count was above one.
        // The last conversation only leaves the pool and starts the close tween.
        if (ChatPrivateMainStatusUI.GetInstance().ListOrder.Count > 1)
        {
            ChatPrivateMainStatusUI.GetInstance().removePrivate(id);

            ChatPrivate_MsgDataPool.GetInstance().RemoveShowMsg(id);

            if (id == ChatPrivateMainStatusUI.GetInstance().ChooseId)//关闭的对话是选中的对话
            {
                ChatPrivateMainStatusUI.GetInstance().setPrivate(ChatPrivateMainStatusUI.GetInstance().ListOrder[0]);
            }
            updateStatusUI();
        }
        else//关闭当前对话，同时关闭主界面
        {
            ChatPrivate_MsgDataPool.GetInstance().RemoveShowMsg(id);
            tweenClose.Play(true);
        }
    }

    //选择对话对象
    public void choosePrivatePerson(int id)
    {
        // Server id defaults to 0 for unknown ids. State changes only inside the CheckSendPrivate
        // callback, and _privateId is set before refreshList because refreshList reads it.
        int serverId = 0;

        if (ChatPrivateMainStatusUI.GetInstance().DicPrivateServer.ContainsKey(id))
        {
            serverId = ChatPrivateMainStatusUI.GetInstance().DicPrivateServer[id];
        }

        ChatHelpfulUtil.CheckSendPrivate(id, serverId, () => {
            _privateId = id;
            refreshList();
            ChatPrivateMainStatusUI.GetInstance().setPrivate(id);
            clearInput();
        });
    }

    public void chooseRightType(ChatMainRightType rightType)
    {
        // Choosing the open type again toggles it back to None; for example, pressing onFace twice
        // closes the face panel.
        if (_rightType == rightType)
        {
            _rightType = ChatMainRightType.None;
        }
        else
        {
            _rightType = rightType;
        }

        showFaceTable(_rightType == ChatMainRightType.Face);
        rightContainer.SetActive(_rightType != ChatMainRightType.None);
    }

    void updateFrequency()
    {
        // Once more than 1 second has accumulated, the factor drops by one and the timer restarts
        // at 0, so any surplus time is discarded.
        _frequencyTime += Time.deltaTime;
        if (_frequencyTime > 1)
        {
            if (_frequencyFactor > 0)
            {
                _frequencyFactor--;
            }

            _frequencyTime = 0;
        }
    }

    bool checkFrequencyHot()
    {
        // Uses hysteresis. After 6 quick accepted sends the factor is 6, so the 7th attempt
        // switches to Hot and is blocked. Every attempt stays blocked until decay brings the
        // factor back to 0; that check returns to Calm and lets the send through.
        if (_frequencyState == Chat_FrequencyState.Calm)
        {
            if (_frequencyFactor > 5)
            {
                _frequencyState = Chat_FrequencyState.Hot;
                return true;
            }
        }
        else if (_frequencyState == Chat_FrequencyState.Hot)
        {
            if (_frequencyFactor == 0)
            {
                _frequencyState = Chat_FrequencyState.Calm;
            }
            else
            {
                return true;
            }
        }

        return false;
    }

    public void send(string text)
    {
        // The server id is read before the check. Empty text is rejected, and only accepted sends
        // raise the rate counter. Friends get the private channel and others the stranger channel,
        // sent as the enum's integer in string form.
        int serverId = ChatPrivateMainStatusUI.GetInstance().DicPrivateServer[_privateId];
        ChatHelpfulUtil.CheckSendPrivate(_privateId, serverId, () => {
            if (text == string.Empty)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_MsgIsNotNull"), 2f, ToastMark.correct);
                return;
            }

            if (checkFrequencyHot())
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_SendMsgFrequencyHigh"), 2f, ToastMark.correct);
                return;
            }

            _sendText = text;
            _frequencyFactor++;

            if (_privateId != -1)
            {
                SendChannelMsgDefine define = new SendChannelMsgDefine();

                if (_privateId == -1)
                {
                    Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_PleaseChoosePrivatePerson"), 2f, ToastMark.correct);
                    return;
                }

                if (FriendManager.GetInstance().checkIsFriend(_privateId))
                {
                    define.m_ChannelStr = ((int)CarLogic.Chat_Channel.e_Channel_Private).ToString();
                }
                else
                {
                    define.m_ChannelStr = ((int)CarLogic.Chat_Channel.e_Channel_Stranger).ToString();
                }
             
                define.m_Msg = text;
                define.m_MsgType = (int)CarLogic.Chat_MsgTpye.ChatShow_Sound;
                define.m_PlayerId = (int)Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
                define.m_PlayerName = Singleton<GlobalData>.Instance.PlayerInfo.PlayerName;
                define.m_ToPlayerId = _privateId;
                define.m_ToServerId = serverId;

                Chat_NetSender.SendChannelMsg(define);
            }
        });
    }

    public void clearInput()
    {
        inputChat.value = string.Empty;
    }

    public void refreshList()
    {
        // Respawns every pooled message for the open conversation in queue order; each spawn
        // callback adds its message through setupMsg.
        msgList.Clear();
        Queue<ChannelMsgDefine> queue = ChatPrivate_MsgDataPool.GetInstance().getPlayerMsg(_privateId);
        
        Queue<ChannelMsgDefine>.Enumerator enumerator = queue.GetEnumerator();
        int index = 0;
        while (enumerator.MoveNext())
        {
            ChannelMsgDefine info = enumerator.Current;

            Singleton<ChatMsgGameObjectPool>.Instance.SpawnMsg(info, (UIChatMsg uiMsg) => 
            {
                setupMsg(uiMsg, info);
                index++;
            }, false);
        }

        msgList.UpdateUI();
        // Deactivating and then reactivating the panel object makes Unity run its OnDisable and
        // OnEnable again.
        msgList.MsgPanel.gameObject.SetActive(false);
        msgList.MsgPanel.gameObject.SetActive(true);
    }


    protected void setupMsg(UIChatMsg msg, ChannelMsgDefine uiInfo)
    {
        // Width is limited to the panel's clip width; -1 is passed as the height.
        msg.LimitSize = new Vector2(msgList.MsgPanel.baseClipRegion.z, -1f);
        msgList.Add(msg);
        if (msg is UIChatPlayerMsg)
        {
            UIChatPlayerMsg playerMsg = msg as UIChatPlayerMsg;
            if (playerMsg.MsgDefine.m_PlayerId != Singleton<GlobalData>.Instance.PlayerInfo.PlayerId)
            {
                // Only messages from other players get the head-click handler. Removing it before
                // adding keeps a single subscription when the same message object is set up again.
                playerMsg.OnHeadClick -= onMsgPlayerClick;
                playerMsg.OnHeadClick += onMsgPlayerClick;
            }
        }
    }

    protected void onMsgPlayerClick(UIChatMsg msg, UISprite sprite)
    {
        _curPlayerId = msg.MsgDefine.m_PlayerId;
        _curPlayerName = msg.MsgDefine.m_PlayerName;
        // Anchors the popup at the sprite's right edge: half its width along the sprite's local
        // right axis, converted to world space. For example, a width of 80 gives 40 local units.
        Vector3 playerIconPosition = sprite.transform.position + sprite.transform.TransformVector(Vector3.right * (float)sprite.width * 0.5f);
        int serverId = msg.MsgDefine.m_ServerId;
        playerWindow.SetShow(playerIconPosition, _curPlayerId, serverId, msg.MsgDefine.m_GuildId, _curPlayerName, false);
        playerWindow.gameObject.SetActive(true);
        // Every action in the detail window just closes it, except blacklisting, which also closes
        // that conversation.
        playerWindow.OnAddFriendCallback = dismissPlayerDetailWindow;
        playerWindow.OnDetailCallback = dismissPlayerDetailWindow;
        playerWindow.OnSendPrivateCallback = dismissPlayerDetailWindow;
        playerWindow.OnGuildInviteCallback = dismissPlayerDetailWindow;
        playerWindow.OnReportCallback = dismissPlayerDetailWindow;
        playerWindow.OnBlackListCallback = onBlackListClick;
        playerWindow.OnPvpInviteCallback = dismissPlayerDetailWindow;
        _isShowPlayerDetail = true;
    }

    public void addMsg(ChannelMsgDefine define, int playerId)
    {
        // Displays the message only for the open conversation, spawning the original while the
        // clone is passed to setupMsg. Other players' messages also refresh their cell's name.
        if (_privateId == playerId)
        {
            ChannelMsgDefine uiInfo = define.Clone();

            Singleton<ChatMsgGameObjectPool>.Instance.SpawnMsg(define, (UIChatMsg uiMsg) => 
            {
                setupMsg(uiMsg, uiInfo);
                msgList.UpdateUI();
            }, false);
            if (define.m_PlayerId != Singleton<GlobalData>.Instance.PlayerInfo.PlayerId)
            {
                updateNames(define.m_PlayerId, define.m_PlayerName);
            }
        }
        else if (define.m_PlayerId != Singleton<GlobalData>.Instance.PlayerInfo.PlayerId)
        {
            updateNames(define.m_PlayerId, define.m_PlayerName);
        }
    }

    public void DelMsg(UIChatMsg msg)
    {
        if (msgList == null)
        {
            return;
        }
        msgList.DelMsg(msg);
    }

    public void onBlackListClick(bool dissmiss)
    {
        // Closes the conversation of the last clicked head before hiding the detail window; a true
        // argument also closes the whole chat window.
        closeSimplePrivate(_curPlayerId);
        dismissPlayerDetailWindow(dissmiss);
    }

    protected void dismissPlayerDetailWindow(bool dissmiss)
    {
        playerWindow.gameObject.SetActive(false);
        _isShowPlayerDetail = false;
        if(dissmiss)
        {
            onMiniClose();
        }
    }
}
