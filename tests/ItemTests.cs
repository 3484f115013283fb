/*
 * Drives the game's bag, item detail and dressing code over a live TCP gateway. GatewayTest resets
 * the global singletons and the table cache and reloads the shipped configs. Its helpers connect
 * NetManager to a GameServer, pump frames until a condition holds, read the server's last request
 * and answer the bag request with chosen items. ItemTests pushes 66/4 bag updates and checks
 * sorting, counting, box opening and the suit logic. BackPackEntryTests answers every request the
 * main hall waits on, then walks the backpack's dress-up tab. Calls follow the order Connect, then
 * Bag or Open, inside each fresh test instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Threading;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The game's gateway joined to the server stand-in, and config tables as ConfigLoader leaves them.</summary>
    public abstract class GatewayTest : GameTest
    {
        /// <summary>
        /// Null until Connect runs, and tests that never connect leave it so, which is why Dispose
        /// stops it through ?.
        /// </summary>
        protected GameServer server;

        /// <summary>
        /// The table reader and every singleton the game keeps between tests are cleared before
        /// Shipped.Load, so nothing an earlier test built leaks into this one; resetting after the
        /// load would throw away the configs just read.
        /// </summary>
        protected GatewayTest()
        {
            TableReader.ReleaseAll();
            TableReader.TableTypes.Clear();
            ResetSingleton<GlobalData>();
            ResetSingleton<GlobalDelegate>();
            ResetSingleton<GlobalManager>();
            ResetSingleton<ModuleReceiveManager>();
            ResetSingleton<TipManager>();
            ResetSingleton<Loading>();
            GameSetting.Clean();
            DownloadAssetUtil.ClearCache();
            Shipped.Load(Dir, configs: true);
            // Guards that the load recreated the Loading singleton reset a few lines above.
            Assert.NotNull(Singleton<Loading>.Instance);
            // The guide flags the role data brings at login: every guide done.
            Singleton<TipFlags>.Instance.Update(new List<int>(new int[32]).ConvertAll(f => 30));
        }

        public override void Dispose()
        {
            server?.Stop();
            base.Dispose();
        }

        /// <summary>As the login does: a NetManager, its gateway connected to the server.</summary>
        protected void Connect()
        {
            // Started before the NetManager exists, so TcpPort is set when the gateway's port is
            // copied from it below.
            server = new GameServer();
            server.Start();
            var go = new GameObject("NetManager");
            // Unity defers Awake and OnEnable on an inactive object, so deactivating first lets
            // HeartInterval be 5 before the NetManager's start-up code runs on SetActive(true).
            go.SetActive(false);
            go.AddComponent<NetManager>().HeartInterval = 5;
            go.SetActive(true);
            // Loopback plus the server's TCP port: the gateway dials the server this test started.
            NetManager.GateWay.Url = IPAddress.Loopback.ToString();
            NetManager.GateWay.Port = server.TcpPort;
            NetManager.GateWay.Connect();
            // The connection completes on later frames, so it is awaited through Until rather than
            // checked once.
            Assert.True(Until(() => NetManager.GateWay.IsConnected()));
        }

        /// <summary>Runs frames until the condition holds (the server answers from its own threads).</summary>
        protected static bool Until(Func<bool> cond)
        {
            // Five-second wall-clock deadline; on timeout Until returns false and callers wrap it
            // in Assert.True, so a stuck wait fails the test instead of hanging it.
            var end = DateTime.Now.AddSeconds(5);
            // The condition is tested before any frame runs, so one already true returns at once
            // with no frame played; otherwise each pass runs one frame for the game's Update code
            // and sleeps 2 ms to let the server's threads reply.
            while (!cond())
            {
                if (DateTime.Now > end) return false;
                Player.RunFrame();
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>The request the server got last with main/sub, waited for.</summary>
        protected NetPacket Sent(int main, int sub)
        {
            // Waits for the request, then reads Last again; the failure message names the missing
            // pair, e.g. "no 66/3".
            Assert.True(Until(() => server.Last(main, sub) != null), "no " + main + "/" + sub);
            return server.Last(main, sub);
        }

        /// <summary>
        /// Builds one item record, not a message: main and sub are 0 because it only travels inside
        /// an itemList or an item field, with startTime 0, isUsed false and an empty exData.
        /// </summary>
        protected static NetPacket Item(int place, int type, int id, int count, int timeLeft = 0)
        {
            return GameServer.Pack(0, 0, "place", place, "inventoryType", type, "itemTemplateId", id, "count", count, "startTime", 0, "timeLeft", timeLeft, "isUsed", false, "exData", "");
        }

        /// <summary>The server's answer to the bag request 66/1: one 66/2 a bag type, these items in theirs.</summary>
        protected void Bag(params NetPacket[] items)
        {
            // Answers 66/1 with five 66/2 replies, one per inventory type 2, 3, 4, 6 and 9, each
            // holding only the items whose inventoryType matches; Item(1, 4, 2033, 1) lands in the
            // type-4 list while the other four lists stay empty, and an item of any other type is
            // dropped.
            server.On(66, 1, req => Array.ConvertAll(new[] { 2, 3, 4, 6, 9 }, t => GameServer.Pack(66, 2, "inventoryType", t,
                "itemList", new List<NetPacket>(Array.FindAll(items, i => i.GetField<int>("inventoryType") == t)))));
            bool got = false;
            Action done = () => got = true;
            // Subscribed before the request goes out so a fast reply cannot fire unseen, and
            // removed afterwards so the handler on this shared model does not outlive the test.
            BackPackModel.Instance._callbackOnReceiveBackPackList += done;
            BackPackModel.Instance.RequestBackPackList();
            Assert.True(Until(() => got));
            BackPackModel.Instance._callbackOnReceiveBackPackList -= done;
        }

        /// <summary>A shipped UI prefab, loaded and made as the game makes its windows.</summary>
        protected static GameObject Open(string path)
        {
            GameObject go = null;
            // The prefab arrives through a callback on a later frame; it is instantiated there,
            // and the loop waits until go is set.
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, (o, d) => go = (GameObject)UnityEngine.Object.Instantiate(o));
            Assert.True(Until(() => go != null));
            return go;
        }
    }

    public class ItemTests : GatewayTest
    {
        // The shipped bag items: the gift box 2032 opens with its key 2033; 2031 is a voucher for the car 2001; the
        // cap 2041 and the shoes 2042 come in the suit box 2051.
        [Fact]
        public void BagListsArriveSortedAndCountedThenUpdate()
        {
            Connect();
            // Four stacks at places 1, 2, 4 and 5, out of id order, with 2032 split into a stack
            // of 2 and a stack of 1.
            Bag(Item(1, 4, 2033, 1), Item(2, 4, 2032, 2), Item(4, 4, 2032, 1), Item(5, 4, 2031, 1));
            var props = BackPackModel.Instance.BagPropsList;
            // The list comes back sorted by template id whatever the places, and GetItemCountById
            // sums both 2032 stacks: 2 + 1 = 3.
            Assert.Equal(new[] { 2031, 2032, 2032, 2033 }, props.ConvertAll(i => i.BagItem_itemTemplateId));
            Assert.Equal(3, BackPackModel.Instance.GetItemCountById(2032));

            var seen = new List<UpdateItemType>();
            BackPackModel.Instance.onReceivePersonBagUpdateForGlobal = (t, i, vo, u) => seen.Add(u);
            // A 66/4 with no item field is a Remove for place 4, taking the single-2032 stack
            // away; the next 66/4 carries an item for place 1 and is an Update that sets 2033's
            // stack to 5, and both are seen in arrival order.
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 4));
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 1, "item", Item(1, 4, 2033, 5)));
            Assert.True(Until(() => seen.Count == 2));
            Assert.Equal(new[] { UpdateItemType.Remove, UpdateItemType.Update }, seen);
            // Four stacks minus the removed one leave 3.
            Assert.Equal(3, BackPackModel.Instance.BagPropsList.Count);
            Assert.Equal(5, BackPackModel.Instance.GetItemCountById(2033));
        }

        [Fact]
        public void AnotherStackOfAnItemAddsToItsCount()
        {
            Connect();
            Bag(Item(2, 4, 2032, 2));
            // A 66/4 for the empty place 4 adds a second stack, giving 2 + 1 = 3.
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 4, "item", Item(4, 4, 2032, 1)));
            Assert.True(Until(() => BackPackModel.Instance.BagPropsList.Count == 2));
            Assert.Equal(3, BackPackModel.Instance.GetItemCountById(2032));
            // Another 66/4 for the same place replaces that stack instead of adding to it, so the
            // total becomes 2 + 4 = 6, not 7.
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 4, "item", Item(4, 4, 2032, 4)));
            Assert.True(Until(() => BackPackModel.Instance.BagPropsList.Exists(i => i.BagItem_count == 4)));
            Assert.Equal(6, BackPackModel.Instance.GetItemCountById(2032));
        }

        [Fact]
        public void BoxOpensOnlyWithItsKey()
        {
            Connect();
            Bag(Item(2, 4, 2032, 2));
            var detail = Open("ResUIPrefabs/BackPackScene/DetailViewPrefab").GetComponent<ItemDetailViewCtrl>();
            // One frame after instantiating lets the view's start-up code run before
            // UpdateDetailView fills it.
            Player.RunFrame();
            detail.UpdateDetailView(BackPackModel.Instance.BagPropsList[0]);
            Assert.Equal("Gift box", detail.commonLabelName.text);
            Assert.True(detail.commonBtnUse.activeSelf);

            // Using the box with no key sends nothing; CanUseItem refuses it and the error ends
            // with the key's name.
            detail.OnUseCommonItem();
            string error;
            Assert.False(detail.CanUseItem(2032, out error));
            Assert.EndsWith("Gift key", error);

            // The key arrives at place 5, and the 66/3 handler is set before use so the 87/22
            // award reply, item 2701 with count 3, is ready when the request comes.
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 5, "item", Item(5, 4, 2033, 1)));
            Assert.True(Until(() => BackPackModel.Instance.GetItemCountById(2033) == 1));
            List<AwardDataStruct> award = null;
            BackPackModel.Instance._callbackOnReceiveBoxDraw = (a, resolve, count) => award = a;
            server.On(66, 3, req => new[] { GameServer.Pack(87, 22, "result", 0, "resolve", false, "resolveCount", 0,
                "itemId", new List<int> { 2701 }, "value", new List<int> { 3 }, "day", new List<int> { 0 }, "special", new List<int> { 2 }) });
            detail.OnUseCommonItem();
            // The open request names the box's place, 2, not the key's; the Find below confirms
            // the earlier keyless use sent no 66/3 of its own.
            Assert.Equal(2, Sent(66, 3).GetField<int>("place"));
            Assert.Null(server.Received.Find(p => p.protocolMain == 66 && p.protocolSub == 3 && p != server.Last(66, 3)));
            Assert.True(Until(() => award != null));
            Assert.Equal(2701, award[0].id);
            Assert.Equal(3, award[0].count);

            // With keys for both boxes, more than batchOpenNumber open: the batch opener asks how many.
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 5, "item", Item(5, 4, 2033, 2)));
            Assert.True(Until(() => BackPackModel.Instance.GetItemCountById(2033) == 2));
            detail.OnUseCommonItem();
            // With two boxes and two keys the view sends nothing at once and instead builds the
            // batch opener under tranMultiOpner, showing 2 available.
            Assert.True(Until(() => detail.tranMultiOpner.Find("MultiObtainBoxOpener(Clone)") != null));
            var opener = detail.tranMultiOpner.Find("MultiObtainBoxOpener(Clone)");
            Assert.Equal("2", opener.Find("lblAvalibleCount").GetComponent<UILabel>().text);
            // One tap on AddButton before ButtonOpen is what makes the request carry count 2.
            UICamera.Click(opener.Find("AddButton").gameObject);
            UICamera.Click(opener.Find("ButtonOpen").gameObject);
            Assert.True(Until(() => server.Last(66, 3).GetField<int>("count") == 2));
        }

        [Fact]
        public void TryingOnASuitAndTakingItOff()
        {
            // Pure dressing logic with no server: Connect is never called, so server stays null
            // for Dispose, and the cloned array leaves the player's own PlayerClothes as the
            // reference to compare with.
            var player = Singleton<GlobalData>.Instance.PlayerInfo;
            player.Sex = 1;
            var worn = (string[])player.PlayerClothes.Clone();
            // Dressing suit 2051 for sex 1 fills the hair and shoes slots from the suit and leaves
            // the body slot as the player had it.
            ChangeClothesLogic.DressUpClothes(1, worn, 2051);
            Assert.Equal("male_2041_hair", worn[(int)ClothesIdentifier.Hair]);
            Assert.Equal("male_2042_shoes", worn[(int)ClothesIdentifier.Shoes]);
            Assert.Equal(player.PlayerClothes[(int)ClothesIdentifier.Body], worn[(int)ClothesIdentifier.Body]);
            var suit = Singleton<BoxConfig>.Instance.GetClothesBoxStr(2051);
            // IsDifferent_Suit is false once every suit piece is worn, and TakeOffSuit then puts
            // the player's own hair back.
            Assert.False(ChangeClothesLogic.IsDifferent_Suit(worn, suit));
            ChangeClothesLogic.TakeOffSuit(1, worn, suit);
            Assert.Equal(player.PlayerClothes[(int)ClothesIdentifier.Hair], worn[(int)ClothesIdentifier.Hair]);

            // ChangeClothes fills 21 slots: a body piece empties LBody, and an lbody piece empties
            // Body and puts the default male picture in UBody.
            var res = new string[21];
            ChangeClothesLogic.ChangeClothes(SexType.male, new[] { "male_2_body" }, ref res);
            Assert.Equal("", res[(int)ClothesIdentifier.LBody]);
            ChangeClothesLogic.ChangeClothes(SexType.male, new[] { "male_4_lbody" }, ref res);
            Assert.Equal("", res[(int)ClothesIdentifier.Body]);
            Assert.Equal("male_4_lbody", res[(int)ClothesIdentifier.LBody]);
            Assert.Equal(GlobalDefines.DefaultMalePicPath[(int)ClothesIdentifier.UBody], res[(int)ClothesIdentifier.UBody]);
            // For a tail and a hair piece, the first entry GetRaceClothes returns is null.
            Assert.Null(ChangeClothesLogic.GetRaceClothes(new[] { "male_9_tail", "male_1_hair" })[0]);
        }
    }

    /// <summary>The main hall given the data replies it waits for (UIMainScene's start), then its backpack.</summary>
    public class BackPackEntryTests : UiTest
    {
        static NetPacket Cap(bool worn)
        {
            // The cap 2041 in inventory type 2 at place 1, either worn or not; the worn flag also
            // picks exData's leading digit, 1 or 0.
            return GameServer.Pack(0, 0, "place", 1, "inventoryType", 2, "itemTemplateId", 2041, "count", 1, "startTime", 0, "timeLeft", 0, "isUsed", worn, "exData", worn ? "1||" : "0||");
        }

        static string Hair()
        {
            // Null until the hall has created its driver, so Until can poll it from the first
            // frame.
            var actor = UnityEngine.Object.FindObjectOfType<ActorView>();
            return actor == null ? null : actor.GetCurrentClothes()[(int)ClothesIdentifier.Hair];
        }

        [Fact]
        public void TheHallLoadsItsDriverThenTheBackpackPutsTheCapOnAndTakesItOff()
        {
            Serve();
            var none = new List<int>();
            // Each handler answers one request the hall sends while starting; the bag answer holds
            // only the unworn cap in type 2, and 71/1 also sends a 10/45 naming car 2001 ahead of
            // the car list.
            Server.On(84, 1, r => new[] { GameServer.Pack(84, 2, "petList", new List<NetPacket>()) });
            Server.On(66, 1, r => Array.ConvertAll(new[] { 2, 3, 4, 6, 9 }, t => GameServer.Pack(66, 2, "inventoryType", t, "itemList", new List<NetPacket>(t == 2 ? new[] { Cap(false) } : new NetPacket[0]))));
            Server.On(12, 1, r => new[] { GameServer.Pack(12, 2) });
            Server.On(102, 1, r => new[] { GameServer.Pack(102, 2, "state", 0) });
            Server.On(97, 7, r => new[] { GameServer.Pack(97, 8, "boxId", none, "status", none, "curPoint", 0, "maxPoint", 0, "openTime", 0, "duration", 0, "weekDate", none, "isOpenDate", 0, "boxCount", 0) });
            Server.On(71, 1, r => new[] { GameServer.Pack(10, 45, "carId", 2001), GameServer.Pack(71, 2, "carList", new List<NetPacket> { GameServer.Pack(0, 0, "car_id", 2001, "hyun", new List<int> { 0, 0, 0, 0, 0 }, "chips", new List<NetPacket>()) }) });
            Server.On(89, 11, r => new[] { GameServer.Pack(89, 12, "shouldOpenOldSign", 0, "signs", new List<int> { 1 }, "ids", new List<int> { 4001 }, "values", new List<int> { 1 }, "days", new List<int> { 0 },
                "vips", new List<int> { 0 }, "signRewardDays", none, "signGets", none, "date", 20240301, "resign_type", 1, "resign_cost", 50, "resign_vip", 0) });
            Server.On(93, 1, r => new[] { GameServer.Pack(93, 2, "itemIds", none, "states", none, "leftTimes", none, "sendTime", 0) });
            Server.On(98, 3, r => new[] { GameServer.Pack(98, 4, "isUp", 0) });
            // Reset first so a true left by an earlier test cannot satisfy the wait below.
            SceneMain.MainSceneShowed = false;
            Hall();
            Assert.True(Until(() => SceneMain.MainSceneShowed));
            Assert.Equal("male_pkhair1_hair_01", Hair());

            Tap("EnBackPack");
            Assert.True(Until(() => Find("RootRight/GameObject/ScrollView/Grid/ItemDressUp") != null));
            // Tapping the unworn cap sends 66/8; the server's replies, a worn-cap 66/4 and a 10/45
            // whose appearance carries 2041, are what put the cap on the driver.
            Tap("ItemDressUp");
            Assert.True(Until(() => Find("UnitTemplate(Clone)/item0") != null));
            Tap("item0");
            Assert.True(Until(() => Server.Last(66, 8) != null));
            Server.Push(GameServer.Pack(66, 4, "inventoryType", 2, "place", 1, "item", Cap(true)));
            Server.Push(GameServer.Pack(10, 45, "appear", "0|2041"));
            Assert.True(Until(() => Hair() == "male_2041_hair"));
            Player.RunFrames(30); // the cap's bundle loads and the driver is rebuilt
            // Tapping the now worn cap sends 66/9 instead, and an appearance of "0|" leaves the
            // hair slot empty.
            Tap("item0");
            Assert.True(Until(() => Server.Last(66, 9) != null));
            Server.Push(GameServer.Pack(10, 45, "appear", "0|"));
            Assert.True(Until(() => string.IsNullOrEmpty(Hair())));
        }
    }
}
