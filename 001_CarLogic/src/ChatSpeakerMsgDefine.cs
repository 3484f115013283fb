/// <summary>
/// Carries one speaker message's sender details, text, optional room invite and target player.
/// Speaker type and use type are kept as raw integers, and the two getters convert them to enums
/// through ChatHelpfulUtil.
/// </summary>
public class ChatSpeakerMsgDefine
{
    public int PlayerId;

    public int SpeakerId;

    public int SpeakerType;

    public int SpeakerUseType;

    public long DateTime;

    public string Msg;

    public string PlayerName;

    public int VipLevel;

    public int GuildId;

    public int GuidLogo;

    public int RankLogo;

    public int Sex;

    /// <summary>
    /// Starts as true, while isOwnSuperRing starts as false.
    /// </summary>
    public bool isSuperRing = true;

    public string customMsg = string.Empty;

    public int ZoneId;

    public string Avatar;

    public PvpInviteData RoomInvite;

    public int NobleLevel;

    public int NobleGrade;

    /// <summary>
    /// Created with every message, so it is non-null unless it is reassigned.
    /// </summary>
    public QQPrivilegesPlayerInfo QqPrivilegesPlayerInfo = new QQPrivilegesPlayerInfo();

    public bool isOwnSuperRing;

    public int toPlayerId;

    public int ringId;

    public string toPlayerName;

    public ChatSpeakerType GetSpeakerType()
    {
        return ChatHelpfulUtil.ConvertSpeakerType(this.SpeakerType);
    }

    public ChatSpeakerUseType GetSpeakerUseType()
    {
        return ChatHelpfulUtil.ConvertSpeakerUseType(this.SpeakerUseType);
    }
}
