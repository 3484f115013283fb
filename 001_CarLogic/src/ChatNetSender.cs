/// <summary>
/// Plain request payloads for joining, leaving and sending to chat channels; any field a caller
/// leaves unset keeps -1 or the literal "null".
/// </summary>
public class JoinChannelDefine
{
    public int m_PlayerID = -1;
    public string m_PlayerName = string.Empty;
    public string m_ChannelStr="null";
}

public class QuitChannelDefine
{
    public int m_PlayerId = -1;
    public string m_ChannelStr="null";
}

public class SendChannelMsgDefine
{
    public int m_PlayerId = -1;
    public string m_PlayerName = string.Empty;
    public string m_ChannelStr="null";
    public string m_Msg = string.Empty;
    public int m_MsgType = -1;

    public int m_ToPlayerId = -1;
    public int m_ToServerId = -1;
}
