/// <summary>
/// Wait times (seconds) of the loading shown after a chat message is sent; private chat waits less.
/// </summary>
public static class Chat_MsgManager
{
    public const float Waiting_Time = 8f;
    public const float Waiting_PrivateChat_Time = 3f;
}
