/*
 * Reads an outline color and a text color from an outline tag, each taken as six word characters
 * and converted by ChatHelpfulUtil.StringToColor.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class Chat_MsgItem_Outline : Chat_BaseMsgItem
{
	public Color OutlineColor
	{
		get
		{
			// With no match, Groups[1].Value is empty and that empty string is passed on.
			string colorstr = Regex.Match(m_Text, @"<Outline:(\w{6})").Groups[1].Value;
			return ChatHelpfulUtil.StringToColor(colorstr);
		}
	}

	public Color TextColor
	{
		get
		{
			string colorstr = Regex.Match(m_Text, @"color:(\w{6})").Groups[1].Value;
			return ChatHelpfulUtil.StringToColor(colorstr);
		}
	}
}
