/*
 * Holds a room's hall info, its seated members and its observers, and fills the seats from a
 * network packet.
 */
using System.Collections.Generic;
using NetModule;

/// <summary>
/// 房间信息
/// </summary>
public class RoomData
{
    private const int MAX_ROOM_MEMBER_COUNT = 6;

    public List<RoomMember> memberDatas
    {
        get
        {
            // With no observers, the seat list itself is returned, not a copy, so changes made to
            // the result also change seatDatas.
            if (observerDatas.Count == 0)
            {
                return seatDatas;
            }
            if (seatDatas.Count == 0)
            {
                return observerDatas;
            }
            List<RoomMember> clone = new List<RoomMember>();
            clone.AddRange(seatDatas);
            clone.AddRange(observerDatas);
            return clone;
        }
    }
    public RoomHallVo roomHallVo = new RoomHallVo();
    public List<RoomMember> seatDatas = new List<RoomMember>();
    public List<RoomMember> observerDatas = new List<RoomMember>();
    public RaceRole racerole;

    public RoomData Clone()
    {
        // The copy has its own lists but shares the RoomMember objects and roomHallVo with the
        // original.
        RoomData cloneInfo = new RoomData();
        cloneInfo.roomHallVo = this.roomHallVo;
        cloneInfo.seatDatas = new List<RoomMember>();
        cloneInfo.seatDatas.AddRange(seatDatas);
        cloneInfo.observerDatas = new List<RoomMember>();
        cloneInfo.observerDatas.AddRange(observerDatas);
        cloneInfo.racerole = this.racerole;
        return cloneInfo;
    }

    public void GetSeatesData(NetPacket pack)
    {
        List<RoomMember> roomMemList = new List<RoomMember>();
        var seatList = (NetPacket)pack.GetField("seatList");
        // Reads keys "_1" to "_6" and skips missing ones, so the list can hold fewer than six
        // entries and a list position need not match a seat number.
        for (int i = 1; i <= MAX_ROOM_MEMBER_COUNT; i++)
        {
            var key = "_" + i;
            if (seatList.HasField(key))
            {
                var member = (NetPacket)seatList.GetField(key);
                RoomMember roomMember = new RoomMember();
                roomMember.serverSeatIndex = member.GetField<int>("seatIndex");
                // Server seats are numbered from 1 and client seats from 0, so seatIndex 3 gives
                // clienSeatIndex 2.
                roomMember.clienSeatIndex = roomMember.serverSeatIndex - 1;
                roomMember.isLock = member.GetField<bool>("isLock");
                // For a locked seat, no ready flag or player data is read, and the seat is marked
                // empty.
                if (!roomMember.isLock)
                {
                    roomMember.isReady = member.GetField<bool>("isReady");
                    roomMember.Player.BuildPlayerData(member);
                }
                else
                {
                    roomMember.isEmpty = true;
                }
                roomMemList.Add(roomMember);
            }
        }
        seatDatas = roomMemList;
    }
}
