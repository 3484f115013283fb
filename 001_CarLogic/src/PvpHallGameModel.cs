using System;
using System.Collections.Generic;

/// <summary>
/// Hall callbacks of the PVP lobby: RoomHallReceive raises them, the hall view sets them.
/// </summary>
public class PvpHallGameModel
{
    private static PvpHallGameModel _instance = null;
    public static PvpHallGameModel Instance
    {
        get { return _instance ?? (_instance = new PvpHallGameModel()); }
    }

    public Action<int> QuickResponse;
    public Action<RoomHallVo> GetRoomInfoResponse;
    /// <summary>(first index, rooms)</summary>
    public Action<int, List<RoomHallVo>> GetRoomListResponse;
}
