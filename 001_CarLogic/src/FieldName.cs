using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Key names used to read and write fields in server messages. Many constants share the same
/// string, for example "rtCode", "name", "port", "version", "count", "result" and "map_id", so a
/// field can be reached under several names. Changing one string also changes the key every user of
/// that constant reads.
/// </summary>
public class FieldName
{
    /// <summary>
    /// 返回状态码
    /// </summary>
    public const string rtCode = "rtCode";

    /// <summary>
    /// 错误消息
    /// </summary>
    public const string Error_info = "rtMsg";

    /// <summary>
    /// 错误码
    /// </summary>
    public const string Error_code = "rtCode";

    #region ServerInfo_7_1
    //SI_ADDRESS = "address";
    public const string SI_ADDRESS_STR = "address";
    //SI_ADDR = "addr";
    public const string SI_ADDR = "addr";
    //SI_PORT = "port";
    public const string SI_PORT = "port";
    //SI_PORT_I = "port";
    public const string SI_PORT_I = "port";
    //SI_RESURL_S = "resUrl";
    public const string SI_RESURL_S = "resUrl";
    //SI_UPDATEURL_S = "updateUrl";
    public const string SI_UPDATEURL_S = "updateUrl";
    //SI_VERSION_S = "version";
    public const string SI_VERSION_S = "version";
    //SI_SOCKETMODEL_I = "socketModel";
    public const string SI_SOCKETMODEL_I = "socketModel";
    //SI_CHANNELID_I = "channelId";
    public const string SI_CHANNELID_I = "channelId";
    //SI_CHARGE_SERVER = "chargeInterfaceAddress";
    public const string SI_CHARGE_SERVER = "chargeInterfaceAddress";
    //SI_STD_TIME = "Time";
    public const string SI_STD_TIME = "Time";
    //SI_PORT_UDP = "udpPort";
    public const string SI_PORT_UDP = "udpPort";
    #endregion

    #region Util
    //protocol_main = "maintype";
    public const string protocol_main = "maintype";
    //protocol_sub = "subtype";
    public const string protocol_sub = "subtype";
    #endregion

    #region account_1_1
    //name = "name";
    public const string name = "name";
    /// <summary>
    /// The account name key, kept separate from the generic "name" key used for both the login name
    /// and the role name.
    /// </summary>
    public const string accName = "accName";
    //oldname = "oldname";
    public const string oldname = "oldname";
    //password = "password";
    public const string password = "password";
    //pw = "pw";
    public const string pw = "pw";
    //pwr = "pwr";
    public const string pwr = "pwr";
    //deviceID = "deviceID";
    public const string deviceID = "deviceID";
    //rpassword = "rpassword";
    public const string rpassword = "rpassword";
    //oldpassword = "oldpassword";
    public const string oldpassword = "oldpassword";
    //newpassword = "newpassword";
    public const string newpassword = "newpassword";
    //ACode = "ACode";
    public const string ACode = "ACode";
    //uuid = "uuid";
    public const string uuid = "uuid";

    /// <summary>
    /// User id key. It differs from "uuid" above and from the "playerID" and "playerId" keys
    /// further down; the server matches keys by exact case.
    /// </summary>
    public const string uid = "uid";
    // "session"
    public const string session = "session";


    //3rd party account
    //pid = "pid"
    public const string pid = "pid";
    //cid = "cid"
    public const string cid = "cid";
    //ctoken = "ctoken"
    public const string ctoken = "ctoken";
    //guestAccount = "guestAccount"
    public const string guestAccount = "guestAccount";
    //sdkAccount = "sdkAccount"
    public const string sdkAccount = "sdkAccount";
    #endregion

    #region role_1_2
    //playerName = "playerName"
    public const string playerName = "playerName";
    //playerNameShort = "name"
    public const string playerNameShort = "name";
    //PLAYER_ID = "playerID"
    public const string PLAYER_ID = "playerID";
    //TIME = "time"
    public const string TIME = "time";
    //email = "email"
    public const string email = "email";
    //inviteNumber = "Invitecode"
    public const string inviteNumber = "Invitecode";
    //role_id = "role_id"
    public const string role_id = "role_id";
    //area_id = "area_id"
    public const string area_id = "area_id";
    //language = "language"
    public const string language = "language";
    //serverid = "zoneid"
    public const string serverid = "zoneid";
    //macAdrress = "mac"
    public const string macAdrress = "mac";
    //version = "version"
    public const string version = "version";
    //type = "type"
    public const string type = "type";
    //number = "number"
    public const string number = "number";

    //newName =“newName”
    public const string newName = "newName";

    //weak guide flags
    //weakGuideFlags
    public const string weakGuideFlags = "weakGuideFlags";
    //weakGuideFlagsShort
    public const string weakGuideFlagsShort = "WGFs";

    //level = "level"
    public const string level = "level";
    //Experience = "exp"
    public const string Experience = "exp";
    //expUp = "exp_up"
    public const string expUp = "exp_up";
    //expDown = "exp_down"
    public const string expDown = "exp_down";
    //Stamina = "stamina"
    public const string Stamina = "stamina";
    //Gold = "gold"
    public const string Gold = "gold";
    //Diamond = "diamond"
    public const string Diamond = "diamond";
    //SweepTicket = "sweepTicket"
    public const string SweepTicket = "sweepTicket";
    //Honor = ""
    public const string Honor = "";
    //HeadImage = ""
    public const string HeadImage = "";
    //VipLevel = "vipLevel"
    public const string VipLevel = "vipLevel";
    //Age = “age”
    public const string Age = "age";

    /// <summary>
    /// The server value is 0 when the player lacks professional room permission and 1 when they
    /// have it.
    /// </summary>
    public const string ProfessionRoomPower = "professionRoomPower";// 职业房权限 0没有权限，1有权限
    /// <summary>
    /// Paired with ProfessionRoomPower; read it together with that flag.
    /// </summary>
    public const string ProfessionRoomPowerTime = "professionRoomPowerTime";
    //Title = “"title"”
    public const string Title = "title";
    //TitleId = “"titleId"”
    public const string TitleId = "titleId";
    //TitleGrade="titleGrade"
    public const string TitleGrade = "titleGrade";
    //Guild = ""
    public const string Guild = "";
    //Post = ""
    public const string Post = "";
    //Glamour = "glamour"
    public const string Glamour = "glamour";
    //Fere = "fere"
    public const string Fere = "fere";
    //FereId = "fereId"
    public const string FereId = "fereId";
    //City = "city"
    public const string City = "city";
    //DriverLevel = "driverLevel"
    public const string DriverLevel = "driverLevel";
    /// <summary>
    /// Short form of "driverLevel". The same "DLvl" string also appears under
    /// PersonInfo_BasicInfo_driverLevel_Short.
    /// </summary>
    public const string DriveLevelShort = "DLvl";
    //MembershipLevel = "memShip"
    public const string MembershipLevel = "memShip";
    //Signature = "signature"
    public const string Signature = "signature";

    /// <summary>
    /// Tells whether someone is currently building.
    /// </summary>
    public const string is_building = "is_building";    // 是否有人正在建造
    //CarId ="carId"
    public const string CarId = "carId";
    //CarId ="currCarId"
    public const string CurrCarId = "currCarId";
    //Achievement = "achievement"
    public const string Achievement = "achievement";
    //AchievementShort = "ach"
    public const string AchievementShort = "ach";
    //Reach = “reach”
    public const string Reach = "reach";

    /// <summary>
    /// Same "isRobot" string as Room_Is_Robot.
    /// </summary>
    public const string IsRobot = "isRobot";

    /// <summary>
    /// Full key for the speed guide progress; SGP is its short form.
    /// </summary>
    public const string SpeedGuideProgress = "speedGuideProgress";
    public const string SpeedGuideProgressShort = "SGP";

    /// <summary>
    /// Full key for the item guide progress; IGP is its short form.
    /// </summary>
    public const string ItemGuideProgress = "itemGuideProgress";
    public const string ItemGuideProgressShort = "IGP";

    /// <summary>
    /// Has the same value as TitleGrade and differs only in the case of its name.
    /// </summary>
    public const string titleGrade = "titleGrade";
    public const string mapChallenge = "MapChallenge";

    /// <summary>
    /// Points spent on the guild lucky red packet.
    /// </summary>
    public const string Point = "point";            //公会幸运红包消耗的积分点

    /// <summary>
    /// The "praise" key carries whether the guild has a reward message waiting.
    /// </summary>
    public const string Prasie = "praise"; //是否公会有奖励消息状态
    //芯片信息
    public const string ChipList = "chipList";

    //ar_sr_2_5
    //sex = "sex"
    public const string sex = "sex";
    //appearString = "appearString"
    public const string appearString = "appearString";
    /// <summary>
    /// Short form of "appearString".
    /// </summary>
    public const string appearStringShort = "appear";
    #endregion

    #region room_3_3
    //玩家列表
    public const string playerNameList = "playerNameList";
    //pve
    public const string pve_s = "pve_s";
    //pve
    public const string pve_l = "pve_l";

    #endregion

    #region ar_create_3_4
    //createname = "name";
    public const string createname = "name";
    //roomMode = "roomMode";
    public const string roomMode = "roomMode";
    //autoStart = "autoStart";
    public const string autoStart = "autoStart";

    /// <summary>
    /// Note the capital C in "CancelAutoReady", unlike the camel-case keys around it.
    /// </summary>
    public const string cancelAutoReady = "CancelAutoReady";
    //maxNum = "maxNum";
    public const string maxNum = "maxNum";
    //roompassword = "password";
    public const string roompassword = "password";
    //teamMode = "teamMode";
    public const string teamMode = "teamMode";
    #endregion

    #region ar_list_3_5
    //count = "count";
    public const string count = "count";
    //roomId = "roomId";
    public const string roomId = "roomId";

    /// <summary>
    /// Flag key in room list entries.
    /// </summary>
    public const string isInvite = "isInvite";
    //roomName = "roomName";
    public const string roomName = "roomName";
    //roomStatus = "roomStatus";
    public const string roomStatus = "roomStatus";
    //playerNumMax = "playerNumMax";
    public const string playerNumMax = "playerNumMax";
    //playerNum = "playerNum";
    public const string playerNum = "playerNum";
    //AccountId = "accountId";
    public const string accountId = "accountId";

    //playerId = "playerId";
    public const string playerId = "playerId";
    //robotId = "robotId";
    public const string robotId = "robotId";
    /// <summary>
    /// The wire key is all lower case ("openid"), while the constant name is camel case.
    /// </summary>
    public const string openId = "openid";
    //versionInt = "version"
    public const string versionInt = "version";
    //otherPlayerId = "otherPlayerId"
    public const string otherPlayerId = "otherPlayerId";
    //playerSex = "playerSex";
    public const string playerSex = "playerSex";
    //seatIndex = "seatIndex"
    public const string seatIndex = "seatIndex";
    //roomReady = "isReady"
    public const string roomReady = "isReady";

    //种子选手列表
    public const string seatList = "seatList";
    //观战列表的位置
    public const string observerIndexs = "observerIndexs";
    //观战列表
    public const string observerList = "observerList";

    //roomLevel = "roomLevel"
    public const string roomLevel = "roomLevel";
    //isLock = "isLock"
    public const string isLock = "isLock";

    //芯片id
    public const string chipId = "chipId";
    //芯片镶嵌次数
    public const string chargeTimes = "chargeTimes";
    //芯片镶嵌槽位置
    public const string chipSlot = "chipSlot";

    /// <summary>
    /// Snake-case "car_id", unlike CarId, whose key is "carId". The two are different fields.
    /// </summary>
    public const string carId = "car_id";
    //Id
    public const string Id = "Id";
    //isReady = "isReady";
    public const string isReady = "isReady";

    //gameMode = “gameMode”
    public const string gameMode = "gameMode";
    //mapId = “mapId”
    public const string mapId = "mapId";
    //wnersId = “wnersId”
    public const string wnersId = "wnersId";
    //team = “team”
    public const string team = "team";
    //kickPlayerId = "kickPlayerId"
    public const string kickPlayerId = "kickPlayerId";
    //isEquipping = "isEquipping"
    public const string isEquipping = "isEquipping";
    //isRandom
    public const string isRandom = "isRandom";
    //单服务器多车道地图id列表
    public const string mapIds = "mapIds";
    #endregion

    #region race_4_1
    //map_id = ""
    public const string map_id = "map_id";
    //map_ids = ""
    public const string map_ids = "map_ids";
    //role_name = ""
    public const string role_name = "role_name";
    //best_time = ""
    public const string best_time = "best_time";
    //room_mode = ""
    public const string room_mode = "room_mode";
    //game_mode = ""
    public const string game_mode = "game_mode";
    //room_members = ""
    public const string room_members = "room_members";
    //Room_Is_Robot = ""
    public const string Room_Is_Robot = "isRobot";

    /// <summary>
    /// Date of the game within a race record.
    /// </summary>
    public const string game_date = "game_date";

    /// <summary>
    /// The AI id is sent under the key "behaviorId".
    /// </summary>
    public const string Room_AI_Id = "behaviorId";
    #endregion

    #region chat_6_1
    #endregion

    #region chat_6_2
    //Chat_JoinChannel_playerId
    public const string Chat_JoinChannel_playerId = "playerId";
    //Chat_JoinChannel_playerName
    public const string Chat_JoinChannel_playerName = "playerName";
    //Chat_JoinChannel_channelId
    public const string Chat_JoinChannel_channelId = "channelId";
    #endregion

    #region chat_6_3
    //Chat_JoinChannelOK_channelId
    public const string Chat_JoinChannelOK_channelId = "channelId";
    #endregion

    #region chat_6_4
    //Chat_QuitChannel_playerId
    public const string Chat_QuitChannel_playerId = "playerId";
    //Chat_QuitChannel_channelId
    public const string Chat_QuitChannel_channelId = "channelId";
    #endregion

    #region chat_6_5
    //Chat_QuitChannelOK_channelId
    public const string Chat_QuitChannelOK_channelId = "channelId";
    #endregion

    #region chat_6_6
    //Chat_SendChannelMsg_playerId
    public const string Chat_SendChannelMsg_playerId = "playerId";
    //Chat_SendChannelMsg_playerName
    public const string Chat_SendChannelMsg_playerName = "playerName";
    //Chat_SendChannelMsg_channelId
    public const string Chat_SendChannelMsg_channelId = "channelId";
    //Chat_SendChannelMsg_msg
    public const string Chat_SendChannelMsg_msg = "msg";
    //Chat_SendChannelMsg_msgType
    public const string Chat_SendChannelMsg_msgType = "msgType";
    //Chat_SendChannelMsg_toPlayerId
    public const string Chat_SendChannelMsg_toPlayerId = "toPlayerId";
    #endregion

    #region chat_6_7
    //Chat_ChannelMsg_channelId
    public const string Chat_ChannelMsg_channelId = "channelId";
    //Chat_ChannelMsg_playerName
    public const string Chat_ChannelMsg_playerName = "playerName";

    /// <summary>
    /// Chat messages send the sender's VIP level under "vipLevel".
    /// </summary>
    public const string Chat_ChannelMsg_vip = "vipLevel";

    /// <summary>
    /// Guild logo shown beside a chat sender.
    /// </summary>
    public const string Chat_ChannelMsg_Guild = "guildLogo";

    /// <summary>
    /// Rank logo shown beside a chat sender.
    /// </summary>
    public const string Chat_ChannelMsg_Rank = "rankLogo";

    /// <summary>
    /// Rank logo of the player a private message is sent to.
    /// </summary>
    public const string Chat_ChannelMsg_ToplayerRank = "toPlayerRankLogo";
    //Chat_ChannelMsg_playerId
    public const string Chat_ChannelMsg_playerId = "playerId";
    //Chat_ChannelMsg_msg
    public const string Chat_ChannelMsg_msg = "msg";
    //Chat_ChannelMsg_msgType
    public const string Chat_ChannelMsg_msgType = "msgType";
    //Chat_ChannelMsg_toPlayerId
    public const string Chat_ChannelMsg_toPlayerId = "toPlayerId";
    //Chat_ChannelMsg_toPlayerName
    public const string Chat_ChannelMsg_toPlayerName = "toPlayerName";

    /// <summary>
    /// VIP level of the player a message is sent to.
    /// </summary>
    public const string Chat_ChannelMsg_toPlayerVipLvl = "toPlayerVipLvl";

    /// <summary>
    /// Named as a guild id, but the key is "toPlayerGuildLogo".
    /// </summary>
    public const string Chat_ChannelMsg_toPlayerGuildId = "toPlayerGuildLogo";
    //Chat_ChannelMsg_datetime
    public const string Chat_ChannelMsg_datetime = "datetime";
    #endregion

    #region mail_8_1
    //ReceiverId = "receiverId"
    public const string Mail_ReceiverId = "receiverId";
    //ReceiverName = "receiverName"
    public const string Mail_ReceiverName = "receiverName";
    //SenderId = "senderId"
    public const string Mail_SenderId = "senderId";
    //SenderName = "senderName"
    public const string Mail_SenderName = "senderName";
    //MailType = "mailType"
    public const string Mail_Type = "mailType";
    //Theme = "theme"
    public const string Mail_Theme = "theme";
    //Content = "content"
    public const string Mail_Content = "content";
    //SendTime = "time"
    public const string Mail_SendTime = "time";
    //IsRead = "isRead"
    public const string Mail_IsRead = "isRead";
    #endregion

    #region mail_8_3
    //MailList = "mailList"
    public const string Mail_MailList = "mailList";
    #endregion

    #region mail_8_5
    //MailIds = "mailIds"
    public const string Mail_MailIds = "mailIds";
    #endregion

    #region mail_8_7
    //MailId = "mailId"
    public const string Mail_MailId = "mailId";
    //Annex = "annex"
    public const string Mail_Annex = "annex";
    #endregion

    #region mail_8_8
    //errmsg = "errmsg"
    public const string Mail_Errmsg_GetAttachments = "errmsg";
    #endregion

    #region role_9_1
    /// <summary>
    /// The basic-info keys below repeat keys from the role section under a PersonInfo_ prefix, so
    /// both sets read the same fields.
    /// </summary>
    public const string PersonInfo_BasicInfo_playerName = "playerName";
    public const string PersonInfo_BasicInfo_sex = "sex";
    public const string PersonInfo_BasicInfo_level = "level";
    public const string PersonInfo_BasicInfo_title = "title";
    public const string PersonInfo_BasicInfo_stamina = "stamina";
    public const string PersonInfo_BasicInfo_fereId = "fereId";
    public const string PersonInfo_BasicInfo_fere = "fere";
    public const string PersonInfo_BasicInfo_glamour = "glamour";
    public const string PersonInfo_BasicInfo_vipLevel = "vipLevel";
    public const string PersonInfo_BasicInfo_diamond = "diamond";
    public const string PersonInfo_BasicInfo_gold = "gold";
    public const string PersonInfo_BasicInfo_driverLevel = "driverLevel";
    public const string PersonInfo_BasicInfo_driverLevel_Short = "DLvl";//驾驶等级
    public const string PersonInfo_BasicInfo_appearString = "appearString";
    /// <summary>
    /// Tells whether the player has already used a rename.
    /// </summary>
    public const string PersonInfo_BasicInfo_hasRenamed = "hasRenamed";

    /// <summary>
    /// Short guild-name key "Gname", the same string as GuildNameShort.
    /// </summary>
    public const string PersonInfo_BasicInfo_guildName_Short = "Gname";//公会名
    /// <summary>
    /// Full and short forms of the guild office level, the same strings as GuildOfficeLevel and
    /// GuildOfficeLevelShort.
    /// </summary>
    public const string PersonInfo_BasicInfo_guildOfficeLevel = "guildOfficeLevel";//公会职位
    public const string PersonInfo_BasicInfo_guildOfficeLevel_Short = "GOL";//公会职位

    /// <summary>
    /// Achievement points, short key "ach".
    /// </summary>
    public const string PersonInfo_BasicInfo_achivement_Short = "ach";//成就点

    /// <summary>
    /// Rank logo in basic info; the chat messages use the same "rankLogo" key.
    /// </summary>
    public const string PersonInfo_BasicInfo_rankLogo = "rankLogo";

    #endregion

    #region  car_10_1

    /// <summary>
    /// Garage keys use snake case (car_id, curr_car_id), unlike the camel-case role keys such as
    /// carId and currCarId.
    /// </summary>
    public const string Garage_PlayerID = "playerId";
    public const string Garage_otherPlayerID = "otherPlayerId";
    public const string Garage_CarID = "car_id";
    public const string Garage_Curr_CarId = "curr_car_id";
    public const string Garage_CarIDs = "car_ids";
    public const string Garage_ItemID = "item_id";
    public const string Garage_GemIDX = "gem_idx";
    public const string Garage_GemID = "gem_id";
    public const string Garage_GemCount = "gem_count";
    /// <summary>
    /// Holds the list of helper gem ids. It is the same "gem_ids" string as Garage_GemIds below.
    /// </summary>
    public const string Garage_GemIDS = "gem_ids";//辅助宝石id列表
    public const string Garage_Bless = "bless";
    public const string Garage_Luck = "luck";
    public const string Garage_Color = "color";
    public const string Garage_Msg = "msg";
    public const string Garage_CarTmpId = "car_tmp_id";
    /// <summary>
    /// The wire key is spelled "part_cout" and must stay that way to match the server.
    /// </summary>
    public const string Garage_PartCout = "part_cout";
    public const string Garage_PartValues = "part_values";
    public const string Garage_GemTypes = "gem_types";
    public const string Garage_GemOpens = "gem_opens";
    public const string Garage_GemIds = "gem_ids";
    public const string Garage_CarColor = "car_color";
    public const string Garage_CarScore = "car_score";

    /// <summary>
    /// Car stats: weight, power, engine, brakes, tyres, electric boost and 0–100 km/h time.
    /// </summary>
    public const string Garage_CarWeight = "car_weight";   // 车重量
    public const string Garage_CarPower = "car_power";     // 功率
    public const string Garage_CarSPower = "car_s_power";  // 引擎
    public const string Garage_CarBPower = "car_b_power";  // 刹车
    public const string Garage_MTPower = "car_mt_power";  // 轮胎
    public const string Garage_GcSpeed = "car_gc_speed";    // 电超
    public const string Garage_ATime = "car_a_time";       // 百公里加速

    /// <summary>
    /// Garage upgrade and refit fields. Garage_CarCardID uses the same "item_id" key as
    /// Garage_ItemID.
    /// </summary>
    public const string Garage_Result = "result";
    public const string Garage_StrengThenType = "strengthenType";
    public const string Garage_CarCardID = "item_id";
    public const string Garage_RefitTime = "refitTimes";
    #endregion

    #region Guild_11_1
    /// <summary>
    /// 玩家所在公会贡献度
    /// </summary>
    public const string Guild_Point = "guildPoint";

    /// <summary>
    /// Guild player id uses snake case ("player_id"), unlike the camel-case "playerId".
    /// </summary>
    public const string Guild_Player_ID = "player_id";
    //公会名字
    public const string Guild_Name = "guild_name";
    //名改名ID
    public const string Guild_Name_Id = "guild_name_id";
    //公会名字
    public const string GuildName = "guildName";
    //公会名字短
    public const string GuildNameShort = "Gname";
    //公会新名字
    public const string Guild_Name_New = "guild_name_new";
    //公会说明
    public const string Guild_Desc = "guild_desc";
    //公会新说明
    public const string Guild_Desc_New = "guild_desc_new";
    //公会logo
    public const string Guild_Logo = "guild_logo";

    //公会logo
    public const string GuildLogo = "guildLogo";
    
    //公会logo短
    public const string Guild_Logo_Short = "Glogo";
    //公会新logo
    public const string Guild_Logo_New = "guild_logo_new";
    //公会id
    public const string Guild_ID = "guild_id";
    //公会已申请列表id
    public const string Guild_Id_Has_Applied = "guild_id_has_applied";
    //公会id
    public const string GuildID = "guildId";
    //公会id
    public const string Guild_ID_Short = "GID";
    //公会军团长id
    public const string Guild_Captain = "guild_captain";
    //公会官阶
    public const string Guild_OfficeLevel = "office_level";
    //公会官阶
    public const string GuildOfficeLevel = "guildOfficeLevel";
    //公会官阶
    public const string GuildOfficeLevelShort = "GOL";
    //公会宣言
    public const string Guild_Postscript = "postscript";
    //公会是否有内部邮件
    public const string Guild_Mail = "guild_mail";
    //公会等级
    public const string Guild_Level = "guild_level";
    //公会创建者
    public const string Guild_Creator = "guild_creator";
    //公会创建时间
    public const string Guild_Time_Create = "guild_time_create";
    //公会成员数
    public const string Guild_Member_Count = "guild_member_count";
    //公会成员最大数量
    public const string Guild_Member_Max = "guild_member_max";
    /// <summary>
    /// 公会成员集体贡献
    /// </summary>
    public const string Guild_Integral = "guild_integral";
    //检查结果
    public const string Guild_Result = "result";
    //guild_10_4回包logoID列表
    public const string Guild_LogoList = "logoList";
    /// <summary>
    /// 公会个数
    /// </summary>
    public const string Guild_Count = "guild_count";
    /// <summary>
    /// 公会公会列表个数
    /// </summary>
    public const string Count = "count";
    /// <summary>
    /// 公会技能信息
    /// </summary>
    public const string Guild_Skill = "guild_skill";
    /// <summary>
    /// 解锁公会技能需要的贡献度
    /// </summary>
    public const string Guild_Integral_Threshold = "integral_threshold";
    /// <summary>
    /// 购买限制
    /// </summary>
    public const string Guild_Shop_Limited = "shop_limit";
    /// <summary>
    /// 解锁ItemID
    /// </summary>
    public const string Guild_Unlock_ItemID = "unlock_item";
    /// <summary>
    /// 解锁所需金钱
    /// </summary>
    public const string Guild_Money_Cost = "money_cost";
    /// <summary>
    /// 申请人数
    /// </summary>
    public const string Guild_Applicant_Count = "applicant_count";
    /// <summary>
    /// 申请者
    /// </summary>
    public const string Guild_Player_Name = "player_name";
    /// <summary>
    /// 申请者等级
    /// </summary>
    public const string Guild_Player_Level = "player_level";
    /// <summary>
    /// 申请者魅力
    /// </summary>
    public const string Guild_Player_Glamour = "player_glamour";
    /// <summary>
    /// 申请者胜率
    /// </summary>
    public const string Guild_Player_Winning = "player_winning";
    /// <summary>
    /// 成员宣言
    /// </summary>
    public const string Guild_Member_PostScript = "member_postscript";
    /// <summary>
    /// 成员状态
    /// </summary>
    public const string Guild_Member_Status = "member_status";
    /// <summary>
    /// 成员贡献点
    /// </summary>
    public const string Guild_Member_Integral = "member_integral";
    /// <summary>
    /// Guild message text key; many sections share the same "msg" key.
    /// </summary>
    public const string Guild_Msg = "msg";
    /// 性别
    public const string Guild_Sex = "player_sex";
    /// <summary>
    /// 外观
    /// </summary>
    public const string Guild_Appear_String = "appear_string";
    /// <summary>
    /// 索引
    /// </summary>
    public const string Index = "index";
    /// <summary>
    /// 排名
    /// </summary>
    public const string Guild_Ranking = "guild_ranking";
    /// <summary>
    /// 公会活跃度
    /// </summary>
    public const string Guild_Liveness_7 = "guild_liveness_7";
    /// <summary>
    /// 公会冠军排名
    /// </summary>
    public const string Guild_Champion_Ranking = "champion_ranking";
    /// <summary>
    /// 是否开放
    /// </summary>
    public const string Guild_Apply_Open = "apply_open";
    /// <summary>
    /// 驾照限制
    /// </summary>
    public const string Guild_Apply_Driving = "apply_driving";
    /// <summary>
    /// 排名要求
    /// </summary>
    public const string Guild_Apply_Ranking = "apply_ranking";
    /// <summary>
    /// 等级要求
    /// </summary>
    public const string Guild_Apply_Role_Lvl = "apply_role_lvl";
    /// <summary>
    /// 最小0.1  最大1.0
    /// </summary>
    public const string Guild_Apply_Quality = "apply_quality";

    /// <summary>
    /// Buy result and shop index keys; both strings are shared with other guild fields.
    /// </summary>
    public const string Guild_BuyResult = "result";
    public const string Guild_ShopIndex = "index";
    /// <summary>
    /// 商品的物品ID
    /// </summary>
    public const string Guild_TempId = "item_id";
    /// <summary>
    /// Single-item shop fields; the list versions are further below.
    /// </summary>
    public const string Guild_ItemCount = "item_count";
    public const string Guild_Price = "price";
    public const string Guild_IsLock = "lock";
    public const string Guild_BuyLimitLeft = "buy";
    public const string Guild_BuyLimitMax = "limit";

    /// <summary>
    /// 是否强制刷新
    /// </summary>
    public const string Guild_Shop_Is_Refresh = "isRefresh";
    /// <summary>
    /// 强制刷新需要的钻石数量
    /// </summary>
    public const string Guild_Shop_Refresh_Price = "refreshPrice";
    /// <summary>
    /// 剩余刷新次数
    /// </summary>
    public const string Guild_Shop_Refresh_Remains_Time = "refreshRemainTimes";
    /// <summary>
    /// 为公会商店的3个商品列表
    /// </summary>
    public const string Guild_ShopCount = "shop_count";

    /// <summary>
    /// Plural list forms of the shop item fields, with day, week, per-person and overall buy
    /// limits.
    /// </summary>
    public const string Guild_TempIds = "item_ids";
    public const string Guild_ItemsPrice = "prices";
    public const string Guild_ItemsCount = "item_counts";
    public const string Guild_IsLocks = "locks";
    public const string Guild_ItemsBuyLimitLeft = "buys";
    public const string Guild_ItemsBuyLimitDay = "daylimits";
    public const string Guild_ItemsBuyLimitWeek = "weeklimits";
    public const string Guild_ItemsButLimitPerson = "personlimits";
    public const string Guild_ItemsBuyLimit = "maxlimits";

    /// <summary>
    /// Price or count increase applied on each repeat buy.
    /// </summary>
    public const string Guild_BuyIncrements = "increments";
    /// <summary>
    /// 下次刷新时间
    /// </summary>
    public const string Guild_RefreshTime = "refreshTime";

    #endregion

    #region requesting_13_1
    /// <summary>
    /// reqStucts = "reqStucts";
    /// </summary>
    public const string reqStucts = "reqStucts";

    /// <summary>
    /// id = "id";
    /// </summary>
    public const string id = "id";

    /// <summary>
    /// status = "status";
    /// </summary>
    public const string status = "status";

    /// <summary>
    /// r_type = "r_type";
    /// </summary>
    public const string r_type = "r_type";

    /// <summary>
    /// Description key in the request structs.
    /// </summary>
    public const string desc = "desc";
    /// <summary>
    /// cdType = "cdType";
    /// </summary>
    public const string cdType = "cdType";

    /// <summary>
    /// cdTime = "cdTime";
    /// </summary>
    public const string cdTime = "cdTime";

    /// <summary>
    /// condCount = "condCount";
    /// </summary>
    public const string condCount = "condCount";

    /// <summary>
    /// condIds = "condIds";
    /// </summary>
    public const string condIds = "condIds";

    /// <summary>
    ///  condNames = "condNames";
    /// </summary>
    public const string condNames = "condNames";

    /// <summary>
    /// progLens = "progLens";
    /// </summary>
    public const string progLens = "progLens";
    /// <summary>
    /// List of progress values.
    /// </summary>
    public const string progs = "progs";//进度列表

    /// <summary>
    /// Jump target key.
    /// </summary>
    public const string jump = "jump";

    /// <summary>
    /// rewardCount = "rewardCount";
    /// </summary>
    public const string rewardCount = "rewardCount";

    /// <summary>
    /// rewardIds = "rewardIds";
    /// </summary>
    public const string rewardIds = "rewardIds";

    /// <summary>
    /// Reward amounts and reward days, matching the reward ids list.
    /// </summary>
    public const string rewardValues = "rewardValues";//奖励的数量列表
    public const string rewardDays = "rewardDays";//奖励的天数
    #endregion

    #region requesting_13_2
    /// <summary>
    /// reqId = "reqId";
    /// </summary>
    public const string reqId = "reqId";

    /// <summary>
    /// reqAwardId = "reqAwardId";
    /// </summary>
    public const string reqAwardId = "reqAwardId";
    #endregion

    #region requesting_13_3
    /// <summary>
    /// stats = "stats";
    /// </summary>
    public const string stats = "stats";

    /// <summary>
    /// condId = "condId";
    /// </summary>
    public const string condId = "condId";

    /// <summary>
    /// value = "value";
    /// </summary>
    public const string value = "value";
    #endregion

    #region requesting_13_4
    /// <summary>
    /// finishDiam = "finishDiam";
    /// </summary>
    public const string finishDiam = "finishDiam";
    #endregion

    #region requesting_13_5
    /// <summary>
    /// reqCmpIds = "reqCmpIds";
    /// </summary>
    public const string reqCmpIds = "reqCmpIds";

    /// <summary>
    /// reqCmpCount = "reqCmpCount";
    /// </summary>
    public const string reqCmpCount = "reqCmpCount";
    #endregion

    #region requesting_13_6
    /// <summary>
    /// shopItemId = "shopItemId";
    /// </summary>
    public const string shopItemId = "shopItemId";

    /// <summary>
    /// shopItemCounts = "counts";
    /// </summary>
    public const string shopItemCounts = "counts";
    #endregion

    #region requesting_13_7
    /// <summary>
    /// Gift request keys. giftMsg uses the shared "msg" key.
    /// </summary>
    public const string toPlayerId = "toPlayerId";

    public const string toPlayerName = "toPlayerName";

    public const string giftMsg = "msg";

    public const string currencyType = "currencyType";

    /// <summary>
    /// Amount of the given currency needed for the gift.
    /// </summary>
    public const string currencyNeeded = "currencyNeeded";
    /// <summary>
    /// shopItemIds = "shopItemIds";
    /// </summary>
    public const string shopItemIds = "shopItemIds";

    /// <summary>
    /// countList = "counts";
    /// </summary>
    public const string countList = "counts";
    #endregion

    #region requesting_13_13
    /// <summary>
    /// inventoryType = "inventoryType";
    /// </summary>
    public const string inventoryType = "inventoryType";

    /// <summary>
    /// place = "place";
    /// </summary>
    public const string place = "place";

    /// <summary>
    /// fromInventoryType = "fromInventoryType";
    /// </summary>
    public const string fromInventoryType = "fromInventoryType";

    /// <summary>
    /// fromPlace = "fromPlace";
    /// </summary>
    public const string fromPlace = "fromPlace";

    /// <summary>
    /// toInventoryType = "toInventoryType";
    /// </summary>
    public const string toInventoryType = "toInventoryType";

    /// <summary>
    /// toPlace = "toPlace";
    /// </summary>
    public const string toPlace = "toPlace";
    #endregion

    #region Driver
        /// <summary>
        /// driverId and DriverID hold the same "driverId" string.
        /// </summary>
        public const string driverId = "driverId";//驾驶员id

        public const string DriverID = "driverId";
        public const string curDriverID = "curDriverId";

        public const string DriverList = "driverList";

        /// <summary>
        /// Keys for driver lists, skills, appearance, charm and end time.
        /// </summary>
        public const string DriverOtherID = "otherId";

        public const string DriverSkills = "skills";

        public const string DriverAppear = "appear";

        public const string DriverGlamour = "glamour"; 
        public const string DriverEndTime = "endTime";

        /// <summary>
        /// Generic points key.
        /// </summary>
        public const string Integral = "integral";
    #endregion

    #region requesting_13_26
    /// <summary>
    /// inventoryItemList = "itemList";
    /// </summary>
    public const string inventoryItemList = "itemList";

    /// <summary>
    /// inventoryItem = "item";
    /// </summary>
    public const string inventoryItem = "item";

    /// <summary>
    /// inventoryItemId = "itemId";
    /// </summary>
    public const string inventoryItemId = "itemId";

    /// <summary>
    /// inventoryItemPlace = "place";
    /// </summary>
    public const string inventoryItemPlace = "place";

    /// <summary>
    /// inventoryItemType = "inventoryType";
    /// </summary>
    public const string inventoryItemType = "inventoryType";

    /// <summary>
    ///itemTemplateId = "itemTemplateId";
    /// </summary>
    public const string inventoryItemTemplateId = "itemTemplateId";

    /// <summary>
    /// count = "count";
    /// </summary>
    public const string inventoryItemCount = "count";

    /// <summary>
    /// startTime = "startTime";
    /// </summary>
    public const string inventoryItemStartTime = "startTime";

    /// <summary>
    /// timeLeft = "timeLeft";
    /// </summary>
    public const string inventoryItemTimeLeft = "timeLeft";

    /// <summary>
    /// isUsed = "isUsed";
    /// </summary>
    public const string inventoryItemIsUsed = "isUsed";


    /// <summary>
    /// Extra item data key.
    /// </summary>
    public const string inventoryItemExData = "exData";


    /// <summary>
    /// Main and sub item type keys.
    /// </summary>
    public const string inventoryItemMainType = "mainItemType";


    public const string inventoryItemSubType = "subItemType";
    #endregion

    #region requesting_13_27
    /// <summary>
    /// firstUserSlotIndex = "firstUserSlotIndex";
    /// </summary>
    public const string firstUserSlotIndex = "firstUserSlotIndex";

    /// <summary>
    /// lastUserSlotIndex = "lastUserSlotIndex";
    /// </summary>
    public const string lastUserSlotIndex = "lastUserSlotIndex";
    #endregion

    #region buff_15_3
    /// <summary>
    /// 增益效果类型
    /// </summary>
    public const string buff_type = "buff_type";
    #endregion

    #region buff_15_4
    /// <summary>
    /// 增益天数
    /// </summary>
    public const string deadline = "deadline";
    #endregion

    #region requesting_13_29

    /// <summary>
    /// Keys for editing personal info; the new name uses "playerNameNew".
    /// </summary>
    public const string personInfoPlayerNameNew = "playerNameNew";

    public const string personInfoPlayerCity = "city";

    public const string personInfoPlayerSex = "sex";

    public const string personInfoPlayerAge = "age";

    public const string personInfoPlayerSignature = "signature";

    #endregion

    #region requesting_rank_17_1

    // 排行榜类型
    public const string rank_Type = "rank_type";
    // 起始排名
    public const string start_rank = "start_rank";
    // 是否正序
    public const string rank_Asc = "asc";
    /// <summary>
    /// Rank list, single score and score list keys.
    /// </summary>
    public const string rank_List = "rank_list";
    public const string score = "score";//分数
    public const string scores = "scores";//分数组

    /// <summary>
    /// Reward list key.
    /// </summary>
    public const string reward_list = "reward_list";
    /// <summary>
    /// 排行榜id
    /// </summary>
    public const string rank_id = "rank_id";
    /// <summary>
    /// 排行榜类型
    /// </summary>
    public const string rank_type = "rank_type";
    /// <summary>
    ///排行榜名次
    /// </summary>
    public const string rank_index = "rank_index";
    /// <summary>
    /// 积分
    /// </summary>
    public const string rank_score = "rank_score";
    /// <summary>
    /// 榜单玩家昵称
    /// </summary>
    public const string rank_name = "rank_name";
    /// <summary>
    /// 留言
    /// </summary>
    public const string rank_desc = "rank_desc";
    /// <summary>
    /// VIP
    /// </summary>
    public const string rank_level = "rank_level";

    /// <summary>
    /// Item rewards for the ranking: template id, count and valid date.
    /// </summary>
    public const string rank_rewards = "rank_rewards";//排行榜奖励的道具信息
    public const string rank_templateId = "templateId";//奖励道具的templateId
    public const string rank_count = "count";//奖励道具的数量
    public const string rank_valiDate = "validDate";//奖励道具的有效时间

    /// <summary>
    /// rankRace_mode and race_mode hold the same "race_mode" key.
    /// </summary>
    public const string rankRace_mode = "race_mode";
    public const string race_mode = "race_mode";//比赛模式：room_mode


    //新增昨日战车地图ID和当日战车地图ID
    public const string rank_today_map = "map_id";
    /// <summary>
    /// Yesterday's map uses "map_id_old", and today's map uses "map_id".
    /// </summary>
    public const string rank_yesterday_map = "map_id_old";

    /// <summary>
    /// Reward id key; note the plural "rewardsId".
    /// </summary>
    public const string reward_id = "rewardsId";

    /// <summary>
    /// mapId
    /// </summary>
    public const string rankRace_mapId = "map_id";
    /// <summary>
    /// 地图圈数
    /// </summary>
    public const string rankRace_map_lap = "map_lap";
    /// <summary>
    /// 游戏系统计算得分
    /// </summary>
    public const string rankRace_score = "score";
    /// <summary>
    /// 比赛结果0胜 1负
    /// </summary>
    public const string rankRace_result = "result";
    /// <summary>
    /// 玩家以前排名
    /// </summary>
    public const string rankRace_old_ranking = "old_ranking";
    /// <summary>
    /// 玩家以前积分
    /// </summary>
    public const string rankRace_old_score = "old_score";
    /// <summary>
    /// 玩家现在的排名
    /// </summary>
    public const string rankRace_new_ranking = "new_ranking";
    /// <summary>
    /// 玩家最好成绩
    /// </summary>
    public const string rankRace_best_score = "best_score";
    /// <summary>
    /// 被超越玩家昵称
    /// </summary>
    public const string rankRace_beat_name = "beat_name";
    /// <summary>
    /// 被超越玩家分数
    /// </summary>
    public const string rankRace_beat_score = "beat_score";

    /// <summary>
    /// ZBZB = "ZBZB";
    /// </summary>
    public const string rank_ZBZB = "ZBZB";

    /// <summary>
    /// CGDT = "CGDT";
    /// </summary>
    public const string rank_CGDT = "CGDT";

    /// <summary>
    /// rank_types = "rank_types";
    /// </summary>
    public const string rank_types = "rank_types";

    /// <summary>
    /// role_ids = "role_ids";
    /// </summary>
    public const string rank_role_ids = "role_ids";

    /// <summary>
    /// role_names = "role_names";
    /// </summary>
    public const string rank_role_names = "role_names";

    /// <summary>
    /// from = "from";
    /// </summary>
    public const string rank_from = "from";

    /// <summary>
    /// to = "to";
    /// </summary>
    public const string rank_to = "to";

    /// <summary>
    /// boxId = "boxId";
    /// </summary>
    public const string rank_boxId = "boxId";

    /// <summary>
    /// map_id = "map_id";
    /// </summary>
    public const string rank_bestMapId = "map_id";

    /// <summary>
    /// score = "score";
    /// </summary>
    public const string rank_bestMapScore = "score";

    /// <summary>
    /// type = "type";
    /// </summary>
    public const string rank_upResult = "type";
    #endregion

    #region requesting_13_31
    /// <summary>
    /// vipLevel = "vipLevel"
    /// </summary>
    public const string Vip_Level = "vipLevel";

    /// <summary>
    /// vipMoney = "vipMoney"
    /// </summary>
    public const string Vip_Money = "vipMoney";

    /// <summary>
    /// giftItem = "giftItem"
    /// </summary>
    public const string Vip_GiftItem = "giftItem";

    /// <summary>
    /// giftDress = "giftDress"
    /// </summary>
    public const string Vip_GiftDress = "giftDress";

    /// <summary>
    /// carId = "carId"
    /// </summary>
    public const string Vip_CarId = "carId";

    /// <summary>
    /// maxFriend = "maxFriend"
    /// </summary>
    public const string Vip_MaxFriend = "maxFriend";

    /// <summary>
    /// vipLabel = "vipLabel"
    /// </summary>
    public const string Vip_VipLabel = "vipLabel";

    /// <summary>
    /// loginNotice = "loginNotice"
    /// </summary>
    public const string Vip_loginNotice = "loginNotice";

    /// <summary>
    /// canGift = "canGift"
    /// </summary>
    public const string Vip_CanGift = "canGift";

    /// <summary>
    /// buyGiftItem = "buyGiftItem"
    /// </summary>
    public const string Vip_BuyGiftItem = "buyGiftItem";

    /// <summary>
    /// giftPrice = "giftPrice"
    /// </summary>
    public const string Vip_GiftPrice = "giftPrice";

    /// <summary>
    /// promotionPrice = "promotionPrice"
    /// </summary>
    public const string Vip_PromotionPrice = "promotionPrice";

    /// <summary>
    /// headFrame = "headFrame"
    /// </summary>
    public const string Vip_HeadFrame = "headFrame";

    /// <summary>
    /// ornaments = "ornaments"
    /// </summary>
    public const string Vip_Ornaments = "ornaments";

    /// <summary>
    /// wchatColor = "wchatColor"
    /// </summary>
    public const string Vip_WchatColor = "wchatColor";

    /// <summary>
    /// roleAction = "roleAction"
    /// </summary>
    public const string Vip_RoleAction = "roleAction";

    /// <summary>
    /// rchatColor = "rchatColor"
    /// </summary>
    public const string Vip_RchatColor = "rchatColor";

    /// <summary>
    /// rChatBubble = "rchatBubble"
    /// </summary>
    public const string Vip_RChatBubble = "rchatBubble";

    /// <summary>
    /// coupleAction = "coupleAction"
    /// </summary>
    public const string Vip_CoupleAction = "coupleAction";

    /// <summary>
    /// mainAction = "mainAction"
    /// </summary>
    public const string Vip_MainAction = "mainAction";

    /// <summary>
    /// bgHorn = "bgHorn"
    /// </summary>
    public const string Vip_BgHorn = "bgHorn";

    /// <summary>
    /// mainEffect = "mainEffect"
    /// </summary>
    public const string Vip_MainEffect = "mainEffect";

    /// <summary>
    /// bgRoom = "bgRoom"
    /// </summary>
    public const string Vip_BgRoom = "bgRoom";

    /// <summary>
    /// otherAction = "otherAction"
    /// </summary>
    public const string Vip_OtherAction = "otherAction";

    /// <summary>
    /// roomStick = "roomStick"
    /// </summary>
    public const string Vip_RoomStick = "roomStick";

    /// <summary>
    /// declineInterval = "declineInterval"
    /// </summary>
    public const string Vip_DeclineInterVal = "declineInterval";

    /// <summary>
    /// isBuyGift = "isBuyGift"
    /// </summary>
    public const string Vip_IsBuyGift = "isBuyGift";

    /// <summary>
    /// maxVipLevel = "maxVipLevel"
    /// </summary>
    public const string Vip_MaxVipLevel = "maxVipLevel";

    /// <summary>
    /// currency = "currency"
    /// </summary>
    public const string Vip_Currency = "currency";

    /// <summary>
    /// wchatInterval = "wchatInterval"
    /// </summary>
    public const string Vip_WchatInterval = "wchatInterval";

    /// <summary>
    /// roomAction = "roomAction"
    /// </summary>
    public const string Vip_RoomAction = "roomAction";

    /// <summary>
    /// roomTips = "roomTips"
    /// </summary>
    public const string Vip_RoomTips = "roomTips";

    /// <summary>
    /// currentVipDiamond = "currentVipDiamond"
    /// </summary>
    public const string Vip_CurrentVipMoney = "currentVipDiamond";

    /// <summary>
    /// toNextLevelDiamond = "toNextLevelDiamond"
    /// </summary>
    public const string Vip_ToNextLevelDiamond = "toNextLevelDiamond";
    #endregion

    #region requesting_13_39

    /// <summary>
    /// noticeList = "NoticeList";
    /// </summary>
    public const string Announce_List = "NoticeList";

    /// <summary>
    /// noticeId = "noticeId";
    /// </summary>
    public const string Announce_Id = "noticeId";

    /// <summary>
    /// type = "type";
    /// </summary>
    public const string Announce_Type = "type";

    /// <summary>
    /// title = "title";
    /// </summary>
    public const string Announce_Title = "title";

    /// <summary>
    /// msg = "msg";
    /// </summary>
    public const string Announce_Msg = "msg";

    /// <summary>
    /// beginTime = "beginTime";
    /// </summary>
    public const string Announce_BeginTime = "beginTime";

    /// <summary>
    /// endTime = "endTime";
    /// </summary>
    public const string Announce_EndTime = "endTime";

    

    #endregion

    #region myheros 18_1

    /// <summary>
    /// reqId = "reqId";
    /// </summary>
    public const string Achive_ReqId = "reqId";

    /// <summary>
    /// reqStucts = "reqStucts";
    /// </summary>
    public const string Achive_ReqStucts = "reqStucts";

    /// <summary>
    /// reqStatusStucts = "reqStatusStucts";
    /// </summary>
    public const string Achive_ReqStatusStucts = "reqStatusStucts";

    /// <summary>
    /// count = "count";
    /// </summary>
    public const string Achive_count = "count";

    /// <summary>
    /// id = "id";
    /// </summary>
    public const string Achive_id = "id";

    /// <summary>
    /// status = "status";
    /// </summary>
    public const string Achive_status = "status";

    /// <summary>
    /// name = "name";
    /// </summary>
    public const string Achive_name = "name";

    /// <summary>
    /// desc = "desc";
    /// </summary>
    public const string Achive_desc = "desc";

    /// <summary>
    /// achiType = "achiType";
    /// </summary>
    public const string Achive_achiType = "achiType";

    /// <summary>
    /// star = "star";
    /// </summary>
    public const string Achive_star = "star";

    /// <summary>
    /// progLen = "progLen";
    /// </summary>
    public const string Achive_progLen = "progLen";

    /// <summary>
    /// prog = "prog";
    /// </summary>
    public const string Achive_prog = "prog";

    /// <summary>
    /// rewardValue = "rewardValue";
    /// </summary>
    public const string Achive_rewardValue = "rewardValue";
    #endregion

    #region  pay_14_1

    // 物品ID
    public const string product_id = "product_id";
    // appstore中商品ID
    public const string appstore_pid = "appstore_pid";
    // 钻石量
    public const string diamond_num = "diamond_num";
    // 钻石量
    public const string cost_diamond = "cost_diamond";
    // 真实价格
    public const string real_price = "real_price";
    // 订单号
    public const string orderNum = "orderNum";
    // 折扣
    public const string discount = "discount";
    #endregion

    #region pay_14_2
    // 兑换码
    public const string key = "key";
    #endregion

    #region pay_14_3
    // 兑换码
    public const string code = "code";
    #endregion

    #region gainCoin_14_15
    // 充值钻石量
    public const string charge_count = "charge_count";
    // 获得金币量
    public const string gold_num = "gold_num";

    // 领取城市补助的物品列表数量
    public const string item_num = "item_num";
    // 领取城市补助返回状态
    public const string result = "result";
    // 领取城市补助的物品ID
    public const string item_id = "item_id";
    #endregion

    #region Sign_15_1
    /// <summary>
    /// Sign-in and gold-exchange fields: attempts left, diamond cost, gold gained and multiplier
    /// values.
    /// </summary>
    public const string countLeft = "countLeft";
    public const string needDiamond = "needDiamond";
    public const string gainGold = "gainGold";
    public const string needDiamondMuti = "needDiamondMuti";
    public const string gainGoldMuti = "gainGoldMuti";
    public const string resultList = "resultList";
    public const string multiply = "multiply";
    public const string nextMutiNum = "nextMutiNum";
    public const string isMutiUse = "isMutiUse";
    #endregion

    #region FeedBack 17_5
    // 返回状态
    public const string feedback_msg = "message";

    // 返回状态
    public const string feedback_type = "Type";

    // 返回状态
    public const string feedback_result = "result";
    #endregion
    #region Mail 16_11
    /// <summary>
    /// Mail creator id key.
    /// </summary>
    public const string creater_id = "creater_id";
    #endregion

    /// <summary>
    /// Unique login token key.
    /// </summary>
    public const string TokenKey = "TokenKey";//用况唯一登录
    /// <summary>
    /// Unique role id key.
    /// </summary>
    public const string PProleId = "PProleId";//PP角色唯一ID
    public const string ids = "ids";//(12_22回包)预约有礼idx列表
    public const string states = "states";//(12_22回包)猜拳活动对应状态列表
    public const string recharges = "recharges";//(12_22回包)累计充值对应充值量列表
    public const string recharge = "recharge";//(12_24回包)充值量
    public const string actDelId = "actDelId"; //(12_25_C2SActivityDel) 活动编号
    /// <summary>
    /// Activity list keys.
    /// </summary>
    public const string names = "names";
    public const string jumps = "jumps";//(12_22回包)跳转列表
    public const string iconUrls = "iconUrls";
    public const string rewardCounts = "rewardCounts";

    /// <summary>
    /// Number of times the activity completion pack has been claimed.
    /// </summary>
    public const string receivePkgCount = "receivePkgCount";//(12_26回包)活动完成包领取的次数

    /// <summary>
    /// More activity keys: ids, time windows, descriptions and reward end times.
    /// </summary>
    public const string actAwardId = "actAwardId";
    public const string actCmpIds = "actCmpIds";
    public const string actId = "actId";//(12_31_RankRet)活动ID
    public const string beginTimes = "beginTimes";
    public const string endTimes = "endTimes";
    public const string currentTime = "currentTime";//(12_31_RankRet)服务器当前时间
    public const string descs = "descs";
    public const string subNames = "subNames";
    public const string showTypes = "showTypes";
    public const string idxs = "idxs";
    public const string rwdEndTimes = "rwdEndTimes";
    public const string url = "url";//web url
    /// <summary>
    /// Full and short keys for newbie guide progress.
    /// </summary>
    public const string newbieGuideProgress = "newbieGuideProgress";
    public const string newbieGuideProgressShort = "NGP";
    public const string day = "day";
    public const string mType = "mType";

    // 关卡和结果
    public const string SectionID = "SectionId";
    /// <summary>
    /// Level id and star count keys for stage results.
    /// </summary>
    public const string LevelID = "LevelId";
    public const string PVEStar = "Star";
    // 一个关卡
    public const string TemplateID = "templateId";
    /// <summary>
    /// Option and style name keys; styleName reads the capitalised "Name" key.
    /// </summary>
    public const string Option = "option";
    public const string styleName = "Name";
    // 扫关序数
    public const string MapId = "MapId";
    // 扫关次数
    public const string sweptCount = "SweepCnt";


    // 车ID
    public const string templateID = "templateId";
    /// <summary>
    /// Garage slot and story fields, all snake or camel case as the server sends them.
    /// </summary>
    public const string carport_level = "carport_level";
    public const string car_id = "car_id";
    public const string carport_id = "carport_id";
    public const string storyIds = "storyIds";
    public const string storySts = "storySts";
    public const string storyId = "storyId";
    public const string storySt = "storySt";
    public const string state = "state";
    public const string readyRun = "readyRun";
    public const string remainCount = "remainCount";

    /// <summary>
    /// The cdkey the user entered, plus the result code and items returned.
    /// </summary>
    public const string cdkey_num = "cdkey";//用户输入cdkey
    public const string cdkey_result = "result";//c端领取礼包返回码
    public const string cdkey_items = "items";//c端领取礼包返回items

    /// <summary>
    /// Reminder keys. These reuse the shared "type", "result", "state" and "states" strings.
    /// </summary>
    public const string Tixing_type = "type";
    public const string Tixing_result = "result";

    public const string Tixing_states = "states";

    public const string Tixing_state = "state";

    /// <summary>
    /// The account type is read from the "state" key.
    /// </summary>
    public const string Account_Type = "state";

    /// <summary>
    /// These three are static fields, not constants, so code anywhere can reassign them at runtime.
    /// </summary>
    public static string petId = "petId";
    public static string Avatar = "avatar";
    public static string roomChannel = "roomChannel";
}
