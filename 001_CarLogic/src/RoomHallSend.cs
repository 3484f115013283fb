/*
 * Builds and sends client requests for the room main protocol. Fire-and-forget calls go out
 * through NetManager.Instance.GSend, and their replies come back through RoomHallReceive.Process.
 * Calls that need a direct answer use NetManager.GateWay.Request with a reply sub-protocol and a
 * callback, or subscribe to server notifications. Each method builds a new NetPacket with the
 * field names that sub-protocol expects, so the key for the same value differs ("roomId" for
 * entering, "Id" for ready, quit and update). The enter methods also start a 15-second loading
 * indicator, which the receive side dismisses.
 */
using NetModule;
using System;

public class RoomHallSend
{
    /// <summary>
    /// Set to true only by InviteEnterRoom after an invited enter request is sent. Nothing here
    /// resets it.
    /// </summary>
    public static bool isCreateRoom = false;

    public RoomHallSend() { }

    public static void CreateRoom(GameRoomCreateData data, RoomChannel roomChannel)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("roomName", data.name);
        pack.SetField("roomMode", (int)data.roomMode);
        pack.SetField("maxNum", data.maxNum);
        pack.SetField("password", data.password);
        pack.SetField("gameMode", (int)data.gameMode);
        pack.SetField("roomLevel", data.masterLvl);
        pack.SetField("mapId", data.mapId);

        pack.SetField("isRandom", data.isRandom);

        // roomChannel is passed as the enum here, while QuickEnterRoom and GetRoomInfo cast it to
        // int first.
        pack.SetField(FieldName.roomChannel, roomChannel);

        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.Create);
    }

    public static void GetRoomList(int gameMode, int roomChannel, int startIndex, int count)
    {
        NetPacket pack = new NetPacket();

        // The TheLoveOfCupid mode sends an empty packet to its own sub-protocol, so channel,
        // startIndex and count are not sent for it.
        if (gameMode == (int)GameMode.TheLoveOfCupid)
        {
            NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.GetTheLoveRoomList);
        }
        else
        {
            pack.SetField("gameMode", gameMode);
            pack.SetField(FieldName.roomChannel, roomChannel);
            pack.SetField("index", startIndex);
            pack.SetField("count", count);

            NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.RoomList);
        }
    }

    public static void EnterRoom(int roomId, string password)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("roomId", roomId);
        pack.SetField("password", password);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.EnterRoom);
        // If no reply dismisses the loading indicator within 15 seconds, the callback shows the
        // general network-failure toast.
        Loading.ShowSimple(15f, false, () =>
        {
            Toast.MakeText(UIText.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
        });
    }

    /// <summary>
    /// The receiver is registered first so the invited reply is handled. With the default roomId of
    /// -100 the method only registers and sends nothing.
    /// </summary>
    public static void InviteEnterRoom(int roomId = -100, string password = "")
    {
        RoomHallReceive.Register();
        if (roomId != -100)
        {
            EnterRoomInvited(roomId, password);
            isCreateRoom = true;
        }
    }
    private static void EnterRoomInvited(int roomId, string password)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("roomId", roomId);
        pack.SetField("password", password);
        // The isInvite flag sent here is what makes the receive side wait for the Pvp scene before
        // showing the room.
        pack.SetField("isInvite", true);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.EnterRoom);
        Loading.ShowSimple(15f, false, () =>
        {
            Toast.MakeText(UIText.Instance.GetTextValue("CAR_GENERALERROR_NETFAILD"), 2f, ToastMark.correct);
        });
    }

    public static void SendRoomReady(int roomId, bool isReady)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("Id", roomId);
        pack.SetField("isReady", isReady);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.Ready);
    }

    public static void QuickEnterRoom(int gamemode, int roomMode, RoomChannel roomChannel)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("gameMode", gamemode);
        pack.SetField("roomMode", roomMode);

        pack.SetField(FieldName.roomChannel, (int)roomChannel);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.QuickRoom);
    }

    public static void QuitRoom(int roomId)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("Id", roomId);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)RoomSub.QuitRoom);
        // The cached room id becomes -1 as soon as the request is sent, without waiting for the
        // server's QuitRoomReturn.
        Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.roomId = -1;
    }

    public static void UpdateRoom(RoomHallVo roomHallVo)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("mapId", roomHallVo.mapId);
        pack.SetField("Id", roomHallVo.roomId);
        pack.SetField("roomName", roomHallVo.Name);
        pack.SetField("roomMode", (int)roomHallVo.roomMode);
        pack.SetField("password", roomHallVo.password);
        pack.SetField("gameMode", (int)roomHallVo.gameMode);
        pack.SetField("isRandom", roomHallVo.isRandom);

        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.ForceUpdateRoom);
    }

    public static void GetRoomInfo(int id,RoomChannel roomChannel)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("roomId", id);
        pack.SetField(FieldName.roomChannel, (int)roomChannel);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.GetRoomInfo);
    }

    public static void ChangeTeam(int team)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("team", team);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.ChangeTeam);
    }

    public static void KickPlayer(int Id)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("kickPlayerId", Id);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.TeamKick);
    }

    public static void SetEquipment(bool state)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("isEquipping", state);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.IsUserEquipping);
    }

    public static void LockSeat(int index)
    {
        NetPacket pack = new NetPacket();
        pack.SetField("seatIndex", index);
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.LockSeat);
    }

    /// <summary>
    /// 请求房间玩家信息
    /// </summary>
    public static void GetInRoomInfo()
    {
        NetPacket pack = new NetPacket();
        NetManager.Instance.GSend(pack, (int)NetModule.Main.ROOM, (int)NetModule.RoomSub.InRoomInfo);
    }

    /// <summary>
    /// 获取房间状態（3v3 快速匹配 中途申请加入时使用）
    /// </summary>
    public static void GetRoomState(Func<NetPacket, bool> onResp, Action onTimeOut = null)
    {
        var pktSend = new NetPacket();
        // The caller's onResp receives the RoomStateRet packet. onTimeOut is passed straight to
        // Request and may be null.
        NetManager.GateWay.Request(
            pktSend,
            (int)NetModule.Main.ROOM,
            (int)NetModule.RoomSub.RoomState,
            (int)NetModule.RoomSub.RoomStateRet,
            onResp,
            onTimeOut);
    }

    /// <summary>
    /// 快速匹配
    /// </summary>
    /// <param name="quickMatchMode"></param>
    public static void QuickMatch(int quickMatchMode, Action<int, int> onQuickMatchResp)
    {
        var pktSend = new NetPacket();
        pktSend.SetField("gameMode", quickMatchMode);
        NetManager.GateWay.Request(
            pktSend,
            (int)NetModule.Main.ROOM,
            (int)NetModule.RoomSub.QuickMatch,
            (int)NetModule.RoomSub.QuickMatchRet,
            packet =>
            {
                // The callback gets the result code and countdown from the QuickMatchRet reply.
                // The handler then returns true.
                int rtCode = packet.GetField<int>("rtCode");
                int rtCountdown = packet.GetField<int>("countdown");
                onQuickMatchResp(rtCode, rtCountdown);
                return true;
            });
    }

    /// <summary>
    /// 取消匹配
    /// </summary>
    /// <param name="onResp"></param>
    public static void CancelMatch(Action<int> onResp)
    {
        var pktSend = new NetPacket();
        NetManager.GateWay.Request(
            pktSend,
            (int)NetModule.Main.ROOM,
            (int)NetModule.RoomSub.CancelMatch,
            (int)NetModule.RoomSub.CancelMatchRet,
            packet =>
            {
                int rtCode = packet.GetField<int>("rtCode");
                onResp(rtCode);
                return true;
            });
    }

    /// <summary>
    /// 快速匹配监听
    /// </summary>
    /// <param name="onResp"></param>
    public static void AddQuickMatchListener(Action<NetPacket> onResp)
    {
        // The handler stays subscribed to QuickMatchNotify until RemoveQuickMatchListener is
        // called.
        NetManager.GateWay.OnNotify(
            (int)NetModule.Main.ROOM,
            (int)NetModule.RoomSub.QuickMatchNotify,
            onResp);
    }

    /// <summary>
    /// 快速匹配监听移除
    /// </summary>
    public static void RemoveQuickMatchListener()
    {
        // The removal names only the main and sub protocol and no handler, so it cannot target one
        // specific listener.
        NetManager.GateWay.RemoveNotify((int)NetModule.Main.ROOM, (int)NetModule.RoomSub.QuickMatchNotify);
    }

    #region get_default_room_name
    public static void GetRoomNameDefault(Action<string> onRecv)
    {
        var pktSend = new NetPacket();
        NetManager.GateWay.Request(
            pktSend,
            (int)NetModule.Main.ROOM,
            (int)NetModule.RoomSub.GetDefaultRoomName,
            (int)NetModule.RoomSub.GetDefaultRoomNameRet,
            pktRecv =>
            {
                // The callback receives the server's "roomName" field from the
                // GetDefaultRoomNameRet reply.
                string roomName = pktRecv.GetField<string>("roomName");
                onRecv(roomName);
                return true;
            });
    }
    #endregion

}
