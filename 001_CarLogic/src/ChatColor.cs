/*
 * Holds chat rich-text colour tags as static strings in the form <ColorStart:hex>. They cover chat
 * channels, parts of private chat, player names, item links and a set of world-channel colour
 * choices. COLOR_START is a format template whose {0} takes a hex value, COLOR_END closes a
 * coloured span, and eCOLOR_DEFAULT names the default Chat_Color_Define value.
 */
using UnityEngine;

public class ChatColor
{
    public static string CHANNEL_WORLD = "<ColorStart:E2CC65>";
    public static string CHANNEL_CURRENT = "<ColorStart:FFFFFF>";
    public static string CHANNEL_GUILD = "<ColorStart:A8D1DD>";
    public static string CHANNEL_PRIVATE = "<ColorStart:FF6DFD>";
    public static string PRIVATE_MYSELF = "<ColorStart:61C2FF>";
    public static string PRIVATE_OTHER = "<ColorStart:B4A78C>";
    public static string PRIVATE_OTHERNAME = "<ColorStart:FF6DFD>";
    public static string MSG_PLAYERNAME = "<ColorStart:E0D385>";
    /// <summary>
    /// Unlike the other fields, this one holds bare hex digits with no ColorStart tag around them.
    /// </summary>
    public static string GUILD_INVITE = "000000";
    public static string LINK_ITEM = "<ColorStart:6190FF>";

    //世界频道颜色
    public static string World_White = "<ColorStart:ffffff>";
    public static string World_Black = "<ColorStart:000000>";
    public static string World_Blue = "<ColorStart:0080ed>";
    public static string World_Green = "<ColorStart:01810d>";
    public static string World_Purple = "<ColorStart:5500e2>";
    public static string World_Pink = "<ColorStart:dd0ddf>";
    public static string World_Yellow = "<ColorStart:eb5e08>";
    public static string COLOR_START = "<ColorStart:{0}>";
    public static string COLOR_END = "<ColorEnd:0>"; 
    public const Chat_Color_Define eCOLOR_DEFAULT = Chat_Color_Define.None;

}
