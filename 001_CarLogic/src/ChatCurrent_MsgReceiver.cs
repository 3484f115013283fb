/*
 * Lazily created singleton that hands each incoming current-channel message to its
 * ReceiveNewCurrentMsg subscribers, with an "<ID=playerId>" tag built from the sender id put in
 * front of the text.
 */
using UnityEngine;
using System;

public class ChatCurrent_MsgReceiver{
	private static ChatCurrent_MsgReceiver m_Instance;
	public Action<int,string,ChannelMsgDefine> ReceiveNewCurrentMsg = delegate(int playerId,string msg,ChannelMsgDefine define){
	};
	public static ChatCurrent_MsgReceiver GetInstance(){
		if(m_Instance == null){
			m_Instance = new ChatCurrent_MsgReceiver();
		}
		return m_Instance;
	}
	public void PushCurrentMsg(ChannelMsgDefine _define){
		if(ReceiveNewCurrentMsg != null){
			string msg = string.Format("<ID={0}>", _define.m_PlayerId) + _define.m_Msg;
			ReceiveNewCurrentMsg(_define.m_PlayerId,msg,_define);
		}
	}
}
