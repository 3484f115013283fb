/// <summary>
/// Holds one chat message's sender, recipient and display fields, and builds a cached rich-text
/// line for it. GetMiniStr asks ChatHelpfulUtil.GetChatChannelType for the message's channel, then
/// starts from m_Msg and passes the running string through a chain of ChatHelpfulUtil helpers, each
/// taking the previous result: name colon, platform privilege badge, player name, noble badge, VIP
/// badge, and finally a channel colour wrapper. The result is stored in _miniStr, so later calls
/// return it without rebuilding, and edits made to the fields after the first call are not
/// reflected. Clone is a shallow MemberwiseClone, so the copy keeps the same m_UniqueId and cached
/// _miniStr and shares reference fields such as QqPrivilegesPlayerInfo and m_RoomInviteData.
/// </summary>
public class ChannelMsgDefine
{
    /// <summary>
    /// The System value 7 is the same number GetMiniStr tests against m_MsgType in its play-mode
    /// branch.
    /// </summary>
    public enum MsgType
    {
        System = 7,
    }

    /// <summary>
    /// Each new instance gets a fresh Guid, but Clone copies this field, so a clone and its source
    /// carry the same id.
    /// </summary>
    public System.Guid m_UniqueId = System.Guid.NewGuid();

    public string m_ChannelId = "null";

    public string m_PlayerName = string.Empty;

    public string m_PlayerAvatar = string.Empty;

    public int m_PlayerId = -1;

    public string m_Msg = string.Empty;

    public int m_Rank;

    /// <summary>
    /// Defaults to -1; within this class, only the value 7 (MsgType.System) changes how the line is
    /// built.
    /// </summary>
    public int m_MsgType = -1;

    public int m_ToPlayerId = -1;

    public int m_ToRank;

    public long m_DateTime = -1;

    public int m_ServerId;

    public Chat_Color_Define m_Color;

    public int m_VipLevel = -1;

    public int m_GuildLogo = -1;

    public string m_ToPlayerName = string.Empty;

    public int m_ToVip = -1;

    public int m_ToGuild = -1;

    public int m_NobleLevel;

    public int m_NobleGrade;

    public PvpInviteData m_RoomInviteData;

    /// <summary>
    /// Created with every message, so it is non-null unless reassigned; clones share this same
    /// object.
    /// </summary>
    public QQPrivilegesPlayerInfo QqPrivilegesPlayerInfo = new QQPrivilegesPlayerInfo();

    public string m_MagicBg = string.Empty;

    public int m_GuildId = -1;

    public int m_PlayerSex = -1;

    /// <summary>
    /// An empty value means the line has not been built yet; because the check is IsNullOrEmpty, a
    /// build that yields an empty string is redone on every call.
    /// </summary>
    private string _miniStr = string.Empty;

    public ChannelMsgDefine Clone()
    {
        return base.MemberwiseClone() as ChannelMsgDefine;
    }

    public string GetMiniStr()
    {
        // Cached result: the first non-empty build is returned as is on every later call.
        if (!string.IsNullOrEmpty(this._miniStr))
        {
            return this._miniStr;
        }
        // Every branch starts from the raw message body; a channel no case handles returns this
        // body unchanged.
        this._miniStr = this.m_Msg;
        ChatChannelType chatChannelType = ChatHelpfulUtil.GetChatChannelType(this);
        switch (chatChannelType)
        {
            case ChatChannelType.Current:
                // For each platform, QQPrivilegesTools.GetPf is checked twice, once before the
                // name step (Yellow) and once after it (Blue), so the privilege badge enters the
                // chain at a different point depending on the platform.
                this._miniStr = ChatHelpfulUtil.AddPlayerNamecolon(this._miniStr);
                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
                {
                    this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                }
                this._miniStr = ChatHelpfulUtil.AddPlayerNameStr(this._miniStr, this.m_PlayerId, this.m_PlayerName, this.m_NobleLevel, this.m_NobleGrade);
                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
                {
                    this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                }
                this._miniStr = ChatHelpfulUtil.AddSVipStr(this._miniStr, this.m_NobleGrade, this.m_NobleLevel);
                this._miniStr = ChatHelpfulUtil.AddVipStr(this._miniStr, this.m_VipLevel);
                // The colour wrapper is applied last, so it encloses every piece added above.
                this._miniStr = ChatColor.CHANNEL_CURRENT + this._miniStr + ChatColor.COLOR_END;
                break;
            case ChatChannelType.Guild:
                this._miniStr = ChatHelpfulUtil.AddPlayerNamecolon(this._miniStr);
                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
                {
                    this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                }
                this._miniStr = ChatHelpfulUtil.AddPlayerNameStr(this._miniStr, this.m_PlayerId, this.m_PlayerName, this.m_NobleLevel, this.m_NobleGrade);
                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
                {
                    this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                }
                this._miniStr = ChatHelpfulUtil.AddSVipStr(this._miniStr, this.m_NobleGrade, this.m_NobleLevel);
                this._miniStr = ChatHelpfulUtil.AddVipStr(this._miniStr, this.m_VipLevel);
                this._miniStr = ChatColor.CHANNEL_GUILD + this._miniStr + ChatColor.COLOR_END;
                break;
            case ChatChannelType.Private:
            {
                // The three localized phrases are fetched up front, although each private-chat
                // path uses only one or two of them.
                string textValue = Singleton<UIText>.Instance.GetTextValue("Chat_ChannelDefine_Saytoyou");
                string textValue2 = Singleton<UIText>.Instance.GetTextValue("Chat_ChannelDefine_YouTo");
                string textValue3 = Singleton<UIText>.Instance.GetTextValue("Chat_ChannelDefine_Say");
                // Local player is the sender: the body is coloured first, then the phrase from
                // textValue3 is added in front of it, and the name and VIP steps then use the
                // recipient's m_ToPlayerName and m_ToVip while keeping the sender's m_PlayerId and
                // noble fields.
                if (this.m_PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                {
                    // In private chat the colour wraps only the message body, before any name
                    // pieces are added, unlike the other channels.
                    this._miniStr = ChatColor.CHANNEL_PRIVATE + this._miniStr + ChatColor.COLOR_END;
                    this._miniStr = textValue3 + this._miniStr;
                    this._miniStr = ChatHelpfulUtil.AddPlayerNamecolon(this._miniStr);
                    if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
                    {
                        this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                    }
                    this._miniStr = ChatHelpfulUtil.AddPlayerNameStr(this._miniStr, this.m_PlayerId, this.m_ToPlayerName, this.m_NobleLevel, this.m_NobleGrade);
                    if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
                    {
                        this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                    }
                    this._miniStr = ChatHelpfulUtil.AddSVipStr(this._miniStr, this.m_NobleGrade, this.m_NobleLevel);
                    this._miniStr = ChatHelpfulUtil.AddVipStr(this._miniStr, this.m_ToVip);
                    // textValue2 goes in front of everything built so far, so it leads the final
                    // line.
                    this._miniStr = textValue2 + this._miniStr;
                }
                else if (this.m_ToPlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                {
                    this._miniStr = ChatColor.CHANNEL_PRIVATE + this._miniStr + ChatColor.COLOR_END;
                    this._miniStr = textValue + this._miniStr;
                    this._miniStr = ChatHelpfulUtil.AddPlayerNamecolon(this._miniStr);
                    if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
                    {
                        this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                    }
                    this._miniStr = ChatHelpfulUtil.AddPlayerNameStr(this._miniStr, this.m_PlayerId, this.m_PlayerName, this.m_NobleLevel, this.m_NobleGrade);
                    if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
                    {
                        this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                    }
                    this._miniStr = ChatHelpfulUtil.AddSVipStr(this._miniStr, this.m_NobleGrade, this.m_NobleLevel);
                    this._miniStr = ChatHelpfulUtil.AddVipStr(this._miniStr, this.m_VipLevel);
                }
                break;
            }
            case ChatChannelType.System:
                // System messages get only the system icon, with no name, badges or colour
                // wrapper.
                this._miniStr = ChatHelpfulUtil.AddSystemIcon(this._miniStr);
                break;
            case ChatChannelType.World:
                this._miniStr = ChatHelpfulUtil.AddPlayerNamecolon(this._miniStr);
                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
                {
                    this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                }
                this._miniStr = ChatHelpfulUtil.AddPlayerNameStr(this._miniStr, this.m_PlayerId, this.m_PlayerName, this.m_NobleLevel, this.m_NobleGrade);
                if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
                {
                    this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                }
                this._miniStr = ChatHelpfulUtil.AddSVipStr(this._miniStr, this.m_NobleGrade, this.m_NobleLevel);
                this._miniStr = ChatHelpfulUtil.AddVipStr(this._miniStr, this.m_VipLevel);
                // World messages use the same chain as Current and Guild but close with the
                // World_White colour.
                this._miniStr = ChatColor.World_White + this._miniStr + ChatColor.COLOR_END;
                break;
            default:
                // Channels outside the named cases are styled only when IsPlayMode accepts them;
                // for any other channel the raw body is returned.
                if (ChatHelpfulUtil.IsPlayMode(chatChannelType))
                {
                    // A play-mode message whose m_MsgType is 7 is shown like a system message;
                    // every other type gets the full player chain with the Current channel colour.
                    if (this.m_MsgType == 7)
                    {
                        this._miniStr = ChatHelpfulUtil.AddSystemIcon(this._miniStr);
                    }
                    else
                    {
                        this._miniStr = ChatHelpfulUtil.AddPlayerNamecolon(this._miniStr);
                        if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Yellow)
                        {
                            this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                        }
                        this._miniStr = ChatHelpfulUtil.AddPlayerNameStr(this._miniStr, this.m_PlayerId, this.m_PlayerName, this.m_NobleLevel, this.m_NobleGrade);
                        if (QQPrivilegesTools.GetPf() == QqPrivilegesType.Blue)
                        {
                            this._miniStr = ChatHelpfulUtil.AddQQPrivilegesStr(this._miniStr, this.QqPrivilegesPlayerInfo);
                        }
                        this._miniStr = ChatHelpfulUtil.AddSVipStr(this._miniStr, this.m_NobleGrade, this.m_NobleLevel);
                        this._miniStr = ChatHelpfulUtil.AddVipStr(this._miniStr, this.m_VipLevel);
                        this._miniStr = ChatColor.CHANNEL_CURRENT + this._miniStr + ChatColor.COLOR_END;
                    }
                }
                break;
        }
        return this._miniStr;
    }
}
