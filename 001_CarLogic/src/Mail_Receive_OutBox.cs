/// <summary>
/// A sent mail as the outbox list reply gives it.
/// </summary>
public class Mail_Receive_OutBox
{
    public int mailId;
    public int receiverId;
    public string receiverName;
    public string theme;
    public string content;
    public string sendTimeStr;
}
