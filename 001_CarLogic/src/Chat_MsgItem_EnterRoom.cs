/*
 * Renders an enter-room tag as an underlined, localized label and reports its width for layout,
 * using the same prefab and color as the invite and apply items.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Chat_MsgItem_EnterRoom : Chat_BaseMsgItem
{
	public int FontSize = 20;

	public override void Generate(Transform parent, Vector3 localPos)
	{
		if (!Regex.IsMatch(m_Text, @"<EnterRoom:([-\d]+)>"))
			return;

		// int.Parse throws when the capture is not a valid int, such as "-" or a value beyond int
		// range.
		m_ID = int.Parse(Regex.Match(m_Text, @"<EnterRoom:([-\d]+)>").Groups[1].Value);

		m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_InviteApply";
		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);
		m_go.transform.SetParent(parent, false);

		UILabel uiLabel = m_go.GetComponent<UILabel>();
		uiLabel.color = new Color(232f / 255f, 160f / 255f, 6f / 255f);
		uiLabel.text = "([u]" + UIText.Str("点击进入") + "[/u])";
		uiLabel.fontSize = FontSize;
	}

	public override float GetWidth()
	{
		if (m_go)
		{
			// Adds a 1-unit gap after the label; width is 0 when nothing was generated.
			return (m_go.GetComponent<UILabel>()).width + 1;
		}
		return 0;
	}
}
