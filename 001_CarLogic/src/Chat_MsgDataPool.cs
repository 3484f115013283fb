using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CarRaceGlobal;

public class Chat_MsgDataPool{
	private static Chat_MsgDataPool m_Instance;
	public event On_DeleteMsgItemDelegate m_DeleteEvent;

	//调试发现，每一个channel的消息最大值是30
	public const int MSG_SHOW_MAX_COUNT_BASE = 30;
	public static int MSG_SHOW_MAX_COUNT = 30;
	public static int MSG_NET_LIMIT_COUNT =7;
	

	public Chat_MsgDataPool(){

	}
	public static Chat_MsgDataPool Instance{
		get{
			if(m_Instance == null)
				m_Instance = new Chat_MsgDataPool();
			return m_Instance;
		}
	}
	public void ClearMsgs(){
		m_PrivateFinalUIText.Clear();
		m_WorldFinalUIText.Clear();
		m_CurrFinalUIText.Clear();
		m_GuildFinalUIText.Clear();
		m_AnnounceFinalUIText.Clear();
		m_PlayModeFinalUIText.Clear();
		m_MsgToRead.Clear();
	}
#region 放大消息池数据
	public void RaisePoolSize(){
		MSG_SHOW_MAX_COUNT = 129;
	}

	//queue不是个插入队列，没法恢复原样
	public void RestoredPoolSize(){
		if(MSG_SHOW_MAX_COUNT > MSG_SHOW_MAX_COUNT_BASE){
			MSG_SHOW_MAX_COUNT = MSG_SHOW_MAX_COUNT_BASE;
			updateMsg();
		}
	}
#endregion
#region 当前队列
	public ChannelMsgDefine FindCurrChannelMsg(int playerId)
	{
		return m_CurrFinalUIText.Find(info => info.m_PlayerId == playerId);
	}
#endregion
#region 增加频道消息
	public void AddChannelMsgs(ChatChannelType type,ChannelMsgDefine uiMsg){
		Queue<ChannelMsgDefine> queue = GetChannelFinnalMsgs(type);
		if(queue != null){
			queue.Enqueue(uiMsg);
		}
		if(uiMsg.m_PlayerId != GlobalData.Instance.PlayerInfo.PlayerId){
			AddAMsgToRead(type);
		}
		updateMsg();
	}
	public Queue<ChannelMsgDefine> GetChannelFinnalMsgs(ChatChannelType type){
		Queue<ChannelMsgDefine> queue = null;
		switch(type){
		case ChatChannelType.Current:
			queue = m_CurrFinalUIText;
			break;
		case ChatChannelType.Guild:
			queue = m_GuildFinalUIText;
			break;
		case ChatChannelType.Private:
			queue = m_PrivateFinalUIText;
			break;
		case ChatChannelType.World:
			queue = m_WorldFinalUIText;
			break;
		case ChatChannelType.System:
			queue = m_AnnounceFinalUIText;
			break;
		default:
			if(ChatHelpfulUtil.IsPlayMode(type))
				queue = m_PlayModeFinalUIText;
			break;
		}
		return queue;
	}
#endregion
#region 增加聊天消息
	public void PushMsg(ChatChannelType type,ChannelMsgDefine msg){
		ChannelMsgDefine newMsg = msg.Clone();
		switch(type){
		case ChatChannelType.Private:
			m_PrivateFinalUIText.Enqueue(newMsg);
			break;
		case ChatChannelType.System:
			m_AnnounceFinalUIText.Enqueue(newMsg);
			break;
		case ChatChannelType.World:
			m_WorldFinalUIText.Enqueue(newMsg);
			break;
		case ChatChannelType.Current:
			m_CurrFinalUIText.Enqueue(newMsg);
			break;
		case ChatChannelType.Guild:
			m_GuildFinalUIText.Enqueue(newMsg);
			break;
		default:
			if(ChatHelpfulUtil.IsPlayMode(type))
				m_PlayModeFinalUIText.Enqueue(newMsg);
			break;
		}
		if(msg.m_PlayerId != GlobalData.Instance.PlayerInfo.PlayerId){
			AddAMsgToRead(type);
		}
		updateMsg();
	}
	public void AddAMsgToRead(ChatChannelType type){
		if(ChatHelpfulUtil.IsPlayMode(type))
			type = ChatChannelType.LoverRoom;
		if(m_MsgToRead.ContainsKey(type)){
			m_MsgToRead[type] = m_MsgToRead[type] + 1;
		}else{
			m_MsgToRead.Add(type, 1);
		}
	}
	public Dictionary<ChatChannelType,int> GetMsgToRead(){
		return m_MsgToRead;
	}
	public int GetMsgToRead(ChatChannelType type){
		if(ChatHelpfulUtil.IsPlayMode(type))
			type = ChatChannelType.LoverRoom;
		if(m_MsgToRead.ContainsKey(type)){
			return m_MsgToRead[type];
		}
		return 0;
	}
	public void ClearMsgToRead(ChatChannelType type){
		if(ChatHelpfulUtil.IsPlayMode(type))
			type = ChatChannelType.LoverRoom;
		if(m_MsgToRead.ContainsKey(type)){
			m_MsgToRead[type] = 0;
		}
	}
#endregion
#region 当聊天消息超出界面显示时，做数据清除工作
	private void updateMsg(Queue<ChannelMsgDefine> queue){
		int overflowCount = queue.Count - MSG_SHOW_MAX_COUNT;
		for(int i = 0;i < overflowCount;i++){
			ChannelMsgDefine _uiMsg = queue.Dequeue();
			if(m_DeleteEvent != null){
				m_DeleteEvent(_uiMsg.m_UniqueId);
			}
		}
	}
	private void updateMsg(){
		updateMsg(m_CurrFinalUIText);
		updateMsg(m_GuildFinalUIText);
		updateMsg(m_PlayModeFinalUIText);
		updateMsg(m_WorldFinalUIText);
		updateMsg(m_AnnounceFinalUIText);
	}
#endregion
	public bool m_bHasUnReadPrivateMsg = false;

	//用来保存待显示的聊天数据
	//频道消息保存
	private Dictionary<ChatChannelType,int> m_MsgToRead = new Dictionary<ChatChannelType, int>();
	private Queue<ChannelMsgDefine> m_PrivateFinalUIText = new Queue<ChannelMsgDefine>();
	private Queue<ChannelMsgDefine> m_WorldFinalUIText = new Queue<ChannelMsgDefine>();
	private Queue<ChannelMsgDefine> m_CurrFinalUIText = new Queue<ChannelMsgDefine>();
	private Queue<ChannelMsgDefine> m_PlayModeFinalUIText = new Queue<ChannelMsgDefine>();
	private Queue<ChannelMsgDefine> m_GuildFinalUIText = new Queue<ChannelMsgDefine>();
	private Queue<ChannelMsgDefine> m_AnnounceFinalUIText = new Queue<ChannelMsgDefine>();




}
