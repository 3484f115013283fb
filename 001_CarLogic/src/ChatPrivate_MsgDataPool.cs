/*
 * Stores private chat per conversation partner in three places: a queue of messages for each
 * player id, an unread flag for each player, and a display list of partners with the most recent
 * first. addFriend handles each new message by updating all three and then refreshing the private
 * chat UI. readMsg clears one player's flag and refreshes the icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public struct PrivateShowMsgData : IEquatable<PrivateShowMsgData> {
	public int playerId;
	public string playerName;
	public int serverId;
	
	public PrivateShowMsgData(int playerId,int serverId,string playerName) {
		this.playerId = playerId;
		this.serverId = serverId;
		this.playerName = playerName;
	}

	/// <summary>
	/// Equality compares only playerId, so List Contains and Remove count any entry for the same
	/// player as a match, whatever its name or server.
	/// </summary>
	public bool Equals(PrivateShowMsgData other) {
		return other.playerId == this.playerId;
	}
}

public class ChatPrivate_MsgDataPool
{
	private static ChatPrivate_MsgDataPool m_Instance;
	public event On_DeletePrivateMsgItemDelegate m_DeleteEvent;
	private Dictionary<int,Queue<ChannelMsgDefine>>  dictData = new Dictionary<int, Queue<ChannelMsgDefine>>();			 
	private List<PrivateShowMsgData> listShowMsg = new List<PrivateShowMsgData>();
	private Dictionary<int, bool> dictNewMsg = new Dictionary<int, bool>();

	
	public static ChatPrivate_MsgDataPool GetInstance(){
		if(m_Instance == null){
			m_Instance = new ChatPrivate_MsgDataPool();
		}
		return m_Instance;
	}
	public void clearMsg()
	{
		dictData.Clear();
		dictNewMsg.Clear();
		listShowMsg.Clear();
	}
	public bool hasNewMsg()
	{
		bool hasNew = false;
		foreach (KeyValuePair< int, bool > kv in dictNewMsg)
		{
			// The result becomes true once any player has an unread flag set; an empty map gives
			// false.
			hasNew = kv.Value ? kv.Value : hasNew;
		}
		return hasNew;
	}
	public bool checkHasNewMsg(int playerId)
	{
		if (dictNewMsg.ContainsKey(playerId))
		{
			return dictNewMsg[playerId];
		}
		return false;
	}
	public List<int> getNewMsgPlayerList()
	{
		List<int> ret = new List<int>();
		foreach (KeyValuePair< int, bool > kv in dictNewMsg)
		{
			if (kv.Value == true)
			{
				ret.Add(kv.Key);
			}
		}
		return ret;
	}
	public void readMsg(int playerId)
	{
		dictNewMsg[playerId] = false;
		ChatPrivateMain.GetInstance().refreshIcon();
	}
	public Queue<ChannelMsgDefine> getPlayerMsg(int playerId)
	{
		if (checkHasMsg(playerId))
		{
			return dictData[playerId];
		}
		return new Queue<ChannelMsgDefine>();
	}
	public bool checkHasMsg(int playerId)
	{
		if (dictData.ContainsKey(playerId))
		{
			return true;
		}
		return false;
	}
	public void addFriend(ChannelMsgDefine define, int playerId,string playerName ,int serverId)
	{
		if (!checkHasMsg(playerId))
		{
			dictData[playerId] = new Queue<ChannelMsgDefine>();
		}
		dictData[playerId].Enqueue(define.Clone());
		dictNewMsg[playerId] = true;
		PrivateShowMsgData showMsg;
		showMsg = new PrivateShowMsgData();
		showMsg.playerId = playerId;
		showMsg.playerName = playerName;
		showMsg.serverId = serverId;

		// Removing any older entry for this player and inserting the new one at index 0 moves the
		// partner to the top of the list.
		if (listShowMsg.Contains(showMsg))
			listShowMsg.Remove(showMsg);

		listShowMsg.Insert(0, showMsg);
		ChatPrivateMainStatusUI.GetInstance().RefreshData(define);

		//修正最新的数据，因为以前的玩家也有可能改变了名字
		foreach (ChannelMsgDefine msg in dictData[playerId])
		{
			if (msg.m_PlayerId == define.m_PlayerId)
			{
				if (msg.m_PlayerName != define.m_PlayerName)
				{
					msg.m_PlayerName = define.m_PlayerName;
				}
				else
				{
					break;
				}
			}
		}
		ChatPrivateMain.GetInstance().refreshIcon();
		ChatPrivateMain.GetInstance().setNewMsgTip(playerId);
	}

	public void AddShowMsg(PrivateShowMsgData msg) {
		if (!listShowMsg.Contains(msg)) {
			listShowMsg.Insert(0, msg);
		}
	}

	public List<PrivateShowMsgData> GetAllShowMsg() {
		int count = listShowMsg.Count;
		for (int i = count - 1; i >= 0; i --) {
			// Blacklisted partners are removed from the stored list itself, not only from the list
			// that is returned.
			if (ChatHelpfulUtil.IsInBlackList(listShowMsg[i].playerId)) {
				listShowMsg.RemoveAt(i);
			}
		}
		return listShowMsg;
	}

	public void RemoveShowMsg(int id) {
		PrivateShowMsgData temp = new PrivateShowMsgData(id,0,string.Empty);
		if (listShowMsg.Contains(temp)) {
			listShowMsg.Remove(temp);
		}
	}
}
