/*
 * Extracts the color value by dropping a 12-character prefix and the final character, so a
 * 20-character tag yields 7 characters.
 */
using UnityEngine;

public class Chat_MsgItem_ColorStart : Chat_BaseMsgItem
{
	public string GetColorStr()
	{
		return m_Text.Substring(12, m_Text.Length - 12 - 1);
	}
}
