/// <summary>
/// Chat channel constants: numeric ids for the private, world and trumpet channels, and string
/// prefixes for guild, room and lover-room channel ids.
/// </summary>
public class Chat_ChannelDefine
{
	public const int m_ChannelPrivate = 0;
	public const int m_ChannelWorld = 1;
	public const int m_ChannelTrumpet = 2;
	public const string Guild_ChannelID = "guild_";
	public const string Room_ChannelID = "room_";
    public const string LoverRoom_ChannelID = "love_";
	public const string Room_ChannelID_Season = "room_Season";
}
