/*
 * Renders one player chat message as a bubble. Init fills in the name, SVIP and VIP badges and the
 * server tag, positions them for the bubble's side and wires background clicks. It then builds the
 * text, sizes the background, measures the whole item and loads the avatar. buildMsg generates the
 * text into msgContainer and stores it in _msgItem, updateBgSize measures that item to size either
 * the plain or the magic background, and updateTotalSize measures the finished transform into
 * Size. Changing LimitSize after Init repeats these layout steps in the same order, and
 * setVipColor may regenerate the text in a VIP colour.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CarRaceGlobal;

public class UIChatPlayerMsg : UIChatMsg {
	[SerializeField] protected Transform msgContainer;
	[SerializeField] protected UISprite		msgBg;
	[SerializeField] protected UISprite 	magicBgSprite;
	[SerializeField] protected UITexture	playerHead;
	[SerializeField] protected GameObject	playerVipContainer;
	[SerializeField] protected UISprite		playerSVipSprite;
	[SerializeField] protected UISprite 	playerVipSprite;
	[SerializeField] protected UILabel		playerVipLabel;
	[SerializeField] protected GameObject		playerName;
	[SerializeField] protected MsgAnchorSide anchorSide;
	[SerializeField] protected UILabel 		serverName;

	public string magicBgTest = string.Empty;

	//--包边--
	private static readonly Vector4 _txtTobgOffset = new Vector4(20, 10, 15, 15);
	/// <summary>
	/// Width kept free beside a plain bubble; LimitSize.x minus this value is the widest the bubble
	/// may grow.
	/// </summary>
	private static readonly float _bgToPanelOffset = 128.0f;

	/// <summary>
	/// Same padding and free width as above, used instead when a magic background is shown.
	/// </summary>
	private static Vector4 _txtToMagicBgOffset = new Vector4(133, -55, 55, 15);
	private static float _magicBgToPanelOffset = 80.0f;
	//--包边--

	private Chat_MsgItem_Info 	_msgItem;
	private Vector2 			_size;

	public static string SelfPrefabLocation
	{
		get{return "Custom/Chat/Prefabs/ChatMsgItem/UIChatSelfMsg";}
	}

	public static string OrtherPrefabLocation
	{
		get{return "Custom/Chat/Prefabs/ChatMsgItem/UIChatPlayerMsg";}
	}

	public override Vector2 Size { get {return _size;} }
	public override MsgAnchorSide AnchorSide { get{return anchorSide;} }

	public Action<UIChatMsg, UISprite> OnHeadClick;

	public override void Init ()
	{
		base.Init ();

		// SVIP status picks the name colour and shows the SVIP icon; all other players get a white
		// name and no icon.
		if (SvipData.isSvip (_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel)) {
			playerName.transform.Find<PrivilegesIcon>("NameWithPrivileges").Set(_msgDefine.m_PlayerName,_msgDefine.QqPrivilegesPlayerInfo, SvipData.SvipNameColor());
			playerSVipSprite.gameObject.SetActive (true);
			playerSVipSprite.spriteName = SvipData.svipIcon (_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel);
		} else {
			playerName.transform.Find<PrivilegesIcon>("NameWithPrivileges").Set(_msgDefine.m_PlayerName,_msgDefine.QqPrivilegesPlayerInfo, Color.white);
			playerSVipSprite.gameObject.SetActive (false);
		}
		if (_msgDefine.m_VipLevel > 0) {
			playerVipContainer.gameObject.SetActive (true);
			Vip_Util.SetVipICon (playerVipContainer.transform.Find ("VIPSprite").gameObject, playerVipLabel, _msgDefine.m_VipLevel);
		} else {
			playerVipContainer.gameObject.SetActive(false);
		}

		// Compared with the local player's server; a different id shows the server tag and changes
		// how the name is anchored on the right side.
		bool isFromServerOther = _msgDefine.m_ServerId != CarRaceGlobal.GlobalData.Instance.PlayerInfo.ServerId;
		// Left side: the name keeps its anchor only when a VIP or SVIP badge is shown. With no
		// badge, the name moves to the VIP sprite's spot. With VIP only, it anchors to the VIP
		// label. With SVIP only, the SVIP icon's anchor is turned off and the icon moves to the
		// VIP sprite's spot.
		if (anchorSide == MsgAnchorSide.LEFT_SIDE) {
			var anchor = playerName.GetComponent<UIAnchor> ();
			if (anchor != null)
				anchor.enabled = _msgDefine.m_VipLevel > 0 || SvipData.isSvip(_msgDefine.m_NobleGrade,_msgDefine.m_NobleLevel);
			
			if (_msgDefine.m_VipLevel <= 0 && !SvipData.isSvip (_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel)) {
				playerName.transform.position = playerVipSprite.transform.position;
			}
			if (_msgDefine.m_VipLevel > 0 && !SvipData.isSvip (_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel)&& anchor!=null)
				anchor.container = playerVipLabel.gameObject;

			if (_msgDefine.m_VipLevel <= 0 && SvipData.isSvip (_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel)) {
				var svipanchor = playerSVipSprite.GetComponent<UIAnchor> ();
				if (svipanchor != null)
					svipanchor.enabled = _msgDefine.m_VipLevel > 0;
				if (_msgDefine.m_VipLevel <= 0)
					playerSVipSprite.transform.position = playerVipSprite.transform.position;
			}
				
		} else {
			// Right side: the name stays anchored only for a player from another server. For the
			// same server it takes the hidden server label's position, and the VIP label follows
			// the name unless the player is SVIP.
			var anchor = playerName.GetComponent<UIAnchor> ();
			if (anchor != null) {
				anchor.enabled = isFromServerOther;
			}
			if (!isFromServerOther)
				playerName.transform.position = serverName.transform.position;
			
			var nameAnchor = playerVipLabel.GetComponent<UIAnchor> ();
			if (nameAnchor != null && !SvipData.isSvip (_msgDefine.m_NobleGrade, _msgDefine.m_NobleLevel))
				nameAnchor.container = playerName.gameObject;
		}

		if (isFromServerOther) {
			serverName.gameObject.SetActive(true);
			serverName.text = "(" + ServerCfgVo.getServerNameById (_msgDefine.m_ServerId) + ")";
		} else {
			serverName.gameObject.SetActive(false);
		}

		var listen = msgBg.GetComponent<UIEventListener> ();
		listen.onClick = onBgClick;

		listen = magicBgSprite.GetComponent<UIEventListener> ();
		listen.onClick = onBgClick;

		// Order matters: buildMsgTxt creates _msgItem, updateBgSize measures it, and
		// updateTotalSize measures the whole item only once the background has its final size.
		buildMsgTxt ();
		updateBgSize ();
		updateTotalSize ();

		setVipColor ();

		loadIcon ();
	}

	public override void RefreshData (MsgRefreshType type)
	{
		base.RefreshData (type);
		if (type == MsgRefreshType.PLAYER_INFO) {
			var _playerNameString = playerName.transform.Find<PrivilegesIcon>("NameWithPrivileges");
			// Only PLAYER_INFO refreshes touch the name, and the label is rewritten only when its
			// text differs.
			if(_playerNameString.labelPlayerName != null && _playerNameString.labelPlayerName.text != MsgDefine.m_PlayerName) {
				_playerNameString.labelPlayerName.text  = MsgDefine.m_PlayerName;
			}
		}
	}

	public override void Despawn ()
	{
		base.Despawn ();
		OnHeadClick = null;
	}

	public override Vector2 LimitSize
	{
		get{return _limitSize;}
		set
		{
			// Before Init, or before any text exists, only the value is stored, and Init later
			// lays out with it; afterwards a different value triggers a full relayout.
			if(value != _limitSize)
			{
				if(IsInited && _msgItem != null) {
					_limitSize = value;

					calculateMsgTxtPos();
					updateBgSize();
					updateTotalSize();
				}
			}
			_limitSize = value;
		}
	}

	public void onHeadClick()
	{
		UISprite obj = UIEventNotify.current.GetComponent<UISprite>();
		if(OnHeadClick != null)
			OnHeadClick(this, obj);
	}

	protected void onBgClick(GameObject obj)
	{
		// A guild id above zero takes priority; otherwise a room invite with a positive room id
		// opens PvP; any other message does nothing on click.
		if (MsgDefine.m_GuildId > 0) {
			
			ChatHelpfulUtil.ChatToGuild(MsgDefine.m_GuildId);
		} else if (MsgDefine.m_RoomInviteData != null && MsgDefine.m_RoomInviteData.RoomId > 0) {
			ChatHelpfulUtil.ChatToPvp(MsgDefine.m_RoomInviteData);

		}
	}

	protected void loadIcon()
	{
		AvatarUtil.GetAvatarTexture (MsgDefine.m_PlayerId, MsgDefine.m_PlayerAvatar, (SexType)MsgDefine.m_PlayerSex, playerHead, true, false);
	}
	protected void buildMsgTxt()
	{
		Chat_Color_Define color = _msgDefine.m_Color;
		// An unset colour falls back to black.
		if(color == Chat_Color_Define.None)
			color = Chat_Color_Define.Black;
		string msgBuilded = ChatHelpfulUtil.SetupStrColor(color, _msgDefine.m_Msg);

		buildMsg(msgBuilded);
	}

	protected void updateBgSize()
	{
		string bgName = _msgDefine.m_MagicBg;
		// A non-empty magicBgTest overrides the message's own magic background name.
		if (!string.IsNullOrEmpty(magicBgTest))
			bgName = magicBgTest;
			
		bool isMagicBg = !string.IsNullOrEmpty(bgName);
		magicBgSprite.gameObject.SetActive(isMagicBg);
		msgBg.gameObject.SetActive(!isMagicBg);

		UISprite sprite = null;
		float tobgOffset = 0;
		Vector4 txtToBgOffset = Vector4.zero;
		if(isMagicBg) {
			sprite = magicBgSprite;
			sprite.spriteName = bgName;
			tobgOffset = _magicBgToPanelOffset;
			txtToBgOffset = _txtToMagicBgOffset;
		}
		else {
			sprite = msgBg;
			tobgOffset = _bgToPanelOffset;
			txtToBgOffset = _txtTobgOffset;
		}

		float limitColWidth = LimitSize.x - tobgOffset;
		//实际气泡框层级处
		Bounds relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(_msgItem.transform);
		// Example, plain bubble with LimitSize.x 600: limitColWidth is 600 - 128 = 472. Text 300
		// wide gives 300 + 20 + 10 + 0.5 = 330, which is not above 432, so the width stays 330.
		// Text 420 wide gives 450, which is above 432, so the width snaps to 472.
		int backgroundMaxX=(int)(relativeBounds.size.x + txtToBgOffset.x + txtToBgOffset.y + 0.5f);
		sprite.width = backgroundMaxX>limitColWidth-40?(int)(limitColWidth+ 0.5f):backgroundMaxX;
		// Height adds the top and bottom padding, so text 40 high gives 40 + 15 + 15, which rounds
		// to 70.
		sprite.height = (int)(relativeBounds.size.y + txtToBgOffset.z + txtToBgOffset.w + 0.5f);

		if(AnchorSide == MsgAnchorSide.RIGHT_SIDE) {
			Vector3 pos = msgContainer.localPosition;
			// Right-side bubbles shift the text. left is half the slack between the bubble and the
			// padded text: 0 in the 330 example and (472 - 420 - 30) / 2 = 11 in the clamped one.
			// right is the sprite's local x minus its width plus the y padding.
			float left = (sprite.width - relativeBounds.size.x - txtToBgOffset.x - txtToBgOffset.y)*0.5f;
			float right = sprite.transform.localPosition.x - sprite.width + txtToBgOffset.y;
			pos.x = left + right;
			
			msgContainer.localPosition = pos;
		}
	}

	protected void updateTotalSize()
	{
		Bounds relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
		_size = new Vector2(relativeBounds.size.x,relativeBounds.size.y);
	}

	protected Chat_MsgItem_Info buildMsg(string msg)
	{
		// The text column always uses the plain-bubble offsets; with LimitSize.x 600 it is 600 -
		// 128 - 20 - 10 = 442 wide.
		float limitColWidth = LimitSize.x - _bgToPanelOffset;
		float colWidth = limitColWidth - _txtTobgOffset.x - _txtTobgOffset.y;

		string msgWithDollSign = msg;


		// Your own messages pass the first flag as false and the second as true; other players'
		// messages pass the reverse.
		bool isSelfMsg = _msgDefine.m_PlayerId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId;
		_msgItem = Chat_MsgItemGenerator.Generate(!isSelfMsg, isSelfMsg, msgWithDollSign, msgContainer, new Vector2(colWidth, Chat_GlobalDefine.m_MsgHeight));

		return _msgItem;
	}

	protected void calculateMsgTxtPos()
	{
		float limitColWidth = LimitSize.x - _bgToPanelOffset;
		float colWidth = limitColWidth - _txtTobgOffset.x - _txtTobgOffset.y;

		_msgItem.CalculatePoses(new Vector2(colWidth, Chat_GlobalDefine.m_MsgHeight));

	}

	[ContextMenu("calculateMsg")]
	public void CalculateMsg()
	{

		calculateMsgTxtPos();
		updateBgSize();
		updateTotalSize();
	}

	protected void setVipColor()
	{
		// Recolouring applies only to VIP players whose message has no explicit colour.
		if(_msgDefine.m_VipLevel <= 0)
			return;

		if(_msgDefine.m_Color != Chat_Color_Define.None)
			return;

		Singleton<VipSuperPowerConfig>.Instance.GetValue<string> (_msgDefine.m_VipLevel, SuperPowerTypes.Vip_WchatColor, (strColor)=>{
			if(!string.IsNullOrEmpty(strColor))
			{
				// Existing children are collected before buildMsg generates new ones, so the loop
				// below destroys only the old text pieces and keeps the rebuilt ones.
				List<GameObject> objs = new List<GameObject>();
				var container = msgContainer.transform;
				var count = container.childCount;
				for(int i = count - 1; i >= 0; --i)
				{
					objs.Add(container.GetChild(i).gameObject);
				}
				buildMsg(ChatHelpfulUtil.SetupStrColor(strColor, _msgDefine.m_Msg));

				for(int i = 0; i < objs.Count; ++i)
				{
					DestroyImmediate(objs[i]);
				}
			}
		});
	}
}
