using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Threading;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;

namespace Tests
{
    /// <summary>
    /// Base of the chat and social tests: the game's singletons made afresh, the receivers registered as
    /// after login, the player signed in as id 7 and standing in the given scene.
    /// </summary>
    public abstract class SocialTest : GameTest
    {
        const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        protected SocialTest()
        {
            Player.LoadScene(SceneGame.UI_SCENE);
            GlobalDefines.SceneConfigContent = "<Scenes>";
            foreach (var id in new[] { "Guild", "House", "Lovers" })
                GlobalDefines.SceneConfigContent += "<Scene id=\"" + id + "\" GameSceneType=\"Scene\" path=\"Scenes/" + id + "\" DestroyWeight=\"0\" Background=\"0\""
                    + " BackgroundMusic=\"\" TopWidgetGoBack=\"0\" TopWidgetMenu=\"0\" BottomWidgetChat=\"0\" BottomWidgetQChat=\"0\" BottomWidgetJump=\"0\" PopTopWidget=\"0\" ShowLoading=\"0\"/>";
            GlobalDefines.SceneConfigContent += "</Scenes>";
            Forget();
            Toast.Recent.Clear();
            var loading = Singleton<Loading>.Instance;
            AssetPath.VERSION_NAME = "1.0.0";
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            TableReader.ReleaseAll();
            LanguageLoader.ClearLangTexts();
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key"));
            Table<ChatQuickMsgCfg>("chat_quick_data.bytes", "Id\tnormal\tcouple");
            Table<UnlockLimitInfo>("unlock_limit.bytes", "Id\tPlayerLevel");
            Table<IllegalInfo>("illegal.bytes", "word\nbad");
            ((List<string>)typeof(GlobalManager).GetField("illegals", Any).GetValue(null)).Clear();
            try { Singleton<GlobalManager>.Instance.LoadIllegalList(); }
            catch (ArgumentException) { Singleton<GlobalManager>.Instance.LoadIllegalList(); } // its first Init finds no lights prefab (art)
            DownloadAssetUtil.ClearCache();
            foreach (var id in new[] { "Guild", "House", "Lovers" }) Prefab("Scenes/" + id);
            Singleton<GlobalDelegate>.Instance.View.name = "GlobalDelegate";
            new GameObject("Net").AddComponent<NetManager>();
            Server = new GameServer();
            Server.Start();
            NetManager.GateWay.Url = IPAddress.Loopback.ToString();
            NetManager.GateWay.Port = Server.TcpPort;
            bool connected = false;
            NetManager.GateWay.OnConnectSuccess += () => connected = true;
            NetManager.GateWay.Connect();
            Until(() => connected);
            Singleton<GlobalData>.Instance.PlayerInfo.PlayerId = 7;
            Singleton<GlobalData>.Instance.PlayerInfo.PlayerName = "Me";
            Singleton<ModuleReceiveManager>.Instance.Init();
            ChatSystem.GetInstance().ResetReceiver();
            InScene(SceneId.Main);
        }

        protected readonly GameServer Server;

        /// <summary>Drops the game's singletons these tests fill, so each test, and the tests after them, start afresh.</summary>
        static void Forget()
        {
            foreach (var t in new[] { typeof(ChatSystem), typeof(ChatMain), typeof(ChatPrivateMain), typeof(Chat_MsgDataPool), typeof(ChatPrivate_MsgDataPool),
                typeof(MaintenanceAnnounce), typeof(ChatQuickManager), typeof(FriendManager), typeof(Chat_ChannelLogic), typeof(GuildModel), typeof(HouseViewModel), typeof(HouseReceive),
                typeof(GrabParkingDataManager), typeof(ChatSpeakerPool), typeof(FriendAction), typeof(GrabParkingAction), typeof(SocialityData),
                typeof(ShareSdkInterface), typeof(FacebookInstance), typeof(ChatNoticeInstance) })
                foreach (var f in t.GetFields(Any)) if (f.IsStatic && f.FieldType == t) f.SetValue(null, null);
            ResetSingleton<GlobalDelegate>(); ResetSingleton<ModuleReceiveManager>(); ResetSingleton<SceneManager>(); ResetSingleton<GlobalData>(); ResetSingleton<Loading>(); ResetSingleton<MailViewModel>(); ResetSingleton<LoversViewModel>(); ResetSingleton<MsgBox>();
            typeof(UIBottomWidget).GetField("_Current", Any).SetValue(null, null);
        }

        public override void Dispose()
        {
            NetManager.GateWay.Disconnect();
            Server.Stop();
            base.Dispose();
            Forget();
            GlobalDefines.SceneConfigContent = string.Empty;
            typeof(UIPrefabAssetBundleLoader).GetField("UIDependenciesData", Any).SetValue(null, null);
            TableReader.ReleaseAll();
        }

        /// <summary>Runs frames, as the network's time passes, until the condition holds (false after two seconds).</summary>
        protected static bool Until(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(10);
                Player.RunFrame();
            }
            return condition();
        }

        /// <summary>The last packet main/sub the game sent to the server (null if none came).</summary>
        protected NetPacket Sent(int main, int sub)
        {
            Until(() => Server.Last(main, sub) != null);
            return Server.Last(main, sub);
        }

        protected static int Boxes() { return ((LinkedList<MsgBoxInfo>)Get(Singleton<MsgBox>.Instance, "msgList")).Count; }

        /// <summary>Answers the first queued message box as its button would.</summary>
        protected static string Answer(MsgBoxEvent e)
        {
            var list = (LinkedList<MsgBoxInfo>)Get(Singleton<MsgBox>.Instance, "msgList");
            var box = list.First.Value;
            list.RemoveFirst();
            box.Callback(e);
            return box.Message;
        }

        /// <summary>Gives the config table of T the rows of a tab-separated text (first line: the columns).</summary>
        protected static void Table<T>(string file, string tsv) where T : DBaseInfo
        {
            TableReader.TableTypes[typeof(T)] = file;
            Singleton<GlobalData>.Instance.XmlDatas[file] = tsv;
            TableReader.Release<T>();
        }

        /// <summary>Puts the player in a scene of that id, as the scene stack would, with the bottom bar there from Main on.</summary>
        protected static void InScene(SceneId id)
        {
            var sm = Singleton<SceneManager>.Instance;
            var g = new SceneGame { Id = id, GId = id.ToString(), SceneType = SceneGame.GameSceneType.Scene };
            ((LinkedList<SceneGame>)Get(sm, "scenes")).AddLast(g);
            Set(sm, "current", g);
            typeof(UIBottomWidget).GetField("_Current", Any).SetValue(null, View<UIBottomWidget>(false, "_tweenChatPrivate", "rootChatMini",
                "GobjRedPointSociality", "GobjRedPointGuild", "GobjRedPointMission"));
        }

        /// <summary>
        /// A view as its prefab would hold it: the component on an object, each named field given a child of
        /// that name (with the field's component). The object wakes when active is true.
        /// </summary>
        protected static T View<T>(bool active, params string[] fields) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var view = go.AddComponent<T>();
            foreach (var name in fields)
            {
                var f = typeof(T).GetField(name, Any);
                var child = new GameObject(name);
                child.transform.parent = go.transform;
                f.SetValue(view, f.FieldType == typeof(GameObject) ? (object)child : f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType));
            }
            go.SetActive(active);
            return view;
        }

        /// <summary>
        /// Puts a UI prefab where the game's UI loader finds it: its entry in the dependency table and its
        /// bundle (a zip holding the prefab file, see the stand-in's prefab format) among the packed assets.
        /// </summary>
        protected static void Prefab(string path, string json = "{}")
        {
            var loader = typeof(UIPrefabAssetBundleLoader);
            var name = (string)loader.GetMethod("GetFilePathNameForPath", Any).Invoke(null, new object[] { path });
            var bundle = name.Replace('/', '_');
            var deps = (quicksdk.SimpleJSON.JSONClass)loader.GetField("UIDependenciesData", Any).GetValue(null) ?? new quicksdk.SimpleJSON.JSONClass();
            deps[name] = quicksdk.SimpleJSON.JSONNode.Parse("{\"Name\":\"" + bundle + "\",\"Version\":\"1\",\"CRC\":\"0\",\"Atlas\":[],\"TTF\":[],\"image\":[],\"Icon\":[]}");
            loader.GetField("UIDependenciesData", Any).SetValue(null, deps);
            loader.GetField("BaseAssetsData", Any).SetValue(null, new quicksdk.SimpleJSON.JSONClass());
            var file = FileTool.GetReadAssetUrl(AssetBundleLoader.GetBundleUrl("UIPrefab/Prefab/" + bundle + ".assetbundle"));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var zip = new ZipArchive(File.Create(file), ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry(Path.GetFileName(name) + ".prefab").Open()))
                w.Write(json);
        }

        protected static object Get(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
        protected static void Set(object o, string name, object v) { o.GetType().GetField(name, Any).SetValue(o, v); }

        protected static NetPacket Pack(int main, int sub, params object[] kv)
        {
            var p = new NetPacket { protocolMain = main, protocolSub = sub };
            for (int i = 0; i < kv.Length; i += 2) p.SetField((string)kv[i], kv[i + 1]);
            return p;
        }

        /// <summary>Hands a packet to the game's dispatch as the gateway would, and lets a few frames run.</summary>
        protected static void Receive(NetPacket p, int frames = 5)
        {
            Singleton<ModuleReceiveManager>.Instance.Process(p);
            Player.RunFrames(frames);
        }
    }
}
