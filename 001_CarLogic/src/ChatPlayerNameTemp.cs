/*
 * Keeps a short list of recent private-chat partners, newest at the end, and mirrors it to
 * PlayerPrefs as ChatPrivateTemp_N keys that each hold "id-name". It also keeps an id-to-name map
 * for lookups. PushMsgName updates both, and LoadFromDisk rebuilds the list from the stored keys.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;

public class ChatPlayerNameObject{
	public int m_PlayerID = -1;
	public string m_PlayerName = "null";
	
	public ChatPlayerNameObject(int playerID,string playerName){
		m_PlayerID = playerID;
		m_PlayerName = playerName;
	}
}
public class ChatPlayerNameTemp  {
	private static ChatPlayerNameTemp m_Instance = null;
	public static ChatPlayerNameTemp Instance{
		get{
			if(m_Instance == null){
				m_Instance = new ChatPlayerNameTemp();
			}
			return m_Instance;
		}
	}
	public const int maxCount = 7;
	public const int nCountEx = 20;
	private List<ChatPlayerNameObject> m_List = new List<ChatPlayerNameObject>();
	public List<ChatPlayerNameObject> PlayerNameList{
		get{
			return m_List;
		}
	}
	
	//添加至map
	public Dictionary<int, string> m_playerNameList = new Dictionary<int, string>();
	public void PushPlayerName(int playerID, string name)
	{
		m_playerNameList[playerID] = name;
	}
	public string getName(int id)
	{
		string ret = string.Empty;
		if (m_playerNameList.ContainsKey(id))
		{
			ret = m_playerNameList[id];
		}
		return ret;
	}
	/// <summary>
	/// The local player is never recorded. Any existing entry for this id is removed before the new
	/// one is appended, so a returning partner moves to the end; once there are more than 7
	/// entries, the oldest one at index 0 is dropped.
	/// </summary>
	public void PushMsgName(int playerID,string playerName){
		if(playerID != GlobalData.Instance.PlayerInfo.PlayerId){
			for(int i = m_List.Count - 1;i >= 0;i --){
				if(m_List[i].m_PlayerID == playerID){
					m_List.RemoveAt(i);
				}
			}
			m_List.Add(new ChatPlayerNameObject(playerID,playerName));
			if(m_List.Count > maxCount){
				m_List.RemoveAt(0);
			}
			saveToDisk();

			//添加至map
			PushPlayerName(playerID, playerName);
			
		}
	}
	
	
	
	private void saveToDisk(){
		for(int i = 0;i < m_List.Count;i ++){
			PlayerPrefs.SetString("ChatPrivateTemp_" + i.ToString(), m_List[i].m_PlayerID.ToString()+ "-" + m_List[i].m_PlayerName);
		}
		PlayerPrefs.Save();
	}
	
	public void DeleteAll()
	{
		// Deletion stops at the first missing key, since the keys are written as an unbroken run
		// starting from index 0.
		for (int i = 0; i < nCountEx; i++)
		{
			string key = "ChatPrivateTemp_" + i.ToString();
			if (PlayerPrefs.HasKey(key))
			{
				PlayerPrefs.DeleteKey(key);
			}
			else
			{
				break;
			}
		}
	}
	public void LoadFromDisk(){
		string key = "null";
		for(int i = 0;i < nCountEx;i ++){
			key = "ChatPrivateTemp_" + i.ToString();
			if(PlayerPrefs.HasKey(key)){
				string _str = PlayerPrefs.GetString(key);
				int _playerID = 0;
				// The text before the first '-' must be non-empty and parse as the id, and the
				// rest is the name: "12-Bob-X" loads id 12 with name "Bob-X", while "-5-Bob" is
				// skipped.
				if(_str.IndexOf('-') > 0 && int.TryParse(_str.Substring(0, _str.IndexOf('-')),out _playerID)){
					string _playerName = _str.Substring(_str.IndexOf('-') + 1,_str.Length - _str.IndexOf('-') - 1);
					ChatPlayerNameObject obj = new ChatPlayerNameObject(_playerID,_playerName);
					m_List.Add(obj);
					D.Log("chat_PrivateSave playerID= " + obj.m_PlayerID + "-----chat_PrivateSave name=" + obj.m_PlayerName) ;
				}
			}else{
				break;
			}
		}
	}
}
