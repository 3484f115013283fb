/*
 * Describes one other player for the social screens: profile fields, blacklist time, logout time,
 * and a status code that it turns into display text.
 */
using System;

public class FriendVO
{
    public static int fereId = 0;

    public int id;
    public string name;
    public int level;
    public int sex;
    public bool online;
    public string avatar;
    public string guild_name;
    public int rankLogo;
    public int officeLevel;
    public int vip;
    public MembershipLevel memLevel;
    public DriverLevelType driversLicence;
    public int friendShip;
    public int applydate;
    public bool isInvite = false;
    public bool isApply = false;
    public int serverid;
    public int status;
    public int black;
    public int blackdate;
    public int logoutTimes;
    public RoomPower roomPower;
    public int nobleGrade;
    public int noblelevel;
    public string FaceBookName;
    public string FaceBookId;
    public QQPrivilegesPlayerInfo qqPrivilegesPlayerInfo = new QQPrivilegesPlayerInfo();

    /// <summary>
    /// blackdate and logoutTimes are converted by Utils into local text or a DateTime each time the
    /// property is read.
    /// </summary>
    public string blackdateString { get { return Utils.GetLocalUtcString(blackdate, "{0:D2}-{1:D2}-{2}"); } }
    public DateTime logoutDateTime { get { return Utils.GetLocalUtc(logoutTimes); } }

    public bool IsMyFriend()
    {
        // Asks the shared FriendManager, so this is false until that manager's friend list has
        // been loaded.
        return FriendManager.GetInstance().checkIsFriend(id);
    }

    public string GetPvpStatus()
    {
        // An online player who has already been invited shows the invited text instead of the
        // plain online text.
        if (status == InviteDefine.STATUS_ON_LINE && isInvite)
        {
            return Singleton<UIText>.Instance.GetTextValue("Invition_Status_Has_Invited");
        }

        return GetStatusDesc(status);
    }

    private string GetStatusDesc(int status)
    {
        if (status == InviteDefine.STATUS_OFF_LINE)
        {
            return UIText.Str("Invition_Status_Off_Line");
        }

        if (status == InviteDefine.STATUS_ON_LINE)
        {
            return UIText.Str("Invition_Status_On_Line");
        }

        if (status == InviteDefine.STATUS_ON_GAME)
        {
            string game = UIText.Str("Invition_Status_On_Game");
            return ColorPresets.FormatColor("[#12]{0}[-]", game);
        }

        // Any status other than the three known codes yields an empty string. The in-game text is
        // wrapped in a colour tag.
        return string.Empty;
    }
}
