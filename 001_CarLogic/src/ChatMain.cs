/*
 * Keeps two process-wide singletons for the chat window. ChatMainStatusUI holds the chosen trumpet
 * and broadcast colours and the current private-chat target, and ChatMain owns the loaded chat
 * prefab. LoadScene picks the channel, then loads or reuses the prefab and hands it through
 * OnEnter to loadMainChat. loadMainChat binds the UIChatMain component, makes it visible and
 * passes the prefab to the chat scene. Message, delete and send-OK calls reach UIChatMain only
 * while the window exists and is visible, and OnDestroy tears it down.
 */
using UnityEngine;


using System.Collections.Generic;
using System;
/// <summary>
/// Chat Main Status 的 UI状态.
/// </summary>
public class ChatMainStatusUI
{
	static ChatMainStatusUI m_Instance;
    private int _privateId;
    private string _privateName;

    public int PrivateId { get { return _privateId; } }
    public string PrivateName { get { return _privateName; } }
	public Chat_Color_WorldMsg trumpetColor;
	public Chat_Color_WorldMsg broadcastColor;


	/// <summary>
	/// Creates the instance lazily and runs reset once, so the first caller sees both colours as
	/// None and no private target.
	/// </summary>
	public static ChatMainStatusUI GetInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = new ChatMainStatusUI();
			m_Instance.reset();
		}
		
		return m_Instance;
	}

    public void setPrivate(int id,string name) {
        _privateId = id;
        _privateName = name;
    }

	public void reset()
	{
		trumpetColor = Chat_Color_WorldMsg.None;
		broadcastColor = Chat_Color_WorldMsg.None;

        // An id of -1 and an empty name mark that no private-chat partner is selected.
        _privateId = -1;
        _privateName = string.Empty;
	}
}

public class ChatMain 
{
	private static ChatMain m_Instance = null;
	
	private GameObject 		m_Bg;
	
	public System.Action  OnCloseChatCallback  = () => { };
	
	public float LastSendWorldTime = float.MinValue;
	public ChatChannelType Channel = ChatChannelType.World;
	
	UIChatMain m_chatMain;
	public List<ChatSpeakerDefine> SpeakerList;
    private static System.Action dzt;
	
	private bool isVisible = true;
	public bool Visible
	{
		// Reads true only when the prefab exists and was last set visible, so it is false before
		// loading and after OnDestroy.
		get{ return checkUI_Enable();}
		set{
			// With no prefab loaded the assignment is dropped entirely, and isVisible keeps its
			// old value.
			if(m_Bg != null) {
				isVisible = value;
				m_Bg.SetActive(isVisible);
				if(isVisible)
					m_chatMain.refreshList();
			}
		}
	}

	public static ChatMain GetInstance()
	{
		if(m_Instance == null)
		{
			m_Instance = new ChatMain();
		}
		
		return m_Instance;
	}
	
	
	
	
	
	public void OnEnter(GameObject bg)
	{	
		loadMainChat(bg);
	}
	
	public void LoadScene(int subId = 0)
	{
		Channel = ChatHelpfulUtil.GetChatChannel(subId);

		string path = "ResUIPrefabs/ChatWindow/ChatMain";
		
		// The prefab is instantiated only on the first load; later calls reuse the existing
		// object.
		if(m_Bg == null)
			UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (GameObject obj, object data)=>{
				
				var bg = GameObject.Instantiate(obj);
				OnEnter(bg);
			});
		else
			OnEnter(m_Bg);
		
		
	}
	
	public void OnDestroy()
	{
		// The close callback runs before the prefab is destroyed, so listeners can still see the
		// window.
		if(OnCloseChatCallback != null)
		{
			OnCloseChatCallback();
		}
		
		if(null != m_Bg)
		{
			GameObject.Destroy(m_Bg);
			m_Bg = null;
		}
		
		
		
		if(m_chatMain!= null)
			GameObject.Destroy(m_chatMain);
		
		
		m_Bg = null;
		m_chatMain = null;
		
	}
	public bool openShowchat = true;

	public void showMainChat()
	{
        if (!UIChatMain.openShowSpeaker)
            return;

        if(!openShowchat)
            return;
        // Blocks repeat calls for half a second: the flag is cleared here and set again by the
        // delayed callback, so a second tap within 0.5 s returns early.
        openShowchat = false;
        Singleton<GlobalDelegate>.Instance.View.CallDelay(() => {
            openShowchat = true;
        }, 0.5f);

		int id = ChatHelpfulUtil.GetChatDefaultChannelId();
		Singleton<SceneManager>.Instance.PushScene(SceneId.Chat, id);
	}

    public void showPrivateChat(int playerId=-1,int serverId=-1,string playerName="") {
            ChatPrivateMain.GetInstance().showPrivateChat(playerId, serverId, playerName);
    }
	
	public void loadMainChat(GameObject bg)
	{
		m_Bg = bg;
		
		m_chatMain = m_Bg.GetComponent<UIChatMain>();
        // Visible is set only after m_Bg is assigned, because the setter ignores the value while
        // m_Bg is null; here it activates the object and refreshes the list.
        Visible = true;
		
		SceneChat s = Singleton<SceneManager>.Instance.GetScene<SceneChat>(SceneId.Chat.ToString());
		s.OnEnter(m_Bg);
	}
	
	public void addMsg(ChatChannelType msgType, ChannelMsgDefine define)
	{
		// Messages that arrive while the window is closed or hidden are dropped, not queued.
		if(checkUI_Enable())
		{
			m_chatMain.addMsg(msgType, define);
		}
	}
	
	public void DelMsg(UIChatMsg msg)
	{
		if(checkUI_Enable())
		{
			m_chatMain.DelMsg(msg);
		}
	}
	
	public bool IsUIEnable()
	{
		return checkUI_Enable();
	}
	
	private bool checkUI_Enable()
	{
		if(m_Bg != null && isVisible && m_Bg != null)
			return true;
		
		return false;
	}

	public void eventSendOK()
	{
		if(checkUI_Enable()) {
			m_chatMain.clearInput();
		}
	}
}
