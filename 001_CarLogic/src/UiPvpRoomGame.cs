/*
 * Drives the room screen from server responses. Room info sets the name, id and map label. Each
 * seat update rebuilds every seat and decides ownership and this player's ready state. The button
 * handlers send requests built from the stored room and state, so they act on whatever the latest
 * responses left. The start response sets IsEneterCommonRace and pushes the race scene. The quit
 * response returns to the hall of the room's channel.
 */
using UnityEngine;

/// <summary>
/// PVP room: shows the room and the seats it is given, each with its player's models; readies,
/// changes the map (owner) and leaves. IsEneterCommonRace tells the scene the race took over the
/// room.
/// </summary>
public class UiPvpRoomGame : MonoBehaviour
{
    public UILabel LblRoomName;
    public UILabel LblRoomId;
    public UILabel LblMapName;
    public UIRoomMember[] Seats;
    public GameObject BtnMap;
    public GameObject ChangeModePanel;
    public UIPvpMapWindow MapWindow;

    private RoomHallVo _room = new RoomHallVo();
    private bool _isOwner;
    private bool _isReady;

    public bool IsEneterCommonRace { get; private set; }

    public void OnEnterRoomEnd()
    {
        IsEneterCommonRace = false;
    }

    public void OnUpdateRoomInfoResponse(RoomHallVo room)
    {
        _room = room;
        LblRoomName.text = room.Name;
        LblRoomId.text = room.roomId.ToString();
        MapInfo map = Singleton<MapConfig>.Instance.GetMap(room.mapId);
        LblMapName.text = map != null ? map.mapName : string.Empty;
    }

    public void OnRoomUpdateSeatResponse(RoomData roomData, int ownerId, int cancelAutoReady, bool isEnter)
    {
        int selfId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId;
        // Ownership is recomputed on every seat update, so the map button follows a change of
        // owner.
        _isOwner = ownerId == selfId;
        BtnMap.SetActive(_isOwner);
        for (int i = 0; i < Seats.Length; i++)
        {
            UIRoomMember seat = Seats[i];
            seat.Reset();
            // Seats beyond the received seat list are treated as empty and unlocked.
            RoomMember member = i < roomData.seatDatas.Count ? roomData.seatDatas[i] : null;
            if (member == null || member.isEmpty)
            {
                seat.SetSeatLockVisable(member != null && member.isLock);
                seat.ReleaseModels();
                continue;
            }
            seat.RoomMem = member;
            int playerId = member.Player.PlayerId;
            seat.SetPlayerName(member.Player.PlayerName, playerId == selfId);
            seat.SetPlayerLevel(member.Player.Level);
            seat.SetOwnerSignVisable(playerId == ownerId);
            seat.SetPlayerSelfVisable(playerId == selfId);
            seat.SetSignReadyVisable(member.isReady);
            seat.LoadModels(member.Player);
            if (playerId == selfId)
            {
                // Only this player's seat sets _isReady, and OnBtnReady sends its opposite to
                // toggle readiness.
                _isReady = member.isReady;
            }
        }
    }

    public void OnBtnReady()
    {
        RoomHallSend.SendRoomReady(_room.roomId, !_isReady);
    }

    public void OnBtnMap()
    {
        MapWindow.ChooseMapId = _room.mapId;
        MapWindow.Visable = true;
    }

    public void OnBtnQuit()
    {
        RoomHallSend.QuitRoom(_room.roomId);
    }

    public void OnChangeMapResponse(int mapId)
    {
        // Only the owner forwards a chosen map, and choosing the current map sends nothing.
        if (_isOwner && mapId != _room.mapId)
        {
            _room.mapId = mapId;
            RoomHallSend.UpdateRoom(_room);
        }
    }

    public void OnGameStartResponse()
    {
        // Set before the scene push, so the flag is already true when the race scene is pushed.
        IsEneterCommonRace = true;
        Singleton<SceneManager>.Instance.AutoPush(SceneId.CommonRace);
    }

    public void OnQuitRoomResponse()
    {
        PvpUiManager.Instance.ShowRoomUi(OrderHallUI.Hall, _room.roomChannel);
    }

    public void OnChangeMode()
    {
        ChangeModePanel.SetActive(true);
    }

    public void OnChangeModeClose()
    {
        ChangeModePanel.SetActive(false);
    }
}
