/*
 * Drives the compact chat strip, which does four things: it shows the two newest world-channel
 * messages as previews, offers pop-up face and quick-phrase tables, sends picked entries or voice
 * text on the default channel, and plays queued speaker broadcasts. OnEnable resets the pop-up,
 * the send throttle and the layout. After that, Update decays the throttle about once a second and
 * advances the speaker queue every frame. Every send goes through send, which asks
 * checkFrequencyHot before handing the text to ChatHelpfulUtil.SendMsg. The speaker widget is
 * created in Awake's asynchronous callback, and the speaker methods use _speakerMsg once that
 * callback has assigned it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIChatMini : UIBase
{
    /// <summary>
    /// Two preview rows: refreshMsg puts the older message in cellMiniChat1 and the newer one in
    /// cellMiniChat2.
    /// </summary>
    public GameObject cellMiniChat1;
    public GameObject cellMiniChat2;
    public GameObject popContainer;
    public GameObject extraChat;

    public UISprite SpriteBg;

    // 弹出内容
    public TweenPosition tweenPosition;
    [SerializeField]
    protected Transform _speakerRoot;
    public UIDynamicTable tableQuick;
    public GameObject conTableFace;
    public UIWrapTable tableFace;
    public UILabel labelQuickEdit;
    public GameObject _btnQuick;
    public GameObject SpriteChat;

    // 数据
    private ChatMiniPopType _popType;
    private Chat_FrequencyState _frequencyState;
    /// <summary>
    /// Non-world sends add 3 to this factor in checkFrequencyHot, and updateFrequency takes 1 away
    /// each second. Once the factor passes 6, the state flips to Hot until the factor is back at 0.
    /// </summary>
    private int _frequencyFactor;
    private float _frequencyTime;
    /// <summary>
    /// When true, quick-phrase cells open an editor instead of sending their text.
    /// </summary>
    private bool _bQuickEditing;
    private bool _bShowExtraChat;
    private bool _isShowingSpeaker;
    /// <summary>
    /// Assigned only inside the asynchronous load callback in Awake.
    /// </summary>
    private UIChatSpeakerMsg _speakerMsg;

    // 语音
    public ChatVoiceViewCtrl voiceViewCtrl;

    [SerializeField]
    private GameObject voicePaopao;
    protected void Awake()
    {
        // The speaker widget starts hidden under _speakerRoot; showSpeaker fills it and makes it
        // visible.
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/Custom/Chat/Prefabs/ChatSpeakerMsg", (GameObject obj, object userData) =>
        {
            GameObject speakerMsg = GameObject.Instantiate(obj);
            speakerMsg.transform.SetParent(_speakerRoot, false);
            speakerMsg.gameObject.SetActive(false);
            _speakerMsg = speakerMsg.GetComponent<UIChatSpeakerMsg>();
            if (TipManager.m_ShowVoiceBubble)
            {
                // Removing each handler before adding it keeps a single subscription even if this
                // callback runs again.
                PvpRoomGameModel.Instance.EnterRoomEnd -= appearVoiceBubble;
                PvpRoomGameModel.Instance.EnterRoomEnd += appearVoiceBubble;
                SceneGame.OnEnterScene -= appearVoiceBubble;
                SceneGame.OnEnterScene += appearVoiceBubble;
            }

            // resetVoiceState ends any voice press whenever the scene changes.
            SceneManager.OnChangeToScene -= resetVoiceState;
            SceneManager.OnChangeToScene += resetVoiceState;
        }, null, false, false);
    }

    protected void Start()
    {
        // Replaces the 3-second default world interval with the value for the player's VIP level
        // once the config answers.
        Singleton<VipSuperPowerConfig>.Instance.GetValue((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel, SuperPowerTypes.Vip_WchatInterVal, (int interval) => {
            _worldTimeInterval = interval;
        });
    }
    //重置语音状态
    protected void resetVoiceState(SceneGame scene)
    {
        // Runs the same two handlers the voice button uses when a finger slides off it and then
        // lifts.
        OnBtnVoiceDragOut();
        OnBtnVoiceRelease();
    }

    //呆萌狂欢准备界面显示语音气泡的设置 
    protected void appearVoiceBubble(SceneGame scene)
    {
        // Only the TheLoveOfCupid scene shows the bubble. On the first match, both handlers
        // unsubscribe and the flag is cleared, so the bubble appears once.
        if (scene.IsScene && scene.Id == SceneId.TheLoveOfCupid)
        {
            SceneGame.OnEnterScene -= appearVoiceBubble;
            PvpRoomGameModel.Instance.EnterRoomEnd -= appearVoiceBubble;
            voicePaopao.gameObject.SetActive(true);
            TipManager.m_ShowVoiceBubble = false;

        }
    }

    //语言气泡提示
    protected void appearVoiceBubble()
    {
        // This overload serves EnterRoomEnd, so it shows the bubble without any scene check. It
        // then removes both handlers and clears the flag.
        SceneGame.OnEnterScene -= appearVoiceBubble;
        PvpRoomGameModel.Instance.EnterRoomEnd -= appearVoiceBubble;
        voicePaopao.gameObject.SetActive(true);
        TipManager.m_ShowVoiceBubble = false;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // RefreshMsg reads CurrentScene directly, so a scene must be current when the strip is
        // enabled.
        RefreshMsg();

        // Whatever _popType held, passing None ends at None, so every pop-up part is hidden.
        choosePopType(ChatMiniPopType.None);

        _frequencyFactor = 0;
        _frequencyTime = 0;
        _frequencyState = Chat_FrequencyState.Calm;
        _bQuickEditing = false;

        ResetChatPosition();
        // _bShowExtraChat keeps its value while the strip is disabled, so the last chosen
        // visibility is restored.
        ShowExtraChat(_bShowExtraChat);    // 默认不显示
    }

    public void ResetChatPosition()
    {
        // 因为右边竞速的摇杆和聊天界面重叠了所以需要调整
        int emptyWith = 108;

        // MINI_WIDTH_LIMIT is a shared static, so every preview built after this call uses it. For
        // example, a background width of 400 gives a limit of 292.
        ChatDefine.MINI_WIDTH_LIMIT = SpriteBg.width - emptyWith;

        // All three branches set the same target, 98 units up.
        if (Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.ParentScene != null)
        {
            if (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.Main)
            {
                tweenPosition.to = Vector3.up * 98;
            }
            else
            {
                tweenPosition.to = Vector3.up * 98;
            }
        }
        else
        {
            tweenPosition.to = Vector3.up * 98;
        }

        // The tween starts 20 units above its target; for example, a target of (0,98,0) gives a
        // start of (0,118,0). The panel is then placed at the target immediately.
        tweenPosition.from = tweenPosition.to + (Vector3.up * 20); ;
        tweenPosition.transform.localPosition = tweenPosition.to;

    }

    public void ClearMsgs()
    {
        // Deletes the current speaker broadcast from the pool, then shows the next one or hides
        // the widget. The preview rows are not touched.
        nextSpeaker();
    }

    public void OnClick()
    {
        ChatMain.GetInstance().showMainChat();
        UIMainScene.PackUpSevenDayBtns = true;
    }

    public void onQuick()
    {
        choosePopType(ChatMiniPopType.Quick);
    }

    public void onFace()
    {
        choosePopType(ChatMiniPopType.Face);
    }

    public void onPopBg()
    {
        choosePopType(ChatMiniPopType.None);
    }

    public void ShowExtraChat(bool isShow)
    {
        _bShowExtraChat = isShow;
        // The quick table is recounted only after showQuickTable has bound its item callback,
        // which happens when the table is first opened.
        if (tableQuick.OnItemChange != null)
        {
            refershQuickTable();
        }

        NGUITools.SetActive(extraChat, isShow);
    }

    private void choosePopType(ChatMiniPopType popType)
    {
        // Choosing the same type twice closes the pop-up. For example, calling onFace while Face
        // is open gives None.
        if (_popType == popType)
            _popType = ChatMiniPopType.None;
        else
            _popType = popType;

        popContainer.SetActive(_popType != ChatMiniPopType.None);
        showFaceTable(_popType == ChatMiniPopType.Face);
        showQuickTable(_popType == ChatMiniPopType.Quick);
    }

    #region Face相关

    private void showFaceTable(bool isShow)
    {
        conTableFace.gameObject.SetActive(isShow);
        if (isShow)
        {
            // The face table is filled once with the face count. Later openings only rewrap the
            // items it already has.
            if (tableFace.ItemCount <= 0)
            {
                tableFace.OnItemChange = updateCellFace;
                tableFace.ItemCount = ChatFaceInfos.GetFaceNumbers();
            }
            else
            {
                tableFace.WrapValue();
            }
        }
    }

    private void updateCellFace(int index, Transform tran)
    {
        UICellChatFace cell = tran.GetComponent<UICellChatFace>();
        // Picking a face sends its text string and then closes the pop-up.
        cell.selectFace = addFaceString;
        cell.Info = ChatFaceInfos.GetById(index);
    }

    private void addFaceString(string faceShowString)
    {
        send(faceShowString);
        choosePopType(ChatMiniPopType.None);
    }

    #endregion

    #region Quick相关

    public void onQuickEdit()
    {
        if (!_bQuickEditing)
        {
            showQuickEdit();
        }
        else
        {
            showQuickNormal();
        }
    }

    private void refershQuickTable()
    {
        // The row count comes from the quick phrases stored for the current parent scene, so
        // CurrentScene and its ParentScene must both be set.
        tableQuick.Count = ChatQuickManager.GetInstance().GetInfos(Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id).Count;
    }

    private void showQuickNormal()
    {
        _bQuickEditing = false;
        labelQuickEdit.text = Singleton<UIText>.Instance.GetTextValue("Chat_ClickEditQuickMsg");
        refershQuickTable();
    }

    private void showQuickEdit()
    {
        _bQuickEditing = true;
        labelQuickEdit.text = Singleton<UIText>.Instance.GetTextValue("Chat_ExitEditQuickMsg");
        refershQuickTable();
    }

    private void showQuickTable(bool isShow)
    {
        if (isShow)
        {
            // The item callback is bound only while the table is empty, which means on its first
            // opening.
            if (tableQuick.Count <= 0)
                tableQuick.OnItemChange = updateCellQuick;

            // Opening the table on first use, or while in edit mode, switches back to send mode
            // and recounts the rows.
            if (tableQuick.Count <= 0 || _bQuickEditing)
                showQuickNormal();

            tableQuick.UpdateValue();
        }

        tableQuick.gameObject.SetActive(isShow);
    }

    private void updateCellQuick(int index, Transform tran)
    {
        UICellChatQuick cell = tran.GetComponent<UICellChatQuick>();

        // Cells are rebound every time their row refreshes. Toggling _bQuickEditing and then
        // refreshing therefore switches every row between sending and editing.
        cell.setEditMode(_bQuickEditing);
        cell.SceneId = Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id;
        cell.ID = index;

        if (!_bQuickEditing)
        {
            cell.selectQuick = sendQuickString;
        }
        else
        {
            cell.selectQuick = editQuickString;
        }
        
    }

    private void sendQuickString(int id, string quickString)
    {
        send(quickString);
        choosePopType(ChatMiniPopType.None);
    }

    private void editQuickString(int id, string quickString)
    {
        // 创建弹出框，编辑完成后，更新表格
        UIChatQuickModify.createQuickModify(Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id, id, quickString, refershQuickTable);
    }

    #endregion

    private void updateFrequency()
    {
        // Once more than a second has built up, the factor drops by one and the timer restarts. A
        // factor of 9 therefore needs about nine seconds to reach 0.
        _frequencyTime += Time.deltaTime;
        if (_frequencyTime > 1)
        {
            if (_frequencyFactor > 0)
                _frequencyFactor--;

            _frequencyTime = 0;
        }
    }

    protected void updateWorldTime(ChatChannelType type)
    {
       if(type == ChatChannelType.World)
       {
           // The gap is measured on the real-time clock since the last world send, and the small
           // floor keeps it positive. For example, with a 3-second interval, a send 2 s after the
           // previous one sets the flag true, and that send is refused.
           float gapTime = Mathf.Max(0.00001f,Time.realtimeSinceStartup - ChatMain.GetInstance().LastSendWorldTime);
           if (gapTime > _worldTimeInterval)
           {
               _isUpdateWorldTime = false;
           }
           else
           {
               _isUpdateWorldTime = true;
           }
       }
        else
        {
            if(_isUpdateWorldTime)
            {
                _isUpdateWorldTime = false;
            }
        }
    }

    private bool checkFrequencyHot()
    {
        //只有世界做以下限制
        int channelId = ChatHelpfulUtil.GetChatDefaultChannelId();
        // World sends are judged only by the time gap; every other channel uses the factor state
        // machine below.
        ChatChannelType type = ChatHelpfulUtil.GetChatChannel(channelId);
        if (type == ChatChannelType.World)
        {
            updateWorldTime(type);
            return _isUpdateWorldTime;
        }
        else
        {
            if (_frequencyState == Chat_FrequencyState.Calm)
            {
                // In the Calm state, each send adds 3. Starting from 0, the factor goes 0→3→6→9,
                // so three sends pass. The fourth send sees 9 > 6, switches the state to Hot and
                // is refused.
                if (_frequencyFactor > 6)
                {
                    _frequencyState = Chat_FrequencyState.Hot;
                    return true;
                }
                else
                {
                    _frequencyFactor += 3;
                }
            }
            else if (_frequencyState == Chat_FrequencyState.Hot)
            {
                // The Hot state refuses every send until updateFrequency has brought the factor
                // down to 0. The send that finds 0 returns the state to Calm and passes without
                // adding to the factor.
                if (_frequencyFactor == 0)
                {
                    _frequencyState = Chat_FrequencyState.Calm;
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
    }

    void Update()
    {
        updateFrequency();
        updateSpeaker();
    }

    #region Speaker
    private void updateSpeaker() {
        // While the pool is empty, the widget is left exactly as it is.
        if(ChatSpeakerPool.Instance.SpeakerMsgs.Count <= 0) return;
        if(_isShowingSpeaker) {
            // If other broadcasts are waiting, the current one yields as soon as it reports
            // CanReplace. If it is the only one left, it stays until it reports IsEnd.
            if(ChatSpeakerPool.Instance.SpeakerMsgs.Count > 1) {
                if(_speakerMsg.CanReplace) {
                    nextSpeaker();
                }
            } else {
                if(_speakerMsg.IsEnd) {
                    nextSpeaker();
                }
            }
        } else {
            showSpeaker();
        }
    }

    private void showSpeaker() {
        // Always shows the head of the pool; nextSpeaker deletes that head before showing again.
        _speakerMsg.MsgDefeine = ChatSpeakerPool.Instance.SpeakerMsgs[0];
        _speakerMsg.ReBuild();
        _speakerMsg.gameObject.SetActive(true);
        _isShowingSpeaker = true;
    }

    private void hideSpeaker() {
        _speakerMsg.gameObject.SetActive(false);
        _isShowingSpeaker = false;
    }

    private void nextSpeaker() {
        D.Log("-------nextSpeaker", new object[] { });
        // The current item and the pool's head are deleted first, so the count below covers only
        // the messages still queued.
        _speakerMsg.DeleteMsgItem();
        ChatSpeakerPool.Instance.DeleteCurrSpeaker();
        if(ChatSpeakerPool.Instance.SpeakerMsgs.Count > 0) {
            showSpeaker();
        } else {
            hideSpeaker();
        }
    }
    #endregion

    private void send(string msg)
    {
        // A throttled send shows a two-second toast and is dropped, not queued.
        if (checkFrequencyHot())
        {
            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_SendMsgFrequencyHigh")
                , 2, ToastMark.correct);
            return;
        }

        int channelId = ChatHelpfulUtil.GetChatDefaultChannelId();
        ChatChannelType type = ChatHelpfulUtil.GetChatChannel(channelId);
        // Sends on the default channel, the same channel checkFrequencyHot just judged.
        ChatHelpfulUtil.SendMsg(type, msg);
    }

    #region 气泡

    /// <summary>
    /// Holds the preview strings, oldest first; AddMsg trims the list to the two newest.
    /// </summary>
    private List<string> m_Contents = new List<string>();

    /// <summary>
    /// Minimum number of seconds between world sends; Start may replace the 3-second default with a
    /// VIP-level value.
    /// </summary>
    private float _worldTimeInterval = 3.0f;
    /// <summary>
    /// True while the last world check found the gap within the interval, which makes
    /// checkFrequencyHot refuse the send.
    /// </summary>
    private bool _isUpdateWorldTime = true;

    public void RefreshMsg()
    {
        m_Contents.Clear();
        SceneId id = Singleton<SceneManager>.Instance.CurrentScene.ParentSceneId;
        if (SceneId.TheLoveOfCupid != id) //这个场景下不显示气泡
        {
            // 存储最新的两个消息(确保至少有一个消息) 优先世界频道 
            Queue<ChannelMsgDefine> msgList = Chat_MsgDataPool.Instance.GetChannelFinnalMsgs(ChatChannelType.World);
            if (msgList.Count > 0)
            {
                // For example, with five queued messages, the fourth and fifth become the two
                // entries. With one queued message, only that one is kept.
                ChannelMsgDefine[] arrItem = msgList.ToArray();
                string content = string.Empty;
                if (msgList.Count > 1)
                {
                    content = arrItem[arrItem.Length - 2].GetMiniStr();
                    m_Contents.Add(content);
                }

                content = arrItem[arrItem.Length - 1].GetMiniStr();
                m_Contents.Add(content);
            }
        }

        refreshMsg(m_Contents);
    }

    public void AddMsg(string msg)
    {
        // Messages that arrive while the strip is hidden are ignored; OnEnable rebuilds the list
        // from the pool instead.
        if (!gameObject.activeInHierarchy)
            return;

        m_Contents.Add(msg);
        if (m_Contents.Count > 2)
        {
            // Trims from the front so only the two newest entries remain. For example, three
            // entries lose the first.
            m_Contents.RemoveRange(0, m_Contents.Count - 2);
        }

        refreshMsg(m_Contents);
    }
    private void refreshMsg(List<string> list)
    {
        // Each branch changes the rows only when both row objects are assigned.
        if (list.Count == 0)
        {
            if (cellMiniChat1 != null && cellMiniChat2 != null)
            {
                cellMiniChat1.SetActive(false);
                cellMiniChat2.SetActive(false);
            }
        }
        else if (list.Count == 1)
        {
            if (cellMiniChat1 != null && cellMiniChat2 != null)
            {
                cellMiniChat1.SetActive(true);
                cellMiniChat2.SetActive(false);

                cellMiniChat1.GetComponent<ChatMiniContent>().UpdateContent(list[0]);
            }
        }
        else if (list.Count >= 2)
        {
            if (cellMiniChat1 != null && cellMiniChat2 != null)
            {
                cellMiniChat1.SetActive(true);
                cellMiniChat2.SetActive(true);

                cellMiniChat1.GetComponent<ChatMiniContent>().UpdateContent(list[list.Count - 2]);
                cellMiniChat2.GetComponent<ChatMiniContent>().UpdateContent(list[list.Count - 1]);
            }
        }
    }

    #endregion

    #region 语音发送

    private bool CanVoiceByChannel()
    {
        int channelId = ChatHelpfulUtil.GetChatDefaultChannelId();
        ChatChannelType type = ChatHelpfulUtil.GetChatChannel(channelId);

        return ChatHelpfulUtil.CanVoiceByChannel(type);
    }

    public void OnBtnVoicePress()
    {
        string secTemp = string.Empty;
        // When chat is locked, IsSystemOpen fills secTemp with message text, and the chat label is
        // appended before it is shown.
        if (!TipManager.IsSystemOpen(SystemLimitType.Chat, out secTemp))
        {
            secTemp += "聊天";
            Toast.MakeText(secTemp, 2, ToastMark.correct);
        }
        else
        {
            // The checks run in order: global voice switch, channel support, then the player's own
            // eligibility. The first check that fails shows its toast.
            if (!GlobalConfig.IsOpenChatVoiceSwitchMain)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Public_Txt_Wait"), 2, ToastMark.correct);
            }
            else if (!CanVoiceByChannel())
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("当前频道暂未开放发送语音功能"), 2, ToastMark.correct);
            }
            else
            {
                if (voiceViewCtrl.CanSendVoice())
                {
                    // The string handed back by the voice control goes through send, so voice
                    // messages share the throttle with other sends.
                    System.Action<string> cb = (msg) =>
                    {
                        send(msg);
                    };
                    voiceViewCtrl.OnBtnVoicePress(cb);
                }
                else
                {
                    // The toast text is formatted with the required player level as {0} and the
                    // required VIP level as {1}.
                    string str = Singleton<UIText>.Instance.GetTextValue("Text_Turn_on_level");
                    string arg0 = GlobalConfig.playerLevelOfChatVoice.ToString();
                    string arg1 = GlobalConfig.vipLevelOfChatVoice.ToString();
                    string errStr = string.Format(str, arg0, arg1);
                    Toast.MakeText(errStr, 2, ToastMark.correct);
                }
            }
        }
    }

    public void OnBtnVoiceRelease()
    {
        // These handlers are also called from resetVoiceState on scene change, so the null check
        // guards that path.
        if (voiceViewCtrl != null)
        {
            voiceViewCtrl.OnBtnVoiceRelease();
        }
    }

    public void OnBtnVoiceDragOut()
    {
        if (voiceViewCtrl != null)
        {
            voiceViewCtrl.OnBtnVoiceDragOut();
        }
    }

    public void ShowButtonQuick(bool value)
    {
        _btnQuick.SetActive(value);
        if (value == false)
        {
            // With the quick button hidden, the chat sprite moves to world x = 5 and keeps its y
            // and z.
            SpriteChat.transform.position = new Vector3(5, SpriteChat.transform.position.y, SpriteChat.transform.position.z);
        }
       
    }
    #endregion
}
