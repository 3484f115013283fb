/// <summary>
/// A mail of the inbox as the mail list reply gives it.
/// </summary>
public class Mail_Receive_InBox
{
    public int mailID;
    public int senderID;
    public string senderName;
    public string theme;
    public string content;
    public string sendTimeStr;
    public string annex;
}
