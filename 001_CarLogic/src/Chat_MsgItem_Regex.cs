/*
 * Shared chat patterns: a bracketed six-digit hex color tag such as [ff0000], unanchored prefix
 * patterns for room, guild and lover-room channel ids, and two fixed channel names.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class Chat_MsgItem_Regex
{
	public static Regex m_Regex_Color = new Regex(@"\[[0-9a-fA-F]{6}\]");

	public static Regex m_Regex_CurrChannel_Room = new Regex(@"room_(.)+");
	public static Regex m_Regex_CurrChannel_Guild = new Regex(@"guild_(.)+");
    public static Regex m_Regex_CurrChannel_LoverRoom = new Regex(@"love_(.)+");
    public static string m_Regex_CurrChannel_Champion = "ChampionChannel";
    public static string m_Channel_Cops = "PoliceChannel";
}
