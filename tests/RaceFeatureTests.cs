/*
 * Drives race managers, menu scenes and send/receive helpers through RaceTest's helpers. Push
 * feeds server packets built with Pack, or race frames built with Frame and Bytes, and Sent reads
 * back what the client sent. UICamera.Click presses UI objects, which At and Text find by a root
 * name plus a child path. Ship loads the shipped scene list, prefabs and tables. Open adds the
 * login packet to that and pushes a scene, while ManagerFor builds a RaceView only to read the
 * manager it picks. Waits go through Player.RunUntil, each bounded by a frame count, so a missing
 * reaction fails the assert rather than hanging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
            // The licence vo must be in GlobalData before StartRace, since the race reads the
            // lesson from there; the condition string is used as given.
            Singleton<GlobalData>.Instance.CurrentDriverLicense = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseA, tutorialId = 1, raceTime = 60, raceCondition = "1:1;3:1,0" };
            var race = StartRace(RaceMode.DriveLisence, GameMode.Speed, Member(Self)).Manager;
            Assert.IsType<DriverLicenseATimeRace>(race);
            // RaceCarAutoMove drives the player's car; up to 1500 frames are allowed for it to
            // reach the end.
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameData.SelfCar.carState.ReachedEnd, 1500));
            // The lesson's result goes out as 71/7, carrying the licence grade as an int and
            // status and success both 1.
            var step = Sent(71, 7);
            Assert.Equal((int)DriverLevelType.LicenseA, step.GetField<int>("DLvl"));
            Assert.Equal((1, 1), (step.GetField<int>("status"), step.GetField<int>("success")));
        }
    
        [Fact]
        public void FirstLicenceLessonOpensOnItsTeachView()
        {
            // The teach view is a shipped prefab, so the shipped content is loaded before the race
            // starts.
            Ship();
            Singleton<GlobalData>.Instance.CurrentDriverLicense = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseD, tutorialId = 1, raceTime = 90, raceCondition = "1:1" };
            Assert.IsType<DriverLicenseNewbie>(StartRace(RaceMode.DriveLisence, GameMode.Speed, Member(Self)).Manager);
            Assert.True(Player.RunUntil(() => GameObject.Find("DriveLisenceTeachView(Clone)") != null, 300));
            // The first step pauses the race until it is pressed.
            Assert.True(GameObject.Find("DriveLisenceTeachView(Clone)").transform.Find("Step1").gameObject.activeSelf);
            UICamera.Click(GameObject.Find("DriveLisenceTeachView(Clone)").transform.Find("Step1").gameObject);
            // After the click, Time.timeScale is back at 1, which is how the test sees that the
            // race runs again.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void LicenceLessonFailsWhenItsConditionsAreNotMet()
        {
            Singleton<GlobalData>.Instance.CurrentDriverLicense = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseB, tutorialId = 6, raceCondition = "1:1" };
            // The second member is the bot, flagged true in Member, which races by itself.
            var race = StartRace(RaceMode.DriveLisence, GameMode.Speed, Member(Self), Member(Bot, true)).Manager;
            Assert.IsType<DriverLicenseBTimeRace>(race);
            // The player's car gets no RaceCarAutoMove until the bot has finished, so the bot
            // always arrives first and the lesson's condition fails.
            Assert.True(Player.RunUntil(() => race.GameData.AllPlayers[Bot].ReachedEnd, 1500));
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameData.SelfCar.carState.ReachedEnd, 1500));
            // The same 71/7 packet as on a pass, now with success 0.
            Assert.Equal(0, Sent(71, 7).GetField<int>("success"));
        }
    
        // The race view's manager for the room's modes (no race scene: only the manager is made).
        static RaceManager ManagerFor(RaceMode race, GameMode game, RaceRole role = 0)
        {
            // The room sits in RoomDataTmp, where the view reads the race mode, game mode and
            // role.
            var room = Singleton<GlobalData>.Instance.RoomDataTmp = new RoomData { racerole = role };
            room.roomHallVo.raceMode = race;
            room.roomHallVo.gameMode = game;
            var view = new GameObject("Race").AddComponent<RaceView>();
            // One frame is run so the view's start-up code has chosen a manager before Manager is
            // read.
            Player.RunFrame();
            var manager = view.Manager;
            // Unity destroys objects at the end of a frame, so a further frame is run before
            // returning. The returned manager is kept even though its view is gone.
            UnityEngine.Object.Destroy(view.gameObject);
            Player.RunFrame();
            return manager;
        }

        [Fact]
        public void EachRaceModeGetsItsManager()
        {
            // All of these pairs use the Speed game mode; the mode alone picks the manager type.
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
            // PVP depends on more than the mode: the game mode picks item or speed, and the
            // Observer role picks the observer manager.
            Assert.Equal(typeof(ItemRaceManager), ManagerFor(RaceMode.PVP, GameMode.Item).GetType());
            Assert.Equal(typeof(SpeedRaceManager), ManagerFor(RaceMode.PVP, GameMode.Speed).GetType());
            Assert.Equal(typeof(OBSystemSpeedRaceManager), ManagerFor(RaceMode.PVP, GameMode.Speed, RaceRole.Observer).GetType());
        }
    
        // A race menu opened as the game opens it, from the shipped scene list, prefabs and tables.
        void Ship()
        {
            GameSetting.Clean();
            // The shipped scene list, prefabs and tables are loaded from Dir, with configs
            // included.
            Shipped.Load(Dir, configs: true);
            // The unlock rows a test before may have left stay out: the shipped table has none.
            TableReader.Release<UnlockLimitInfo>();
            // Reflection clears MembershipCardData's private static field named instance, so no
            // object an earlier test left there remains.
            typeof(MembershipCardData).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        void Open(SceneId id)
        {
            Ship();
            // The scene manager is rebuilt so the scene stack starts empty for this test.
            ResetSingleton<SceneManager>();
            // A player past the guides and the first licence test, driving car 2001, as the server tells at login.
            Push(Pack(10, 45, "WGFs", new List<int>(System.Linq.Enumerable.Repeat(30, 32)), "DLvl", 6, "carId", 2001));
            Singleton<SceneManager>.Instance.PushScene(id);
            // Waits up to 300 frames for the scene's object. The two extra frames give its views a
            // turn before the test clicks or reads them.
            Assert.True(Player.RunUntil(() => Singleton<SceneManager>.Instance.CurrentScene.TargetObject != null, 300));
            Player.RunFrames(2);
        }

        // The object at a path under a root of the screen, e.g. "PvpScene(Clone)/PvpGameRoomPrefab".
        static GameObject At(string path)
        {
            // The path must hold a slash; the part before the first one is found as a root with
            // GameObject.Find. A missing root throws; only a missing child gives null.
            int slash = path.IndexOf('/');
            var t = GameObject.Find(path.Substring(0, slash)).transform.Find(path.Substring(slash + 1));
            return t == null ? null : t.gameObject;
        }

        /// <summary>
        /// Expects a UILabel on the object and returns its text.
        /// </summary>
        static string Text(string path) { return At(path).GetComponent<UILabel>().text; }

        static NetPacket Seat(int index, int id, string name)
        {
            // A nested seat packet, so its main and sub ids are 0. It is unlocked and ready, with
            // level 7, which the room shows as LV7.
            return Pack(0, 0, "seatIndex", index, "isLock", false, "isReady", true, "playerId", id, "playerName", name, "appearString", "0|", "level", 7);
        }

        [Fact]
        public void PvpRoomShowsTheSeatsTheServerSendsAndReadies()
        {
            Open(SceneId.Pvp);
            // Opening the PVP scene sends 60/3 with index 1.
            Assert.Equal(1, Sent(60, 3).GetField<int>("index"));
            NetPacket you = Seat(1, Other, "you"), me = Seat(2, Self, "me");
            foreach (var seat in new[] { you, me })
            {
                // Both seats get a car and a five-entry hyun list before they go into the room
                // packet.
                seat.SetField("carId", 2001);
                seat.SetField("hyun", new List<int> { 0, 0, 0, 0, 0 });
            }
            // seatList holds one nested packet per seat under the keys _1, _2 and _3. The third
            // seat carries only its index and a lock.
            Push(Pack(60, 6, "roomId", 301, "roomName", "Fast lane", "mapId", 5001, "wnersId", Other, "roomChannel", 1, "seatList",
                Pack(0, 0, "_1", you, "_2", me, "_3", Pack(0, 0, "seatIndex", 3, "isLock", true))));
            // The map name is not in the packet; it comes from mapId 5001 through the shipped
            // tables.
            Assert.Equal(("Fast lane", "Harbour Loop"), (Text("PvpScene(Clone)/PvpGameRoomPrefab/LblRoomName"), Text("PvpScene(Clone)/PvpGameRoomPrefab/LblMapName")));
            // Seat index 1 ("you") shows on the Seat0 object, and its name is wrapped in a colour
            // tag.
            Assert.Equal(("[FFFFFF]you[-]", "LV7"), (Text("PvpScene(Clone)/PvpGameRoomPrefab/Seats/Seat0/TablePlayerName/lblPlayerName"), Text("PvpScene(Clone)/PvpGameRoomPrefab/Seats/Seat0/lblLevel")));
            // The seat's car stands on its pose anchor.
            Assert.True(Player.RunUntil(() => At("PvpScene(Clone)/PvpGameRoomPrefab/Seats/Seat0/shotPlace/RootCar").GetComponentInChildren<CarView>() != null, 300));
            UICamera.Click(At("PvpScene(Clone)/PvpGameRoomPrefab/BtnReady"));
            // The ready request carries the room id from 60/6, 301, under the field name Id.
            Assert.Equal(301, Sent(60, 16).GetField<int>("Id"));
            // The room's start takes the player to the race's loading.
            Push(Pack(60, 17));
            Assert.Equal(SceneId.CommonRace, Singleton<SceneManager>.Instance.CurrentScene.Id);
        }

        [Fact]
        public void PvpHallFindsTheRoomSearchedFor()
        {
            Open(SceneId.Pvp);
            UICamera.Click(At("PvpScene(Clone)/PvpGameHallPrefab/GoRootBottomRight/BtnSearchRoom"));
            // The typed text "301" goes out as the int 301.
            At("PvpScene(Clone)/PvpSearchWindow/InputRoomId").GetComponent<UIInput>().value = "301";
            UICamera.Click(At("PvpScene(Clone)/PvpSearchWindow/BtnOk"));
            Assert.Equal(301, Sent(60, 24).GetField<int>("roomId"));
            // The answer has the room's fields and seats: the hall enters the room.
            Push(Pack(60, 25, "roomId", 301, "roomName", "Fast lane", "playerNumMax", 6, "playerNum", 1, "roomChannel", 1, "mapId", 5001, "seatList", Pack(0, 0)));
            // After the search answer, the hall sends its join request, 60/5, for the same room.
            Assert.Equal(301, Sent(60, 5).GetField<int>("roomId"));
        }

        [Fact]
        public void RaceModeShowsTheChapterAndItsPvpCardOpensTheRooms()
        {
            Open(SceneId.RaceMode);
            // The chapter name comes from the shipped tables; opening the scene also sends 95/41.
            Assert.Equal("Tokyo Nights", Text("RaceModeScene(Clone)/RootTween/Content/TwoMenus/SpritePVE/LabelInfo/LabelChapterName"));
            Assert.NotNull(Sent(95, 41));
            UICamera.Click(At("RaceModeScene(Clone)/RootTween/Content/SpritePVP"));
            // The PVP card loads the PVP scene within 300 frames.
            Assert.True(Player.RunUntil(() => GameObject.Find("PvpScene(Clone)") != null, 300));
        }

        [Fact]
        public void MapChallengeShowsTheRanksAndTheMapChosenInItsWindow()
        {
            Open(SceneId.MapChallengeRank);
            // Opening the rank scene asks for the ranks of map 5001 with 72/81.
            Assert.Equal(5001, Sent(72, 81).GetField<int>("map_id"));
            // The rank answer lists one entry ("you", score 59870), which fills item0 of the list.
            Push(Pack(72, 82, "start_rank", 1, "count", 1, "map_id", 5001, "best", 61230, "role_rank", 2, "ids", new List<int> { Other }, "names", new List<string> { "you" },
                "scores", new List<int> { 59870 }, "sexs", new List<int> { 1 }, "avatars", new List<string> { "" }, "nobleGrades", new List<int> { 0 },
                "nobleLevels", new List<int> { 0 }, "qualifyRanks", new List<int> { 0 }));
            Assert.Equal("you", Text("MapChallengeRankScene(Clone)/MapChallengeRankListPrefab/RootLeft/TotalRankDynamicTable/Content/WrapContent/UnitTemplate(Clone)/item0/LabelName"));
            UICamera.Click(At("MapChallengeRankScene(Clone)/MapChallengeRankListPrefab/RootRight/ButtonMapDetail"));
            const string rows = "MapChangeChallengeWindow(Clone)/RootTween/RightAnchor/RootTable/Content/WrapContent/UnitTemplate(Clone)";
            // The window's rows load after it appears, so the wait covers both.
            Assert.True(Player.RunUntil(() => GameObject.Find("MapChangeChallengeWindow(Clone)") != null && At(rows) != null, 300));
            // The row clicked is the UIMap whose MapId is 6000; its name, "Ring", comes from the
            // shipped tables.
            UICamera.Click(At(rows).GetComponentsInChildren<UIMap>().First(m => m.MapId == 6000).gameObject);
            Assert.Equal("Ring", Text("MapChallengeRankScene(Clone)/MapChallengeRankListPrefab/RootRight/ButtonMapDetail/_lblMapName"));
            // The challenge starts the ring's race.
            Push(Pack(72, 60, "left_count", 3, "total_count", 5));
            UICamera.Click(At("MapChallengeRankScene(Clone)/MapChallengeRankListPrefab/RootRight/ButtonChallenge"));
            // The challenge goes out as 72/51 for the chosen map, 6000, and the 72/52 answer moves
            // the player into the race scene.
            Assert.Equal(6000, Sent(72, 51).GetField<int>("map_id"));
            Push(Pack(72, 52, "race_mode", 6, "map_id", 6000, "map_lap", 1, "result", 0));
            Assert.Equal(SceneId.CommonRace, Singleton<SceneManager>.Instance.CurrentScene.Id);
        }

        [Fact]
        public void MapChallengeListsTheRanksOfAMapChosenBeforeTheFirstMapsCame()
        {
            // The static selection survives between tests, so it is reset here to mean no earlier
            // choice.
            MapRankData.s_SelectedMapId = -1; // no map chosen on an earlier visit
            Open(SceneId.MapChallengeRank);
            Assert.Equal(5001, Sent(72, 81).GetField<int>("map_id"));
            UICamera.Click(At("MapChallengeRankScene(Clone)/MapChallengeRankListPrefab/RootRight/ButtonMapDetail"));
            const string rows = "MapChangeChallengeWindow(Clone)/RootTween/RightAnchor/RootTable/Content/WrapContent/UnitTemplate(Clone)";
            Assert.True(Player.RunUntil(() => GameObject.Find("MapChangeChallengeWindow(Clone)") != null && At(rows) != null, 300));
            UICamera.Click(At(rows).GetComponentsInChildren<UIMap>().First(m => m.MapId == 6000).gameObject);
            // The first map's ranks come after the ring was chosen: the ring's are asked for, and only they are listed.
            Push(Pack(72, 82, "start_rank", 1, "count", 1, "map_id", 5001, "ids", new List<int> { Self }, "names", new List<string> { "me" },
                "scores", new List<int> { 61230 }, "sexs", new List<int> { 1 }, "avatars", new List<string> { "" }));
            // The server reads it on its own thread, so the frames wait in real time.
            Assert.True(Player.RunUntil(() => { System.Threading.Thread.Sleep(1); return Server.Last(72, 81).GetField<int>("map_id") == 6000; }, 1000));
            Push(Pack(72, 82, "start_rank", 1, "count", 1, "map_id", 6000, "ids", new List<int> { Other }, "names", new List<string> { "you" },
                "scores", new List<int> { 59870 }, "sexs", new List<int> { 1 }, "avatars", new List<string> { "" }));
            const string row = "MapChallengeRankScene(Clone)/MapChallengeRankListPrefab/RootLeft/TotalRankDynamicTable/Content/WrapContent/UnitTemplate(Clone)/item";
            Assert.Equal("you", Text(row + "0/LabelName"));
            // Only one rank entry is left, so the 5001 rows did not stay in the list after the
            // 6000 answer.
            Assert.Equal(1, Singleton<GlobalData>.Instance.MapRankData.mapRankList.Count);
        }

        [Fact]
        public void MapChallengeListsTheGhostItsResultUploaded()
        {
            // What a finished challenge leaves: its time, its recorded run and the server's ranking of it (72/54).
            Singleton<GlobalData>.Instance.RaceScoreData.this_round_score = 30000;
            Singleton<GlobalData>.Instance.MapRankData.MapRankRecordBuffer = new CarShadowRecor { PlayerId = Self, RaceTime = 30000 }.ToBytes();
            // 72/54 ranks the run: old ranking 5 becomes 1, and the score goes from 999999999 to
            // 30000.
            Push(Pack(72, 54, "race_mode", 6, "old_ranking", 5, "new_ranking", 1, "old_score", 999999999, "new_score", 30000, "is_end", 1));
            Open(SceneId.MapChallengeRank);
            // The server list of the stand-in names its ghost service.
            AssetTests.Write(ZoneConfig.ExtraZoneListFilePath, Server.HostUrl + ";1;0;");
            bool listed = false;
            Singleton<GlobalData>.Instance.ZoneConfig.RequestServerList(() => listed = true);
            Assert.True(Player.RunUntil(() => listed, 300));
            // The server list config is rebuilt after the request, and the first recommended key
            // becomes the gateway's server name.
            ResetSingleton<ServerListConfig>();
            NetManager.GateWay.ServerName = Singleton<ServerListConfig>.Instance.GetRecommendServerVos()[0].Key;
            // The result's rank view, then the upload popup: the run is uploaded and its button makes it the player's ghost.
            Assert.True(Player.RunUntil(() => GameObject.Find("RaceScoreRankView(Clone)") != null, 300));
            UICamera.Click(At("RaceScoreRankView(Clone)/RootTween/SpriteGoBlack"));
            // Closing the rank view sends 30/1.
            Assert.NotNull(Sent(30, 1));
            UICamera.Click(At("MapChallengeRankScene(Clone)/RecordShadowView/UploadView/ButtonUploadShadow"));
            // The rank answer echoes the map id of the client's own 72/81 request, so it matches
            // whichever map the scene asked for.
            Push(Pack(72, 82, "start_rank", 1, "count", 1, "map_id", Sent(72, 81).GetField<int>("map_id"), "ids", new List<int> { Self }, "names", new List<string> { "me" },
                "scores", new List<int> { 30000 }, "sexs", new List<int> { 1 }, "avatars", new List<string> { "" }));
            const string row = "MapChallengeRankScene(Clone)/MapChallengeRankListPrefab/RootLeft/TotalRankDynamicTable/Content/WrapContent/UnitTemplate(Clone)/item0/";
            // The row's SpriteShadowSame object becomes active within 100 frames.
            Assert.True(Player.RunUntil(() => At(row + "SpriteShadowSame").activeSelf, 100));
        }

        [Fact]
        public void SeasonShowsItsTasks()
        {
            Open(SceneId.Season);
            // Opening the season scene sends 70/9.
            Assert.NotNull(Sent(70, 9));
            Push(Pack(70, 10, "season", 3, "seasonTaskState", 0, "taskDesc", new List<string> { "Win 3 races" }, "taskProgress", new List<int> { 1 },
                "taskGoal", new List<int> { 3 }, "itemList", new List<NetPacket> { Pack(0, 0, "templateId", 0) }));
            // lblSeason shows the season number, and the task row shows progress over goal: 1 of 3
            // gives "1/3".
            Assert.Equal(("3", "1/3"), (Text("SeasonScene(Clone)/SeasonView/lblSeason"), Text("SeasonScene(Clone)/SeasonView/taskTable/TaskPanel/TaskContainer/item 0/LabelProgres")));
            // The player's car stands on the shot place's car anchor, which poses it.
            Assert.True(Player.RunUntil(() => At("SeasonScene(Clone)/SeasonView/ShotPaiWei/CarAnchor").GetComponentInChildren<CarView>() != null, 300));
            // The match, its room and the room's start, which takes the player to the race.
            UICamera.Click(At("SeasonScene(Clone)/SeasonView/RootTween/AnchorRight/SpriteBackground/ButtonStart"));
            Assert.NotNull(Sent(70, 1));
            Push(Pack(70, 2, "result", 0));
            // A one-element list builder, since the room packet below describes a single player in
            // every per-player list.
            var one = new Func<int, List<int>>(v => new List<int> { v });
            Push(Pack(70, 12, "roomId", 9, "mapId", Map, "playerNum", 1, "playerIds", one(Self), "playerNames", new List<string> { "me" }, "isLocks", one(1), "carIds", one(1),
                "hyuns", new List<string> { "" }, "carEndTimes", one(0), "sexs", one(1), "integrals", one(10), "vipLevels", one(0), "appears", new List<string> { "0|" },
                "isRobots", one(0), "levels", one(7), "behaviorIds", one(0), "guildLogos", one(0), "rankLogos", one(0), "glamours", one(0), "driverLevels", one(1),
                "zoneids", one(1), "memShips", one(0), "petIds", one(0), "nobleGrades", one(0), "nobleLevels", one(0), "qualifyRanks", one(1)));
            // The room packet moves the player to the season room; 70/14 then goes on to the race
            // scene.
            Assert.True(Player.RunUntil(() => Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.SeasonRoom, 300));
            Push(Pack(70, 14));
            Assert.Equal(SceneId.CommonRace, Singleton<SceneManager>.Instance.CurrentScene.Id);
        }

        [Fact]
        public void SeasonRaceEndsOnItsResultAndUpgradeWindows()
        {
            // The race starts from the season screen, in the UI level.
            Open(SceneId.Season);
            // The race is started after the season scene has opened, so the season screen is there
            // to return to.
            Assert.IsType<SeasonRaceManager>(StartRace(RaceMode.QualifyingRace, GameMode.Speed, Member(Self)).Manager);
            // 70/18 carries the score and rank before and after, 10 to 130; the upgrade window
            // shows 130 as its current score.
            Push(Pack(70, 18, "beforeScore", 10, "beforeRank", 0, "score", 130, "rank", 1));
            // Frame 12 comes before the result frame 20.
            Push(Frame(12));
            // Per player: id, time, points, streak, gold, exp and pet (base, added), record, score and rank before and after.
            Push(Frame(20, Bytes((byte)1, (uint)Self, 61230u, 120, (byte)1, 100u, 10u, 50u, 5u, 0u, 0u, (byte)0, 10u, 130u, 0u, 1u)));
            const string line = "UIRoot(Clone)/Camera/SingleSeasonResultUI(Clone)/AnchorResultLine0/ResultSeasonLineSingle(Clone)/";
            Assert.True(Player.RunUntil(() => GameObject.Find("UIRoot(Clone)") != null && At(line + "TimeLabel") != null, 600));
            // The race time is in milliseconds: 61230 is 61.23 s, shown as "01:01.23". The score
            // label reads "121", as expected from this result line.
            Assert.Equal(("01:01.23", "121"), (Text(line + "TimeLabel"), Text(line + "ScoreBaseLabel")));
            Assert.Equal("130", Text("ChampionQualifyingUpgrade(Clone)/RootTween/progressBar/lblBarCurrentQualfying"));
            // A tap on the rank window goes back to the season screen, and the race's windows go with the race.
            UICamera.Click(At("ChampionQualifyingUpgrade(Clone)/BlackScreen"));
            // A frame runs after the click before the wait for the season scene begins.
            Player.RunFrame();
            Assert.True(Player.RunUntil(() => GameObject.Find("SeasonScene(Clone)") != null, 600));
            // Neither result window outlives the race.
            Assert.Null(GameObject.Find("SingleSeasonResultUI(Clone)"));
            Assert.Null(GameObject.Find("ChampionQualifyingUpgrade(Clone)"));
        }

        [Fact]
        public void SeasonRankUpBarStartsWhereTheOldRankStood()
        {
            Ship();
            Push(Pack(70, 18, "beforeScore", 10, "beforeRank", 0, "score", 130, "rank", 1));
            // The upgrade window is shown directly, with null, from the 70/18 values pushed just
            // before it.
            UISeasonRaceUpgrade.Show(null);
            Assert.True(Player.RunUntil(() => GameObject.Find("ChampionQualifyingUpgrade(Clone)") != null, 300));
            // 10 of the 100 points from Rookie (0) to Bronze (100): the bar starts a tenth full.
            Assert.Equal(0.1f, At("ChampionQualifyingUpgrade(Clone)/RootTween/progressBar").GetComponent<TweenFillAmount>().from, 3);
        }

        [Fact]
        public void CompetitionShowsTheCountsAndOpensTheShipRace()
        {
            Open(SceneId.ChampionRace);
            // Opening the competition scene sends 72/61.
            Assert.NotNull(Sent(72, 61));
            Push(Pack(72, 62, "relay_race_creates", new List<int> { 2, 5 }, "relay_race_joins", new List<int> { 3, 5 }, "reward_races", new List<int> { 1, 4 },
                "rank_rank", 17, "pk_race_creates", new List<int> { 0, 0 }, "pk_race_joins", new List<int> { 0, 0 }, "is_specials", new List<int> { 0, 0 }));
            // rank_rank 17 is shown on the ship race entry as "17".
            Assert.Equal("17", Text("ChampionRaceScene(Clone)/ChampionRaceMain/RootTween/ClipPanel/2EntryShip/_lblShipRaceRank"));
            UICamera.Click(At("ChampionRaceScene(Clone)/ChampionRaceMain/RootTween/ClipPanel/2EntryShip"));
            // Clicking that entry sends 72/23.
            Assert.NotNull(Sent(72, 23));
        }

        [Fact]
        public void ChampionRaceListsTheServersRaces()
        {
            Open(SceneId.Champion);
            // Opening the champion scene sends 96/1.
            Assert.NotNull(Sent(96, 1));
            // One race, id 5001, in parallel lists.
            Push(Pack(96, 2, "raceIds", new List<int> { 5001 }, "raceOpenTimes", new List<int> { 72000 }, "raceDurations", new List<int> { 3600 },
                "raceOpenState", new List<int> { 2 }, "raceStatus", new List<int> { 1 }, "racePicUrl", new List<string> { "" }, "isShowRank", new List<int> { 1 },
                "raceStartDates", new List<string> { "" }, "raceEndDates", new List<string> { "" }));
            // The title "Spring Cup" is not in the packet; it comes from race id 5001 through the
            // shipped tables.
            Assert.Equal("Spring Cup", Text("ChampionRace(Clone)/RootTween/CenterAnchor/_Offset/_Grid/000/_Race/Table/_LabelTitle"));
            // The race's history: the career window lists the records the server sends.
            UICamera.Click(At("ChampionRace(Clone)/RootTween/CenterAnchor/_Offset/_Grid/000/_Race"));
            Assert.True(Player.RunUntil(() => GameObject.Find("ChampionRaceInfo(Clone)") != null, 300));
            UICamera.Click(GameObject.Find("ChampionRaceInfo(Clone)").transform.Find("RootTween/LeftTopAnchor/_LabelChampionHistroy").gameObject);
            Assert.True(Player.RunUntil(() => GameObject.Find("ChampionCareerWindow(Clone)") != null, 300));
            // The career window asks for the history of the race clicked, id 5001.
            Assert.Equal(5001, Sent(96, 21).GetField<int>("raceId"));
            Push(Pack(96, 22, "timestamp", new List<int> { 1700000000 }, "type", new List<int> { 1 }, "param", new List<int> { 3 }));
            const string record = "ChampionCareerWindow(Clone)/RootTween/CenterDockAnchor/RootTable/_Table/Content/WrapContent/UnitTemplate(Clone)/item0/_LableDesc";
            Assert.True(Player.RunUntil(() => At(record) != null, 100));
            // The record's text is built with the race's name in it.
            Assert.Contains("Spring Cup", Text(record));
        }

        [Fact]
        public void ChampionRaceShowsARaceThatOpenedOnReturn()
        {
            // Two races; nightCup sets the second race's raceStatus, so the same list can be sent
            // before and after it opens.
            NetPacket Races(int nightCup) => Pack(96, 2, "raceIds", new List<int> { 5001, 5002 }, "raceOpenTimes", new List<int> { 72000, 75600 }, "raceDurations", new List<int> { 3600, 3600 },
                "raceOpenState", new List<int> { 2, 2 }, "raceStatus", new List<int> { 1, nightCup }, "racePicUrl", new List<string> { "", "" }, "isShowRank", new List<int> { 1, 1 },
                "raceStartDates", new List<string> { "", "" }, "raceEndDates", new List<string> { "", "" });
            const string grid = "ChampionRace(Clone)/RootTween/CenterAnchor/_Offset/_Grid/";
            Open(SceneId.Champion);
            Push(Races(0));
            // With raceStatus 0, the second grid cell, 001, is hidden.
            Assert.False(At(grid + "001").activeSelf);
            // Shown again, as on the way back from a race's info, the list is asked for again: the night cup has opened.
            GameObject.Find("ChampionRace(Clone)").GetComponent<UIChampionRace>().SetVisable(true);
            Push(Races(1));
            // The second list, with raceStatus 1, shows the cell, titled from race id 5002's table
            // row.
            Assert.True(At(grid + "001").activeSelf);
            Assert.Equal("Night Cup", Text(grid + "001/_Race/Table/_LabelTitle"));
        }

        [Fact]
        public void CopsShowsTheDailyBoxesAndStartsMatching()
        {
            // Three empty logo slots are pushed before Open, so they are in place when the scene
            // builds.
            Push(Pack(10, 45, "carLogos", new List<int> { 0, 0, 0 }));
            Open(SceneId.Cops);
            Push(Pack(97, 8, "boxId", new List<int> { 5001, 5002 }, "status", new List<int> { 1, 0 }, "curPoint", 40, "maxPoint", 60,
                "openTime", 0, "duration", 86399, "weekDate", new List<int> { 1 }, "isOpenDate", 1, "boxCount", 0));
            // curPoint 40 and maxPoint 60 show as "(40/60)".
            Assert.Equal("(40/60)", Text("CopsScene(Clone)/lblPointCount"));
            UICamera.Click(At("CopsScene(Clone)/ButtonStartMatching"));
            // Start matching sends 97/1.
            Assert.NotNull(Sent(97, 1));
            // A logo slot opens the select view of the logos owned; choosing one equips it in that slot.
            Push(Pack(97, 22, "templateId", new List<int> { 5001, 5500 }, "count", new List<int> { 1, 2 }, "getTime", new List<int> { 0, 0 }));
            UICamera.Click(At("CopsScene(Clone)/carLogoViewCtrl/1"));
            Assert.True(Player.RunUntil(() => GameObject.Find("CarLogoSelectView(Clone)") != null, 300));
            // The select view names each row after its logo's template id.
            const string row = "CarLogoSelectView(Clone)/wrapTable/Content/WrapContent/UnitTemplate(Clone)/5500";
            Assert.True(Player.RunUntil(() => At(row) != null, 100));
            UICamera.Click(At(row));
            var equip = Sent(97, 25);
            // The equip request carries the chosen logo, 5500, and the slot clicked, 1.
            Assert.Equal((5500, 1), (equip.GetField<int>("templateId"), equip.GetField<int>("index")));
        }

        [Fact]
        public void CopsSettlementLetsTheWinnerPickALogo()
        {
            Ship();
            // The player and one other member race, both in the cops mode.
            Assert.IsType<CopsSpeedRaceManager>(StartRace(RaceMode.CopsRace, GameMode.Speed, Member(Self), Member(Other)).Manager);
            // The start frame comes once the race's cops tips have loaded.
            Assert.True(Player.RunUntil(() => GameObject.Find("CopsSpeedRaceCommonTip(Clone)") != null, 300));
            Push(Frame(12));
            // The race's end: one logo to pick of the two the loser owns, then the server's result (win team, then per player
            // id, time, ten awards, record flag and wanted level).
            Push(Pack(97, 4, "selectCount", 1, "playerCarLogo", 5001, "carLogos", new List<int> { 5001, 5500 }, "playerNames", new List<string> { "you", "you" }));
            Push(Frame(33, Bytes(0, (byte)2, (uint)Self, 60000u, 10u, 1u, 100u, 5u, 0u, 0u, 0u, 0u, 0u, 0u, (byte)0, (byte)1,
                (uint)Other, 65000u, 10u, 1u, 100u, 5u, 0u, 0u, 0u, 0u, 0u, 0u, (byte)0, (byte)0)));
            Assert.True(Player.RunUntil(() => GameObject.Find("CopsSettlementView(Clone)") != null, 600));
            // The settlement lists a logo name from the shipped tables; the wait is for a label
            // reading "Comet".
            Assert.True(Player.RunUntil(() => GameObject.Find("CopsSettlementView(Clone)").GetComponentsInChildren<UILabel>().Any(l => l.text == "Comet"), 100));
            UICamera.Click(At("CopsSettlementView(Clone)/BtnOK"));
            // Pressing OK sends the pick as 97/5.
            Assert.NotNull(Sent(97, 5));
        }

        [Fact]
        public void CopsRaceSendsItsCopCarsAfterTheDriverOnTheirRecordedRun()
        {
            Ship();
            // The race camera, which the race scene loads before the race: the blood bars face it.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Custom/Race/Prefabs/RaceMainCamera", (o, d) => UnityEngine.Object.Instantiate(o));
            var race = (CopsSpeedRaceManager)StartRace(RaceMode.CopsRace, GameMode.Speed, Member(Self), Member(Other)).Manager;
            Assert.True(Player.RunUntil(() => GameObject.Find("CopsSpeedRaceCommonTip(Clone)") != null, 300));
            Push(Frame(12));
            // The player's car drives itself, so the race moves on to the points where cop cars
            // start.
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            // Past the alarm and the cops line the first cop car runs; the wanted level's rise sends the second after the driver.
            CopsCarAIController backup = null;
            // The predicate stores the car it finds in backup, and it only matches once that car's
            // status is Running.
            Assert.True(Player.RunUntil(() => (backup = UnityEngine.Object.FindObjectsOfType<CopsCarAIController>()
                .FirstOrDefault(c => c.name == "CopCar_2_1" && c.CarStatus == CopCarStatus.Running)) != null, 600));
            Assert.Equal(2, race.WantedLevel.Level);
            // The cop car follows a recorded run of more than 100 points.
            Assert.True(backup.SelfView.Ai.Recorder.Points.Count > 100);
            var start = backup.transform.position;
            Player.RunFrames(10);
            // Over 10 frames the car moves, and its blood bar is shown.
            Assert.NotEqual(start, backup.transform.position);
            Assert.True(backup.CarBlood.gameObject.activeSelf);
        }

        [Fact]
        public void CoupleRaceCreatesItsRoomAndShowsThePair()
        {
            Open(SceneId.TheLoveOfCupid);
            // Opening the cupid scene sends 95/1.
            Assert.NotNull(Sent(95, 1));
            NetPacket me = Seat(1, Self, "me"), you = Seat(2, Other, "you");
            foreach (var seat in new[] { me, you })
            {
                // These per-seat lists are sent empty, but the room packet reader needs each of
                // them.
                foreach (var list in new[] { "actionIds", "dailyBoxIds", "dailyBoxStatus" })
                    seat.SetField(list, new List<int>());
                seat.SetField("carId", 2001);
                seat.SetField("hyun", new List<int> { 0, 0, 0, 0, 0 });
            }
            // The two seats differ in sex, 1 and 0.
            me.SetField("playerSex", 1);
            you.SetField("playerSex", 0);
            // With only the owner seated, headNameB shows "me".
            Push(Pack(95, 2, "roomId", 801, "playerNum", 1, "wnersId", Self, "seatList", Pack(0, 0, "_1", me)));
            Assert.Equal("me", Text("CupidScene(Clone)/headNameB"));
            // A man and a woman: both stand on the centre anchor, their standby plays on both, and the loading goes.
            Loading.Instance.InitOBjLoading(null);
            Assert.True(Player.RunUntil(() => Loading.Instance.OBjLoading != null, 100));
            Push(Pack(95, 2, "roomId", 801, "playerNum", 2, "wnersId", Self, "seatList", Pack(0, 0, "_1", me, "_2", you)));
            // The loading shows when the pair's room arrives and goes within 600 frames, once both
            // cars stand ready.
            Assert.True(Loading.Instance.IsShowing);
            Assert.True(Player.RunUntil(() => !Loading.Instance.IsShowing, 600));
        }

        [Fact]
        public void CoupleRaceInvitationShowsItsBarAndAcceptJoinsTheRoom()
        {
            Open(SceneId.TheLoveOfCupid);
            // An invitation from "Ann" to room 901, with the source type the cupid invite bar
            // lists.
            Push(Pack(27, 56, "player_id", Other, "player_name", "Ann", "room_id", 901, "password", "", "room_mode", (int)RoomMode.Cupid, "roomChannel", 1,
                "game_mode", 1, "room_level", 0, "source", (int)FriendListType.CupidNewInvite, "nobleLevel", 0, "nobleGrade", 0,
                "vipLevel", 3, "avatar", "", "vipRank", 0, "glamourRank", 0, "playerSex", 1));
            const string bar = "CupidScene(Clone)/inviteCtrl/wrapTable/Content/WrapContent/UnitTemplate(Clone)/item0";
            Assert.True(Player.RunUntil(() => At(bar) != null, 100));
            Assert.Equal("Ann", Text(bar + "/lblPlayerName"));
            UICamera.Click(At(bar + "/BtnOK"));
            // Accepting sends the join request 95/3 for the invited room, 901.
            Assert.Equal(901, Sent(95, 3).GetField<int>("roomId"));
        }

        [Fact]
        public void LicenceShowsTheProgressOfEachGrade()
        {
            Open(SceneId.DriveLicense);
            // Opening the licence scene sends 71/5.
            Assert.NotNull(Sent(71, 5));
            Push(Pack(71, 6, "DLvl", 5, "status", new List<int> { 1 }));
            // With one status entry of 1, the D grade button shows "1/1".
            Assert.Equal("1/1", Text("DriveLicenseScene(Clone)/LicenseView/AncnhorCenter/RootTween/Content/Grid/0ButonLicenceD/LabelProcess"));
        }

        [Fact]
        public void ChaptersShowTheLevelsAndAskForTheChosenOne()
        {
            // The chapter list is pushed before Open, so the scene has the levels when it builds.
            // Level 1 has a name, and level 2 has none.
            Push(Pack(29, 2, "sender", 1, "section_id", 1, "level_id", 1, "sections", new List<NetPacket> { Pack(0, 0, "title", "one", "levels", new List<NetPacket> {
                Pack(0, 0, "section_id", 1, "level_id", 1, "race_mode", (int)ThroughRaceMode.RACE, "lock", 1, "name", "Harbour sprint"),
                Pack(0, 0, "section_id", 1, "level_id", 2, "race_mode", (int)ThroughRaceMode.RACE, "lock", 1) }) }));
            Open(SceneId.Through);
            Assert.Equal("Harbour sprint", Text("ThroughScene(Clone)/RootTween/RightAnchor/RightTemplate/Style0/Level1/LevelTemplate(Clone)/LabelLevelName"));
            UICamera.Click(At("ThroughScene(Clone)/RootTween/RightAnchor/RightTemplate/Style0/Level1/LevelTemplate(Clone)"));
            // Clicking level 1 sends 29/9 with its level id.
            Assert.Equal(1, Sent(29, 9).GetField<int>("level_id"));
        }

        [Fact]
        public void ChapterLevelsLightOnlyTheStarsWon()
        {
            Push(Pack(29, 2, "sender", 1, "section_id", 1, "level_id", 1, "sections", new List<NetPacket> { Pack(0, 0, "title", "one", "levels", new List<NetPacket> {
                Pack(0, 0, "section_id", 1, "level_id", 1, "race_mode", (int)ThroughRaceMode.RACE, "lock", 1, "star", 0, "name", "Harbour sprint") }) }));
            Open(SceneId.Through);
            // A level not yet won has no star lit.
            const string stars = "ThroughScene(Clone)/RootTween/RightAnchor/RightTemplate/Style0/Level1/LevelTemplate(Clone)/TemplateCellSliderStars/";
            // With star 0, none of the three star cells has its foreground active.
            Assert.All(new[] { "000", "001", "002" }, cell => Assert.False(At(stars + cell + "/foreground").activeSelf));
        }

        [Fact]
        public void EntertainmentHallOpensTheBountyRace()
        {
            Open(SceneId.EntertainmentHall);
            UICamera.Click(At("EntertainmentHallScene(Clone)/ChampionRaceMain/RootTween/ClipPanel/4EntryBounty"));
            // The bounty entry sends 76/3, and the 76/4 answer's CostDiamond of 20 shows as "20".
            Assert.NotNull(Sent(76, 3));
            Push(Pack(76, 4, "CostDiamond", 20, "RaceTimes", 1, "MaxRaceTimes", 3));
            Assert.Equal("20", Text("EntertainmentHallScene(Clone)/BountyRace/lbDiamondCurrency"));
        }

        [Fact]
        public void QuickMatchAnswersTheCaller()
        {
            int code = -1, countdown = -1;
            // QuickMatch sends 60/39 with game mode 2 and hands the answer's rtCode and countdown
            // to the callback.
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
            // The request's second argument, 2, goes out as count.
            ChampionRaceSend.RequestChampionRaceRecord(0, 2, 1);
            Assert.Equal(2, Sent(72, 27).GetField<int>("count"));
            // Items are flat lists split by rewardsCounts {2, 1}: record 0 takes items 101 and 102
            // (amounts 1 and 2), record 1 takes 103 (amount 3). flags {1, 0} mark only record 0 as
            // rewarded.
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
            // The request sends 70/1, and the 70/2 answer both calls back and stores its result
            // code.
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
            // Each ReqJoin call passes a new callback, and the second answer reaches the second
            // one.
            data.ReqJoin(4, ok => matching = ok);
            Assert.Equal(4, Sent(96, 5).GetField<int>("raceId"));
            Push(Pack(96, 6, "rtCode", 0));
            // rtCode 0 reports success and sets the data to matching.
            Assert.True(matching == true && data.IsMatching);
            data.ReqJoin(4, ok => matching = ok);
            Push(Pack(96, 6, "rtCode", 2));
            // rtCode 2 reports failure, and the data does not stay matching.
            Assert.False(matching.Value || data.IsMatching);
        }

        [Fact]
        public void CarLogoCompoundsFromTheLogosOwned()
        {
            Ship();
            ResetSingleton<CarLogoConfig>();
            // The rebuilt logo config is read once before the view model is rebuilt and used.
            Singleton<CarLogoConfig>.Instance.ToString();
            ResetSingleton<CopsViewModel>();
            var cops = Singleton<CopsViewModel>.Instance;
            Push(Pack(97, 22, "templateId", new List<int> { 5001, 5002 }, "count", new List<int> { 1, 1 }, "getTime", new List<int> { 0, 0 }));
            // Owning 5001 once and 5002 once is not enough for 5003.
            Assert.False(cops.CanCarLogoCompound(5003));
            Push(Pack(97, 22, "templateId", new List<int> { 5001, 5002 }, "count", new List<int> { 2, 1 }, "getTime", new List<int> { 0, 0 }));
            // A second copy of 5001 makes 5003 compoundable, while 5001 itself never is.
            Assert.True(cops.CanCarLogoCompound(5003));
            Assert.False(cops.CanCarLogoCompound(5001));
        }

        [Fact]
        public void CoupleRaceStateComesBackToItsCaller()
        {
            int[] state = null;
            // The callback takes the mode, entry and open state; inviteState and openTime are not
            // passed on.
            TheLoveOfCupidReceive.callBackCheckNewCupid = (mode, entry, open) => state = new[] { mode, entry, open };
            TheLoveOfCupidSend.checkNewCupidMode();
            Assert.NotNull(Sent(95, 41));
            Push(Pack(95, 42, "modeType", 2, "entryState", 1, "inviteState", 0, "openState", 1, "openTime", "20:00"));
            // modeType 2, entryState 1 and openState 1 arrive in that order.
            Assert.Equal(new[] { 2, 1, 1 }, state);
        }

        [Fact]
        public void ChapterRaceReportsItsStarsAndTheNextLevelOpens()
        {
            ThroughSend.ThroughMainSend(ThroughProtocolMain.Player);
            // The request for the player's chapters goes out as 29/1.
            Assert.NotNull(Sent(29, 1));
            Push(Pack(29, 2, "sender", 1, "sections", new List<NetPacket> { Pack(0, 0, "title", "one", "levels", new List<NetPacket> {
                Pack(0, 0, "section_id", 1, "level_id", 1, "race_mode", (int)ThroughRaceMode.RACE, "lock", 1),
                Pack(0, 0, "section_id", 1, "level_id", 2, "race_mode", (int)ThroughRaceMode.RACE, "lock", 0) }) }));
            // According to these asserts, lock 0 leaves level 2 locked until a result for level 1
            // arrives.
            Assert.True(ThroughDefines.IsLocked(1, 2));
            // The card style and card ids pick section 1, level 1; the score packet reports those
            // ids back.
            Singleton<GlobalData>.Instance.currentCardInfo.cardStyleID = 1;
            Singleton<GlobalData>.Instance.currentCardInfo.cardID = 1;
            var race = StartRace(RaceMode.PVESpeed, GameMode.Speed, Member(Self)).Manager;
            Assert.IsType<ThroughSpeedRace>(race);
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameState.ReachEnd, 1500));
            var score = Sent(29, 3);
            // The finished race reports section 1, level 1, 3 stars and sender 1 as 29/3.
            Assert.Equal((1, 1, 3, 1), (score.GetField<int>("section_id"), score.GetField<int>("level_id"), score.GetField<int>("star"), score.GetField<int>("sender")));
            Push(Pack(29, 4, "sender", 1, "section_id", 1, "level_id", 1, "star", 3));
            // After the 29/4 answer, level 1 holds 3 stars and level 2 is open.
            Assert.Equal(3, ThroughDefines.GeLevelInfo(1, 1).cardStar);
            Assert.False(ThroughDefines.IsLocked(1, 2));
        }

        [Fact]
        public void SpeedAndItemGuideProgressGoToTheServerApart()
        {
            AccountSend.SetSkillDriverLevel(2, 3);
            var sent = Sent(10, 127);
            // The two progress values go out in separate fields of one 10/127 packet.
            Assert.Equal(2, sent.GetField<int>(FieldName.SpeedGuideProgress));
            Assert.Equal(3, sent.GetField<int>(FieldName.ItemGuideProgress));
        }

        [Fact]
        public void GuideAndUnlocksFollowThePlayersProgress()
        {
            // One unlock row: SeasonRace needs player level 20 and the OpenedDriverLevel value
            // given in the row.
            Table<UnlockLimitInfo>("unlock_limit.bytes", "Id\tPlayerLevel\tOpenedDriverLevel\tTitle\tPreTitle\tSpriteName", "SeasonRace\t20\t7\t\t\t");
            var player = Singleton<GlobalData>.Instance.PlayerInfo;
            player.Level = (Int)25;
            player.OpenedDriverLevel = DriverLevelType.LicenseD;
            // Level 25 passes the row's 20, but with licence D the system stays closed, and the
            // PVE tip is off as well.
            Assert.False(UnlockLimitInfo.IsSystemEnable(SystemLimitType.SeasonRace));
            Assert.False(TipManager.CanTip(FocusId.PVEFocus));
            player.OpenedDriverLevel = DriverLevelType.LicenseC;
            // Licence C opens both the system and the tip.
            Assert.True(UnlockLimitInfo.IsSystemEnable(SystemLimitType.SeasonRace));
            Assert.True(TipManager.CanTip(FocusId.PVEFocus));
            player.Level = (Int)19;
            // Level 19, below the row's 20, closes the season race again, while Lovers, which has
            // no row, stays enabled.
            Assert.False(UnlockLimitInfo.IsSystemEnable(SystemLimitType.SeasonRace));
            Assert.False(TipManager.CanChampionSeason(19));
            Assert.True(UnlockLimitInfo.IsSystemEnable(SystemLimitType.Lovers));
            Assert.True(TipManager.CanTip(FocusId.RaceHitWallFocus));
        }
    }
}
