/*
 * Drives the main chat screen: channel toggles pick a channel, chooseChannelType stores it, and
 * refreshList rebuilds the visible list from pooled channel messages through asynchronous spawn
 * callbacks. Text and finished voice messages both go through send, which handles "#gm" commands
 * first, then applies a send-rate throttle, then refuses empty text. Update runs every frame: it
 * decays the throttle counter and shows the World channel cooldown on the send button. Unread
 * counts from the message pool drive the "new messages" banner and the per-channel dots. OnInit
 * subscribes camera click and drag handlers, which close the face table and the player popup;
 * onDismissChat and OnDestroy unsubscribe them.
 */
using DG.Tweening;
using Glow11;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

    public class UIChatMain : UIBase
    {
        public UIWrapTable tableFace;
        public GameObject containerSpeaker;
        /// <summary>
        /// Static gate for the speaker window: it is cleared while the window opens and set again
        /// by a delayed call, so repeated presses are ignored in between.
        /// </summary>
        public static bool openShowSpeaker = true;
        public GameObject rightContainer;
        public UIInput normalInput;
        public UIChatMsgList msgList;
        public UIPanel panelInput;
        public UIToggle toggleCurrentChannel;
        public UIToggle togglePlayModeChannel;
        public UIToggle toggleSystemChannel;
        public UIToggle toggleWorldChannel;
        public UIToggle toggleGuildChannel;


        [SerializeField]
        private GameObject sendBtn;
        [SerializeField]
        private UILabel sendBtnLabel;
        [SerializeField]
        private GameObject voiceBtnObj;
        [SerializeField]
        private GameObject SpeakerBtnObj;
        [SerializeField]
        private UISprite toggleSystemNew;
        [SerializeField]
        private UISprite toggleWorldNew;
        [SerializeField]
        private UISprite toggleGuildNew;
        [SerializeField]
        private UISprite toggleCurrentNew;
        [SerializeField]
        private UISprite togglePlayModeNew;
        [SerializeField]
        private UISprite togglePrivateNew;               
        [SerializeField]
        private Transform cannotSpeakContainer;
        [SerializeField]
        private Transform canSpeakContainer;
        [SerializeField]
        private GameObject msgToReadContainer;
        [SerializeField]
        private UILabel msgToRead;
        [SerializeField]
        private UISprite msgToReadDirection;
        [SerializeField]
        private UIChatPersonWindow playerWindow;
        [SerializeField]
        private UILabel cannotSpeakLabel;

        /// <summary>
        /// Starts at None, so the first chooseChannelType call with a real channel never hits the
        /// same-channel early return.
        /// </summary>
        private ChatChannelType _channelType = ChatChannelType.None;
        /// <summary>
        /// Set only through choosePrivatePerson; -1 means no private target has been chosen.
        /// </summary>
        private int _privateId = -1;
        private string _privateName = string.Empty;

        private int _curZoneId = -1;
        private int _curPlayerId = -1;
        private string _curPlayerName = string.Empty;

        /// <summary>
        /// Tracks which right-side panel is open; chooseRightType toggles it, and only Face
        /// currently shows content.
        /// </summary>
        private ChatMainRightType _rightType;

        private Chat_Color_WorldMsg _broadcastColor;
        private string _sendText;

        /// <summary>
        /// Throttle state: each allowed non-World send while Calm adds 3 to _frequencyFactor, and
        /// updateFrequency takes 1 off roughly each second.
        /// </summary>
        private Chat_FrequencyState _frequencyState;
        private int _frequencyFactor = 0;
        private float _frequencyTime = 0f;

        private bool _isShowPlayerDetail = false;
        //是否显示世界计时提示
        private bool _isUpdateWorldTime = true;

        /// <summary>
        /// Face atlases loaded by showFaceTable. When their count already equals the number of face
        /// paths, a reload is skipped.
        /// </summary>
        public List<UIAtlas> ListAtlas = new List<UIAtlas>();

        /// <summary>
        /// Seconds between World channel sends. OnInit replaces this default with the VIP-level
        /// value when the config callback fires.
        /// </summary>
        private float _worldTimeInterval = 3f;
        
        public ChatVoiceViewCtrl voiceViewCtrl;

        public override void OnInit()
        {
            base.OnInit();

            CarRaceUIStyle.SetKeyboardType(normalInput);

            normalInput.defaultText = Singleton<UIText>.Instance.GetTextValue("Chat_ClickToInput");
            // With voice disabled, the speaker button takes the voice button's x position so no
            // gap is left.
            voiceBtnObj.SetActive(GlobalConfig.IsOpenChatVoiceSwitchMain);
            if (!GlobalConfig.IsOpenChatVoiceSwitchMain)
            {
                SpeakerBtnObj.transform.position = new Vector3(voiceBtnObj.transform.position.x,
                                                                SpeakerBtnObj.transform.position.y,
                                                                SpeakerBtnObj.transform.position.z);
            }
            
            // Whatever _rightType held, chooseRightType ends at None for this call, so the face
            // table and right container start hidden.
            chooseRightType (ChatMainRightType.None);
            _frequencyFactor = 0;
            _frequencyTime = 0;
            _frequencyState = Chat_FrequencyState.Calm;
            containerSpeaker.gameObject.SetActive (false);

            initToggle ();
            initUIMsgList();

            updateStatusUI();

            // Removing each handler before adding it keeps a repeated OnInit from subscribing
            // twice.
            UICamera.onClick -= onCameraClickEvent;
            UICamera.onClick += onCameraClickEvent;
            UICamera.onDrag -= onCameraDragEvent;
            UICamera.onDrag += onCameraDragEvent;

            Singleton<VipSuperPowerConfig>.Instance.GetValue((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel, SuperPowerTypes.Vip_WchatInterVal, (int interval) =>
            {
                _worldTimeInterval = interval;
            });
        }

        /// <summary>
        /// Unity runs this as a coroutine. The stored channel is applied at the end of the first
        /// frame, after OnInit's updateStatusUI has already set a toggle from the same channel.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            ChangeChannel(ChatMain.GetInstance().Channel);
        }

        /// <summary>
        /// Selects the UI entry for a channel. Private opens the private chat view instead of
        /// setting a toggle. Any channel that is not matched and is not a play mode, World
        /// included, falls back to the World toggle.
        /// </summary>
        public void ChangeChannel(ChatChannelType channel)
        {
            switch(channel)
            {
                case ChatChannelType.Current:
                    toggleCurrentChannel.value = true;
                    break;
                case ChatChannelType.Private:
                    onPrivateChannel();
                    break;
                case ChatChannelType.Guild:                    
                    toggleGuildChannel.value = true;
                    break;
                case ChatChannelType.System:                    
                    toggleSystemChannel.value = true;
                    break;
                default:
                    if (ChatHelpfulUtil.IsPlayMode(channel))
                    {
                        togglePlayModeChannel.value = true;
                    }
                    else
                        toggleWorldChannel.value = true;
                    break;
            }
        }

        public void onCameraDragEvent(GameObject go, Vector2 delta)
        {
            // Any drag closes the player popup but keeps the chat screen open.
            if (_isShowPlayerDetail)
            {
                dismissPlayerDetailWindow(false);
            }
        }

        public void onCameraClickEvent(GameObject go)
        {
            // A null target gives an empty name, which matches neither prefix, so a click on
            // nothing closes both the face table and the player popup.
            string goName = ((go != null) ? go.name : string.Empty);

            // Clicks on objects named "TableFace_…" count as inside the face table and leave it
            // open.
            if (_rightType == ChatMainRightType.Face && !goName.StartsWith("TableFace_"))
            {
                onFaceBack();
            }

            // Likewise, "PlayerDetail_…" objects count as inside the player popup.
            if (_isShowPlayerDetail && !goName.StartsWith("PlayerDetail_"))
            {
                dismissPlayerDetailWindow(false);
            }
        }

        public void onSend()
        {
            //清空空格
            normalInput.value = normalInput.value.TrimEx();
            // The trimmed text is written back first, so whitespace-only input reaches send as an
            // empty string and triggers its empty-message toast.
            send(normalInput.value);
        }
               
        public void onFace()
        {
            // Because chooseRightType toggles, pressing the face button while the table is open
            // closes it.
            chooseRightType (ChatMainRightType.Face);
        }

        public void onFaceBack()
        {
            if (ChatMainRightType.Face == _rightType)
            {
                chooseRightType (ChatMainRightType.None);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: chat system open, global voice switch, channel allows
        /// voice, then the player's level requirement. Only when all pass does recording start.
        /// </summary>
        public void OnBtnVoicePress()
        {
            string tipMsg = string.Empty;
            if (!TipManager.IsSystemOpen(SystemLimitType.Chat, out tipMsg))
            {
                tipMsg += Singleton<UIText>.Instance.GetTextValue("UIRoot_Camera_ItemGuildMember_RootBtns_BtnChat_Label");
                Toast.MakeText(tipMsg, 2.0f, ToastMark.correct);
                return;
            }

            if (!GlobalConfig.IsOpenChatVoiceSwitchMain)
            {
                Toast.MakeText(
                Singleton<UIText>.Instance.GetTextValue("Public_Txt_Wait"),
                2.0f, ToastMark.correct);
            }
            else if (!ChatHelpfulUtil.CanVoiceByChannel(_channelType))
            {
                Toast.MakeText(
                    Singleton<UIText>.Instance.GetTextValue("Txt_CannotSendAudio"),
                    2.0f, ToastMark.correct);
            }
            else if (voiceViewCtrl.CanSendVoice())
            {
                // The recorded result goes through send, the same path as typed text, so
                // throttling and the empty check apply to it too.
                Action<string> onFinish = (string msg) => send(msg);
                voiceViewCtrl.OnBtnVoicePress(onFinish);
            }
            else
            {
                string strEnoughCondition = Singleton<UIText>.Instance.GetTextValue("Text_Turn_on_level");
                // The requirement text is built by filling the player level and the VIP level into
                // a format string, in that order.
                string strRequirement = string.Format(strEnoughCondition,
                    GlobalConfig.playerLevelOfChatVoice.ToString(),
                    GlobalConfig.vipLevelOfChatVoice.ToString());

                Toast.MakeText(strRequirement, 2.0f, ToastMark.correct);
            }
        }

        public void OnBtnVoiceRelease()
        {
            voiceViewCtrl.OnBtnVoiceRelease();
        }

        public void OnBtnVoiceDragOut()
        {
            voiceViewCtrl.OnBtnVoiceDragOut();
        }

        public void onShowSpeakerList()
        {
            if (!openShowSpeaker)
                return;
            // Until the delayed callback below runs, further calls return at the first check.
            openShowSpeaker = false;
            onDismissChat();
            UISpeakerWindow.Show((window) =>
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
                {
                    openShowSpeaker = true;
                }, 1);
            });
        }

        public void onSystemChannel()
        {
            // A toggle also fires when it turns off. Ignoring the off case lets only the toggle
            // that was switched on choose the channel.
            if (!UIToggle.current.value)
                return;
            chooseChannelType(ChatChannelType.System);
        }

        public void onWorldChannel()
        {
            if (!UIToggle.current.value)
                return;
            chooseChannelType(ChatChannelType.World);
        }

        public void onGuildChannel()
        {
            if (!UIToggle.current.value)
                return;
            chooseChannelType(ChatChannelType.Guild);
        }

        public void onCurrentChannel()
        {
            if (!UIToggle.current.value)
                return;
            chooseChannelType(ChatChannelType.Current);
        }

        public void onPlayModeChannel()
        {
            if (!UIToggle.current.value)
                return;
            // With no active play mode, LoverRoom is used as the play-mode channel.
            ChatChannelType channel = ChatHelpfulUtil.GetCurPlayMode();
            if (channel == ChatChannelType.None)
                channel = ChatChannelType.LoverRoom;
            chooseChannelType(channel);
        }

        public void onPrivateChannel()
        {
            List<PrivateShowMsgData> allData = ChatPrivate_MsgDataPool.GetInstance().GetAllShowMsg();
            // The private chat view opens only when at least one private conversation exists;
            // otherwise a toast is shown and the screen stays.
            if (allData.Count > 0)
            {
                onDismissChat();

                ChatMain.GetInstance().showPrivateChat();
            }
            else
            {
                Toast.MakeText (Singleton<UIText>.Instance.GetTextValue("Chat_NoPrivateData"),
                2.0f, ToastMark.correct);
            }
        }

        public void onMsgToReadClick()
        {
            // Jumping to the newest message counts the channel as read, so the banner, the dot and
            // the pool's unread count are all cleared together.
            msgList.JumpToBottom();

            //隐藏出“有新消息”界面
            msgToReadContainer.gameObject.SetActive(false);
            showSmallRedPoint(_channelType, false);
            Chat_MsgDataPool.Instance.ClearMsgToRead(_channelType);
        }
        
        public void onInputChange()
        {
            // Caps the input with GetInputLimitStr at 40, then scrolls the label so its right end
            // stays visible inside the clipped panel.
            this.normalInput.value = ChatHelpfulUtil.GetInputLimitStr(this.normalInput.value, 40);
            const float rightOffset = 10;
            float clipWidth = panelInput.baseClipRegion.z;
            UILabel label = normalInput.label;
            // Example: clip width 300, label width 350. Since 350 >= 290, x becomes -(350 + 10 -
            // 300) = -60, putting the label's end 10 units inside the clip. At width 200 the label
            // stays at zero.
            if (label.localSize.x >= clipWidth - rightOffset)
            {
                label.transform.localPosition = new Vector3(-(label.localSize.x + rightOffset - clipWidth), 0, 0);
            }
            else
            {
                label.transform.localPosition = Vector3.zero;
            }
        }

        public void onDismissChat()
        {
            UICamera.onClick -= onCameraClickEvent;
            UICamera.onDrag -= onCameraDragEvent;

            // Camera handlers are removed before the scene is popped so they stop running once the
            // chat screen is left.
            Singleton<SceneManager>.Instance.PopScene();
        }

        private void showFaceTable(bool isShow)
        {
            // Shared by every path below: it fills the table only the first time and sets
            // visibility. It also hides the loading indicator that was shown before any atlas load
            // starts.
            System.Action finishCallback = () =>
            {
                if (isShow)
                {
                    if (tableFace.ItemCount <= 0)
                    {
                        // The item callback is set before ItemCount, so cells built by the count
                        // assignment can already be filled.
                        tableFace.OnItemChange = updateCellFace;
                        tableFace.ItemCount = ChatFaceInfos.GetFaceNumbers();
                    }
                }

                tableFace.gameObject.SetActive(isShow);

                Loading.DismissSimple();
            };

            Loading.ShowSimple();

            if (isShow)
            {
                List<string> listpath = ChatFaceInfos.GetAllPath();
                // An empty path list, or an atlas count equal to the path count, skips loading. In
                // the first case the table opens with no atlases.
                if (listpath.Count <= 0 || listpath.Count == ListAtlas.Count)
                {
                    finishCallback.Invoke();
                    return;
                }

                ListAtlas.Clear();

                // Each load callback increments finishCount; the one that reaches total finishes.
                // Example: 3 paths means the third completion invokes finishCallback. A load whose
                // callback never fires leaves the loading indicator showing.
                int total = listpath.Count;
                int finishCount = 0;
                for (int i = 0; i < listpath.Count; i++)
                {
                    Singleton<ResourcesManager>.Instance.CreatBase(listpath[i],
                        (BaseGenerate obj, object data) =>
                        {
                            UIAtlas atlas = ((GameObject)obj.BaseLoadObject).GetComponent<UIAtlas>();
                            // The path string passed as user data becomes the atlas name.
                            atlas.name = data as string;
                            ListAtlas.Add(atlas);
                            finishCount++;
                            if (finishCount >= total)
                            {
                                finishCallback.Invoke();
                            }
                        
                        }, listpath[i], true, false, false, false, false);
                }
            }
            else
            {
                finishCallback.Invoke();
            }
        }

        public void updateCellFace(int index, Transform tran)
        {
            UICellChatFace face = tran.GetComponentInChildren<UICellChatFace>();
            // Each cell shares this screen's atlas list instead of holding a copy, and picking a
            // face calls addFaceString.
            face.ListAtlas = this.ListAtlas;
            face.selectFace = new System.Action<string>(addFaceString);

            face.Info = ChatFaceInfos.GetById(index);
        }

        public void addFaceString(string faceShowString)
        {
            normalInput.value = normalInput.value + faceShowString;
            // Whether the face panel was open or not, this call ends with the right side at None,
            // so the table closes after a pick.
            chooseRightType (ChatMainRightType.None);
        }

        protected void initToggle()
        {
            // Returning false blocks the guild toggle from turning on; turning it off is always
            // allowed.
            toggleGuildChannel.validator = (bool choise) => {
                if (!choise) return true;
                string tipMsg = string.Empty;
                if (!TipManager.IsSystemOpen(SystemLimitType.Guild, out tipMsg))
                {
                    Toast.MakeText(tipMsg, 2.0f, ToastMark.correct);
                    return false;
                }
                // Players already in a guild may switch, and a scene whose parent is
                // TheLoveOfCupid shows a toast instead. Everyone else gets a dialog offering to
                // open the guild scene, and the toggle stays off whatever they answer.
                if (GuildDefine.HadGuild()) return true;
                if (Singleton<SceneManager>.Instance.CurrentScene.ParentSceneId == SceneId.TheLoveOfCupid)
                {
                    Toast.MakeText(UIText.Str("Txt_PleaseAddTeam"), 2.0f, ToastMark.correct);
                    return false;
                }

                MsgBox.Show (Singleton<UIText>.Instance.GetTextValue("Chat_GotoGuildMsg"),
                    Singleton<UIText>.Instance.GetTextValue("Chat_GotoGuild") + "," +
                    Singleton<UIText>.Instance.GetTextValue("Public_Txt_Cancel"),
                    (msgEvent) => {
                        if (msgEvent != MsgBoxEvent.YES)
                            return;
                        // In a PvP room, moving to the guild scene is replaced by a toast.
                        if (!PvpUtil.IsInPvpRoom()) {
                            Singleton<SceneManager>.Instance.AutoPush(SceneId.Guild);
                            return;
                        }
                        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_RoomToGuild"),
                            2.0f, ToastMark.correct);
                });
                return false;
            };
        }

        public void initUIMsgList()
        {
            msgList.Init();
            // Dragging to the bottom counts the current channel as read and refreshes the banner.
            msgList.SetDragBottomCallback(() => {
                Chat_MsgDataPool.Instance.ClearMsgToRead(_channelType);
                showMsgToRead(_channelType);
            });
        }

        public void updateStatusUI()
        {
            // Only Current, Guild, World and play-mode channels set a toggle here. Any other
            // stored channel logs an error and sets no toggle.
            switch(ChatMain.GetInstance().Channel)
            {
                case ChatChannelType.Current:
                    toggleCurrentChannel.value = true;
                    break;
                case ChatChannelType.Guild:                    
                    toggleGuildChannel.value = true;
                    break;
                case ChatChannelType.World:                    
                    toggleWorldChannel.value = true;
                    break;
                default:
                    if (ChatHelpfulUtil.IsPlayMode(ChatMain.GetInstance().Channel))
                        togglePlayModeChannel.value = true;
                    else
                        D.LogError("频道错误");
                    break;
            }
            refreshSmallRedPoint();
        }

        public void choosePrivatePerson(int id, string name = "")
        {
            _privateId = id;
            _privateName = name;

            ChatMainStatusUI.GetInstance().setPrivate(id, name);
        }

        public void chooseRightType(ChatMainRightType rightType)
        {
            // Choosing the open type again closes it. Example: Face while Face becomes None, which
            // hides the table and turns rightContainer off.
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

        public void chooseChannelType(ChatChannelType channelType)
        {
            // Reselecting the same channel neither stops voice playback nor rebuilds the list.
            if (_channelType == channelType)
                return;

            // Voice playback is stopped before the channel changes, so playback does not carry
            // into the new channel's list.
            voiceViewCtrl.OnStopPlayVoice(true);

            _channelType = channelType;
            refreshList();
        }

        public void chooseBroadcastColor(Chat_Color_WorldMsg broadcastColor)
        {
            _broadcastColor = broadcastColor;
            
            ChatMainStatusUI.GetInstance().broadcastColor = broadcastColor;
        }

        private void Update()
        {
            updateWorldTime();
            this.updateFrequency();
        }
        private void updateFrequency()
        {
            // Once more than one second has built up, the factor drops by 1, never below 0. The
            // timer then restarts from 0 and any time beyond the second is dropped.
            this._frequencyTime += Time.deltaTime;
            if (this._frequencyTime > 1)
            {
                if (this._frequencyFactor > 0)
                {
                    this._frequencyFactor--;
                }
                this._frequencyTime = 0;
            }
        }
        /// <summary>
        /// Returns true to block a send. World uses the cooldown flag instead. Example starting
        /// Calm at 0 with quick sends: factors 3, 6 and 9 are allowed. The fourth sees 9 &gt; 6,
        /// turns Hot and is blocked. Hot blocks until decay brings the factor to 0; that send is
        /// allowed and returns to Calm without adding 3.
        /// </summary>
        private bool checkFrequencyHot(ChatChannelType type)
        {
            //世界
            if (type == ChatChannelType.World) {
                // The cooldown flag is refreshed first so it reflects the current time, not the
                // last frame.
                updateWorldTime();
                return this._isUpdateWorldTime;
            }

            if (this._frequencyState == Chat_FrequencyState.Calm) 
            {
                if (this._frequencyFactor > 6)
                {
                    this._frequencyState = Chat_FrequencyState.Hot;
                    return true;
                }
                this._frequencyFactor += 3;
            }
            else if (this._frequencyState == Chat_FrequencyState.Hot) 
            {

                if (this._frequencyFactor == 0) 
                {
                    this._frequencyState = Chat_FrequencyState.Calm;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// _isUpdateWorldTime is true while the World cooldown is running, and the label shows the
        /// remaining seconds. Example: interval 3, elapsed 0.4 shows CeilToInt(2.6) = "3 s".
        /// </summary>
        protected void updateWorldTime()
        {
            if (_channelType == ChatChannelType.World)
            {
                // The elapsed time is kept at 1e-05 or more, so it is never zero or negative.
                float diffTime = Mathf.Max(1e-05f, Time.realtimeSinceStartup - ChatMain.GetInstance().LastSendWorldTime);
                if (diffTime > _worldTimeInterval)
                {
                    // The label is reset to the send text only on the frame the cooldown ends, not
                    // every frame.
                    if (_isUpdateWorldTime)
                    {
                        sendBtnLabel.text = Singleton<UIText>.Instance.GetTextValue("Chat_Send");
                    }
                    _isUpdateWorldTime = false;
                }
                else
                {
                    _isUpdateWorldTime = true;
                    sendBtnLabel.text = Mathf.CeilToInt(_worldTimeInterval - diffTime) + " s";
                }
            }
            else
            {
                // Outside World, the label is reset once if a cooldown was showing; the flag's
                // initial true makes this happen on the first frame.
                if (_isUpdateWorldTime)
                {
                    _isUpdateWorldTime = false;
                    sendBtnLabel.text = Singleton<UIText>.Instance.GetTextValue("Chat_Send");
                }
            }
        }
        public void send(string text)
        {
            // Commands skip the throttle and the empty check. The input is cleared first, then
            // local commands are tried. Any command not found locally is sent to the server as a
            // cheat command.
            if (text.StartsWith("#gm"))
            {
                clearInput();
                
                if (LocalGmCommand.Instance.DoCmd(text))
                    return;

                Chat_NetSender.SendCheatCommond(text);
                return;
            }
            // The throttle runs before the empty check, so an empty attempt in a non-World channel
            // while Calm still adds to the factor.
            if (checkFrequencyHot(_channelType))
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_SendMsgFrequencyHigh"), 2.0f,
                               ToastMark.correct);
                return;
            }
            if (text == string.Empty)
            {
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Chat_MsgIsNotNull"),
                               2.0f, ToastMark.correct);
                return ;
            }
            ChatHelpfulUtil.SendMsg(_channelType, text);
        }

        public void clearInput()
        {
            this.normalInput.value =  string.Empty;
        }

        public void refreshList()
        {            
            msgList.Clear();
            // Decides whether the input row or the cannot-speak notice shows. System never allows
            // speaking. Current allows it only when the channel ID matches the room pattern, and
            // play-mode channels only inside a play-mode scene.
            System.Action FinnalRun = () => {
                string sentence = string.Empty;
                bool canSpeak = true;
                if (_channelType == ChatChannelType.System)
                {
                    sentence = Singleton<UIText>.Instance.GetTextValue("Chat_CannotSpeak_System");
                    canSpeak = false;
                }
                else if (_channelType == ChatChannelType.Current
                    && !Chat_MsgItem_Regex.m_Regex_CurrChannel_Room.IsMatch(Chat_ChannelLogic.Instance.m_CurrChannelID))
                {
                    sentence = Singleton<UIText>.Instance.GetTextValue("Chat_CannotSpeak_Current");
                    canSpeak = false;
                }
                else if (ChatHelpfulUtil.IsPlayMode(_channelType) && !ChatHelpfulUtil.IsPlayModeScene())
                {
                    sentence = UIText.Str("不在指定玩法比赛内无法发言");
                    canSpeak = false;
                }

                canSpeakContainer.gameObject.SetActive(canSpeak);
                cannotSpeakContainer.gameObject.SetActive(!canSpeak);
                cannotSpeakLabel.text = sentence;
            };

            //清空之后，如果需要显示才刷新
            if (this._channelType != ChatChannelType.None)
            {
                System.Action finishUpdate = () => {
                    msgList.UpdateUI();

                    //防止有时发生渲染问题
                    msgList.MsgPanel.gameObject.SetActive(false);
                    msgList.MsgPanel.gameObject.SetActive(true);
                    FinnalRun();
                };

                Queue<ChannelMsgDefine> listMsg = Chat_MsgDataPool.Instance.GetChannelFinnalMsgs( _channelType);
                Queue<ChannelMsgDefine>.Enumerator e = listMsg.GetEnumerator();
                int finishCount = 0;
                // Spawning is asynchronous. Each callback counts up and the one reaching total
                // runs finishUpdate. With total 0 no callback fires, so finishUpdate is called
                // directly below.
                int total = listMsg.Count;
                while (e.MoveNext())
                {
                    // info is declared inside the loop, so each callback sets up its own message.
                    ChannelMsgDefine info = e.Current;
                    Singleton<ChatMsgGameObjectPool>.Instance.SpawnMsg(info, (uiMsg) =>
                    {
                        setupMsg(uiMsg, info);

                        finishCount++;
                        if (finishCount == total)
                        {
                            finishUpdate.Invoke();
                        }
                    });
                }

                // Runs right after the spawns are requested, which can be before their callbacks
                // have added any messages.
                showMsgToRead(_channelType);

                if (total == 0)
                {
                    finishUpdate.Invoke();
                }
            }
            else
            {
                FinnalRun();
            }
        }

        void refreshSmallRedPoint()
        {
            // Every dot is hidden first, then shown again for each channel whose unread count is
            // above zero.
            showSmallRedPoint(ChatChannelType.World, false);
            showSmallRedPoint(ChatChannelType.System, false);
            showSmallRedPoint(ChatChannelType.Private, false);
            showSmallRedPoint(ChatChannelType.Guild, false);
            showSmallRedPoint(ChatChannelType.Current, false);
            showSmallRedPoint(ChatChannelType.LoverRoom, false);

            var dic = Chat_MsgDataPool.Instance.GetMsgToRead();
            var e = dic.GetEnumerator();
            while (e.MoveNext())
            {
                if (e.Current.Value > 0)
                {
                    showSmallRedPoint(e.Current.Key, true);
                }
            }

            List<int> newPlayerIdList = ChatPrivate_MsgDataPool.GetInstance().getNewMsgPlayerList();
            // The private dot is finally set from the list of players with new private messages,
            // replacing the result from the loop.
            if(newPlayerIdList.Count > 0)
                togglePrivateNew.gameObject.SetActive(true);
            else
                togglePrivateNew.gameObject.SetActive(false);
        }
        void showSmallRedPoint(ChatChannelType msgType, bool isShow)
        {
            switch(msgType) {
                case ChatChannelType.World:                    
                    // Each branch calls SetActive only when the state would change.
                    if (toggleWorldNew.gameObject.activeSelf != isShow)
                    {
                        toggleWorldNew.gameObject.SetActive(isShow);
                    }
                    break;
                case ChatChannelType.System:
                    // The System dot ignores isShow and is only ever hidden.
                    if (toggleSystemNew.gameObject.activeSelf)
                    {
                        toggleSystemNew.gameObject.SetActive(false);
                    }
                    break; 
                case ChatChannelType.Private:                                        
                    if (togglePrivateNew.gameObject.activeSelf != isShow)
                    {
                        togglePrivateNew.gameObject.SetActive(isShow);
                    }
                    break;
                case ChatChannelType.Guild:                    
                    if (toggleGuildNew.gameObject.activeSelf != isShow)
                    {
                        toggleGuildNew.gameObject.SetActive(isShow);
                    }
                    break;
                case ChatChannelType.Current:                    
                    if (toggleCurrentNew.gameObject.activeSelf != isShow)
                    {
                        toggleCurrentNew.gameObject.SetActive(isShow);
                    }
                    break;
                default:
                    // Play-mode channels share one dot; other unmatched types are ignored.
                    if (ChatHelpfulUtil.IsPlayMode(msgType))
                    {
                        if (togglePlayModeNew.gameObject.activeSelf != isShow)
                            togglePlayModeNew.gameObject.SetActive(isShow);
                    }
                    break;
            }
        }
        void showMsgToRead(ChatChannelType msgType)
        {
            int unReadMsgs = Chat_MsgDataPool.Instance.GetMsgToRead(msgType);
            // When the list's scroll is locked, the pool is enlarged and unread messages are
            // announced. Otherwise the pool size is restored, and the banner, the dot and the
            // unread count are cleared.
            if (msgList.IsLockScrollView) {
                //增加缓冲区大小，为了切换聊天面板显示未读消息
                Chat_MsgDataPool.Instance.RaisePoolSize();
                // With zero unread while locked, the banner is left in its current state.
                if(unReadMsgs > 0)
                {
                    msgToReadContainer.gameObject.SetActive(true);
                    int maxUnReadMsgs = 99;
                    // Counts above 99 show as "99+". Example: 120 gives "99+", while 5 gives "5".
                    int tempVar = Mathf.Min(unReadMsgs,maxUnReadMsgs);
                    string unReadString = tempVar != unReadMsgs ? tempVar + "+" : unReadMsgs.ToString();
                    this.msgToRead.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Chat_MsgToRead"), unReadString);
                    showSmallRedPoint(msgType, true);
                }
            }
            else {
                //恢复池子大小
                Chat_MsgDataPool.Instance.RestoredPoolSize();
                if (msgToReadContainer.gameObject.activeSelf)
                    msgToReadContainer.gameObject.SetActive(false);
                showSmallRedPoint(msgType, false);
                if (unReadMsgs != 0)
                    Chat_MsgDataPool.Instance.ClearMsgToRead(msgType);
            }
        }

        public void addMsg(ChatChannelType msgType, ChannelMsgDefine define)
        {
            if (msgType == _channelType)
            {
                //先存好每个msg的info，否则UIMgr是异步获取的，可能会导致所有的newitem的时候，uimsg使用同一个info
                ChannelMsgDefine uiInfo = define.Clone();
                // Messages for other channels only light that channel's dot.
                Singleton<ChatMsgGameObjectPool>.Instance.SpawnMsg(define, (uiMsg) => {

                    setupMsg(uiMsg, uiInfo);
                    msgList.UpdateUI();
                    showMsgToRead(msgType);

                });
            }
            else
            {
                showSmallRedPoint(msgType, true);
            }
        }
        
        public void DelMsg(UIChatMsg msg)
        {
            if (msgList == null)
                return;
            msgList.DelMsg(msg);
        }

        protected void setupMsg(UIChatMsg msg, ChannelMsgDefine uiInfo)
        {
            // The message width is limited to the visible clip width of the message panel; -1 is
            // passed as the height.
            msg.LimitSize = new Vector2(msgList.MsgPanel.baseClipRegion.z, -1);

            msgList.Add(msg);
            if (msg is UIChatPlayerMsg)
            {
                UIChatPlayerMsg playerMsg = msg as UIChatPlayerMsg;
                
                // Head clicks are wired only for other players' messages. Removing the handler
                // before adding it keeps an object that is set up more than once from getting two
                // handlers.
                if (playerMsg.MsgDefine.m_PlayerId != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                {
                    playerMsg.OnHeadClick -= onMsgPlayerClick;
                    playerMsg.OnHeadClick += onMsgPlayerClick;
                }
            }
        }

        protected void onMsgPlayerClick(UIChatMsg msg, UISprite sprite)
        {
            _curPlayerId = msg.MsgDefine.m_PlayerId;
            _curPlayerName = msg.MsgDefine.m_PlayerName;
            _curZoneId = msg.MsgDefine.m_ServerId;

            // The popup anchor is the sprite's position moved by half its width along its local
            // right axis, converted to world space. Example: width 80 moves it 40 local units
            // right.
            Vector3 _vPos = sprite.transform.position + sprite.transform.TransformVector(Vector3.right * sprite.width * 0.5f);

            this.playerWindow.SetShow(_vPos, _curPlayerId, _curZoneId, msg.MsgDefine.m_GuildId, _curPlayerName);
            this.playerWindow.gameObject.SetActive(true);

            // Every popup action routes to dismissPlayerDetailWindow, and the bool it passes
            // decides whether the chat screen closes as well.
            playerWindow.OnAddFriendCallback = dismissPlayerDetailWindow;
            playerWindow.OnDetailCallback = dismissPlayerDetailWindow;
            playerWindow.OnSendPrivateCallback = dismissPlayerDetailWindow;
            playerWindow.OnGuildInviteCallback = dismissPlayerDetailWindow;
            playerWindow.OnReportCallback = dismissPlayerDetailWindow;
            playerWindow.OnBlackListCallback = dismissPlayerDetailWindow;
            playerWindow.OnPvpInviteCallback = dismissPlayerDetailWindow;
            
            _isShowPlayerDetail = true;
        }
        protected void dismissPlayerDetailWindow(bool res)
        {
            this.playerWindow.gameObject.SetActive(false);
            _isShowPlayerDetail = false;

            // True closes the chat screen too; false, as from clicks and drags, only hides the
            // popup.
            if (res)
            {
                onDismissChat();
            }
        }

        public void OnDestroy()
        {
            msgList.Clear();
            // Restores the message pool size that showMsgToRead may have raised, and removes the
            // camera handlers in case onDismissChat never ran.
            Chat_MsgDataPool.Instance.RestoredPoolSize();
            UICamera.onClick -= onCameraClickEvent;
            UICamera.onDrag -= onCameraDragEvent;
        }
    }
