using System;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;
using CarRaceLogic;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class RaceFeatureTests : RaceTest
    {
        [Fact]
        public void LicenceLessonPassesWhenItsConditionsAreMet()
        {
            Singleton<GlobalData>.Instance.CurrentDriverLicense = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseA, tutorialId = 1, raceTime = 60, raceCondition = "1:1;3:1,0" };
            var race = StartRace(RaceMode.DriveLisence, GameMode.Speed, Member(Self)).Manager;
            Assert.IsType<DriverLicenseATimeRace>(race);
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameData.SelfCar.carState.ReachedEnd, 1500));
            var step = Sent(71, 7);
            Assert.Equal((int)DriverLevelType.LicenseA, step.GetField<int>("DLvl"));
            Assert.Equal((1, 1), (step.GetField<int>("status"), step.GetField<int>("success")));
        }
    
        [Fact]
        public void LicenceLessonFailsWhenItsConditionsAreNotMet()
        {
            Singleton<GlobalData>.Instance.CurrentDriverLicense = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseB, tutorialId = 6, raceCondition = "1:1" };
            var race = StartRace(RaceMode.DriveLisence, GameMode.Speed, Member(Self), Member(Bot, true)).Manager;
            Assert.IsType<DriverLicenseBTimeRace>(race);
            Assert.True(Player.RunUntil(() => race.GameData.AllPlayers[Bot].ReachedEnd, 1500));
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameData.SelfCar.carState.ReachedEnd, 1500));
            Assert.Equal(0, Sent(71, 7).GetField<int>("success"));
        }
    
        // The race view's manager for the room's modes (no race scene: only the manager is made).
        static RaceManager ManagerFor(RaceMode race, GameMode game, RaceRole role = 0)
        {
            var room = Singleton<GlobalData>.Instance.RoomDataTmp = new RoomData { racerole = role };
            room.roomHallVo.raceMode = race;
            room.roomHallVo.gameMode = game;
            var view = new GameObject("Race").AddComponent<RaceView>();
            Player.RunFrame();
            var manager = view.Manager;
            UnityEngine.Object.Destroy(view.gameObject);
            Player.RunFrame();
            return manager;
        }

        [Fact]
        public void EachRaceModeGetsItsManager()
        {
            var expected = new Dictionary<RaceMode, Type>
            {
                { RaceMode.ChampionShip, typeof(ChampionShipRaceManager) }, { RaceMode.RelayRace, typeof(ChampionRelayRaceManager) },
                { RaceMode.BountyRace, typeof(ChampionBountyRaceManager) }, { RaceMode.MapRank, typeof(RankChallegeRaceManager) },
                { RaceMode.BossRace, typeof(BossRaceManager) }, { RaceMode.MapRankRecord, typeof(SpeedRecordRaceManager) },
                { RaceMode.QualifyingRace, typeof(SeasonRaceManager) }, { RaceMode.CoupleRace, typeof(CoupleRaceManager) },
                { RaceMode.ChampionRace, typeof(ChampionRaceManager) }, { RaceMode.CopsRace, typeof(CopsSpeedRaceManager) },
            };
            foreach (var e in expected)
                Assert.Equal(e.Value, ManagerFor(e.Key, GameMode.Speed).GetType());
            Assert.Equal(typeof(ItemRaceManager), ManagerFor(RaceMode.PVP, GameMode.Item).GetType());
            Assert.Equal(typeof(SpeedRaceManager), ManagerFor(RaceMode.PVP, GameMode.Speed).GetType());
            Assert.Equal(typeof(OBSystemSpeedRaceManager), ManagerFor(RaceMode.PVP, GameMode.Speed, RaceRole.Observer).GetType());
        }
    
        static NetPacket Seat(int index, int id, string name)
        {
            return Pack(0, 0, "seatIndex", index, "isLock", false, "isReady", true, "playerId", id, "playerName", name, "appearString", "0|");
        }

        [Fact]
        public void RoomSeatsFromTheServerFillTheRoomThatRaces()
        {
            // As the PVP scene does when it opens (a scene left before unregisters it).
            RoomHallReceive.Unregister();
            RoomHallReceive.Register();
            InScene(new SceneGame { Id = SceneId.Main });
            RoomData seats = null;
            bool started = false;
            int failed = -1;
            PvpRoomGameModel.Instance.RoomUpdateSeatResponse = (data, owner, cancel, entering) => seats = data;
            PvpRoomGameModel.Instance.GameStartResponse = () => started = true;
            PvpRoomGameModel.Instance.EnterRoomFailedResponse = code => failed = code;
            Push(Pack(60, 11, "wnersId", Other, "CancelAutoReady", 1, "seatList", Pack(0, 0, "_1", Seat(1, Self, "me"), "_2", Seat(2, Other, "you"), "_3", Pack(0, 0, "seatIndex", 3, "isLock", true))));
            Assert.Equal(3, seats.seatDatas.Count);
            Assert.Equal((1, "you", true), (seats.seatDatas[1].clienSeatIndex, seats.seatDatas[1].Player.PlayerName, seats.seatDatas[2].isEmpty));
            var room = Singleton<GlobalData>.Instance.RoomDataTmp;
            Assert.Equal(Other, room.roomHallVo.wnersId);
            Assert.Equal(Self, room.seatDatas[0].Player.PlayerId);
            Push(Pack(60, 17));
            Assert.True(started);
            // The server turns the player away: the room is told why.
            Push(Pack(60, 32, "rtCode", 3));
            Assert.Equal(3, failed);
        }

        [Fact]
        public void QuickMatchAnswersTheCaller()
        {
            int code = -1, countdown = -1;
            RoomHallSend.QuickMatch(2, (c, t) => { code = c; countdown = t; });
            Assert.Equal(2, Sent(60, 39).GetField<int>("gameMode"));
            Push(Pack(60, 42, "rtCode", 0, "countdown", 15));
            Assert.Equal((0, 15), (code, countdown));
        }

        [Fact]
        public void ChampionshipRecordsTakeTheirRewardsInTurn()
        {
            List<RaceRecordInfo> records = null;
            ChampionRaceAction.Instance.OnResponseCountsRewardsInfo = r => records = r;
            ChampionRaceSend.RequestChampionRaceRecord(0, 2, 1);
            Assert.Equal(2, Sent(72, 27).GetField<int>("count"));
            Push(Pack(72, 28, "read_count", 2, "raceModes", new List<int> { 1, 1 }, "rewardsIds", new List<int> { 5, 6 }, "rankings", new List<int> { 3, 9 },
                "scores", new List<int> { 61000, 65000 }, "game_dates", new List<string> { "a", "b" }, "rewardsCounts", new List<int> { 2, 1 },
                "item_ids", new List<int> { 101, 102, 103 }, "amounts", new List<int> { 1, 2, 3 }, "limits", new List<int> { 0, 0, 0 }, "flags", new List<int> { 1, 0 }));
            Assert.Equal(new List<int> { 101, 102 }, records[0].itemIds);
            Assert.Equal(new List<int> { 103 }, records[1].itemIds);
            Assert.Equal(new List<int> { 3 }, records[1].itemAmounts);
            Assert.True(records[0].hasGotReward && !records[1].hasGotReward);
        }

        [Fact]
        public void SeasonMatchRequestGetsItsResult()
        {
            bool answered = false;
            var season = Singleton<GlobalData>.Instance.MathData;
            season.ReqSeasonMatch(() => answered = true);
            Assert.NotNull(Sent(70, 1));
            Push(Pack(70, 2, "result", 0));
            Assert.True(answered);
            Assert.Equal((int)SC_SeasonRangMatch.EMRM_OK, season.MatchSeasonResultCode);
        }

        [Fact]
        public void ChampionRaceJoinMatchesOnlyOnSuccess()
        {
            var data = ChampionShipData.Data;
            bool? matching = null;
            data.ReqJoin(4, ok => matching = ok);
            Assert.Equal(4, Sent(96, 5).GetField<int>("raceId"));
            Push(Pack(96, 6, "rtCode", 0));
            Assert.True(matching == true && data.IsMatching);
            data.ReqJoin(4, ok => matching = ok);
            Push(Pack(96, 6, "rtCode", 2));
            Assert.False(matching.Value || data.IsMatching);
        }

        [Fact]
        public void CarLogoCompoundsFromTheLogosOwned()
        {
            Table<CarLogoItemInfo>("car_logo.bytes", "itemId\tlogoName\ticonId\tlogoLevel\tlogoQuality\tsortValue\tmakeNeedItem\tneedItem\treward",
                "1\ta\t1\t1\t1\t1\t-1\t\t", "2\tb\t2\t1\t1\t2\t-1\t\t", "3\tc\t3\t2\t1\t3\t1,2;2,1\t\t");
            Table<XmlActivityBoxInfo>("activity_box.bytes", "id\tactivity_type");
            ResetSingleton<CarLogoConfig>();
            Singleton<CarLogoConfig>.Instance.ToString();
            ResetSingleton<CopsViewModel>();
            var cops = Singleton<CopsViewModel>.Instance;
            Push(Pack(97, 22, "templateId", new List<int> { 1, 2 }, "count", new List<int> { 1, 1 }, "getTime", new List<int> { 0, 0 }));
            Assert.False(cops.CanCarLogoCompound(3));
            Push(Pack(97, 22, "templateId", new List<int> { 1, 2 }, "count", new List<int> { 2, 1 }, "getTime", new List<int> { 0, 0 }));
            Assert.True(cops.CanCarLogoCompound(3));
            Assert.False(cops.CanCarLogoCompound(1));
        }

        [Fact]
        public void CoupleRaceStateComesBackToItsCaller()
        {
            int[] state = null;
            TheLoveOfCupidReceive.callBackCheckNewCupid = (mode, entry, open) => state = new[] { mode, entry, open };
            TheLoveOfCupidSend.checkNewCupidMode();
            Assert.NotNull(Sent(95, 41));
            Push(Pack(95, 42, "modeType", 2, "entryState", 1, "inviteState", 0, "openState", 1, "openTime", "20:00"));
            Assert.Equal(new[] { 2, 1, 1 }, state);
        }

        [Fact]
        public void ChapterRaceReportsItsStarsAndTheNextLevelOpens()
        {
            ThroughSend.ThroughMainSend(ThroughProtocolMain.Player);
            Assert.NotNull(Sent(29, 1));
            Push(Pack(29, 2, "sender", 1, "sections", new List<NetPacket> { Pack(0, 0, "title", "one", "levels", new List<NetPacket> {
                Pack(0, 0, "section_id", 1, "level_id", 1, "race_mode", (int)ThroughRaceMode.RACE, "lock", 1),
                Pack(0, 0, "section_id", 1, "level_id", 2, "race_mode", (int)ThroughRaceMode.RACE, "lock", 0) }) }));
            Assert.True(ThroughDefines.IsLocked(1, 2));
            Singleton<GlobalData>.Instance.currentCardInfo.cardStyleID = 1;
            Singleton<GlobalData>.Instance.currentCardInfo.cardID = 1;
            var race = StartRace(RaceMode.PVESpeed, GameMode.Speed, Member(Self)).Manager;
            Assert.IsType<ThroughSpeedRace>(race);
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameState.ReachEnd, 1500));
            var score = Sent(29, 3);
            Assert.Equal((1, 1, 3, 1), (score.GetField<int>("section_id"), score.GetField<int>("level_id"), score.GetField<int>("star"), score.GetField<int>("sender")));
            Push(Pack(29, 4, "sender", 1, "section_id", 1, "level_id", 1, "star", 3));
            Assert.Equal(3, ThroughDefines.GeLevelInfo(1, 1).cardStar);
            Assert.False(ThroughDefines.IsLocked(1, 2));
        }

        [Fact]
        public void GuideAndUnlocksFollowThePlayersProgress()
        {
            Table<UnlockLimitInfo>("unlock_limit.bytes", "Id\tPlayerLevel\tOpenedDriverLevel\tTitle\tPreTitle\tSpriteName", "SeasonRace\t20\t7\t\t\t");
            var player = Singleton<GlobalData>.Instance.PlayerInfo;
            player.Level = (Int)25;
            player.OpenedDriverLevel = DriverLevelType.LicenseD;
            Assert.False(UnlockLimitInfo.IsSystemEnable(SystemLimitType.SeasonRace));
            Assert.False(TipManager.CanTip(FocusId.PVEFocus));
            player.OpenedDriverLevel = DriverLevelType.LicenseC;
            Assert.True(UnlockLimitInfo.IsSystemEnable(SystemLimitType.SeasonRace));
            Assert.True(TipManager.CanTip(FocusId.PVEFocus));
            player.Level = (Int)19;
            Assert.False(UnlockLimitInfo.IsSystemEnable(SystemLimitType.SeasonRace));
            Assert.False(TipManager.CanChampionSeason(19));
            Assert.True(UnlockLimitInfo.IsSystemEnable(SystemLimitType.Lovers));
            Assert.True(TipManager.CanTip(FocusId.RaceHitWallFocus));
        }
    }
}
