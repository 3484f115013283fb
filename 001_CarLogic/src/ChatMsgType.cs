// Message types the client gives its own speaker and system messages: 4 is the trumpet type, 5 a system notice.
public enum ChatMsgType
{
    Speaker_Msg = 4,
    BigPic_Msg = 5,
}
