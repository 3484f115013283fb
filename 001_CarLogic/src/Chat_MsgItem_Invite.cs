/*
 * Turns an invite tag into an underlined, localized label and reports its width. It follows the
 * same steps as the apply item and differs only in the tag pattern and the text key.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using System.Text.RegularExpressions;

public class Chat_MsgItem_Invite : Chat_BaseMsgItem
{
	private float m_IntervalWidth = 1f;
	public int FontSize = 20;
	public bool CanClick = true;

	public override void Generate(Transform parent, Vector3 localPos)
	{
		// Stays -1 only when no tag matches; after a match TryParse writes 0 for an invalid number
		// such as "-".
		m_ID = -1;
		if (!Regex.IsMatch(m_Text, @"<Invite:([-\d]+)>"))
			return;
		
		m_MainString = Regex.Match(m_Text, @"<Invite:([-\d]+)>").Groups[1].Value;
		int.TryParse(m_MainString, out m_ID);

		m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_InviteApply";
		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);
		// SetParent with false keeps the prefab's local position, rotation and scale relative to
		// the parent.
		m_go.transform.SetParent(parent, false);

		UILabel uiLabel = m_go.GetComponent<UILabel>();
		uiLabel.color = new Color(232f / 255f, 160f / 255f, 6f / 255f);
		uiLabel.text = "([u]" + Singleton<UIText>.Instance.GetTextValue("Chat_Speaker_Invite") + "[/u])";
		uiLabel.fontSize = FontSize;
	}

	public override float GetWidth()
	{
		if (m_go)
		{
			// Label width plus a 1-unit gap; 0 when Generate produced nothing.
			return (m_go.GetComponent<UILabel>()).width + m_IntervalWidth;
		}
		return 0;
	}
}
