/// <summary>
/// Message types and channel ids of the chat packets: 0 world, 1 private, 4 trumpet.
/// </summary>
public class ChatChannel
{
    public const int CHANNEL_MSG_ALL = 0;
    public const int CHANNEL_MSG_PRIVATE = 1;
    public const int CHANNEL_MSG_TRUMPET = 4;

    public const string Channel_Private = "0";

    // Priority of a system message packet; only AdHoc is used, value not known.
    public enum ELogicSystemMsgPriority
    {
        AdHoc,
    }
}
