/*
 * Puts the game's settings, text and input code through their paces inside the test harness.
 * UiTest, the base class, installs an empty language table and a basic SDK config on construction.
 * It also drops the singletons the start-up makes, both when a test starts and when it is
 * disposed, so each test builds its own managers. Tests that need the network call Serve or
 * Connect. These start a GameServer, write the extrazonelist file that names it and ask the zone
 * config for the server list. Hall goes on through the login screen into the main scene. Find,
 * Tap, Text and Until read and press NGUI objects by their hierarchy path while frames run.
 */
using System.Collections.Generic;
using System.IO;
using ArabicSupport;
using CarLogic;
using CarRaceGlobal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base of the settings, login and hall tests: the language table that SceneInit hands to
    /// LanguageLoader, fresh settings, the game-server stand-in and the shipped screens.
    /// </summary>
    public abstract class UiTest : GameTest
    {
        protected UiTest()
        {
            // With no rows this installs a table that holds only the header line, so no key from
            // an earlier test can still answer a lookup.
            Texts();
            // Runs after the text table is set, so the managers that reading Instance rebuilds
            // later find the table already in place.
            Fresh();
            // Reading Instance straight after Fresh gives the loading overlay a fresh object
            // before any test step shows it.
            Assert.NotNull(Singleton<Loading>.Instance);
            // Tests assert on Toast.Recent as a whole list or by index 0, so it must hold only
            // this test's messages.
            Toast.Recent.Clear();
            // A config of SDK type "basic" is the default that every test starts from;
            // PlatformPrivileges loads a different one part-way through.
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKType\":\"basic\",\"SDKchannelId\":\"0\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
        }

        /// <summary>The managers the start makes, dropped so that the next start makes them again.</summary>
        static void Fresh()
        {
            // After Clean, the next GameSetting.Instance reads Settings.txt again.
            // SettingsFileIsReadAndWrittenBack and the key-remap test depend on this to see a file
            // written or saved just before.
            GameSetting.Clean();
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<GlobalManager>();
            ResetSingleton<GlobalData>();
            ResetSingleton<ModuleReceiveManager>();
            ResetSingleton<ServerListConfig>();
            ResetSingleton<LoginUtily>();
            ResetSingleton<SceneManager>();
            ResetSingleton<Loading>();
            ResetSingleton<MsgBox>();
            ResourcesCollect.ReleaseMemory(); // its cache keeps a load that a player reset cut short, marked in flight for good
            ResetSingleton<ResourcesManager>(); // it keeps the view it starts its loads on
            WindowTest.ForgetBundles();
        }

        /// <summary>
        /// Null until Serve starts it, which is why Dispose calls Stop through the null-conditional
        /// operator.
        /// </summary>
        protected GameServer Server;
        /// <summary>
        /// Disposed on teardown when a test has set it; nothing in this class assigns it.
        /// </summary>
        protected StorageServer Storage;

        /// <summary>
        /// Servers are stopped before base.Dispose. Fresh then runs a second time, so singletons
        /// built during the test do not carry over into the next one.
        /// </summary>
        public override void Dispose()
        {
            Server?.Stop();
            Storage?.Dispose();
            base.Dispose();
            Fresh();
        }

        /// <summary>The game-server stand-in, a NetManager, the server list the extrazonelist names, its server chosen.</summary>
        protected LoginServerVo Connect()
        {
            // Serve does nothing when a server is already running, so Hall can call it and then
            // call Connect without starting a second server.
            Serve();
            var go = new GameObject("NetManager");
            // The object is inactive while the component is added and HeartInterval is set. Unity
            // defers the component's Awake and OnEnable until SetActive(true), so those callbacks
            // already see the interval of 5.
            go.SetActive(false);
            go.AddComponent<NetManager>().HeartInterval = 5;
            go.SetActive(true);
            bool listed = false;
            // RequestServerList answers through its callback after an HTTP round trip. Until runs
            // frames with real sleeps, so the request thread gets time to finish before the list
            // is read.
            Singleton<GlobalData>.Instance.ZoneConfig.RequestServerList(() => listed = true);
            Assert.True(Until(() => listed));
            // Takes the first recommended server from the list just fetched; an empty list makes
            // the indexer throw and ends the test.
            var vo = Singleton<ServerListConfig>.Instance.GetRecommendServerVos()[0];
            // The gateway's server name and id are set here so that a later login goes to the
            // chosen server.
            NetManager.GateWay.ServerName = vo.Key;
            NetManager.GateWay.ServerID = vo.ServerId;
            return vo;
        }

        protected void Serve()
        {
            if (Server != null) return;
            Server = new GameServer();
            Server.Start();
            // The Settings folder under persistentDataPath may not exist yet. CreateDirectory does
            // nothing when it does exist.
            var settings = Path.Combine(Application.persistentDataPath, "Settings");
            Directory.CreateDirectory(settings);
            // The file starts with Server.HostUrl, so the server list request in Connect goes to
            // this machine's GameServer.
            File.WriteAllText(Path.Combine(settings, "extrazonelist.welveren"), Server.HostUrl + ";1;0;");
        }

        /// <summary>
        /// The singleton is read on every access, so once a reset has happened Scenes returns the
        /// new SceneManager and not a stale one.
        /// </summary>
        protected SceneManager Scenes { get { return Singleton<SceneManager>.Instance; } }

        /// <summary>The shipped data as the start loads it, the login screen, then player1 logged in, in the main hall.</summary>
        protected void Hall()
        {
            // Serve runs before Shipped.Load, which writes its own extrazonelist file only when
            // ZoneConfig.ExtraZoneListFilePath has none.
            Serve();
            // configs: true also loads the config tables, which the main hall reads once the
            // player is logged in.
            Shipped.Load(Dir, configs: true);
            Connect();
            Scenes.SetScene(SceneId.Login);
            // Waits for the login scene's object to exist, so the login below has a screen to
            // leave from.
            Assert.True(Until(() => Scenes.CurrentScene.TargetObject != null));
            Player.RunFrames(30); // a second at the login screen, as a player takes to type
            Singleton<LoginUtily>.Instance.Login("player1", "secret1");
            // CurrentScene is checked for null first because the condition is polled while the
            // scene is switching.
            Assert.True(Until(() => Scenes.CurrentScene != null && Scenes.CurrentScene.Id == SceneId.Main && Scenes.CurrentScene.TargetObject != null));
        }

        /// <summary>The stand-in answers the profile requests: player1's own, anyone else is Rival.</summary>
        protected int AnswerProfiles()
        {
            // The id is read once. The 10/82 handler compares each request's otherPlayerId against
            // it, so asking for one's own profile gets "player1" and any other id gets "Rival".
            int me = Singleton<GlobalData>.Instance.PlayerInfo.PlayerId;
            // role_id echoes the requested otherPlayerId, so the profile that comes back carries
            // the id the client asked for.
            Server.On(10, 82, req => new[] { GameServer.Pack(10, 83, "playerName", req.GetField<int>("otherPlayerId") == me ? "player1" : "Rival",
                "role_id", req.GetField<int>("otherPlayerId"), "level", 12, "title", "", "driverLevel", 3, "vipLevel", 2, "glamour", 40, "guildName", "",
                "guildOfficeLevel", 0, "guildLogo", 0, "currCarId", 2001, "driverUpTime", 0, "honor", 5, "memLevel", 0, "integral", 0, "achievement", 3,
                "reach", 10, "sex", 1, "avatar", "", "appear", "", "isRobot", 0, "popularity", 7, "qualifyRank", 1000, "fereId", 0) });
            // The 10/86 answer is the same for every request, whatever player it names.
            Server.On(10, 86, req => new[] { GameServer.Pack(10, 87, "sex", 1, "age", 20, "city", "Riyadh", "birthday", "", "signature", "hello") });
            // Returns the logged-in id, so a test can tell its own profile request apart from a
            // request about someone else.
            return me;
        }

        /// <summary>The first active object named name or whose path ends with "/" + name.</summary>
        protected static GameObject Find(string name)
        {
            // Each transform's full path is built by prepending parent names up to the root. A
            // name matches either the whole path or a trailing "/" + name. So "item0/MainKey"
            // matches ".../item0/MainKey" but not ".../xitem0/MainKey". When several objects
            // match, the one returned follows the order of FindObjectsOfType.
            foreach (var t in Object.FindObjectsOfType<Transform>())
            {
                var path = t.name;
                for (var p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
                if (t.gameObject.activeInHierarchy && (path == name || path.EndsWith("/" + name))) return t.gameObject;
            }
            return null;
        }

        protected static void Tap(string name)
        {
            var go = Find(name);
            // A missing object ends the test with its name in the message instead of passing null
            // to Click.
            Assert.True(go != null, "no active object " + name);
            UICamera.Click(go);
        }

        protected static string Text(string name)
        {
            var go = Find(name);
            // Returns null while the object is absent, so Until can poll Text before the label
            // exists.
            return go == null ? null : go.GetComponent<UILabel>().text;
        }

        /// <summary>Frames with a short real pause, so the socket and HTTP threads get their turn.</summary>
        protected static bool Until(System.Func<bool> done)
        {
            // Each check sleeps 2 ms before testing done. RunUntil stops at its limit of 2500 and
            // returns false, so callers wrap Until in Assert.True.
            return Player.RunUntil(() => { System.Threading.Thread.Sleep(2); return done(); }, 2500);
        }

        /// <summary>Rows of key, zh_CN and Arabic text, tab separated.</summary>
        protected static void Texts(params string[] rows)
        {
            // The old texts are cleared first. Each row must follow the header's layout of three
            // tab-separated columns, for example "greet\t你好\t[#8]مرحبا {0}\\n!".
            LanguageLoader.ClearLangTexts();
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key\tzh_CN\tArabic\n" + string.Join("\n", rows)));
        }

        protected static void Resource(string name, string text)
        {
            // Files go under Application.dataPath/Resources, the same place
            // SettingsFileIsReadAndWrittenBack reads Settings.txt back from. The directory is
            // created for names that contain subfolders.
            var path = Path.Combine(Application.dataPath, "Resources", name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }
    }

    public class SettingsTests : UiTest
    {
        [Fact]
        public void TextsComeFromTheArabicColumnWithColoursAndLineBreaks()
        {
            // The second row's Arabic column is "[notShow]"; the first row has a colour tag, a {0}
            // slot and a literal backslash-n.
            Texts("greet\t你好\t[#8]مرحبا {0}\\n!", "hidden\tx\t[notShow]");

            // Traced: the "[#8]" prefix becomes "[FFFFFFFF]", {0} takes "Ali" and the two
            // characters \n become a real line break.
            Assert.Equal("[FFFFFFFF]مرحبا Ali\n!", UIText.Str("greet", "Ali"));
            Assert.Equal("你好", UIText.StrLang(Languague.zh_CN, "greet"));
            // A "[notShow]" text comes out empty, while an unknown key comes back as the key
            // itself.
            Assert.Equal("", UIText.Str("hidden"));
            Assert.Equal("no such key", UIText.Str("no such key"));
            // With false, the Arabic word and its trailing space are shaped by FixLine, and the
            // Latin word follows with a space after it.
            Assert.Equal(ArabicFixerTool.FixLine("سلام ") + "hello ", ArabicFixer.Fix("سلام hello", false));
            // With the default argument, each line is fixed on its own and the lines are joined
            // again with "\n".
            Assert.Equal(ArabicFixerTool.FixLine("a") + "\n" + ArabicFixerTool.FixLine("b"), ArabicFixer.Fix("a\nb"));
        }

        [Fact]
        public void SettingsFileIsReadAndWrittenBack()
        {
            // Settings.txt holds key=value lines. version splits into Major, Minor and Revision;
            // res_version is kept as the string "9".
            Resource("Settings.txt", "version=1.2.3\nres_version=9\nlang=Arabic\nzone=z1\nCdnUrl=cdn-a\n");
            var s = GameSetting.Instance;
            Assert.Equal(new[] { 1, 2, 3 }, new[] { s.Version.Major, s.Version.Minor, s.Version.Revision });
            Assert.Equal("9", s.Version.ResVersion);
            Assert.Equal(Languague.Arabic, s.DefaultLang);
            Assert.Equal("z1", s.DefaultZone);

            s.CdnUrl = "cdn-b";
            // Save rewrites the whole file: the changed CdnUrl together with the untouched zone
            // and res_version lines, each ending in "\n".
            s.Save();
            var saved = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "Settings.txt"));
            Assert.Contains("CdnUrl=cdn-b\n", saved);
            Assert.Contains("zone=z1\n", saved);
            Assert.Contains("res_version=9\n", saved);
        }

        [Fact]
        public void ASettingsFileWithoutItsVersionLinesTakesTheDefaultVersion()
        {
            Resource("Settings.txt", "lang=zh_CN\nzone=z1\n");
            var s = GameSetting.Instance;
            // With no version lines the version is 0.0.1, while the other keys are still read.
            Assert.Equal(new[] { 0, 0, 1 }, new[] { s.Version.Major, s.Version.Minor, s.Version.Revision });
            Assert.Equal("z1", s.DefaultZone);
        }

        [Fact]
        public void AKeyIsRemappedInTheSettingsAndKeptForTheNextStart()
        {
            Hall();
            Tap("EnSettings");
            // The rows in KeyFunction order: the first is Forward.
            Assert.True(Until(() => Text("item0/MainKey") == "↑"));
            // Tapping the row's back object puts it into capture mode, and the label shows the
            // prompt asserted next.
            Tap("item0/MainKey/back");
            Assert.Equal("请按下要使用的按键", Text("item0/MainKey"));
            Keys.Press(KeyCode.R);
            // The key press is read during the frame that follows.
            Player.RunFrame();
            // R was the reset key: the window asks before it takes it away.
            Assert.Equal(KeyCode.UpArrow, GameSetting.Instance.GetMainKeys()[(int)KeyFunction.Forward]);

            // R is released before the second capture, so only Menu is down while it runs.
            Keys.Release(KeyCode.R);
            Tap("item0/MainKey/back");
            Keys.Press(KeyCode.Menu);
            Player.RunFrame();
            // Once captured, the label shows the KeyCode's name.
            Assert.Equal("Menu", Text("item0/MainKey"));
            // Clean followed by Instance reads the settings again. Menu is still Forward's main
            // key there, which shows the change was stored and did not just stay in memory.
            GameSetting.Clean();
            Assert.Equal(KeyCode.Menu, GameSetting.Instance.GetMainKeys()[(int)KeyFunction.Forward]);
            // The Forward main key is also the key that GetMainKeyFunction gives for the Throttle
            // command.
            Assert.Equal(KeyCode.Menu, GameSetting.Instance.GetMainKeyFunction(InputCommandType.Throttle));
        }

        [Fact]
        public void AKeyBoundElsewhereIsTakenOnlyWhenCovering()
        {
            var s = GameSetting.Instance;
            var results = new List<ModifyResultType>();
            // W is already bound elsewhere, so without the covering flag the call reports Repeat
            // and leaves the Item side key as None.
            s.ModifyGameKey(false, KeyFunction.Item, KeyCode.W, results.Add);
            Assert.Equal(KeyCode.None, s.GetSideKeys()[(int)KeyFunction.Item]);
            // The trailing true lets the key be taken anyway, and the call reports Success.
            s.ModifyGameKey(false, KeyFunction.Item, KeyCode.W, results.Add, true);
            // With true the main table is written: setting Forward to UpArrow succeeds and leaves
            // Forward's side key at None.
            s.ModifyGameKey(true, KeyFunction.Forward, KeyCode.UpArrow, results.Add);

            Assert.Equal(new[] { ModifyResultType.Repeat, ModifyResultType.Success, ModifyResultType.Success }, results);
            Assert.Equal(KeyCode.W, s.GetSideKeys()[(int)KeyFunction.Item]);
            Assert.Equal(KeyCode.None, s.GetSideKeys()[(int)KeyFunction.Forward]);
        }

        [Fact]
        public void TheRaceOptionsChangeTheControlTypeAndCancelPutsItBack()
        {
            const string modes = "RootTween/Content/RootTweenOperationMode/";
            Shipped.Load(Dir);
            var settings = Singleton<GlobalData>.Instance.GameSettings;
            // Set before Show, so the panel opens with the right-button toggle on.
            settings.controlType = ControlType.eVirtualControlRightButton;
            var options = new RaceOptionMain();
            bool ok = false;

            options.Show(() => ok = true);
            // Show loads the panel asynchronously. One more frame after it is active lets the
            // toggles take their values.
            Assert.True(Player.RunUntil(() => options.GetActive(), 30));
            Player.RunFrame();
            var panel = options._raceOptionGameObject.transform;
            Assert.True(panel.Find(modes + "ToggleVirtualkey2").GetComponent<UIToggle>().value && options.RightControlToggle.value);
            // The right-button toggle is at scale one in right-button mode and is shrunk to zero
            // in touch mode.
            Assert.Equal(Vector3.one, options.RightControlToggle.transform.localScale);

            UICamera.Click(panel.Find(modes + "ToggleTouch").gameObject);
            // The click changes the control type straight away, while the panel is still open.
            Assert.Equal(ControlType.eScreenTouch, settings.controlType);
            Assert.Equal(Vector3.zero, options.RightControlToggle.transform.localScale);
            UICamera.Click(panel.Find("RootTween/CloseButton").gameObject);
            // Close acts as cancel. The callback is not called, the panel goes inactive, the
            // control type goes back to its value at Show, and PlayerPrefs holds that restored
            // value's name.
            Assert.False(ok || options.GetActive());
            Assert.Equal(ControlType.eVirtualControlRightButton, settings.controlType);
            Assert.Equal("eVirtualControlRightButton", PlayerPrefs.GetString(GlobalManager.CONFIG_CONTROL_TYPE));
        }

        [Fact]
        public void TheRaceOptionsKeepTheRightButtonLayoutChosenWhileTheyWereClosed()
        {
            const string modes = "RootTween/Content/RootTweenOperationMode/";
            Shipped.Load(Dir);
            var settings = Singleton<GlobalData>.Instance.GameSettings;
            settings.controlType = ControlType.eScreenTouch;
            var options = new RaceOptionMain();
            // Opened and closed once in touch mode, so the second Show reuses the same panel.
            options.Show(() => { });
            Assert.True(Player.RunUntil(() => options.GetActive(), 30));
            Player.RunFrame();
            var panel = options._raceOptionGameObject.transform;
            UICamera.Click(panel.Find("RootTween/CloseButton").gameObject);

            // The setting changes while the panel is closed. Reopening must show this value and
            // not the one the panel last showed.
            settings.controlType = ControlType.eVirtualControlRightButton;
            options.Show(() => { });
            Player.RunFrame();
            Assert.True(panel.Find(modes + "ToggleVirtualkey2").GetComponent<UIToggle>().value && options.RightControlToggle.value);
            Assert.Equal(ControlType.eVirtualControlRightButton, settings.controlType);
            Assert.Equal("eVirtualControlRightButton", PlayerPrefs.GetString(GlobalManager.CONFIG_CONTROL_TYPE));
        }

        [Fact]
        public void PadAndKeyboardGiveTheRaceCommands()
        {
            Keys.Axes["Horizontal_5th"] = -0.5f;
            Keys.Axes["Vertical_6th"] = -0.5f;
            // Both axes at -0.5, together with joystick button 7, give the three commands joined
            // as flags.
            Keys.Press(KeyCode.JoystickButton7);
            Assert.Equal(InputCommandType.SteerLeft | InputCommandType.Throttle | InputCommandType.Drift,
                (InputCommandType)WelverenGamepad.TheInputGamepad.GetInputCommandType());

            // Keys.Clear drops every axis and key, so only Horizontal at 1 is left and only
            // SteerRigh is reported.
            Keys.Clear();
            Keys.Axes["Horizontal"] = 1f;
            Assert.Equal(InputCommandType.SteerRigh, (InputCommandType)WelverenGamepad.TheInputGamepad.GetInputCommandType());
            Assert.True(InputGameMouse.JoyStickRight() && !InputGameMouse.JoyStickLeft());
            // Vecility reads 30 with the right stick pushed.
            Assert.Equal(30f, InputGameMouse.Vecility);
        }

        [Fact]
        public void ThePadConfirmKeyIsDownOnPressAndUpOnRelease()
        {
            Keys.Press(KeyCode.Joystick1Button0);
            // On the press, KeyDownConfirm and KeyConfirm are true together and KeyUpConfirm is
            // false.
            Assert.True(InputGameMouse.KeyDownConfirm() && InputGameMouse.KeyConfirm());
            Assert.False(InputGameMouse.KeyUpConfirm());
            Player.RunFrames(2);
            Keys.Release(KeyCode.Joystick1Button0);
            // After two frames held and the release, the down and held checks are false and the up
            // check is true.
            Assert.False(InputGameMouse.KeyDownConfirm() || InputGameMouse.KeyConfirm());
            Assert.True(InputGameMouse.KeyUpConfirm());
        }

        [Fact]
        public void PadEventsFromTheNativeListenerSetTheKeyState()
        {
            NGGamepadListener.Create();
            var pad = new GameObject("NGGamepadListener").AddComponent<NGGamepadListener>();
            // keyState is static, so it is zeroed before the messages are sent.
            NGGamepadListener.keyState = 0;
            pad.SendMessage("receiveKeycode", "{\"element\":\"buttonA\",\"value\":{\"pressed\":1}}");
            pad.SendMessage("receiveKeycode", "{\"element\":\"leftThumbStick\",\"value\":{\"xAxis\":-0.8,\"yAxis\":0.9}}");
            // After the button press and the left stick at (-0.8, 0.9), the state is the OR of
            // three flags.
            Assert.Equal(1024 | 4 | 1, NGGamepadListener.keyState);
            pad.SendMessage("receiveKeycode", "{\"element\":\"leftThumbStick\",\"value\":{\"xAxis\":0.1,\"yAxis\":0}}");
            pad.SendMessage("receiveKeycode", "{\"element\":\"buttonA\",\"value\":{\"pressed\":0}}");
            // A stick close to the centre, followed by the button's release, clears every flag
            // back to zero.
            Assert.Equal(0, NGGamepadListener.keyState);
        }
    }
}
