/*
 * Central chat controller and singleton. It owns the network receiver for the chat protocol and
 * sends each incoming channel, speaker and system message to the private chat, the current-room
 * receiver, the bottom bar, the message pool and the main chat view. Building it loads cached
 * player names and quick phrases, then reports the module ready. It keeps a local blacklist that
 * the server pushes in full and that is then edited one id at a time. Speaker requests queue
 * callbacks, and the matching server reply runs all of them at once. ResetReceiver must run before
 * any network chat traffic arrives, because until then m_ChatReceiver is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ChatSystem
{
    #region 数据成员
    /// <summary>
    /// 聊天模块的接收者对象
    /// </summary>
    public Chat_NetReceive m_ChatReceiver;

    /// <summary>
    /// 黑名单列表，高频访问，服务器主动更新，不需要每次向服务器去请求
    /// </summary>
    private HashSet<int> _blackList = new HashSet<int>();

    /// <summary>
    /// 发送消息，请求广播列表后的回执
    /// </summary>
    private List<Action> _updateSpeakerListCallBacks = new List<Action>();

    /// <summary>
    /// 发送小喇叭后的回执
    /// </summary>
    private List<Action> _sendSpeakerMsgCallBacks = new List<Action>();

    #endregion
    #region 数据接口
    /// <summary>
    /// 构造函数，防止外部构造
    /// </summary>
    private ChatSystem()
    {
        init();
    }
    #endregion

    #region 单件模式 和 清理单例对象
    /// <summary>
    /// Created lazily by GetInstance. Clear only drops this reference, so the next GetInstance
    /// builds a new instance and runs init again.
    /// </summary>
    private static ChatSystem m_Instance = null;

    public static ChatSystem GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new ChatSystem();
        }
        return m_Instance;
    }

    public void Clear()
    {
        m_Instance = null;
    }
    #endregion

    /// <summary>
    /// Runs once for each instance, inside the private constructor.
    /// </summary>
    private void init()
    {
		ChatPlayerNameTemp.Instance.LoadFromDisk();
        ChatQuickManager.GetInstance().InitData();

        MaintenanceAnnounce.Instance.SendThisModuleReady();
    }

    /// <summary>
    /// 重置聊天接收器的状态
    /// </summary>
    public void ResetReceiver()
    {
        //已经创建了实例了
        if (m_ChatReceiver != null)
        {
            //清理服务器侧的所有状态
            m_ChatReceiver.Release();
            //取消网络模块的接收器注册
            Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver((NetConfig.PTL_MAIN)ChatModule.ProtocolMain, m_ChatReceiver);
            // The old receiver is released and unregistered before it is replaced, so the network
            // module never holds two chat receivers.
            m_ChatReceiver = null;
        }

        // Pending speaker callbacks belong to the old connection, so they are dropped here and
        // cannot fire on a later reply.
        if (_updateSpeakerListCallBacks != null)
        {
            _updateSpeakerListCallBacks.Clear();
        }

        if (_sendSpeakerMsgCallBacks != null)
        {
            _sendSpeakerMsgCallBacks.Clear();
        }

        m_ChatReceiver = new Chat_NetReceive();
        m_ChatReceiver.Init();

        //事件字典处理
        m_ChatReceiver.m_ChannelMsg_Event -= new ChannelMsg_Delegate(RecvOK_Func);
        // Removing the handler before adding it keeps exactly one subscription for each handler.
        m_ChatReceiver.m_ChannelMsg_Event += new ChannelMsg_Delegate(RecvOK_Func);

        m_ChatReceiver.m_SendChannelMsgOK_Event -= new SendChannelMsgOK_Delegate(SendOK_Func);
        m_ChatReceiver.m_SendChannelMsgOK_Event += new SendChannelMsgOK_Delegate(SendOK_Func);

        //register
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver((NetConfig.PTL_MAIN)ChatModule.ProtocolMain, m_ChatReceiver);
    }

    private void RegisterReceiver()
    {
        Singleton<ModuleReceiveManager>.Instance.RegisterReceiver((NetConfig.PTL_MAIN)ChatModule.ProtocolMain, m_ChatReceiver);
    }

    private void UnregisterReceiver()
    {
        Singleton<ModuleReceiveManager>.Instance.UnregisterReceiver((NetConfig.PTL_MAIN)ChatModule.ProtocolMain, m_ChatReceiver);
    }

    /// <summary>
    /// A send confirmation goes to both the main chat view and the private chat view.
    /// </summary>
    private void SendOK_Func()
    {
        ChatMain.GetInstance().eventSendOK();
        ChatPrivateMain.GetInstance().eventSendOK();
    }

    /// <summary>
    /// Order of steps: cast the message, drop discarded messages, preload, classify the channel,
    /// route it to the channel's own receiver, then push it to the bottom bar, the pool and the
    /// main view, and finally play sounds.
    /// </summary>
    private void RecvOK_Func(object msgData)
    {  
        ChannelMsgDefine msg = msgData as ChannelMsgDefine;
        if (msg == null) { return; }

        if (ChatHelpfulUtil.WillDiscardChatMsg(msg)) { return; }

        ChatHelpfulUtil.PreLoadChatMsg(msg);

        ChatChannelType channelType = ChatHelpfulUtil.GetChatChannelType(msg);

        #region 私聊消息就反馈给私聊
        if (channelType == ChatChannelType.Private)
        {
            int myId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;

            if (msg.m_ToPlayerId == myId)
            {
                ChatPlayerNameTemp.Instance.PushMsgName(msg.m_PlayerId, msg.m_PlayerName);

                ChatPrivate_MsgDataPool.GetInstance().addFriend(msg, msg.m_PlayerId, msg.m_PlayerName, msg.m_ServerId);
                ChatPrivateMain.GetInstance().addMsg(msg, msg.m_PlayerId);
            }
            else if (msg.m_PlayerId == myId)
            {
                ChatPlayerNameTemp.Instance.PushMsgName(msg.m_ToPlayerId, msg.m_ToPlayerName);

                int zoneId = msg.m_ServerId;
                if (ChatPrivateMainStatusUI.GetInstance().DicPrivateServer.ContainsKey(msg.m_ToPlayerId))
                {
                    zoneId = ChatPrivateMainStatusUI.GetInstance().DicPrivateServer[msg.m_ToPlayerId];
                }

                ChatPrivate_MsgDataPool.GetInstance().addFriend(msg, msg.m_ToPlayerId, msg.m_ToPlayerName, zoneId);
                ChatPrivateMain.GetInstance().addMsg(msg, msg.m_ToPlayerId);
            }
        }
        #endregion
        #region 当前消息发送到组队频道的接收器
        else if (channelType == ChatChannelType.Current)
        {
            // Current and LoverRoom messages both go to the current-room receiver after the
            // loading mask is dismissed.
            Loading.DismissSimple();    //屏蔽调遮罩
            ChatCurrent_MsgReceiver.GetInstance().PushCurrentMsg(msg);
        }
        else if (channelType == ChatChannelType.LoverRoom)
        {
            Loading.DismissSimple();
            ChatCurrent_MsgReceiver.GetInstance().PushCurrentMsg(msg);
        }
        #endregion

        // The bottom bar only exists from the Main scene onward. Scenes with a lower id skip
        // it.
        if (Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
            UIBottomWidget.Current.AddMsg(channelType, msg.GetMiniStr());

        // Every message that passes the discard check reaches the pool and the main view, private
        // ones included.
        Chat_MsgDataPool.Instance.PushMsg(channelType, msg);
        ChatMain.GetInstance().addMsg(channelType, msg);

        // The two sound checks are independent. A message from me plays the send sound, and a
        // message addressed to me plays the new-message sound.
        if (msg.m_PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
        {
            Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_xiaoxifasong", null, -1f);
        }

        if (msg.m_ToPlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
        {
            Singleton<SoundUtily>.Instance.PlaySound("Audio/Sounds/sound_xinxiaoxi", null, -1f);
        }
    }

    /// <summary>
    /// 接受黑名单
    /// </summary>
    /// <param name="friends"></param>
    public void ReceiveBlackList(List<int> friends)
    {
        // The server's list replaces the local one completely. Duplicate ids in the list collapse
        // into one entry.
        _blackList.Clear();
        int count = friends.Count;
        for (int i = 0; i < count; i++)
        {
            if (!_blackList.Contains(friends[i]))
            {
                _blackList.Add(friends[i]);
            }
        }
    }

    /// <summary>
    /// 加入黑名单
    /// </summary>
    /// <param name="id">玩家ID</param>
    public void AddBlackList(int id)
    {
        // Adding an id already present does nothing, and so does removing an id that is absent.
        if (!_blackList.Contains(id))
        {
            _blackList.Add(id);
        }
    }

    /// <summary>
    /// 移除黑名单
    /// </summary>
    /// <param name="id">玩家ID</param>
    public void RemoveBlackList(int id)
    {
        if (_blackList.Contains(id))
        {
            _blackList.Remove(id);
        }
    }

    /// <summary>
    /// 是否在黑名单中
    /// </summary>
    /// <param name="id">玩家ID</param>
    public bool IsInBlackList(int id)
    {
        return _blackList.Contains(id);
    }

    #region 特殊频道的加入和退出

    /// <summary>
    /// 加入比赛房间频道
    /// </summary>
    /// <param name="roomId">比赛房间的ID</param>
    public void JoinChannel_SeasonRoom(int roomId)
    {
        Chat_ChannelLogic.Instance.JoinChannel_SeasonRoom(roomId);
    }

    /// <summary>
    /// 退出比赛房间频道
    /// </summary>
    public void QuitChannel_SeasonRoom()
    {
        Chat_ChannelLogic.Instance.QuitChannel_Room();
    }

    /// <summary>
    /// 加入公会频道
    /// </summary>
    public void JoinGuildChannel()
    {
        JoinChannelDefine msgDefine = new JoinChannelDefine();
        msgDefine.m_PlayerID = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        msgDefine.m_PlayerName = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerName;

        // Players with no guild id above zero send no join request. The channel name is "guild_"
        // followed by the id, for example "guild_42".
        int guildID = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.GuildID;
        if (guildID > 0)
        {
            msgDefine.m_ChannelStr = "guild_" + guildID;
            Chat_NetSender.JoinChannel(msgDefine);
        }
    }

    /// <summary>
    /// 退出公会频道
    /// </summary>
    /// <param name="guildID"></param>
    public void QuitGuildChannel(int guildID)
    {
        // Ids of zero or below are ignored, which matches the join rule.
        if (guildID <= 0)
        {
            return;
        }
        QuitChannelDefine msg = new QuitChannelDefine();
        msg.m_PlayerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        msg.m_ChannelStr = "guild_" + guildID;
        Chat_NetSender.QuitChannel(msg);
    }

    /// <summary>
    /// 加入PVP类型的房间
    /// </summary>
    /// <param name="roomId">房间的ID</param>
    public void joinChannel_PVP(int roomId)
    {
        Chat_ChannelLogic.Instance.JoinChannel_PVPRoom(roomId);
    }

    /// <summary>
    /// 退出PVP类型的房间
    /// </summary>
    public void quitChannel_PVP()
    {
        Chat_ChannelLogic.Instance.QuitChannel_Room();
    }

    public void JoinChannel_LoverRoom(int roomId)
    {
        // The bottom bar locks to the LoverRoom channel while in the room and is unlocked on quit.
        // Both checks tolerate a missing bar.
        if (UIBottomWidget.Current != null)
        {
            UIBottomWidget.Current.LockMsgType(ChatChannelType.LoverRoom);
        }
        Chat_ChannelLogic.Instance.JoinChannel_LoveRoom(roomId);
    }

    public void QuitChannel_LoverRoom()
    {
        if (UIBottomWidget.Current != null)
        {
            UIBottomWidget.Current.UnLockMsgType(ChatChannelType.LoverRoom);
        }
        Chat_ChannelLogic.Instance.QuitChannel_Room();
    }
 
    /// <summary>
    /// 添加滚动系统消息
    /// </summary>
    public void AddRollSystemMsg(AnnounceData msgData)
    {
        // Builds a packet with the system sub-protocol and feeds it straight to the local
        // receiver, as if the server had sent it. Nothing goes over the network.
        NetModule.NetPacket netPacket = new NetModule.NetPacket();
        netPacket.protocolMain = (int)ChatModule.ProtocolMain;
        netPacket.protocolSub = (int)ChatProtocol.ChatSubProtocol_System;

        netPacket["msg"] = msgData.m_msg;
        netPacket["priority"] = msgData.Priority;
        // The extra channel ids are copied into a new list, so the packet does not share msgData's
        // list.
        if (msgData.ExtraChannelIDs != null)
            netPacket["extraChannelIds"] = new List<int>(msgData.ExtraChannelIDs);
        else
            netPacket["extraChannelIds"] = null;

        // Before ResetReceiver has created a receiver, the announcement is silently dropped.
        if (m_ChatReceiver != null)
            m_ChatReceiver.Process(netPacket);
    }

    #endregion
    #region 小喇叭相关操作

    /// <summary>
    /// 通知服务器更新广播列表
    /// </summary>
    public void RequestUpdateSpeakerList(Action callback)
    {
        // The request goes out first and the callback is queued after it. One server reply then
        // fires every callback queued up to that point.
        Chat_NetSender.UpdateSpeakerList();
        _updateSpeakerListCallBacks.Add(callback);
    }

    /// <summary>
    /// 发送小喇叭消息
    /// </summary>
    public void SendSpeakerMsg(int itemId, int guildId, string msg, int zoneid, int roomid, string password, RoomMode roomMode, GameMode gameMode, RoomChannel channel, int roomLevel, Action callback)
    {
        Chat_NetSender.UseSpeaker(itemId, guildId, msg, roomid, password, roomMode, gameMode, channel, roomLevel, zoneid);
        _sendSpeakerMsgCallBacks.Add(callback);
    }

    /// <summary>
    /// 接收服务器广播列表
    /// </summary>
    /// <param name="speakers"></param>
    public void ReceiveSpeakerList(List<ChatSpeakerDefine> speakers)
    {
        // The main chat view gets the new list before any callback runs, so callbacks can read it.
        ChatMain.GetInstance().SpeakerList = speakers;
        for (int i = 0; i < _updateSpeakerListCallBacks.Count; i++)
        {
            if (_updateSpeakerListCallBacks[i] != null)
            {
                _updateSpeakerListCallBacks[i]();
            }
        }
        _updateSpeakerListCallBacks.Clear();
    }

    /// <summary>
    /// 收到服务器反馈：使用喇叭的回复
    /// </summary>
    /// <param name="rtCode"></param>
    public void ReceiveUseSpeaker(int rtCode)
    {
        D.Log("Receive Use Speaker");
        // Queued callbacks run in order, null entries are skipped, and the queue is emptied,
        // whatever rtCode is. The message box or log for codes 1 to 4 follows afterwards; other
        // codes show nothing.
        for (int i = 0; i < _sendSpeakerMsgCallBacks.Count; i++)
        {
            if (_sendSpeakerMsgCallBacks[i] != null)
            {
                _sendSpeakerMsgCallBacks[i]();
            }
        }
        _sendSpeakerMsgCallBacks.Clear();

        if (rtCode == 1)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Chat_NO_Authority"), MsgBoxType.OK_ONLY);
        }
        else if (rtCode == 2)
        {
            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("Chat_NO_Money"), MsgBoxType.OK_ONLY);
        }
        else if (rtCode == 3)
        {
            D.LogError("使用喇叭找不到配置，配置错误，检测配置表");
        }
        else if (rtCode == 4)
        {
            D.LogError("你被禁言了，年轻人");
        }
    }

    /// <summary>
    /// 收到喇叭消息推送
    /// </summary>
    /// <param name="msgData"></param>
    public void ReceiveSpeakerMsg(object msgData)
    {
        // The raw speaker message goes into ChatSpeakerPool before it is converted into a
        // ChannelMsgDefine for display. The converted copy is what the main view, the bottom bar
        // and the message pool receive.
        ChatSpeakerMsgDefine msg = msgData as ChatSpeakerMsgDefine;
        if (msg == null) { return; }

        // 如果是接收到玩家的大喇叭消息而且发送者在黑名单中，则不显示
        if (msg.GetSpeakerUseType() == ChatSpeakerUseType.Player && msg.GetSpeakerType() == ChatSpeakerType.BigSpeaker && ChatHelpfulUtil.IsInBlackList(msg.PlayerId))
        {
            return;
        }

        // 消息录入缓存池  SpeakerPool
        ChatSpeakerPool.Instance.InsertSpeakerMsg(msg);

        // 根据 SpeakerInfo 的ID 设置不同格式
        HornInfo hornInfo = HornInfo.GetById(msg.SpeakerId);

        // 对喇叭消息添加前缀
        ChannelMsgDefine channelMsg = new ChannelMsgDefine();
        channelMsg.m_PlayerId = msg.PlayerId;
        channelMsg.m_GuildLogo = msg.GuidLogo;
        channelMsg.m_PlayerName = msg.PlayerName;
        channelMsg.m_Rank = msg.RankLogo;
        channelMsg.m_VipLevel = msg.VipLevel;
        channelMsg.m_Msg = msg.Msg;
        channelMsg.m_PlayerSex = msg.Sex;
        channelMsg.m_GuildId = msg.GuildId;
        channelMsg.m_ServerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId;
        channelMsg.m_ChannelId = "1";
        channelMsg.m_NobleLevel = msg.NobleLevel;
        channelMsg.m_NobleGrade = msg.NobleGrade;
        channelMsg.QqPrivilegesPlayerInfo = msg.QqPrivilegesPlayerInfo;
        channelMsg.m_RoomInviteData = msg.RoomInvite;
        channelMsg.m_PlayerAvatar = msg.Avatar;
        // The horn config looked up by SpeakerId supplies the message background here, and for
        // player speakers the label colour as well.
        channelMsg.m_MagicBg = hornInfo.msgBg;

        // Use types other than Player and System leave the channel as None, yet the message is
        // still pushed.
        ChatChannelType channel = ChatChannelType.None;

        if (msg.GetSpeakerUseType() == ChatSpeakerUseType.Player)
        {
            channelMsg.m_Msg = ChatHelpfulUtil.AddColorStr(channelMsg.m_Msg, hornInfo.GetLabelHexColor());

            // A guild invitation takes precedence. A room invitation is added only when there is
            // no guild id and the invite's RoomId is above zero.
            if (channelMsg.m_GuildId > 0)
                channelMsg.m_Msg = ChatHelpfulUtil.AddGuildInvitation(channelMsg.m_Msg, channelMsg.m_GuildId);
            else if (channelMsg.m_RoomInviteData != null && channelMsg.m_RoomInviteData.RoomId > 0)
                channelMsg.m_Msg = ChatHelpfulUtil.AddPvpInvitation(channelMsg.m_Msg, channelMsg.m_RoomInviteData.RoomId, channelMsg.m_RoomInviteData.RoomMode,
                    channelMsg.m_RoomInviteData.GameMode, channelMsg.m_RoomInviteData.RoomChannel);

            channelMsg.m_Msg = ChatHelpfulUtil.AddSpeakerIcon(channelMsg.m_Msg, msg.SpeakerId);
            channelMsg.m_MsgType = (int)ChatMsgType.Speaker_Msg;
            // Player speakers are shown in the World channel as speaker messages. System speakers
            // are shown in the System channel as big-picture messages with only the icon added.
            channel = ChatChannelType.World;
        }
        else if (msg.GetSpeakerUseType() == ChatSpeakerUseType.System)
        {
            channelMsg.m_Msg = ChatHelpfulUtil.AddSpeakerIcon(channelMsg.m_Msg, msg.SpeakerId);
            channelMsg.m_MsgType = (int)ChatMsgType.BigPic_Msg;
            channel = ChatChannelType.System;
        }

        // 实际推送消息
        ChatHelpfulUtil.PreLoadChatMsg(channelMsg);
        ChatMain.GetInstance().addMsg(channel, channelMsg);

        if (Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
            UIBottomWidget.Current.AddMsg(channel, channelMsg.GetMiniStr());

        Chat_MsgDataPool.Instance.AddChannelMsgs(channel, channelMsg);
    }

    /// <summary>
    /// 收取系统消息
    /// </summary>
    /// <param name="msgData"></param>
    public void ReceiveSystemMsg(object msgData)
    {
        // System messages are ignored entirely in scenes below Main. This includes pool storage.
        ChatSystemMsgDefine msg = msgData as ChatSystemMsgDefine;
        if (msg == null) { return; }

        // 只显示内侧界面的消息
        if (Singleton<SceneManager>.Instance.CurrentScene.Id < SceneId.Main)
            return;

        // 存储到消息缓存池
        ChatSpeakerPool.Instance.InsertSystemMsg(msg);

        // 对系统消息添加前缀
        ChannelMsgDefine channelMsg = new ChannelMsgDefine();
        channelMsg.m_Msg = msg.Msg;
        channelMsg.m_ChannelId = "1";
        channelMsg.m_MsgType = (int)ChatMsgType.BigPic_Msg;

        // 实际推送消息
        ChatHelpfulUtil.PreLoadChatMsg(channelMsg);

        if (Singleton<SceneManager>.Instance.CurrentScene.Id >= SceneId.Main)
            UIBottomWidget.Current.AddMsg(ChatChannelType.System, channelMsg.GetMiniStr());

        Chat_MsgDataPool.Instance.AddChannelMsgs(ChatChannelType.System, channelMsg);
        ChatMain.GetInstance().addMsg(ChatChannelType.System, channelMsg);

        // Each extra channel id gets its own new message object, so one system message can show in
        // several channels.
        if (msg.ExtraChannelIDs == null)
            return;

        int count = msg.ExtraChannelIDs.Count;
        for (int i = 0; i < count; ++i)
        {
            int channelID = msg.ExtraChannelIDs[i];
            ChatChannelType channelType = ChatChannelType.None;

            // Only ids 1 to 4 map to channels. For example, ExtraChannelIDs [2, 9] adds a Guild
            // copy, then logs an error for 9 and skips it.
            if (channelID == 1)
                channelType = ChatChannelType.World;
            else if (channelID == 2)
                channelType = ChatChannelType.Guild;
            else if (channelID == 3)
                channelType = ChatChannelType.Current;
            else if (channelID == 4)
                channelType = ChatChannelType.LoverRoom;
            else
            {
                D.LogError("系统消息的额外频道返回错误, 额外频道：" + channelID);
                continue;
            }

            ChannelMsgDefine extraChannelMsg = new ChannelMsgDefine();
            extraChannelMsg.m_Msg = msg.Msg;
            extraChannelMsg.m_ChannelId = "1";
            extraChannelMsg.m_MsgType = (int)ChatMsgType.BigPic_Msg;
            ChatHelpfulUtil.PreLoadChatMsg(extraChannelMsg);
            Chat_MsgDataPool.Instance.AddChannelMsgs(channelType, extraChannelMsg);
            ChatMain.GetInstance().addMsg(channelType, extraChannelMsg);
        }
    }

    #endregion
}
