/*
 * Keeps the client-side state for championship races and the server traffic behind it. Init
 * registers the champion window prefabs in ThePrefabList and hooks the pairing and settle
 * notifications. The Req* methods send one request each, copy the response into public fields, and
 * then run the caller's callback. A pair notification fills the opponents and room seats and
 * raises OnRecMakePairk. GoToRace then copies the room players into the shared room data and
 * pushes the race scene. A settle notification fills the rewards and raises OnRecRaceSettle, after
 * which ShowRewardWindows and ShowMatchWindow choose which windows to show from raceIndex and
 * those reward lists.
 */
using CarLogic;
using CarRaceGlobal;
using NetModule;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using test;

public class ChampionShipData : IData
{
     /// <summary>
     /// Caps the race message queue in EnquueRaceMessage and bounds the rivals slot loop in
     /// OnMakePairNotify; it is also the first threshold in the debug minRanks array.
     /// </summary>
     public const int CHAMPIONRACEINFO_MAX_COUNT = 32;
    /// <summary>
    /// Number of opponent entries DebugSetFight builds, one per round, with raceIndex 1 to 10.
    /// </summary>
    public const int CHMAPIONRACE_ROUND_MAX_COUNT = 10;
    //半决赛比赛index
    public const int CHAMPIONRACE_SEMI_RACEINDEX = 4;
    /// <summary>
    /// 季军决赛比赛ID
    /// </summary>
    public const int CHAMPIONRACE_3dFinal_RACEINDEX = 5;
    //决赛比赛ID
    public const int CHAMPIONRACE_Final_RACEINDEX = 6;
    public const float CHAMPIONRACE_WAITING_TIME = 3.0f;
    //禁的资源加载这里了
    public GameObjectCollection ThePrefabList = new GameObjectCollection();
    public ChampionRaceNetVo InfoData;
    /// <summary>
    /// Stays -1 until ReqRaceEntry reads showTimeRaceId, so FastPeriodOfRace only has text once a
    /// race with that id is present in EnableRaces.
    /// </summary>
    private int showTimeRaceId = -1;
    /// <summary>
    /// 赛事数据
    /// </summary>
    public string FastPeriodOfRace
    {
        get
        {
            // The race is looked up by id in the list last stored by ReqRaceEntry.
            ChampionRaceNetVo vo = GetRaceInfo(showTimeRaceId);
            if (vo == null)
            {
                return string.Empty;
            }
            // The result is the race's time span, the localized open word, a line break and then
            // the remark, for example "20:00-21:00 <open text>\n<remark>".
            return string.Format("{0} " + Singleton<UIText>.Instance.GetTextValue("开启") + "\n{1}", vo.Time, vo.remark);
        }
    }
    //当前开启的比赛
    public ChampionRaceNetVo[] EnableRaces
    {
        // Replaced as a whole array by each ReqRaceEntry response, not merged with the earlier
        // one.
        get;
        set;
    }
    public ChampionTaskNetVo[] GetTasks
    {
        get;
        set;
    }
    public int TodayRewardedState
    {
        get;
        set;
    }
    public int RewardTaskFreshTimes
    {
        get;
        set;
    }
    /// <summary>
    /// Paging cursor for race reports: the id of the last report received, sent as reportId so the
    /// next ReqRaceInfo continues after it; set to 0 by a reset request or by Release.
    /// </summary>
    public int raceReportId = 0;
    /// <summary>
    /// Bounded first-in first-out queue; EnquueRaceMessage keeps at most CHAMPIONRACEINFO_MAX_COUNT
    /// entries by dropping the oldest.
    /// </summary>
    private LinkedList<ChampionRaceMessageVo> _RaceMessage = new LinkedList<ChampionRaceMessageVo>();

    public LinkedList<ChampionRaceMessageVo> RaceMessage
    {
        get
        {
            return _RaceMessage;
        }
    }

    public bool ExchangeUnreaded = false;
    public bool ChampionTaskHadReward
    {
        // Scans the shared champion task list and returns true at the first quest in the Complete
        // state; an empty list gives false.
        get
        {
            TaskListData TaskData = TaskListData.Data;
            List<QuestData> ItemList = TaskData.ChampionTaskList;
            for (int i = 0; i < ItemList.Count; ++i)
            {
                QuestData One = ItemList[i];
                if (One.status == (int)QuestState.Complete)//可领取
                {
                    return true;
                }
            }

            return false;
        }
    }
    /// <summary>
    /// GoToRace copies raceIndex into this, so IsNewRound stays false until a later pair
    /// notification brings a different raceIndex.
    /// </summary>
    public int raceOldIndex = -1;
    public int raceIndex = -1;
    /// <summary>
    /// These fields start at -1 and OnMakePairNotify overwrites only the ones present in a packet,
    /// so values from an earlier notification survive when a later one omits them.
    /// </summary>
    public int minScore = -1;
    public int roomId = -1;
    public int playerNum = -1;
    public int mapId = -1;
    public int curScore = -1;
    public int curRank = -1;
    public int MatchState = -1;
    /// <summary>
    /// One entry per rivals slot, including placeholder entries for slots the packet lacks, so
    /// position i matches field "_" + (i + 1).
    /// </summary>
    public List<ChampionNetOpponentVo> ChampionOpponents = new List<ChampionNetOpponentVo>();
    /// <summary>
    /// Every seat in the current race room as sent in seatList, the local player included; GoToRace
    /// turns each one into a RoomMember.
    /// </summary>
    public List<PlayerData> ChampionGameRoomPlayers = new List<PlayerData>();
    public bool IsMatching = false;
    public int[] minRanks = null;
    public bool IsGaming = false;
    /// <summary>
    /// Recomputed on each settle and set to false by ResetRaceState, although a fresh instance
    /// starts it as true.
    /// </summary>
    public bool IsDictRank = true;
    public int gameOverRank = -1;
    public List<ItemNetVo> gameOverRewards = new List<ItemNetVo>();
    public List<ItemNetVo> gameOverSpecialRewards = new List<ItemNetVo>();
    public List<ItemNetVo> firstWinReward = new List<ItemNetVo>();
    /// <summary>
    /// Page size sent as count by ReqRank; rankBegin is the start_rank value sent with it.
    /// </summary>
    public int rankPageCount = 10;
    /// <summary>
    /// ReqRank appends to this list and does not clear it, so a caller starting a fresh ranking
    /// must empty it and set rankBegin itself.
    /// </summary>
    public List<RankItemVo> rankList = new List<RankItemVo>();
    public int rankBegin = 0;
    public int startRankIndex = 0;
    public int rankCount = 0;
    public int myRank = 0;
    public int rankUp = 0;
    /// <summary>
    /// Career records cached per race id by ReqCareerRecord; settle and Release clear it so records
    /// are fetched again after a race.
    /// </summary>
    public Dictionary<int, List<ChampionNetRecordVo>> RaceRecords = new Dictionary<int, List<ChampionNetRecordVo>>();
    /// <summary>
    /// Raised at the end of OnMakePairNotify, after all pairing fields and lists are updated.
    /// </summary>
    public event Action OnRecMakePairk;
    /// <summary>
    /// Raised at the end of OnChampionSettle, after rewards and flags are updated and IsGaming is
    /// false.
    /// </summary>
    public event Action OnRecRaceSettle;
    public ChampionNetOpponentVo SelftFight
    {
        get
        {
            // Builds a new wrapper around the local player on every read; only playerData is set,
            // so raceIndex and winFlag keep their defaults.
            int selfId = PlayerData.Data.PlayerId;
            return new ChampionNetOpponentVo() { playerData = PlayerData.Data };
        }
    }

    public ChampionNetOpponentVo OpponentFight
    {
        get
        {
            // Takes the first room player whose id is not the local one and then finds the
            // opponent entry with that id; with no other player, otherId stays -1, the search
            // normally finds nothing, and a debug box is shown before null is returned.
            int otherId = -1;
            int selfId = PlayerData.Data.PlayerId;
            foreach (PlayerData player in ChampionGameRoomPlayers)
            {
                if (selfId != player.PlayerId)
                {
                    otherId = player.PlayerId;
                    break;
                }
            }
            ChampionNetOpponentVo m_fightVo = ChampionOpponents.Find(lhs => { return lhs.playerData.PlayerId == otherId; });
            if (m_fightVo == null)
            {
                MsgBox.ShowDebug("比赛房间中找不到自己");
            }

            return m_fightVo;
        }
    }

    public bool IsNewRound
    {
        get
        {
            // True only when a pair notification has moved raceIndex away from the index GoToRace
            // last recorded and its rtCode was 0.
            return raceOldIndex != raceIndex && MatchState == 0;
        }
    }

    public bool Is1Race
    {
        get
        {
            return raceIndex == 1;
        }
    }

    public bool IsSemiFinalRace
    {
        get
        {
            return raceIndex == CHAMPIONRACE_SEMI_RACEINDEX;
        }
    }

    public bool Is3dFinalRace
    {
        get
        {
            return raceIndex == CHAMPIONRACE_3dFinal_RACEINDEX;
        }
    }

    public bool IsFinalRace
    {
        get
        {
            //特殊决赛轮为最后一轮
            return raceIndex == CHAMPIONRACE_Final_RACEINDEX;
        }
    }

    public int NormalRoundCount
    {
        get
        {
            // The count is one more than the minimum-rank thresholds; the four-entry debug array
            // gives 5, and a null array gives 1.
            if (minRanks == null) return 1;
            return minRanks.Length + 1;
        }
    }

    public bool HasChampionReward
    {
        get
        {
            // The normal and special reward lists are filled only by settle or the debug setters
            // and are cleared by GoToRace and ResetRaceState.
            return gameOverRewards.Count > 0;
        }
    }

    public bool IsChampion
    {
        get
        {
            return gameOverRank == 1;
        }
    }

    public bool Is3dChampion
    {
        get
        {
            return gameOverRank == 3;
        }
    }

    public List<ItemNetVo> ShareItems
    {
        get
        {
            // Returns a new list each call, normal rewards first and special rewards after them.
            List<ItemNetVo> items = new List<ItemNetVo>();
            items.AddRange(gameOverRewards);
            items.AddRange(gameOverSpecialRewards);
            return items;
        }
    }

    public bool HasChampionSpecialReward
    {
        get
        {
            return gameOverSpecialRewards.Count > 0;
        }
    }

    public static ChampionShipData Data
    {
        get
        {
            // Static accessor for the single instance held by the global data singleton.
            return Singleton<CarRaceGlobal.GlobalData>.Instance.TheChampionShipData;
        }
    }

    public void InitNet()
    {
        // All three handlers share the champion main protocol and differ only in sub-protocol;
        // Init calls this after the prefabs are registered.
        NetManager.GateWay.OnNotify((int)EnumMainProtocol.MP_Race_Champion_9_9,
             (int)EnumRaceChampionProtocol.CSPID_CHAMPION_MAKE_PAIR_NOTIFY,
             OnMakePairNotify);

        NetManager.GateWay.OnNotify((int)EnumMainProtocol.MP_Race_Champion_9_9,
             (int)EnumRaceChampionProtocol.CSPID_CHAMPION_SETTLE_NOTIFY,
             OnChampionSettle);

        NetManager.GateWay.OnNotify((int)EnumMainProtocol.MP_Race_Champion_9_9,
     (int)(EnumRaceChampionProtocol.CSPID_CHAMPION_WAGER_RESULT_NOTIFY),
     OnChampionWagerResult);
    }

    public void ReleaseNet()
    {

    }

    #region broadcast

    private void OnMakePairNotify(NetPacket pack)
    {
        // rtCode is read unconditionally into MatchState; every other field below is optional and
        // read only when present.
        MatchState = pack.GetField<int>("rtCode");
        if (pack.HasField("raceIndex", "DEFAULT")) raceIndex = pack.GetField<int>("raceIndex");
        if (pack.HasField("minScore", "DEFAULT")) minScore = pack.GetField<int>("minScore");
        if (pack.HasField("roomId", "DEFAULT")) roomId = pack.GetField<int>("roomId");
        if (pack.HasField("playerNum", "DEFAULT")) playerNum = pack.GetField<int>("playerNum");
        if (pack.HasField("mapId", "DEFAULT")) mapId = pack.GetField<int>("mapId");
        if (pack.HasField("curRank", "DEFAULT")) curRank = pack.GetField<int>("curRank");
        if (pack.HasField("curScore", "DEFAULT")) curScore = pack.GetField<int>("curScore");
        // The rivals loop below reads minRanks.Length, so minRanks must already be set by this
        // packet or an earlier one before rivals can be parsed.
        if (pack.HasField("minRank", "DEFAULT")) minRanks = pack.GetField<int[]>("minRank");
        if (pack.HasField("rivals", "DEFAULT"))
        {
            ChampionOpponents.Clear();
            NetPacket opponentsPkt = pack.GetField<NetPacket>("rivals");
            // Runs i from 0 to CHAMPIONRACEINFO_MAX_COUNT inclusive, which probes fields "_1"
            // through "_33".
            for (int i = 0; i <= CHAMPIONRACEINFO_MAX_COUNT; ++i)
            {
                ChampionNetOpponentVo opponentInfo = new ChampionNetOpponentVo();
                int minRankNum = minRanks.Length;

                // Slots past the end of minRanks keep the default minRank of a new opponent
                // object.
                if (i >= 0 && i < minRankNum)
                {
                    opponentInfo.minRank = minRanks[i];
                }

                string FiledName = "_" + (i + 1);
                if (!opponentsPkt.HasField(FiledName, "DEFAULT"))
                {
                    // A missing slot still adds a placeholder carrying only minRank, which keeps
                    // list positions in step with slot numbers for GetMinRank.
                    ChampionOpponents.Add(opponentInfo); continue;
                }
                NetPacket oppoent = opponentsPkt.GetField<NetPacket>(FiledName);
                opponentInfo.raceIndex = oppoent.GetField<int>("raceIndex");
                opponentInfo.winFlag = oppoent.GetField<int>("winFlag");
                // The raw server flag is replaced by its AniWinFlag translation before it is
                // stored.
                opponentInfo.winFlag = AniWinFlag(opponentInfo.winFlag);//状态的差异：0丢失 1胜利 -1尚未开始
                opponentInfo.playerData.PlayerId = oppoent.GetField<int>("playerId");
                opponentInfo.playerData.PlayerName = oppoent.GetField<string>("playerName");
                opponentInfo.playerData.Avatar = oppoent.GetField<string>("avatar");
                opponentInfo.playerData.Sex = oppoent.GetField<int>("playerSex");
                // The privilege grade, level and QQ VIP info are optional per rival; when absent
                // they keep the defaults of the new PlayerData.
                if (oppoent.HasField("nobleGrade", "DEFAULT"))
                    opponentInfo.playerData.SvipGrade = oppoent.GetField<int>("nobleGrade");
                if (oppoent.HasField("nobleLevel", "DEFAULT"))
                    opponentInfo.playerData.Sviplevel = oppoent.GetField<int>("nobleLevel");
                if (oppoent.HasField("qqVipInfo", "DEFAULT"))
                {
                    opponentInfo.playerData.QqPrivilegesPlayerInfo =
                        QQPrivilegesTools.GetVipInfo(oppoent.GetField<NetPacket>("qqVipInfo"));
                }
                ChampionOpponents.Add(opponentInfo);
            }
        }

        if (pack.HasField("seatList", "DEFAULT"))
        {
            ChampionGameRoomPlayers.Clear();
            NetPacket seatPkt = pack.GetField<NetPacket>("seatList");
            // Reads seat fields "_" + i from EnumRankIndex.Index1 up to and including playerNum,
            // so playerNum must be current, from this packet or a previous one.
            for (int i = (int)EnumRankIndex.Index1, n = playerNum; i <= n; ++i)
            {
                NetPacket player = seatPkt.GetField<NetPacket>("_" + i);
                PlayerData playerData = new PlayerData();
                playerData.BuildPlayerData(player);
                ChampionGameRoomPlayers.Add(playerData);
            }
        }

        // Set only after all fields and lists are filled, so the event handlers see the complete
        // new room.
        IsGaming = true;
        if (OnRecMakePairk != null) OnRecMakePairk();
    }

    private void OnChampionSettle(NetPacket pack)
    {
        gameOverRank = pack.GetField<int>("rank");
        // The settle rank also becomes the current rank shown elsewhere.
        curRank = gameOverRank;//排名
        int race = pack.GetField<int>("raceIndex");//比赛index
        int role = pack.GetField<int>("winFlag");//胜负:0输1赢
                                                 //查询当前的积分位置
        if (pack.HasField("score", "DEFAULT")) curScore = pack.GetField<int>("score");
        // itemId, value and day are parallel arrays: index i of each forms one reward, and the
        // loop length comes from itemIds.
        int[] itemIds = pack.GetField<int[]>("itemId");
        int[] values = pack.GetField<int[]>("value");
        int[] days = pack.GetField<int[]>("day");
        gameOverRewards.Clear();
        for (int i = 0, n = itemIds.Length; i < n; ++i)
        {
            ItemNetVo vo = new ItemNetVo();
            vo.id = itemIds[i];
            vo.count = values[i];
            vo.days = days[i];
            gameOverRewards.Add(vo);
        }

        // The special rewards use a second set of parallel arrays, read the same way.
        int[] specialItemIds = pack.GetField<int[]>("specialItemId");
        int[] specialValues = pack.GetField<int[]>("specialValue");
        int[] specialDays = pack.GetField<int[]>("specialDay");
        gameOverSpecialRewards.Clear();
        for (int i = 0, n = specialItemIds.Length; i < n; ++i)
        {
            ItemNetVo vo = new ItemNetVo();
            vo.id = specialItemIds[i];
            vo.count = specialValues[i];
            vo.days = specialDays[i];
            gameOverSpecialRewards.Add(vo);
        }

        // Writes the settled result into the stored opponent entry for that race so history views
        // show it; when no entry has that raceIndex the result is dropped.
        ChampionNetOpponentVo otherResult = GetOtherHistory(race);
        if (otherResult != null)
            otherResult.winFlag = AniWinFlag(role);
        // For example, race 4 with rank 1 and winFlag 1 gives true, while race 6 or a rank of 2
        // gives false.
        IsDictRank = race != CHAMPIONRACE_3dFinal_RACEINDEX
            && race != CHAMPIONRACE_Final_RACEINDEX
            && gameOverRank == 1 //EnumRankIndex.Index1
            && (role == 0 || role == 1);//EnumWinFlag.Lost or EnumWinFlag.Win

        // Clears the cached career records so the next ReqCareerRecord fetches them again.
        RaceRecords.Clear();
        IsGaming = false;
        if (OnRecRaceSettle != null)
            OnRecRaceSettle();
    }

    private void OnChampionWagerResult(NetPacket pack)
    {

    }

    #endregion

    #region CTS

    //获赛事列表
    public void ReqRaceEntry(Action cb)
    {
        // The request has no fields; the response carries parallel per-race arrays indexed the
        // same way as raceIds.
        NetPacket pkt = new NetPacket();

        NetManager.GateWay.Request(pkt,
             (int)EnumMainProtocol.MP_Race_Champion_9_9,
             (int)EnumRaceChampionProtocol.CSPID_CHAMPION_INFO_C_REQUEST,
             (int)EnumRaceChampionProtocol.CSPID_CHAMPION_INFO_C_RESPONSE,
             (NetPacket recPkg) =>
             {
                 int[] raceIds = recPkg.GetField<int[]>("raceIds");
                 int[] starts = recPkg.GetField<int[]>("raceOpenTimes");
                 int[] durations = recPkg.GetField<int[]>("raceDurations");
                 int[] raceOpenStates = recPkg.GetField<int[]>("raceOpenState");
                 int[] raceStates = recPkg.GetField<int[]>("raceStatus");
                 string[] picUrl = recPkg.GetField<string[]>("racePicUrl");
                 int[] isShowName = recPkg.GetField<int[]>("isShowRank");

                 // Task and shop red-point values are read here but only the reward state, refresh
                 // count and showTimeRaceId are kept.
                 TodayRewardedState = recPkg.GetField<int>("rewardState");
                 RewardTaskFreshTimes = recPkg.GetField<int>("rewardTaskFreshTimes");
                 int taskRedPoint = recPkg.GetField<int>("taskRedPoint");
                 int shopRedPoint = recPkg.GetField<int>("shopRedPoint");
                 showTimeRaceId = recPkg.GetField<int>("showTimeRaceId");
                 var raceStartDates = recPkg.GetField<string[]>("raceStartDates");
                 var raceEndDates = recPkg.GetField<string[]>("raceEndDates");
                 int length = raceIds.Length;
                 ChampionRaceNetVo[] races = new ChampionRaceNetVo[length];
                 for (int i = 0; i < length; ++i)
                 {
                     ChampionRaceNetVo one = new ChampionRaceNetVo();
                     one.raceId = raceIds[i];
                     long startTime = starts[i];
                     // The end time is the open time plus the duration; both go through
                     // Utils.GetHourMin with a two-digit pattern, so hour 9 and minute 5 render as
                     // "09:05" and Time becomes for example "09:05-10:35".
                     long endTime = startTime + durations[i];
                     string start = Utils.GetHourMin(startTime, "{0:D2}:{1:D2}");
                     string end = Utils.GetHourMin(endTime, "{0:D2}:{1:D2}");
                     one.starTimes = starts[i];
                     one.Time = string.Format("{0}-{1}", start, end);
                     one.raceState = raceStates[i];
                     one.picUrl = picUrl[i];
                     one.raceOpenState = raceOpenStates[i];
                     // The flag is true only when the server sends exactly 1.
                     one.isShowRank = isShowName[i] == 1;
                     string sDate = raceStartDates[i];
                     string eDate = raceEndDates[i];
                     // RaceRecords aside, RaceDate becomes "start-end" only when both date strings
                     // are non-empty; if either one is empty, RaceDate is the empty string.
                     if (!string.IsNullOrEmpty(sDate) & !string.IsNullOrEmpty(eDate))
                     {
                         one.RaceDate = string.Format("{0}-{1}", sDate, eDate);
                     }
                     else
                     {
                         one.RaceDate = string.Empty;
                     }
                     races[i] = one;
                 }

                 // Assigned only after the whole array is built, so readers never see a partly
                 // filled list.
                 EnableRaces = races;

                 if (cb != null) cb();
                 return true;
             }
              );
    }

    //获赛事状态
    public void ReqRaceInfo(ChampionRaceNetVo vo, bool reset, Action cb)
    {
        int raceId = vo.raceId;
        // A reset starts paging from report id 0; otherwise the request continues after the last
        // report already received.
        if (reset) raceReportId = 0;
        int reportId = raceReportId;
        NetPacket pkt = new NetPacket();
        pkt.SetField("raceId", raceId);
        pkt.SetField("reportId", reportId);
        NetManager.GateWay.Request(pkt,
            (int)EnumMainProtocol.MP_Race_Champion_9_9,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_REPORT_C_REQUEST,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_REPORT_C_RESPONSE,
            (NetPacket recPkg) =>
            {
                // isOpen is read but not stored; the wait count and champion count are written
                // straight into the passed race object.
                bool isRaceOpen = recPkg.GetField<bool>("isOpen");  //true开启，false未开启
                vo.waitNum = recPkg.GetField<int>("waitNum");     //匹配玩家数量
                vo.campionNum = recPkg.GetField<int>("campionNum");  //历届冠军数量
                int[] ids = recPkg.GetField<int[]>("reportIds");
                string[] playernames = recPkg.GetField<string[]>("reportRoleNames");
                string[] contents = recPkg.GetField<string[]>("reportContents");
                int length = ids.Length;
                if (length > 0)
                {
                    // The last id in the batch becomes the cursor before the messages are queued.
                    raceReportId = ids[length - 1];
                }
                for (int i = 0; i < length; ++i)
                {
                    ChampionRaceMessageVo m = new ChampionRaceMessageVo();
                    m.messageId = ids[i];
                    m.playerName = playernames[i];
                    m.content = contents[i];
                    // Each report goes through the bounded queue, so only the most recent
                    // CHAMPIONRACEINFO_MAX_COUNT messages remain.
                    EnquueRaceMessage(m);
                }
                if (cb != null) cb();
                return true;
            }
        );
        // The loading indicator is dismissed right after the request is sent, not when the
        // response arrives.
        Loading.DismissSimple();
    }

    //请求加入比赛
    public void ReqJoin(int raceId, Action<bool> cb)
    {
        // Set before the request so the matching state holds during the round trip; the response
        // then replaces it with the real outcome.
        IsMatching = true;
        NetPacket pkt = new NetPacket();
        pkt.SetField("raceId", raceId);
        NetManager.GateWay.Request(pkt,
            (int)EnumMainProtocol.MP_Race_Champion_9_9,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_JOIN_C_REQUEST,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_JOIN_C_RESPONSE,
            (NetPacket recPkg) =>
            {
                int rtCode = recPkg.GetField<int>("rtCode");//Enum_RaceChampion_ResultCode
                switch (rtCode)
                {
                    case (int)Enum_RaceChampion_ResultCode.ERCRC_RACE_SHIP_SUCCESS://0
                        break;
                    case (int)Enum_RaceChampion_ResultCode.ERCRC_RACE_SHIP_NOT_OPEN://1
                        // Not-open and level-too-low codes show the same toast text; success and
                        // unknown codes show nothing.
                        Toast.MakeKeyText("尚未开启，敬请期待");
                        break;
                    case (int)Enum_RaceChampion_ResultCode.ERCRC_RACE_SHIP_COST_NOT_ENOUGH://2
                        Toast.MakeKeyText("消耗物不足");
                        break;
                    case (int)Enum_RaceChampion_ResultCode.ERCRC_RACE_SHIP_LEVEL_NOT_ENOUGH://3
                        Toast.MakeKeyText("尚未开启，敬请期待");
                        break;
                    default:
                        break;
                }

                // IsMatching stays true only for the success code, and the callback receives the
                // same value.
                IsMatching = rtCode == (int)Enum_RaceChampion_ResultCode.ERCRC_RACE_SHIP_SUCCESS;
                if (cb != null) cb(IsMatching);
                return true;
            }
             );


    }

    public void ReqCancelJoin(int raceId, Action cb)
    {
        // The callback runs and IsMatching is cleared before the request is sent, without waiting
        // for the server's reply.
        if (cb != null) cb();
        NetPacket pkt = new NetPacket();
        pkt.SetField("raceId", raceId);
        IsMatching = false;
        NetManager.GateWay.Request(pkt,
            (int)EnumMainProtocol.MP_Race_Champion_9_9,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_CANCEL_JOIN_C_REQUEST,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_CANCEL_JOIN_C_RESPONSE,
            (NetPacket recPkg) =>
             {
                 int rtCode = recPkg.GetField<int>("rtCode");//Enum_RaceChampion_ResultCode
                 return true;
             }
             );
    }

    //加入匹配
    public void ReqRaceMatch(int raceId, Action<int> cb)
    {
        // This response only yields rtCode for the callback; opponents, seats and the map arrive
        // through OnMakePairNotify.
        NetPacket pkt = new NetPacket();
        pkt.SetField("raceId", raceId);

        NetManager.GateWay.Request(pkt,
            (int)EnumMainProtocol.MP_Race_Champion_9_9,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_MAKE_PAIR_C_REQUEST,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_MAKE_PAIR_C_RESPONSE,
            (NetPacket recPkg) =>
            {
                int rtCode = recPkg.GetField<int>("rtCode");//Enum_RaceChampion_ResultCode
                if (cb != null) cb(rtCode);
                return true;//启动响应流程
            }
             );

        Loading.DismissSimple();
    }

    public void ReqTodayReward(Action cb)
    {
        NetPacket pkt = new NetPacket();

        NetManager.GateWay.Request(pkt,
            (int)EnumMainProtocol.MP_Race_Champion_9_9,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_REWARD_C_REQUEST,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_REWARD_C_RESPONSE,
            (NetPacket recPkg) =>
            {
                // Each response replaces the whole first-win reward list, and an item's timeLeft
                // is stored in its days field.
                firstWinReward.Clear();
                int result = recPkg.GetField<int>("result");
                NetPacket[] items = recPkg.GetField<NetPacket[]>("itemList");
                for (int i = 0, n = items.Length; i < n; ++i)
                {
                    NetPacket item = items[i];
                    int templateId = item.GetField<int>("templateId");
                    int count = item.GetField<int>("count");
                    int timeLeft = item.GetField<int>("timeLeft");
                    ItemNetVo vo = new ItemNetVo();
                    vo.id = templateId;
                    vo.count = count;
                    vo.days = timeLeft;
                    firstWinReward.Add(vo);
                }

                if (cb != null) cb();
                return true;
            }
        );
    }

    public void ReqRank(int raceId, bool reset, Action cb)
    {
        NetPacket pack = new NetPacket();
        // Sends the current rankBegin and rankPageCount; the caller advances rankBegin between
        // pages.
        pack.SetField("start_rank", rankBegin);
        pack.SetField("count", rankPageCount);
        pack.SetField("raceId", raceId);

        NetManager.GateWay.Request(pack,
            (int)EnumMainProtocol.MP_Race_Champion_9_9,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_RANK_C_REQUEST,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_RANK_C_RESPONSE,
            (NetPacket recPkg) =>
             {
                 startRankIndex = recPkg.GetField<int>("start_rank");
                 rankCount = recPkg.GetField<int>("count");
                 myRank = recPkg.GetField<int>("role_rank");
                 rankUp = recPkg.GetField<int>("rank_up");
                 var oIds = recPkg.GetField<List<int>>("ids");
                 var oNames = recPkg.GetField<List<string>>("names");
                 var oScores = recPkg.GetField<List<int>>("scores");
                 for (int i = 0, n = oIds.Count; i < n; ++i)
                 {
                     int playerId = oIds[i];
                     string playerName = oNames[i];
                     int score = oScores[i];
                     RankItemVo vo = new RankItemVo();
                     // Rank positions count up from the returned start_rank; with start_rank 10,
                     // the third entry gets rankIndex 12.
                     vo.rankIndex = startRankIndex + i;
                     vo.rankPlayerId = playerId;
                     vo.rankPlayerName = playerName;
                     vo.rankScore = score;
                     rankList.Add(vo);
                 }
                 if (cb != null)
                     cb();
                 return true;
             }
              );
    }

    public void ReqCareerRecord(int id, Action cb)
    {
        // A non-empty cached list answers at once with the callback and no request; a missing or
        // empty entry falls through to the server.
        if (RaceRecords.ContainsKey(id))
        {
            List<ChampionNetRecordVo> list = RaceRecords[id];
            if (list.Count > 0)
            {
                if (cb != null)
                    cb();
                return;
            }
        }
        NetPacket pkt = new NetPacket();
        pkt.SetField("raceId", id);
        NetManager.GateWay.Request(pkt,
            (int)EnumMainProtocol.MP_Race_Champion_9_9,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_SET_ROLE_RECORD_C_REQUEST,
            (int)EnumRaceChampionProtocol.CSPID_CHAMPION_SET_ROLE_RECORD_C_RESPONSE,
            (NetPacket recPkg) =>
             {
                 int[] timestamps = recPkg.GetField<int[]>("timestamp");
                 int[] types = recPkg.GetField<int[]>("type");
                 int[] canshus = recPkg.GetField<int[]>("param");
                 for (int i = 0, n = timestamps.Length; i < n; ++i)
                 {
                     ChampionNetRecordVo vo = new ChampionNetRecordVo();
                     vo.raceIndex = id;
                     vo.timestamp = timestamps[i];
                     vo.type = types[i];
                     vo.param = canshus[i];
                     // The list for a race is created on its first record, so an empty response
                     // leaves no entry and the next call requests again.
                     if (!RaceRecords.ContainsKey(id))
                     {
                         RaceRecords.Add(id, new List<ChampionNetRecordVo>());
                     }
                     RaceRecords[id].Add(vo);
                 }
                 if (cb != null)
                     cb();
                 return true;
             }
              );
    }

    #endregion

    public virtual void Init()
    {
        // Pairs each champion window type with its prefab path; ThePrefabList.Set must run before
        // any window lookup by type.
        Hashtable hash = GameObjectCollection.Hash(
        typeof(UIChampionRace), "Assets/RawResources/ResUIPrefabs/Champion/ChampionRace",
        typeof(UIChampionRaceInfo), "Assets/RawResources/ResUIPrefabs/Champion/ChampionRaceInfo",
        typeof(UIChampionTaskWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionTaskWindow",
        typeof(UIChampionMatchNormalWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionMatchNormal",
        typeof(UIChampionFightWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionFightWindow",
        typeof(UIChampionMatchFinalWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionMatchFinalWindow",
        typeof(UIChampionMatchSemiFinalWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionMatchSemiFinalWindow",
        typeof(UIChampionRaceMatchSuccessWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionRaceMatchSuccess",
        typeof(UIChampionRaceNormalResultWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionRaceResultWindow",
        typeof(UIChampionSpecialResultWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionRaceSpecialResultWindow",
        typeof(UIChampionRaceRankWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionRaceShipRank",
        typeof(UIChampionCareerWindow), "Assets/RawResources/ResUIPrefabs/Champion/ChampionCareerWindow"
       );
        ThePrefabList.Set(hash);
        InitNet();
    }

    public virtual void Release()
    {
        // Release unloads the prefabs, drops the report cursor, info and cached records, then
        // resets the race state.
        ThePrefabList.Clear();
        raceReportId = 0;
        InfoData = null;
        RaceRecords.Clear();
        ResetRaceState();
        ReleaseNet();
    }

    public void ResetRaceState()
    {
        ChampionOpponents.Clear();
        ChampionGameRoomPlayers.Clear();
        gameOverRewards.Clear();
        gameOverSpecialRewards.Clear();
        IsGaming = false;
        raceOldIndex = -1;
        raceIndex = -1;
        roomId = -1;
        MatchState = -1;
        IsDictRank = false;
        IsMatching = false;
        ThePrefabList.Destory<UIChampionMatchNormalWindow>();
        ThePrefabList.Destory<UIChampionMatchSemiFinalWindow>();
        ThePrefabList.Destory<UIChampionMatchFinalWindow>();
        ThePrefabList.Destory<UIChampionFightWindow>();
        ThePrefabList.Destory<UIChampionRaceNormalResultWindow>();
        ThePrefabList.Destory<UIChampionRaceMatchSuccessWindow>();
    }

    public int RaceMessageCount()
    {
        return RaceMessage.Count;
    }

    public void EnquueRaceMessage(ChampionRaceMessageVo vo)
    {
        // When the queue is full the oldest message is removed first, so adding a 33rd entry drops
        // the first one.
        if (RaceMessage.Count >= CHAMPIONRACEINFO_MAX_COUNT)
            DequeuerRaceMessage();

        _RaceMessage.AddLast(vo);
    }

    public ChampionRaceMessageVo DequeuerRaceMessage()
    {
        // Returns null on an empty queue; otherwise it removes the oldest entry and returns it.
        if (_RaceMessage.Count <= 0)
            return null;

        LinkedListNode<ChampionRaceMessageVo> eachNode = _RaceMessage.First;

        if (eachNode == null)
            return null;

        _RaceMessage.RemoveFirst();
        return eachNode.Value;
    }

    /// <summary>
    /// 跳转到对战房间
    /// </summary>
    public void GoToRace()
    {
        // Copies the paired room into the shared temporary room data; mapId must already hold a
        // map that MapConfig knows, because its lap count is read here.
        List<PlayerData> player = ChampionGameRoomPlayers;
        RoomHallVo vo = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo;
        var mapInfo = Singleton<MapConfig>.Instance.GetMap(mapId);
        vo.playerNum = player.Count;
        vo.roomMode = RoomMode.Single;
        vo.gameMode = GameMode.Speed;
        vo.raceMode = RaceMode.ChampionRace;
        vo.mapId = mapId;
        vo.mapLap = mapInfo.mapLap;


        List<RoomMember> members = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.seatDatas;
        // The shared seat list is rebuilt from scratch, one member per room player, in room order.
        members.Clear();
        for (int i = 0, n = player.Count; i < n; ++i)
        {
            RoomMember member = new RoomMember();
            member.Player = player[i];
            members.Add(member);
        }

        // Recording the index here makes IsNewRound false until the next pairing, and rewards are
        // cleared so the coming settle starts empty.
        raceOldIndex = raceIndex;
        gameOverRewards.Clear();
        gameOverSpecialRewards.Clear();
        IsMatching = false;
        // The room data must be in place before the race scene is pushed.
        Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData.roomData = vo;
        //创建比赛

        Singleton<SceneManager>.Instance.AutoPush(SceneId.CommonRace, 0);
    }

    //冠军赛赛事title
    public string GetResultTitle(int id)
    {
        // Returns the achievement text of the title config row, or an empty string when there is
        // no row, which makes ShowResultQueue skip that id.
        ChampionTitleCfgVo vo = TableReader.GetInfo<ChampionTitleCfgVo>(id);
        if (vo == null) return string.Empty;
        return vo.achievement;
    }

    public void ShowResultQueue(params int[] ps)
    {
        float delay = 0f;
        for (int i = 0, n = ps.Length; i < n; ++i)
        {
            string str = GetResultTitle(ps[i]);
            if (string.IsNullOrEmpty(str)) continue;
            // Each title that has text is queued 0.5 s after the previous one, and titles with no
            // config are skipped without adding any delay. The toast itself shows the title text.
            Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate ()
            {
                Toast.MakeText(str, 2);
            }, delay);
            delay += 0.5f;
        }
    }

    public ChampionRaceNetVo GetRaceInfo(int id)
    {
        // Returns the first race in EnableRaces whose raceId matches the id.
        return CommonExtension.Find(EnableRaces, (ChampionRaceNetVo lhs) => { return lhs.raceId == id; });
    }

    public string GetRaceStateTips(int id)
    {
        // Reads the same table and field as GetResultTitle.
        ChampionTitleCfgVo vo = TableReader.GetInfo<ChampionTitleCfgVo>(id);
        if (vo == null) return string.Empty;
        return vo.achievement;
    }

    //疯狂匹配的GM指令
    public void GMMatch()
    {
        // Sends the twelve cheat command strings to the chat sender one by one, in list order.
        List<string> list = new List<string>();
        list.Add("#gm冠军赛1_1_1_200");
        list.Add("#gm冠军赛1_2_1_650");
        list.Add("#gm冠军赛1_3_1_850");
        list.Add("#gm冠军赛1_4_1_1100");
        list.Add("#gm冠军赛1_5_1_1300");
        list.Add("#gm冠军赛1_6_1_1500");
        list.Add("#gm冠军赛1_7_1_1700");
        list.Add("#gm冠军赛1_8_1_1900");
        list.Add("#gm冠军赛1_9_1_2100");
        list.Add("#gm冠军赛1_10_1_2300");
        list.Add("#gm冠军赛1_11_1_2500");
        list.Add("#gm冠军赛1_12_1_2700");
        for (int i = 0, n = list.Count; i < n; ++i)
        {
            Chat_NetSender.SendCheatCommond(list[i]);
        }
    }

    public void GetFirstRewardEffect(Action<GameObject> cb)
    {
        // Loads the effect prefab under the key FirstRewardEffect and passes the object on to the
        // callback.
        ThePrefabList.GetResGameObject("FirstRewardEffect", "Assets/RawResources/ResUIPrefabs/TaskWindow/TaskWindowGoldenlight", (GameObject obj) =>
        {
            if (cb != null)
                cb(obj);
        }
            );
    }

    public static ItemTemplateInfo GetRaceCoinCfgVo(int id)
    {
        // Resolves the race's token item id from the race config and then its item template; a
        // missing template logs a warning and returns null.
        ChampionRaceCfgVo vo = TableReader.GetInfo<ChampionRaceCfgVo>(id);
        int token = vo.token;
        ItemTemplateInfo item = ItemTemplateConfig.GetInstance().GetTemplateItemInfoByTemplateId(token);
        if (item == null)
        {
            D.LogWarning("找不到RaceIndex = " + id + " token = " + token + "的模版项");
        }
        return item;
    }

    public int GetMinRank(int index)
    {
        // Walks back from index-1 to 0 and stops at the first opponent whose minRank is positive.
        // With minRanks {32,28,12,4}, index 3 starts at position 2 and returns 12. If no position
        // is visited, the method shows a debug box and returns 99999. If none has a positive
        // minRank, the value at position 0 is returned.
        int cnt = ChampionOpponents.Count;
        ChampionNetOpponentVo opponent = null;
        for (int curIndex = index - 1; curIndex >= 0; --curIndex)
        {
            if (curIndex < 0 || curIndex >= cnt) continue;
            opponent = ChampionOpponents[curIndex];
            if (opponent != null && opponent.minRank > 0) break;
        }
        if (opponent == null)
        {
            MsgBox.ShowDebug("找不到当前对局要求的最低排行");
            return 99999;
        }
        return opponent.minRank;
    }

    public void ShowRewardWindows(Action cb = null)
    {
        // Runs three chained steps: the normal result window, then the special result window, then
        // the callback. A step with no rewards advances at once.
        Async.Start().Then(next =>
        {
            if (HasChampionReward)
            {
                ThePrefabList.GetGameObject<UIChampionRaceNormalResultWindow>(
              (UIChampionRaceNormalResultWindow wnd) =>
              {
                  // Shows the result window and hides all three match windows behind it.
                  wnd.SetVisable(true);
                  ThePrefabList.SetVisable<UIChampionMatchFinalWindow>(false);
                  ThePrefabList.SetVisable<UIChampionMatchSemiFinalWindow>(false);
                  ThePrefabList.SetVisable<UIChampionMatchNormalWindow>(false);
                  // Only a hide event advances the chain, so the next step starts once the player
                  // closes this window.
                  wnd.OnVisableEventOnce += (bool val) =>
                  {
                      if (!val) next();
                  };
              }
               );
            }
            else
            {
                next();
            }

        }).Then(next =>
        {
            if (HasChampionSpecialReward)
            {
                ThePrefabList.GetGameObject<UIChampionSpecialResultWindow>(
              (UIChampionSpecialResultWindow wnd) =>
              {
                  wnd.SetVisable(true);
                  ThePrefabList.SetVisable<UIChampionMatchFinalWindow>(false);
                  ThePrefabList.SetVisable<UIChampionMatchSemiFinalWindow>(false);
                  ThePrefabList.SetVisable<UIChampionMatchNormalWindow>(false);
                  wnd.OnVisableEventOnce += (bool val) =>
                  {
                      if (!val) next();
                  };
              }
               );
            }
            else
            {
                next();
            }

        }).Then(next =>
        {
            // The callback runs only after both result windows, when present, have been closed.
            if (cb != null)cb();
            next();
        });
    }

    public void ShowMatchWindow(bool popUtil = false)
    {
        if (popUtil)
        {
            // Optionally pops scenes until the one whose GId is "Champion-1" is on top.
            Singleton<SceneManager>.Instance.PopSceneUntil(
           delegate (SceneGame gs)
           {
               return gs.GId == "Champion-1";
           }
            );
        }
        // Race 6, race 5 without rewards, and race 4 with rewards use the final window. Race 5
        // with rewards uses the semifinal window. Everything else uses the normal window. For
        // example, race 4 with rewards shows the final window.
        if (IsFinalRace || (Is3dFinalRace && !HasChampionReward) || (IsSemiFinalRace && HasChampionReward))
        {
            ThePrefabList.SetVisable<UIChampionMatchFinalWindow>(true);
        }
        else if (Is3dFinalRace && HasChampionReward)
        {
            ThePrefabList.SetVisable<UIChampionMatchSemiFinalWindow>(true);
        }
        else
        {
            ThePrefabList.SetVisable<UIChampionMatchNormalWindow>(true);
        }
    }

    public void SetChampionStateTipsVisable(Vector3 offset, string text, bool val)
    {
        // Loads the tips prefab, moves its _RootTween child to the offset, sets the label text,
        // shows it as a pop window and adds UIPopZ; the visibility is applied last.
        ThePrefabList.GetResGameObject("ChampionStateTips",
            "Assets/RawResources/ResUIPrefabs/Champion/ChampionMatchStateTips",
            (GameObject temp) =>
            {
                var rootGo = temp.transform.Find("_RootTween").gameObject;
                var tipsLabel = temp.transform.Find("_RootTween/Sprite/_LabelTips").GetComponent<UILabel>();
                rootGo.transform.localPosition = offset;
                tipsLabel.text = text;
                Utils.ShowPopWindow(temp);
                UIPopZ poper = temp.AddComponent<UIPopZ>();
                temp.SetActive(val);
            });
    }

    #region 测试

    private void DebugSetGameOverRank(int index)
    {
        // Gives each special race a fixed debug rank: race 6 gets Index1, race 5 gets Index3 and
        // race 4 gets Index4, while other indexes use the index itself as the rank.
        if (index == CHAMPIONRACE_Final_RACEINDEX)
        {
            gameOverRank = (int)EnumRankIndex.Index1;
        }
        else if (index == CHAMPIONRACE_3dFinal_RACEINDEX)//Is3dFinalRace
        {
            gameOverRank = (int)EnumRankIndex.Index3;
        }
        else if (index == CHAMPIONRACE_SEMI_RACEINDEX)
        {
            gameOverRank = (int)EnumRankIndex.Index4;
        }
        else
        {
            gameOverRank = index;
        }
    }

    public void DebugSetReward(int index, bool notEngouht)//test
    {
        // Builds a finished fight with isGameing false, then fills two normal and two special
        // rewards with fixed negative ids and counts for display tests.
        DebugSetFight(index, notEngouht, false);
        gameOverRewards.Clear();
        ItemNetVo vo = new ItemNetVo();
        vo.id = -1;
        vo.count = 1000;
        vo.days = -1;
        gameOverRewards.Add(vo);

        vo = new ItemNetVo();
        vo.id = -2;
        vo.count = 2000;
        vo.days = -1;
        gameOverRewards.Add(vo);

        gameOverSpecialRewards.Clear();
        vo = new ItemNetVo();
        vo.id = -12;
        vo.count = 12000;
        vo.days = -1;
        gameOverSpecialRewards.Add(vo);

        vo = new ItemNetVo();
        vo.id = -4;
        vo.count = 4000;
        vo.days = -1;
        gameOverSpecialRewards.Add(vo);

        IsGaming = false;
        DebugSetGameOverRank(index);
    }

    public void DebugSetFight(int index, bool notEngouht, bool isGameing = true)//test
    {
        // Ten test opponents all use player id 234, with the first four minRanks taken from this
        // array and the rest set to -1.
        minRanks = new int[] { CHAMPIONRACEINFO_MAX_COUNT, 28, 12, 4 };
        gameOverRewards.Clear();
        gameOverSpecialRewards.Clear();
        ChampionOpponents.Clear();
        ChampionGameRoomPlayers.Clear();
        int curIndex = index;

        // During a game the current race is not yet decided, so for index 3 curIndex becomes 2 and
        // only the first two entries are flagged 2.
        if (isGameing)
            --curIndex;

        for (int i = 0; i < CHMAPIONRACE_ROUND_MAX_COUNT; ++i)
        {
            ChampionNetOpponentVo opponent = new ChampionNetOpponentVo();
            opponent.winFlag = i < curIndex ? 2 : -1;//-1=尚未开始 2=胜利 3=失败
            opponent.raceIndex = i + 1;
            opponent.playerData.PlayerId = 234;
            // The name is the index string followed by "1", so entry 0 is named "01".
            opponent.playerData.PlayerName = i.ToString() + 1;
            opponent.playerData.Avatar = string.Empty;
            opponent.playerData.Sex = 2;
            opponent.minRank = -1;
            if (i >= 0 && i < minRanks.Length)
            {
                opponent.minRank = minRanks[i];
            }
            
            ChampionOpponents.Add(opponent);
        }
        PlayerData playerData1 = new PlayerData();
        playerData1.PlayerId = 234;
        playerData1.PlayerName = "sdfsdf";
        playerData1.Sex = 2;
        ChampionGameRoomPlayers.Add(playerData1);
        // The room holds a fake player with id 234 and the local player, so OpponentFight picks
        // the first test opponent when the local id is not 234.
        ChampionGameRoomPlayers.Add(PlayerData.Data);

        raceIndex = index;
        MatchState = 0;
        IsDictRank = notEngouht;
        IsGaming = true;
        DebugSetGameOverRank(index);
    }

    public void DeubugGameSettle()
    {
        // Builds a settle packet by hand and passes it straight to OnChampionSettle, with no
        // network involved.
        NetPacket pkt = new NetPacket();
        pkt.protocolMain = (int)EnumMainProtocol.MP_Race_Champion_9_9;
        pkt.protocolSub = (int)EnumRaceChampionProtocol.CSPID_CHAMPION_SETTLE_NOTIFY;
        pkt.SetField("raceIndex", 1);
        pkt.SetField("winFlag", 0);
        pkt.SetField("score", 3500);
        pkt.SetField("rtCode", 0);

        pkt.SetField("specialValue", new List<int>() { 5, 1 });
        pkt.SetField("specialDay", new List<int>() { 0, 0 });
        pkt.SetField("specialItemId", new List<int>() { 111000, 6026 });
        pkt.SetField("day", new List<int>() { 0, 0 });
        pkt.SetField("value", new List<int>() { 125, 1 });
        pkt.SetField("itemId", new List<int>() { -15, 100455 });
        pkt.SetField("rank", 1);
        OnChampionSettle(pkt);
    }
    #endregion

    #region 静态资源查询
    public static ChampionRaceCfgVo GetRaceCfg(int id)
    {
        // Plain config row lookup by race id.
        return TableReader.GetInfo<ChampionRaceCfgVo>(id);
    }

    public static RuleRewardInfoVo GetRewardCfg(int raceId, int rank)
    {
        RuleRewardInfoVo target = null;
        // Returns the first row in the reward table whose rankUp..rankDown range contains the
        // rank; a row with 2..5 matches rank 3. The search covers every row of the table.
        List<RuleRewardInfoVo> vos = TableReader.GetInfos<RuleRewardInfoVo>(null);
        for (int i = 0, n = vos.Count; i < n; ++i)
        {
            RuleRewardInfoVo vo = vos[i];
            if (vo.rankUp <= rank && rank <= vo.rankDown)
            {
                target = vo;
                break;
            }
        }
        return target;
    }

    public static string GetRankTitle(int raceId, int rank)
    {
        // Falls back to a fixed title when no reward row covers the rank.
        RuleRewardInfoVo vo = GetRewardCfg(raceId, rank);
        if (vo == null)
            return "老司机";
        return vo.endingTitle;
    }

    public static string GetRankEncouragement(int raceId, int rank)
    {
        // Uses the same row as GetRankTitle and the same fixed fallback.
        RuleRewardInfoVo vo = GetRewardCfg(raceId, rank);
        if (vo == null)
            return "老司机";
        return vo.encouragement;
    }

    public static int AniWinFlag(int flag)
    {
        // Maps -1 to NONE, Lost to Draw, Win to Lost2, Draw to Lost, Lost2 to Win, and any other
        // value to Lost. For these four named values, applying it twice gives the input back,
        // which is why GetMyHistory recovers the raw flag from a stored one.
        switch (flag)
        {
            case -1:
                return (int)EnumWinFlag.NONE;
            case (int)EnumWinFlag.Lost://0
                return (int)EnumWinFlag.Draw;
            case (int)EnumWinFlag.Win://1
                return (int)EnumWinFlag.Lost2;
            case (int)EnumWinFlag.Draw://2
                return (int)EnumWinFlag.Lost;
            case (int)EnumWinFlag.Lost2://3
                return (int)EnumWinFlag.Win;
            default:
                return (int)EnumWinFlag.Lost;
        }
    }

    public ChampionNetOpponentVo GetMyHistory(int index)
    {
        // Builds a fresh entry for the local player; with no stored opponent for the race, the
        // flag is NONE and raceIndex keeps its default.
        int selfId = PlayerData.Data.PlayerId;
        ChampionNetOpponentVo me = new ChampionNetOpponentVo();
        me.playerData = PlayerData.Data;
        ChampionNetOpponentVo other = GetOtherHistory(index);
        if (other == null)
        {
            me.winFlag = (int)EnumWinFlag.NONE;
            return me;
        }
        me.raceIndex = other.raceIndex;

        me.winFlag = other.winFlag;
        // The opponent's stored flag was already translated once, so this second translation
        // yields the server's raw value; an opponent stored with Lost2 after a raw Win gives Win
        // here.
        me.winFlag = AniWinFlag(me.winFlag);//暂时将winFlag反转
        return me;
    }

    public ChampionNetOpponentVo GetOtherHistory(int index)
    {
        // Returns the first opponent whose raceIndex matches, or null when there is none.
        return ChampionOpponents.Find((lhs) => { return lhs.raceIndex == index; });
    }

    public List<ChampionNetOpponentVo> GetSemiFighters()
    {
        // Returns four slots: the opponent at position 0 and the local player at position 2, with
        // positions 1 and 3 left null.
        List<ChampionNetOpponentVo> list = new List<ChampionNetOpponentVo>();
        int id = CHAMPIONRACE_SEMI_RACEINDEX;
        list.Add(GetOtherHistory(id));
        list.Add(null);
        list.Add(GetMyHistory(id));
        list.Add(null);
        return list;
    }

    public List<ChampionNetOpponentVo> GetFinalFighters()
    {
        // Returns two slots: the local player first and the final's opponent second, which may be
        // null.
        List<ChampionNetOpponentVo> list = new List<ChampionNetOpponentVo>();
        int id = CHAMPIONRACE_Final_RACEINDEX;
        list.Add(GetMyHistory(id));
        list.Add(GetOtherHistory(id));
        return list;
    }

    public List<ChampionNetOpponentVo> Get3dFinalFighters()
    {
        // Same two-slot layout as GetFinalFighters, for the third-place race.
        List<ChampionNetOpponentVo> list = new List<ChampionNetOpponentVo>();
        int id = CHAMPIONRACE_3dFinal_RACEINDEX;
        list.Add(GetMyHistory(id));
        list.Add(GetOtherHistory(id));
        return list;
    }

    #endregion
}
