/*
 * Lazily created singleton that owns the private chat window. On first show it loads the window
 * prefab asynchronously from an asset bundle, then keeps the root GameObject and its
 * UIChatPrivateMain component. showPrivateChat rebuilds the shared conversation order in
 * ChatPrivateMainStatusUI from ChatPrivate_MsgDataPool, then either refreshes the open window or
 * loads it. Message, deletion, send-confirmation and red-dot calls reach the component only while
 * checkUI_Enable holds; otherwise they are dropped. DestroyMainChat clears both references so the
 * next show loads a new copy.
 */
using System;
using CarLogic;
using CarRaceGlobal;
using UnityEngine;
using System.Collections.Generic;

public class ChatPrivateMain
{
    private static ChatPrivateMain m_Instance = null;
    private GameObject m_Bg;
    private UIChatPrivateMain m_chatMain;

    private const string m_PrefabPath = "ResUIPrefabs/ChatWindow/ChatPrivateMain";

    /// <summary>
    /// Starts true, so a newly loaded window counts as enabled; checkUI_Enable requires both this
    /// flag and a loaded m_Bg.
    /// </summary>
    bool isVisible = true;//处增加bool以保证只有表现层访问UI元素

    public string GetPath()
    {
        return m_PrefabPath;
    }

    public bool Visible
    {
        get
        {
            return checkUI_Enable();
        }
        // Setting is ignored until the prefab is loaded. Setting true also rebuilds the message
        // list through m_chatMain, so loadMainChat assigns the component before it sets this
        // property.
        set
        {
            if (m_Bg != null)
            {
                isVisible = value;
                m_Bg.SetActive(isVisible);
                if (isVisible)
                {
                    m_chatMain.refreshList();
                }
            }
        }
    }

    //----------------------------------------------
    // 单例
    //----------------------------------------------
    public static ChatPrivateMain GetInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new ChatPrivateMain();
        }

        return m_Instance;
    }

    void showMainChat()
    {
        if (m_Bg == null)
        {

            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(GetPath(),
            (GameObject obj, System.Object data) => {
                // The load can finish after another load has already set m_Bg; the existing window
                // is then reused instead of a second copy being instantiated.
                if (m_Bg != null)
                {
                    loadMainChat(m_Bg, data);
                    return;
                }
                GameObject chatMainGo = GameObject.Instantiate(obj);
                loadMainChat(chatMainGo, data);
            }, null, false, false);
        }
        else
        {
            loadMainChat(m_Bg, null);
        }
    }

    public void showPrivateChat(int playerId, int serverid,string playerName)
    {
        // Only a positive id names a player to open: it is put at the front of the order, and a
        // server request takes it off the blacklist. showPrivateChatByIcon passes -1 to skip this
        // step.
        if (playerId > 0)
        {
            ChatPrivate_MsgDataPool.GetInstance().AddShowMsg(new PrivateShowMsgData(playerId, serverid, playerName));
            ChatPrivateMainStatusUI.GetInstance().insertPrivate(0, playerId, serverid, playerName);
            if (ChatHelpfulUtil.IsInBlackList(playerId))
            {
                FriendSendData.RequestRemoveBlackList(playerId);
            }
        }
        
        List<PrivateShowMsgData> list = ChatPrivate_MsgDataPool.GetInstance().GetAllShowMsg();
        // Pool entries are walked from last to first, and each one is moved to the end of the
        // order, so they end up reversed. For example, with order [X] and pool [A, B, C], opening
        // A gives [A, X, C, B].
        for (int i = list.Count - 1; i >= 0; i--)
        {
            PrivateShowMsgData data = list[i];
            if (data.playerId > 0 && data.playerId != playerId)
            {
                ChatPrivateMainStatusUI.GetInstance().addPrivate(data.playerId,data.serverId,data.playerName);
            }
        }
        // Selects the head of the order, which is the requested player whenever a positive id was
        // given.
        ChatPrivateMainStatusUI.GetInstance().chooseFirst();

        if (checkUI_Enable())
        {
            m_chatMain.updateStatusUI();
        }
        else
        {
            showMainChat();
        }
    }

    public void showPrivateChatByIcon()
    {
        showPrivateChat(-1, -1,string.Empty);
    }

    /// <summary>
    /// The window's close paths call this; with both references null, the forwarding methods do
    /// nothing and the next show reloads the prefab.
    /// </summary>
    public void DestroyMainChat()
    {
        if (m_Bg != null)
        {
            UnityEngine.Object.Destroy(m_Bg);
        }
        if (m_chatMain != null)
        {
            UnityEngine.Object.Destroy(m_chatMain);
        }
        m_Bg = null;
        m_chatMain = null;
    }

    void loadMainChat(GameObject bg, System.Object o)
    {
        m_Bg = bg;

        m_chatMain = m_Bg.GetComponent<UIChatPrivateMain>();

        Visible = true;
    }

    public void addMsg(ChannelMsgDefine define, int playerId)
    {
        if (checkUI_Enable())
        {
            m_chatMain.addMsg(define, playerId);
        }
    }

	public void DelMsg(UIChatMsg msg)
	{
	    if (checkUI_Enable())
	    {
	        m_chatMain.DelMsg(msg);
	    }
	}

	public bool IsUIEnable()
    {
        return checkUI_Enable();
    }
    
    bool checkUI_Enable()
    {
        if (m_Bg != null && isVisible && m_Bg != null)
        {
            return true;
        }
        return false;
    }

    public void eventSendOK()
    {
        if (checkUI_Enable())
        {
            m_chatMain.clearInput();
        }
    }
    
    public void refreshIcon()
    {
        // Unread messages take priority; the icon is hidden only when nothing is unread and the
        // conversation list is empty.
        if (ChatPrivate_MsgDataPool.GetInstance().hasNewMsg())
        {
            UIBottomWidget.Current.SetChatPrivateIconMode(ChatPrivateIconMode.NewMsg);
        }
        else if (ChatPrivateMainStatusUI.GetInstance().ListOrder.Count == 0)
        {
            UIBottomWidget.Current.SetChatPrivateIconMode(ChatPrivateIconMode.UnVisible);
        }
        else
        {
            UIBottomWidget.Current.SetChatPrivateIconMode(ChatPrivateIconMode.Visible);
        }
    }

    public void setNewMsgTip(int playerId)
    {
        // No red dot is set for the conversation already chosen, because that is the one on
        // screen.
        if (ChatPrivateMainStatusUI.GetInstance().ChooseId == playerId)
        {
            return;
        }
        if (checkUI_Enable())
        {
            m_chatMain.setNewMsgTip(playerId);
        }

    }
}
