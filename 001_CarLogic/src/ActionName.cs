/// <summary>
/// Keys of the chat reply callbacks kept in Chat_Action.
/// </summary>
public static class ActionName
{
    public const string UpdatePrivateOff = "UpdatePrivateOff";
    public const string GetPrivateOff = "GetPrivateOff";
    public const string CheckCanPrivateChat = "CheckCanPrivateChat";
}
