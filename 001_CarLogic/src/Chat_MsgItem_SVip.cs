/*
 * Shows an SVIP icon whose sprite SvipData.svipIcon picks from a level and a sub-level read from
 * the tag. Width is fixed at 30 regardless of the icon.
 */
using UnityEngine;

public class Chat_MsgItem_SVip : Chat_BaseMsgItem
{
	private float m_IntervalWidth = 1f;

	public override void Generate(Transform parent, Vector3 localPos)
	{
		m_PrefabPath = "Custom/Chat/Prefabs/Chat_msgItem_Parts/Chat_msgItem_Part_SVip";
		GameObject tmp_prefab = Chat_MsgItemGenerator.pool[m_PrefabPath];
		m_go = GameObject.Instantiate(tmp_prefab);
		m_go.transform.parent = parent;
		m_go.transform.localScale = new Vector3(1f, 1f, 1f);

		// Drops a 6-character prefix and the closing character, leaving text such as "3,1".
		m_MainString = m_Text.Substring(6, m_Text.Length - 6 - 1);

		UISprite icon = m_go.transform.FindChild("Sprite").GetComponent<UISprite>();
		string[] vipLevelAndSub = m_MainString.Split(',');
		// Needs at least two comma-separated integers: "3,1" calls svipIcon(3, 1), while fewer
		// parts or non-numeric text throws.
		icon.spriteName = SvipData.svipIcon(int.Parse(vipLevelAndSub[0]), int.Parse(vipLevelAndSub[1]));

	}

	public override float GetWidth()
	{
		return 30;
	}
}
