/*
 * Turns server replies for the qualifying season, bounty, relay and reward-race modules into
 * client data, then notifies whatever listener is registered. Process routes each packet by its
 * main protocol to one of four receive methods, or handles two room-view sub-protocols inline.
 * Each method branches on the sub-protocol, reads named fields, writes them into the shared
 * GlobalData objects or a fresh data object, and then calls the matching delegate on
 * ChampionRaceAction.Instance if one is set. Many replies arrive as parallel lists read by the
 * same index, or as flat item lists cut into records by per-record counts. The Send methods build
 * packets in code with fixed values and pass their bytes to NetManager.GateWay.Read.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceGlobal;
using Glow11;

/// <summary>
/// Network receiver for several race modes. It keeps no state of its own beyond the two cached
/// GlobalData references. Results reach the UI only through the ChampionRaceAction delegates, which
/// are checked for null before each call.
/// </summary>
public class ChampionRaceReceive : IModuleReceive
{
    const int maxRoomNumber = 6;

    /// <summary>
    /// Cached from the GlobalData singleton when the receiver is constructed. Most qualifying
    /// handlers write into this object in place, so listeners read the new values from it after
    /// their callback fires.
    /// </summary>
    private MatchRaceData seasonData = Singleton<GlobalData>.Instance.MathData;
    /// <summary>
    /// Read only by SendIntegral, which adds to the player's current integral.
    /// </summary>
    private PlayerData playerData = Singleton<GlobalData>.Instance.PlayerInfo;
    #region---------------排位赛-
    /// <summary>
    /// 排位赛相关接收
    /// </summary>
    private void QualifyingReceive(NetModule.NetPacket pack, int protocolSub)
    {
        // Season main info. Rank and the season and daily time window are always read. The task
        // and reward part is read only when the reply carries seasonTaskState.
        if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_getSeasonMainInfo)
        {
            // Stored as the raw integer the server sends. It is not mapped through MatchConfig the
            // way lastSeasonRank is below.
            seasonData.SeasonRank = pack.GetField<int>("ranking");

            seasonData.BeginTime = pack.GetField<int>("beginTime");
            seasonData.EndTime = pack.GetField<int>("endTime");
            seasonData.BeginDayTime = pack.GetField<int>("openTime");
            seasonData.EndDayTime = pack.GetField<int>("closeTime");
            if (pack.HasField("seasonTaskState"))
            {
                seasonData.season = pack.GetField<int>("season");
                seasonData.SeasonTaskState = pack.GetField<int>("seasonTaskState");

                // TaskDesc is replaced before the count check below, so an early return still
                // leaves the new descriptions in place.
                seasonData.TaskDesc = pack.GetField<List<string>>("taskDesc");
                List<int> taskProgress = pack.GetField<List<int>>("taskProgress");
                List<int> taskGoal = pack.GetField<List<int>>("taskGoal");
                // The two lists are read by the same index. On a mismatch the handler returns
                // here, which skips TaskProgres, IsNewSeason, the reward list and the
                // OnReqSeasonMainInfo callback. Listeners are then not told about this reply.
                if (taskProgress.Count != taskGoal.Count)
                {
                    D.LogError("taskProgress与taskGoal数量不一致，服务器返回出错");
                    return;
                }
                seasonData.TaskProgres.Clear();
                // The loop length comes from TaskDesc, so taskProgress and taskGoal must hold at
                // least as many entries as TaskDesc. Each pass appends exactly one display string,
                // so TaskProgres ends up the same length as TaskDesc.
                for (int i = 0; i < seasonData.TaskDesc.Count; ++i)
                {
                    string value = string.Empty;
                    // Display rules, checked in order. Progress 0 of goal 1 shows the not-finished
                    // text. Progress at or above the goal (for example 1/1 or 5/5) shows the
                    // finished text. Progress below a goal greater than 1 shows a fraction, so 3
                    // of 5 becomes "3/5". Any other pair, such as a negative progress against goal
                    // 1, logs an error and appends an empty string.
                    if (taskProgress[i] == 0 && taskGoal[i] == 1)
                    {
                        value = Singleton<UIText>.Instance.GetTextValue("GAME_RACE_NOTFINISH");
                    }
                    else if (taskProgress[i] >= taskGoal[i])
                    {
                        value = Singleton<UIText>.Instance.GetTextValue("FirstTaskFinish");
                    }
                    else if (taskProgress[i] < taskGoal[i] && taskGoal[i] > 1)
                    {
                        value = string.Format("{0}/{1}", taskProgress[i], taskGoal[i]);
                    }
                    else
                    {
                        D.LogError("排位赛赛季任务进度显示出现其他情况，赶紧查");
                    }
                    seasonData.TaskProgres.Add(value);
                }

	            // Only the value 1 counts as a new season; any other number is false.
	            seasonData.IsNewSeason = pack.GetField<int>("isNewSeason") == 1;
                // The raw last-season rank is turned into a rank entry through MatchConfig before
                // it is stored.
                seasonData.LastSeasonRank = Singleton<MatchConfig>.Instance.GetSeasonRank(pack.GetField<int>("lastSeasonRank"));

                #region 奖励
                List<NetModule.NetPacket> ItemListPacket = new List<NetModule.NetPacket>();
                // The untyped field is cast straight to a packet list, so itemList must be present
                // and hold sub-packets whenever seasonTaskState is present.
                ItemListPacket = (List<NetModule.NetPacket>)pack.GetField("itemList");

                // Cleared before refilling, so each main-info reply that carries tasks replaces
                // the previous season reward list instead of adding to it.
                seasonData.ItemList.Clear();
                for (int i = 0; i < ItemListPacket.Count; i++)
                {
                    ObtainItemData itemData = new ObtainItemData();
                    itemData.nTemplateId = ItemListPacket[i].GetField<int>("templateId");
                    itemData.nCount = ItemListPacket[i].GetField<int>("count");
                    itemData.nDays = ItemListPacket[i].GetField<int>("validDate");
                    seasonData.ItemList.Add(itemData);
                }
                #endregion
            }
            // Fires on every main-info reply that gets this far, including replies without task
            // data.
            if (ChampionRaceAction.Instance.OnReqSeasonMainInfo != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonMainInfo();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_enterTheSeasonMatch)
        {
            // The result code is only stored. Interpreting it is left to the OnReqSeasonMatch
            // listener.
            seasonData.MatchSeasonResultCode = pack.GetField<int>("result");
            if (ChampionRaceAction.Instance.OnReqSeasonMatch != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonMatch();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_cancelSeasonMatch)
        {
            // Reads the room object from GlobalData again instead of through seasonData.
            ChampionSeasonRoomData roomData = Singleton<GlobalData>.Instance.MathData.QualifyingRoomData;
            // -1 is the room id this code stores when matching is cancelled. The rest of the room
            // data is left as it was.
            roomData.roomId = -1;
            if (ChampionRaceAction.Instance.OnReqSeasonCancel != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonCancel();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_getSeasonHallInfo)
        {
            // Season hall records come as seven parallel lists read by the same index.
            List<int> mapIds = pack.GetField<List<int>>("mapIds");
            List<int> carIds = pack.GetField<List<int>>("carIds");
            List<int> rankings = pack.GetField<List<int>>("rankings");
            List<int> raceTimes = pack.GetField<List<int>>("raceTimes");
            List<int> recordTimes = pack.GetField<List<int>>("recordTimes");
            List<int> addPoints = pack.GetField<List<int>>("addPoints");
            List<int> winnings = pack.GetField<List<int>>("winnings");
            // The array is sized by mapIds, so every other list must have at least that many
            // entries. An empty mapIds gives an empty array, not null.
            ChampionSeasonRecordItem[] recordItemList = new ChampionSeasonRecordItem[mapIds.Count];
            for (int i = 0, len = recordItemList.Length; i < len; i++)
            {
                ChampionSeasonRecordItem item = new ChampionSeasonRecordItem();
                item.mapId = mapIds[i];
                item.carId = carIds[i];
                item.raceRank = rankings[i];
                item.raceTime = raceTimes[i];
                item.raceData = recordTimes[i];
                item.racePoint = addPoints[i];
                item.wonCount = winnings[i];
                recordItemList[i] = item;
            }
            // The whole array is replaced on each reply. SendAddRecordItemPackage reads it back to
            // build a longer copy.
            seasonData.SeasonRecordData = recordItemList;
            if (ChampionRaceAction.Instance.OnReqSeasonRecord != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonRecord();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_getSeasonRankInfo)
        {
            // Rank pages merge into the list already held in SeasonRankData. Earlier pages stay,
            // and the list is not cleared here.
            ChampionSeasonRankData rankData = seasonData.SeasonRankData;
            rankData.startIndex = pack.GetField<int>("start_rank");
            rankData.count = pack.GetField<int>("count");
            rankData.myRank = pack.GetField<int>("role_rank");
            rankData.deltaRank = pack.GetField<int>("rank_up");
            rankData.new_up = pack.GetField<int>("new_up");

            List<int> ids = pack.GetField<List<int>>("ids");
            List<string> names = pack.GetField<List<string>>("names");
            List<int> nobleGrades = null;
            List<int> nobleLevels = null;
            // Noble lists are optional. When absent, each entry gets grade and level 0 in the loop
            // below.
            if (pack.HasField("nobleGrades")) nobleGrades = pack.GetField<List<int>>("nobleGrades");
            if (pack.HasField("nobleLevels")) nobleLevels = pack.GetField<List<int>>("nobleLevels");
            List<int> scores = pack.GetField<List<int>>("scores");
            List<int> ranks = pack.GetField<List<int>>("ranks");

            List<ChampionSeasonRankData.ChampionSeasonRankItem> list = rankData.list;
            // ids drives the loop, so names, ranks, scores and any noble lists present must be at
            // least as long.
            for (int i = 0, len = ids.Count; i < len; i++)
            {
                int playerId = ids[i];
                string playerName = names[i];
                int playerRank = ranks[i];
                int playerScore = scores[i];

                int svipGrade = 0, svipLevel = 0;
                if (nobleGrades != null) svipGrade = nobleGrades[i];
                if (nobleLevels != null) svipLevel = nobleLevels[i];
                // A player already in the list is skipped, not updated, so a repeated page adds
                // nothing and does not refresh scores.
                int index = list.FindIndex(lhs => playerId == lhs.playerId);
                if (index == -1)
                {
                    ChampionSeasonRankData.ChampionSeasonRankItem item = new ChampionSeasonRankData.ChampionSeasonRankItem();
                    // The rank position is the page start plus the offset within the page. For
                    // example, start_rank 20 gives the third entry (i = 2) index 22.
                    item.rankIndex = rankData.startIndex + i;
                    item.playerId = playerId;
                    item.playerName = playerName;
                    item.playerRank = playerRank;
                    item.playerScore = playerScore;
                    item.svipGrade = svipGrade;
                    item.svipLevel = svipLevel;
                    list.Add(item);
                }
            }

            if (ChampionRaceAction.Instance.OnReqSeasonRank != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonRank();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_getSeasonRoomInfo)
        {
            // Room info rebuilds the member array from about twenty parallel lists, all read at
            // the same index per player.
            ChampionSeasonRoomData roomData = Singleton<GlobalData>.Instance.MathData.QualifyingRoomData;
            roomData.roomId = pack.GetField<int>("roomId");
            roomData.mapId = pack.GetField<int>("mapId");
            roomData.carId = pack.GetField<int>("carId");
            List<int> ids = pack.GetField<List<int>>("playerIds");
            List<string> names = pack.GetField<List<string>>("playerNames");
            List<int> isReady = pack.GetField<List<int>>("isLocks");
            List<int> carIds = pack.GetField<List<int>>("carIds");
            List<string> carHyuns = pack.GetField<List<string>>("hyuns");
            List<int> carTimes = pack.GetField<List<int>>("carEndTimes");
            List<int> sexes = pack.GetField<List<int>>("sexs");
            List<int> integrals = pack.GetField<List<int>>("integrals");
            List<int> vipLevels = pack.GetField<List<int>>("vipLevels");
            List<string> appears = pack.GetField<List<string>>("appears");
            List<int> isRobots = pack.GetField<List<int>>("isRobots");
            List<int> levels = pack.GetField<List<int>>("levels");
            List<int> aiLevels = pack.GetField<List<int>>("behaviorIds");
            List<int> guildLogos = pack.GetField<List<int>>("guildLogos");
            List<int> rankLogos = pack.GetField<List<int>>("rankLogos");
            List<int> glamours = pack.GetField<List<int>>("glamours");
            List<int> dirLevels = pack.GetField<List<int>>("driverLevels");
            List<int> zoneIds = pack.GetField<List<int>>("zoneids");
            List<int> mebershipLevels = pack.GetField<List<int>>("memShips");
            List<int> play_petId = pack.GetField<List<int>>("petIds");
            List<int> playerNobleGrades = pack.GetField<List<int>>("nobleGrades");
            List<int> playerNobleLevles = pack.GetField<List<int>>("nobleLevels");
            List<int> playerRanks = pack.GetField<List<int>>("qualifyRanks");
            List<NetModule.NetPacket> vipInfos = null;
            if (pack.HasField("qqVipInfos"))
                vipInfos = pack.GetField<List<NetModule.NetPacket>>("qqVipInfos");
            // playerNum, not any list length, sets the loop count, so every list must hold at
            // least playerNum entries.
            int playerNum = pack.GetField<int>("playerNum");
            // A new array replaces the old one on each reply, so members from an earlier room are
            // dropped.
            roomData.playerList = new RoomMember[playerNum];
            for (int i = 0; i < playerNum; i++)
            {
                RoomMember currMember = new RoomMember();
                // isLocks is stored as the ready flag; only the value 1 counts as ready.
                currMember.isReady = isReady[i] == 1;
                currMember.Player.PlayerId = ids[i];
                currMember.Player.PlayerName = names[i];
                currMember.Player.currentCar = new CarVO(carIds[i]);
                // The suit-part string is '|'-separated with empty pieces dropped, so "12||34"
                // gives two parts, 12 and 34. These fill equipSuitPartIds from index 0, which must
                // be long enough for the parsed count. A non-numeric piece makes int.Parse throw.
                string[] suitPartsStrs = carHyuns[i].Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int index = 0; index < suitPartsStrs.Length; index++)
                {
                    currMember.Player.currentCar.equipSuitPartIds[index] = int.Parse(suitPartsStrs[index]);
                }
                currMember.Player.currentCar.end_time = carTimes[i];
                currMember.Player.Sex = sexes[i];
                currMember.Player.integral = integrals[i];
                currMember.Player.VipLevel = vipLevels[i];
                currMember.Player.SvipGrade = playerNobleGrades[i];
                currMember.Player.Sviplevel = playerNobleLevles[i];
                int sex = currMember.Player.Sex;
                string[] suitStrs = new string[21];
                // The appearance string is decoded by sex, so Sex must be set first. The decoded
                // array is then passed by ref to IdentityClothes, which may change it before
                // SetPlayerClothes applies it.
                suitStrs = Utils.AnalyzeApearStringSuit(appears[i], sex);
                ChangeClothesLogic.IdentityClothes(ref suitStrs);
                currMember.Player.SetPlayerClothes(suitStrs);
                currMember.Player.Level = levels[i];
                currMember.Player.IsRobot = isRobots[i] == 1;
                currMember.Player.RobotId = aiLevels[i];
                currMember.Player.GuildID = guildLogos[i];
                currMember.Player.rankLogo = rankLogos[i];
                currMember.Player.Glamour = glamours[i];
                // The server level is shifted up by one and then clamped into the DriverLevelType
                // range from A to SS. A value outside the range lands on A or SS instead of an
                // undefined enum.
                currMember.Player.OpenedDriverLevel = (DriverLevelType)Mathf.Clamp(dirLevels[i] + 1, (int)DriverLevelType.A, (int)DriverLevelType.SS);
                currMember.Player.ServerId = zoneIds[i];
                currMember.Player.MembershipLevel = mebershipLevels[i];
                currMember.Player.petId = play_petId[i];
                currMember.Player.qualifyRank = playerRanks[i];
                // QQ privilege info is optional for the whole room. When present, it must have an
                // entry for every player.
                if (vipInfos != null)
                {
                    currMember.Player.QqPrivilegesPlayerInfo = QQPrivilegesTools.GetVipInfo(vipInfos[i]);
                }
                roomData.playerList[i] = currMember;
            }
            if (ChampionRaceAction.Instance.OnReqSeasonRoom != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonRoom();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_race_start)
        {
            // No fields are read. The reply only triggers the game-start listener.
            if (ChampionRaceAction.Instance.OnReqSeasonRoomGameStart != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonRoomGameStart();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_getRewardPoolInfo)
        {
            // Ranks and Rewards are parallel arrays, and a reward value is a box id looked up in
            // BoxConfig.
            int[] ranks = pack.GetField<List<int>>("Ranks").ToArray();
            int[] rewards = pack.GetField<List<int>>("Rewards").ToArray();
            List<ChampionSeasonRewardItem> rewardList = new List<ChampionSeasonRewardItem>();
            for (int i = 0, len = rewards.Length; i < len; i++)
            {
                // A reward of 0 or an unknown box id skips that rank. The result can therefore be
                // shorter than Ranks: ranks [1,2,3] with rewards [101,0,103] give two items, for
                // ranks 1 and 3, if both boxes exist.
                if (rewards[i] == 0) continue;
                BoxConfigInfo boxInfo = Singleton<BoxConfig>.Instance.GetBoxInfo(rewards[i]);
                if (boxInfo == null) continue;
                ChampionSeasonRewardItem item = new ChampionSeasonRewardItem();
                item.qualifying = ranks[i];
                // The box's item, count and day lists are copied to arrays, so changing the stored
                // item later does not change BoxConfig.
                item.rewardIds = boxInfo.itemIds.ToArray();
                item.counts = boxInfo.itemValue.ToArray();
                item.days = boxInfo.itemDay.ToArray();
                rewardList.Add(item);
            }
            seasonData.SeasonRewardData = rewardList.ToArray();
            if (ChampionRaceAction.Instance.OnReqSeasonReward != null)
            {
                ChampionRaceAction.Instance.OnReqSeasonReward();
            }
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.qualifying_cur_game_rank)
        {
            // Stores the score and rank from before and after the last game. No listener is
            // called, so readers must fetch these fields themselves later.
            seasonData.beforeScore = pack.GetField<int>("beforeScore");
            seasonData.beforeRank = pack.GetField<int>("beforeRank");
            seasonData.score = pack.GetField<int>("score");
            seasonData.rank = pack.GetField<int>("rank");
            // The flags compare rank numbers directly: a larger number than before sets IsRankUp,
            // a smaller one sets IsRankDown, and an equal rank leaves both false. For example,
            // beforeRank 3 and rank 5 set IsRankUp.
            seasonData.IsRankUp = seasonData.rank > seasonData.beforeRank ? true : false;
            seasonData.IsRankDown = seasonData.rank < seasonData.beforeRank ? true : false;
        }
        else if (protocolSub == (int)NetConstDefine.CarRacingC2WSub.sendRewardRevenue)
        {
            int rtCode = pack.GetField<int>("rtCode");
            // rtCode 0 means the reward was granted. Only then is itemList read and shown through
            // the priority message queue.
            if (rtCode == 0)
            {
                #region 奖励
                List<NetModule.NetPacket> ItemListPacket = new List<NetModule.NetPacket>();
                    ItemListPacket = (List<NetModule.NetPacket>)pack.GetField("itemList");

                List<ObtainItemData> obtainItems = new List<ObtainItemData>();
                for (int i = 0; i < ItemListPacket.Count; i++)
                {
                    ObtainItemData itemData = new ObtainItemData();
                    itemData.nTemplateId = ItemListPacket[i].GetField<int>("templateId");
                    itemData.nCount = ItemListPacket[i].GetField<int>("count");
                    itemData.nDays = ItemListPacket[i].GetField<int>("validDate");
                    obtainItems.Add(itemData);
                }
                // The item list goes to the window queue as a new list, and no season data is
                // changed.
                WindowPriorityMessageQueue.SendItemObtainMessage(obtainItems, string.Empty);
                #endregion
            }
            else
                Toast.Debug("领取失败");

            // Runs on success and on failure, so the loading indicator opened for this request is
            // always closed.
            Loading.DismissSimple();
        }
    }

    #region------------假接收，返回
    //假servr接收添加假数据
    public void SendAddRankItemPackage()
    {
        ChampionSeasonRankData rankData = seasonData.SeasonRankData;
        NetModule.NetPacket pack = new NetModule.NetPacket();
        pack["maintype"] = (int)NetConstDefine.P_Car_Module.car_racing_champion;
        pack["subtype"] = (int)NetConstDefine.CarRacingC2WSub.qualifying_getSeasonRankInfo;
        // The main and sub types are set as the "maintype" and "subtype" fields here, not through
        // protocolMain and protocolSub as SendIntegral does.
        pack["start_rank"] = rankData.startIndex + 1;
        pack["count"] = 1;
        List<int> ids = new List<int>();
        ids.Add(Mathf.CeilToInt(Time.time));
        pack["ids"] = ids;
        List<string> names = new List<string>();
        names.Add("xx");
        pack["names"] = names;
        List<int> scores = new List<int>();
        scores.Add(234234);
        pack["scores"] = scores;
        NetManager.GateWay.Read(pack.ToByteArr());
    }

    /// <summary>
    /// Builds a hall-info packet holding every current record plus one fixed extra entry per
    /// column, then passes it to NetManager.GateWay.Read. If no records exist yet, a single default
    /// record is used first. So 3 stored records produce a 4-entry packet, and each call grows the
    /// list by one if the packet reaches QualifyingReceive.
    /// </summary>
    public void SendAddRecordItemPackage()
    {
        ChampionSeasonRecordItem[] recordList = seasonData.SeasonRecordData;
        if (recordList == null)
        {
            recordList = new ChampionSeasonRecordItem[1];
            recordList[0] = new ChampionSeasonRecordItem();
        }
        NetModule.NetPacket pack = new NetModule.NetPacket();
        pack["maintype"] = (int)NetConstDefine.P_Car_Module.car_racing_champion;
        pack["subtype"] = (int)NetConstDefine.CarRacingC2WSub.qualifying_getSeasonHallInfo;
        List<int> mapIds = new List<int>();
        for (int i = 0, len = recordList.Length; i < len; i++)
        {
            mapIds.Add(recordList[i].mapId);
        }
        // The extra entry is appended after the loop, so it is always last in every column, and
        // the columns stay aligned by index.
        mapIds.Add(1);
        pack["mapIds"] = mapIds;
        List<int> carIds = new List<int>();
        for (int i = 0, len = recordList.Length; i < len; i++)
        {
            carIds.Add(recordList[i].carId);
        }
        carIds.Add(520);
        pack["carIds"] = carIds;
        List<int> rankings = new List<int>();
        for (int i = 0, len = recordList.Length; i < len; i++)
        {
            rankings.Add(recordList[i].raceRank);
        }
        rankings.Add(1);
        pack["rankings"] = rankings;
        List<int> raceTimes = new List<int>();
        for (int i = 0, len = recordList.Length; i < len; i++)
        {
            raceTimes.Add(recordList[i].raceTime);
        }
        raceTimes.Add(345345345);
        pack["raceTimes"] = raceTimes;
        List<int> recordTimes = new List<int>();
        for (int i = 0, len = recordList.Length; i < len; i++)
        {
            recordTimes.Add(recordList[i].raceData);
        }
        recordTimes.Add(34234234);
        pack["recordTimes"] = recordTimes;
        List<int> addPoints = new List<int>();
        for (int i = 0, len = recordList.Length; i < len; i++)
        {
            addPoints.Add(recordList[i].racePoint);
        }
        addPoints.Add(32);
        pack["addPoints"] = addPoints;
        List<int> winnings = new List<int>();
        for (int i = 0, len = recordList.Length; i < len; i++)
        {
            winnings.Add(recordList[i].wonCount);
        }
        winnings.Add(1);
        pack["winnings"] = winnings;
        NetManager.GateWay.Read(pack.ToByteArr());
    }

    public void SendSeasonCancel()
    {
        // A cancel packet needs no fields; the cancel branch only resets roomId and calls its
        // listener.
        NetModule.NetPacket pack = new NetModule.NetPacket();
        pack["maintype"] = (int)NetConstDefine.P_Car_Module.car_racing_champion;
        pack["subtype"] = (int)NetConstDefine.CarRacingC2WSub.qualifying_cancelSeasonMatch;
        NetManager.GateWay.Read(pack.ToByteArr());
    }
    /// <summary>
    /// Builds and reads two packets in order. The first sets integral to the player's current
    /// integral plus 100. The second repeats the current season rank and time window.
    /// </summary>
    public void SendIntegral()
    {
        NetModule.NetPacket pack2 = new NetModule.NetPacket();
        pack2["integral"] = playerData.integral + 100;
        pack2.protocolMain = (int)NetConstDefine.P_Main_Module.PlayerBuy;
        pack2.protocolSub = (int)NetConstDefine.PlayerBuyC2WSub.UpdateIntegral;
        NetManager.GateWay.Read(pack2.ToByteArr());

        // This main-info packet has no seasonTaskState, so only the rank and time part of the
        // main-info branch applies, and OnReqSeasonMainInfo still fires.
        NetModule.NetPacket pack = new NetModule.NetPacket();
        pack.protocolMain = (int)NetConstDefine.P_Car_Module.car_racing_champion;
        pack.protocolSub = (int)NetConstDefine.CarRacingC2WSub.qualifying_getSeasonMainInfo;
        pack["ranking"] = seasonData.SeasonRank;
        pack["beginTime"] = seasonData.BeginTime;
        pack["endTime"] = seasonData.EndTime;
        pack["openTime"] = seasonData.BeginDayTime;
        pack["closeTime"] = seasonData.EndDayTime;
        NetManager.GateWay.Read(pack.ToByteArr());
    }
    #endregion

    #endregion

    #region--------------赏金赛
    /// <summary>
    /// 赏金赛相关接收
    /// </summary>
    /// <param name="pack"></param>
    private void BountyRaceReceive(NetModule.NetPacket pack, int protocolSub)
    {
        if (protocolSub == (int)NetConstDefine.BountyRaceC2WSub.enterBountyRace)
        {
            // Status is passed to the listener unchanged; the inline comment marks 1 as success.
            int _nRetCode = pack.GetField<int>("status");/*是否成功，如果成功为1*/
            if (ChampionRaceAction.Instance.OnResponseJoinBountyRace != null)
            {
                ChampionRaceAction.Instance.OnResponseJoinBountyRace(_nRetCode);
            }
        }
        else if (protocolSub == (int)NetConstDefine.BountyRaceC2WSub.getBountyRaceInfo)
        {
            // A new data object is built on every reply and handed to the listener only. Nothing
            // is stored in GlobalData.
            BountyRaceReceiveData _data = new BountyRaceReceiveData();
            _data.costDiamond = pack.GetField<int>("CostDiamond");/*赏金赛奖励钻石*/
            _data.costStamina = pack.GetField<int>("CostHealth");/*消耗体力值*/
            _data.carId = pack.GetField<int>("CarId");/*玩家赛车轮胎ID*/
            _data.raceTime = pack.GetField<int>("RaceTimes");/*玩家已完成赛赛数(现在查询永远是0，应该为玩家已完成赏金赛场数)*/
            _data.maxRaceTime = pack.GetField<int>("MaxRaceTimes");/*最大赏金赛场数*/
            _data.remainSec = pack.GetField<int>("RemainSec");/*倒计时时间（秒）*/
            _data.raceStautus = pack.GetField<int>("RaceStatus");

            if (ChampionRaceAction.Instance.OnResponseBountyRaceInfo != null)
            {
                ChampionRaceAction.Instance.OnResponseBountyRaceInfo(_data);
            }
        }
    }
    #endregion

    #region--------------接力赛
    /// <summary>
    /// 接力赛
    /// </summary>
    /// <param name="pack"></param>
    private void RelayRaceReceive(NetModule.NetPacket pack, int protocolSub)
    {
        if (protocolSub == (int)NetConstDefine.RelayRaceC2WSub.createRelayRace)/*创建接力赛*/
        {
            RelayItemReceiveData _data = new RelayItemReceiveData();
            // A create reply carries no creator id, so the relay is keyed by the local player's
            // id. That matches the own-relay lookup in the list branch.
            _data.relayId = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
            _data.isJoined = false;
            _data.mapId = pack.GetField<int>("map_id");
            _data.mapLap = pack.GetField<int>("total_laps");
            _data.curLap = pack.GetField<int>("curr_laps");/*当前完成圈数*/
            _data.rewardCount = pack.GetField<int>("rewards");/*获得物品数量*/
            _data.remainSec = pack.GetField<int>("remain_sec");/*接力赛倒计时时间（秒）*/
            if (ChampionRaceAction.Instance.OnResponseRelayRaceCreate != null)
            {
                ChampionRaceAction.Instance.OnResponseRelayRaceCreate(_data);
            }
        }
        else if (protocolSub == (int)NetConstDefine.RelayRaceC2WSub.getRelayRaceList)/*接力赛接力列表*/
        {
            RelayListReceiveData _allData = new RelayListReceiveData();
            // is_create is read as a bool, while the per-item status below is read as an int and
            // mapped with 0 as false.
            _allData.isCreate = pack.GetField<bool>("is_create");
            _allData.list = new List<RelayItemReceiveData>();
            List<NetModule.NetPacket> _listPack = pack.GetField<List<NetModule.NetPacket>>("race_list");
            for (int i = 0; i < _listPack.Count; ++i)
            {
                RelayItemReceiveData _data = new RelayItemReceiveData();
                _data.relayId = _listPack[i].GetField<int>("creater_id");/*创建玩家的id*/
                _data.creatorName = _listPack[i].GetField<string>("creater_name");/*创建玩家的名字*/
                _data.isJoined = _listPack[i].GetField<int>("status") == 0 ? false : true;/*是否已经参加*/
                _data.mapId = _listPack[i].GetField<int>("map_id");/*地图ID*/
                _data.mapLap = _listPack[i].GetField<int>("total_laps");/*总需圈数*/
                _data.curLap = _listPack[i].GetField<int>("curr_laps");/*当前已完成圈数*/
                _data.remainSec = _listPack[i].GetField<int>("remain_sec");/*倒计时剩余时间（秒）*/
                _allData.list.Add(_data);
            }
            // The relays are sorted on a copy in ascending order of remaining seconds, then the
            // local player's own relay is moved to the front. For example, remainSec 300 (own), 60
            // and 120 end up in the order own, 60, 120.
            var simpleList = new List<RelayItemReceiveData>(_allData.list);
            simpleList.Sort((lhs, rhs) => lhs.remainSec - rhs.remainSec);
            // Only the first match is moved, so with duplicate creator ids any later entries stay
            // in sorted position.
            var findItem = simpleList.Find(lhs => lhs.relayId == Singleton<GlobalData>.Instance.PlayerInfo.PlayerId);
            if (findItem != null)
            {
                simpleList.Remove(findItem);
                simpleList.Insert(0, findItem);
            }
            _allData.list = simpleList;
            if (ChampionRaceAction.Instance.OnResponseRelayRaceList != null)
            {
                ChampionRaceAction.Instance.OnResponseRelayRaceList(_allData);
            }
        }
        else if (protocolSub == (int)NetConstDefine.RelayRaceC2WSub.joinRelayRace)/*加入接力赛*/
        {
            RelayRobotListReceiveData _data = new RelayRobotListReceiveData();
            _data.createrId = pack.GetField<int>("creater_id");/*参与的接力赛ID*/
            _data.result = pack.GetField<int>("result");/*是否成功加入*/
            if (ChampionRaceAction.Instance.OnResponseRelayJoinRace != null)
            {
                ChampionRaceAction.Instance.OnResponseRelayJoinRace(_data);
            }
        }
        else if (protocolSub == (int)NetConstDefine.RelayRaceC2WSub.submitRelayRaceScore)/*提交接力赛*/
        {
            // The result code is passed through; the inline comment gives 0 as error and 1 as
            // success.
            int _nRetCode = pack.GetField<int>("result");/*0错误1成功*/
            if (ChampionRaceAction.Instance.OnResponseRelaySubmitScore != null)
            {
                ChampionRaceAction.Instance.OnResponseRelaySubmitScore(_nRetCode);
            }
        }
        else if (protocolSub == (int)NetConstDefine.RelayRaceC2WSub.getRelayRaceRankList)/*接力赛排行榜*/
        {
            List<RelayRankItem> _list = new List<RelayRankItem>();
            // Each rank row is its own sub-packet, so no parallel-list length rule applies here.
            List<NetModule.NetPacket> _listPack = pack.GetField<List<NetModule.NetPacket>>("rank_list");
            for (int i = 0; i < _listPack.Count; ++i)
            {
                RelayRankItem _item = new RelayRankItem();
                _item.rank = _listPack[i].GetField<int>("ranking");
                _item.svipGrade = _listPack[i].GetField<int>("nobleGrade");
                _item.svipLevel = _listPack[i].GetField<int>("nobleLevel");
                _item.playerId = _listPack[i].GetField<int>("playerId");
                _item.playerName = _listPack[i].GetField<string>("playerName");
                _item.score = _listPack[i].GetField<int>("score");

                _list.Add(_item);
            }
            if (ChampionRaceAction.Instance.OnResponseRelayRankList != null)
            {
                ChampionRaceAction.Instance.OnResponseRelayRankList(_list);
            }
        }
        else if (protocolSub == (int)NetConstDefine.RelayRaceC2WSub.getRelayRaceArticle)/*接力赛规则*/
        {
            RelayHelpConfig _helpData = new RelayHelpConfig();
            _helpData.VIPLevel = pack.GetField<int>("VIPLevel");
            _helpData.TotalLaps = pack.GetField<int>("TotalLaps");
            _helpData.MaxCreateTimes = pack.GetField<int>("MaxCreateTimes");
            _helpData.NeedDiamond = pack.GetField<int>("NeedDiamond");

            _helpData.MaxPlayRace = pack.GetField<int>("MaxPlayRace");
            _helpData.MaxRaceTime = pack.GetField<int>("MaxRaceTime");
            // CreatReward is a ';'-separated list of "id:count" pairs, so "1001:2;1002:5" gives
            // rewards [1001,1002] and counts [2,5]. A piece without ':' or with a non-number makes
            // the indexing or int.Parse throw, and then the help data is never stored and no
            // listener runs. An empty string also gives one empty piece.
            string _reward = pack.GetField<string>("CreatReward");
            string[] _eachReward = _reward.Split(';');
            _helpData.creator_rewards = new int[_eachReward.Length];
            _helpData.creator_rewardCounts = new int[_eachReward.Length];
            for (int i = 0, _length = _eachReward.Length; i < _length; ++i)
            {
                string[] _rewardItem = _eachReward[i].Split(':');
                _helpData.creator_rewards[i] = int.Parse(_rewardItem[0]);
                _helpData.creator_rewardCounts[i] = int.Parse(_rewardItem[1]);
            }

            // Each string in rewardList is one joiner tier in the same "id:count;id:count" format,
            // which gives jagged arrays with one row per tier.
            List<string> _rewards2 = pack.GetField<List<string>>("rewardList");
            _helpData.joiner_rewards = new int[_rewards2.Count][];
            _helpData.joiner_rewardCounts = new int[_rewards2.Count][];
            for (int i = 0, _length = _rewards2.Count; i < _length; ++i)
            {
                string _reward2 = _rewards2[i];
                string[] _eachReward2 = _reward2.Split(';');
                _helpData.joiner_rewards[i] = new int[_eachReward2.Length];
                _helpData.joiner_rewardCounts[i] = new int[_eachReward2.Length];
                for (int j = 0, _jLength = _eachReward2.Length; j < _jLength; ++j)
                {
                    string[] _rewardItem2 = _eachReward2[j].Split(':');
                    _helpData.joiner_rewards[i][j] = int.Parse(_rewardItem2[0]);
                    _helpData.joiner_rewardCounts[i][j] = int.Parse(_rewardItem2[1]);
                }
            }
            // The parsed rules are stored in GlobalData before the listener is told, so the stored
            // copy and the one passed on are the same object.
            Singleton<GlobalData>.Instance.MathData.RelayHelpData = _helpData;

            if (ChampionRaceAction.Instance.OnResponseRelayHelpConfig != null)
            {
                ChampionRaceAction.Instance.OnResponseRelayHelpConfig(_helpData);
            }
        }
        else if (protocolSub == (int)NetConstDefine.RelayRaceC2WSub.r_err)
        {
            // The error branch closes the loading indicator first, then lets MatchRaceData show
            // the message for the return code.
            Loading.DismissSimple();
            int _nRetCode = pack.GetField<int>("rtCode");
            MatchRaceData.ShowErrorTips(_nRetCode);
        }
    }

    #endregion

    #region--------------出场赏金赛

    private void ShipRaceReceive(NetModule.NetPacket pack, int protocolSub)
    {
        // Manual and automatic score submits share one handler and fill the same fields.
        if ((int)NetConstDefine.ShipRaceC2WSub.r_submitRace == protocolSub ||
            (int)NetConstDefine.ShipRaceC2WSub.automatic_submitRace == protocolSub)
        {
            bool _isAuto = protocolSub == (int)NetConstDefine.ShipRaceC2WSub.automatic_submitRace;
            // The shared RaceScoreData object is written in place. OnChampionshipSubmitScoreOK
            // takes no argument, so listeners read the scores from GlobalData.
            var _data = Singleton<GlobalData>.Instance.RaceScoreData;
            _data.RaceMode = pack.GetField<int>("race_mode");
            _data.new_ranking = pack.GetField<int>("new_ranking");
            _data.old_ranking = pack.GetField<int>("old_ranking");
            _data.old_score = pack.GetField<int>("old_score");
            _data.server_best_Score = pack.GetField<int>("best_score");
            _data.rank_last_score = pack.GetField<int>("rank_last_score");
            _data.add_ranking = pack.GetField<int>("add_ranking");
            _data.add_score = pack.GetField<int>("add_score");
            if (ChampionRaceAction.Instance.OnChampionshipSubmitScoreOK != null)
            {
                ChampionRaceAction.Instance.OnChampionshipSubmitScoreOK();
            }
        }
        else if (((int)NetConstDefine.ShipRaceC2WSub.r_getRankInfo == protocolSub))
        {
            ShipRankInfoReceiveData _rankInfo = new ShipRankInfoReceiveData();
            _rankInfo.raceMode = pack.GetField<int>("race_mode");
            _rankInfo.mapId = pack.GetField<int>("map_id");
            _rankInfo.mapLap = pack.GetField<int>("map_lap");
            _rankInfo.ranking = pack.GetField<int>("ranking");
            _rankInfo.waitrewardsCount = pack.GetField<int>("waitrewards_count");
            // Item ids, amounts and limits are kept as the server's lists, not as arrays.
            _rankInfo.itemIds = pack.GetField<List<int>>("item_ids");
            _rankInfo.amounts = pack.GetField<List<int>>("amounts");
            _rankInfo.limits = pack.GetField<List<int>>("limits");
            if (ChampionRaceAction.Instance.OnResponseRankInfo != null)
            {
                ChampionRaceAction.Instance.OnResponseRankInfo(_rankInfo);
            }
        }
        else if ((int)NetConstDefine.ShipRaceC2WSub.r_getGameCounts == protocolSub)
        {
            // Game records come as parallel per-record lists plus flat item lists. read_count sets
            // the number of records, so each per-record list must hold at least that many entries.
            int _counts = pack.GetField<int>("read_count");
            List<int> _raceModeList = pack.GetField<List<int>>("raceModes");
            List<int> _rewardIdList = pack.GetField<List<int>>("rewardsIds");
            List<int> _rankingList = pack.GetField<List<int>>("rankings");
            List<int> _scoreList = pack.GetField<List<int>>("scores");
            List<string> _dateList = pack.GetField<List<string>>("game_dates");
            List<int> _rewardAmountList = pack.GetField<List<int>>("rewardsCounts");
            List<int> _itemIdList = pack.GetField<List<int>>("item_ids");
            List<int> _amountList = pack.GetField<List<int>>("amounts");
            List<int> _limitList = pack.GetField<List<int>>("limits");
            List<int> _flagList = pack.GetField<List<int>>("flags");
            // Cursor into the flat item_ids and amounts lists, carried across records. With
            // rewardsCounts [2,1] and item_ids [a,b,c], record 0 takes a and b and record 1 takes
            // c. The flat lists must therefore be at least as long as the sum of the counts.
            int _curIndex = 0;

            List<RaceRecordInfo> _infoList = new List<RaceRecordInfo>(_counts);
            for (int i = 0; i < _counts; ++i)
            {
                RaceRecordInfo _info = new RaceRecordInfo();
                _info.RaceMode = _raceModeList[i];
                _info.RewardId = _rewardIdList[i];
                _info.Rank = _rankingList[i];
                _info.Score = _scoreList[i];
                _info.Date = _dateList[i];
                // Any flag other than 0 marks the reward as already collected.
                _info.hasGotReward = _flagList[i] == 0 ? false : true;
                int _counter = _rewardAmountList[i];
                List<int> _itemIds = new List<int>(_counter);
                List<int> _amounts = new List<int>(_counter);
                // A count of 0 or less adds no items and leaves the cursor where it is.
                while (_counter-- > 0)
                {
                    _itemIds.Add(_itemIdList[_curIndex]);
                    _amounts.Add(_amountList[_curIndex]);
                    _curIndex++;
                }
                _info.itemIds = _itemIds;
                _info.itemAmounts = _amounts;
                _infoList.Add(_info);
            }

            if (ChampionRaceAction.Instance.OnResponseCountsRewardsInfo != null)
            {
                ChampionRaceAction.Instance.OnResponseCountsRewardsInfo(_infoList);
            }
        }
        else if ((int)NetConstDefine.ShipRaceC2WSub.r_getRobotList == protocolSub)
        {
            List<RobotVoReceiveData> _robotList = new List<RobotVoReceiveData>();
            List<NetModule.NetPacket> _robotListPack = pack.GetField<List<NetModule.NetPacket>>("robotList");
            for (int i = 0; i < _robotListPack.Count; ++i)
            {
                // Each robot is decoded on its own by AnalyzeRobotItem, in server order.
                RobotVoReceiveData _data = AnalyzeRobotItem(_robotListPack[i]);
                _robotList.Add(_data);
            }
            if (ChampionRaceAction.Instance.OnResponseRobotList != null)
            {
                ChampionRaceAction.Instance.OnResponseRobotList(_robotList);
            }
        }
        else if ((int)NetConstDefine.ShipRaceC2WSub.r_start == protocolSub)
        {
            // Here the result is read as a bool, unlike the int result codes in the other
            // branches.
            bool _isOk = pack.GetField<bool>("result");
            if (ChampionRaceAction.Instance.OnRequestStartRaceOk != null)
            {
                ChampionRaceAction.Instance.OnRequestStartRaceOk(_isOk);
            }
        }
        else if ((int)NetConstDefine.ShipRaceC2WSub.r_getRewards == protocolSub)
        {
            int _retCode = pack.GetField<int>("result");
            // The remaining count of rewards waiting to be collected is passed along with the
            // result code.
            int _remainCount = pack.GetField<int>("waitrewards_count");
            if (ChampionRaceAction.Instance.OnResponseRewardsInfo != null)
            {
                ChampionRaceAction.Instance.OnResponseRewardsInfo(_retCode, _remainCount);
            }
        }
        else if ((int)NetConstDefine.ShipRaceC2WSub.r_getRankRewards == protocolSub)
        {
            // Rank rewards use the same flat layout: rewardsCounts[i] consecutive entries in
            // item_ids, amounts and limits belong to range i, and _cIndex walks through them
            // across ranges.
            List<int> _rankStarts = pack.GetField<List<int>>("start_ranks");
            List<int> _rankEnds = pack.GetField<List<int>>("end_ranks");
            List<int> _rewardcouts = pack.GetField<List<int>>("rewardsCounts");
            List<int> _itemsId = pack.GetField<List<int>>("item_ids");
            List<int> _amounts = pack.GetField<List<int>>("amounts");
            List<int> _limits = pack.GetField<List<int>>("limits");
            List<ChampionShipRewardData> _rewardsData = new List<ChampionShipRewardData>();
            int _cIndex = 0;
            for (int i = 0; i < _rankStarts.Count; ++i)
            {
                ChampionShipRewardData _reward = new ChampionShipRewardData();
                RankRange _range = new RankRange();
                _range.StartPoint = _rankStarts[i];
                _range.EndPoint = _rankEnds[i];
                // A range whose start and end are both 0 or less is moved to 9999999, so it sorts
                // after every real range.
                if (_range.StartPoint <= 0 && _range.EndPoint <= 0)
                {
                    _range.StartPoint = _range.EndPoint = 9999999;
                }
                _reward.Range = _range;
                int _curCount = _rewardcouts[i];
                _reward.RewardCounts = _rewardcouts[i];
                _reward.ItemIds = new int[_curCount];
                _reward.ItemAmounts = new int[_curCount];
                _reward.ItemLimits = new int[_curCount];
                for (int j = 0; j < _curCount; ++j)
                {
                    _reward.ItemIds[j] = _itemsId[_cIndex];
                    _reward.ItemAmounts[j] = _amounts[_cIndex];
                    _reward.ItemLimits[j] = _limits[_cIndex];
                    _cIndex++;
                }
                _rewardsData.Add(_reward);
            }
            // Sorted ascending by start rank through SortRewardListItem and stored. This branch
            // calls no listener, so readers pick up ChampionShipRewards from GlobalData.
            _rewardsData.Sort(SortRewardListItem);
            Singleton<GlobalData>.Instance.MathData.ChampionShipRewards = _rewardsData.ToArray();
        }
        else if ((int)NetConstDefine.ShipRaceC2WSub.r_getActivityCounts == protocolSub)
        {
            // Activity counters are turned into arrays, stored in GlobalData and then passed to
            // the listener.
            RANK_ResponseAllMessageVO _rankData = new RANK_ResponseAllMessageVO();
            _rankData.relay_race_creates = pack.GetField<List<int>>("relay_race_creates").ToArray();
            _rankData.relay_race_joins = pack.GetField<List<int>>("relay_race_joins").ToArray();
            _rankData.reward_races = pack.GetField<List<int>>("reward_races").ToArray();
            _rankData.rank_rank = pack.GetField<int>("rank_rank");
            _rankData.pk_race_creates = pack.GetField<List<int>>("pk_race_creates").ToArray();
            _rankData.pk_race_joins = pack.GetField<List<int>>("pk_race_joins").ToArray();
            _rankData.is_specials = pack.GetField<List<int>>("is_specials").ToArray();
            Singleton<GlobalData>.Instance.MathData.allMessageVO = _rankData;

            if (ChampionRaceAction.Instance.OnResponseAllMessage != null)
            {
                ChampionRaceAction.Instance.OnResponseAllMessage(_rankData);
            }
        }
    }
    #endregion

    #region --------------通用----
    /// <summary>
    /// Dispatches on the main protocol and always returns true, whether or not any branch matched.
    /// A packet from another module is therefore still reported as handled.
    /// </summary>
    public bool Process(NetModule.NetPacket pack)
    {
        int mainProtoType = pack.protocolMain;
        int subProtoType = pack.protocolSub;
        if (mainProtoType == (int)NetConstDefine.P_Car_Module.RewardRace)
        {
            ShipRaceReceive(pack, subProtoType);
        }
        else if (mainProtoType == (int)NetConstDefine.P_Car_Module.car_racing_champion)
        {
            QualifyingReceive(pack, subProtoType);
        }
        else if (mainProtoType == (int)NetConstDefine.P_Car_Module.RelayRace)
        {
            RelayRaceReceive(pack, subProtoType);
        }
        else if (mainProtoType == (int)NetConstDefine.P_Car_Module.BountyRace)
        {
            BountyRaceReceive(pack, subProtoType);
        }
        else if (mainProtoType == (int)NetConstDefine.ViewRaceC2WSub.P_Race_Module)
        {
            if (subProtoType == (int)NetConstDefine.ViewRaceC2WSub.bountyRaceAllReady)
            {
                if (ChampionRaceAction.Instance.OnResponseBountyRaceAllReady!= null)
                {
                    ChampionRaceAction.Instance.OnResponseBountyRaceAllReady(true);
                }
            }
            else  if (subProtoType == (int)NetConstDefine.ViewRaceC2WSub.getRoomInfo)
            {
                RoomData _outData;
                RoomHallVo _outMyData;
                // RoomHallReceive fills both out values from the packet; only the room data goes
                // to the bounty player-list listener.
                RoomHallReceive.getEnterRoomInfo(pack, out _outData, out _outMyData);
                /*多人匹配赏金赛房间相关信息*/
                if (ChampionRaceAction.Instance.OnResponseBountyRacePlayerList != null)
                {
                    ChampionRaceAction.Instance.OnResponseBountyRacePlayerList(_outData);
                }
            }
        }
        return true;
    }
    #endregion

    /// <summary>
    /// Hands off to ChampionRaceAction, which owns the delegates that every handler here invokes.
    /// </summary>
    public void ClearAllAction()
    {
        ChampionRaceAction.Instance.ClearActions();
    }

    /// <summary>
    /// Builds a robot entry from one sub-packet. Clothes are decoded from the appearance string by
    /// sex, so sex is read first. The car gets only its id set, and every other CarVO field keeps
    /// its constructor default.
    /// </summary>
    RobotVoReceiveData AnalyzeRobotItem(NetModule.NetPacket pack)
    {
        RobotVoReceiveData _data = new RobotVoReceiveData();
        _data.PlayerId = pack.GetField<int>("playerId");
        _data.RobotId = pack.GetField<int>("robotId");
        _data.PlayerName = pack.GetField<string>("playerName");
        _data.Sex = pack.GetField<int>("sex");
        _data.Clothes = Utils.AnalyzeApearStringSuitDriver(pack.GetField<string>("appearString"), _data.Sex);

        CarVO _carData = new CarVO();
        _carData.car_id = pack.GetField<int>("carId");
        _data.TheCarVo = _carData;
        return _data;
    }
    /// <summary>
    /// Returns whether SuitConfig reports the id as a suit.
    /// </summary>
    bool checkItemIsSuit(int _suitId)
    {
        bool _isSuit = false;
        if (Singleton<SuitConfig>.Instance.IsSuit(_suitId))
        {
            _isSuit = true;
        }
        return _isSuit;
    }
    /// <summary>
    /// Returns whether the template id is a key in LbodyConfig's definition table.
    /// </summary>
    bool checkItemIsLbody(int _templateId)
    {
        bool _isLbody = false;
        if (LbodyConfig.GetInstance().m_Defines.ContainsKey(_templateId))
        {
            _isLbody = true;
        }
        return _isLbody;
    }

    /// <summary>
    /// Comparison for List.Sort. Nulls sort first; otherwise entries go in ascending order of range
    /// start, so start 1 comes before start 11 and the 9999999 catch-all range comes last.
    /// </summary>
    static int SortRewardListItem(ChampionShipRewardData lhs, ChampionShipRewardData rhs)
    {
        if (lhs == null)
        {
            if (rhs == null)
            {
                // null == null
                return 0;
            }
            else
            {
                // null<x
                return -1;
            }
        }

        if (rhs == null)
        {
            // x>null
            return 1;
        }
        else
        {
            return lhs.Range.StartPoint - rhs.Range.StartPoint;
        }
    }
}
