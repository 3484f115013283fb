/*
 * Holds the queues and on-screen widgets for chat announcements as a lazily created singleton:
 * system broadcasts, super speaker messages and plain speaker messages. InsertSystemMsg and
 * InsertSpeakerMsg order the lists. ChatNoticeView reads the heads each frame, calls ShowSystem or
 * ShowSuperSpeaker, and then calls DeleteCurr and Hide methods to advance. In the system and super
 * speaker lists, index 0 is the item on screen, and inserts into a non-empty list never go before
 * it. Widgets are loaded asynchronously on first show and destroyed on hide or clear. Pause and
 * Resume, keyed by string, switch super speakers off and on.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatSpeakerPool
{
    private static ChatSpeakerPool m_Instance = null;

    private const string m_SystemPrefabStr = "Custom/Chat/Prefabs/Chat_Broadcast";

    public const string SpekaerPrefabPath = "Custom/Chat/Prefabs/ChatSpeakerMsg";

    public const string SuperSpekaerPrefabPath = "Custom/Chat/Prefabs/ChatSuperSpeakerMsg";

    public List<ChatSystemMsgDefine> systemMsgDatas = new List<ChatSystemMsgDefine>();
    public List<ChatSpeakerMsgDefine> SuperSpeakerMsgs = new List<ChatSpeakerMsgDefine>();
    public List<ChatSpeakerMsgDefine> SpeakerMsgs = new List<ChatSpeakerMsgDefine>();

    public GameObject SystemGo;
    public Chat_Broadcast m_broadcast;

    private UIChatSpeakerMsg _uiSuperSpeakerMsg;

    //消息刷新
    private static ChatNoticeInstance _noticeViewInstance;
    protected bool _isDisableSuperSpeaker = false;

    /// <summary>
    /// Keys of callers that currently have super speakers paused; new super speaker messages are
    /// refused while any key is present.
    /// </summary>
    protected HashSet<string> _listDisableSuperSpeaker = new HashSet<string>();

    public static ChatSpeakerPool Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ChatSpeakerPool();
                _noticeViewInstance = ChatNoticeInstance.Instance;
            }
            return m_Instance;
        }
    }

    public UIChatSpeakerMsg UISuperSpeakerMsg
    {
        get { return _uiSuperSpeakerMsg; }
    }

    public void Pause(string key)
    {
        // Each key holds at most one pause. A repeated key is logged as an error and ignored, so a
        // single Resume still releases it.
        if (_listDisableSuperSpeaker.Contains(key))
        {
            D.LogError("重复屏蔽超级喇叭，逻辑有问题，修改去。key : " + key);
            return;
        }
        _listDisableSuperSpeaker.Add(key);
        if (_listDisableSuperSpeaker.Count >= 1)
        {
            // Setting the flag from false to true clears the queued super speakers and destroys
            // their widget; see the setter.
            IsDisableSuperSpeaker = true;
        }
    }   

    public void Resume(string key)
    {
        if (_listDisableSuperSpeaker.Contains(key))
        {
            _listDisableSuperSpeaker.Remove(key);
        }

        // Re-enables only once no keys remain. For example, Pause("a") then Pause("b") then
        // Resume("a") keeps super speakers off, and Resume("b") turns them on.
        if (_listDisableSuperSpeaker.Count <= 0)
        {
            IsDisableSuperSpeaker = false;
        }
    }

    protected bool IsDisableSuperSpeaker
    {
        get { return _isDisableSuperSpeaker; }
        set 
        {
            // Clearing happens only on the false-to-true edge, so further pauses while already
            // disabled do not clear again.
            if (!_isDisableSuperSpeaker && value)
            {
                ClearSuperSpeakerMsgs();
            }
            _isDisableSuperSpeaker = value;
        }
    }

    public void InsertSystemMsg(ChatSystemMsgDefine msg)
    {
        if (systemMsgDatas.Count == 0)
        {
            systemMsgDatas.Add(msg);
        }
        else //插队
        {
            // A priority 0 message goes to index 1, right behind the message on screen, and the
            // notice instance is then asked to replace the current message.
            if (msg.Priority == 0)
            {
                systemMsgDatas.Insert(1, msg);
                _noticeViewInstance.ReplaceSystemMsg();
            }
            else
            {
                // Other messages go before the first waiting entry with a higher Priority value,
                // after any entries of equal value. Index 0 is skipped because it is on screen.
                // For example, waiting priorities [shown, 1, 1, 3] and a new priority 2 stop the
                // loop at i = 3.
                int i = 1;
                for (i = 1; i < systemMsgDatas.Count; i++)
                {
                    if (systemMsgDatas[i].Priority > msg.Priority)
                    {
                        break;
                    }
                }
                systemMsgDatas.Insert(i, msg);
            }
        }

    }

    public void ShowSystem(ChatSystemMsgDefine trumpetObj, Transform parent)
    {
        string msg = trumpetObj.Msg;
        msg = ChatHelpfulUtil.AddSystemIcon(msg);

        // The first show loads the prefab asynchronously. The formatted text is captured by the
        // callback and built once the instance exists; until then SystemGo and m_broadcast stay
        // null.
        if (SystemGo == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(m_SystemPrefabStr, (_obj, data) =>
            {
                SystemGo = GameObject.Instantiate(_obj);
                m_broadcast = SystemGo.GetComponent<Chat_Broadcast>();
                SystemGo.transform.SetParent(parent, false);
                SystemGo.SetActive(true);

                Chat_MsgItemNotice_Info _item = Chat_MsgItemGenerator_Notice.Generate(msg,  m_broadcast.playItem,"item");
                m_broadcast.startShow();
            });
        }
        else
        {
            // On reuse, old children under playItem are removed first so that only one scrolling
            // item remains.
            ClearCurrSystem();
            Chat_MsgItemNotice_Info _item = Chat_MsgItemGenerator_Notice.Generate(msg,  m_broadcast.playItem, "item");
            m_broadcast.startShow();
        }
    }

    //清除当前正在播放的消息
    protected void ClearCurrSystem()
    {
        D.Log("----------ClearCurrSystem");
        if (SystemGo != null)
        {
            //由于飘过的效果很难区分时否立刻删除之前的信息，于是采坑，暴力把之前的全删掉，永远保持一条
            if (m_broadcast.playItem)
            {
                // Children are destroyed from the last index down because DestroyImmediate removes
                // each one from the hierarchy at once, which shifts the indices of later children.
                for (int i = m_broadcast.playItem.childCount - 1; i >= 0; i--)
                {
                    GameObject.DestroyImmediate(m_broadcast.playItem.GetChild(i).gameObject);
                }
            } 
        }
    }

    public void DeleteCurrSystem()
    {
        D.Log("----------DeleteCurrTrumpet");
        ClearCurrSystem();
        if (systemMsgDatas.Count >= 1) //便于渐变时进行消息替换
        {
            systemMsgDatas.RemoveAt(0);
        }
    }

    public void HideSystem()
    {
        if (SystemGo != null)
        {
            // Both references are cleared with the object, so the next ShowSystem takes the load
            // path again.
            GameObject.DestroyImmediate(SystemGo);
            SystemGo = null;
            m_broadcast = null;
        }
    }

    public void InsertSpeakerMsg(ChatSpeakerMsgDefine speakerMsg)
    {

        // Big speaker messages are queued only while the mini chat is visible; otherwise they are
        // dropped.
        if (speakerMsg.GetSpeakerType() == ChatSpeakerType.BigSpeaker) 
        {
            if (UIBottomWidget.Current.ChatMiniVisable)
            {
                SpeakerMsgs.Add(speakerMsg);
            }
        }
        else if (speakerMsg.GetSpeakerType() == ChatSpeakerType.SuperSpeaker && !IsDisableSuperSpeaker && Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.CommonRace)
        {//when in scene CommonRace it won't  receive ring message.
            int selfId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
            // A message counts as own when the local player sent it or is its recipient.
            speakerMsg.isOwnSuperRing = selfId == speakerMsg.PlayerId || selfId == speakerMsg.toPlayerId; 
            // An own super ring goes right after the one on screen, ahead of other players'
            // messages. FindIndex looks for the first entry not involving the local player: 0
            // means the head is someone else's, -1 means all are own so it is appended; anything
            // above 0 inserts it before that first entry.
            if (speakerMsg.isOwnSuperRing && speakerMsg.isSuperRing && ChatSpeakerPool.Instance.SuperSpeakerMsgs.Count > 1)
            {
                int index = SuperSpeakerMsgs.FindIndex((ChatSpeakerMsgDefine tempMsg) => { return !(tempMsg.PlayerId == selfId || tempMsg.toPlayerId == selfId); });

                if (index == 0)
                {
                    SuperSpeakerMsgs.Insert(1, speakerMsg);
                }
                else if (index>0)
                {
                    // For example, entries [own, own, other, own] give index 2, so the new own
                    // message lands at index 2, ahead of the first message from another player.
                    SuperSpeakerMsgs.Insert(index, speakerMsg);
                }
                else
                {
                    SuperSpeakerMsgs.Add(speakerMsg);
                }
            }
            else
            {
                // A message that is not own or not a super ring is appended, and so is any message
                // while the list holds one entry or none.
                SuperSpeakerMsgs.Add(speakerMsg);
            }
        }
    }

    public void ShowSuperSpeaker(ChatSpeakerMsgDefine msg, Transform parent)
    {
        // As with ShowSystem, the first call loads the prefab and assigns msg inside the callback;
        // later calls rebuild the existing widget in place.
        if (_uiSuperSpeakerMsg == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(SuperSpekaerPrefabPath, (objInt, data) =>
            {
                GameObject obj_Speaker = GameObject.Instantiate(objInt);
                _uiSuperSpeakerMsg = obj_Speaker.GetComponent<UIChatSpeakerMsg>();
                _uiSuperSpeakerMsg.transform.SetParent(parent, false);
                _uiSuperSpeakerMsg.MsgDefeine = msg;
                _uiSuperSpeakerMsg.ReBuild();
            });
        }
        else
        {
            _uiSuperSpeakerMsg.MsgDefeine = msg;
            _uiSuperSpeakerMsg.ReBuild();
        }
        D.LogWarning("======== 收到喇叭 Id = " + msg.ringId + "\tMsg = " + msg.customMsg);
        // Global_Ring_Show is sent only for messages with customMsg text. It is sent at once, even
        // while the widget is still loading.
        if (!string.IsNullOrEmpty(msg.customMsg))
        {
            Singleton<EventSpace.EventDispatcher>.Instance.SendEvent<ChatSpeakerMsgDefine>(EventSpace.EventConstant.Global_Ring_Show, msg);
        }
    }

    public void DeleteCurrSuperSpeaker()
    {
        D.Log("----------DeleteCurrSpeaker");
        // The head is removed only while a widget exists, so without one the queue does not
        // advance.
        if (_uiSuperSpeakerMsg != null)
        {
            _uiSuperSpeakerMsg.DeleteMsgItem();
            if (SuperSpeakerMsgs.Count >= 1) //便于渐变时进行消息替换
            {
                SuperSpeakerMsgs.RemoveAt(0);
            }
        }
    }

    public void HideSuperSpeaker()
    {
        if (_uiSuperSpeakerMsg != null)
        {
            GameObject.DestroyImmediate(_uiSuperSpeakerMsg.gameObject);
            _uiSuperSpeakerMsg = null;
            // Global_Ring_Hide is sent only when a widget was actually destroyed here.
            Singleton<EventSpace.EventDispatcher>.Instance.SendEvent(EventSpace.EventConstant.Global_Ring_Hide);
        }
    }

    public void ClearSpeakerMsgs()
    {
        D.Log("----------ClearSpeakerMsgs");
        if (SpeakerMsgs != null) 
        {
            SpeakerMsgs.Clear();
        }
    }


    public void ClearSuperSpeakerMsgs()
    {
        D.Log("----------ClearSuperSpeakerMsgs");
        // Empties the queue and destroys the widget directly, without sending Global_Ring_Hide,
        // then resets the view's showing flag so a later message is shown fresh.
        if (SuperSpeakerMsgs != null)
        {
            SuperSpeakerMsgs.Clear();
        }
        if (_uiSuperSpeakerMsg != null)
        {
            GameObject.DestroyImmediate(_uiSuperSpeakerMsg.gameObject);
            _uiSuperSpeakerMsg = null;
        }
        if (_noticeViewInstance != null && _noticeViewInstance.NoticeView != null)
        {
            _noticeViewInstance.NoticeView.ClearSuperSpeakerMsg();
        }
    }

    //清除当前正在播放的消息
    public void DeleteCurrSpeaker()
    {
        D.Log("----------DeleteCurrSpeaker");

        if (SpeakerMsgs.Count >= 1) //便于渐变时进行消息替换
        {
            SpeakerMsgs.RemoveAt(0);
        }
    }

    public void ClearSystemMsgs()
    {
        D.Log("----------ClearSystemMsgs");
        if (systemMsgDatas != null)
        {
            systemMsgDatas.Clear(); 
        }
        if (SystemGo != null)
        {
            GameObject.DestroyImmediate(SystemGo); //所有的消息删掉
        }
        SystemGo = null;
        m_broadcast = null;
        // The references are cleared even if nothing was destroyed. The view's ReplaceSystem then
        // finds an empty queue and runs hideSystem, which clears its showing flag.
        if (_noticeViewInstance != null && _noticeViewInstance.NoticeView != null)
        {
            _noticeViewInstance.NoticeView.ReplaceSystem();
        }
    }

    public void ClearAllMsgs()
    {
        D.Log("----------ClearAllMsgs");
        ClearSpeakerMsgs();
        ClearSuperSpeakerMsgs();
        ClearSystemMsgs();
    }

    //接口，判断当前喇叭是否正在播放
    public bool IsShowSystemMsg()
    {
        if (m_broadcast == null)
        {
            return false;
        }
        // Before the prefab finishes loading, m_broadcast is null, so this returns false even
        // while a message is queued.
        return !m_broadcast.isEnd;
    }

}
