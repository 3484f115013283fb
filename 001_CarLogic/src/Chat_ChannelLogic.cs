/*
 * Builds join and quit requests for room and love channels on behalf of the local player. It uses
 * the server's acknowledgements to track whether the player is in channel "1" and which room or
 * love channel is current.
 */
using UnityEngine;
using CarRaceGlobal;

public class Chat_ChannelLogic{
	private static Chat_ChannelLogic m_Instance = null;

	public static Chat_ChannelLogic Instance {
		get{
			if(m_Instance == null){
				m_Instance = new Chat_ChannelLogic();
			}
			return m_Instance;
		}
	}

	public bool m_IsInWorld = false;
	/// <summary>
	/// "-1" means no room or love channel is current; only the On_ callbacks change it, not the
	/// join calls.
	/// </summary>
	public string m_CurrChannelID = "-1";


	public void JoinChannel_SeasonRoom(int roomID= -1){
		JoinChannelDefine define = new JoinChannelDefine();
		define.m_PlayerID = GlobalData.Instance.PlayerInfo.PlayerId;
		define.m_PlayerName = GlobalData.Instance.PlayerInfo.PlayerName;
		define.m_ChannelStr = "room_Season" + roomID.ToString();
		Chat_NetSender.JoinChannel(define);
	}

	public void JoinChannel_PVPRoom(int roomID = -1) {
		JoinChannelDefine define = new JoinChannelDefine();
		define.m_PlayerID = GlobalData.Instance.PlayerInfo.PlayerId;
		define.m_PlayerName = GlobalData.Instance.PlayerInfo.PlayerName;
		define.m_ChannelStr = "room_" + roomID.ToString();
		Chat_NetSender.JoinChannel(define);
	}
	public void JoinChannel_LoveRoom(int roomId = -1){
		JoinChannelDefine define = new JoinChannelDefine();
		define.m_PlayerID = GlobalData.Instance.PlayerInfo.PlayerId;
		define.m_PlayerName = GlobalData.Instance.PlayerInfo.PlayerName;
		define.m_ChannelStr = "love_" + roomId.ToString();
		Chat_NetSender.JoinChannel(define);
	}
	public void QuitChannel_Room(){
		// Nothing is sent unless a join was acknowledged.
		if(m_CurrChannelID != "-1"){
			QuitChannelDefine define = new QuitChannelDefine();
			define.m_PlayerId = GlobalData.Instance.PlayerInfo.PlayerId;
			define.m_ChannelStr = m_CurrChannelID;
			Chat_NetSender.QuitChannel(define);
		}
	}
	
	public void On_JoinChannelOK(string channelId){
		D.Log("----channelId----" + channelId) ;
		if(channelId == "1"){
			m_IsInWorld = true;
		}
		// Season rooms also start with "room_" (for example "room_Season3"), so they are tracked
		// here too; the length check keeps Substring from throwing on short ids such as "1".
		if(channelId.Length >= 5){
			if(channelId.Substring(0,5) == "room_"){
				m_CurrChannelID = channelId;
			}else if(channelId.Substring(0,5) == "love_"){
				m_CurrChannelID = channelId;
			}
		}
		
		
	}
	public void On_QuitChannelOK(string channelId){
		if(channelId == "1") {
			m_IsInWorld = false;
		} else if(channelId.Length >= 5 && channelId.Substring(0, 5) == "room_") {
			m_CurrChannelID = "-1";
		}else if(channelId.Length >= 5 && channelId.Substring(0,5) == "love_"){
			m_CurrChannelID = "-1";
		}
	}
}
