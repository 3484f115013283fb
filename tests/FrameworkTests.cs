/*
 * Exercises the game's framework through the player loop: a network reply handed to two listeners,
 * click forwarding that survives a throwing handler, button state sprites, the scene stack built
 * from a scenes XML string, the cached message box queue, UI prefab loading with a shared
 * dependency bundle, and zip and gzip unpacking. Most tests first reset the singletons they touch,
 * since singleton instances outlive a test. They then run frames with Player.RunFrames or RunUntil
 * before asserting, because loads, scene changes and window creation finish on later frames.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's framework and the libraries under it: singletons, the screen stack from the scenes XML, Async chains,
    /// zip and gzip, and the UI prefabs' dependency JSON.
    /// </summary>
    public class FrameworkTests : WindowTest
    {
        [Fact]
        public void RenewalReplyOn61ReachesTheGarageAndThePersonInfo()
        {
            // Drops any receive manager left by an earlier test, so Process runs on a newly
            // initialised one.
            ResetSingleton<ModuleReceiveManager>();
            var got = new List<string>();
            // Both callbacks are saved before being replaced and put back after Process, because
            // they live on singletons and would otherwise stay set for later tests.
            var (garage, person) = (RefitAction.Instance.onReceiveRenewal, PersonInfoAction.Instance.onReceiveRenewCar);
            RefitAction.Instance.onReceiveRenewal = id => got.Add("garage " + id);
            PersonInfoAction.Instance.onReceiveRenewCar = id => got.Add("person " + id);
            // One packet, main 61 sub 4 carrying shopItemId 5, must reach both callbacks in order:
            // the garage first, then the person info, each with 5.
            Singleton<ModuleReceiveManager>.Instance.Process(GameServer.Pack(61, 4, "shopItemId", 5));
            (RefitAction.Instance.onReceiveRenewal, PersonInfoAction.Instance.onReceiveRenewCar) = (garage, person);
            Assert.Equal(new[] { "garage 5", "person 5" }, got);
        }

        [Fact]
        public void EventNotifiersGoOnForwardingAfterADelegateThrew()
        {
            int clicks = 0;
            var bad = new GameObject("Bad").AddComponent<UIEventNotify>();
            // The first notifier's delegate throws; the click path is expected to contain the
            // exception, so later clicks on the second notifier still count.
            bad.onClick = new EventDelegate(() => throw new System.InvalidOperationException("handler failed"));
            var good = new GameObject("Good").AddComponent<UIEventNotify>();
            good.onClick = new EventDelegate(() => clicks++);
            UICamera.Click(bad.gameObject);
            UICamera.Click(good.gameObject);
            UICamera.Click(good.gameObject);
            // The two clicks on the good notifier give 2: the bad click adds nothing, and its
            // exception does not stop later dispatch.
            Assert.Equal(2, clicks);
        }

        [Fact]
        public void AnImageButtonIgnoringItsColliderShowsTheDisabledLookWhenDisabled()
        {
            var go = new GameObject("Button");
            go.AddComponent<BoxCollider>();
            var sprite = go.AddComponent<UISprite>();
            sprite.spriteName = "btn";
            // One state container bound to the sprite with STATE_COUNT slots. Only the disabled
            // slot gets a sprite name, and re-enabling is expected to restore the sprite's own
            // name, btn.
            var group = new WidgetStateContainer(sprite, UIImageButtonEx.STATE_COUNT);
            group.StateList[(int)ButtonState.STATE_DISABLE].stateText = "btn_grey";
            var button = go.AddComponent<UIImageButtonEx>();
            // With IgnoreCollider set, isEnabled must follow the assigned value and swap the
            // sprite, even though the object has a BoxCollider.
            button.IgnoreCollider = true;
            button.Groups = new[] { group };

            button.isEnabled = false;
            Assert.Equal((false, "btn_grey"), (button.isEnabled, sprite.spriteName));
            button.isEnabled = true;
            Assert.Equal((true, "btn"), (button.isEnabled, sprite.spriteName));
        }

        /// <summary>
        /// Builds one Scene element of the scenes XML. Every other attribute is fixed at 0 or
        /// empty, except TopWidgetGoBack at 1. The path defaults to empty, as used for the Notice
        /// sub-popup.
        /// </summary>
        static string Scene(string id, string type, string path = "")
        {
            return "<Scene id=\"" + id + "\" GameSceneType=\"" + type + "\" path=\"" + path + "\" DestroyWeight=\"0\" Background=\"0\" BackgroundMusic=\"\" TopWidgetGoBack=\"1\" " +
                "TopWidgetMenu=\"0\" BottomWidgetChat=\"0\" BottomWidgetQChat=\"0\" BottomWidgetJump=\"0\" PopTopWidget=\"0\" ShowLoading=\"0\"/>";
        }

        [Fact]
        public void ScreensMadeByNameFromTheScenesXmlAndASubWindowKeepsItsScreen()
        {
            ResetSingleton<GlobalManager>();
            Prefabs("ResUI/LoginUpdate", Node("LoginUpdate", ""), "ResUI/Login", Node("Login", ""), "ResPublicMisc/CarLight", Node("CarLight", "Light"));
            GlobalDefines.SceneConfigContent = "<Scenes>" + Scene("LoginUpdate", "Scene", "Assets/RawResources/ResUI/LoginUpdate") +
                Scene("Login", "Scene", "ResUI/Login") + Scene("Notice", "SubPop") + "</Scenes>";
            // The XML must be in place when Instance makes the new SceneManager. It is emptied
            // right after, so the pushes below work only from what the manager took in while
            // initialising.
            ResetSingleton<SceneManager>();
            var sm = Singleton<SceneManager>.Instance;
            GlobalDefines.SceneConfigContent = string.Empty;
            sm.PushScene(SceneId.LoginUpdate);
            sm.PushScene(SceneId.Login);
            // After three frames Login is current with LoginUpdate as its previous scene.
            // LoginUpdate's clone is already gone, while Login's clone is kept for the check at
            // the end.
            Player.RunFrames(3);
            var login = GameObject.Find("Login(Clone)");
            Assert.Equal((typeof(SceneLogin), typeof(SceneLoginUpdate)), (sm.CurrentScene.GetType(), sm.CurrentScene.PreviousScene.GetType()));
            Assert.Null(GameObject.Find("LoginUpdate(Clone)"));
            // Pushing Login again while it is current adds no entry, since the count below is 3
            // with Notice on top. An id absent from the XML returns null.
            sm.PushScene(SceneId.Login);
            Assert.Null(sm.PushScene<SceneGame>("Nowhere"));

            // Notice is a SubPop, so its id becomes PopSub, its parent is the screen under it
            // (Login), and it is the third entry.
            sm.PushScene<SceneGame>("Notice");
            Assert.Equal((SceneId.PopSub, SceneId.Login, 3), (sm.CurrentScene.Id, sm.CurrentScene.ParentSceneId, sm.Count));
            sm.PopScene();
            Player.RunFrames(3);
            // Popping the sub-popup returns to Login with two entries. Login's clone, found before
            // the sub-popup opened, still exists.
            Assert.Equal((SceneId.Login, 2, true), (sm.CurrentScene.Id, sm.Count, login != null));
        }

        [Fact]
        public void CachedMessagesShownOneAfterAnotherUntilCancelled()
        {
            ResetSingleton<MsgBox>();
            Shipped.Load(Dir);
            // Four messages are cached before any is shown. CacheMsgShow is then expected to
            // present them one at a time, in the order they were cached.
            foreach (var m in new[] { "one", "two", "three", "four" })
                MsgBox.CacheMsg("T", m, false, false);
            int shown = 0;
            // The counted callback fires once for the whole run, not once per message.
            MsgBox.CacheMsgShow(() => shown++);
            var root = "MsgBox(Clone)/RootTween/";
            var seen = new List<string>();
            for (int i = 0; i < 4; i++)
            {
                Player.RunFrames(3);
                seen.Add(Find<UILabel>(root + "Message").text);
                // OK on the first three moves on to the next cached message. Cancel on the fourth
                // ends the run, after which the box's clone is gone.
                UICamera.Click(Find<Transform>(root + (i < 3 ? "#MsgOk_UIButton" : "#MsgCancel_UIButton")).gameObject);
            }
            Player.RunFrames(3);
            Assert.Equal(new[] { "one", "two", "three", "four" }, seen);
            Assert.Equal(1, shown);
            Assert.Null(GameObject.Find("MsgBox(Clone)"));
        }

        [Fact]
        public void UiPrefabLoadedWithTheSharedAtlasItsDependencyDataNames()
        {
            Prefabs("ResUI/Bag@Common", Node("Bag", "", Node("Grid", "UIGrid")));
            GameObject bag = null, none = new GameObject();
            // One load uses the full Assets/RawResources path and the other a path with no prefab.
            // The missing one must call back with null, overwriting the non-null placeholder held
            // in none.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUI/Bag", (go, d) => bag = go);
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUI/Missing", (go, d) => none = go);
            Player.RunFrames(5);
            Assert.Null(none);
            var atlas = UIPrefabAssetBundleLoader.DependenceBundle["Common"];
            // Right after the load, the Common entry has Vesrion 2, and its asset named Common is
            // a TextAsset whose text is Common.
            Assert.Equal((2, "Common"), (atlas.Vesrion, ((TextAsset)atlas.retBundle.LoadAsset("Common")).text));

            var one = Object.Instantiate(bag);
            var two = Object.Instantiate(bag);
            Assert.NotNull(one.transform.Find("Grid").GetComponent<UIGrid>());
            // Destroying one of two instances leaves the bundle still needed. Once both are
            // destroyed and two frames pass, the Common entry is removed from DependenceBundle.
            Object.Destroy(one);
            Player.RunFrames(2);
            Assert.False(atlas.NeddUnload());
            Object.Destroy(two);
            Player.RunFrames(2);
            Assert.False(UIPrefabAssetBundleLoader.DependenceBundle.ContainsKey("Common"));
        }

        [Fact]
        public void ZipsAndGzipUnpackedByTheGame()
        {
            var zipPath = Path.Combine(Dir, "cfg.zip");
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                // Three entries: a non-ASCII name inside a folder, a plain file, and a name
                // starting with ../. Each holds its own name followed by 1000 dots.
                foreach (var name in new[] { "xml/地图.xml", "a.bytes", "../out.txt" })
                    using (var w = new StreamWriter(zip.CreateEntry(name).Open()))
                        w.Write("data of " + name + new string('.', 1000));
            }
            Assert.True(UploadForZip.UnZipFile(zipPath, Path.Combine(Dir, "one"), out string err), err);
            Assert.StartsWith("data of xml/地图.xml.", File.ReadAllText(Path.Combine(Dir, "one", "xml", "地图.xml")));
            // Combining the target folder one with ../out.txt would land at Dir/out.txt, so that
            // file must not exist after unpacking.
            Assert.False(File.Exists(Path.Combine(Dir, "out.txt")));

            bool? ok = null;
            float progress = 0;
            Utils.UnzipAsync(File.ReadAllBytes(zipPath), Path.Combine(Dir, "two"), r => ok = r, p => progress = p);
            // The result arrives later through the callback, so RunUntil polls with a 2 ms sleep
            // per check, with a limit of 1000, until ok is set.
            Assert.True(Player.RunUntil(() => { Thread.Sleep(2); return ok != null; }, 1000));
            // Success must come with progress at exactly 1.
            Assert.Equal((true, 1f), (ok, progress));
            Assert.StartsWith("data of a.bytes.", File.ReadAllText(Path.Combine(Dir, "two", "a.bytes")));

            var text = Encoding.UTF8.GetBytes("packed table text");
            // CompressBytes and Decompress must round-trip the bytes unchanged.
            Assert.Equal(text, Utils.Decompress(Utils.CompressBytes(text)));
            // A missing zip makes UnZipFile return false.
            Assert.False(UploadForZip.UnZipFile(Path.Combine(Dir, "none.zip"), "", out err));
        }
    }
}
