
/// <summary>
/// Carries the details of one PvP room invitation: sender, room, password and mode settings.
/// </summary>
public class PvpInviteData
{
    public int PlayerId;
    public string PlayerName;
    public string Password;
    public int RoomId;
    public RoomMode RoomMode;
    public GameMode GameMode;
    public RoomChannel RoomChannel;
    public FriendListType FriendType;
    public int RoomLevel;
}
