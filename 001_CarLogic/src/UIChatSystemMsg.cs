/*
 * Renders a system chat message as a bubble that fills the column on the left side. Init builds
 * the coloured text with a system icon, then sizes the background and measures the item. Changing
 * LimitSize after Init repeats the layout in that same order.
 */
using System;
using UnityEngine;

using Object = UnityEngine.Object;
using CarRaceGlobal;

public class UIChatSystemMsg : UIChatMsg
{
	[SerializeField] protected Transform msgContainer;
	[SerializeField] protected UISprite		msgBg;

	//--包边--
	private static readonly Vector4 _txtTobgOffset = new Vector4(10, 10, 7, 7);
	private static readonly float _bgToPanelOffset = 19.0f;
	//--包边--
	
	private Chat_MsgItem_Info 	_msgItem;
	private Vector2 			_size;

	public static string PrefabLocation
	{
		get{return "Custom/Chat/Prefabs/ChatMsgItem/UIChatSystemMsg";}
	}

	public override Vector2 Size { get {return _size;} }
	public override MsgAnchorSide AnchorSide { get{return MsgAnchorSide.LEFT_SIDE;} }

	public override void Init()
	{
		base.Init ();

		setMsgTxt ();
		updateBgSize ();
		updateTotalSize ();
	}
	public override Vector2 GetTotalSize ()
	{
		return base.GetTotalSize ();
	}

	public override Vector2 LimitSize
	{
		get{return _limitSize;}
		set
		{
			// Before Init, or before the text exists, only the value is stored; afterwards a
			// different value triggers a relayout.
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

	protected void setMsgTxt()
	{
		float limitColWidth = LimitSize.x - _bgToPanelOffset;
		float colWidth = limitColWidth - _txtTobgOffset.x - _txtTobgOffset.y;

		Chat_Color_Define color = _msgDefine.m_Color;
		if(color == Chat_Color_Define.None)
			color = Chat_Color_Define.Black;
		string msg = ChatHelpfulUtil.SetupStrColor(color, _msgDefine.m_Msg);
		// The colour falls back to black when unset, and the system icon is then added to the
		// already coloured string.
		msg = ChatHelpfulUtil.AddSystemIcon(msg);

		bool isSelfMsg = _msgDefine.m_PlayerId == CarRaceGlobal.GlobalData.Instance.PlayerInfo.PlayerId;
		// The first flag is always true here, unlike player messages, where it depends on the
		// sender.
		_msgItem = Chat_MsgItemGenerator.Generate(true, isSelfMsg, msg, msgContainer, new Vector2(colWidth, Chat_GlobalDefine.m_MsgHeight));
	}

	protected void calculateMsgTxtPos()
	{
		float limitColWidth = LimitSize.x - _bgToPanelOffset;
		float colWidth = limitColWidth - _txtTobgOffset.x - _txtTobgOffset.y;
		_msgItem.CalculatePoses(new Vector2(colWidth, Chat_GlobalDefine.m_MsgHeight));
	}

	private void updateBgSize()
	{
		float limitColWidth = LimitSize.x - _bgToPanelOffset;
		float colWidth = limitColWidth - _txtTobgOffset.x - _txtTobgOffset.y;

		//实际气泡框层级处
		Bounds relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(_msgItem.transform);
		// Width ignores the text and always fills the column: with LimitSize.x 600 it is (int)(581
		// + 0.5) = 581. Only the height follows the text, so text 30 high gives 30 + 7 + 7, which
		// rounds to 44.
		msgBg.width = (int)(limitColWidth + 0.5f);
		msgBg.height = (int)(relativeBounds.size.y + _txtTobgOffset.z + _txtTobgOffset.w + 0.5f);
	}

	private void updateTotalSize()
	{
		Bounds relativeBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
		_size = new Vector2(relativeBounds.size.x,relativeBounds.size.y);
	}
}
