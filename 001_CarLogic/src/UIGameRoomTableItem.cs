using UnityEngine;

/// <summary>
/// A room row of the PVP hall; clicking it asks for the room's info, which the hall answers by
/// entering the room or asking its password.
/// </summary>
public class UIGameRoomTableItem : MonoBehaviour
{
    public RoomHallVo _RoomData;

    void OnClick()
    {
        if (_RoomData != null)
        {
            RoomHallSend.GetRoomInfo(_RoomData.roomId, _RoomData.roomChannel);
        }
    }
}
