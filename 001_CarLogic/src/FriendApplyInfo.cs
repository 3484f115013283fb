/// <summary>
/// Holds one pending friend application as received, and copies it into a FriendVO so application
/// rows can use the friend-list data type.
/// </summary>
public class FriendApplyInfo
{
    public int id;
    public int serverId;
    public string name;
    public string avatar;
    public int level;
    public int vip;
    public MembershipLevel memLevel;
    public DriverLevelType driversLicence;
    public int sex;
    public int applydate;
    public bool online;
    public int noblelevel;
    public int nobleGrade;

    public FriendVO ToFriendVo()
    {
        // serverId maps onto FriendVO.serverid. FriendVO fields with no counterpart here, such as
        // friendShip or status, keep their defaults.
        var info = new FriendVO()
        {
            id = id,
            name = name,
            level = level,
            vip = vip,
            memLevel = memLevel,
            sex = sex,
            online = online,
            applydate = applydate,
            driversLicence = driversLicence,
            avatar = avatar,
            serverid = serverId,
            nobleGrade = nobleGrade,
            noblelevel = noblelevel,
        };

        return info;
    }
}
