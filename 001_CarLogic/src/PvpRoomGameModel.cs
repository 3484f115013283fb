using System;

/// <summary>
/// Room callbacks of the PVP lobby: RoomHallReceive raises them, the open views set them.
/// </summary>
public class PvpRoomGameModel
{
    private static PvpRoomGameModel _instance = null;
    public static PvpRoomGameModel Instance
    {
        get { return _instance ?? (_instance = new PvpRoomGameModel()); }
    }

    public Action EnterRoomEnd;
    public Action<int> EnterRoomFailedResponse;
    public Action GetRoomInfoFailedResponse;
    public Action<RoomHallVo> UpdateRoomInfoResponse;
    /// <summary>(seats, owner id, cancelAutoReady, entering)</summary>
    public Action<RoomData, int, int, bool> RoomUpdateSeatResponse;
    public Action<int> MapChangeReponse;
    public Action GameStartResponse;
    public Action QuitRoomResponse;
    public Action ChangeMode;
    public Action OnChangeModeClose;
}
