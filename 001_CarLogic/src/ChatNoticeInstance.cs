/*
 * Lazily creates one chat notice overlay and exposes its view, its UI camera's multi-touch flag
 * and its visibility. The first read of Instance builds the object and calls Initialize.
 * Initialize loads the notice prefab asynchronously. When the prefab arrives, it waits for
 * Chat_MsgItemGenerator.InitList to load the message part prefabs before instantiating it. Until
 * both loads finish, the view and camera fields stay null, so MultiTouch reads false and ignores
 * writes. The instantiated notice is kept across scene loads.
 */
using System;
using UnityEngine;

public class ChatNoticeInstance
{
    private static ChatNoticeInstance m_Instance = null;
    private const string m_PrefabPath      = "Assets/RawResources/Custom/Chat/Prefabs/Chat_Notice";

    private GameObject        m_Go;
    private UICamera          _uiCamera;
    private ChatNoticeView    _noticeView;
    
    public ChatNoticeView NoticeView
    {
        get { return _noticeView; }
    }

    public static ChatNoticeInstance Instance
    {
        get {
            if (m_Instance == null) {
                m_Instance = new ChatNoticeInstance();
                m_Instance.Initialize();
            }
            return m_Instance;

        }
    }

    /// <summary>
    /// Destroys any earlier notice object first, so a repeated call leaves at most one. If no
    /// camera renders the UI layer, nothing is loaded and m_Go stays null.
    /// </summary>
    public void Initialize()
    {
        if (m_Go != null)
        {
            UnityEngine.Object.DestroyImmediate(m_Go);
        }
        m_Go = null;

        int uiLayer = LayerMask.NameToLayer("UI");
        if (UICamera.FindCameraForLayer(uiLayer) != null) {
            GameObject camera = UICamera.FindCameraForLayer(uiLayer).gameObject;
            if (camera != null) {
                // The prefab callback does not instantiate right away. It chains into InitList, so
                // the notice is built only after every part prefab has been pooled.
                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(m_PrefabPath, (obj, userData) => {
                    Chat_MsgItemGenerator.InitList(delegate() {
                        if (obj != null) {
                            m_Go                 = GameObject.Instantiate(obj);
                            // Pushed to z -700 in front of other UI at the same origin, with
                            // identity rotation and unit scale.
                            m_Go.transform.localPosition = new Vector3(0f,0f,-700f);
                            m_Go.transform.localRotation = Quaternion.identity;
                            m_Go.transform.localScale    = Vector3.one;
                            _noticeView = m_Go.GetComponentInChildren<ChatNoticeView>();
                            _uiCamera = m_Go.GetComponentInChildren<UICamera>();
                            GameObject.DontDestroyOnLoad(m_Go);
                        }
                    });
                },null, false, false);
            }
        }
    }

    public void ReplaceSystemMsg()
    {
        _noticeView.ReplaceSystem();
    }

    public bool MultiTouch
    {
        get
        {
            if (_uiCamera == null)
                return false;
            return _uiCamera.allowMultiTouch;
        }
        set
        {
            if (_uiCamera != null)
                _uiCamera.allowMultiTouch = value;
        }
    }

    public void ForceHideChatNotice()
    {
        m_Go.SetActive(false);
    }

    public void ForceShowChatNotice()
    {
        m_Go.SetActive(true);
    }
}
