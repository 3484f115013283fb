/*
 * Exercises the network layer at three depths: NetPacket framing on its own, packets handed
 * straight to ModuleReceiveManager, and full client runs against a GameServer over real sockets.
 * Boot rebuilds the settings, singletons, UI dependency data and NetManager that a login needs,
 * then picks the first recommended server from the list the GameServer serves. Dispose stops that
 * server. Socket tests pump frames through Until, which also sleeps so both ends' socket threads
 * can run, while the timeout test only counts frames.
 */
using System.Collections.Generic;
using System.IO;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class NetworkTests : GameTest
    {
        [Fact]
        public void PacketFieldsComeBackFromTheirFrame()
        {
            // The inner packet is nested twice, once as a plain field and once as a list element,
            // so both nesting paths are checked.
            var inner = new NetPacket();
            inner.SetField("id", 7);
            var p = new NetPacket();
            p.protocolMain = 10;
            p.protocolSub = 23;
            // Each field covers one value kind the frame must carry: a negative int, a byte above
            // 127, a non-ASCII string, a bool, a long needing more than 32 bits (-1L << 40 is
            // -1099511627776), the largest ulong, a float, raw bytes, a nested packet, and lists
            // of ints, strings (one empty) and packets.
            p.SetField("i", -5);
            p.SetField("b", (byte)200);
            p.SetField("s", "名字");
            p.SetField("ok", true);
            p.SetField("l", -1L << 40);
            p.SetField("Time", ulong.MaxValue);
            p.SetField("f", 1.5f);
            p.SetField("bin", new byte[] { 1, 2 });
            p.SetField("pkg", inner);
            p.SetField("ids", new List<int> { 3, 4 });
            p.SetField("names", new List<string> { "a", "" });
            p.SetField("items", new List<NetPacket> { inner });
            // A null value: the asserts below expect this field to be absent after the round trip,
            // not present with null.
            p.SetField("none", null);
            var frame = p.ToByteArr();
            // The Int32 at byte offset 3 of the frame must equal the whole frame's length, so the
            // header holds the total size including itself.
            Assert.Equal(frame.Length, System.BitConverter.ToInt32(frame, 3));
            var q = new NetPacket();
            // The complete frame is fed in one call; ReceiveLen is checked at the end against the
            // same length.
            q.AddByteArr(frame);
            Assert.Equal(10, q.protocolMain);
            Assert.Equal(23, q.protocolSub);
            Assert.Equal(-5, (int)q.GetField("i"));
            // 200 comes back as 200, not -56, so the byte must be read unsigned.
            Assert.Equal(200, (int)q.GetField("b"));
            Assert.Equal("名字", q.GetField<string>("s"));
            Assert.True(q.GetField<bool>("ok"));
            Assert.Equal(-1L << 40, q.GetField<long>("l"));
            Assert.Equal(ulong.MaxValue, q.GetField<ulong>("Time"));
            // The float is read back as a double and narrowed; 1.5 is exact in both types, so
            // plain equality holds.
            Assert.Equal(1.5f, (float)q.GetField<double>("f"));
            Assert.Equal(new byte[] { 1, 2 }, q.GetField<byte[]>("bin"));
            Assert.Equal(7, q.GetField<NetPacket>("pkg").GetField<int>("id"));
            Assert.Equal(new List<int> { 3, 4 }, q.GetField<List<int>>("ids"));
            Assert.Equal(new List<string> { "a", "" }, q.GetField<List<string>>("names"));
            Assert.Equal(7, q.GetField<List<NetPacket>>("items")[0].GetField<int>("id"));
            Assert.False(q.HasField("none"));
            Assert.Null(q.GetField("none"));
            Assert.Equal(frame.Length, q.ReceiveLen);
        }

        [Fact]
        public void PacketReachesTheReceiverOfItsMainId()
        {
            // Pack takes the main id, the sub id, then name/value pairs: here two fields.
            var pack = GameServer.Pack(10, 130, "stamina", 12, "staminaLimit", 90);
            // No frames run between Process and the asserts, so the values must already be in
            // PlayerInfo when Process returns.
            Singleton<ModuleReceiveManager>.Instance.Process(pack);
            Assert.Equal(12, (int)Singleton<GlobalData>.Instance.PlayerInfo.Stamina);
            Assert.Equal(90, (int)Singleton<GlobalData>.Instance.PlayerInfo.StaminaLimit);
        }

        /// <summary>
        /// Set only by Boot; tests that never boot leave it null, which Dispose allows for.
        /// </summary>
        GameServer server;

        // Frames with a short real pause, so the socket threads of both ends get their turn.
        static bool Until(System.Func<bool> done)
        {
            // Runs up to 2500 frames with a 2 ms sleep in each, so at least 5 s of real time
            // passes before it gives up and returns false.
            return Player.RunUntil(() => { System.Threading.Thread.Sleep(2); return done(); }, 2500);
        }

        static void Write(string path, string text)
        {
            // File.WriteAllText does not create missing folders, so the directory is made first.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        // What the boot scene has ready before the login: settings, SDK.conf, the scene list, the
        // text table, the loading object and the UI prefab list (CarLight, which GlobalManager loads);
        // then a NetManager with HeartInterval set, the server list fetched from the extrazonelist
        // setting and its server chosen, as the login screen does.
        void Boot()
        {
            // The server starts first because its HostUrl is written into the zone list file
            // further down.
            server = new GameServer();
            server.Start();
            // Settings.txt is written before GameSetting.Clean, so the version read afterwards
            // comes from this file.
            Write(Path.Combine(Application.dataPath, "Resources", "Settings.txt"), "version=1.0.0\nres_version=1");
            GameSetting.Clean();
            AssetPath.VERSION_NAME = SystemInfoUtil.GetVersionName();
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKType\":\"basic\",\"SDKchannelId\":\"0\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            GlobalDefines.SceneConfigContent = "<Scenes><Scene id=\"Main\" GameSceneType=\"Scene\" path=\"Main\" DestroyWeight=\"0\" Background=\"f\"" +
                " BackgroundMusic=\"\" TopWidgetGoBack=\"f\" TopWidgetMenu=\"f\" BottomWidgetChat=\"f\" BottomWidgetQChat=\"f\"" +
                " BottomWidgetJump=\"f\" PopTopWidget=\"f\" ShowLoading=\"f\"/></Scenes>";
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key\tzh_CN"));
            LanguageLoader.ClearLangTexts();
            // Every singleton the login path touches is rebuilt, so no state from an earlier test
            // carries over.
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<GlobalManager>();
            ResetSingleton<GlobalData>();
            ResetSingleton<ModuleReceiveManager>();
            ResetSingleton<ServerListConfig>();
            ResetSingleton<LoginUtily>();
            ResetSingleton<SceneManager>();
            ResetSingleton<Loading>();
            Assert.NotNull(Singleton<Loading>.Instance);
            var ui = Path.Combine(AssetPath.PackageBundlePath, "UIPrefab");
            Write(Path.Combine(ui, "UIPrefabDependencesData.txt"), "{\"ResPublicMisc/CarLight\":{\"Name\":\"carlight\"}}");
            Write(Path.Combine(ui, "BaseAssetsData.txt"), "{}");
            bool ready = false;
            // The dependency data loads through a callback; 30 frames is the bound for it to
            // arrive.
            UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 30));
            Write(ZoneConfig.ExtraZoneListFilePath, server.HostUrl + ";1;0;");
            var go = new GameObject("NetManager");
            // The object is inactive while the component is added. Unity therefore defers the
            // NetManager's Awake until SetActive(true), after HeartInterval is set.
            go.SetActive(false);
            go.AddComponent<NetManager>().HeartInterval = 5;
            go.SetActive(true);
            ready = false;
            // The list is fetched from the GameServer whose address was just written to the zone
            // list file, within 300 frames.
            Singleton<GlobalData>.Instance.ZoneConfig.RequestServerList(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 300));
            // The first recommended server's key and id become the gateway's server name and id.
            var vo = Singleton<ServerListConfig>.Instance.GetRecommendServerVos()[0];
            NetManager.GateWay.ServerName = vo.Key;
            NetManager.GateWay.ServerID = vo.ServerId;
        }

        public override void Dispose()
        {
            // Null-conditional, since only tests that call Boot have a server.
            server?.Stop();
            base.Dispose();
        }

        [Fact]
        public void BannedAccountStopsTheLogin()
        {
            Boot();
            // The server answers the client's 10/9 request with a 100/100 packet carrying rtCode
            // 1003 and a message.
            server.On(10, 9, req => new[] { GameServer.Pack(100, 100, "rtCode", 1003, "rtMsg", "banned") });
            int code = 0;
            System.Action<int> onError = c => code = c;
            // LoginModel.Instance outlives the test. The handler is removed right after the wait,
            // before any assert can throw and leave it attached.
            LoginModel.Instance.LoginError += onError;
            Singleton<LoginUtily>.Instance.Login("bob", "pw");
            bool stopped = Until(() => code != 0);
            LoginModel.Instance.LoginError -= onError;
            Assert.True(stopped);
            Assert.Equal(1003, code);
            // No 10/22 packet reached the server after the error.
            Assert.Null(server.Last(10, 22));
        }

        [Fact]
        public void PauseTellsTheServerTheSdkLoginIsOn()
        {
            Boot();
            // The gateway is pointed straight at the server's TCP port instead of an address from
            // the server list.
            NetManager.GateWay.Url = "127.0.0.1";
            NetManager.GateWay.Port = server.TcpPort;
            NetManager.GateWay.Connect();
            Assert.True(Until(() => NetManager.GateWay.IsConnected()));
            // Both flags are set before the pause call. The test then expects a 7/1 packet whose
            // sdkon field is true.
            adManager.Instance.isCloseSerAd = false;
            NetManager.Instance.setbEntrySDK(true);
            NetManager.Instance.OnApplicationPause(true);
            Assert.True(Until(() => server.Last(7, 1) != null));
            Assert.True(server.Last(7, 1).GetField<bool>("sdkon"));
        }

        [Fact]
        public void ServerClosingTheConnectionIsReportedAndTheSocketConnectsAgain()
        {
            // Port 0 lets the OS pick a free loopback port, read back from LocalEndpoint.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            var socket = new TCPSocket(false);
            string error = null;
            socket.addListener(e => error = e, SocketEvent.CONNECT_ERROR);
            // An ON_READ listener is registered, though its handler does nothing.
            socket.addListener((byte[] data) => { }, SocketEvent.ON_READ);
            socket.Connect("127.0.0.1", port);
            // The first connection is accepted and closed at once, so it ends from the server's
            // side and CONNECT_ERROR should be raised.
            listener.AcceptTcpClient().Close();
            bool reported = Until(() => error != null);
            // The same TCPSocket object connects again after the error.
            socket.Connect("127.0.0.1", port);
            var peer = listener.AcceptTcpClient();
            bool connected = Until(() => socket.IsConnected);
            // Cleanup runs before the asserts, so the socket and listener are released whatever
            // the outcome.
            socket.Disconnect();
            peer.Close();
            listener.Stop();
            Assert.True(reported);
            Assert.True(connected);
        }

        [Fact]
        public void RequestWithNoAnswerTimesOut()
        {
            Player.RunFrames(300);
            bool timedOut = false;
            // The response callback returns true and the timeout action sets the flag; TestTimeout
            // checks the deadline on demand.
            var request = SocketCtrl.ResponseCallback.Create(103, 2, pack => true, () => timedOut = true);
            request.TestTimeout();
            // Straight after creation the 15 s has not passed, so the timeout action has not run.
            Assert.False(timedOut);
            // 16 s of frames, past the 15 s timeout.
            Player.RunFrames(480);
            request.TestTimeout();
            Assert.True(timedOut);
        }
    }
}
