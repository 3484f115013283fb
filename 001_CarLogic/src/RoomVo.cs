/*
 * Holds one room's settings and state as parsed from room packets, and is cached in the global
 * RoomDataTmp. Fields a parser does not set keep the initial values shown, such as roomId -1 or
 * mapId 20. CheckDriversLicence decides, from the room's channel, whether a friend may join.
 * RoomDataCopy moves a fixed subset of fields into an existing instance.
 */
using CarRaceGlobal;
using System;

public class RoomHallVo
{
    public readonly static RoomMode ROOMMODE_SINGLE = RoomMode.Single;
    public readonly static RoomMode ROOMMODE_TEAM = RoomMode.TeamFreendom;
    public readonly static GameMode GAMEMODE_RACE = GameMode.Speed;
    public readonly static GameMode GAMEMODE_PROPS = GameMode.Item;

    public int roomId = -1;
    public string Name;
    public int playerNumMax;
    public int playerNum;
    public int autoStart = -111;
    public int cancelAutoReady = -222;

    public int mapId = 20;
    public int mapLap = 4;

    public int driverLevel = 1;
    public string password;
    public RoomMode roomMode;
    public int roomStatus;
    public GameMode gameMode;
    public int isRandom = -5;
    public RoomChannel roomChannel;
    public bool quickMatchStatus;

    public RaceMode raceMode;

    public int wnersId;
    public int AutoChangeOwner = -1;

    public int isMembershipRoom;

    public int isSvipRoom;

    public bool isNewbieRoom; //是否是新手频道

    public int RoomPlayerNum;

    public int serverTime;

    public int ownerDelaySeconds;

    /// <summary>
    /// Returns null in DriveLisence race mode or when the local player's petId is 0 or less.
    /// Otherwise it returns the enabled skills of that pet from the global pet data.
    /// </summary>
    public PetSkillNetVo[] PetSkills
    {
        get
        {
            if (raceMode == RaceMode.DriveLisence)
            {
                return null;
            }
            var playerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
            if (playerData.petId <= 0)
            {
                return null;
            }
            var petData = Singleton<CarRaceGlobal.GlobalData>.Instance.ThePetData;
            int petId = playerData.petId;
            return petData.GetEnableSkills(petId);
        }
    }

    /// <summary>
    /// Same check as CheckDriversLicence, with the message thrown away.
    /// </summary>
    public bool MatchDriversLicence(FriendVO friendVo)
    {
        string errMsg;
        return CheckDriversLicence(friendVo, out errMsg);
    }

    /// <summary>
    /// errMsg stays empty on success. Membership (memLevel above 0) or SVIP status bypasses the
    /// licence rule for the Low, Middle and Master channels but not for NewBee, which requires
    /// exactly licence D. The Profession channel looks only at roomPower. Channels not listed
    /// always pass.
    /// </summary>
    public bool CheckDriversLicence(FriendVO friendVo, out string errMsg)
    {
        bool checkRes = false;
        errMsg = string.Empty;
        switch (roomChannel)
        {
            case RoomChannel.NewBee:
                if (friendVo.driversLicence == DriverLevelType.LicenseD)
                {
                    checkRes = true;
                }
                else
                {
                    errMsg = UIText.Str("需要持有D驾照才能进入新手频道");
                }
                break;
            case RoomChannel.Low:
                if (friendVo.driversLicence == DriverLevelType.LicenseB ||
                    friendVo.driversLicence == DriverLevelType.LicenseC ||
                    friendVo.memLevel > 0 || SvipData.isSvip(friendVo.nobleGrade, friendVo.noblelevel))
                {
                    checkRes = true;
                }
                else
                {
                    errMsg = UIText.Str("需要持有B/C驾照才能进入初级频道，王爵/会员不受限制");
                }
                break;
            case RoomChannel.Middle:
                if (friendVo.driversLicence == DriverLevelType.LicenseA ||
                    friendVo.driversLicence == DriverLevelType.LicenseB ||
                    friendVo.memLevel > 0 || SvipData.isSvip(friendVo.nobleGrade, friendVo.noblelevel))
                {
                    checkRes = true;
                }
                else
                {
                    errMsg = UIText.Str("需要持有A/B驾照才能进入中级频道，王爵/会员不受限制");
                }
                break;
            case RoomChannel.Master:
                if (friendVo.driversLicence == DriverLevelType.LicenseA ||
                    friendVo.memLevel > 0 || SvipData.isSvip(friendVo.nobleGrade, friendVo.noblelevel))
                {
                    checkRes = true;
                }
                else
                {
                    errMsg = UIText.Str("需要持有A驾照才能进入高级频道，王爵/会员不受限制");
                }
                break;
            case RoomChannel.Profession:
                if (friendVo.roomPower == RoomPower.Profession || friendVo.roomPower == RoomPower.Host)
                {
                    checkRes = true;
                }
                else
                {
                    errMsg = UIText.Str("对方不能进入当前频道");
                }
                break;
            default:
                checkRes = true;
                break;
        }

        return checkRes;
    }

    /// <summary>
    /// Copies only the fields listed here. roomChannel, isSvipRoom, cancelAutoReady,
    /// AutoChangeOwner, RoomPlayerNum, serverTime and ownerDelaySeconds keep the values dest
    /// already had.
    /// </summary>
    public static void RoomDataCopy(RoomHallVo src, RoomHallVo dest)
    {
        dest.driverLevel = src.driverLevel;
        dest.gameMode = src.gameMode;
        dest.isRandom = src.isRandom;
        dest.mapId = src.mapId;
        dest.mapLap = src.mapLap;
        dest.Name = src.Name;
        dest.password = src.password;
        dest.playerNum = src.playerNum;
        dest.playerNumMax = src.playerNumMax;
        dest.raceMode = src.raceMode;
        dest.roomId = src.roomId;
        dest.roomMode = src.roomMode;
        dest.roomStatus = src.roomStatus;
        dest.wnersId = src.wnersId;
        dest.isNewbieRoom = src.isNewbieRoom;
        dest.isMembershipRoom = src.isMembershipRoom;
        dest.autoStart = src.autoStart;
        dest.quickMatchStatus = src.quickMatchStatus;
    }

}

public class ShopItem
{
    public int ShopId;
    public string ShopName;
    public int price;
}
