// 7 is the system message type (see ChannelMsgDefine.GetMiniStr).
public enum SysChatType
{
    Gm = 7,
}
