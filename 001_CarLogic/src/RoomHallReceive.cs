/*
 * Handles server replies for the room main protocol by turning packet fields into RoomHallVo,
 * RoomData and RoomMember objects and passing them to the hall and room game models. One shared
 * instance is registered with ModuleReceiveManager, which calls Process for each packet. Process
 * picks a branch by sub-protocol and uses the static parser methods to read the packet. Several
 * branches also patch the global RoomDataTmp, so later readers of that cached room see the
 * server's latest seats and settings. Most branches end by dismissing the simple loading indicator
 * that the send side shows.
 */
using System;
using System.Collections.Generic;

public class RoomHallReceive : IModuleReceive
{
    /// <summary>
    /// Highest seat number probed in a seat list: GetSeatesData looks for the keys "_1" through
    /// "_6".
    /// </summary>
    const int maxRoomNumber = 6;

    /// <summary>
    /// The single registered instance; it is non-null only between Register and Unregister.
    /// </summary>
    static RoomHallReceive Receive;

    public RoomHallReceive() { }

    /// <summary>
    /// Calling this twice registers only once, because the null check skips the second call. The
    /// send side calls it before an invited enter so that the reply is handled.
    /// </summary>
    public static void Register()
    {
        if (Receive == null)
        {
            Receive = new RoomHallReceive();

            ModuleReceiveManager.Instance.RegisterReceiver((int)NetModule.Main.ROOM, Receive);
        }
    }

    public static void Unregister()
    {
        if (Receive != null)
        {
            ModuleReceiveManager.Instance.UnregisterReceiver((int)NetModule.Main.ROOM, Receive);
            // Cleared after unregistering so that a later Register creates and registers a new
            // instance.
            Receive = null;
        }
    }

    #region IModuleReceive Members
    /// <summary>
    /// 房间的接收协议
    /// </summary>
    /// <param name="pack"></param>
    /// <returns></returns>
    public bool Process(NetModule.NetPacket pack)
    {
        // Every path returns true, including packets whose main protocol is not ROOM and unmatched
        // sub-protocols.
        int protocol_main = pack.protocolMain;
        int protocol_sub = pack.protocolSub;
        if (protocol_main == (int)NetModule.Main.ROOM)
        {
            if (protocol_sub == (int)NetModule.RoomSub.RoomListReturn)
            {
                int beginIndex = 0;

                // getRoomList writes the page start from the packet's "index" field into
                // beginIndex, so listeners receive the server's offset along with the page.
                List<RoomHallVo> roomHallList = getRoomList(ref beginIndex, pack);
                if (PvpHallGameModel.Instance.GetRoomListResponse != null)
                    PvpHallGameModel.Instance.GetRoomListResponse(beginIndex, roomHallList);
                return true;
            }
            else if (protocol_sub == (int)NetModule.RoomSub.EnterRoomReturn)
            {
                // Read before the async chain starts, so the closures below capture the value and
                // not the packet.
                bool isInvite = pack.GetField<bool>("isInvite");
                RoomData roomData;
                RoomHallVo room;
                getEnterRoomInfo(pack, out roomData, out room);
                Async.Start()
                    .Then(next =>
                    {
                        // Invited entries must wait until the Pvp scene is shown. If the current
                        // scene or its parent is already Pvp, the chain continues at once.
                        // Otherwise it waits for the scene's enter event.
                        if (isInvite)
                        {
                            var scene = SceneManager.Instance.GetScene<ScenePvp>(SceneId.Pvp.ToString());
                            if (SceneManager.Instance.CurrentScene.Id == scene.Id ||
                                SceneManager.Instance.CurrentScene.ParentScene.Id == scene.Id)
                            {
                                next();
                            }
                            else
                            {
                                // Declared null first so that the lambda can refer to itself and
                                // unsubscribe. The handler runs once and then removes itself, so
                                // later entries into the Pvp scene do not call next again.
                                Action<UnityEngine.GameObject> onEnter = null;
                                onEnter = go =>
                                {
                                    scene.OnEnterEvent -= onEnter;
                                    next();
                                };
                                // Subscribed before AutoPush so that an enter event raised during
                                // the push is not missed.
                                scene.OnEnterEvent += onEnter;
                                EventSpace.EventDispatcher.Instance.SendEvent(EventSpace.EventConstant.PVPINVITE_jump);
                                SceneManager.Instance.AutoPush(SceneId.Pvp);
                            }
                        }
                        else
                        {
                            next();
                        }
                    })
                    .Then(() =>
                    {
                        // The room UI is shown first, then the room info and seat listeners run.
                        // The final true flag tells RoomUpdateSeatResponse that the call comes
                        // from entering the room, while the UpdateSeat branch passes false.
                        PvpUiManager.Instance.ShowRoomUi(OrderHallUI.Room, room.roomChannel);
                        if (PvpRoomGameModel.Instance.UpdateRoomInfoResponse != null)
                            PvpRoomGameModel.Instance.UpdateRoomInfoResponse(room);
                        if (PvpRoomGameModel.Instance.RoomUpdateSeatResponse != null)
                            PvpRoomGameModel.Instance.RoomUpdateSeatResponse(roomData, room.wnersId, room.cancelAutoReady, true);
                        if (PvpRoomGameModel.Instance.EnterRoomEnd != null)
                            PvpRoomGameModel.Instance.EnterRoomEnd();
                        Loading.DismissSimple();
                    });
            }
            else if (protocol_sub == (int)NetModule.RoomSub.EnterRoomFailed)
            {
                int roomFailedType = pack.GetField<int>("rtCode");

                // While either team-room flag on SceneTheLoveOfCupid is set, the failure is
                // swallowed here: no toast, no failure response and no loading dismissal.
                if (SceneTheLoveOfCupid.isEnterTeemRoom || SceneTheLoveOfCupid.isCreateTeemRoom)
                {
                    return true;
                }
                if (SceneManager.Instance.CurrentScene.Id == SceneId.Pvp)
                {
                    SceneManager.Instance.AutoPush(SceneId.Pvp);
                }

                // Removes the search window's success handler, so a later EnterRoomEnd call (for
                // example after a successful entry) no longer runs it.
                PvpRoomGameModel.Instance.EnterRoomEnd -= UIPvpSearchRoomWindow.OnSearchRoomSuccess;
                // Codes 1 to 8 each show the localized key with the same suffix (code 3 shows
                // HALL_ENTER_ROOM_FAILED_3). Code 9 shows fixed text. Code 10 shows the server's
                // rtMsg key only when it is non-empty. Any other code shows no toast.
                switch (roomFailedType)
                {
                    case 1:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_1");
                        break;
                    case 2:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_2");
                        break;
                    case 3:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_3");
                        break;
                    case 4:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_4");
                        break;
                    case 5:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_5");
                        break;
                    case 6:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_6");
                        break;
                    case 7:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_7");
                        break;
                    case 8:
                        Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_8");
                        break;
                    case 9:
                        string toast = "有新的配置更新，无法进入房间";
                        Toast.MakeKeyText(toast);
                        break;
                    case 10:
                        string keyToast = pack.GetField<string>("rtMsg");
                        if (!string.IsNullOrEmpty(keyToast))
                        {
                            Toast.MakeKeyText(keyToast);
                        }
                        break;
                    default:
                        break;
                }
                // Listeners get the raw failure code whatever toast was shown.
                if (PvpRoomGameModel.Instance.EnterRoomFailedResponse != null)
                {
                    PvpRoomGameModel.Instance.EnterRoomFailedResponse(roomFailedType);
                }
                Loading.DismissSimple();
            }
            else if (protocol_sub == (int)NetModule.RoomSub.QuickRoomReturn)
            {
                int quickResult = (int)pack.GetField("rtCode");
                // Code 8 shows a toast, dismisses loading and stops, so QuickResponse and the
                // quick-game condition are not triggered.
                if (quickResult == 8)
                {
                    Toast.MakeKeyText("没有创建房间的权限");
                    Loading.DismissSimple();
                    return true;
                }
                int roomId = (int)pack.GetField("roomId");
                if (PvpHallGameModel.Instance.QuickResponse != null)
                    PvpHallGameModel.Instance.QuickResponse(roomId);
                // Creates the QuickGame condition container with its single base when it is
                // absent. The second check then finds it, so the listener is notified both on
                // first use and on later calls.
                if (CondContainerManager.Manager(CondId.QuickGame) == null)
                {
                    BaseId[] bases = new BaseId[] { BaseId.QuickGame };
                    CondContainer.CreateContainer(CondId.QuickGame, bases);
                }
                if (CondContainerManager.Manager(CondId.QuickGame) != null)
                {
                    ListenerManager.Instance.listener(CondId.QuickGame, true, BaseId.QuickGame, null);
                }
            }
            else if (protocol_sub == (int)NetModule.RoomSub.QuitRoomReturn)
            {
                if (PvpRoomGameModel.Instance.QuitRoomResponse != null)
                    PvpRoomGameModel.Instance.QuitRoomResponse();
            }
            else if (protocol_sub == (int)NetModule.RoomSub.StartGame)
            {
                if (PvpRoomGameModel.Instance.GameStartResponse != null)
                    PvpRoomGameModel.Instance.GameStartResponse();
            }
            else if (protocol_sub == (int)NetModule.RoomSub.SendRoomInfo)
            {
                RoomHallVo roomInfo = getRoomInfo(pack);
                if (PvpHallGameModel.Instance.GetRoomInfoResponse != null)
                    PvpHallGameModel.Instance.GetRoomInfoResponse(roomInfo);
                Loading.DismissSimple();
            }
            else if (protocol_sub == (int)NetModule.RoomSub.SendRoomInfoFailed)
            {
                PvpRoomGameModel.Instance.EnterRoomEnd -= UIPvpSearchRoomWindow.OnSearchRoomSuccess;
                if (PvpRoomGameModel.Instance.GetRoomInfoFailedResponse != null)
                    PvpRoomGameModel.Instance.GetRoomInfoFailedResponse();
                Loading.DismissSimple();
            }
            else if (protocol_sub == (int)NetModule.RoomSub.UpdateRoomInfo)
            {
                // getUpdateRoomInfo never sets quickMatchStatus, so the new object always carries
                // false unless the step below copies it.
                RoomHallVo roomInfo = getUpdateRoomInfo(pack);
                if (PvpRoomGameModel.Instance.UpdateRoomInfoResponse != null)
                    PvpRoomGameModel.Instance.UpdateRoomInfoResponse(roomInfo);
                if (Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp != null)
                {
                    // Keeps a true quick-match flag from the cached room. Without this step, every
                    // room update would clear it.
                    if (Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.quickMatchStatus)
                    {
                        roomInfo.quickMatchStatus = true;
                    }
                    // Replaces the cached roomHallVo object instead of copying into it. Code still
                    // holding the old instance does not see this update.
                    Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo = roomInfo;
                }
                Loading.DismissSimple();
            }

            else if (protocol_sub == (int)NetModule.RoomSub.UpdateSeat)
            {
                int wnerid;
                List<RoomMember> memberList;
                List<RoomMember> observerList;
                int isMemberShip;
                int isSvipRoom;
                // These starting values are overwritten by getUpdateSeatInfo, because out
                // parameters must be assigned before it returns.
                int AutoChangeOwner = -1;
                int RoomPlayerNum = 0;
                int serverTime = 0;
                int ownerDelaySeconds = 0;
                getUpdateSeatInfo(pack, out wnerid, out memberList, out observerList, out isMemberShip, out isSvipRoom,out AutoChangeOwner,out RoomPlayerNum,out serverTime,out ownerDelaySeconds);
                int cancelAutoReady = pack.GetField<int>("CancelAutoReady");
                if (PvpRoomGameModel.Instance.RoomUpdateSeatResponse != null)
                {
                    // Listeners get a fresh RoomData holding only seats and observers. The cached
                    // RoomDataTmp is patched separately below.
                    RoomData roomData = new RoomData();
                    roomData.seatDatas = memberList;
                    roomData.observerDatas = observerList;
                    PvpRoomGameModel.Instance.RoomUpdateSeatResponse(roomData, wnerid, cancelAutoReady, false);
                }
                // The cached room is changed in place: only seatDatas is replaced, so its
                // observerDatas keeps the earlier list, and the seat-related fields are written
                // onto the existing roomHallVo.
                RoomData data = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp;
                data.seatDatas = memberList;
                data.roomHallVo.wnersId = wnerid;
                data.roomHallVo.isMembershipRoom = isMemberShip;
                data.roomHallVo.isSvipRoom = isSvipRoom;
                data.roomHallVo.cancelAutoReady = cancelAutoReady;
                data.roomHallVo.AutoChangeOwner = AutoChangeOwner;
                data.roomHallVo.RoomPlayerNum = RoomPlayerNum;
                data.roomHallVo.serverTime = serverTime;
                data.roomHallVo.ownerDelaySeconds = ownerDelaySeconds;
                // Passes the cached roomHallVo, so the room info listener sees the seat fields
                // just written.
                if (PvpRoomGameModel.Instance.UpdateRoomInfoResponse != null)
                    PvpRoomGameModel.Instance.UpdateRoomInfoResponse(data.roomHallVo);
                Loading.DismissSimple();
            }
            else
                D.Log("RoomReceive>not Process protocol_sub");
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Reads the seat update fields, using the shared seat and observer parsers for the two member
    /// lists.
    /// </summary>
    void getUpdateSeatInfo(NetModule.NetPacket pack, out int wnersId, out List<RoomMember> membersList, out List<RoomMember> observerList, out int isMemberShip, out int isSvipRoom,out int AutoChangeOwner,out int RoomPlayerNum,out int serverTime,out int ownerDelaySeconds)
    {
        wnersId = pack.GetField<int>("wnersId");
        isMemberShip = pack.GetField<int>("memShip");
        isSvipRoom = pack.GetField<int>("nobleLevel");
        membersList = GetSeatesData(pack);
        observerList = GetObserverData(pack);
        AutoChangeOwner = pack.GetField<int>("AutoChangeOwner");
        RoomPlayerNum = pack.GetField<int>("RoomPlayerNum");
        serverTime = pack.GetField<int>("serverTime");
        ownerDelaySeconds = pack.GetField<int>("ownerDelaySeconds");
    }
    /// <summary>
    /// Builds a full room description from an update packet. isNewbieRoom is not sent but derived
    /// from the channel. The "as string" casts give null when roomName or password is not a string.
    /// </summary>
    static RoomHallVo getUpdateRoomInfo(NetModule.NetPacket pack)
    {
        RoomHallVo roomInfo = new RoomHallVo();
        roomInfo.roomId = pack.GetField<int>("roomId");
        roomInfo.Name = pack.GetField("roomName") as string;
        roomInfo.playerNumMax = pack.GetField<int>("playerNumMax");
        roomInfo.playerNum = pack.GetField<int>("playerNum");
        roomInfo.autoStart = pack.GetField<int>("autoStart");
        roomInfo.roomStatus = pack.GetField<int>("roomStatus");
        roomInfo.roomMode = (RoomMode)pack.GetField<int>("roomMode");
        roomInfo.password = pack.GetField("password") as string;
        roomInfo.isRandom = pack.GetField<int>("isRandom");
        roomInfo.gameMode = (GameMode)pack.GetField<int>("gameMode");
        roomInfo.roomChannel = (RoomChannel)pack.GetField<int>("roomChannel");
        roomInfo.mapId = pack.GetField<int>("mapId");
        roomInfo.wnersId = pack.GetField<int>("wnersId");
        roomInfo.driverLevel = pack.GetField<int>("roomLevel");
        roomInfo.isNewbieRoom = (roomInfo.roomChannel == RoomChannel.NewBee);
        roomInfo.isMembershipRoom = pack.GetField<int>("memShip");
        roomInfo.isSvipRoom = pack.GetField<int>("nobleLevel");
        roomInfo.AutoChangeOwner = pack.GetField<int>("AutoChangeOwner");
        roomInfo.RoomPlayerNum = pack.GetField<int>("RoomPlayerNum");
        roomInfo.serverTime = pack.GetField<int>("serverTime");
        roomInfo.ownerDelaySeconds = pack.GetField<int>("ownerDelaySeconds");
        return roomInfo;
    }

    /// <summary>
    /// Reads only the fields used for room info. Unset fields keep the RoomHallVo initial values,
    /// for example mapId stays 20 and autoStart stays -111.
    /// </summary>
    static RoomHallVo getRoomInfo(NetModule.NetPacket pack)
    {
        return new RoomHallVo()
        {
            roomId = pack.GetField<int>("roomId"),
            Name = pack.GetField("roomName") as string,
            playerNumMax = pack.GetField<int>("playerNumMax"),
            playerNum = pack.GetField<int>("playerNum"),
            roomStatus = pack.GetField<int>("roomStatus"),
            roomMode = (RoomMode)pack.GetField<int>("roomMode"),
            password = pack.GetField("password") as string,
            isRandom = pack.GetField<int>("isRandom"),
            isMembershipRoom = pack.GetField<int>("memShip"),
            isSvipRoom = pack.GetField<int>("nobleLevel"),
            roomChannel = (RoomChannel)pack.GetField<int>("roomChannel"),
        };
    }

    /// <summary>
    /// Fills a new RoomHallVo and RoomData from an enter-room reply. RoomDataTmp must already
    /// exist, because its roomHallVo is written at the end.
    /// </summary>
    public static void getEnterRoomInfo(NetModule.NetPacket pack, out RoomData roomData, out RoomHallVo room)
    {
        roomData = new RoomData();
        room = new RoomHallVo();

        room.roomId = pack.GetField<int>("roomId");
        room.Name = pack.GetField<string>("roomName");
        room.playerNumMax = pack.GetField<int>("playerNumMax");
        room.playerNum = pack.GetField<int>("playerNum");
        room.roomStatus = pack.GetField<int>("roomStatus");
        room.roomMode = (RoomMode)pack.GetField<int>("roomMode");
        room.gameMode = (GameMode)pack.GetField<int>("gameMode");
        room.roomChannel = (RoomChannel)pack.GetField<int>("roomChannel");
        room.mapId = pack.GetField<int>("mapId");
        room.wnersId = pack.GetField<int>("wnersId");
        room.password = pack.GetField<string>("password");
        room.isRandom = pack.GetField<int>("isRandom");
        room.isNewbieRoom = (room.roomChannel == RoomChannel.NewBee);
        room.autoStart = pack.GetField<int>("autoStart");
        room.isMembershipRoom = pack.GetField<int>("memShip");
        room.isSvipRoom = pack.GetField<int>("nobleLevel");

        roomData.seatDatas = GetSeatesData(pack);
        roomData.observerDatas = GetObserverData(pack);
        // The local player is marked Observer when their PlayerId appears among the parsed
        // observers; otherwise racerole is 0.
        roomData.racerole = _.Contains(roomData.observerDatas, Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId, m => m.Player.PlayerId) ? RaceRole.Observer : 0;
        roomData.roomHallVo = room;

        // Copies into the existing cached object instead of replacing it, so references to
        // RoomDataTmp.roomHallVo stay valid. Only the fields RoomDataCopy lists are transferred.
        RoomHallVo.RoomDataCopy(room, Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo);
    }

    /// <summary>
    /// The packet carries parallel lists, one per column, and entry i of each list describes room
    /// i. Every list needs at least count entries. A count of 0 gives an empty list.
    /// </summary>
    static List<RoomHallVo> getRoomList(ref int beginIndex, NetModule.NetPacket pack)
    {
        beginIndex = pack.GetField<int>("index");
        int count = pack.GetField<int>("count");
        List<int> gameMod = pack.GetField<List<int>>("gameMode");
        List<string> roomName = pack.GetField<List<string>>("roomName");
        List<int> roomId = pack.GetField<List<int>>("roomId");
        List<int> roomStatus = pack.GetField<List<int>>("roomStatus");
        List<int> playerMax = pack.GetField<List<int>>("playerNumMax");
        List<string> password = pack.GetField<List<string>>("password");
        List<int> playerNum = pack.GetField<List<int>>("playerNum");
        List<int> roomMode = pack.GetField<List<int>>("roomMode");
        List<int> isRandom = pack.GetField<List<int>>("isRandom");
        List<int> mapId = pack.GetField<List<int>>("mapId");
        List<int> isRoomMember = pack.GetField<List<int>>("memShip");
        List<int> isSvipRoom = pack.GetField<List<int>>("nobleLevel");
        List<RoomHallVo> roomlist = new List<RoomHallVo>();
        for (int i = 0; i < count; i++)
        {
            // roomChannel and wnersId are not in the list packet, so each entry keeps its default
            // values for them.
            RoomHallVo hallRoomVO = new RoomHallVo();
            hallRoomVO.gameMode = (GameMode)gameMod[i];
            hallRoomVO.roomId = roomId[i];
            hallRoomVO.roomStatus = roomStatus[i];
            hallRoomVO.playerNumMax = (playerMax[i]);
            hallRoomVO.password = (password[i]);
            hallRoomVO.playerNum = (playerNum[i]);
            hallRoomVO.roomMode = (RoomMode)roomMode[i];
            hallRoomVO.isRandom = isRandom[i];
            hallRoomVO.isMembershipRoom = (isRoomMember[i]);
            hallRoomVO.isSvipRoom = (isSvipRoom[i]);
            hallRoomVO.mapId = mapId[i];
            hallRoomVO.Name = (roomName[i]);
            roomlist.Add(hallRoomVO);
        }

        return roomlist;
    }

    /// <summary>
    /// Seats are keyed "_1" to "_6" inside the "seatList" sub-packet. Missing keys are skipped, so
    /// the list can be shorter than six and its positions need not match seat numbers. Use
    /// serverSeatIndex to find a seat.
    /// </summary>
    public static List<RoomMember> GetSeatesData(NetModule.NetPacket pack)
    {
        List<RoomMember> list = new List<RoomMember>();
        NetModule.NetPacket seatList = (NetModule.NetPacket)pack.GetField("seatList");
        for (int i = 1; i <= maxRoomNumber; i++)
        {
            string _i = "_" + i;
            if (seatList.HasField(_i, "DEFAULT"))
            {
                NetModule.NetPacket listItem = (NetModule.NetPacket)seatList.GetField(_i);
                RoomMember member = new RoomMember();
                member.serverSeatIndex = listItem.GetField<int>("seatIndex");
                // Server seats start at 1 and client seats at 0, so seatIndex 3 becomes
                // clienSeatIndex 2.
                member.clienSeatIndex = member.serverSeatIndex - 1;
                member.isLock = listItem.GetField<bool>("isLock");
                // A locked seat gets isEmpty set and no ready flag or player data. An unlocked
                // seat builds its player from the same sub-packet.
                if (!member.isLock)
                {
                    member.isReady = listItem.GetField<bool>("isReady");
                    member.Player.BuildPlayerData(listItem);
                }
                else
                {
                    member.isEmpty = true;
                }
                list.Add(member);
            }
        }
        return list;
    }

    /// <summary>
    /// Returns an empty list unless both "observerIndexs" and "observerList" are present. Each
    /// index is used both as the "_"-prefixed key and as the PlayerId, and only the name is read
    /// besides it.
    /// </summary>
    static List<RoomMember> GetObserverData(NetModule.NetPacket pack)
    {
        List<RoomMember> list = new List<RoomMember>();
        if (pack.HasField("observerIndexs", "DEFAULT") && pack.HasField("observerList", "DEFAULT"))
        {
            List<int> indexs = pack.GetField<List<int>>("observerIndexs");
            NetModule.NetPacket observerList = pack.GetField<NetModule.NetPacket>("observerList");
            foreach (var index in indexs)
            {
                NetModule.NetPacket listItem = (NetModule.NetPacket)observerList.GetField("_" + index);
                RoomMember member = new RoomMember()
                {
                    Player = new PlayerData()
                    {
                        PlayerId = index,
                        PlayerName = listItem.GetField<string>("playerName"),
                    }
                };
                list.Add(member);
            }
        }
        return list;
    }

    public void ClearAllAction()
    {
    }
}
