/*
 * Handles server replies for the couple-race lover room. Process reads the main and sub protocol
 * codes of each packet and pulls named fields from it. It hands the values to the
 * TheLoveOfCupidControl singleton, to static fields on SceneTheLoveOfCupid, or to toasts and
 * message boxes. When no room control exists yet, room data is stored in SceneTheLoveOfCupid's
 * static cache fields instead of being applied. getSeatesData parses seat lists into RoomMember
 * objects and calls BuildPlayerData for each unlocked seat. A successful pairing ends in
 * StartRace, which fills the global room data and pushes the common race scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 爱恋房间情侣赛车协议处理类
/// </summary>
public class TheLoveOfCupidReceive : IModuleReceive
{
    /// <summary>
    /// 主进程方法 - 接收协议消息
    /// </summary>
    /// <param name="pack">接收到的协议包</param>
    public bool Process(NetModule.NetPacket pack)
    {
        // 获取主/副协议码
        int Main = pack.protocolMain;
        // Process returns true on every path, including packets whose main code matches neither
        // branch below, so the return value does not say whether a packet was handled.
        int Sub = pack.protocolSub;

        // ========== 处理情侣赛车协议 ==========
        if (Main == Protocol.MAIN_COUPLERACE)
        {
            // 协议-0-进入房间是否成功
            if (Sub == Protocol.COUPLERACE_EnterTeamRoomOk)//协议-进入房间是否成功
            {
                // The team room id is cached before any branch is chosen, so
                // SceneTheLoveOfCupid.CacheTeamRoomId is updated in all three outcomes below, even
                // when a live control already exists.
                int roomId = pack.GetField<int>("roomId");
                SceneTheLoveOfCupid.CacheTeamRoomId = roomId;
                int playerNum = pack.GetField<int>("playerNum");
                int wnersId = pack.GetField<int>("wnersId");
                bool isInvite = pack.GetField<bool>("isInvite");
                // getSeatesData also writes the local player's active cupid box count into the
                // global player info when the local player is seated, so this side effect happens
                // before any scene decision is made.
                List<RoomMember> seatesData = getSeatesData(pack);
                // This is the parent of the current scene; comparing its Id tells whether the
                // lover room scene already sits directly under the current scene.
                SceneGame lastScene = Singleton<SceneManager>.Instance.CurrentScene.ParentScene;
                // 不论是否在这个场景，如果是邀请进入的，都应该关闭loading
                if (isInvite)
                {
                    Loading.DismissSimple();
                }
                // The room's chat channel is joined on every path, before deciding how the room
                // data is delivered.
                ChatSystem.GetInstance().JoinChannel_LoverRoom(roomId);
                // There are three delivery paths. An invited player coming from another scene gets
                // the data cached and the room scene pushed. A player with a live control gets the
                // data applied at once. Otherwise the data is only cached. An invite that arrives
                // while the parent scene is already the lover room falls to the second or third
                // path.
                if (lastScene.Id != SceneId.TheLoveOfCupid && isInvite)//邀请过来的
                {
                    // Clearing isEnterTeemRoom means that a later enter-room failure packet (main
                    // 60, sub 32) is ignored, unless isCreateTeemRoom is still set.
                    SceneTheLoveOfCupid.isEnterTeemRoom = false;
                    SceneTheLoveOfCupid.CacheroomId = roomId;
                    SceneTheLoveOfCupid.CacheplayerNum = playerNum;
                    SceneTheLoveOfCupid.CachewnersId = wnersId;
                    SceneTheLoveOfCupid.CacheSeatesData = seatesData;
                    Singleton<SceneManager>.Instance.AutoPush(SceneId.TheLoveOfCupid, 1, false);
                }
                else if (TheLoveOfCupidControl.Instance != null)
                {
                    SceneTheLoveOfCupid.isCreateTeemRoom = false;
                    // The live control receives the new room state directly; after that, every
                    // pending invitation held by its inviteCtrl is dropped.
                    TheLoveOfCupidControl.Instance.UpdateRoomInfo(roomId, playerNum, wnersId, seatesData);
                    TheLoveOfCupidControl.Instance.inviteCtrl.ClearAllInvitation();
                }
                else
                {
                    // Without a live control the values go to SceneTheLoveOfCupid's static fields.
                    // isCache is raised only when the parent scene is the common race scene and is
                    // left unchanged otherwise.
                    SceneTheLoveOfCupid.isCreateTeemRoom = false;
                    if (lastScene.Id == SceneId.CommonRace)
                    {
                        SceneTheLoveOfCupid.isCache = true;
                    }
                    SceneTheLoveOfCupid.CacheroomId = roomId;
                    SceneTheLoveOfCupid.CacheplayerNum = playerNum;
                    SceneTheLoveOfCupid.CachewnersId = wnersId;
                    SceneTheLoveOfCupid.CacheSeatesData = seatesData;
                }
            }
            // 协议-1-进入房间是否失败
            else if (Sub == Protocol.COUPLERACE_EnterTeamRoomFail)//协议-进入房间是否失败
            {
                int rtCode = pack.GetField<int>("rtCode");
                // The failure code is appended to a text key; for example, rtCode 2 looks up
                // Cupid_ENTER_ROOM_FAILED_2.
                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Cupid_ENTER_ROOM_FAILED_" + rtCode), 2f, ToastMark.correct);
            }
            // 协议-3-0-退出房间成功
            else if (Sub == Protocol.COUPLERACE_QuitTeamRoomOk)//协议-退出房间成功
            {
                bool isKick = pack.GetField<bool>("isKick");
                if (TheLoveOfCupidControl.Instance != null)
                {
                    // A normal quit leaves through ExitScene. A kick does not call ExitScene and
                    // only disconnects the gateway if it is connected. When no control instance
                    // exists, neither happens.
                    if (!isKick)
                        TheLoveOfCupidControl.Instance.ExitScene();
                    else //断开重连获取主服数据
                    {
                        if (NetManager.GateWay.IsConnected())
                            NetManager.GateWay.Disconnect();
                    }
                }
            }
            // 协议-7-0-检查新情侣赛车状态成功
            else if (Sub == Protocol.COUPLERACE_ReqNewStateOk)//协议-检查新情侣赛车状态成功
            {
                int modeType = pack.GetField<int>("modeType");
                int entryState = pack.GetField<int>("entryState");
                int inviteState = pack.GetField<int>("inviteState");
                int openState = pack.GetField<int>("openState");
                string openTime = pack.GetField<string>("openTime");
                // The control gets the state twice. The optional callBackCheckNewCupidMode
                // receives three values, then OnCheckNewCupidModeBack receives all five, including
                // inviteState and openTime.
                if (TheLoveOfCupidControl.Instance != null)
                {
                    if (TheLoveOfCupidControl.Instance.callBackCheckNewCupidMode != null)
                    {
                        TheLoveOfCupidControl.Instance.callBackCheckNewCupidMode(modeType,entryState,openState);
                    }

                    TheLoveOfCupidControl.Instance.OnCheckNewCupidModeBack(modeType,entryState,inviteState,openState,openTime);
                }

                // The static callBackCheckNewCupid is invoked whether or not a control instance
                // exists, and it runs after the control's handlers.
                if (callBackCheckNewCupid != null)
                {
                    callBackCheckNewCupid(modeType, entryState, openState);
                }
            }
            // 协议-11-0-拒绝接收情侣赛车邀请结果
            else if (Sub == Protocol.COUPLERACE_SetInviteStateResult)//协议-拒绝接收情侣赛车邀请结果
            {
                int rtCode = pack.GetField<int>("rtCode");
                if (TheLoveOfCupidControl.Instance.callBackSetInviteState != null)
                {
                    TheLoveOfCupidControl.Instance.callBackSetInviteState(rtCode);
                }
            }
            // 协议-13-0-搜索队友新结果
            else if (Sub == Protocol.COUPLERACE_FindTeammateNewResult)//协议-搜索队友新结果
            {
                int rtCode = pack.GetField<int>("rtCode");
                // Each rtCode maps to one action on the control, and every case first checks that
                // the control exists. Codes outside 0 to 4 are ignored.
                switch (rtCode)
                {
                    case 0:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            object obj = pack.GetField("playerList");
                            // playerList arrives as an untyped object and is cast with as into a
                            // list of nested packets, one per candidate player.
                            List<NetModule.NetPacket> oPlayerData = obj as List<NetModule.NetPacket>;
                            List<PlayerCard> _playerCards = new List<PlayerCard>();
                            // Each nested packet is copied field by field into a PlayerCard.
                            // hotRank is the only field not read from the packet and is always set
                            // to 0.
                            for (int i = 0; i < oPlayerData.Count; i++)
                            {
                                PlayerCard playerCard = new PlayerCard();
                                playerCard.playerId = oPlayerData[i].GetField<int>("playerId");
                                playerCard.playerName = oPlayerData[i].GetField<string>("playerName");
                                playerCard.playerSex = oPlayerData[i].GetField<int>("playerSex");
                                playerCard.carId = oPlayerData[i].GetField<int>("carId");
                                playerCard.carEndTime = oPlayerData[i].GetField<int>("carEndTime");
                                playerCard.appearString = oPlayerData[i].GetField<string>("appearString");
                                playerCard.vipLevel = oPlayerData[i].GetField<int>("vipLevel");
                                playerCard.level = oPlayerData[i].GetField<int>("level");
                                playerCard.glamour = oPlayerData[i].GetField<int>("glamour");
                                playerCard.driverLevel = oPlayerData[i].GetField<int>("driverLevel");
                                playerCard.integral = oPlayerData[i].GetField<int>("integral");
                                playerCard.zoneid = oPlayerData[i].GetField<int>("zoneid");
                                playerCard.memShip = oPlayerData[i].GetField<int>("memShip");
                                playerCard.petId = oPlayerData[i].GetField<int>("petId");
                                playerCard.avatar = oPlayerData[i].GetField<string>("avatar");
                                playerCard.qualifyRank = oPlayerData[i].GetField<int>("qualifyRank");
                                playerCard.nobleGrade = oPlayerData[i].GetField<int>("nobleGrade");
                                playerCard.nobleLevel = oPlayerData[i].GetField<int>("nobleLevel");
                                playerCard.photos = oPlayerData[i].GetField<List<string>>("photos");
                                playerCard.city = oPlayerData[i].GetField<string>("city");
                                playerCard.signature = oPlayerData[i].GetField<string>("signature");
                                playerCard.hotValue = oPlayerData[i].GetField<int>("hotValue");
                                playerCard.vipRank = oPlayerData[i].GetField<int>("vipRank");
                                playerCard.glamourRank = oPlayerData[i].GetField<int>("glamourRank");
                                playerCard.hotRank = 0;
                                playerCard.score = oPlayerData[i].GetField<int>("score");
                                playerCard.rankLogo = oPlayerData[i].GetField<int>("rankLogo");
                                playerCard.hyun = oPlayerData[i].GetField<List<int>>("hyun");
                                _playerCards.Add(playerCard);
                            }
                            // The whole parsed list goes to newFastInvite in one call; an empty
                            // playerList still makes the call, with an empty list.
                            TheLoveOfCupidControl.Instance.newFastInvite.UpdatePlayerCard(_playerCards);
                        }
                        break;
                    case 1:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.StartNewFastInvite();
                        }
                        break;
                    case 2:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.NewFastInviteFailed();
                        }
                        break;
                    case 3:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.CancelNewFastInvite();
                        }
                        break;
                    case 4:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            // The callback runs only when the player confirms the box, so the
                            // fast-invite buttons are hidden at that point rather than right away.
                            MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("心动偶遇已结束，请下次再来"), MsgBoxType.OK_ONLY, (msg) => {
                                TheLoveOfCupidControl.Instance.newFastInvite.hideButtonsWhenClose();
                            });
                        }
                        break;
                }
            }
            // 协议-19-0-邀请应答
            else if (Sub == Protocol.COUPLERACE_InviteResult)//协议-邀请应答
            {
                int rtCode = pack.GetField<int>("rtCode");
                // The server message is shown only for rtCode 1 and only when the packet carries a
                // message field. The code is forwarded to callBackInviteResult in every case.
                if (rtCode == 1 && pack.HasField("message")) {
                    string tip = pack.GetField<string>("message");
                    Toast.MakeText(tip, 2f, ToastMark.correct);
                }
                if (TheLoveOfCupidControl.Instance.callBackInviteResult != null)
                {
                    TheLoveOfCupidControl.Instance.callBackInviteResult(rtCode);
                }
            }
            // 协议-15-0-快速找队友结果
            else if (Sub == Protocol.COUPLERACE_QuickFindTeammateResult)//协议-快速找队友结果
            {
                int rtCode = pack.GetField<int>("rtCode");
                // Code 0 places the player in a room and code 1 starts the wait. Codes 2 to 7 each
                // leave the waiting state through ExitFastInvite before showing their message.
                switch (rtCode)
                {
                    case 0:
                        int roomId = pack.GetField<int>("roomId");
                        int playerNum = pack.GetField<int>("playerNum");
                        int wnersId = pack.GetField<int>("wnersId");
                        // A successful quick find carries a full room description in the same
                        // shape as the enter-room reply, so the same getSeatesData parsing is
                        // reused.
                        List<RoomMember> roomMembers = getSeatesData(pack);
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.UpdateRoomInfo(roomId, playerNum, wnersId, roomMembers);
                            // With more than one player, every seat whose player id differs from
                            // the local player's is reported as a found partner. For example, with
                            // playerNum 2 and seats [self, partner], SuccessFastInvite is called
                            // once, for the partner. The loop indexes roomMembers up to playerNum,
                            // so the seat list must hold at least that many entries.
                            if (playerNum > 1)
                            {
                                for(int i =0;i< playerNum; i++)
                                {
                                    if (roomMembers[i].Player.PlayerId != Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                                    {
                                        TheLoveOfCupidControl.Instance.SuccessFastInvite(roomMembers[i]);
                                    }
                                }
                            }
                        }
                        break;
                    case 1:
                        int expectTime = pack.GetField<int>("expectTime");
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            // expectTime is read only for this code and is passed on as is to
                            // StartFastInvite.
                            TheLoveOfCupidControl.Instance.StartFastInvite(expectTime);
                        }
                        
                        break;
                    case 2:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitFastInvite();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("FastInviteTimeOut"), 2f, ToastMark.correct);
                            // Only the timeout code also calls CheckHeartMeetOpenNow after leaving
                            // the waiting state.
                            TheLoveOfCupidControl.Instance.CheckHeartMeetOpenNow();
                        }

                        
                        break;
                    case 3:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitFastInvite();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("已取消匹配"), 2f, ToastMark.correct);
                        }

                        break;
                    case 4:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitFastInvite();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("你的队友还在做准备"), 2f, ToastMark.correct);
                        }
                        break;
                    case 5:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitFastInvite();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("房间人数不足"), 2f, ToastMark.correct);
                        }
                        break;
                    case 6:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitFastInvite();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("队友已掉线"), 2f, ToastMark.correct);
                        }
                        break;
                    case 7:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitFastInvite();
                            // Code 7 shows the opening-time toast from SceneTheLoveOfCupid instead
                            // of a fixed text. Code 7 of the make-pair reply and of the enter-room
                            // failure below do the same.
                            SceneTheLoveOfCupid.ToastCupidOpenTime();

                        }
                        break;

                }
            }
            // 协议-17-0-开始匹配结果
            else if (Sub == Protocol.COUPLERACE_MakePairResult)//协议-开始匹配结果
            {
                int rtCode = pack.GetField<int>("rtCode");
                switch (rtCode)
                {
                    case 0:
                        // The success path is wrapped in a delegate rather than run at once.
                        // SuccessMakePair decides when to invoke it, and the fields are read from
                        // the captured pack only at that moment. When no control exists, the
                        // delegate is built but never handed on, so no race starts.
                        System.Action cb = new System.Action(() => {
                            int roomId = pack.GetField<int>("roomId");
                            // The race room id is cached as soon as the delegate runs, before the
                            // connection check, so it is stored even when the race cannot start.
                            SceneTheLoveOfCupid.CacheRaceRoomId = roomId;
                            int playerNum = pack.GetField<int>("playerNum");
                            int mapId = pack.GetField<int>("mapId");
                            List<RoomMember> roomMembers = getSeatesData(pack);
                            // If the gateway has disconnected by the time the delegate runs,
                            // StartRace is skipped and only an error is logged.
                            if (NetManager.GateWay.IsConnected())
                            {
                                D.Log("====== startLoversRace success");
                                // The couple room id is taken from the control instance when the
                                // delegate runs, while the race room id, player count, map and
                                // seats come from this packet.
                                StartRace(TheLoveOfCupidControl.Instance.roomId, roomId, playerNum, mapId, roomMembers);
                            }
                            else
                            {
                                D.LogError("====== startLoversRace fail");
                            }
                        });
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.SuccessMakePair(cb);
                        }
                        break;
                    case 1:
                        int expectTime = pack.GetField<int>("expectTime");
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            // As with quick find, codes 2 to 7 leave the waiting state through
                            // ExitMakePair before showing their message.
                            TheLoveOfCupidControl.Instance.StartMakePair(expectTime);
                        }
                        
                        break;
                    case 2:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitMakePair();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("MakePairTimeOut"), 2f, ToastMark.correct);
                        }

                        
                        break;
                    case 3:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitMakePair();
                            // Code 3 shows one of two texts, chosen by
                            // TheLoveOfCupidSend.isRequestCancelMakePair: the first text when the
                            // flag is set, the second otherwise.
                            if (TheLoveOfCupidSend.isRequestCancelMakePair)
                            {
                                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("已取消匹配"), 2f, ToastMark.correct);
                            }
                            else
                            {
                                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("你的队友暂时无法比赛"), 2f, ToastMark.correct);
                            }
                            // The flag is reset after use, so it only affects this one reply.
                            TheLoveOfCupidSend.isRequestCancelMakePair = false;
                        }
                        
                        break;
                    case 4:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitMakePair();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("你的队友还在做准备"), 2f, ToastMark.correct);
                        }
                        break;
                    case 5:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitMakePair();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("房间人数不足"), 2f, ToastMark.correct);
                        }
                        break;
                    case 6:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitMakePair();
                            Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("队友已掉线"), 2f, ToastMark.correct);
                        }
                        break;
                    case 7:
                        if (TheLoveOfCupidControl.Instance != null)
                        {
                            TheLoveOfCupidControl.Instance.ExitMakePair();
                            SceneTheLoveOfCupid.ToastCupidOpenTime();

                        }
                        break;
                }
            }
            // 协议-23-0-打开心动宝箱结果
            else if (Sub == Protocol.COUPLERACE_OpenDailyBoxResult)//协议-打开心动宝箱结果
            {
                int rtCode = pack.GetField<int>("rtCode");
                switch (rtCode)
                {
                    case 0://成功
                        object oItemList = pack.GetField("itemList");
                        // itemList arrives as an untyped object and is cast into a list of nested
                        // packets, one per granted item.
                        List<NetModule.NetPacket> itemList = oItemList as List<NetModule.NetPacket>;
                        List<ObtainItemData> obtainItemList = new List<ObtainItemData>();
                        for (int i = 0; i < itemList.Count; i++)
                        {
                            object otemplateId = itemList[i].GetField("templateId");
                            object ocount = itemList[i].GetField("count");
                            object ovalidDate = itemList[i].GetField("validDate");
                            // The three fields are read untyped and unboxed with direct casts, so
                            // each must hold a boxed int. A null or a different boxed type throws
                            // instead of converting.
                            int templateId = (int)otemplateId;
                            int count = (int)ocount;
                            int validDate = (int)ovalidDate;
                            ObtainItemData obtainItemData = new ObtainItemData()
                            {
                                nTemplateId =templateId,
                                nDays = validDate,
                                nCount = count,
                            };
                            obtainItemList.Add(obtainItemData);
                        }
                        // All items go out in a single obtained-item message, and then the control
                        // refreshes its box state.
                        WindowPriorityMessageQueue.SendItemObtainMessage(obtainItemList, string.Empty);

                        TheLoveOfCupidControl.Instance.UpDateBox();
                        break;
                    case 1://宝箱无法打开
                        Toast.MakeText("BOX_CANNOT_OPEN", 2f, ToastMark.correct);
                        break;
                }
                // Loading is dismissed after the switch, so it closes for every rtCode, including
                // codes other than 0 and 1.
                Loading.DismissSimple();
            }
            // 协议-31-0-匹配失败可变身
            else if (Sub == Protocol.COUPLERACE_NotifyChangeMode)//协议-匹配失败可变身
            {
                // This packet carries no fields; it only notifies the control.
                TheLoveOfCupidControl.Instance.NotifyChangeMode();
            }
            // 协议-33-0-变身确认
            else if (Sub == Protocol.COUPLERACE_NotifyConfirmChangeMode)//协议-变身确认
            {
                bool confirm = pack.GetField<bool>("confirm");

                // confirm is the only field read, and it is passed to the control unchanged.
                TheLoveOfCupidControl.Instance.NotifyConfirmChangeMode(confirm);
            }
            //赠礼
            else if (Sub == Protocol.COUPLERACE_FlowersOk) //协议-送花成功
            {
                int rtCode = pack.GetField<int>("rtCode");
                // The flower and like replies share one shape. rtCode 0 carries sender, receiver
                // and the updated heartPoint, rtCode 1 shows the generic network-failure key text,
                // and other codes do nothing.
                switch (rtCode)
                {
                    case 0:
                        {
                            int sendPlayerId = pack.GetField<int>("sendPlayerId");
                            int receivePlayerId = pack.GetField<int>("receivePlayerId");
                            int count = pack.GetField<int>("count");
                            int heartPoint = pack.GetField<int>("heartPoint");
                            // Here the control is tested through its implicit bool conversion
                            // rather than != null, as in the like and action branches.
                            if (TheLoveOfCupidControl.Instance)
                            {
                                TheLoveOfCupidControl.Instance.GifeFlowerSuccess(sendPlayerId, receivePlayerId, count, heartPoint);
                            }
                            break;
                        }
                    case 1:
                        Toast.MakeText("CAR_GENERALERROR_NETFAILD", 2f, ToastMark.correct);
                        break;
                }
            }
            else if (Sub == Protocol.COUPLERACE_LikeOk)
            {
                int rtCode = pack.GetField<int>("rtCode");
                // Same handling as the flower reply, except that a like carries no count.
                switch (rtCode)
                {
                    case 0:
                        {
                            int sendPlayerId = pack.GetField<int>("sendPlayerId");
                            int receivePlayerId = pack.GetField<int>("receivePlayerId");
                            int heartPoint = pack.GetField<int>("heartPoint");
                            if (TheLoveOfCupidControl.Instance)
                            {
                                TheLoveOfCupidControl.Instance.LikesSuccess(sendPlayerId, receivePlayerId, heartPoint);
                            }
                            break;
                        }
                    case 1:
                        Toast.MakeText("CAR_GENERALERROR_NETFAILD", 2f, ToastMark.correct);
                        break;
                }
            }
            //触发赠送动作
            else if (Sub == Protocol.COUPLERACE_NotifyAction)
            {
                int actionId = pack.GetField<int>("actionId");
                if (TheLoveOfCupidControl.Instance)
                {
                    // Only the animation is played; no seat or room data changes.
                    TheLoveOfCupidControl.Instance.PlayAnimation(actionId);
                }
            }
            //房间信息更新
            else if (Sub == Protocol.COUPLERACE_RoomInfoOk)
            {
                // The update is partial. Only fields present in the packet overwrite the seat at
                // control.curPlayerIndex, and absent fields keep their previous values. The whole
                // update is skipped when the control or its seat list does not exist yet.
                if (TheLoveOfCupidControl.Instance != null && TheLoveOfCupidControl.Instance.seatList != null)
                {
                    TheLoveOfCupidControl control = TheLoveOfCupidControl.Instance;
                    int index = control.curPlayerIndex;
                    if (pack.HasField("actionIds"))
                        control.seatList[index].actionIds = pack.GetField<List<int>>("actionIds");
                    if (pack.HasField("privityNumMax"))
                        control.seatList[index].privityNumMax = pack.GetField<int>("privityNumMax");
                    if (pack.HasField("privityNum"))
                        control.seatList[index].privityNum = pack.GetField<int>("privityNum");
                    if (pack.HasField("dailyBoxIds"))
                        control.seatList[index].dailyBoxIds = pack.GetField<List<int>>("dailyBoxIds");
                    if (pack.HasField("dailyBoxStatus"))
                        control.seatList[index].dailyBoxStatus = pack.GetField<List<int>>("dailyBoxStatus");
                    if (pack.HasField("raceMode"))
                        control.seatList[index].raceMode = pack.GetField<int>("raceMode");
                    if (pack.HasField("likeStatus"))
                        control.seatList[index].likeStatus = pack.GetField<bool>("likeStatus");
                    if (pack.HasField("cupidBoxActivCnt"))
                    {
                        control.seatList[index].activeBoxCnt = pack.GetField<int>("cupidBoxActivCnt");
                        // The box count is written both to the seat and to the global player info,
                        // the same two copies that getSeatesData keeps when it parses a full seat
                        // list.
                        Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.active_cupid_box = pack.GetField<int>("cupidBoxActivCnt");
                    }
                    // The room UI is refreshed once, after all present fields have been applied.
                    TheLoveOfCupidControl.Instance.UpdateRoomUi();
                }
            }
            //握手检测
            else if (Sub == Protocol.COUPLERACE_HandShake)
            {
                // The handshake packet carries no fields read here; it only triggers
                // TheLoveOfCupidSend.CheakHandShake.
                TheLoveOfCupidSend.CheakHandShake();
            }
            // 协议-40-1-情侣赛车出现异常
            else if (Sub == Protocol.COUPLERACE_Exception)//协议-情侣赛车出现异常
            {
                SceneGame sceneGame = Singleton<SceneManager>.Instance.CurrentScene;
                // The error box appears only when the current scene's parent is the lover room
                // scene; anywhere else this packet is ignored. Confirming the box calls
                // ExitOnFail.
                if (sceneGame.ParentSceneId == SceneId.TheLoveOfCupid)
                {
                    MsgBox.Show("呜呜呜,网路出现异常了~", MsgBoxType.OK_ONLY, (msg) =>
                    {
                        TheLoveOfCupidControl.Instance.ExitOnFail();
                    });
                }
            }
        }
        // ========== 处理其他协议(进入爱恋房间失败) ==========
        else if (Main == 60 && Sub == 32)
        {
            // This failure packet is outside the couple-race main code. The two flags below limit
            // its handling to the lover room's own enter or create flows, and otherwise it falls
            // through to the final return.
            int rtCode = pack.GetField<int>("rtCode");
            //如果不在进入爱恋房间的流程中，则与协议无关
            if (SceneTheLoveOfCupid.isEnterTeemRoom || SceneTheLoveOfCupid.isCreateTeemRoom)
            {
                //以下为进入房间失败的弹出提示
                switch (rtCode)
                {
                    // Codes 1 to 6 and 8 show fixed text keys. Code 7 shows the opening-time
                    // toast, code 9 passes a literal text as the key, and code 10 shows the
                    // server's rtMsg only when it is non-empty. Other codes show nothing, but
                    // loading is still dismissed.
                    case 1:
                        {
                            Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_1");//TEXT_HALL_ENTER_ROOM_FAILED_1=指定房间不存在
                            break;
                        }
                    case 2:
                        {
                            Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_2");//TEXT_HALL_ENTER_ROOM_FAILED_2=指定房间未开始游戏
                            break;
                        }
                    case 3:
                        {
                            Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_3");//TEXT_HALL_ENTER_ROOM_FAILED_3=已位满
                            break;
                        }
                    case 4:
                        {
                            Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_4");//TEXT_HALL_ENTER_ROOM_FAILED_4=进入房间失败，不满足坐骑等级条件
                            break;
                        }
                    case 5:
                        {
                            Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_5");//TEXT_HALL_ENTER_ROOM_FAILED_5=进入房间失败，不满足荣耀等级条件
                            break;
                        }
                    case 6:
                        {
                            Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_6");//TEXT_HALL_ENTER_ROOM_FAILED_6=已经在房间中
                            break;
                        }
                    case 7:
                        {
                            SceneTheLoveOfCupid.ToastCupidOpenTime();//这个开启时间直接从服务器拿过来
                            break;
                        }
                    case 8:
                        {
                            Toast.MakeKeyText("HALL_ENTER_ROOM_FAILED_8");//房间密码错误
                            break;
                        }
                    case 9:
                        {
                            string tip = "有新的配置更新，无法进入房间";//配置更新了，无法进入
                            Toast.MakeKeyText(tip);
                            break;
                        }
                    case 10:
                        {
                            // rtMsg is read only for code 10, so failure packets with other codes
                            // need not carry it.
                            string serverTip = pack.GetField<string>("rtMsg");
                            if (!string.IsNullOrEmpty(serverTip))
                            {
                                Toast.MakeKeyText(serverTip);
                            }
                            break;
                        }

                }
                // Both branches dismiss the global loading immediately. Only a failed self-created
                // room also calls ExitOnFail, and only when a control exists.
                if (SceneTheLoveOfCupid.isCreateTeemRoom)//自己创建房间失败需要通知另一个人已退出房间
                {
                    if (TheLoveOfCupidControl.Instance)
                    {
                        TheLoveOfCupidControl.Instance.ExitOnFail();
                    }
                    Loading.DismissImmediate(LoadingKey.Global);
                }
                else
                {
                    Loading.DismissImmediate(LoadingKey.Global);
                }
                return true;
			}
        }
        return true;
    }

    /// <summary>
    /// 服务器回应恋爱赛车状态
    /// </summary>
    public static System.Action<int, int, int> callBackCheckNewCupid;

    /// <summary>
    /// Upper bound on the seat slots that getSeatesData probes; the slot fields are named _1
    /// through _6.
    /// </summary>
    const int maxRoomNumber = 6;

    /// <summary>
    /// 清空所有操作
    /// </summary>
    public void ClearAllAction()
    {

    }

    /// <summary>
    /// 获取房间人数数据
    /// </summary>
    /// <param name="pack">包含房间数据的网络包</param>
    /// <returns></returns>
    private static List<RoomMember> getSeatesData(NetModule.NetPacket pack)
    {
        // Builds the member list by probing the named slot fields of the seatList sub-packet in
        // order and skipping absent or null slots. The result is ordered by slot and may hold
        // fewer than six members.
        List<RoomMember> temp = new List<RoomMember>();
        NetModule.NetPacket packData = (NetModule.NetPacket)pack.GetField("seatList");
        int playerNum = pack.GetField<int>("playerNum");
        for (int i = 1; i <= maxRoomNumber; i++)
        {
            // For example, i = 3 gives the field name _3.
            string tempIndex = "_" + i.ToString();

            if (packData.HasField(tempIndex))
            {
                NetModule.NetPacket pkg = (NetModule.NetPacket)packData.GetField(tempIndex);
                if (pkg != null)
                {
                    RoomMember roomMember = new RoomMember();
                    roomMember.serverSeatIndex = pkg.GetField<int>("seatIndex");
                    // Server seat indexes are one-based and client indexes zero-based; seatIndex 3
                    // gives clienSeatIndex 2.
                    roomMember.clienSeatIndex = roomMember.serverSeatIndex - 1;
                    roomMember.isLock = pkg.GetField<bool>("isLock");
                    // Locked seats are marked empty and get no player data, but the heart-related
                    // fields below are still read for them.
                    if (!roomMember.isLock)
                    {
                        BuildPlayerData(pkg, roomMember);
                    }
                    else
                    {
                        roomMember.isEmpty = true;
                    }
                    //***心动
                    roomMember.actionIds = pkg.GetField<List<int>>("actionIds");
                    roomMember.privityNumMax = pkg.GetField<int>("privityNumMax");
                    roomMember.privityNum = pkg.GetField<int>("privityNum");
                    roomMember.dailyBoxIds = pkg.GetField<List<int>>("dailyBoxIds");
                    roomMember.dailyBoxStatus = pkg.GetField<List<int>>("dailyBoxStatus");
                    roomMember.raceMode = pkg.GetField<int>("raceMode");
                    roomMember.likeStatus = pkg.GetField<bool>("likeStatus");

                    // activeBoxCnt counts the statuses equal to 1 or 2; for dailyBoxStatus [0, 1,
                    // 2, 1] it is 3.
                    int count = 0;
                    for(int k =0; k < roomMember.dailyBoxStatus.Count; k++)
                    {
                        if (roomMember.dailyBoxStatus[k] == 1 || roomMember.dailyBoxStatus[k] == 2)
                            count++;
                    }
                    //检测已激活宝箱,后面打开宝箱提供依据
                    roomMember.activeBoxCnt = count;
                    // For locked seats this comparison uses the Player object RoomMember already
                    // holds, because BuildPlayerData did not fill it.
                    if(roomMember.Player.PlayerId ==Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                    {
                        Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.active_cupid_box = roomMember.activeBoxCnt;
                    }
                    temp.Add(roomMember);
                }
            }
        }
        return temp;
    }

    // 构建玩家数据
    private static void BuildPlayerData(NetModule.NetPacket pkg2, RoomMember gameRoomVo)
    {
        // Fills the Player object that the RoomMember already holds, writing through
        // gameRoomVo.Player and its currentCar and guildData without creating them, so RoomMember
        // must supply all three.
        gameRoomVo.Player.PlayerName = pkg2.GetField<string>("playerName");
        gameRoomVo.isReady = pkg2.GetField<bool>("isReady");
        gameRoomVo.Player.PlayerId = pkg2.GetField<int>("playerId");
        gameRoomVo.Player.Sex = pkg2.GetField<int>("playerSex");
        gameRoomVo.Player.currentCar.car_id = pkg2.GetField<int>("carId");
        gameRoomVo.Player.currentCar.equipSuitPartIds = pkg2.GetField<List<int>>("hyun");
        gameRoomVo.Player.currentCar.end_time = pkg2.GetField<int>("carEndTime");
        gameRoomVo.Player.team = (RaceTeam)pkg2.GetField<int>("team");
        gameRoomVo.Player.Glamour = pkg2.GetField<int>("glamour");
        DriverLevelType driveLevel = (DriverLevelType)pkg2.GetField<int>("driverLevel");
        gameRoomVo.Player.OpenedDriverLevel = driveLevel;
        gameRoomVo.Player.guildData.guild_logo = pkg2.GetField<int>("guildLogo"); // 公会勋章
        gameRoomVo.Player.isEquipping = pkg2.GetField<bool>("isEquipping");
        gameRoomVo.Player.VipLevel = pkg2.GetField<int>("vipLevel");
        gameRoomVo.Player.Level = pkg2.GetField<int>("level");
        gameRoomVo.Player.MembershipLevel = pkg2.GetField<int>("memShip");
        // SVIP
        if (pkg2.HasField("nobleGrade"))
            gameRoomVo.Player.SvipGrade = pkg2.GetField<int>("nobleGrade");
        // Optional fields are guarded with HasField and left untouched when missing; the fields
        // without a guard are read unconditionally.
        if (pkg2.HasField("nobleLevel"))
            gameRoomVo.Player.Sviplevel = pkg2.GetField<int>("nobleLevel");
        if (pkg2.HasField("qqVipInfo"))
            gameRoomVo.Player.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(pkg2.GetField<NetModule.NetPacket>("qqVipInfo"));

        gameRoomVo.Player.integral = pkg2.GetField<int>("integral");
        if (pkg2.HasField("avatar"))
            gameRoomVo.Player.Avatar = pkg2.GetField<string>("avatar");
        // isRobot and behaviorId are read untyped, and a null value falls back to false or 0
        // before unboxing.
        if (pkg2.HasField("isRobot"))
            gameRoomVo.Player.IsRobot = (bool)(pkg2.GetField("isRobot") ?? false);
        if (pkg2.HasField("behaviorId"))
            gameRoomVo.Player.RobotId = (int)(pkg2.GetField("behaviorId") ?? 0);

        gameRoomVo.Player.Title = pkg2.GetField<string>("title");
        gameRoomVo.Player.titleGrade = pkg2.GetField<int>("titleGrade");
        gameRoomVo.Player.rankLogo = pkg2.GetField<int>("rankLogo");
        gameRoomVo.Player.ServerId = pkg2.GetField<int>("zoneid");
        gameRoomVo.Player.petId = pkg2.GetField<int>("petId");
        //机器人特殊处理
        if (gameRoomVo.Player.IsRobot)
        {
            // Robots take the local player's server id, which overwrites the zoneid read just
            // above.
            gameRoomVo.Player.ServerId = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.ServerId;
        }
        string appearString = pkg2.GetField<string>("appearString"); // 外观字符串
        // The appearance is applied only when the suit parsed for index 1 has length 21; otherwise
        // the clothes stay as they were. The second parse also writes the suit id back through
        // ref.
        if (Utils.AnalyzeApearStringSuit(appearString, 1).Length == 21)
        {
            gameRoomVo.Player.SetPlayerClothes(Utils.AnalyzeApearStringSuit(appearString, ref gameRoomVo.Player.suitId, gameRoomVo.Player.Sex));
        }
        gameRoomVo.Player.isEquipping = pkg2.GetField<bool>("isEquipping");
    }

    public void StartRace(int coupleRoomId, int roomId, int playerNum, int mapId, List<RoomMember> roomMembers)
    {
        // Seat data and hall settings are written to the shared temporary room data before any
        // scene change, because the race scene is pushed last and finds them there.
        Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas = roomMembers;
        RoomHallVo roomHallVo = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo;
        // The map entry is used only for its lap count.
        MapInfo mapInfo = Singleton<MapConfig>.Instance.GetMap(mapId);
        //场景切换前初始化数据
        roomHallVo.playerNum = playerNum;
        // The room, game and race modes are fixed for every couple race; only the player count,
        // map and laps come from the reply.
        roomHallVo.roomMode = RoomMode.Cupid;
        roomHallVo.gameMode = GameMode.Item;
        roomHallVo.raceMode = RaceMode.CoupleRace;
        roomHallVo.mapId = mapId;
        roomHallVo.mapLap = mapInfo.mapLap;
        // 添加最近聊天好友
        FriendRecently.SaveRecentlyPlayer(roomMembers);
        SceneGame scene = Singleton<SceneManager>.Instance.CurrentScene;
        // If the current scene is a child of the lover room scene, scenes are popped until the
        // lover room scene is on top, so the race is pushed directly above it. From any other
        // scene, the race is pushed on top of whatever is current.
        if (scene.ParentSceneId == SceneId.TheLoveOfCupid)
        {
            while (scene.Id != SceneId.TheLoveOfCupid)
            {
                Singleton<SceneManager>.Instance.PopScene();
                scene = Singleton<SceneManager>.Instance.CurrentScene;
            }
        }
        Singleton<SceneManager>.Instance.AutoPush(SceneId.CommonRace, 0, false);
    }
}
