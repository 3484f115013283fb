/*
 * Holds static, mutable width and height values shared as chat message layout sizes.
 */
using UnityEngine;

public class Chat_GlobalDefine
{
    public static float m_MsgWidth = 1030;
    public static float m_MsgHeight = 30;

    public static float m_CurrentMsgWidth = 180;
    public static float m_CurrentMsgHeight = 179;

}
