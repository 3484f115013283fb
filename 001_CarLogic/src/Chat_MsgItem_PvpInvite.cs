/*
 * Shows a fixed localized label in parentheses, not underlined, and reports its width; unlike the
 * other invite items it parses nothing from the tag and leaves m_ID untouched.
 */
using UnityEngine;

public class Chat_MsgItem_PvpInvite : Chat_BaseMsgItem
{
	public int FontSize = 20;

	public override void Generate(Transform parent, Vector3 localPos)
	{
		m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_InviteApply";
		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);
		m_go.transform.SetParent(parent, false);

		string speaker = string.Empty;

		UILabel uiLabel = m_go.GetComponent<UILabel>();
		uiLabel.color = new Color(232f / 255f, 160f / 255f, 6f / 255f);
		uiLabel.fontSize = FontSize;
		speaker = "(" + UIText.Str("房间招人") + ")";
		uiLabel.text = speaker;
	}

	public override float GetWidth()
	{
		if (m_go)
		{
			// Label width plus 1; 0 before Generate creates m_go.
			return (m_go.GetComponent<UILabel>()).width + 1;
		}
		return 0;
	}
}
