/*
 * Receives chat-protocol packets from the network layer and turns them into chat data for the rest
 * of the client. Process dispatches by sub-protocol: acknowledgements, speaker lists, private-chat
 * settings and private history are handled at once, while incoming channel, speaker and system
 * messages go through AddDelayProcess into three locked queues. MsgHandleFuntion is hooked to the
 * view's update by Init; it drains at most one entry per queue every 0.1 seconds and replays it
 * through DelayProcess, which parses the packet and raises the events or calls ChatSystem. Release
 * undoes Init and empties the queues, and ClearAllAction detaches the event listeners.
 */
using System.Collections.Generic;
using NetModule;
using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// 收网络消息
/// </summary>
public class Chat_NetReceive : IModuleReceive
{
    /// <summary>
    /// Minimum real-time gap in seconds between two drain passes of MsgHandleFuntion; since each
    /// pass takes at most one item per queue, each queue yields at most about ten messages per
    /// second.
    /// </summary>
    protected const float MsgProcessInterval = 0.1f;

    /// <summary>
    /// Pending channel messages, each stored as a MsgFunction holding its packet; AddDelayProcess
    /// fills it and MsgHandleFuntion drains it, and the lock statements keep a count check together
    /// with the dequeue or trim that follows it.
    /// </summary>
    protected Queue _listChatMsg = Queue.Synchronized(new Queue());
    /// <summary>
    /// Pending speaker broadcasts, capped and drained the same way as the channel queue.
    /// </summary>
    protected Queue _listSpeakerMsg = Queue.Synchronized(new Queue());
    /// <summary>
    /// Pending non-AdHoc system messages; draining this queue is also gated on the current scene
    /// and on whether a system message is already on show.
    /// </summary>
    protected Queue _listSystemChatMsg = Queue.Synchronized(new Queue());

    /// <summary>
    /// Starts at float.MinValue so the first MsgHandleFuntion call always passes the interval
    /// check, because realtimeSinceStartup minus this value is a huge positive number.
    /// </summary>
    protected float _lastMsgProcessTime = float.MinValue;

    /// <summary>
    /// Raised by Process on the send acknowledgements for channel, world and trumpet messages.
    /// </summary>
    public event SendChannelMsgOK_Delegate m_SendChannelMsgOK_Event;
    /// <summary>
    /// Raised once per parsed channel message in DelayProcess, and once per stored private message
    /// when the private history arrives.
    /// </summary>
    public event ChannelMsg_Delegate m_ChannelMsg_Event;
    /// <summary>
    /// Raised before m_ChannelMsg_Event for channel messages whose channel id matches the
    /// current-room pattern, so such messages reach both events.
    /// </summary>
    public event ChannelMsg_ForCurr_Delegate m_ChannelMsg_ForCurr_Event;

    /// <summary>
    /// A deferred call that lets the queues store a packet to be parsed later, on the update tick,
    /// rather than when it arrives; in this class MsgFuction is always DelayProcess.
    /// </summary>
    public class MsgFunction
    {
        public Action<NetModule.NetPacket> MsgFuction;
        public NetModule.NetPacket MsgPack;
    }

    /// <summary>
    /// Hooks the drain pass onto the view's update callback; if View is null at this point nothing
    /// is subscribed, and queued messages are not replayed until Init runs with a view present.
    /// </summary>
    public void Init()
    {
        if (Singleton<GlobalDelegate>.Instance.View != null)
        {
            Singleton<GlobalDelegate>.Instance.View.OnUpdate += MsgHandleFuntion;
        }
    }

    /// <summary>
    /// Clears pending Chat_Action callbacks, unhooks the update callback and drops every queued
    /// message; registered event listeners are left in place, and ClearAllAction removes those.
    /// </summary>
    public void Release()
    {
        Chat_Action.Instance.ClearActions();
        if (Singleton<GlobalDelegate>.Instance.View != null)
        {
            Singleton<GlobalDelegate>.Instance.View.OnUpdate -= MsgHandleFuntion;
        }
        if (_listChatMsg != null)
        {
            lock (_listChatMsg)
            {
                _listChatMsg.Clear();
            }
        }
        if (_listSpeakerMsg != null)
        {
            lock (_listSpeakerMsg)
            {
                _listSpeakerMsg.Clear();
            }
        }
        if (_listSystemChatMsg != null)
        {
            lock (_listSystemChatMsg)
            {
                _listSystemChatMsg.Clear();
            }
        }
    }

    /// <summary>
    /// Runs on each view update. Once the throttle lets it through, it takes the oldest entry from
    /// the system, then the speaker, then the chat queue, and invokes each one after releasing that
    /// queue's lock. Example: with the last pass at 0.98 seconds, calls at 1.00 and 1.05 give gaps
    /// of 0.02 and 0.07, both below 0.1, so nothing runs until a call at 1.08 or later.
    /// </summary>
    public void MsgHandleFuntion()
    {
        if ((Time.realtimeSinceStartup - _lastMsgProcessTime) < MsgProcessInterval)
        {
            return;
        }

        // The timestamp is taken before any message is handled, so the time spent in handlers
        // counts toward the next interval.
        _lastMsgProcessTime = Time.realtimeSinceStartup;
        //系统
        if (_listSystemChatMsg != null)
        {
            // System messages are held while the parent scene is CommonRace and ChatSpeakerPool
            // reports that a system message is showing; in every other case they drain one per
            // pass.
            if ((Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id == SceneId.CommonRace && !ChatSpeakerPool.Instance.IsShowSystemMsg()) ||
                (Singleton<SceneManager>.Instance.CurrentScene.ParentScene.Id != SceneId.CommonRace))
            {
                Chat_NetReceive.MsgFunction msgFunc = null;
                lock (_listSystemChatMsg)
                {
                    if (_listSystemChatMsg.Count != 0)
                    {
                        // The queue holds plain objects, so the as-cast yields null for anything
                        // that is not a MsgFunction, and the invoke below is then skipped.
                        msgFunc = _listSystemChatMsg.Dequeue() as Chat_NetReceive.MsgFunction;
                    }
                }
                if (msgFunc != null)
                {
                    msgFunc.MsgFuction.Invoke(msgFunc.MsgPack);
                }
            }
        }

        //喇叭
        if (_listSpeakerMsg != null)
        {
            Chat_NetReceive.MsgFunction msgFunc = null;
            lock (_listSpeakerMsg)
            {
                if (_listSpeakerMsg.Count != 0)
                {
                    msgFunc = _listSpeakerMsg.Dequeue() as Chat_NetReceive.MsgFunction;
                }
            }
            if (msgFunc != null)
            {
                msgFunc.MsgFuction.Invoke(msgFunc.MsgPack);
            }
        }

        //聊天
        if (_listChatMsg != null)
        {
            Chat_NetReceive.MsgFunction msgFunc = null;
            lock (_listChatMsg)
            {
                if (_listChatMsg.Count != 0)
                {
                    msgFunc = _listChatMsg.Dequeue() as Chat_NetReceive.MsgFunction;
                }
            }
            if (msgFunc != null)
            {
                msgFunc.MsgFuction.Invoke(msgFunc.MsgPack);
            }
        }
    }

    /// <summary>
    /// Parses a queued packet by sub-protocol and passes the result on: channel messages go to the
    /// events, and system and speaker messages go to ChatSystem. Any other sub-protocol does
    /// nothing. It is normally reached through the queues, but AddDelayProcess also calls it
    /// directly for AdHoc system messages.
    /// </summary>
    public void DelayProcess(NetModule.NetPacket pack)
    {
        switch (pack.protocolSub)
        {
            case Protocol.PROTOCOL_SUB_REPORT_CHANNELMSG:
                {
                    ChannelMsgDefine msgInfo = new ChannelMsgDefine();

                    string channelId = pack.GetField<string>("channelId");
                    string name = pack.GetField<string>("playerName");
                    int id = pack.GetField<int>("playerId");
                    int vipLevel = pack.GetField<int>("vipLevel");
                    int guildLogo = pack.GetField<int>("guildLogo");
                    int rankLogo = pack.GetField<int>("rankLogo");
                    string content = pack.GetField<string>("msg");
                    // The raw text goes through Protocol.getCurLangText before it is stored, so
                    // listeners receive the converted form.
                    content = Protocol.getCurLangText(content);

                    int type = pack.GetField<int>("msgType");

                    int sex = pack.GetField<int>("sex");
                    int zone = pack.GetField<int>("zoneid");

                    //avatar
                    if (pack.HasField("avatar", "DEFAULT"))
                    {
                        msgInfo.m_PlayerAvatar = pack.GetField<string>("avatar");
                    }

                    if (pack.HasField("nobleLevel", "DEFAULT"))
                    {
                        msgInfo.m_NobleLevel = pack.GetField<int>("nobleLevel");
                    }

                    if (pack.HasField("nobleGrade", "DEFAULT"))
                    {
                        msgInfo.m_NobleGrade = pack.GetField<int>("nobleGrade");
                    }

                    if (pack.HasField("qqVipInfo", "DEFAULT"))
                    {
                        msgInfo.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(pack.GetField<NetPacket>("qqVipInfo"));
                    }

                    // Message type 1 carries the recipient's name, VIP level and guild logo, which
                    // are copied onto msgInfo; for other types those fields stay at their
                    // defaults.
                    if (type == 1)
                    {
                        string toName = pack.GetField<string>("toPlayerName");
                        int toVip = pack.GetField<int>("toPlayerVipLvl");
                        int toGuild = pack.GetField<int>("toPlayerGuildLogo");
                        int toRank = pack.GetField<int>("toPlayerRankLogo");

                        msgInfo.m_ToPlayerName = toName;
                        msgInfo.m_ToVip = toVip;
                        msgInfo.m_ToGuild = toGuild;
                    }
                    // toId starts at -1 and is then replaced by the packet's toPlayerId value.
                    int toId = -1;
                    object ob = null;
                    if ((ob = pack.GetField<int>("toPlayerId")) != null)
                    {
                        toId = (int)ob;
                    }
                    // The timestamp arrives as an int field and is widened to long for m_DateTime.
                    long time = pack.GetField<int>("datetime");  

                    msgInfo.m_ChannelId = channelId;
                    msgInfo.m_PlayerName = name;
                    msgInfo.m_PlayerId = id;
                    msgInfo.m_Msg = content;
                    msgInfo.m_MsgType = type;
                    msgInfo.m_ToPlayerId = toId;
                    msgInfo.m_DateTime = time;
                    msgInfo.m_VipLevel = vipLevel;
                    msgInfo.m_GuildLogo = guildLogo;
                    msgInfo.m_Rank = rankLogo;
                    msgInfo.m_PlayerSex = sex;
                    msgInfo.m_ServerId = zone;

                    //寻找当前房间ID的
                    if (Chat_MsgItem_Regex.m_Regex_CurrChannel_Room.IsMatch(msgInfo.m_ChannelId))
                    {
                        if (m_ChannelMsg_ForCurr_Event != null)
                        {
                            m_ChannelMsg_ForCurr_Event(msgInfo);
                        }
                    }

                    // Only world (ALL) and trumpet messages read a color field, which is mapped
                    // through ChatHelpfulUtil.GetClientColorDefine; every other type keeps the
                    // default m_Color.
                    if (msgInfo.m_MsgType == ChatChannel.CHANNEL_MSG_ALL)
                    {
                        msgInfo.m_Color = ChatHelpfulUtil.GetClientColorDefine(pack.GetField<string>("color"));
                    }
                    else if (msgInfo.m_MsgType == ChatChannel.CHANNEL_MSG_TRUMPET)
                    {
                        msgInfo.m_Color = ChatHelpfulUtil.GetClientColorDefine(pack.GetField<string>("color"));
                    }

                    if (m_ChannelMsg_Event != null)
                    {
                        m_ChannelMsg_Event(msgInfo);
                    }
                }
                break;
            case Protocol.PROTOCOL_SUB_RECEIVE_SYSTEM:
                {
                    // System message fields are read with direct casts, so the packet must carry
                    // msg as a string, priority as an int and extraChannelIds as a List<int>, or
                    // the cast throws.
                    ChatSystemMsgDefine msgInfo = new ChatSystemMsgDefine();
                    msgInfo.Msg = (string)pack.GetField("msg");
                    msgInfo.Msg = Protocol.getCurLangText(msgInfo.Msg);
                    msgInfo.Priority = (int)pack.GetField("priority");
                    msgInfo.ExtraChannelIDs = (List<int>)pack.GetField("extraChannelIds");

                    ChatSystem.GetInstance().ReceiveSystemMsg(msgInfo);
                }
                break;
            case Protocol.PROTOCOL_SUB_RECEIVE_SPEAKER:
                {
                    ChatSpeakerMsgDefine msgInfo = new ChatSpeakerMsgDefine();
                    msgInfo.SpeakerId = pack.GetField<int>("hornId");
                    msgInfo.SpeakerType = pack.GetField<int>("hornType");
                    msgInfo.SpeakerUseType = pack.GetField<int>("hornFunction");
                    msgInfo.Msg = pack.GetField<string>("msg");
                    // A speaker message counts as a super ring whenever a non-null customMsg field
                    // is present; only then are the ring id, target player and custom text read.
                    msgInfo.isSuperRing = pack.GetField("customMsg") == null ? false : true;
                    if (msgInfo.isSuperRing)
                    {
                        msgInfo.PlayerId = pack.GetField<int>("playerId");
                        msgInfo.toPlayerId = pack.GetField<int>("toPlayerId");
                        msgInfo.ringId = pack.GetField<int>("ringId");
                        msgInfo.toPlayerName = pack.GetField<string>("toPlayerName");
                        msgInfo.customMsg = pack.GetField<string>("customMsg");
                    }


                    // Speakers used by a player also carry the sender's profile and a room invite.
                    // The PlayerId set here overwrites any value read in the super-ring branch
                    // above, and the invite copies PlayerId and PlayerName after both are set.
                    if (msgInfo.GetSpeakerUseType() == ChatSpeakerUseType.Player)
                    {
                        //玩家喇叭 需要对方的玩家信息
                        msgInfo.PlayerId = pack.GetField<int>("playerId");
                        msgInfo.DateTime = pack.GetField<int>("datetime");
                        msgInfo.PlayerName = pack.GetField<string>("playerName");
                        msgInfo.VipLevel = pack.GetField<int>("vipLevel");
                        msgInfo.GuildId = pack.GetField<int>("guildId");
                        msgInfo.GuidLogo = pack.GetField<int>("guildLogo");
                        msgInfo.RankLogo = pack.GetField<int>("rankLogo");
                        msgInfo.Sex = pack.GetField<int>("sex");
                        msgInfo.ZoneId = pack.GetField<int>("zone_id");

                        //avatar
                        if (pack.HasField("avatar", "DEFAULT"))
                        {
                            msgInfo.Avatar = pack.GetField<string>("avatar");
                        }

                        if (pack.HasField("nobleLevel", "DEFAULT"))
                        {
                            msgInfo.NobleLevel = pack.GetField<int>("nobleLevel");
                        }

                        if (pack.HasField("nobleGrade", "DEFAULT"))
                        {
                            msgInfo.NobleGrade = pack.GetField<int>("nobleGrade");
                        }

                        if (pack.HasField("qqVipInfo", "DEFAULT"))
                        {
                            msgInfo.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(pack.GetField<NetPacket>("qqVipInfo"));
                        }


                        // The invite uses the same field names that Chat_NetSender.UseSpeaker
                        // writes; the modes and channel travel as ints and are cast back to
                        // RoomMode, GameMode and RoomChannel.
                        msgInfo.RoomInvite = new PvpInviteData();
                        msgInfo.RoomInvite.RoomId = pack.GetField<int>("room_id");
                        msgInfo.RoomInvite.Password = pack.GetField<string>("password");
                        msgInfo.RoomInvite.RoomMode = (RoomMode)pack.GetField<int>("room_mode");
                        msgInfo.RoomInvite.GameMode =  (GameMode)pack.GetField<int>("game_mode");
                        msgInfo.RoomInvite.RoomChannel = (RoomChannel)pack.GetField<int>("roomChannel");
                        msgInfo.RoomInvite.RoomLevel = pack.GetField<int>("room_level");
                        msgInfo.RoomInvite.PlayerId = msgInfo.PlayerId;
                        msgInfo.RoomInvite.PlayerName = msgInfo.PlayerName;
                    }

                    ChatSystem.GetInstance().ReceiveSpeakerMsg(msgInfo);
                }
                break;
        }
    }

    /// <summary>
    /// Queues incoming channel, speaker and system packets for MsgHandleFuntion and caps each queue
    /// at Chat_MsgDataPool.MSG_NET_LIMIT_COUNT entries; any other sub-protocol is ignored.
    /// </summary>
    protected void AddDelayProcess(NetModule.NetPacket packet)
    {
        switch (packet.protocolSub)
        {
            case Protocol.PROTOCOL_SUB_REPORT_CHANNELMSG:
                {
                    Chat_NetReceive.MsgFunction msg = new Chat_NetReceive.MsgFunction();
                    msg.MsgPack = packet;
                    msg.MsgFuction = DelayProcess;
                    if (_listChatMsg != null)
                    {
                        lock (_listChatMsg)
                        {
                            _listChatMsg.Enqueue(msg);
                            // After the add, any overflow beyond the limit is dropped from the
                            // front, so the oldest messages are lost first. Example: with a limit
                            // of L and L+3 entries, count is 3 and the three oldest go; at or
                            // under the limit, count clamps to 0 and nothing is removed.
                            int count = Mathf.Max(0, _listChatMsg.Count - Chat_MsgDataPool.MSG_NET_LIMIT_COUNT);
                            for (int i = 0; i < count; ++i)
                            {
                                _listChatMsg.Dequeue();
                            }

                            if (count>0)
                            {
                                D.LogWarning("瞬间聊天消息太多，已抛弃掉{0}条消息", count);
                            }
                        }
                    }
                }
                break;
            case Protocol.PROTOCOL_SUB_RECEIVE_SPEAKER:
                {
                    Chat_NetReceive.MsgFunction msg = new Chat_NetReceive.MsgFunction();
                    msg.MsgPack = packet;
                    msg.MsgFuction = DelayProcess;
                    if (_listSpeakerMsg != null)
                    {
                        lock (_listSpeakerMsg)
                        {
                            _listSpeakerMsg.Enqueue(msg);
                            // Uses the same oldest-first trimming as the chat queue, with its own
                            // warning.
                            int count = Mathf.Max(0, _listSpeakerMsg.Count - Chat_MsgDataPool.MSG_NET_LIMIT_COUNT);
                            for (int i = 0; i < count; ++i)
                            {
                                _listSpeakerMsg.Dequeue();
                            }

                            if (count > 0)
                            {
                                D.LogWarning("瞬间喇叭消息太多，已抛弃掉{0}条喇叭消息", count);
                            }
                        }
                    }
                }
                break;
            case Protocol.PROTOCOL_SUB_RECEIVE_SYSTEM:
                {
                    ChatChannel.ELogicSystemMsgPriority p = (ChatChannel.ELogicSystemMsgPriority)packet.GetField<int>("priority");
                    // AdHoc system messages skip both the queue and the throttle and are parsed at
                    // once on the calling thread.
                    if (p == ChatChannel.ELogicSystemMsgPriority.AdHoc)
                    {
                        DelayProcess(packet);
                    }
                    else
                    {
                        Chat_NetReceive.MsgFunction msg = new Chat_NetReceive.MsgFunction();
                        msg.MsgPack = packet;
                        msg.MsgFuction = DelayProcess;

                        if (_listSystemChatMsg != null)
                        {
                            lock (_listSystemChatMsg)
                            {
                                // Non-AdHoc system messages are enqueued only when the current
                                // scene's own Id is not CommonRace; the trim runs either way and
                                // logs no warning when it drops entries.
                                if (Singleton<SceneManager>.Instance.CurrentScene.Id != SceneId.CommonRace)
                                {
                                    _listSystemChatMsg.Enqueue(msg);
                                }
                                int count = Mathf.Max(0, _listSystemChatMsg.Count - Chat_MsgDataPool.MSG_NET_LIMIT_COUNT);
                                for (int i = 0; i < count; ++i)
                                {
                                    _listSystemChatMsg.Dequeue();
                                }
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Entry point for each received packet. It returns false for anything outside
    /// PROTOCOL_MAIN_CHAT or for an unlisted chat sub-protocol, and true once a listed case has
    /// run, including the empty case 22.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        int protocolMain = pack.protocolMain;
        int protocolSub = pack.protocolSub;

        if (protocolMain == Protocol.PROTOCOL_MAIN_CHAT)
        {
            switch (protocolSub)
            {
                case Protocol.PROTOCOL_SUB_JOIN_CHANNELOK:
                    {
                        string channelId = (string)pack.GetField("channelId");

                        Chat_ChannelLogic.Instance.On_JoinChannelOK(channelId);
                    }
                    break;
                case Protocol.PROTOCOL_SUB_QUIT_CHANNELOK:
                    {
                        Loading.DismissSimple();
                        string channelId = (string)pack.GetField("channelId");

                        Chat_ChannelLogic.Instance.On_QuitChannelOK(channelId);
                    }
                    break;
                case Protocol.PROTOCOL_SUB_SEND_CHANNELMSGOK:
                    {
                        // Closes the simple loading indicator that Chat_NetSender opens after
                        // sending a channel message, then notifies send-OK listeners.
                        Loading.DismissSimple();

                        if (m_SendChannelMsgOK_Event != null)
                        {
                            m_SendChannelMsgOK_Event();
                        }
                    }
                    break;
                case Protocol.PROTOCOL_SUB_SEND_WORLDMSGOK:    //发送世界消息成功
                    {
                        D.Log("Send world ok");
                        if (m_SendChannelMsgOK_Event != null)
                        {
                            m_SendChannelMsgOK_Event();

                            Chat_QuestManager.Instance.Done_Chat_SendWorldMsg();
                        }
                    }
                    break;
                case Protocol.PROTOCOL_SUB_SEND_TRUMPETOK: //发送喇叭消息成功
                    {
                        D.Log("Send trumpet ok");
                        if (m_SendChannelMsgOK_Event != null)
                        {
                            m_SendChannelMsgOK_Event();

                            Chat_QuestManager.Instance.Done_Chat_SendWorldMsg();
                        }
                    }
                    break;
                case Protocol.PROTOCOL_SUB_REPORT_CHANNELMSG:  //接收信息
                    {
                        // Channel messages, speaker broadcasts and system messages are not parsed
                        // here; they are deferred through AddDelayProcess.
                        AddDelayProcess(pack);
                    }
                    break;

                case Protocol.PROTOCOL_SUB_GETPRIVATERECORDOK: //获取私聊记录
                    {
                        // Requests deletion of the stored private records before this batch is
                        // delivered to listeners.
                        Chat_NetSender.DeleteFriendRecords();
                        // These lists run in parallel per sender, except msgs and tms, which hold
                        // all messages back to back; counts[i] gives how many of them belong to
                        // sender i.
                        List<string> nameList = (List<string>)pack.GetField("playerNames");
                        List<int> idList = (List<int>)pack.GetField("playerIds");
                        List<int> vipLvlList = (List<int>)pack.GetField("vipLvls");
                        List<int> guildLogoList = (List<int>)pack.GetField("guildLogos");
                        List<int> countList = (List<int>)pack.GetField("counts");
                        List<string> msgList = (List<string>)pack.GetField("msgs");
                        List<int> tmList = (List<int>)pack.GetField("tms");
                        List<int> sexList = pack.GetField<List<int>>("sexs");
                        List<int> serverIdList = new List<int>();
                        // Optional per-sender lists start empty and are replaced only when the
                        // packet carries them, so missing data falls back per index below.
                        List<string> avatarList = new List<string>();

                        List<int> nobleLevelList = new List<int>();
                        List<int> nobleGradeList = new List<int>();


                        if (pack.HasField("zoneIds", "DEFAULT"))
                        {
                            serverIdList = pack.GetField<List<int>>("zoneIds");
                        }

                        if (pack.HasField("avatars", "DEFAULT"))
                        {
                            avatarList = pack.GetField<List<string>>("avatars");
                        }

                        if (pack.HasField("nobleLevels", "DEFAULT"))
                        {
                            nobleLevelList = pack.GetField<List<int>>("nobleLevels");
                        }

                        if (pack.HasField("nobleGrades", "DEFAULT"))
                        {
                            nobleGradeList = pack.GetField<List<int>>("nobleGrades");
                        }

                        int maxPlayerNum = idList.Count;
                        int maxChatMsgsNum = msgList.Count;
                        int chatMsgsIndex = 0;

                        // chatMsgsIndex walks msgs and tms across all senders in order. Example:
                        // counts [2, 1] gives messages 0 and 1 to sender 0 and message 2 to sender
                        // 1. Every history entry is marked private and addressed to the local
                        // player.
                        for (int i = 0; i < maxPlayerNum; ++i)
                        {
                            for (int j = 0; j < countList[i]; ++j)
                            {
                                ChannelMsgDefine privateMsg = new ChannelMsgDefine();

                                privateMsg.m_MsgType = ChatChannel.CHANNEL_MSG_PRIVATE;
                                privateMsg.m_ChannelId = ChatChannel.Channel_Private;
                                privateMsg.m_ToPlayerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;

                                privateMsg.m_PlayerName = nameList[i];
                                privateMsg.m_PlayerId = idList[i];
                                privateMsg.m_VipLevel = vipLvlList[i];
                                privateMsg.m_GuildLogo = guildLogoList[i];
                                // An absent or short zone list falls back to the local player's
                                // server id, missing avatars become empty strings, and missing
                                // noble values become 0.
                                privateMsg.m_ServerId = serverIdList.Count > i ? serverIdList[i] : Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId;
                                privateMsg.m_PlayerAvatar = avatarList.Count > i ? avatarList[i] : string.Empty;
                                privateMsg.m_PlayerSex = sexList[i];

                                privateMsg.m_Msg = msgList[chatMsgsIndex];
                                privateMsg.m_DateTime = tmList[chatMsgsIndex];

                                privateMsg.m_NobleLevel = nobleLevelList.Count > i ? nobleLevelList[i] : 0;
                                privateMsg.m_NobleGrade = nobleGradeList.Count > i ? nobleGradeList[i] : 0;

                                if (m_ChannelMsg_Event != null)
                                {
                                    m_ChannelMsg_Event(privateMsg);
                                }
                                chatMsgsIndex++;
                            }
                        }
                    }
                    break;
                case 22:
                    break;
                case 24: //查询喇叭列表OK
                    {
                        // The three lists are indexed together as parallel arrays, so they are
                        // expected to have the same length.
                        int[] itemIds = pack.GetField<List<int>>("itemIds").ToArray();
                        int[] hornTypes = pack.GetField<List<int>>("hornTypes").ToArray();
                        int[] auths = pack.GetField<List<int>>("auths").ToArray();

                        int len = itemIds.Length;
                        List<ChatSpeakerDefine> lst = new List<ChatSpeakerDefine>();
                        if (len > 0)
                        {
                            List<ChatSpeakerDefine> lockList = new List<ChatSpeakerDefine>();
                            for (int i = 0; i < len; ++i)
                            {
                                ChatSpeakerDefine define = new ChatSpeakerDefine(itemIds[i], hornTypes[i], auths[i]);
                                // Speakers with auth 1 are listed first and the rest are appended
                                // after them, each group in server order. Example: auths [0, 1, 0,
                                // 1] yields entries 1, 3, 0, 2. An empty list is still passed on
                                // to ChatSystem.
                                if (auths[i] == 1)
                                {
                                    lst.Add(define);
                                }
                                else
                                {
                                    lockList.Add(define);
                                }
                            }

                            lst.AddRange(lockList);
                            lockList.Clear();
                        }

                        ChatSystem.GetInstance().ReceiveSpeakerList(lst);
                    }
                    break;
                case Protocol.PROTOCOL_SUB_USE_SPEAKOK: //使用喇叭返回
                    {
                        int rtCode = pack.GetField<int>("rtCode");
                        ChatSystem.GetInstance().ReceiveUseSpeaker(rtCode);
                    }
                    break;
                case Protocol.PROTOCOL_SUB_REPORT_SPEAKER: //服务器收到喇叭后下发该消息广播
                    {
                        AddDelayProcess(pack);
                    }
                    break;
                case Protocol.PROTOCOL_SUB_RECEIVE_SYSTEM: //系统消息
                    {
                        AddDelayProcess(pack);
                    }
                    break;

                case Protocol.PROTOCOL_SUB_ACCEPT_PRIVATE_CHAT_MSG_OK: //玩家设置私聊开关返回
                    {
                        // isOff 0 means private chat is on. The global flag is updated, then the
                        // callback registered by Chat_NetSender.UpdatePrivateOff receives the
                        // on-state as a bool, and that action is cleared from Chat_Action.
                        int isOff = (int)pack.GetField("isOff");

                        Singleton<CarRaceGlobal.GlobalData>.Instance.IsPrivateChatOn = (isOff == 0);
                        Chat_Action.Instance.ExcuteAction(ActionName.UpdatePrivateOff, isOff == 0);
                        Chat_Action.Instance.ClearAction(ActionName.UpdatePrivateOff);
                    }
                    break;
                case Protocol.PROTOCOL_SUB_GET_PRIVATE_OFF_OK: //获取玩家是否关闭私聊返回
                    {
                        // Handles the query reply the same way and completes the callback
                        // registered by Chat_NetSender.GetPrivateOffBack.
                        int isOff = (int)pack.GetField("isOff");
                        Singleton<CarRaceGlobal.GlobalData>.Instance.IsPrivateChatOn = (isOff == 0);
                        Chat_Action.Instance.ExcuteAction(ActionName.GetPrivateOff, isOff == 0);
                        Chat_Action.Instance.ClearAction(ActionName.GetPrivateOff);
                    }
                    break;
                case Protocol.PROTOCL_SUB_CAN_PRIVATE_CHAT_OK: // 校验私聊信息
                    {
                        // Hands the check's result code as an int to the callback from
                        // Chat_NetSender.CheckCanPrivateChatBack, then clears that action.
                        int rtCode = (int)pack.GetField("rtCode");
                        Chat_Action.Instance.ExcuteAction(ActionName.CheckCanPrivateChat, rtCode);
                        Chat_Action.Instance.ClearAction(ActionName.CheckCanPrivateChat);
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Splits a '|'-separated list and parses each piece with int.Parse, so "3|5" gives [3, 5]; an
    /// empty piece, such as one from an empty string or a trailing '|', makes int.Parse throw.
    /// </summary>
    private int[] StringToIntArray(string info)
    {
        string[] sArray = info.Split('|');
        List<int> tmpList = new List<int>();
        foreach (string i in sArray)
        {
            tmpList.Add(int.Parse(i));
        }
        int[] indexArray = tmpList.ToArray();

        return indexArray;
    }

    /// <summary>
    /// Splits on '|' and maps exactly "1" to true and anything else to false, so "1|0|2" gives
    /// [true, false, false].
    /// </summary>
    private bool[] StringToBoolArray(string info)
    {
        string[] sArray = info.Split('|');
        List<bool> tmpList = new List<bool>();
        foreach (string i in sArray)
        {
            if (i == "1")
            {
                tmpList.Add(true);
            }
            else
            {
                tmpList.Add(false);
            }
        }
        bool[] indexArray = tmpList.ToArray();

        return indexArray;
    }

    /// <summary>
    /// 清理数据
    /// </summary>
    public void ClearAllAction()
    {
        // Drops every subscriber of the three events; the queues and the update hook are left
        // untouched.
        m_SendChannelMsgOK_Event = null;
        m_ChannelMsg_Event = null;
        m_ChannelMsg_ForCurr_Event = null;
    }
}
