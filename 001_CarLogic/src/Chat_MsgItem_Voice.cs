using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Chat_MsgItem_Voice : Chat_BaseMsgItem
{
	private bool _isRead;
	private bool _isLeft;
	private bool _isSelf;
	private float _widthOffset = 0;
	private float _voiceLength = 0;
	private string _voiceStr = string.Empty;
	private float _maxWidth = 2000f;
	private UISprite _bg = null;
	private UISprite _vocieIcon = null;
	private UISprite _newIcon = null;
	private UISpriteAnimation _animation = null;
	private ChatVoiceData chatVoiceData = new ChatVoiceData();
	private bool isPlay;

	/// <summary>
	/// Every live item per voice file ID; the read state is shared between them, and the file is
	/// deleted once the last one is released.
	/// </summary>
	private static Dictionary<string, List<Chat_MsgItem_Voice>> _allVoice = new Dictionary<string, List<Chat_MsgItem_Voice>>();

	public void Init(bool isLeft, bool isSelf, float widthOfffset)
	{
		_isLeft = isLeft;
		_isSelf = isSelf;
		_widthOffset = widthOfffset;
	}

	public void SetWidthOffset(float widthoffset)
	{
		_widthOffset = widthoffset;
	}

	public override void Generate(Transform parent, Vector3 localPos)
	{
		if (_isLeft)
		{
			m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Voice_other";
		}
		else
		{
			m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_Voice_self";

		}

		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);

		AbstractView view = m_go.GetComponent<AbstractView>();
		if (view == null)
		{
			view = m_go.AddComponent<AbstractView>();
		}
		// Position and play callbacks are set up in OnStart; release removes this item from the
		// shared registry.
		view.OnStart += OnStart;
		view.OnRelease += OnDestroy;

		m_go.transform.SetParent(parent, false);
		Transform bgTransfrom = m_go.transform.FindChild("bg");
		_bg = bgTransfrom.GetComponent<UISprite>();

		Transform clickTransform = m_go.transform.FindChild("click");
		UIEventListener UIListener = clickTransform.GetComponent<UIEventListener>();
		UIListener.onClick = OnClick;

		Transform speakTransform = m_go.transform.FindChild("speak");
		_vocieIcon = speakTransform.GetComponent<UISprite>();
		_animation = speakTransform.GetComponent<UISpriteAnimation>();

		Transform newTransform = m_go.transform.FindChild("new");
		_newIcon = newTransform.GetComponent<UISprite>();

		string fileId = Regex.Match(m_Text, @"key:(.+)\*Speech\*/>").Groups[1].Value;
		_voiceStr = fileId;
		// A player's own clips start read; the others follow the first registered item for the
		// same file.
		_isRead = _isSelf;
		if (_allVoice.ContainsKey(_voiceStr))
		{
			_isRead = _isRead || _allVoice[_voiceStr][0]._isRead;
		}
		_newIcon.gameObject.SetActive(!_isRead);
		string length = Regex.Match(m_Text, @"length:(\d+),").Groups[1].Value;
		// float.Parse throws when the text has no "length:<digits>," part.
		_voiceLength = float.Parse(length);
		Transform timeTransform = m_go.transform.FindChild("time");
		UILabel label = timeTransform.GetComponent<UILabel>();
		label.text = length + "\"";

		if (!_allVoice.ContainsKey(_voiceStr))
		{
			_allVoice.Add(_voiceStr, new List<Chat_MsgItem_Voice>());
		}
		// Registered even when an entry exists, so each item must be removed through OnDestroy.
		_allVoice[_voiceStr].Add(this);
	}

	public void DismissNewIcon()
	{
		_isRead = true;
		if (_newIcon != null)
		{
			_newIcon.gameObject.SetActive(false);
		}
	}

	public void OnClick(GameObject go)
	{
		if (_allVoice.ContainsKey(_voiceStr))
		{
			// Clicking one copy clears the unread marker on every item for the same file.
			int count = _allVoice[_voiceStr].Count;
			for (int i = 0; i < count; i++)
			{
				_allVoice[_voiceStr][i].DismissNewIcon();
			}
		}
		UIChatMsgList uiChatList = m_go.transform.GetComponentInParent<UIChatMsgList>();
		UIChatMain uiChat = m_go.transform.GetComponentInParent<UIChatMain>();
		UIChatPrivateMain uiChatPrivate = m_go.transform.GetComponentInParent<UIChatPrivateMain>();
		ChatVoiceViewCtrl voiceViewCtrl = null;
		if (uiChat != null)
		{
			voiceViewCtrl = uiChat.voiceViewCtrl;
		}
		else if (uiChatPrivate != null)
		{
			voiceViewCtrl = uiChatPrivate.voiceViewCtrl;
		}
		if (uiChatList != null)
		{
			// Stops the list from scrolling while the clip is played.
			uiChatList.WillLockScrollView = true;
		}
		if (voiceViewCtrl != null)
		{
			// A second click stops playback; otherwise the shared voice data is handed to the
			// controller, which calls back to start the animation.
			if (isPlay)
			{
				isPlay = false;
				voiceViewCtrl.OnStopPlayVoice(true);
			}
			else
			{
				voiceViewCtrl.OnPlayVoiceMessage(chatVoiceData);
			}
		}
		UIChatCurrentContent curContent = m_go.transform.GetComponentInParent<UIChatCurrentContent>();
		if (curContent != null)
		{
			curContent.OnChatVoiceClick();
		}
	}

	/// <summary>
	/// Call after Generate; it uses the icon widths set there.
	/// </summary>
	public void SetLimitWidth(float width)
	{
		_maxWidth = width;
		Transform bgTransfrom = m_go.transform.FindChild("bg");
		UISprite _bg = bgTransfrom.GetComponent<UISprite>();

		// Clip length is limited to 1 to 10 seconds for sizing.
		float iconLength = Mathf.Clamp(_voiceLength, 1f, 10f);
		int useWidth = (int)(width - _vocieIcon.width);
		useWidth -= _newIcon.width;
		float minPrecent = 0.2f;
		// Background takes 20% to 100% of the usable width: 0.2 at 1 second, 0.2 + 0.8 * 0.1 * 5 =
		// 0.6 at 5 seconds, 1.0 at 10 seconds or more.
		int newWidth = (int)(useWidth * (minPrecent + (1 - minPrecent) * 0.1f * iconLength));
		_bg.width = newWidth;
		if (_isLeft)
		{
			Vector3 locatlPos = _newIcon.transform.localPosition;
			// On the left the marker overlaps the end of the background by 35% of its own width.
			locatlPos.x = _bg.transform.localPosition.x + _bg.width - (int)(_newIcon.width * 0.35f);
			_newIcon.transform.localPosition = locatlPos;
		}
		else
		{
			// On the right the speaker icon sits just after the end of the background.
			Vector3 locatlPos = _vocieIcon.transform.localPosition;
			locatlPos.x = _bg.transform.localPosition.x + _bg.width;
			_vocieIcon.transform.localPosition = locatlPos;
		}
	}

	/// <summary>
	/// Only active parts count, so the width shrinks once the unread marker is hidden.
	/// </summary>
	public override float GetWidth()
	{
		float width = 0;
		if (_bg.gameObject.activeSelf)
		{
			width += _bg.width;
		}
		if (_newIcon.gameObject.activeSelf)
		{
			width += _newIcon.width;
		}
		if (_vocieIcon.gameObject.activeSelf)
		{
			width += _vocieIcon.width;
		}
		return width;
	}

	public void OnStart()
	{
		// Right-aligned clips are placed from the grandparent's x, minus this width and the
		// offset, so the item ends at the right edge.
		if (!_isLeft)
		{
			Vector3 pos = m_go.transform.localPosition;
			Vector3 pPos = m_go.transform.parent.parent.localPosition;
			m_go.transform.localPosition = new Vector3(-pPos.x - GetWidth() - _widthOffset, pos.y, pos.z);
		}

        chatVoiceData.fileId = _voiceStr;
        chatVoiceData.handleStartPlay =
            (fileId) =>
            {
                // Callbacks ignore events for other files, since several items can share one
                // controller.
                if (fileId == _voiceStr)
                {
                    isPlay = true;
                    if (_animation != null)
                    {
                        _animation.enabled = true;
                    }
                }
            };
        chatVoiceData.handleStopPlay = 
            (fileId) =>
            {
                if (fileId == _voiceStr)
                {
                    isPlay = false;
                    if (_animation != null)
                    {
                        _animation.enabled = false;
                    }
                    if (_vocieIcon != null)
                    {
                        // Frame 3 is left showing as the resting icon after playback stops.
                        _vocieIcon.spriteName = _animation.namePrefix + "3";
                    }
                }
            };
        chatVoiceData.handlePlayFinish =
            () =>
            {
                isPlay = false;
                if (_animation != null)
                {
                    _animation.enabled = false;
                }
                if (_vocieIcon != null)
                {
                    _vocieIcon.spriteName = _animation.namePrefix + "3";
                }
            };
	}

	/// <summary>
	/// When the last item for a file is released, the registry entry and the recorded file are both
	/// removed.
	/// </summary>
	public void OnDestroy()
	{
		if (_allVoice.ContainsKey(_voiceStr))
		{
			_allVoice[_voiceStr].Remove(this);
			if (_allVoice[_voiceStr].Count <= 0)
			{
				_allVoice.Remove(_voiceStr);
				VoiceManager.DeleteRecordFileById(_voiceStr);

			}
		}
	}
}
