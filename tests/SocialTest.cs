using System;
using System.Collections.Generic;
using System.Reflection;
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
            foreach (var t in new[] { typeof(ChatSystem), typeof(ChatMain), typeof(ChatPrivateMain), typeof(Chat_MsgDataPool), typeof(ChatPrivate_MsgDataPool),
                typeof(MaintenanceAnnounce), typeof(ChatQuickManager), typeof(FriendManager), typeof(Chat_ChannelLogic), typeof(GuildModel), typeof(HouseViewModel), typeof(HouseReceive),
                typeof(GrabParkingDataManager), typeof(ChatSpeakerPool), typeof(FriendAction), typeof(GrabParkingAction), typeof(SocialityData) })
                foreach (var f in t.GetFields(Any)) if (f.IsStatic && f.FieldType == t) f.SetValue(null, null);
            ResetSingleton<GlobalDelegate>(); ResetSingleton<ModuleReceiveManager>(); ResetSingleton<SceneManager>(); ResetSingleton<GlobalData>(); ResetSingleton<Loading>(); ResetSingleton<MailViewModel>(); ResetSingleton<LoversViewModel>();
            Toast.Recent.Clear();
            var loading = Singleton<Loading>.Instance;
            AssetPath.VERSION_NAME = "1.0.0";
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            TableReader.ReleaseAll();
            LanguageLoader.ClearLangTexts();
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key"));
            Table<ChatQuickMsgCfg>("chat_quick_data.bytes", "Id\tnormal\tcouple");
            new GameObject("Net").AddComponent<NetManager>();
            Singleton<GlobalData>.Instance.PlayerInfo.PlayerId = 7;
            Singleton<GlobalData>.Instance.PlayerInfo.PlayerName = "Me";
            Singleton<ModuleReceiveManager>.Instance.Init();
            ChatSystem.GetInstance().ResetReceiver();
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
