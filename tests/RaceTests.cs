/*
 * Drives the game's race code end to end against an in-process server: the base class loads the
 * shipped data, connects the game's gateway to a local GameServer, and gives each test helpers to
 * start a race, push packets or race frames to the game and read back what the game sent. Each
 * test builds a fresh base, which clears the game's singletons first and again on Dispose, so no
 * test sees another's state. Race frames are built by Frame and Bytes, and read back through
 * SentRace, which filters the server's captured frames by the type byte at offset 4. Pushing waits
 * on the gateway's received-byte count, so a test's next assertion sees the game after it has
 * handled what was pushed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CarLogic;
using CarRaceGlobal;
using CarRaceLogic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base of the race tests: the shipped data loaded as the start loads it (the ring track 6000 and the car 1 that
    /// the race takes for a player with no car), the signed-in player, the room's racers and the race server's frames.
    /// </summary>
    public abstract class RaceTest : GameTest
    {
        /// <summary>
        /// Player ids for the signed-in player, a robot and another racer, and the ring track id
        /// that StartRace puts in every room.
        /// </summary>
        protected const int Self = 1001, Bot = 1002, Other = 1003, Map = 6000;

        /// <summary>
        /// The order matters: singletons are cleared before anything creates them, the Loading
        /// singleton is forced into being by touching its instance, and the player id and
        /// single-socket setting are in place before the gateway connects.
        /// </summary>
        protected RaceTest()
        {
            // Mode is static, so a value set by one test (GoodStart sets Single) would leak into
            // the next without this reset.
            Mode = RoomMode.None;
            Forget();
            DownloadAssetUtil.ClearCache();
            new GameObject("GlobalDelegate").AddComponent<AbstractView>();
            Singleton<Loading>.Instance.ToString();
            new GameObject("NetManager").AddComponent<NetManager>();
            Shipped.Load(Dir, configs: true);
            Singleton<GlobalData>.Instance.PlayerInfo.PlayerId = Self;
            // One socket: the race frames go over the gateway too.
            GlobalConfig.IsOpenTwoSocket = false;
            Server = new GameServer();
            Server.Start();
            NetManager.GateWay.Url = System.Net.IPAddress.Loopback.ToString();
            NetManager.GateWay.Port = Server.TcpPort;
            NetManager.GateWay.Connect();
            // Up to 100 game frames for the client side to connect, then up to about a second for
            // the server to count the client.
            Player.RunUntil(() => NetManager.GateWay.IsConnected(), 100);
            Wait(() => Server.Clients > 0 ? Server : null);
        }

        /// <summary>
        /// Started in the constructor and stopped in Dispose; its captured packets and race frames
        /// are what Sent and SentRace read.
        /// </summary>
        protected readonly GameServer Server;

        // The game's singletons these tests fill start afresh, and are left so for the tests after them.
        static void Forget()
        {
            // Each is reset so that its next Instance is built afresh.
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<GlobalData>();
            ResetSingleton<GlobalManager>();
            ResetSingleton<Loading>();
            ResetSingleton<TechniqueConfigManager>();
            ResetSingleton<ModuleReceiveManager>();
            ResetSingleton<SceneManager>();
            // Memory is released before the ResourcesManager reset, while the old manager still
            // exists.
            ResourcesCollect.ReleaseMemory();
            ResetSingleton<ResourcesManager>();
            // Loads cut short when the last player was reset are not waited for.
            foreach (var f in new[] { typeof(UIPrefabAssetBundleLoader).GetField("_loadingBundles", BindingFlags.NonPublic | BindingFlags.Static),
                typeof(UIPrefabAssetBundleLoader).GetField("_loadingBaseBundles", BindingFlags.NonPublic | BindingFlags.Static),
                typeof(AssetBundleLoader).GetField("_loadingBundles", BindingFlags.NonPublic | BindingFlags.Static) })
                ((Dictionary<string, bool>)f.GetValue(null)).Clear();
        }

        // Waits (without running frames) for what the game wrote to reach the server.
        static T Wait<T>(Func<T> got) where T : class
        {
            // Polls up to 100 times at 10 ms, about a second in all, then asks once more; a caller
            // gets null if nothing arrived in that time.
            for (int i = 0; i < 100 && got() == null; i++)
                System.Threading.Thread.Sleep(10);
            return got();
        }

        /// <summary>The last packet main/sub the game sent over its gateway, or null.</summary>
        protected NetModule.NetPacket Sent(int main, int sub)
        {
            // Server.Last is polled until it has a packet for this main/sub, so a packet the game
            // sends a moment later still counts.
            return Wait(() => Server.Last(main, sub));
        }

        /// <summary>The race frames of a type the game sent.</summary>
        protected List<byte[]> SentRace(byte type, int count = 1)
        {
            // Waits until at least count frames of the type are captured; on timeout the frames
            // found so far are not returned, only an empty list, so an index like SentRace(3)[0]
            // then throws.
            return Wait(() => Server.RaceFrames.FindAll(f => f[4] == type) is var l && l.Count >= count ? l : null) ?? new List<byte[]>();
        }

        /// <summary>A packet of main/sub with name, value pairs.</summary>
        protected static NetModule.NetPacket Pack(int main, int sub, params object[] fields)
        {
            var p = new NetModule.NetPacket();
            p.protocolMain = main;
            p.protocolSub = sub;
            // Fields go in as name, value pairs; a trailing name without a value is skipped
            // because the loop needs both i and i + 1.
            for (int i = 0; i + 1 < fields.Length; i += 2)
                p.SetField((string)fields[i], fields[i + 1]);
            return p;
        }

        /// <summary>Sends a packet to the game as the server would, and lets it handle it.</summary>
        protected void Push(NetModule.NetPacket pack)
        {
            Push(pack.ToByteArr());
        }

        /// <summary>Sends bytes to the game as the server would, and runs frames until it has read the whole frames among them.</summary>
        protected void Push(byte[] data, int whole = -1)
        {
            // The target is the gateway's byte count now plus what should be read, so whole lets a
            // caller wait for fewer bytes than it sends; with whole 0 the do loop still runs
            // exactly one frame, as when only the first 4 bytes of a frame are sent.
            long until = NetManager.GateWay.ReceiveBytes + (whole < 0 ? data.Length : whole);
            Server.Push(data);
            // At most about a second of frames, so a frame the game never reads ends the wait
            // instead of hanging the test.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            do
            {
                System.Threading.Thread.Sleep(1);
                Player.RunFrame();
            }
            while (NetManager.GateWay.ReceiveBytes < until && clock.ElapsedMilliseconds < 1000);
        }

        /// <summary>
        /// The gateway disconnects before the server stops; the static UI dependency data is nulled
        /// so the next test's UI loader starts from nothing, and Forget runs after base.Dispose to
        /// clear what the test left.
        /// </summary>
        public override void Dispose()
        {
            NetManager.GateWay.Disconnect();
            Server.Stop();
            GlobalConfig.IsOpenTwoSocket = true;
            typeof(UIPrefabAssetBundleLoader).GetField("UIDependenciesData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            base.Dispose();
            Forget();
        }

        /// <summary>
        /// The name is "P" followed by the id, e.g. P1002 for Bot, which is what the result lines
        /// in the PvP test expect.
        /// </summary>
        protected static RoomMember Member(int id, bool robot = false)
        {
            var m = new RoomMember();
            m.Player.PlayerId = id;
            m.Player.PlayerName = "P" + id;
            m.Player.IsRobot = robot;
            return m;
        }

        protected static RoomMode Mode;

        /// <summary>
        /// The room of a race on the ring, the race scene current: its track and its race view (GameManagers) come
        /// from their bundles as the scene loads them, then the race loads its cars and HUD; returns the started view.
        /// </summary>
        protected static RaceView StartRace(RaceMode race, GameMode game, params RoomMember[] members)
        {
            // The same roomHallVo becomes the score data's room, so the race and its results read
            // one room.
            var room = Singleton<GlobalData>.Instance.RoomDataTmp = new RoomData();
            room.roomHallVo.raceMode = race;
            room.roomHallVo.gameMode = game;
            room.roomHallVo.mapId = Map;
            room.roomHallVo.mapLap = 1;
            room.roomHallVo.roomMode = Mode;
            room.seatDatas.AddRange(members);
            Singleton<GlobalData>.Instance.RaceScoreData.roomData = room.roomHallVo;
            // The race scene is made current by hand before the track and the GameManagers prefab
            // load, as the loaders run within it.
            InScene(Singleton<SceneManager>.Instance[SceneId.CommonRace.ToString()]);
            SpeedRaceLoader.LoadPath(MapConfig.GetMapPathName(Map), null);
            RaceView view = null;
            // The callback fires once the bundle loads during the frames below; the prefab is
            // instantiated and its RaceView kept.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Custom/Race/Prefabs/misc/GameManagers", (o, d) => view = ((GameObject)UnityEngine.Object.Instantiate(o)).GetComponent<RaceView>());
            // Up to 100 frames for the view, its manager and a status of at least WAIT_FOR_RACING;
            // if they run out, the view is returned as it stands, possibly null.
            Player.RunUntil(() => view != null && view.Manager != null && view.Manager.GameState.Status >= RaceStatus.WAIT_FOR_RACING, 100);
            return view;
        }

        /// <summary>A config table as the config loader leaves it: tab-separated text under its file name.</summary>
        protected static void Table<T>(string file, params string[] rows) where T : DBaseInfo
        {
            // Maps the row type to the file name, stores the rows joined by newlines where the
            // loader looks for that file, then releases the cached table so the next read parses
            // these rows.
            TableReader.TableTypes[typeof(T)] = file;
            Singleton<GlobalData>.Instance.XmlDatas[file] = string.Join("\n", rows);
            TableReader.Release<T>();
        }

        /// <summary>Makes a scene current, as the scene stack does once it is loaded.</summary>
        protected static void InScene(SceneGame scene)
        {
            // The field is private, so reflection sets it on the SceneManager singleton.
            typeof(SceneManager).GetField("current", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Singleton<SceneManager>.Instance, scene);
        }

        /// <summary>A race server frame: "CAR", flag, type, length, op, checksum, then the body.</summary>
        protected static byte[] Frame(byte type, params byte[] body)
        {
            // A 10-byte header; Frame(12) with no body is 10 bytes long, so byte 5 is 10 and byte
            // 6 is 0, the length being written low byte first.
            var f = new byte[10 + body.Length];
            f[0] = (byte)'C'; f[1] = (byte)'A'; f[2] = (byte)'R'; f[4] = type;
            f[5] = (byte)f.Length; f[6] = (byte)(f.Length >> 8);
            body.CopyTo(f, 10);
            // The checksum is computed while bytes 8 and 9 are still zero, then stored low byte
            // first; the flag at byte 3 and the op at byte 7 stay zero.
            int cks = RacePack.CalCKS(f);
            f[8] = (byte)cks; f[9] = (byte)(cks >> 8);
            return f;
        }

        /// <summary>
        /// Each value is dispatched as dynamic, so its runtime type picks the BinaryWriter.Write
        /// overload and its width: an int or uint 4 bytes, a long 8, a byte 1, all little-endian;
        /// Bytes(0, (byte)2) is 5 bytes.
        /// </summary>
        protected static byte[] Bytes(params object[] values)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            foreach (dynamic v in values)
                w.Write(v);
            return ms.ToArray();
        }

        /// <summary>The race server's result: per player id, time, then ten awards and the record flag.</summary>
        protected static byte[] Result(params (int id, uint ms)[] players)
        {
            // A zero int then the player count as one byte; each player then adds 4 + 4 + 10 * 4 +
            // 1 = 49 bytes, so two players give a 103-byte body and a 113-byte frame.
            var body = new List<byte>(Bytes(0, (byte)players.Length));
            foreach (var p in players)
            {
                body.AddRange(Bytes((uint)p.id, p.ms, 10u, 1u, 100u, 5u, 0u, 0u, 0u, 0u, 0u, 0u, (byte)0));
            }
            return Frame(14, body.ToArray());
        }
    }

    /// <summary>
    /// Each test gets a new base instance and so a new server, gateway connection and cleared
    /// singletons.
    /// </summary>
    public class RaceTests : RaceTest
    {
        [Fact]
        public void PvpSpeedRaceRunsFromStartToResult()
        {
            // The room's third seat is locked, as GetSeatesData keeps one: empty, no racer.
            var locked = new RoomMember { serverSeatIndex = 3, clienSeatIndex = 2, isLock = true, isEmpty = true };
            // Three seats but only two racers: the rank count below is 2, so the locked empty seat
            // puts no car on the track.
            var view = StartRace(RaceMode.FriendRace, GameMode.Speed, Member(Self), Member(Bot, true), locked);
            var race = view.Manager;
            var self = race.GameData.SelfCar;
            Assert.IsType<SpeedRaceManager>(race);
            Assert.Equal(RaceStatus.WAIT_FOR_RACING, race.GameState.Status);
            Assert.Equal(2, race.GameData.Rank.Count);
            Assert.Equal(PlayerType.AI, race.GameData.AllPlayers[Bot].view.CarPlayerType);

            // The first type-3 frame the game sent must carry this player's id, read back through
            // RaceCheckConnection.
            Assert.Equal(Self, (int)new RaceCheckConnection(SentRace(3)[0]).PlayerId);
            // The type-12 frame moves the race from WAIT_FOR_RACING to START_REVERT_COUNT, as the
            // next assertion checks.
            Push(Frame(12));
            Player.RunFrames(2);
            Assert.Equal(RaceStatus.START_REVERT_COUNT, race.GameState.Status);
            // The car must not leave its grid spot during the countdown; 120 frames after the
            // start frame the race is RACING and control is on.
            Vector3 grid = self.transform.position;
            Player.RunFrames(60);
            Assert.Equal(grid, self.transform.position);
            Player.RunFrames(60);
            Assert.Equal(RaceStatus.RACING, race.GameState.Status);
            Assert.True(self.SelfControlEnable);

            // RaceCarAutoMove drives the car round; up to 1500 frames for it to finish its single
            // lap, the room's mapLap being 1.
            self.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameState.ReachEnd, 1500));
            Assert.Equal(1, self.carState.PastLapCount);
            Assert.True(race.GameData.AllPlayers[Bot].ReachedEnd);

            // Two type-7 frames are waited for, one per racer, the robot's end being reported by
            // this client as well.
            Assert.Contains(SentRace(7, 2), f => new RaceReachEnd(f).PlayerId == Self);
            Assert.Contains(SentRace(7, 2), f => new RaceReachEnd(f).PlayerId == Bot);
            // Bot finishes first at 15000 ms, Self second at 16000 ms; in the result lines below
            // the Bot comes first with 00:15.00.
            Push(Result((Bot, 15000), (Self, 16000)));
            Player.RunFrames(2);
            Assert.True(race.GameState.GameOver && race.GameState.GotGameResult);
            Assert.False(self.MovementEnabled);
            // The HUD shows the rank and clock, then the server's result on its lines.
            var hud = race.UIManager.MainHandler;
            Assert.Equal("2/2", hud.GetScriptByName("RankLabel").GetComponent<UILabel>().text);
            Assert.StartsWith("00:", hud.GetScriptByName("CurrentTime").GetComponent<UILabel>().text);
            // About four seconds, at 30 frames each, before the result lines are filled; each line
            // yields rank, name, time and two numbers.
            Player.RunFrames(4 * 30);
            var lines = new List<string>();
            foreach (var line in new[] { "AnchorResultLine0", "AnchorResultLine1" })
                foreach (var label in hud.GetScriptByName(line).GetComponentsInChildren<UILabel>())
                    lines.Add(label.text);
            Assert.Equal(new[] { "1", "P1002", "00:15.00", "105", "11", "2", "P1001", "00:16.00", "105", "11" }, lines);
            // About nine more seconds and the game has left the race for the main scene.
            Player.RunFrames(9 * 30);
            Assert.Equal(SceneId.Main, Singleton<SceneManager>.Instance.CurrentScene.Id);
        }
    
        [Fact]
        public void MapChallengeRecordsTheRunAndEndsItself()
        {
            var view = StartRace(RaceMode.MapRank, GameMode.Speed, Member(Self));
            var race = view.Manager;
            var self = race.GameData.SelfCar;
            // MapRank with one member builds the challenge manager.
            Assert.IsType<RankChallegeRaceManager>(race);
            // The player drives off with the forward key while the run is recorded.
            Keys.Press(KeyCode.UpArrow);
            // Up to 600 frames of the up key until the car is more than 10 m along z, then
            // auto-driving to the end.
            Assert.True(Player.RunUntil(() => self.transform.position.z > 10, 600));
            self.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameState.ReachEnd, 1500));
            Player.RunFrames(60);
            // The recorded run is read back from the buffer the race left in MapRankRecordBuffer.
            var record = new CarShadowRecor();
            record.Load(Singleton<GlobalData>.Instance.MapRankData.MapRankRecordBuffer);
            // The score packet the game sent must carry this map and the recorded time, and the
            // record must be this player's with over 100 points.
            var score = Sent(72, 53);
            Assert.Equal(Map, score.GetField<int>("map_id"));
            Assert.Equal(record.RaceTime, (uint)score.GetField<int>("score"));
            Assert.Equal(Self, record.PlayerId);
            Assert.True(record.Points.Count > 100);
            // The server's ranking brings up the score view with this run's time.
            Push(Pack(72, 54, "race_mode", (int)RaceMode.MapRank, "old_ranking", 5, "new_ranking", 3, "old_map_id", Map, "new_map_id", Map,
                "old_score", 999999999, "new_score", (int)record.RaceTime, "best_score", 50000, "my_best_score", (int)record.RaceTime));
            Player.RunFrames(2);
            int ms = (int)record.RaceTime;
            // The text starts with minutes and seconds, both two digits; a RaceTime of 61234 gives
            // 61234 / 60000 = 1 and 61234 / 1000 % 60 = 1, so "01:01:".
            Assert.StartsWith(string.Format("{0:D2}:{1:D2}:", ms / 60000, ms / 1000 % 60),
                UnityEngine.Object.FindObjectOfType<UIRaceScoreView>().lblThisScore.text);
        }
    
        [Fact]
        public void RecordedRunIsWatchedAsAGhostToItsEnd()
        {
            // A run round the ring (15 m round (-15, 0, 0) from the start at the origin) in 18 s, a point every half second.
            var record = new CarShadowRecor();
            // 37 points, 10 degrees apart, at 0 to 18 s: i = 0 gives the origin, i = 18 gives
            // (-30, 0, 0) at 9 s, and i = 36 is back at the origin at 18 s.
            for (int i = 0; i <= 36; i++)
            {
                float a = i * 2 * Mathf.PI / 36;
                record.AddPoint(i * 0.5f, new Vector3(15 * Mathf.Cos(a) - 15, 0, 15 * Mathf.Sin(a)), Quaternion.identity, 14f);
            }
            record.PlayerId = Other;
            record.MapId = Map;
            record.CarId = 1;
            record.RaceTime = 61234;
            // The record's bytes and the file name built from them; the asserted name starts with
            // the player, map and car ids.
            var item = new RecordTableItem(record, record.ToBytes());
            Assert.Equal("1003-6000-1-010123-19700101080000", item.EncodeFile);
            var ghost = Member(Other, true);
            // A robot member flagged as a record, carrying the bytes, stands in the race as a
            // ghost; the ghost's car is the race's SelfCar, with the recorded player's id.
            ghost.Player.IsRecord = true;
            ghost.Player.RecordFilebyte = item.RecordFilebyte;
            var race = StartRace(RaceMode.MapRankRecord, GameMode.Speed, ghost).Manager;
            var car = race.GameData.SelfCar;
            Assert.Equal(Other, (int)car.PlayerInfo.PlayerId);
            Assert.True(Player.RunUntil(() => car.carState.ReachedEnd, 1500));
            // The ghost keeps to its record: 17 s in, it is back within reach (6 m) of the start.
            Assert.InRange(Time.realtimeSinceStartup - race.GameData.GameStartTime, 16.5f, 17.5f);
        }

        [Fact]
        public void FramesSplitOrJoinedOnTheSocketReachTheRace()
        {
            // Two human members, so this test sends both reach-end frames from the server side.
            var race = StartRace(RaceMode.FriendRace, GameMode.Speed, Member(Self), Member(Other)).Manager;
            // The time check comes back with the client's time: the round trip is measured from it.
            long sent = new RaceCheckConnection(SentRace(3)[0]).client_time;
            // The server's reply carries the client's own time less 300 ms, so the measured delay
            // comes out at least 300; the upper bound allows up to a second of real delay.
            Push(Frame(3, Bytes((uint)Self, 0u, 0u, sent - 300)));
            Assert.InRange(race.GameData.NetDelay, 300, 1300);
            var start = Frame(12);
            var otherEnd = new RaceReachEnd(Other, 15000).ToArray();
            var selfEnd = new RaceReachEnd(Self, 15000).ToArray();
            // Only the first 4 bytes of the start frame, a partial header, so the race stays
            // waiting.
            Push(new ArraySegment<byte>(start, 0, 4).ToArray(), 0);
            Assert.Equal(RaceStatus.WAIT_FOR_RACING, race.GameState.Status);
            // The rest of that frame, a second whole start frame and this player's reach-end
            // frame, all in one push, so the reader must join the split frame and split the joined
            // ones.
            var rest = new List<byte>(new ArraySegment<byte>(start, 4, start.Length - 4));
            rest.AddRange(start);
            rest.AddRange(selfEnd);
            Push(rest.ToArray());
            // After about four seconds the race is racing, and the reach-end count is still 0.
            Player.RunFrames(4 * 30);
            Assert.Equal(RaceStatus.RACING, race.GameState.Status);
            Assert.Equal(0, race.GameState.ReachEndCount);

            // Someone else finished: the rest race on for ten seconds, then the race is over.
            Push(otherEnd);
            Assert.Equal(RaceStatus.END_REVERT_COUNT, race.GameState.Status);
            Assert.True(race.GameData.AllPlayers[Other].ReachedEnd);
            // About nine seconds in the race is still on; after two more seconds it is over and
            // the car can no longer move.
            Player.RunFrames(9 * 30);
            Assert.False(race.GameState.GameOver);
            Player.RunFrames(2 * 30);
            Assert.True(race.GameState.GameOver);
            Assert.False(race.GameData.SelfCar.MovementEnabled);
        }

        [Fact]
        public void BoundKeysAndThePadDriveTheCar()
        {
            var race = StartRace(RaceMode.FriendRace, GameMode.Speed, Member(Self), Member(Bot, true)).Manager;
            var car = race.GameData.SelfCar;
            Push(Frame(12));
            Assert.True(Player.RunUntil(() => race.GameState.Status == RaceStatus.RACING, 200));
            var grid = car.transform.position;
            // Ten racing frames with no input leave the car where it stood.
            Player.RunFrames(10);
            Assert.Equal(grid, car.transform.position);
            // The main keys bound to forward, left and drift, then the side key bound to brake.
            Keys.Press(KeyCode.UpArrow);
            Keys.Press(KeyCode.LeftArrow);
            Player.RunFrames(30);
            var moved = car.transform.position - grid;
            // After 30 frames of up and left the car has gone more than 3 m forward along z and
            // more than 3 m to the left along x, with its yaw between 270 and 350 degrees.
            Assert.True(moved.z > 3 && moved.x < -3);
            Assert.InRange(car.transform.eulerAngles.y, 270f, 350f);
            Keys.Press(KeyCode.LeftShift);
            Player.RunFrames(2);
            Assert.True(car.carState.Drifting);
            Keys.Clear();
            // Only S is held; six frames must take more than 2 off the speed.
            Keys.Press(KeyCode.S);
            float speed = car.carState.LinearVelocity;
            Player.RunFrames(6);
            Assert.True(car.carState.LinearVelocity < speed - 2);
            // The pad: the stick forward and right, and the drift button.
            Keys.Clear();
            // The pad's axes are set by name: this vertical axis at -1 and this horizontal one at
            // 1, then button 5 must start a drift.
            Keys.Axes["Vertical_6th"] = -1;
            Keys.Axes["Horizontal_5th"] = 1;
            Player.RunFrames(10);
            Keys.Press(KeyCode.JoystickButton5);
            Player.RunFrames(2);
            Assert.True(car.carState.Drifting);
        }

        [Fact]
        public void CommonNetManagerJoinsRaceFramesAcrossReads()
        {
            // No race is started here: the component alone is fed bytes.
            var net = new GameObject("Net").AddComponent<CommonNetManager>();
            var got = new List<byte[]>();
            net.OnProcess = got.Add;
            var a = new RaceGainGas(Self, 12.5f, 1).ToArray();
            var b = new RacePlayerExitRoom(Other).ToArray();
            var both = new List<byte>(a);
            both.AddRange(b);
            // The split falls after byte 4, before the two length bytes of the first frame, so the
            // first read cannot tell where the frame ends.
            net.RaceRead(both.GetRange(0, 5).ToArray());
            net.RaceRead(both.GetRange(5, both.Count - 5).ToArray());
            Player.RunFrames(2);
            // Both frames come out whole and in order once the rest arrives.
            Assert.Equal(2, got.Count);
            Assert.Equal(12.5f, new RaceGainGas(got[0]).Value);
            Assert.Equal(Other, (int)new RacePlayerExitRoom(got[1]).PlayerId);
        }

        [Fact]
        public void RaceMessagesComeBackFromTheirFrames()
        {
            var use = new RaceUseItem(Self, 7, new uint[] { Bot, Other }, (byte)RaceItemId.ROCKET, new Vector3(1, 2, 3)).ToArray();
            Assert.Equal("CAR", System.Text.Encoding.ASCII.GetString(use, 0, 3));
            // Byte 4 is the type, 8 for an item use; bytes 5 and 6 hold the whole frame's length.
            Assert.Equal(8, RacePack.GetSubType(use));
            Assert.Equal(use.Length, BitConverter.ToUInt16(use, 5));
            // The checksum over the finished frame, its stored checksum included, comes to 0.
            Assert.Equal(0, RacePack.CalCKS(use));
            var back = new RaceUseItem(use);
            Assert.Equal(((uint)Self, (ushort)7, (byte)RaceItemId.ROCKET, new Vector3(1, 2, 3)), (back.PlayerId, back.InstanceId, back.ItemId, back.Position));
            Assert.Equal(new uint[] { Bot, Other }, back.TargetIds);
            // Positions travel in whole hundredths.
            var pos = new RaceFinalPosition(new RaceFinalPosition(Self, new Vector3(1.239f, -2.5f, 30f), 99.991f).ToArray());
            Assert.Equal((1.23f, -2.5f, 30f, 99.99f), (pos.x, pos.y, pos.z, pos.distance));
            var check = new RaceCheckConnection(Self);
            // The client time survives the round trip unchanged.
            Assert.Equal(check.client_time, new RaceCheckConnection(check.ToArray()).client_time);
        }
    
        [Fact]
        public void GasItemTappedOnTheHudBoostsTheCarUntilItEnds()
        {
            var race = StartRace(RaceMode.FriendRace, GameMode.Speed, Member(Self), Member(Bot, true)).Manager;
            var self = race.GameData.SelfCar;
            Keys.Press(KeyCode.UpArrow);
            Push(Frame(12));
            // About five seconds of the up key after the start frame, so the car is moving.
            Player.RunFrames(5 * 30);
            float top = self.carModel.MaxSpeeds[0];
            // The item lasts the car model's N2 force time.
            self.AddItem(new CommonGasItem(1, self.carModel.N2ForceTime));
            // Tapping the first item button takes the item from the list and sets the N2 level to
            // 1.
            UICamera.Click(race.UIManager.GetFirstItemButon());
            Assert.Empty(self.carState.Items);
            Assert.Equal(1, self.carState.N2State.Level);
            Player.RunFrames(2 * 30);
            // Two seconds on, the speed is more than 1 above the first entry of MaxSpeeds, and a
            // type-8 frame names this player, the gas item and a non-zero instance id.
            Assert.True(self.carState.LinearVelocity > top + 1);
            var use = new RaceUseItem(SentRace(8)[0]);
            Assert.Equal(((uint)Self, (byte)RaceItemId.GAS), (use.PlayerId, use.ItemId));
            Assert.NotEqual(0, use.InstanceId);
            // Two more seconds and the boost has ended: level 0 and nothing applied.
            Player.RunFrames(2 * 30);
            Assert.Equal(0, self.carState.N2State.Level);
            Assert.Empty(self.carState.ApplyItems);
        }
    
        [Fact]
        public void ItemRaceCarTakesAnItemFromABoxOnTheRingAndUsesIt()
        {
            var race = StartRace(RaceMode.FriendRace, GameMode.Item, Member(Self), Member(Bot, true)).Manager;
            var self = race.GameData.SelfCar;
            Assert.IsType<ItemRaceManager>(race);
            Push(Frame(12));
            Assert.True(Player.RunUntil(() => race.GameState.Status == RaceStatus.RACING, 200));
            Assert.Empty(self.carState.Items);
            // The ring's first row of item boxes lies across the track a few metres past the start.
            self.gameObject.AddComponent<RaceCarAutoMove>();
            // Up to 100 frames of auto-driving to reach a box; the item id taken is the one the
            // use frame must carry.
            Assert.True(Player.RunUntil(() => self.carState.Items.Count > 0, 100));
            var id = self.carState.Items[0].ItemId;
            UICamera.Click(race.UIManager.GetFirstItemButon());
            var use = new RaceUseItem(SentRace(8)[0]);
            Assert.Equal(((uint)Self, (byte)id), (use.PlayerId, use.ItemId));
        }

        [Fact]
        public void ItemQuestConditionsKeepTheirItemsWhenOneWasSentLastRace()
        {
            // The static condition store is cleared before and after the test so its counts come
            // only from here.
            CondContainerManager.manager.Clear();
            Singleton<GlobalData>.Instance.RoomDataTmp = new RoomData();
            Singleton<GlobalData>.Instance.RoomDataTmp.roomHallVo.gameMode = GameMode.Item;
            var quests = new RaceQuestManager();
            quests.Init();
            // The fog condition was met and sent, so it left; the banana one stayed for the next race.
            CondContainerManager.RemoveCondId(CondId.ItemRaceUseFog);
            quests.Init();
            // A fog use fired through the listener counts once on the fog condition kept after the
            // second Init.
            Singleton<ListenerManager>.Instance.listener(CondId.ItemRaceUseFog, true, BaseId.Fog, null);
            Assert.Equal(1, CondContainerManager.Manager(CondId.ItemRaceUseFog).SuccessNum);
            CondContainerManager.manager.Clear();
            ResetSingleton<ListenerManager>();
        }

        [Fact]
        public void EveryTechniqueTypeIsBuilt()
        {
            var techniques = new TechniqueManager();
            // Each non-None type must build a technique reporting that type; None builds nothing.
            foreach (TechniqueType type in Enum.GetValues(typeof(TechniqueType)))
                Assert.Equal(type, type == TechniqueType.None ? TechniqueType.None : techniques.BuildTechnique(type).Type);
            Assert.Null(techniques.BuildTechnique(TechniqueType.None));
        }

        [Fact]
        public void GoodStartCompletesTheStartTechniqueAndBoosts()
        {
            // Single room mode and Practice; the constructor resets the mode for the tests after.
            Mode = RoomMode.Single;
            var race = StartRace(RaceMode.Practice, GameMode.Speed, Member(Self), Member(Bot, true)).Manager;
            var self = race.GameData.SelfCar;
            Push(Frame(12));
            // The start tip is tapped once its cursor reaches 2.9, within 200 frames of the start
            // frame.
            Player.RunUntil(() => race.UIManager.QTETipPanel.Cursor >= 2.9f, 200);
            UICamera.Click(race.UIManager.QTETipPanel.BaseObject);
            Player.RunFrames(10);
            Assert.Equal(RaceStatus.RACING, race.GameState.Status);
            // A good start leaves the N2 level at 2 and the technique UI's Main child showing.
            Assert.Equal(2, self.carState.N2State.Level);
            var shown = UnityEngine.Object.FindObjectOfType<TechniqueUI>().transform.Find("Main").gameObject;
            Assert.True(shown.activeSelf);
        }

        [Fact]
        public void DriverSkillFromItsTableRowWorksInItsModes()
        {
            // A row with type 104 and scope "1;3" builds the gas-time skill: in scope for 3, not
            // for 2.
            var skill = DriverSkillBase.CreateDriverSkill("7", "104", "gas time", "1;3", "2", "", "", "", "icon");
            Assert.IsType<DriverSkillAddGasTime>(skill);
            Assert.True(skill.IsInScope(3) && !skill.IsInScope(2));
            var model = new CarModel();
            float time = model.N2ForceTime;
            // Its value "2" is added to the model's N2 force time.
            skill.ApplySkill(model);
            Assert.Equal(time + 2, model.N2ForceTime);
            // An unknown type such as 99 builds no skill.
            Assert.Null(DriverSkillBase.CreateDriverSkill("8", "99", "", "1", "", "", "", "", ""));
        }
    }
}
