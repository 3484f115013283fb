/*
 * Names the room module's main code and its sub codes, so that handlers can switch on them instead
 * of raw numbers.
 */
namespace NetModule
{
    public enum Main
    {
        ROOM = 60,
    }

    /// <summary>
    /// Room sub codes; the numbers are the ROOM_ codes of the Protocol table.
    /// </summary>
    public enum RoomSub
    {
        /// <summary>
        /// NetPacket.SetField stores enum values as int, so a RoomSub can be put in the subtype
        /// field directly and read back with GetField&lt;RoomSub&gt;.
        /// </summary>
        Create = 1,
        RoomList = 3,
        RoomListReturn = 4,
        EnterRoom = 5,
        EnterRoomReturn = 6,
        QuitRoom = 7,
        QuitRoomReturn = 8,
        GetTheLoveRoomList = 9,
        UpdateSeat = 11,
        UpdateRoomInfo = 12,
        QuickRoom = 13,
        Ready = 16,
        StartGame = 17,
        QuickRoomReturn = 23,
        GetRoomInfo = 24,
        SendRoomInfo = 25,
        TeamKick = 26,
        ChangeTeam = 27,
        IsUserEquipping = 28,
        InRoomInfo = 29,
        SendRoomInfoFailed = 30,
        ForceUpdateRoom = 31,
        EnterRoomFailed = 32,
        LockSeat = 33,
        QuickMatch = 39,
        QuickMatchNotify = 40,
        QuickMatchRet = 42,
        CancelMatch = 43,
        CancelMatchRet = 44,
        GetDefaultRoomName = 45,
        GetDefaultRoomNameRet = 46,
        RoomState = 47,
        RoomStateRet = 48,
    }
}
