/*
 * Builds outgoing chat packets and sends them with NetManager.GSend, one request per method. The
 * message senders first check TipManager.IsSystemOpen for chat and show its tip on refusal, then
 * clean the text with NoEncoding and/or DeleteIllegal before sending. Several message sends also
 * open a simple loading indicator that Chat_NetReceive dismisses on the send-channel
 * acknowledgement. The private-chat requests register a Chat_Action callback that the matching
 * reply in Chat_NetReceive runs and then clears.
 */
using System;
using System.Text.RegularExpressions;
using NetModule;
using UnityEngine;

public class Chat_NetSender
{
    #region 发送协议

    #region action
    /// <summary>
    /// When NetManager.Instance is null the request is dropped without notice; the JOIN_CHANNELOK
    /// packet is handled in Chat_NetReceive.Process, which forwards the channel id to
    /// Chat_ChannelLogic.
    /// </summary>
    public static void JoinChannel(JoinChannelDefine info)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("playerId", info.m_PlayerID);
        packet.SetField("playerName", info.m_PlayerName);
        packet.SetField("channelId", info.m_ChannelStr);

        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_JOIN_CHANNEL);
        }
    }

    /// <summary>
    /// The QUIT_CHANNELOK packet is handled in Chat_NetReceive.Process, which also dismisses the
    /// simple loader.
    /// </summary>
    public static void QuitChannel(QuitChannelDefine info)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("playerId", info.m_PlayerId);
        packet.SetField("channelId", info.m_ChannelStr);

        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_QUIT_CHANNEL);
        }
    }

    /// <summary>
    /// Sends only the msg field, on the current-chat sub-protocol. ChatMain's eventSendOK is called
    /// just before the send rather than on an acknowledgement. Private messages wait
    /// Waiting_PrivateChat_Time and all other types wait Waiting_Time.
    /// </summary>
    public static void SendChannelMsgCurrent(SendChannelMsgDefine info)
    {
        string tip = string.Empty;
        if (!TipManager.IsSystemOpen(SystemLimitType.Chat, out tip))
        {
            Toast.MakeText(tip, 2.0f, ToastMark.correct);
            return;
        }

        // 过滤非法字符
        if (!IsChatVoiceMsg(info.m_Msg))
        {
            // Voice messages skip the first filter pass; the second DeleteIllegal below also
            // skips voice messages.
            info.m_Msg = Singleton<GlobalManager>.Instance.DeleteIllegal(info.m_Msg);
        }

        NetModule.NetPacket packet = new NetModule.NetPacket();
        if (!IsChatVoiceMsg(info.m_Msg))
        {
            info.m_Msg = Singleton<GlobalManager>.Instance.DeleteIllegal(info.m_Msg);
        }
        packet.SetField("msg", info.m_Msg);

        if (NetManager.Instance != null)
        {
            ChatMain.GetInstance().eventSendOK();

            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_SEND_CHAT_CURRENT);

            if (info.m_MsgType != ChatChannel.CHANNEL_MSG_PRIVATE)
            {
                Loading.ShowSimple(Chat_MsgManager.Waiting_Time, false, () =>
                    {
                        Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD");
                    }
                );
            }
            else
            {
                Loading.ShowSimple(Chat_MsgManager.Waiting_PrivateChat_Time, true); // 私聊loading时间缩短
            }
        }
    }

	/// <summary>
	/// Runs the chat-open check and then calls SendChannelMsg, which runs the same check again.
	/// </summary>
	public static void SendGuildChannelMsg(SendChannelMsgDefine info)
	{
		string tip = string.Empty;
		if (!TipManager.IsSystemOpen(SystemLimitType.Chat, out tip))
		{
		    Toast.MakeText(tip, 2.0f, ToastMark.correct);
		    return;
		}
		SendChannelMsg(info);

	}
	
    /// <summary>
    /// Sends a channel message with sender, channel, type and target fields, and the target's
    /// server id goes out as toZoneId. Voice messages, recognised by Protocol.ChatVoiceBeg in the
    /// text, bypass DeleteIllegal, so their content is sent as given.
    /// </summary>
    public static void SendChannelMsg(SendChannelMsgDefine info)
    {
		
        string tip = string.Empty;
        if (!TipManager.IsSystemOpen(SystemLimitType.Chat, out tip))
        {
            Toast.MakeText(tip, 2.0f, ToastMark.correct);
            return;
        }

        // 过滤非法字符
        if (!IsChatVoiceMsg(info.m_Msg))
        {
            info.m_Msg = Singleton<GlobalManager>.Instance.DeleteIllegal(info.m_Msg);
        }

        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("playerId", info.m_PlayerId);
        packet.SetField("playerName", info.m_PlayerName);
        packet.SetField("channelId", info.m_ChannelStr);

        if (!IsChatVoiceMsg(info.m_Msg))
        {
            info.m_Msg = Singleton<GlobalManager>.Instance.DeleteIllegal(info.m_Msg);
        }

        packet.SetField("msg", info.m_Msg);
        packet.SetField("msgType", info.m_MsgType);
        packet.SetField("toPlayerId", info.m_ToPlayerId);
        packet.SetField("toZoneId", info.m_ToServerId);

        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_SEND_CHANNELMSG);
            // Non-private messages show the loader for Chat_MsgManager.Waiting_Time with false as
            // the second argument; private ones use the shorter private wait with true.
            if (info.m_MsgType != ChatChannel.CHANNEL_MSG_PRIVATE)
            {
                Loading.ShowSimple(Chat_MsgManager.Waiting_Time, false, () =>
                    {
                        Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD");
                    }
                );
            }
            else
            {
                Loading.ShowSimple(Chat_MsgManager.Waiting_PrivateChat_Time, true); // 私聊loading时间缩短
            }
        }
    }

    /// <summary>
    /// Replaces the ASCII square brackets in every match of Chat_MsgItem_Regex.m_Regex_Color with
    /// full-width ones, so a match "[x]" becomes "【x】". string.Replace changes every occurrence, so
    /// a repeated match is fully handled on its first pass and later passes find nothing to change.
    /// With no match, the input is returned unchanged.
    /// </summary>
    public static string NoEncoding(string oldString)
    {
        string newString = oldString;
        MatchCollection ms = Chat_MsgItem_Regex.m_Regex_Color.Matches(oldString);
        if (ms.Count != 0)
        {
            for (int i = 0; i < ms.Count; ++i)
            {
                string old = ms[i].ToString();
                string newStr = old.Replace('[', '【');
                newStr = newStr.Replace(']', '】');

                newString = newString.Replace(old, newStr);
            }
        }

        return newString;
    }

    /// <summary>
    /// Sends to the all-player channel with the local player's id and name, channel id 1 and
    /// msgType CHANNEL_MSG_ALL; NoEncoding runs before the illegal-word filter.
    /// </summary>
    public static void SendWorldMsg(string msg)
    {
        string tip = string.Empty;
        if (!TipManager.IsSystemOpen(SystemLimitType.Chat, out tip))
        {
            Toast.MakeText(tip, 2.0f, ToastMark.correct);
            return;
        }

        msg = NoEncoding(msg);

        // 过滤非法字符
        if (!IsChatVoiceMsg(msg))
        {
            msg = Singleton<GlobalManager>.Instance.DeleteIllegal(msg);
        }

        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("msg", msg);
        packet.SetField("playerId", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
        packet.SetField("playerName", Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerName);
        packet.SetField("channelId", 1);
        packet.SetField("msgType", ChatChannel.CHANNEL_MSG_ALL);

        if (NetManager.Instance != null)
        {
            D.Log("----------------------------netmanager SendWorldMsg text=" + msg);
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_SEND_CHANNELMSG);
            
            Loading.ShowSimple(Chat_MsgManager.Waiting_Time, false, () =>
            {
                Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD");
            }
            );

            // Stores the current time plus 0.2 seconds in ChatMain.LastSendWorldTime, and only
            // when the packet was actually sent.
            ChatMain.GetInstance().LastSendWorldTime = Time.realtimeSinceStartup + 0.2f;
        }
    }

    /// <summary>
    /// Trumpet text always goes through DeleteIllegal, with no voice-message exemption, and the
    /// color string is sent as given.
    /// </summary>
    public static void SendTrumpetMsg(string msg, string color)
    {
        string tip = string.Empty;
        if (!TipManager.IsSystemOpen(SystemLimitType.Chat, out tip))
        {
            Toast.MakeText(tip, 2.0f, ToastMark.correct);
            return;
        }
        msg = NoEncoding(msg);
        // 过滤非法字符
        msg = Singleton<GlobalManager>.Instance.DeleteIllegal(msg);

        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("msg", msg);
        packet.SetField("color", color);

        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_SEND_TRUMPET);

            D.Log("----------------------------netmanager SendTrumpetMsg text=" + msg);
            Loading.ShowSimple(Chat_MsgManager.Waiting_Time, false, () =>
            {
                Singleton<UIText>.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD");
            });

        }
    }

    /// <summary>
    /// Chat_NetReceive handles the private-record reply by first sending DeleteFriendRecords and
    /// then delivering each stored private message.
    /// </summary>
    public static void GetFriendRecords()
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_GETPRIVATERECORD);
        }
    }

    public static void DeleteFriendRecords()
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        if (NetManager.Instance != null)
        {
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_DELETEPRIVATERECORD);
        }
    }

    /// <summary>
    /// Sends the command text as given under PROTOCOL_MAIN_COMMAND, with no chat-open check and no
    /// filtering.
    /// </summary>
    public static void SendCheatCommond(string msg)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("command", msg);
        if (NetManager.Instance != null)
        {
            D.LogWarning("gm command send!");
            NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_COMMAND, Protocol.PROTOCOL_SUB_COMMAND_SEND);
        }
    }
    #endregion

    /// <summary>
    /// 查询喇叭列表
    /// </summary>
    public static void UpdateSpeakerList()
    {
        if (NetManager.Instance == null)
        {
            return;
        }
        NetModule.NetPacket packet = new NetModule.NetPacket();
        NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_QUERY_SPEAKTABLE);
    }

    /// <summary>
    /// Cleans the text and sets every field before NetManager is checked, so a missing manager
    /// discards the built packet. There is no chat-open check here. The field names match those
    /// Chat_NetReceive reads back for player speakers, and the enums are sent as ints.
    /// </summary>
    public static void UseSpeaker(int itemID, int guildId, string msg, int roomId, string password, RoomMode roomMode, GameMode gameMode, RoomChannel channel, int roomLevel, int zoneId)
    {
		msg = NoEncoding(msg);
        msg = Singleton<GlobalManager>.Instance.DeleteIllegal(msg);
        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("hornId", itemID);
        packet.SetField("guildId", guildId);
        packet.SetField("msg", msg);
        packet.SetField("room_id", roomId);
        packet.SetField("password", password);
        packet.SetField("room_mode", (int)roomMode);
        packet.SetField("game_mode", (int)gameMode);
        packet.SetField("roomChannel", (int)channel);
        packet.SetField("room_level", roomLevel);
        packet.SetField("zone_id", zoneId);

        if (NetManager.Instance == null)
        {
            return;
        }
        NetManager.Instance.GSend(packet, Protocol.PROTOCol_MAIN_USESPEAKER, Protocol.PROTOCol_SUB_USESPEAKER);
    }

    /// <summary>
    /// Treats any text containing Protocol.ChatVoiceBeg as a voice message; strMsg must not be
    /// null, because calling Contains on a null string throws.
    /// </summary>
    private static bool IsChatVoiceMsg(string strMsg)
    {
        bool isChatVoiceMsg = false;
        isChatVoiceMsg = strMsg.Contains(Protocol.ChatVoiceBeg);
        return isChatVoiceMsg;
    }

    /// <summary>
    /// 设置玩家是否关闭私聊
    /// </summary>
    /// <param name="isOff"></param>
    /// <param name="finishCallBack"></param>
    public static void UpdatePrivateOff(bool isOff, System.Action<object> finishCallBack)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        // The flag goes out as 1 for off and 0 for on.
        packet.SetField("isOff", isOff ? 1 : 0);

        if (NetManager.Instance == null)
        {
            return;
        }
        NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_ACCEPT_PRIVATE_CHAT_MSG);

        // The callback is registered only after the send, and not at all when NetManager is
        // missing; Chat_NetReceive later calls it with true when private chat ends up on.
        if (finishCallBack != null)
        {
            Chat_Action.Instance.AddAction(ActionName.UpdatePrivateOff, finishCallBack);
        }
    }

    /// <summary>
    /// 获取玩家是否关闭私聊返回
    /// </summary>
    /// <param name="finishCallBack"></param>
    public static void GetPrivateOffBack(System.Action<object> finishCallBack)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();

        if (NetManager.Instance == null)
        {
            return;
        }
        NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_GET_PRIVATE_OFF);

        if (finishCallBack != null)
        {
            // The GET_PRIVATE_OFF_OK reply completes this callback with the on-state as a bool.
            Chat_Action.Instance.AddAction(ActionName.GetPrivateOff, finishCallBack);
        }
    }

    /// <summary>
    /// 检查是否可以私聊
    /// </summary>
    /// <param name="otherId"></param>
    /// <param name="serverId"></param>
    /// <param name="finishCallBack"></param>
    public static void CheckCanPrivateChatBack(int otherId, int serverId, System.Action<object> finishCallBack)
    {
        NetModule.NetPacket packet = new NetModule.NetPacket();
        packet.SetField("otherId", otherId);
        packet.SetField("otherZoneId", serverId);

        if (NetManager.Instance == null)
        {
            return;
        }
        NetManager.Instance.GSend(packet, Protocol.PROTOCOL_MAIN_CHAT, Protocol.PROTOCOL_SUB_CAN_PRIVATE_CHAT);

        if (finishCallBack != null)
        {
            // The reply passes the check's int rtCode to this callback.
            Chat_Action.Instance.AddAction(ActionName.CheckCanPrivateChat, finishCallBack);
        }
    }
    #endregion
}
