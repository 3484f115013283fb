/*
 * Data holders for the race hall: the room-list filter state, room-creation options, the local
 * room with its seats, seat members, and UI name constants. PVPChannelData loads the PVP channel
 * table once through Init. It then chooses the default channel for the local player's license and
 * room power, and returns the warning text, or null, for entering a given channel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CarLogic;

public class GameHallLogicData
{
    /// <summary>
    /// 是否来自服务器消息
    /// </summary>
    public bool isServerData = false;
    //数据量
    public int arrayCount;
    /// <summary>
    /// 新手房
    /// </summary>
    public bool isNewBee = false;
    //是否快速进入
    public bool isFind;
    /// <summary>
    /// 模式选择
    /// </summary>
    public GameMode gameMode = GameMode.All;
    //房间大小
    public RoomMode roomMode = RoomMode.Single;
    public List<RoomHallVo> RoomVoList = new List<RoomHallVo>();
    public List<RoomHallVo> LastList = new List<RoomHallVo>();
    public int roomLevel = 1;
}

public class GameRoomCreateData
{
    //创建的模式：商城、快速进入
    public CreateMode mode;
    //是否加密
    public bool isPassword = false;
    public string password = string.Empty;
    //模式选择：竞速、道具、全部
    public GameMode gameMode = GameMode.All;
    //房间大小，双人、四人、六人
    public RoomMode roomMode = RoomMode.Single;
    //游戏最大人数
    public int maxNum = 6;
    //地图ID
    public int mapId = 1;
    //房间限制等级
    public int masterLvl = 1;
    //是否随机房间，-5为随机、-6为普通
    public int isRandom = -5;
    //房间名称
    public string name = string.Empty;
}
//游戏房间数据
public class GameRoomData
{
    public PlayerData playerData;
    public bool isMaster;           //是否是房主
    public RoomMember memberData;   //是否是加入房间
    public RoomData UIRoomData = new RoomData();
    //是否已在房间
    public bool MemberInRoom(int playerId)
    {
        // True when any seat that is present, occupied and not locked holds the given player id.
        // Empty or locked seats never match, even if they keep a stale player.
        return Array.Exists(UIRoomData.seatDatas.ToArray(), delegate(RoomMember member)
        {
            return (member != null)
                && (member.isEmpty == false)
                && (member.isLock == false)
                && member.Player.PlayerId == playerId;
        });
    }
}

public class RoomMember
{
    public PlayerData Player = new PlayerData();
    /// <summary>
    /// 玩家位置，为了在底层接收位置刷新信息时方便计算
    /// </summary>
    public RaceRole Role;
    /// <summary>
    /// 个人主页的玩家的下挂道具列表
    /// </summary>
    public List<int> actionIds;
    public int serverSeatIndex;
    public int clienSeatIndex;
    /// <summary>
    /// The team is read through Player, so changing Player.team changes it.
    /// </summary>
    public RaceTeam Team { get { return Player.team; } }
    public bool isReady;
    public bool isMaster;
    public bool isEmpty;                    //座位上是否有人
    public bool isLock;                     //位置是否关闭
    public int activeBoxCnt;                //激活宝箱数
    public int privityNumMax;               //宝箱数总数
    public int privityNum;                  //宝箱总数
    public List<int> dailyBoxIds;             //每日宝箱的Id
    public List<int> dailyBoxStatus;         //每日宝箱是否领取
    public int raceMode;                    //竞速模式 0.未知 1：竞速，2：道具
    public bool likeStatus;              //点赞状态
    public Privilege GetPrivilege()
    {
        // Only the local player's own seat can report Ali, and only while the privilege model's
        // flag is set. All other seats get None.
        return Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId == Player.PlayerId &&
                Singleton<AliPrivilegeModel>.Instance.hasALiPrivilege
                ? Privilege.Ali : Privilege.None;
    }
    public List<int> carLogos;              //搜索对方位置获取的车标Id列表
}
/// <summary>
/// 用于存放跑道大厅模块的UI上的一些名称
/// </summary>
public class HallUIName 
{
    public const string PersonSpeed = "GameHall_Mode_PersonSpeed";
    public const string PersonItem = "GameHall_Mode_PersonItem";
    public const string GroupSpeed = "GameHall_Mode_GroupSpeed";
    public const string GroupItem = "GameHall_Mode_GroupItem";

    public const string UIText_RoomId= "CAR_GAMEHALL_ROOMID";
    public const string UIText_RoomFaild="CAR_GAMEHALL_GAMEROOMFAILED";
    public const string UIText_PasswordError="CAR_GAMEHALL_PASSWORDERROR";
    public const string UIText_IDNull="CAR_FINDROOM_IDNULL";
    public const string UIText_IDError="CAR_FINDROOM_IDERROR";
    public const string UIText_RoomListFaild="CAR_GAMEHALL_ROOMLISTFAILED";
    public const string UIText_NetFaild="CAR_GENERALERROR_NETFAILD";
    public const string UIText_RoomFull = "CAR_GAMEHALL_FULLPLAYERS";
    public const string UItext_Playing="CAR_GAMEHALL_PLAYING";
    public const string UIText_FindFaild="CAR_GAMEROOM_GETROOM_ERROR";

    public const string Name_Bn_MaAll = "#AllCheckbox";
    public const string Name_Bn_MaSpeed =  "#SpeedCheckbox";
    public const string Name_Bn_MaItem = "#ItemCheckbox";
    public const string Name_Bn_MaNew = "#NewCheckbox";
    public const string Name_Bn_MaOld = "#OldCheckbox";
    public const string Name_Bn_PvpShop = "#PVPShopButton";
    
    public const string Name_Sp_MaAll = "#AllBackground";
    public const string Name_Sp_MaSpeed = "#ItemBackground";
    public const string Name_Sp_MaItem = "#SpeedBackground";

    public const string Name_Bn_MaFind = "#FindImButton";
    public const string Name_Bn_MaQuick = "#QuickImButton";
    public const string Name_Bn_MaCreate = "#CreateImButton";

    public const string Name_Tf_MaIlist = "ItemList";
    public const string Name_Pa_IPanel = "#ItemPanel";

    public const string Name_Sp_MaAllCk = "#AllCheckmark";
    public const string Name_Sp_MaItemCk = "#ItemCheckmark";
    public const string Name_Sp_MaSpeedCk = "#SpeedCheckmark";
    public const string Name_Sp_MaNewCk = "#NewCheckmark";
    public const string Name_Sp_MaOldCk = "#OldCheckmark";

    public const string Name_Sp_DyState = "#AllStateSprite";
    public const string Name_Sp_DyLock = "#LockSprite";

    public const string Name_Lb_DyMode = "#roomModeLabel";
    public const string Name_Lb_DyNum = "#curNumLabel";
    public const string Name_Lb_DyId = "#IDLabel";
    public const string Name_Lb_Find = "#FindLabel";

    public const string Name_Lb_DynMaxNum = "#MaxNumLabel";

    public const string Name_Bn_DyRoom = "#RoomImButton";
    public const string Name_Tx_DyRoom = "#RoomImTexture";

    public const string Name_Tf_DyArrow = "hallArrow";

  
    public const string Name_Bn_PVPShop = "#PVPShopButton";

    public const string IconLoadingPath = "Public/UI/BackGround/roomiconLoading";   
}

public class PVPChannelData : Singleton<PVPChannelData>, IInit
{
    private const RoomChannel LastChannel = RoomChannel.Profession;
    /// <summary>
    /// Keyed by channelType. Init uses Add, so a repeated channelType in the table, or a second
    /// Init call, throws.
    /// </summary>
    private Dictionary<int, PVPChannelInfo> _PVPChannelData = new Dictionary<int, PVPChannelInfo>();

    public void Init()
    {
        List<PVPChannelInfo> list = TableReader.GetInfos<PVPChannelInfo>();
        foreach (PVPChannelInfo channelInfo in list)
        {
            _PVPChannelData.Add(channelInfo.channelType, channelInfo);
        }
    }

    public RoomChannel PvpChannelDefault()
    {
        PlayerData playerData = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;
        DriverLevelType driverLevelType;
        if ((int)playerData.OpenedDriverLevel > 6) //6: 暂时写死，最小的着急为后台设为不开放等级。
        {
            // License types are one below the opened level: level 8 gives type 7, and any level of
            // 6 or below gives None.
            driverLevelType = (DriverLevelType)((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel - 1);
        }
        else
        {
            driverLevelType = DriverLevelType.None;
        }

        // Scans downward from Profession and returns the highest channel whose license list
        // contains the player's type. Each integer from NewBee up to Profession needs a table row,
        // or the lookup throws. Profession also needs Host or Profession room power; without it
        // the scan continues to lower channels, and NewBee is the final fallback.
        for (RoomChannel roomChannel = LastChannel; roomChannel >= RoomChannel.NewBee; roomChannel--)
        {
            PVPChannelInfo PVPInfo = _PVPChannelData[(int)roomChannel];
            if (PVPInfo.licenseType.Contains((int)driverLevelType))
            {
                if (roomChannel == RoomChannel.Profession)
                {
                    if (playerData.RoomPower == RoomPower.Host || playerData.RoomPower == RoomPower.Profession)
                        return roomChannel;
                }
                else
                {
                    return roomChannel;
                }
            }
        }

        return RoomChannel.NewBee;
    }

    public string GetStringPvpRoomChoose(RoomChannel roomChannel)
    {
        DriverLevelType driverLevelType;
        int vipLevel = 0;
        if ((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel > 6)         //6: 暂时写死，最小的着急为后台设为不开放等级。
        {
            driverLevelType = (DriverLevelType)((int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel - 1);
        }
        else
        {
            driverLevelType = DriverLevelType.None;
        }

        // The channel must have a row in the table, or this lookup throws.
        PVPChannelInfo PVPInfo = _PVPChannelData[(int)roomChannel];
        vipLevel = MembershipCardData.ConvertTo(MembershipCardData.Instance.checkMembershipCardType());
        // A level of 0 means no card and never matches. A card grants entry only when its level is
        // listed in the channel's vipGuest column.
        bool vipFlag = vipLevel != 0 && PVPInfo.vipGuest.Contains(vipLevel);

        bool sVipFlag = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.isSvip() && (SvipData.Instance.isfreeEnter(Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Sviplevel, roomChannel));

        bool openCert = PVPInfo.licenseType.Contains((int)driverLevelType);

        // Any one of membership, SVIP free entry or a listed license allows entry, and null means
        // no warning.
        if (vipFlag || sVipFlag || openCert)
        {
            return null;
        }

        if (roomChannel == RoomChannel.NewBee)
        {
            return UIText.Str("PVP_Warn_NewBee");
        }

        // The first license entry is taken as the lowest and the last as the highest, so the list
        // must be non-empty and in ascending order. A type inside the range but missing from the
        // list falls through to null.
        if ((int)driverLevelType < PVPInfo.licenseType[0])
        {
            //表示当前房间无权限进
            if (GlobalConfig.IsOpenSvip)
                return UIText.Str("PVP_Warn_down", DriverLicenseData.ToDriverLevelString((DriverLevelType)PVPInfo.licenseType[0]));
            else
                return UIText.Str("PVP_Warn_down_NOT_SVIP", DriverLicenseData.ToDriverLevelString((DriverLevelType)PVPInfo.licenseType[0]));
        }
        if ((int)driverLevelType > PVPInfo.licenseType[PVPInfo.licenseType.Count - 1])
        {
            //表示当前房间无权限进
            if (GlobalConfig.IsOpenSvip)
                return UIText.Str("PVP_Warn_up");
            else
                return UIText.Str("PVP_Warn_up_NOT_SVIP");
        }

        return null;
    }
}

/// <summary>
/// Rows are keyed by channelType, and the list columns are split on ";", so "3;4;5" becomes [3, 4,
/// 5].
/// </summary>
[TableFile(PK = "channelType")]
public class PVPChannelInfo : DUniqueInfo
{
    public int channelType;
    [TableColumn(Sp = ";")]
    public List<int> licenseType;
    [TableColumn(Sp = ";")]
    public List<int> vipGuest;
}
