/*
 * Runs the asset and config loaders against a local WebServer serving as the CDN. Boot switches
 * the platform to Android, writes the settings and file.txt, puts each given bundle and an MD5
 * list on the server and runs the boot scene's two file-config coroutines. Tests then load
 * bundles, prefabs, panels, sounds or config tables and check both what came back and which
 * requests the server saw. Dispose closes the server, sets the platform back to LinuxPlayer and
 * resets the singletons and config state these tests build.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class AssetTests : GameTest
    {
        /// <summary>
        /// xUnit makes a new test class instance for each test, so each test gets its own server.
        /// </summary>
        readonly WebServer cdn = new WebServer();

        public override void Dispose()
        {
            cdn.Dispose();
            // Boot set Android; this puts the platform back before the base cleanup and Forget
            // run.
            Player.Platform = RuntimePlatform.LinuxPlayer;
            base.Dispose();
            Forget();
        }

        // The managers these tests start, dropped so that no later test finds them.
        internal static void Forget()
        {
            GameSetting.Clean();
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<GlobalManager>();
            ResetSingleton<CarRaceGlobal.GlobalData>();
            ResetSingleton<ModuleReceiveManager>();
            ResetSingleton<SceneManager>();
            ResetSingleton<Loading>();
            ResetSingleton<ResourcesManager>();
            ResetSingleton<SoundUtily>();
            ResetSingleton<DataCenterSender>();
            ResetSingleton<PerformanceLevelManager>();
            ResetSingleton<LoginUtily>();
            ResetSingleton<ServerListConfig>();
            // Back to NONE, the state the config tests set before calling ConfigLoader.Load.
            ConfigLoader.ConfigState = CarRaceGlobal.DataState.NONE;
        }

        /// <summary>
        /// Builds a zip in memory from name and text pairs; an odd count throws when the last name
        /// has no text. The archive is disposed before ToArray, since a ZipArchive writes its
        /// central directory only when disposed.
        /// </summary>
        internal static byte[] Zip(params string[] nameAndText)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
                for (int i = 0; i < nameAndText.Length; i += 2)
                    using (var w = new StreamWriter(zip.CreateEntry(nameAndText[i]).Open())) w.Write(nameAndText[i + 1]);
            return ms.ToArray();
        }

        internal static void Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        // The settings in Resources, and the asset paths the game keeps from an earlier run dropped, as at a fresh start.
        internal static void FreshPaths(string cdn = "")
        {
            // CdnUrl stays empty unless given; Boot passes a template whose {0} stands for the
            // version folder, so its files sit under /cdn/7/.
            Write(Path.Combine(Application.dataPath, "Resources", "Settings.txt"), "version=1.0.0\nres_version=1\nCdnUrl=" + cdn);
            Write(ZoneConfig.ExtraZoneListFilePath, ";1;0;"); // no analytics address, as the host writes it
            // Each field is found by name through reflection and set to null; if a name is not
            // found, GetField gives null and this line throws.
            foreach (var f in new[] { "pDataPath", "cachePath" }) typeof(AssetPath).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            GameSetting.Clean();
            AssetPath.VERSION_NAME = SystemInfoUtil.GetVersionName();
            DownloadAssetUtil.ClearCache();
        }

        // As the boot scene does on a phone: settings naming the CDN, file.txt, then the bundle MD5 list from the CDN.
        void Boot(params object[] bundles)
        {
            Player.Platform = RuntimePlatform.Android;
            FreshPaths(cdn.Url + "/cdn/{0}");
            Write(Path.Combine(Application.streamingAssetsPath, "file.txt"), "v=7\nABMd5FileName=resmd5\n");
            var md5 = new StringBuilder();
            for (int i = 0; i < bundles.Length; i += 2)
            {
                // Each bundle's MD5 is "m" plus its index in the arguments, so the first is m0 and
                // the second m2; a bundle given second at UIPrefab/Prefab/shop is served as
                // /cdn/7/UIPrefab/Prefab/shop=m2.assetbundle. The folder 7 matches v=7 in file.txt
                // and resmd5 its ABMd5FileName.
                md5.Append(bundles[i]).Append(".assetbundle=m").Append(i).Append(",10\n");
                cdn.Files["/cdn/7/" + bundles[i] + "=m" + i + ".assetbundle"] = (byte[])bundles[i + 1];
            }
            cdn.Files["/cdn/7/resmd5.txt"] = Encoding.UTF8.GetBytes(md5.ToString());
            // New singletons, made after the settings above have been written.
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<ResourcesManager>();
            ResetSingleton<Loading>();
            Assert.NotNull(Singleton<Loading>.Instance);
            var view = Singleton<GlobalDelegate>.Instance.View;
            bool done = false;
            // The MD5 list read starts in file.txt's callback, once the file naming it has been
            // read.
            view.StartCoroutine(FileConfig.LoadFile(() => view.StartCoroutine(FileConfig.LoadAssetBundleMD5File(() => done = true))));
            Assert.True(Player.RunUntil(() => done, 10));
        }

        // The config bundle, with every table the loader names as it is made (empty unless given).
        internal static byte[] ConfigBundle(Dictionary<string, string> tables)
        {
            new GameObject("ConfigLoader").AddComponent<ConfigLoader>();
            var entries = new List<string>();
            // TryAdd keeps every table the caller gave, so a given scenes_config.xml wins over the
            // empty scene list; the caller's dictionary is filled in as well.
            tables.TryAdd("scenes_config.xml", "<?xml version=\"1.0\"?><Scenes/>");
            foreach (var name in new List<string>(TableReader.TableTypes.Values) { "loading_tips.txt" }) tables.TryAdd(name, "");
            foreach (var t in tables) { entries.Add(t.Key); entries.Add(t.Value); }
            // Entries go in as name and text pairs, the form Zip takes.
            return Zip(entries.ToArray());
        }

        // The UI prefab tables on the CDN, read as the boot scene does.
        void UiPrefabs(string dependencies, string baseAssets)
        {
            cdn.Files["/cdn/7/UIPrefab/UIPrefabDependencesData.txt"] = Encoding.UTF8.GetBytes(dependencies);
            cdn.Files["/cdn/7/UIPrefab/BaseAssetsData.txt"] = Encoding.UTF8.GetBytes(baseAssets);
            bool ready = false;
            // Ready once both tables have been read.
            UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => ready = true);
            Assert.True(Player.RunUntil(() => ready, 10));
        }

        [Fact]
        public void CarModelComesFromTheCdnOnceThenFromItsSavedCopy()
        {
            // The only bundle, so its MD5 is m0.
            Boot("Prefab/car/model/70008", (Zip("car70008.prefab", "{\"name\":\"Car70008\"}")));
            GameObject car = null;
            // CreatBase names the bundle with dashes for slashes; the callback gets the instance,
            // whose name ends in "(Clone)".
            Singleton<ResourcesManager>.Instance.CreatBase("Prefab-car-model-70008", (bg, o) => car = bg.BaseObjectInstance, null, true, false);
            Assert.True(Player.RunUntil(() => car != null, 20));
            Assert.Equal("Car70008(Clone)", car.name);
            // The download is kept under the persistent data path, in the version folder 7, by
            // file name and MD5.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "7", "70008=m0.assetbundle")));
            // Two loads at once: the second waits for the first; both read the saved copy.
            var names = new List<string>();
            for (int i = 0; i < 2; i++) AssetBundleLoader.AsyncLoad("Prefab/car/model/70008", (b, o) => names.Add(b.mainAsset.name));
            Assert.True(Player.RunUntil(() => names.Count == 2, 20));
            Assert.Equal(new[] { "Car70008", "Car70008" }, names);
            // One GET in all: the saved copy serves both later loads.
            Assert.Equal(1, cdn.Count("GET /cdn/7/Prefab/car/model/70008=m0.assetbundle"));
            // A bundle the CDN lacks answers null and shows the error.
            object missing = 1;
            AssetBundleLoader.AsyncLoad("Prefab/car/model/1", (b, o) => missing = b);
            Assert.True(Player.RunUntil(() => missing == null, 20));
        }

        [Fact]
        public void DownloadedBundleWinsOverThePackagedOne()
        {
            Boot();
            Write(Path.Combine(AssetPath.DownloadBundlePath, "ui", "a.assetbundle"), "x");
            // a.assetbundle exists in the download folder and resolves there; b exists nowhere yet
            // and falls back to the package URL.
            Assert.Equal(AssetUrl.DownloadBundleUrl + "/ui/a.assetbundle", DownloadAssetUtil.TryGetAssetsBundleUrl("ui/a.assetbundle"));
            Assert.Equal(AssetUrl.PackageBundleUrl + "/ui/b.assetbundle", DownloadAssetUtil.TryGetAssetsBundleUrl("ui/b.assetbundle"));
            Assert.True(DownloadAssetUtil.HasAssetsBundle(AssetUrl.DownloadBundleUrl + "/ui/a.assetbundle", true, true));
            Assert.False(DownloadAssetUtil.HasAssetsBundle("ui/c.txt", false));
            // Answers are kept until the cache is cleared.
            Write(Path.Combine(AssetPath.DownloadBundlePath, "ui", "b.assetbundle"), "x");
            // Still the package URL although b now exists, because the earlier answer is kept.
            Assert.StartsWith(AssetUrl.PackageBundleUrl, DownloadAssetUtil.TryGetAssetsBundleUrl("ui/b.assetbundle"));
            DownloadAssetUtil.ClearCache();
            Assert.StartsWith(AssetUrl.DownloadBundleUrl, DownloadAssetUtil.TryGetAssetsBundleUrl("ui/b.assetbundle"));
        }

        [Fact]
        public void MultiLanguageAtlasListFinishesWhenMissingAndWhenEndingWithItsSeparator()
        {
            FreshPaths();
            ResetSingleton<GlobalDelegate>();
            // The local path list and loader state are reset so the list file is looked up anew,
            // and again at the end for later tests.
            DownloadAssetUtil.FileSortPathsLocal = null;
            LoadFileExtUtil.Clear();
            // The package's bundle list names the atlas list file, which is not written yet.
            Write(Path.Combine(AssetPath.PackageBundlePath, "assetbundleList.txt"), "MultLang/Atlas/SpriteAtlasMultLangInfo.wyd");
            // No list in the package: its read gives nothing, and the caller goes on with no atlas.
            bool finished = false;
            LoadFileExtUtil.LoadAtlasMultList(() => finished = true);
            Assert.True(Player.RunUntil(() => finished, 10));
            Assert.Empty(UISpriteMult.DictMultLang);
            // The list as it is written, each entry closed by its separator.
            Write(Path.Combine(AssetPath.PackageBundlePath, "MultLang", "Atlas", "SpriteAtlasMultLangInfo.wyd"), "common_ar-common;shop_ar-shop;");
            finished = false;
            LoadFileExtUtil.LoadAtlasMultList(() => finished = true);
            Assert.True(Player.RunUntil(() => finished, 10));
            // Each entry is value and key joined by '-': "common_ar-common" maps common to
            // common_ar. The empty piece after the last ';' does not stop the load.
            Assert.Equal(("common_ar", "shop_ar"), (UISpriteMult.DictMultLang["common"], UISpriteMult.DictMultLang["shop"]));
            DownloadAssetUtil.FileSortPathsLocal = null;
            LoadFileExtUtil.Clear();
        }

        [Fact]
        public void WindowPrefabLoadsAfterItsAtlas()
        {
            Boot("UIPrefab/Atlas/common", (Zip("common.mat", "")), "UIPrefab/Prefab/shop", (Zip("shop.prefab", "{\"name\":\"Shop\"}")));
            // The dependency table says the Shop window needs the common atlas.
            UiPrefabs("{\"ResUIPrefabs/Shop\":{\"Name\":\"shop\",\"Atlas\":[\"common\"],\"TTF\":[],\"image\":[],\"Icon\":[],\"Version\":\"1\",\"CRC\":\"0\"}}",
                "{\"common\":{\"Version\":\"1\",\"CRC\":\"0\"}}");
            GameObject shop = null;
            Singleton<ResourcesManager>.Instance.LoadPrefab("Assets/RawResources/ResUIPrefabs/Shop", go => shop = go);
            Assert.True(Player.RunUntil(() => shop != null, 30));
            Assert.Equal("Shop(Clone)", shop.name);
            var atlas = cdn.Requests.IndexOf("GET /cdn/7/UIPrefab/Atlas/common=m0.assetbundle");
            // The atlas GET comes before the prefab GET: its index is at least 0 and below the
            // prefab's.
            Assert.InRange(atlas, 0, cdn.Requests.IndexOf("GET /cdn/7/UIPrefab/Prefab/shop=m2.assetbundle") - 1);
            Assert.NotNull(UIPrefabAssetBundleLoader.DependenceBundleContainsBundle("UIPrefab/Atlas/common.assetbundle"));
        }
        [Fact]
        public void PanelBundleLoadsAfterItsParentAndAllAreDroppedOverBudget()
        {
            FreshPaths();
            // Sets GlobalConfig's paths; its streaming root holds the panel bundles written below.
            GlobalConfig.SetPath();
            var root = GlobalConfig.RealStreamingAssetsPath;
            // Three panels, with Shop and Bag each naming common (g1) as their parent.
            Write(Path.Combine(root, "dependencies.txt"), "[{\"guid\":\"g1\",\"name\":\"common\",\"bundlePath\":\"UI/Panel/common.data\",\"parents\":[]}," +
                "{\"guid\":\"g2\",\"name\":\"Shop\",\"bundlePath\":\"UI/Panel/Shop.data\",\"parents\":[\"g1\"]}," +
                "{\"guid\":\"g3\",\"name\":\"Bag\",\"bundlePath\":\"UI/Panel/Bag.data\",\"parents\":[\"g1\"]}]");
            Directory.CreateDirectory(Path.Combine(root, "UI/Panel"));
            foreach (var n in new[] { "common", "Shop", "Bag" }) File.WriteAllBytes(Path.Combine(root, "UI/Panel/" + n + ".data"), Zip(n + ".prefab", "{\"name\":\"" + n + "\"}"));
            // The two managers' private instance fields are cleared so getInstance builds new ones
            // for this test.
            foreach (var t in new[] { typeof(AssetBundleManager), typeof(AssetManager) }) t.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var bundles = AssetBundleManager.getInstance();
            Object shop = null, bag = null;
            PanelManager.StartCreatePanel("Shop", BundleType.UI_PANEL, (o, u) => shop = o);
            Assert.True(Player.RunUntil(() => shop != null, 20));
            Assert.Equal("Shop(Clone)", shop.name);
            // Loading Shop loaded its parent common as well.
            Assert.NotNull(bundles.tryGetAssetBundle(Path.Combine(root, "UI/Panel/common.data")));
            // With the budget at 1, after Bag loads neither common nor Shop is still kept.
            bundles.setMaxAssetBundleSize(1);
            PanelManager.StartCreatePanel("Bag", BundleType.UI_PANEL, (o, u) => bag = o);
            Assert.True(Player.RunUntil(() => bag != null, 20));
            Assert.Null(bundles.tryGetAssetBundle(Path.Combine(root, "UI/Panel/common.data")));
            Assert.Null(bundles.tryGetAssetBundle(Path.Combine(root, "UI/Panel/Shop.data")));
        }
        [Fact]
        public void UiSoundsPlayFromTheirBundleWhileEffectsAreOn()
        {
            Boot("Audio/UISounds/UISounds", Zip("sound_change.wav", "", "sfx_menu_buy.wav", ""));
            ResetSingleton<SoundUtily>();
            var sounds = Singleton<SoundUtily>.Instance;
            // A new SoundUtily loads the UI sound bundle itself; the test waits until it holds it.
            Assert.True(Player.RunUntil(() => sounds.UiSoundsBundle != null, 20));
            var settings = Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings;
            settings.soundEffectOn = true;
            var played = sounds.PlayShowNewCar();
            // PlayShowNewCar gives null here.
            Assert.Null(played);
            played = sounds.PlaySound(SoundUtily.GARAGE_SELECT_CAR_PATH);
            // The garage select path plays the clip named sound_change from the bundle.
            Assert.Equal("sound_change", played.clip.name);
            Write(Path.Combine(Application.dataPath, "Resources", "Audio", "Race", "go.wav"), "");
            // AudioManager reads its clip from Resources, where the empty go.wav was just written.
            Assert.Equal("go", new AudioManager().PlaySound("Audio/Race/go").clip.name);
            settings.soundEffectOn = false;
            Assert.Null(sounds.PlaySound(SoundUtily.BUY_SUCCESS_PATH));
            // With effects off both players return null.
            Assert.Null(new AudioManager().PlaySound("Audio/Race/go"));
            Player.RunFrames(160);
            // Checked with == rather than Assert.Null, so a destroyed source counts as null
            // through UnityEngine.Object's equality; after 160 frames the source is gone.
            Assert.True(played == null);
        }
        [Fact]
        public void ConfigTablesComeFromTheConfigBundle()
        {
            // illegal.bytes lists BadWord; face_infos holds one face, ID 7 with FPS 12.
            var tables = new Dictionary<string, string> { ["illegal.bytes"] = "word\nBadWord\n",
                ["face_infos.bytes"] = "ID\tAtlasName\tFaceShowString\tFaceSpriteTemplateName\tFPS\n7\tfaces\tsmile\tsmile_\t12\n",
                ["scenes_config.xml"] = "<?xml version=\"1.0\"?><Scenes><Scene id=\"Main\"/></Scenes>" };
            // The second bundle, carlight, gets MD5 m2.
            Boot("Xml/Configs", ConfigBundle(tables), "UIPrefab/Prefab/carlight", Zip("carlight.prefab", "{}"));
            // The global manager, with its light, is up before the tables come.
            UiPrefabs("{\"ResPublicMisc/CarLight\":{\"Name\":\"carlight\",\"Atlas\":[],\"TTF\":[],\"image\":[],\"Icon\":[],\"Version\":\"1\",\"CRC\":\"0\"}}", "{}");
            ResetSingleton<CarRaceGlobal.GlobalData>();
            ResetSingleton<GlobalManager>();
            Assert.NotNull(Singleton<GlobalManager>.Instance);
            ConfigLoader.ConfigState = CarRaceGlobal.DataState.NONE;
            ((List<string>)typeof(GlobalManager).GetField("illegals", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            bool done = false;
            // The URL is never fetched (no GET /config.zip); the tables come from the Xml/Configs
            // bundle.
            ConfigLoader.Load(cdn.Url + "/config.zip", n => done = true);
            Assert.True(Player.RunUntil(() => done, 300));
            Assert.True(ConfigLoader.ConfigLoaded);
            Assert.Equal(12, TableReader.GetInfo<ChatFaceInfos>(7).FPS);
            // The face is found by int or string key, and its show string comes wrapped in angle
            // brackets.
            Assert.Equal("<smile>", TableReader.GetInfo<ChatFaceInfos>("7").ShowString);
            Assert.Null(TableReader.GetInfo<ChatFaceInfos>(8));
            // Matching ignores case: BadWord in the list masks "badword" with one * per letter.
            Assert.Equal("a *******!", Singleton<GlobalManager>.Instance.DeleteIllegal("a badword!"));
            Assert.Equal("Main", Singleton<CarRaceGlobal.GlobalData>.Instance.GetXml("scenes_config.xml").SearchForChildByTag("Scene").Attribute("id"));
            Assert.Equal(0, cdn.Count("GET /config.zip"));
        }

        [Fact]
        public void ConfigLoadAskedAgainWhileLoadingAnswersBothCallers()
        {
            Boot("Xml/Configs", ConfigBundle(new Dictionary<string, string>()));
            UiPrefabs("{}", "{}");
            ResetSingleton<CarRaceGlobal.GlobalData>();
            ConfigLoader.ConfigState = CarRaceGlobal.DataState.NONE;
            int first = 0, second = 0;
            ConfigLoader.Load(cdn.Url + "/config.zip", n => first++);
            // A second caller asks while the first load is still running.
            ConfigLoader.Load(cdn.Url + "/config.zip", n => second++);
            // Each callback runs exactly once, the second caller answered by the load already
            // running.
            Assert.True(Player.RunUntil(() => first == 1 && second == 1, 300));
            Assert.True(ConfigLoader.ConfigLoaded);
        }
    }
}
