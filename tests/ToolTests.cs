using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CarRaceGlobal;
using Kogarasi.WebView;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class ToolTests : GameTest
    {
        public override void Dispose()
        {
            base.Dispose();
            // Static asset state and the engine log hook outlive the test object, so they are
            // cleared here; Bugly(null) marks the agent as not yet asked again.
            AssetTests.Forget();
            Application.RegisterLogCallback(null);
            Bugly(null);
        }

        // Whether the phone has the Bugly agent; null: not yet asked (the JNI stand-in would answer that any Java class is there).
        static void Bugly(bool? present)
        {
            // Both fields take their value from the second letter of their name: for
            // "_buglyAgantChecked" it is 'b', so that field gets present.HasValue, and
            // "_hasBuglyAgant" gets present == true. Bugly(false) sets checked true and has false;
            // Bugly(null) sets both false.
            foreach (var f in new[] { "_buglyAgantChecked", "_hasBuglyAgant" })
                typeof(LoggerWritter).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                    .SetValue(null, f[1] == 'b' ? present.HasValue : present == true);
        }

        // What the hall of a phone without the Bugly agent has up before these tools run: the settings, SDK.conf, the UI prefab list with the global light,
        // the global view, the global manager (which hooks the engine's log), the UI camera and the network manager.
        void Hall()
        {
            Bugly(false);
            AssetTests.FreshPaths();
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKType\":\"basic\",\"SDKchannelId\":\"0\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            var ui = Path.Combine(AssetPath.PackageBundlePath, "UIPrefab");
            AssetTests.Write(Path.Combine(ui, "UIPrefabDependencesData.txt"), "{\"ResPublicMisc/CarLight\":{\"Name\":\"carlight\",\"Atlas\":[],\"TTF\":[],\"image\":[],\"Icon\":[],\"Version\":\"1\",\"CRC\":\"0\"}}");
            AssetTests.Write(Path.Combine(ui, "BaseAssetsData.txt"), "{}");
            Directory.CreateDirectory(Path.Combine(ui, "Prefab"));
            File.WriteAllBytes(Path.Combine(ui, "Prefab", FileConfig.GetAssetBundleName("UIPrefab/Prefab/carlight.assetbundle")), AssetTests.Zip("carlight.prefab", "{}"));
            // The singletons are reset in this order so that Loading starts against a fresh
            // GlobalDelegate and GlobalData.
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<GlobalData>();
            ResetSingleton<Loading>();
            Assert.NotNull(Singleton<Loading>.Instance);
            bool ready = false;
            UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => ready = true);
            // The dependency list loads asynchronously, so frames are run until its callback
            // fires, up to ten.
            Assert.True(Player.RunUntil(() => ready, 10));
            // GlobalManager is made after the UI list is ready, because it needs the global light
            // prefab listed above.
            ResetSingleton<GlobalManager>();
            Assert.NotNull(Singleton<GlobalManager>.Instance);
            new GameObject("UI Root").AddComponent<UICamera>();
            new GameObject("NetManager").AddComponent<NetManager>();
        }

        [Fact]
        public void LogLinesGoToTodaysFileAndOldFilesAreCut()
        {
            Hall();
            // Init must run before logging so that lines from D and from the engine go through the
            // hooked writer into the file.
            LoggerWritter.Init();
            D.LogWarning("ready to race");
            Debug.LogError("engine failed");
            var text = File.ReadAllText(LoggerWritter.LogPath);
            // The test expects a warning line to end in a "---" separator.
            Assert.Contains("ready to race---", text);
            Assert.Contains("engine failed", text);
            Assert.StartsWith("client_" + DateTime.Now.ToString("yyyy_MM_dd"), Path.GetFileName(LoggerWritter.LogPath));
            Assert.EndsWith("-\n", LoggerWritter.ReadLogContent(10));
            // Past 100 MB the oldest file goes, and so does a name not in the dated form.
            var dir = Path.GetDirectoryName(LoggerWritter.LogPath);
            foreach (var n in new[] { "client_2020_01_01.log", "client_2020_01_02.log" })
                using (var f = File.Create(Path.Combine(dir, n))) f.SetLength(60L << 20);
            File.WriteAllText(Path.Combine(dir, "x.log"), "");
            LoggerWritter.DeleteOldLogFile();
            Assert.False(File.Exists(Path.Combine(dir, "client_2020_01_01.log")));
            Assert.True(File.Exists(Path.Combine(dir, "client_2020_01_02.log")));
            Assert.False(File.Exists(Path.Combine(dir, "x.log")));
        }

        [Fact]
        public void AnalyticsEventsArePostedToTheAmbushUrl()
        {
            using (var web = new WebServer())
            {
                Hall();
                // The extra zone list points both the zone and the analytics address at the local
                // server, so posts arrive at /ambush.
                AssetTests.Write(ZoneConfig.ExtraZoneListFilePath, web.Url + ";1;0;" + web.Url + "/ambush");
                ResetSingleton<DataCenterSender>();
                DataAmbush.Instance.Clear();
                Singleton<GlobalData>.Instance.PlayerInfo.PlayerId = 42;
                DataAmbush.OnEvent(AmbushEvent.ClickStart);
                // Only four bodies are awaited, so the repeated ClickStart is expected not to post
                // again.
                DataAmbush.OnEvent(AmbushEvent.ClickStart);
                DataAmbush.OnEvent(AmbushEvent.popCarGet);
                DataAmbush.OnEvent(AmbushEvent.closeCarGet);
                DataAmbush.Instance.OnLevelUp(65);
                // Level 61 is not a multiple of 5 and is not posted; only level 65 yields the
                // fourth body.
                DataAmbush.Instance.OnLevelUp(61);
                Assert.True(HttpTests.Until(() => web.Bodies.Count == 4));
                var posts = web.Bodies.ConvertAll(b => System.Web.HttpUtility.ParseQueryString(Encoding.UTF8.GetString(b)));
                Assert.All(web.Requests, r => Assert.Equal("POST /ambush", r));
                Assert.Equal(new[] { "ClickStart", "popCarGet", "closeCarGet", "playerLv % 5 == 0" }, posts.ConvertAll(p => p["eventName"]));
                Assert.Equal(((int)AmbushEvent.ClickStart).ToString(), posts[0]["eventId"]);
                Assert.Equal("42", posts[0]["playerId"]);
                // The pop and close events of one car gift are expected to share a key.
                Assert.Equal(posts[1]["key"], posts[2]["key"]);
                Assert.Equal("60065", posts[3]["eventId"]);
            }
        }

        [Fact]
        public void AutomaticQualityStepsDownAtOnceAndUpAfterTwoGoodCounts()
        {
            // The level table, as the config loader leaves it.
            ResetSingleton<GlobalData>();
            TableReader.Release<PerformanceLevelConfig>();
            // The table is mapped to its file name and given inline text, so the manager reads it
            // without any bundle.
            TableReader.TableTypes[typeof(PerformanceLevelConfig)] = "performance_level_config.bytes";
            Singleton<GlobalData>.Instance.XmlDatas["performance_level_config.bytes"] = "PerformanceLevel\tShaderLOD\n4\t300\n5\t600\n";
            ResetSingleton<PerformanceLevelManager>();
            var settings = Singleton<GlobalData>.Instance.GameSettings;
            var levels = Singleton<PerformanceLevelManager>.Instance;
            var adapter = AutoPerformanceAdapter.Insatnce;
            // Type 4 is the automatic mode here; the adapter changes the level itself.
            settings.performanType = 4;
            settings.xmlPerformanLevel = 5;
            levels.CurrentLevel = 5;
            // One slow count drops the level from 5 to 4 at once, and the shader LOD follows the
            // table's row for level 4.
            adapter.DealWithPerformanceLevelByFrameCount(0.5f, 0f);
            Assert.Equal(4, levels.CurrentLevel);
            Assert.Equal(300, Shader.globalMaximumLOD);
            Assert.Equal(4, adapter.GetPerformanceLevelByAutoAdjust());
            adapter.DealWithPerformanceLevelByFrameCount(1f, 0.96f);
            Assert.Equal(4, levels.CurrentLevel);
            // Only the second good count raises the level back; the first one alone leaves it at
            // 4.
            adapter.DealWithPerformanceLevelByFrameCount(1f, 0.96f);
            Assert.Equal(5, levels.CurrentLevel);
            Assert.Equal(600, Shader.globalMaximumLOD);
            // Level 5 is the configured level, and this count leaves it there.
            adapter.DealWithPerformanceLevelByFrameCount(1f, 0.5f);
            Assert.Equal(5, levels.CurrentLevel);
            // By hand, a slow count only marks the drop; the adapter asks first.
            settings.performanType = 1;
            adapter.DealWithPerformanceLevelByFrameCount(0.5f, 0f);
            Assert.True(adapter.ShouldDownLevel);
            Assert.Equal(5, levels.CurrentLevel);
        }

        [Fact]
        public void DebugPaneShowsItsPagesAndTakesTheInputWhileOpen()
        {
            Hall();
            var cam = UICamera.eventHandler;
            var pane = CommandPaneManager.Instance;
            Assert.False(pane.Visable);
            // Both input kinds start on; opening the pane must turn them off so that clicks on the
            // pane don't reach the game UI.
            Assert.True(cam.useMouse && cam.useTouch);
            D.LogError("engine hot");
            pane.Toggle();
            // The pane draws in the next frame, so Gui.Drawn is only read after it.
            Player.RunFrame();
            Assert.False(cam.useMouse || cam.useTouch);
            // One page label is drawn on opening and another is not.
            Assert.Contains("账户信息", Gui.Drawn);
            Assert.DoesNotContain("比赛杂项", Gui.Drawn);
            Gui.Press = "日志输出";
            Player.RunFrame();
            Assert.Contains(Gui.Drawn, t => t != null && t.Contains("engine hot"));
            Gui.Press = "自定义GM";
            Player.RunFrame();
            Gui.Press = "新增GM";
            Player.RunFrame();
            // A further frame passes before the save label is drawn.
            Player.RunFrame();
            Assert.Contains("保存", Gui.Drawn);
            pane.Toggle();
            Player.RunFrame();
            // Closing the pane gives input back to the UI camera.
            Assert.True(cam.useMouse && cam.useTouch);
            Assert.DoesNotContain("账户信息", Gui.Drawn);
        }

        static void Texts(string rows)
        {
            // The table has a key column and one language column, and the cached texts are cleared
            // so that the new rows are read.
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key\tArabic\n" + rows));
            LanguageLoader.ClearLangTexts();
        }

        [Fact]
        public void RewardedAdNeverPlaysAndTheServerCountLimitsIt()
        {
            Hall();
            Texts("ADMOB_LIMIT_MSG\t今日次数已用完\n");
            // The singleton keeps its instance in a private static field, which is cleared so
            // Instance builds a fresh manager.
            typeof(adManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            ResetSingleton<ModuleReceiveManager>();
            var ads = adManager.Instance;
            ads.OnBtnRewardedAdClick(true);
            // The click turns the server ad flag on instead of playing a video.
            Assert.True(ads.isCloseSerAd);
            // Module 44, message 4 sets the left count to 0, after which a click shows the limit
            // text from the table as a toast.
            Singleton<ModuleReceiveManager>.Instance.Process(GameServer.Pack(44, 4, "leftCount", 0));
            Assert.Equal(0, ads.GetRewardVideoCount());
            ads.OnBtnRewardedAdClick(true);
            Assert.Equal("今日次数已用完", Toast.Recent[^1]);
            // Message 2 with return code 1 sets the count to 2; the empty lists carry no template
            // rows.
            Singleton<ModuleReceiveManager>.Instance.Process(GameServer.Pack(44, 2, "rtCode", 1, "leftCount", 2,
                "templateIds", new List<int>(), "counts", new List<int>(), "timeLefts", new List<int>()));
            Assert.Equal(2, ads.GetRewardVideoCount());
        }

        [Fact]
        public void IntroVideoPlaysThenMovesOn()
        {
            Hall();
            var logo = new GameObject(VideoTools.C_VIDEOLOG_NAME).AddComponent<VideoController>();
            bool ended = false;
            // The end callback runs before PlayLogoVideo returns, and the URL is kept as given.
            VideoTools.PlayLogoVideo("Video/heroLoginVideo.mp4", logo, () => ended = true);
            Assert.True(ended);
            Assert.Equal("Video/heroLoginVideo.mp4", logo.VideoUrl);
            VideoTools.StopLogVideo();
            // The stopped video's object is destroyed at the end of the frame, and Unity's
            // overloaded equality then compares it to null.
            Player.RunFrame();
            Assert.True(logo == null);
            GlobalConfig.IsPlayVideo = true;
            var intro = new GameObject("GameIntroduce");
            var video = new GameObject("Video").AddComponent<VideoController>();
            video._videoUrl = "Video/intro.mp4";
            video.transform.parent = intro.transform;
            intro.AddComponent<UIGameIntroduce>();
            // On its first frame the intro prefixes the relative URL with the package bundle URL
            // and clears IsPlayVideo.
            Player.RunFrame();
            Assert.Equal(AssetUrl.PackageBundleUrl + "/Video/intro.mp4", video._videoUrl);
            Assert.False(GlobalConfig.IsPlayVideo);
        }

        // The developer's demo scene: a camera and the demo manager with its skin, over the hall.
        [Fact]
        public void DemoSceneWaitsForTheTablesThenItsPanelsWork()
        {
            Hall();
            var configs = AssetTests.ConfigBundle(new Dictionary<string, string>());
            var file = Path.Combine(AssetPath.PackageBundlePath, "Xml", FileConfig.GetAssetBundleName("Xml/Configs.assetbundle"));
            // Write is called before WriteAllBytes, which then replaces its empty text with the
            // bundle bytes.
            AssetTests.Write(file, "");
            File.WriteAllBytes(file, configs);
            foreach (var n in new[] { "suit_config", "shop_catalog_list", "item_template_list" })
                AssetTests.Write(Path.Combine(Application.dataPath, "RawResources", "Configs", n + ".bytes"), "");
            AssetTests.Write(Path.Combine(Application.dataPath, "Resources", "DemoSkin.asset"), "{\"type\":\"GUISkin\"}");
            AssetTests.Write(Path.Combine(Application.dataPath, "Scenes", "Demo.scene"), "[{\"name\":\"Main Camera\",\"tag\":\"MainCamera\",\"components\":[{\"type\":\"Camera\"},{\"type\":\"AudioListener\"}]}," +
                "{\"name\":\"Demo\",\"components\":[{\"type\":\"DemoManager\",\"fields\":{\"skin\":\"res:DemoSkin\"}}]}]");
            // With the config state at NONE, the demo first shows its loading label and waits for
            // the tables.
            ConfigLoader.ConfigState = DataState.NONE;
            Player.LoadScene("Demo");
            Player.RunFrame();
            Assert.Contains("配置表正在加载中", Gui.Drawn);
            Assert.Equal(3000, Camera.main.farClipPlane);
            // Frames run until the loaded tables let the demo draw its panels, for up to 300
            // frames.
            Assert.True(Player.RunUntil(() => Gui.Drawn.Contains("操作类型"), 300));
            Assert.Contains("赛车参数", Gui.Drawn);
            Gui.Press = "操作类型";
            Player.RunFrame();
            Assert.Contains("LeftHand", Gui.Drawn);
            Gui.Press = "LeftHand";
            Player.RunFrame();
            Assert.Equal(CarLogic.ControlType.FLIP_HANDED, Singleton<GlobalData>.Instance.GameSettings.controlType);
            // The label is pressed with its surrounding newlines and tabs, as it is drawn.
            Gui.Press = "\n\tFix Camera\t\n";
            Player.RunFrame();
            Assert.Equal(1000, Camera.main.farClipPlane);
        }

        // A scene of the developer's test components: the lifecycle logger, the JSON round trip and the local
        // packet server, told its port by the scene.
        [Fact]
        public void TestSceneLogsItsLifecycleAndServesPacketsToOneClient()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            // Listening on port 0 makes the system pick a free port; the probe is stopped so the
            // scene's server can take it.
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            AssetTests.Write(Path.Combine(Application.dataPath, "Scenes", "Tests.scene"), "[{\"name\":\"Lic\",\"components\":[{\"type\":\"LicTest\"},{\"type\":\"Test\",\"fields\":{\"reset\":true}}]}," +
                "{\"name\":\"Net\",\"components\":[{\"type\":\"NetworkTest\",\"fields\":{\"Port\":" + port + "}}]}]");
            var logs = new List<string>();
            Application.RegisterLogCallback((text, stack, type) => logs.Add(text));
            Player.LoadScene("Tests");
            Player.RunFrame();
            // Of the lines ending in " Lic", the first frame is expected to log Awake, OnEnable
            // and Start in that order.
            Assert.Equal(new[] { "Awake Lic", "OnEnable Lic", "Start Lic" }, logs.FindAll(l => l.EndsWith(" Lic")));
            Assert.Contains("{\"name\":\"sampleuser\",\"sex\":\"male\",\"age\":28}", logs);
            using (var client = new System.Net.Sockets.TcpClient())
            {
                // The server opens within some frames, so connecting is retried each frame for up
                // to 100.
                Assert.True(Player.RunUntil(() => { try { client.Connect("127.0.0.1", port); return true; } catch (System.Net.Sockets.SocketException) { return false; } }, 100));
                var stream = client.GetStream();
                // Waiting for more than 64 bytes means at least a whole first read is there.
                Assert.True(HttpTests.Until(() => client.Available > 64));
                // A round is a packet, or two end-of-race frames then a packet.
                var race = new CarLogic.RaceReachEnd(9, 0).ToArray();
                var head = new byte[race.Length];
                // The first seven bytes are read each time; unless byte 0 is 'W', the rest of an
                // end-of-race frame follows and must equal the RaceReachEnd(9, 0) bytes.
                for (stream.ReadExactly(head, 0, 7); head[0] != 'W'; stream.ReadExactly(head, 0, 7))
                {
                    stream.ReadExactly(head, 7, race.Length - 7);
                    Assert.Equal(race, head);
                }
                // The Int32 at offset 3 is the whole packet length, header included, so the seven
                // bytes already read are copied in front and only the rest is read.
                var frame = new byte[BitConverter.ToInt32(head, 3)];
                Array.Copy(head, frame, 7);
                stream.ReadExactly(frame, 7, frame.Length - 7);
                var pack = new NetModule.NetPacket();
                pack.AddByteArr(frame);
                Assert.StartsWith("GGG", pack.GetField<string>("string"));
            }
        }
    }
}
