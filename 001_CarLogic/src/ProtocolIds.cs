/// <summary>
/// Main and sub codes of the modules that name them by enum. The numbers are those of the Protocol
/// table for the same module (account 10, inventory 66, garage 71, shop 61, pay 13, request 75 ...).
/// </summary>
public enum ModuleId
{
    /// <summary>
    /// Each member's number is the main code that the matching sub enums below are sent under, such
    /// as RECHARGE with Recharge_Protocal and QUEST with Quest_Protocal.
    /// </summary>
    PERSON_INFO = 10,
    RECHARGE = 13,
    ACC_SHOP = 61,
    ACC_GOODS = 66,
    ACC_SOCIAL = 71,
    QUEST = 75,
}

public enum PersonInfo_Protocal
{
    PERSONINFO_CHANGE_NICK_NAME_C2S = 47,
    PERSONINFO_COMMON_GET_ROLE_BASIC_INFO_C2S = 59,
    PERSONINFO_COMMON_CHANGE_SEX_AGE_BIRTHDAY_CITY_C2S = 62,
    PERSONINFO_COMMON_CHANGE_SIGNATURE_C2S = 64,
    PERSONINFO_COMMON_NICKNAME_QUERY_SAME_NAME_C2S = 70,
    PERSONINFO_COMMON_SAME_ZONE_GET_OTHER_ROLE_BASIC_INFO_C2S = 82,
    PERSONINFO_COMMON_SAME_ZONE_GET_OTHER_ROLE_REAL_INFO_C2S = 86,
    PERSONINFO_COMMON_SAME_ZONE_GET_ROBOT_REAL_INFO_C2S = 96,
    PERSONINFO_COMMON_GM_AUTH_CHECK_CROSS_OTHER_ZONE_C2S = 151,
    PERSONINFO_COMMON_GM_AUTH_CHECK_CROSS_OTHER_ZONE_S2C = 152,
}

public enum AccGoods_Protocal
{
    ACCGOODS_GET_BAG_LIST_C2S = 1,
    ACCGOODS_ITEM_USE_C2S = 3,
    ACCGOODS_ITEM_REMOVE_C2S = 5,
    ACCGOODS_ITEM_MOVE_C2S = 6,
    ACCGOODS_ITEM_RENEW_C2S = 7,
    ACCGOODS_ITEM_EQUIP_C2S = 8,
    ACCGOODS_ITEM_DEEQUIP_C2S = 9,
}

public enum AccSocial_Protocal
{
    ACCSOCIAL_PLAYER_GET_ALL_CAR_C2S = 1,
    ACCSOCIAL_REASSIGN_CURR_CAR_C2S = 33,
}

public enum AccShop_Protocal
{
    ACCSHOP_CAR_BUY_C2S = 3,
}

public enum Recharge_Protocal
{
    RECHARGE_PRODUCT_LIST_C2S = 1,
    /// <summary>
    /// Replies are the request plus one here, except validation: RECHARGE_VALIDATION_C2S (3) is
    /// answered by 5, while 4 is the purchase result.
    /// </summary>
    RECHARGE_PRODUCT_LIST_S2C = 2,
    RECHARGE_VALIDATION_C2S = 3,
    RECHARGE_PURCHASE_RESULT_S2C = 4,
    RECHARGE_VALIDATION_S2C = 5,
    RECHARGE_GETGOOD_C2S = 6,
    RECHARGE_GETGOOD_S2C = 7,
    RECHARGE_JIN_GOOD_C2S = 8,
    RECHARGE_JIN_GOOD_RESULT_S2C = 9,
    RECHARGE_GET_MONTHLY_CARD_C2S = 23,
    RECHARGE_GET_MONTHLY_CARD_S2C = 24,
    RECHARGE_SET_FIRST_CHARGE_C2S = 25,
    RECHARGE_SET_FIRST_CHARGE_S2C = 26,
}

public enum Quest_Protocal
{
    QUEST_GET_LIST_C2S = 1,
    QUEST_GET_LIST_S2C = 2,
    QUEST_GET_STATUS_INFO_C2S = 3,
    QUEST_GET_STATUS_INFO_S2C = 4,
    /// <summary>
    /// A failed award request is answered by 16; 19 and 20 have no counterpart, so they are not
    /// request/reply pairs.
    /// </summary>
    QUEST_GET_AWARD_C2S = 15,
    QUEST_GET_AWARD_FAILED_S2C = 16,
    QUEST_FINISH_C2S = 17,
    QUEST_FINISH_S2C = 18,
    QUEST_UPDATE_C2S = 19,
    QUEST_GET_STATUS_INFO_COMP_S2C = 20,
}

public enum CS_PT_MAIN
{
    /// <summary>
    /// Achievements use the same main code as QUEST (75), and their subs (41–48) lie outside the
    /// quest subs (1–20), so a packet of main 75 is told apart by its sub alone.
    /// </summary>
    CS_PT_ACHIVEMENT = 75,
}

public enum SC_PT_MAIN
{
    SC_PT_MAIN_ACHIVEMENT = 75,
}

public enum CS_PT_SUB_ACHIVEMENT
{
    CS_PT_GET_ACHI_LIST = 41,
    CS_PT_GET_ACHI_STATUS = 43,
    CS_PT_GET_ACHI_AWARD = 45,
    CS_PT_UPDATE_TITLE = 47,
}

public enum SC_PT_SUB_ACHIVEMENT
{
    /// <summary>
    /// Each success reply is its request sub plus one: CS_PT_GET_ACHI_LIST 41 is answered by 42.
    /// </summary>
    SC_PT_SUB_GET_ACHI_LIST_OK = 42,
    SC_PT_SUB_GET_ACHI_STATUS_OK = 44,
    SC_PT_SUB_GET_ACHI_AWARD_OK = 46,
    SC_PT_SUB_UPDATE_TITLE_OK = 48,
}

public enum SC_MAIN_ERROR
{
    /// <summary>
    /// The error main and error sub are both 100.
    /// </summary>
    SC_MAIN_ERROR = 100,
}

public enum SC_SUB_ERROR
{
    SC_SUB_ERROR = 100,
}

public enum P_Main
{
    /// <summary>
    /// C_SIGN uses the P_Sub values; C_OFFLINE_AWARD_MAIN shares this enum but has no subs here.
    /// </summary>
    C_SIGN = 89,
    C_OFFLINE_AWARD_MAIN = 103,
}

public enum P_Sub
{
    C_SIGN_REQUEST = 1,
    C_SIGN_INFO = 2,
    C_SIGN_CS = 3,
    C_SIGN_RESULT = 4,
    C_SPECIAL_GIFT_DATA = 10,
    C_SIGN_STATE_INFO = 12,
    C_SIGN_RESULT_EX = 14,
    C_SIGN_TOTALCOUNT_INFO = 16,
}

public enum ProtocolMain
{
    /// <summary>
    /// SERVICE_AVATAR goes with ClientServiceCommon.ServiceAvatarSub and ADMOB goes with AdmobSUb.
    /// </summary>
    SERVICE_AVATAR = 39,
    ADMOB = 44,
}

public enum AdmobSUb
{
    GIFT_SEND = 1,
    GIFT_RESULT_RECEIVE = 2,
    NUMBER_SEND = 3,
    NUMBER_RECEIVE = 4,
}

public enum Protocol_MainId
{
    /// <summary>
    /// Gamble subs come in pairs with odd requests and even responses; the roulette entries list
    /// only responses (52–58).
    /// </summary>
    MAINID_GAMBLEANIM = 87,
}

public enum Protocol_SubId
{
    SUBID_GAMBLE_STATE_REQUEST = 1,
    SUBID_GAMBLE_STATE_RESPONSE = 2,
    SUBID_GAMBLE_FREE_REQUEST = 3,
    SUBID_GAMBLE_FREE_RESPONSE = 4,
    SUBID_GAMBLE_UNFREE_REQUEST = 5,
    SUBID_GAMBLE_UNFREE_RESPONSE = 6,
    SUBID_GAMBLE_PEEP_REQUEST = 7,
    SUBID_GAMBLE_PEEP_RESPONSE = 8,
    SUBID_GAMBLE_PVPRIGHT_RESPONSE = 12,
    SUBID_ROULETTE_VERSION_RESPONSE = 52,
    SUBID_ROULETTE_ALL_ITEM_RESPONSE = 54,
    SUBID_ROULETTE_ONETIME_RESPONSE = 56,
    SUBID_ROULETTE_PRICE_RESPONSE = 58,
}

public enum CSMainId
{
    GameNotice = 11,
}

/// <summary>
/// Rolling notices under main 11: the client's ready flag is answered with the full list.
/// </summary>
public enum CSNoticeSubId
{
    /// <summary>
    /// NoticeAdd_Notify, NoticeModify_Notify and NoticeDel_Notify have no request; the server
    /// pushes them.
    /// </summary>
    NoticeAdd_Notify = 13,
    ReadyRecvFlag = 14,
    GetGameNoticeList_R = 15,
    NoticeModify_Notify = 16,
    NoticeDel_Notify = 17,
}

public enum protocolEnum
{
    PT_MAIN_ALIPRIVILEGE = 12,
}

public enum eALiPrivilege
{
    /// <summary>
    /// EPT_REQUEST_INFO is the request and ERT_REQUEST_INFO is its reply, both under main 12.
    /// </summary>
    EPT_REQUEST_INFO = 1,
    ERT_REQUEST_INFO = 2,
}

public enum EnumMainProtocol
{
    MP_Race_Champion_9_9 = 96,
}

public enum EnumRaceChampionProtocol
{
    /// <summary>
    /// Each response is its request plus one; the notifies (11, 12, 18) have no request.
    /// </summary>
    CSPID_CHAMPION_INFO_C_REQUEST = 1,
    CSPID_CHAMPION_INFO_C_RESPONSE = 2,
    CSPID_CHAMPION_REPORT_C_REQUEST = 3,
    CSPID_CHAMPION_REPORT_C_RESPONSE = 4,
    CSPID_CHAMPION_JOIN_C_REQUEST = 5,
    CSPID_CHAMPION_JOIN_C_RESPONSE = 6,
    CSPID_CHAMPION_MAKE_PAIR_C_REQUEST = 7,
    CSPID_CHAMPION_MAKE_PAIR_C_RESPONSE = 8,
    CSPID_CHAMPION_MAKE_PAIR_NOTIFY = 11,
    CSPID_CHAMPION_SETTLE_NOTIFY = 12,
    CSPID_CHAMPION_CANCEL_JOIN_C_REQUEST = 13,
    CSPID_CHAMPION_CANCEL_JOIN_C_RESPONSE = 14,
    CSPID_CHAMPION_REWARD_C_REQUEST = 15,
    CSPID_CHAMPION_REWARD_C_RESPONSE = 16,
    CSPID_CHAMPION_WAGER_RESULT_NOTIFY = 18,
    CSPID_CHAMPION_RANK_C_REQUEST = 19,
    CSPID_CHAMPION_RANK_C_RESPONSE = 20,
    CSPID_CHAMPION_SET_ROLE_RECORD_C_REQUEST = 21,
    CSPID_CHAMPION_SET_ROLE_RECORD_C_RESPONSE = 22,
}

/// <summary>
/// Result of a season match request (QUALIFYING_ResponseMatch).
/// </summary>
public enum SC_SeasonRangMatch
{
    /// <summary>
    /// Only 0 and 2 are named, so casting any other result gives an unnamed value.
    /// </summary>
    EMRM_OK = 0,
    EMRM_FAIL = 2,
}

public enum Enum_RaceChampion_ResultCode
{
    /// <summary>
    /// Zero is success; each nonzero value names why joining failed.
    /// </summary>
    ERCRC_RACE_SHIP_SUCCESS = 0,
    ERCRC_RACE_SHIP_NOT_OPEN = 1,
    ERCRC_RACE_SHIP_COST_NOT_ENOUGH = 2,
    ERCRC_RACE_SHIP_LEVEL_NOT_ENOUGH = 3,
}

/// <summary>
/// A championship round's result; NONE for a round not yet run.
/// </summary>
public enum EnumWinFlag
{
    NONE = -1,
    /// <summary>
    /// Lost and Lost2 are separate values, so a comparison with one does not match the other.
    /// </summary>
    Lost = 0,
    Win = 1,
    Draw = 2,
    Lost2 = 3,
}

/// <summary>
/// Championship seats and ranks, counted from 1.
/// </summary>
public enum EnumRankIndex
{
    /// <summary>
    /// Seat 2 has no member, so (EnumRankIndex)2 is an unnamed value.
    /// </summary>
    Index1 = 1,
    Index3 = 3,
    Index4 = 4,
}

/// <summary>
/// Modules of the ranked races: ship race 72, season ladder 70, relay race 74, bounty race 76, and
/// the room module 60. Each reply sub is the request sub plus one.
/// </summary>
public static class NetConstDefine
{
    public enum P_Car_Module
    {
        /// <summary>
        /// car_racing_champion is the season ladder module (70), the one whose subs are in
        /// CarRacingC2WSub.
        /// </summary>
        car_racing_champion = 70,
        RewardRace = 72,
        RelayRace = 74,
        BountyRace = 76,
    }

    public enum P_Main_Module
    {
        PlayerBuy = 10,
    }

    public enum PlayerBuyC2WSub
    {
        UpdateIntegral = 45,
    }

    public enum CarRacingC2WSub
    {
        qualifying_enterTheSeasonMatch = 2,
        qualifying_cancelSeasonMatch = 4,
        qualifying_getSeasonRankInfo = 6,
        qualifying_getSeasonHallInfo = 8,
        qualifying_getSeasonMainInfo = 10,
        qualifying_getSeasonRoomInfo = 12,
        qualifying_race_start = 14,
        qualifying_getRewardPoolInfo = 16,
        qualifying_cur_game_rank = 18,
        sendRewardRevenue = 22,
    }

    public enum ShipRaceC2WSub
    {
        automatic_submitRace = 20,
        r_submitRace = 22,
        r_getRankInfo = 24,
        r_getRewards = 26,
        r_getGameCounts = 28,
        /// <summary>
        /// r_start is odd while the other requests here are even, so by the plus-one rule its reply
        /// is 34.
        /// </summary>
        r_start = 33,
        r_getRobotList = 36,
        r_getRankRewards = 40,
        r_getActivityCounts = 62,
    }

    public enum RelayRaceC2WSub
    {
        createRelayRace = 2,
        getRelayRaceList = 4,
        joinRelayRace = 6,
        submitRelayRaceScore = 8,
        getRelayRaceRankList = 10,
        getRelayRaceArticle = 12,
        /// <summary>
        /// An error sub of its own, set well above the request range.
        /// </summary>
        r_err = 255,
    }

    public enum BountyRaceC2WSub
    {
        enterBountyRace = 2,
        getBountyRaceInfo = 4,
    }

    public enum ViewRaceC2WSub
    {
        getRoomInfo = 25,
        bountyRaceAllReady = 49,
        /// <summary>
        /// P_Race_Module sits among the sub codes but holds the room module code 60, not a sub.
        /// </summary>
        P_Race_Module = 60,
    }
}

public enum defineProtoMain
{
    OPTION = 78,
}

public enum ProtocolCmd
{
    CMD_PaymentProcess = 61,
}

public enum ChatModule
{
    ProtocolMain = 73,
}

public enum ChatProtocol
{
    ChatSubProtocol_System = 28,
}

public static class NetConfig
{
    /// <summary>
    /// A main code as the receiver registry takes it.
    /// </summary>
    public struct PTL_MAIN
    {
        /// <summary>
        /// Private and set only by the conversion below, so default(PTL_MAIN) converts to 0.
        /// </summary>
        int value;

        /// <summary>
        /// Explicit, so a ChatModule must be cast to PTL_MAIN; (PTL_MAIN)ChatModule.ProtocolMain
        /// holds 73.
        /// </summary>
        public static explicit operator PTL_MAIN(ChatModule main)
        {
            return new PTL_MAIN { value = (int)main };
        }

        /// <summary>
        /// Implicit, so a PTL_MAIN can be passed wherever an int is expected.
        /// </summary>
        public static implicit operator int(PTL_MAIN main)
        {
            return main.value;
        }
    }
}

public static class ModuleID
{
    /// <summary>
    /// Differs from the ModuleId enum only in letter case; the two are separate types.
    /// </summary>
    public const int GarbParking = 83;
}

namespace Module_JsonProtocol
{
    public class Protocol
    {
        /// <summary>
        /// These are const, so callers compile the values in, and changing one means rebuilding its
        /// callers.
        /// </summary>
        public const int MAIN_GAME = 7;
        public const int GM_PAUSE = 1;
        public const int GM_RESTART = 3;
    }
}

namespace ClientServiceCommon
{
    public enum ServiceAvatarSub
    {
        /// <summary>
        /// Odd members are requests and each even member is the response to the one before it.
        /// </summary>
        PICTURE_LIST = 1,
        PICTURE_LIST_RESP = 2,
        UPLOAD_COMPLETED = 3,
        UPLOAD_COMPLETED_RESP = 4,
        DEL = 5,
        DEL_RESP = 6,
        LIKE = 7,
        LIKED_RESP = 8,
        APPLY_UPLOAD_AVATAR = 9,
        APPLY_UPLOAD_AVATAR_RESP = 10,
        SET_AVATAR = 11,
        SET_AVATAR_RESP = 12,
    }
}
