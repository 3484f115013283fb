/*
 * Renders a player name from a link tag as an underlined label and wires its click to one of two
 * handlers chosen by mode. Both handlers ignore clicks on the local player or on ids -1 and 0, and
 * look up the clicked player's server through the current channel's messages. The info handler
 * opens the person-info scene only for players on the local player's server and otherwise shows a
 * toast.
 */
using UnityEngine;

public class Chat_MsgItem_LinkPlayer : Chat_BaseMsgItem
{
	private float m_IntervalWidth = 1f;
	private string playerName;
	/// <summary>
	/// 1 selects showPersonDeal, 2 selects showPersonInfo; any other value leaves the click handler
	/// as the prefab has it.
	/// </summary>
	public int mode;
	public int FontSize;

	public override void Generate(Transform parent, Vector3 localPos)
	{
		// Removes a 13-character prefix and the closing character, leaving the displayed name.
		m_MainString = m_Text.Substring(13, m_Text.Length - 13 - 1);
		m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_LinkPlayer";

		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);
		m_go.transform.parent = parent;
		m_go.transform.localScale = Vector3.one;

		playerName = m_MainString;

		var tmp_uiLabel = m_go.GetComponent<UILabel>();
		tmp_uiLabel.color = m_Color;
		tmp_uiLabel.text = "[u]" + m_MainString + "[/u]";//Player Name.
		// Never below 20: 16 becomes 20, 24 stays 24.
		tmp_uiLabel.fontSize = FontSize > 20 ? FontSize : 20;

		var uiNotify = m_go.GetComponent<UIEventNotify>();
		if (mode == 1)
		{
			uiNotify.onClick = new EventDelegate(showPersonDeal);
		}
		else if (mode == 2)
		{
			uiNotify.onClick = new EventDelegate(showPersonInfo);
		}
	}

	public override float GetWidth()
	{
		if (m_go)
		{
			return (m_go.GetComponent<UILabel>()).width + m_IntervalWidth;
		}
		return 0;
	}

	private void showPersonInfo()
	{
		int id = m_ID;
		if (id != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId && id != -1 && id != 0)
		{
			int ServerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId;
			// Keeps the local server id when no message from this player is found in the current
			// channel.
			ChannelMsgDefine define = Chat_MsgDataPool.Instance.FindCurrChannelMsg(id);
			if (define != null)
			{
				ServerId = define.m_ServerId;
			}

			if (ServerId != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId)
			{
				Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("PersonInfo_NotTheSameServcer"), 2.0f, ToastMark.correct);
			}
			else
			{
				// Stores the target id in the window's static field before the scene is pushed.
				UIPersonInfoWindow.PlayerID = id;
				Singleton<SceneManager>.Instance.PushScene(SceneId.PersonInfo, 0);
			}
		}
	}

	private void showPersonDeal()
	{
		int id = m_ID;
		if (id != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId && id != -1 && id != 0 && m_go != null)
		{
			int smallOffset = 20;
			Vector3 pos = m_go.transform.position;
			// Moves from the label's position to its right edge and 10 units down (half of
			// smallOffset), with TransformVector converting the offset into world space.
			pos += m_go.transform.TransformVector(Vector3.right * GetWidth() + Vector3.down * smallOffset * 0.5f);

			int ServerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId;
			ChannelMsgDefine define = Chat_MsgDataPool.Instance.FindCurrChannelMsg(id);
			if (define != null)
			{
				ServerId = define.m_ServerId;
			}
		}
	}
}
