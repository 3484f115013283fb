using System;
using System.Collections.Generic;
using System.Linq;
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
    /// Base of the chat and social tests: the shipped data loaded as the start loads it, the game's singletons made
    /// afresh, the receivers registered as after login, the player signed in as id 7 in the main hall with its
    /// shipped bottom bar.
    /// </summary>
    public abstract class SocialTest : GameTest
    {
        const BindingFlags Any = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        protected SocialTest()
        {
            Player.LoadScene(SceneGame.UI_SCENE);
            Forget();
            Toast.Recent.Clear();
            var loading = Singleton<Loading>.Instance;
            GameSetting.Clean(); // the settings of an earlier test's data
            Shipped.Load(Dir, configs: true);
            ((List<string>)typeof(GlobalManager).GetField("illegals", Any).GetValue(null)).Clear();
            try { Singleton<GlobalManager>.Instance.LoadIllegalList(); }
            catch (ArgumentException) { Singleton<GlobalManager>.Instance.LoadIllegalList(); } // its first Init finds no lights prefab (art)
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
            Singleton<TipFlags>.Instance.Update(new List<int>(new int[32])); // the guide flags the login's 10/23 carries
            Singleton<ModuleReceiveManager>.Instance.Init();
            ChatSystem.GetInstance().ResetReceiver();
            InScene(SceneId.Main);
            Utils.GetCamera();
            ChatSpeakerPool.Instance.ClearAllMsgs(); // as the login does: the notice panel loads, and with it the chat's message parts
            Until(() => ChatNoticeInstance.Instance.NoticeView != null);
            int bars = 0;
            UIBottomWidget.InitCurrent(() => bars++);
            UITopWidget.InitCurrent(() => bars++);
            Until(() => bars == 2);
            Singleton<SceneManager>.Instance.CurrentScene.UpdateConfig();
        }

        protected readonly GameServer Server;

        /// <summary>Drops the game's singletons these tests fill, so each test, and the tests after them, start afresh.</summary>
        static void Forget()
        {
            foreach (var t in new[] { typeof(ChatSystem), typeof(ChatMain), typeof(ChatPrivateMain), typeof(Chat_MsgDataPool), typeof(ChatPrivate_MsgDataPool),
                typeof(MaintenanceAnnounce), typeof(ChatQuickManager), typeof(FriendManager), typeof(Chat_ChannelLogic), typeof(GuildModel), typeof(HouseViewModel), typeof(HouseReceive),
                typeof(GrabParkingDataManager), typeof(ChatSpeakerPool), typeof(FriendAction), typeof(GrabParkingAction), typeof(SocialityData),
                typeof(ShareSdkInterface), typeof(FacebookInstance), typeof(ChatNoticeInstance), typeof(UIGuildMileageDate) })
                foreach (var f in t.GetFields(Any)) if (f.IsStatic && f.FieldType == t) f.SetValue(null, null);
            ResetSingleton<GlobalDelegate>(); ResetSingleton<ModuleReceiveManager>(); ResetSingleton<SceneManager>(); ResetSingleton<GlobalData>(); ResetSingleton<Loading>(); ResetSingleton<MailViewModel>(); ResetSingleton<LoversViewModel>(); ResetSingleton<MsgBox>();
            ResetSingleton<ChatMsgGameObjectPool>();
            typeof(UIBottomWidget).GetField("_Current", Any).SetValue(null, null);
            typeof(UITopWidget).GetField("_Current", Any).SetValue(null, null);
            Chat_MsgItemGenerator.cleanList();
            WindowTest.ForgetBundles();
        }

        public override void Dispose()
        {
            NetManager.GateWay.Disconnect();
            Server.Stop();
            base.Dispose();
            Forget();
            GlobalDefines.SceneConfigContent = string.Empty;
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

        /// <summary>Puts the player in a scene of that id (as configured, if it is), as the scene stack would.</summary>
        protected static void InScene(SceneId id)
        {
            var sm = Singleton<SceneManager>.Instance;
            var g = sm[id.ToString()] ?? new SceneGame { Id = id, GId = id.ToString(), SceneType = SceneGame.GameSceneType.Scene };
            ((LinkedList<SceneGame>)Get(sm, "scenes")).AddLast(g);
            Set(sm, "current", g);
        }

        /// <summary>An instance of the shipped UI prefab at that path, loaded as the game loads it.</summary>
        protected static GameObject Instance(string path)
        {
            GameObject go = null;
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (o, d) => go = UnityEngine.Object.Instantiate(o));
            Until(() => go != null);
            return go;
        }

        /// <summary>Presses the first active object of that name (or whose path ends with it), as a tap would.</summary>
        protected static void Tap(string name)
        {
            Func<Transform, string> path = null;
            path = t => t.parent == null ? t.name : path(t.parent) + "/" + t.name;
            var go = UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.gameObject.activeInHierarchy && (t.name == name || path(t).EndsWith("/" + name)));
            UICamera.Click(go.gameObject);
            Player.RunFrames(3);
        }

        /// <summary>Whether an active label shows that text (until it does, for two seconds).</summary>
        protected static bool Shows(string text)
        {
            return Until(() => UnityEngine.Object.FindObjectsOfType<UILabel>().Any(l => l.gameObject.activeInHierarchy && l.text.Contains(text)));
        }

        protected static List<int> Ints(params int[] v) { return v.ToList(); }
        protected static List<string> Strs(params string[] v) { return v.ToList(); }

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
