/*
 * Holds an id tag and a color; it creates no object and takes no width.
 */
using UnityEngine;

public class Chat_MsgItem_ID : Chat_BaseMsgItem
{
	private Color m_Color = Color.white;

	public Color color { get { return m_Color; } set { m_Color = value; } }

	public void GetID()
	{
		// Drops 4 leading characters and the last one; TryParse then leaves m_ID at 0, not -1,
		// when the remainder is not an int.
		m_MainString = m_Text.Substring(4, m_Text.Length - 5);
		m_ID = -1;
		int.TryParse(m_MainString, out m_ID);
	}
	public override void Generate(Transform parent, Vector3 localPos)
	{
	}

	public override float GetWidth()
	{
		return 0;
	}
}
