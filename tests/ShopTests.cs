/*
 * Tests the shop, recharge, VIP and activity code by feeding it protocol packets. ReceiveTest, the
 * base class, builds what the handlers need: GlobalDelegate, a GlobalManager created directly,
 * ModuleReceiveManager with its receivers registered, a text table with no rows and a NetManager.
 * It then sets PlayerId to 42. Tests either hand packets straight to ModuleReceiveManager.Process
 * with Recv, or call Connect to start a GameServer, register replies with Answer and poll with
 * Until while the server's threads answer. Open loads the shipped data and pushes a scene, so
 * screens can be checked by their label texts and taps. Dispose resets scenes and the window
 * queue, then disconnects before it stops the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base of the shop and activity tests: what the game's start-up gives (text table, loading overlay, gateway
    /// manager, the receivers registered as at login), and the game-server stand-in when a test asks for it.
    /// </summary>
    public abstract class ReceiveTest : GameTest
    {
        /// <summary>
        /// Null until Connect runs; Dispose disconnects and stops only when it is set.
        /// </summary>
        protected GameServer Server;

        protected ReceiveTest()
        {
            // The reset comes before reading Instance, so View belongs to a GlobalDelegate built
            // for this test.
            ResetSingleton<GlobalDelegate>();
            Assert.NotNull(Singleton<GlobalDelegate>.Instance.View);
            // GlobalManager's start-up loads the scene light, art that is not here: the manager is made without it.
            typeof(Singleton<GlobalManager>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new GlobalManager());
            ResetSingleton<ModuleReceiveManager>();
            // Init registers the receivers that Recv and the server's replies are dispatched to.
            // Without it, packets reach no handler.
            Singleton<ModuleReceiveManager>.Instance.Init();
            // Tests compare Toast.Recent as a whole list or read its index 0, so it starts empty.
            Toast.Recent.Clear();
            // An empty text table: every key stands for its text.
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key\tArabic\n"));
            Assert.NotNull(Loading.Instance);
            // The boot scene's gateway manager, with its heartbeat interval.
            var net = new GameObject("NetManager");
            // Inactive while NetManager is added, so HeartInterval is set before Unity runs the
            // component's Awake and OnEnable on activation.
            net.SetActive(false);
            net.AddComponent<NetManager>().HeartInterval = 5;
            net.SetActive(true);
            // Handlers that need the player's own id read 42.
            Singleton<GlobalData>.Instance.PlayerInfo.PlayerId = 42;
        }

        public override void Dispose()
        {
            // Scenes pushed by Open and windows queued during the test are dropped so the next
            // test starts without them.
            ResetSingleton<SceneManager>();
            Singleton<WindowPriorityMessageQueue>.Instance.Clear();
            if (Server != null)
            {
                // The gateway disconnects before the server stops.
                NetManager.GateWay.Disconnect();
                Server.Stop();
            }
            base.Dispose();
        }

        /// <summary>The gateway connected to the game-server stand-in on this machine.</summary>
        protected void Connect()
        {
            // Each Connect starts a new GameServer and keeps it in Server for Answer, Sent and
            // Dispose.
            Server = new GameServer();
            Server.Start();
            // Only the host part of HostUrl is used; the gateway connects to the server's TCP
            // port.
            NetManager.GateWay.Url = new Uri(Server.HostUrl).Host;
            NetManager.GateWay.Port = Server.TcpPort;
            NetManager.GateWay.Connect();
            // Until fails the test after ten seconds if the gateway never reports a connection.
            Until(() => NetManager.GateWay.IsConnected());
        }

        /// <summary>Runs frames until the server got main/sub, and gives that request.</summary>
        protected NetPacket Sent(int main, int sub)
        {
            // Last returns the latest request with that main and sub, so when a request is sent
            // twice, Sent gives the second one.
            Until(() => Server.Last(main, sub) != null);
            return Server.Last(main, sub);
        }

        /// <summary>Has the server answer main/sub with one packet.</summary>
        protected void Answer(int main, int sub, NetPacket reply) { Server.On(main, sub, req => new[] { reply }); }

        /// <summary>Runs frames until cond holds; the server answers on its own threads, so in real time.</summary>
        protected static void Until(Func<bool> cond)
        {
            // The deadline is wall-clock time, because the replies come from server threads and
            // not from frames. The condition is checked before each frame, so if it already holds,
            // no frame runs.
            var end = DateTime.Now.AddSeconds(10);
            for (; !cond(); System.Threading.Thread.Sleep(2))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Player.RunFrame();
            }
        }

        /// <summary>
        /// kv alternates field names and values. Packets built with main and sub 0 serve as the
        /// elements of list fields.
        /// </summary>
        protected static NetPacket Pack(int main, int sub, params object[] kv) { return GameServer.Pack(main, sub, kv); }

        protected static void Recv(int main, int sub, params object[] kv)
        {
            // Bypasses the network: the packet is dispatched synchronously, so the test can assert
            // on its effects on the next line.
            Singleton<ModuleReceiveManager>.Instance.Process(Pack(main, sub, kv));
        }

        /// <summary>The server's clock as its 80/1 push sets it.</summary>
        protected static void ServerTime(long seconds)
        {
            // The 80/1 Time field is in milliseconds, so ServerTime(1000) sends 1,000,000. A frame
            // then runs after the push.
            Singleton<GlobalManager>.Instance.Process(Pack(80, 1, "Time", seconds * 1000));
            Player.RunFrame();
        }

        /// <summary>A config table as the game's ConfigLoader registers it: tab-separated text under a header line.</summary>
        protected static void Table<T>(string file, string text) where T : DBaseInfo
        {
            // The file name is registered for T and its text placed in XmlDatas. Release<T> drops
            // any cached table, so the next read parses this text.
            TableReader.TableTypes[typeof(T)] = file;
            Singleton<GlobalData>.Instance.XmlDatas[file] = text;
            TableReader.Release<T>();
        }

        /// <summary>
        /// The shipped data loaded as the start loads it, then the screen opened as the game opens it; gives its object.
        /// </summary>
        protected GameObject Open(SceneId id, int sub = 0)
        {
            // Clean first, so the shipped Settings.txt is read again. SceneManager is then reset,
            // so the pushed scene is the only one on its stack.
            GameSetting.Clean();
            Shipped.Load(Dir, configs: true);
            ResetSingleton<SceneManager>();
            Singleton<SceneManager>.Instance.PushScene(id, sub);
            // Pushing is asynchronous, so Open waits until the scene's object exists before
            // returning it.
            Until(() => Singleton<SceneManager>.Instance.CurrentScene.TargetObject != null);
            return Singleton<SceneManager>.Instance.CurrentScene.TargetObject;
        }

        /// <summary>The texts of the screen's active labels.</summary>
        protected static List<string> Texts(GameObject screen)
        {
            // GetComponentsInChildren without includeInactive skips inactive labels, so hidden
            // texts do not show up in these lists.
            return new List<UILabel>(screen.GetComponentsInChildren<UILabel>()).ConvertAll(l => l.text);
        }

        /// <summary>Presses the first active object under the screen with that name.</summary>
        protected static void Tap(GameObject screen, string name)
        {
            // Array.Find takes the first match in hierarchy order; a missing name throws when
            // .gameObject is read.
            UICamera.Click(System.Array.Find(screen.GetComponentsInChildren<Transform>(), t => t.name == name).gameObject);
        }

        /// <summary>
        /// Builds the List values that packet list fields and assertions compare against.
        /// </summary>
        protected static List<T> L<T>(params T[] v) { return new List<T>(v); }
    }

    public class ShopTests : ReceiveTest
    {
        [Fact]
        public void BuyingAnItemGoesToTheServerAndItsReplyToTheMall()
        {
            // Connect comes before Shipped.Load here; Load leaves the gateway's connection in
            // place.
            Connect();
            GameSetting.Clean();
            Shipped.Load(Dir, configs: true);
            List<ItemBuyResult> bought = null;
            // The mall hands its parsed buy reply to this callback.
            ShoppingMallAction.Instance.onReceiveBuyItemListDone = l => bought = l;
            // The reply is registered before the buy, because the server answers on its own thread
            // as soon as 61/9 arrives.
            Answer(61, 9, Pack(61, 10, "shopItemList", L(Pack(0, 0, "shopItemId", 4001, "templateId", 4001, "count", 2, "validDate", 7, "free", 0))));
            // The single-item dialog, as a jump of type 3 (a banner, a growth guide row) opens it, bought with diamonds.
            Singleton<GlobalData>.Instance.PlayerInfo.Diamond = (Int)500;
            // Opens the purchase window for template 4001, the way a jump of type 3 opens it.
            MsgBoxPurchase.CreateGlobalPurchasePropWindow(4001);
            Until(() => UnityEngine.Object.FindObjectOfType<MsgBoxPurchase>() != null);
            var box = UnityEngine.Object.FindObjectOfType<MsgBoxPurchase>().gameObject;
            // The item's name comes from the shipped config tables loaded above.
            Assert.Contains("Nitro Pack", Texts(box));
            Player.RunFrame(); // its first duration option starts selected, which binds the buy button
            Tap(box, "ButtonSubmit1");
            // The buy request lists the shop item ids, here only 4001.
            Assert.Equal(L(4001), Sent(61, 9).GetField<List<int>>("shopItemIds"));
            Until(() => bought != null);
            // The reply's validDate of 7 arrives in the parsed result as nValidTime.
            Assert.Equal(7, bought[0].nValidTime);

            // The account's limits go on to the player through the game's event dispatcher.
            Recv(61, 22, "ids", L(11, 12), "nums", L(1, 4));
            // ids and nums pair up by position, so template 12 gets a limit of 4.
            Assert.Equal(4, Singleton<GlobalData>.Instance.PlayerInfo.listVipLimitBuy.Find(x => x.nTemplateId == 12).nNum);
        }

        [Fact]
        public void BuyFailureCodesPickTheirText()
        {
            int failed = 0;
            ShoppingMallAction.Instance.onReceiveBuyItemFailed = () => failed++;
            // Both failure codes call the failure callback, but only 6109 maps to a text; 4242
            // adds no toast.
            Recv(61, 7, "rtCode", 6109);
            Recv(61, 7, "rtCode", 4242);
            Assert.Equal(2, failed);
            Assert.Equal(new[] { "等级不足" }, Toast.Recent);
        }

        [Fact]
        public void FragmentShopKeepsItemsOnSaleInOrder()
        {
            Connect();
            // The clock is set to 100 before the list arrives. Item 3's sale window (1 to 2) is
            // already over, so it is left out.
            ServerTime(100);
            int got = 0; List<DebrisShopItem> items = null;
            ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetItemList = (id, count, l) => { got = count; items = l; };
            Answer(64, 3, Pack(64, 4, "debrisId", 5, "debrisCount", 30, "buyCounts", L(0, 2, 1), "items", L(
                Pack(0, 0, "id", 1, "order", 3), Pack(0, 0, "id", 2, "order", 1), Pack(0, 0, "id", 3, "order", 2, "beginTime", 1, "endTime", 2))));
            ShoppingMallSend.OnGetDebrisItemlist(5);
            Until(() => items != null);
            Assert.Equal(30, got);
            // The remaining items are sorted by order: item 2 (order 1) comes before item 1 (order
            // 3).
            Assert.Equal(new[] { 2, 1 }, items.ConvertAll(i => i.ItemId));
            // buyCounts map by position to the reply's items. The second item, id 2, has bought 2.
            Assert.Equal(2, ShopDataManager.DebrusShopDictionary[2]);

            // A buy that fails with result 1 shows the toast and leaves the bought counts as they
            // were.
            Recv(64, 6, "result", 1);
            Assert.Equal("拥有的碎片不足", Toast.Recent[0]);
            Assert.Equal(2, ShopDataManager.DebrusShopDictionary[2]);
        }

        [Fact]
        public void ChampionShopListsItsRowsAtTheirDiscountedPrice()
        {
            Connect();
            Answer(61, 13, Pack(61, 14, "items", L(Pack(0, 0, "shopType", 2, "itemId", 8, "templateId", 4001, "price", 33, "discount", 7, "leftCount", 1, "resetTime", 60))));
            SceneChampionShop.shopType = SceneChampionShopType.ChampionShop;
            var screen = Open(SceneId.ChampionShop);
            // Opening the champion shop sends its shop type, 1, in the list request.
            Assert.Equal(1, Sent(61, 13).GetField<int>("shopType"));
            Until(() => Texts(screen).Contains("Nitro Pack"));
            // Discount in tenths, rounded up: 33 at 7 is 23.1, so 24.
            Assert.Contains("24", Texts(screen));
            // The same rounding at a whole result: 75 at a discount of 8 is exactly 60.
            Assert.Equal(60, UIChampionShop.GetShopRealPrice(75, 8));
        }

        [Fact]
        public void ChampionShopAsksItsListAgainAtTheServersResetTime()
        {
            Connect();
            // The clock is set to 1000, so the row's resetTime of 1060 lies 60 seconds ahead.
            ServerTime(1000);
            Answer(61, 13, Pack(61, 14, "items", L(Pack(0, 0, "shopType", 2, "itemId", 8, "templateId", 4001, "price", 33, "discount", 7, "leftCount", 1, "resetTime", 1060))));
            SceneChampionShop.shopType = SceneChampionShopType.ChampionShop;
            var screen = Open(SceneId.ChampionShop);
            Until(() => Texts(screen).Contains("Nitro Pack"));
            // A few frames at clock 1000 must not bring a second list request.
            Player.RunFrames(5);
            Assert.Equal(1, Server.Received.FindAll(p => p.protocolMain == 61 && p.protocolSub == 13).Count);
            // The reset time is the server's clock, not a count of seconds left.
            ServerTime(1061);
            // Once the clock passes 1060, the screen asks for its list again.
            Until(() => Server.Received.FindAll(p => p.protocolMain == 61 && p.protocolSub == 13).Count >= 2);
        }

        /// <summary>
        /// Runs buy in an SDK build (as the editor marks one, with its passport config) whose current game server, the stand-in,
        /// serves its orders; gives the order request once the SDK stand-in answered the payment, unpaid.
        /// </summary>
        string PayThroughOrderServer(Action buy)
        {
            // The order request is only seen in the server's log. The first matching GET line is
            // captured for the caller's assertions.
            string query = null;
            Server.Log = line => { if (line.StartsWith("<- GET /order?")) query = line; };
            // The server list as the login screen fetches it (the extrazonelist setting names the server's host).
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Settings"));
            // Settings.txt holds only the version lines, so GameSetting has a version to read
            // before VERSION_NAME is derived below.
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "Settings", "extrazonelist.welveren"), Server.HostUrl + ";1;0;");
            File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "Settings.txt"), "version=1.0.0\nres_version=1");
            // Clean makes the minimal Settings.txt the one that is read.
            GameSetting.Clean();
            AssetPath.VERSION_NAME = SystemInfoUtil.GetVersionName();
            bool listed = false;
            Singleton<GlobalData>.Instance.ZoneConfig.RequestServerList(() => listed = true);
            Until(() => listed);
            ResetSingleton<ServerListConfig>();
            var vo = Singleton<ServerListConfig>.Instance.GetRecommendServerVos()[0];
            NetManager.GateWay.ServerName = vo.Key;

            // The platform and SDK flag are changed for this run only; the finally block puts them
            // back to LinuxPlayer and off.
            Player.Platform = RuntimePlatform.LinuxEditor;
            EnvUtil.setSdkType(true);
            var sdk = bellera.BelleRaUtil.getInstance();
            // The SDK util's three cached config fields and the WebGlSdk instance are cleared by
            // reflection. This happens before the passport config is set, so that config is read
            // afresh. It happens again in finally, so later tests do not inherit it.
            Action forget = () =>
            {
                foreach (var f in new[] { "m_sSDKConfig", "m_sSdkJsonData", "m_sPassportJsonData" })
                    typeof(bellera.BelleRaUtil).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(sdk, null);
                typeof(WebGlSdk).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            };
            forget();
            // A passport SDK on channel 7; the order query's channel=7 comes from here.
            sdk.sSDKConfig = "{\"SDKConfig\":[{\"SDKType\":\"passport\",\"SDKchannelId\":\"7\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}";
            try
            {
                SdkPayResult? paid = null;
                CommonSdkInstance.Instance.ActionPayResult += r => paid = r;
                buy();
                Until(() => paid != null);
                // The payment is answered as Failure, and the order request has still been sent by
                // then.
                Assert.Equal(SdkPayResult.Failure, paid);
                return query;
            }
            finally
            {
                Player.Platform = RuntimePlatform.LinuxPlayer;
                EnvUtil.setSdkType(false);
                forget();
            }
        }

        [Fact]
        public void FlashSaleBuyAsksProductsAndPayTogetherThenPaysUnpaid()
        {
            Connect();
            // The product list and the 102/5 reply must both be ready: the buy asks for products
            // and for payment, and the order query combines them.
            Answer(13, 1, Pack(13, 2, "count", 1, "product_type", L(1), "product_id", L(101), "appstore_pid", L("a"), "diamond_num", L(60),
                "real_price", L(6.0), "discount", L(0), "charge_count", L(0), "currency", L("CNY")));
            Answer(102, 5, Pack(102, 6, "rtCode", 0, "product_id", 101, "boxId", 50, "giftId", 3));
            // The window stays inactive, so Unity does not run the view's Awake; only OnBuyClick
            // is driven.
            var window = new GameObject("FlashSale");
            window.SetActive(false);
            var view = window.AddComponent<FlashSaleViewCtrl>();
            var query = PayThroughOrderServer(view.OnBuyClick);
            // productId comes from the product list and the channel from the SDK config; boxid and
            // giftid come from the 102/6 reply.
            Assert.Contains("productId=101&channel=7", query);
            Assert.Contains("boxid=50&giftid=3", query);
            Assert.Null(Singleton<FlashSaleViewModel>.Instance.callbackResponsePayBack);
        }

        [Fact]
        public void RechargeProductListAndMonthCard()
        {
            Connect();
            Answer(13, 1, Pack(13, 2, "count", 2, "product_type", L(1, 2), "product_id", L(101, 102), "appstore_pid", L("a", "b"), "diamond_num", L(60, 300),
                "real_price", L(6.0, 30.0), "discount", L(6, 0), "charge_count", L(1, 0), "currency", L("CNY", "CNY")));
            var screen = Open(SceneId.Recharge, (int)RechargeType.Recharge);
            Until(() => Texts(screen).Contains("60"));
            var list = Singleton<GlobalData>.Instance.PlayerInfo.productList;
            // The products keep the reply's order.
            Assert.Equal(new[] { 101, 102 }, list.ConvertAll(p => p.productId));
            // buttonValue takes the first product's real_price of 6.0.
            Assert.Equal(6.0, list[0].buttonValue);

            // A 13/24 reply with remain_day 12 sets the month card's days left. A later reply
            // carrying only product_id 0 sets them back to zero.
            Recv(13, 24, "product_id", 7, "appstore_pid", "m", "diamond_num", 300, "real_price", "", "discount", 0, "charge_count", 0, "currency", "CNY", "remain_day", 12);
            Assert.Equal(12, Singleton<GlobalData>.Instance.PlayerInfo.MonthCardRestDay);
            Recv(13, 24, "product_id", 0);
            Assert.Equal(0, Singleton<GlobalData>.Instance.PlayerInfo.MonthCardRestDay);
        }

        [Fact]
        public void FirstRechargeRewardsStateAndMissingFields()
        {
            Connect();
            Answer(13, 1, Pack(13, 2, "count", 1, "product_type", L(1), "product_id", L(101), "appstore_pid", L("a"), "diamond_num", L(60),
                "real_price", L(6.0), "discount", L(0), "charge_count", L(0), "currency", L("CNY")));
            // A car in each tier (the shipped cars 2001 and 2011), paid in hundredths.
            Answer(88, 13, Pack(88, 14, "state", 1, "types", L(1, 2), "moneys", L(600, 3000), "ids", L(2001, 2011), "counts", L(1, 1), "times", L(0, 72), "productIds", L(101, 101)));
            // Cleared first, so the state read after opening comes from the 88/14 reply.
            Singleton<GlobalData>.Instance.RechargeData.Clear();
            var screen = Open(SceneId.Recharge, (int)RechargeType.FirstRecharge);
            // Money is sent in hundredths: 3000 is shown as "$30".
            Until(() => Texts(screen).Contains("$30"));
            Assert.Equal(1, Singleton<GlobalData>.Instance.RechargeData.State);

            int changed = 0;
            Action onChange = () => changed++;
            // The handler is attached for a single push only, so changed counts that push alone.
            FRechargeReceiver.StateChangeEvent += onChange;
            Recv(88, 12, "state", 2);
            FRechargeReceiver.StateChangeEvent -= onChange;
            Assert.Equal(1, changed);
            Assert.Equal(2, Singleton<GlobalData>.Instance.RechargeData.State);

            int reward = -1;
            Singleton<FirstRechargeAction>.Instance.reward = (r, type, day) => reward = r;
            // A reward reply without mType does not call reward; the same reply with mType 1
            // passes its result of 0.
            Recv(88, 4, "result", 0, "day", 2);
            Assert.Equal(-1, reward);
            Recv(88, 4, "result", 0, "day", 2, "mType", 1);
            Assert.Equal(0, reward);
        }

        [Fact]
        public void FirstRechargeCarSwapBlocksInputWithTheTransparentOverlayAndNoSpinner()
        {
            Connect();
            Answer(13, 1, Pack(13, 2, "count", 1, "product_type", L(1), "product_id", L(101), "appstore_pid", L("a"), "diamond_num", L(60),
                "real_price", L(6.0), "discount", L(0), "charge_count", L(0), "currency", L("CNY")));
            Answer(88, 13, Pack(88, 14, "state", 0, "types", L(1, 2), "moneys", L(600, 3000), "ids", L(2001, 2011), "counts", L(1, 1), "times", L(0, 72), "productIds", L(101, 101)));
            Singleton<GlobalData>.Instance.RechargeData.Clear();
            var screen = Open(SceneId.Recharge, (int)RechargeType.FirstRecharge);
            Until(() => Texts(screen).Contains("$30"));
            // Passing null loads the overlay's object; the test waits until it exists before
            // tapping.
            Loading.Instance.InitOBjLoading(null);
            Until(() => Loading.Instance.OBjLoading != null);
            // Not yet paid: the two reward cars can be swapped, and only the swap's transparent overlay is up while it runs.
            Tap(screen, "ChangeBtn");
            Assert.True(Loading.Instance.IsShowing);
            Assert.True(Loading.counter.IsOnlyTrans);
            Assert.False(Loading.Instance.target.transform.Find("Cycle").gameObject.activeSelf);
            // The overlay hides again when the swap finishes.
            Until(() => !Loading.Instance.IsShowing);
            ResetSingleton<Loading>(); // its loaded prefab is not left to the tests after
        }

        [Fact]
        public void VipPageShowsTheLevelsPrivilegesAndNobilityAndMembershipReplies()
        {
            Connect();
            Answer(16, 1, Pack(16, 2, "vipLevel", 1, "vipMoney", 1, "giftItem", 0, "giftDress", "", "carId", 0, "maxFriend", 80, "vipLabel", "", "loginNotice", "",
                "canGift", 1, "buyGiftItem", 0, "giftPrice", 0, "promotionPrice", 0, "headFrame", "", "ornaments", 0, "wchatColor", "", "roleAction", 0,
                "rchatColor", "", "rchatBubble", 0, "coupleAction", 0, "roomAction", "", "roomTips", "", "maxVipLevel", 3));
            Singleton<GlobalData>.Instance.PlayerInfo.VipLevel = 0; // the page opens on the next level
            var screen = Open(SceneId.Recharge, (int)RechargeType.VIP);
            // With VipLevel 0 the page asks for level 1.
            Assert.Equal(1, Sent(16, 1).GetField<int>("vipLevel"));
            Until(() => Texts(screen).Contains("VIP 1"));

            // The nobility tab asks for its base info and shows the level's growth (the shipped level 1 needs 100).
            var info = Singleton<GlobalData>.Instance.PlayerInfo;
            Tap(screen, "toggleSvip");
            Assert.NotNull(Sent(98, 1));
            // exp 10 against the shipped level 1's requirement of 100 shows as "10/100".
            Recv(98, 2, "grade", 2, "level", 1, "exp", 10, "bTime", 0, "toNext", 3);
            Assert.Contains("10/100", Texts(screen));
            Assert.Equal(2, info.SvipGrade);
            Assert.Equal(1, info.Sviplevel);

            Tap(screen, "toggleMembershipCard");
            Assert.NotNull(Sent(94, 1));
            // The clock is set to 1000 so that the membership times in the replies can be compared
            // with it.
            ServerTime(1000);
            // seniorTime 500 is already past at clock 1000, while normalTime still lies ahead, so
            // the level is 1. One day plus one second remaining counts as 2 days.
            Recv(94, 2, "seniorTime", 500, "normalTime", 1000 + 86400 + 1, "trialFlag", 0);
            Assert.Equal(1, info.MembershipLevel);
            Assert.Equal(2, MembershipCardData.Instance.GetNormalTime());
            // The purchase reply's seniorTime of 5000 lies ahead of the clock, which raises the
            // level to 2.
            Recv(94, 4, "rtCode", 0, "seniorTime", 5000, "normalTime", 0, "trialFlag", 0);
            Assert.Equal(2, info.MembershipLevel);
        }

        [Fact]
        public void VipPrivilegesAskedForTwoLevelsAtOnceEachReachTheirCaller()
        {
            // A fresh config, so neither level is cached. Both requests are outstanding when the
            // replies arrive.
            ResetSingleton<VipSuperPowerConfig>();
            var got = new List<int>();
            Singleton<VipSuperPowerConfig>.Instance.GetValue<int>(1, SuperPowerTypes.Vip_MaxFriend, v => got.Add(v));
            Singleton<VipSuperPowerConfig>.Instance.GetValue<int>(2, SuperPowerTypes.Vip_MaxFriend, v => got.Add(v));
            foreach (int level in new[] { 1, 2 })
                Recv(16, 2, "vipLevel", level, "vipMoney", 1, "giftItem", 0, "giftDress", "", "carId", 0, "maxFriend", 40 * level, "vipLabel", "", "loginNotice", "",
                    "canGift", 1, "buyGiftItem", 0, "giftPrice", 0, "promotionPrice", 0, "headFrame", "", "ornaments", 0, "wchatColor", "", "roleAction", 0,
                    "rchatColor", "", "rchatBubble", 0, "coupleAction", 0, "roomAction", "", "roomTips", "", "maxVipLevel", 3);
            // Each caller gets the maxFriend of its own level, 40 for level 1 and 80 for level 2,
            // in request order.
            Assert.Equal(L(40, 80), got);
        }

        [Fact]
        public void PlatformPrivileges()
        {
            Connect();
            var ali = Singleton<AliPrivilegeModel>.Instance;
            // values pair with keys by position.
            Answer(12, 1, Pack(12, 2, "privilege", 1, "pic", "p", "keys", L(7, 8), "descs", L("a", "b"), "values", L(1500, 200)));
            ali.RequestALiPrivilege();
            Until(() => ali.hasALiPrivilege);
            // Key 7's value of 1500 reads as 0.15, an addition per ten thousand; key 9 is absent
            // and reads -1.
            Assert.Equal(0.15f, ali.GetAdditionByItemId(7));
            Assert.Equal(-1f, ali.GetAdditionByItemId(9));

            bool? ok = null;
            Answer(12, 3, Pack(12, 4, "rtCode", 2));
            QQPrivilegesNet.GetGife(2, 3, b => ok = b);
            // The gift request sends the second argument of GetGife as index.
            Assert.Equal(3, Sent(12, 3).GetField<int>("index"));
            Until(() => ok != null);
            // rtCode 2 passes false to the callback and shows its toast.
            Assert.False(ok);
            Assert.Equal("你已经领取过了哦~", Toast.Recent[0]);

            // Outside the platform's SDK nothing is asked: every gift pack reads unclaimable.
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKType\":\"none\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            List<int> levels = null;
            QQPrivilegesNet.GetGifeInfo((newbie, l) => levels = l);
            // With SDK type "none" no request is made and the callback gets five zeros at once.
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, levels);

            // The privilege window lists the privileges.
            GameSetting.Clean();
            // The window's prefab and texts come from the shipped data, so that data is loaded
            // before the window is created.
            Shipped.Load(Dir, configs: true);
            UIAliWindow.Create();
            Until(() => UnityEngine.Object.FindObjectOfType<UIAliWindow>() != null);
            // "b" is the second privilege description from the 12/2 reply.
            Until(() => Texts(UnityEngine.Object.FindObjectOfType<UIAliWindow>().gameObject).Contains("b"));
        }

        [Fact]
        public void FlashSaleAndSevenDayOffers()
        {
            Connect();
            var sale = Singleton<FlashSaleViewModel>.Instance;
            Answer(102, 1, Pack(102, 2, "state", (int)PackageState.New, "boxId", 4004, "title", "T", "originPrice", 60, "price", 30, "discount", 5, "leftTime", 0, "showTime", 9));
            var screen = Open(SceneId.FlashSale);
            Until(() => Texts(screen).Contains("T"));
            // The price of 30 is shown after the currency sign.
            Assert.Contains("¥ 30", Texts(screen));
            Assert.True(sale.canShowButton && sale.newPackageToPop && sale.canAskAgain);
            // A later 102/2 with state 0 hides the button and sets the current package's state to
            // NONE.
            Recv(102, 2, "state", 0);
            Assert.False(sale.canShowButton);
            Assert.Equal(PackageState.NONE, sale.curPackage.state);

            List<ObtainItemData> got = null;
            sale.callbackResponseGetReward = (rt, l) => got = l;
            // The reward reply's item list reaches the callback as ObtainItemData.
            Recv(102, 8, "rtCode", 0, "itemList", L(Pack(0, 0, "templateId", 9, "count", 2, "validDate", 0)));
            Assert.Equal(9, got[0].nTemplateId);

            var seven = Singleton<SevenDayActivitiesViewModel>.Instance;
            int going = 0;
            seven.ActivityGoingOn = () => going++;
            Answer(43, 3, Pack(43, 4, "dayNum", 7, "dayStep", 2, "missionIds", L(1, 2), "missionStates", L(0, 1)));
            SevenDayActivitiesSender.RequestMissionList(4, 2);
            // RequestMissionList(4, 2) sends its second argument as day.
            Assert.Equal(2, Sent(43, 3).GetField<int>("day"));
            // The mission list reply calls ActivityGoingOn once and stores missionStates as sent.
            Until(() => going == 1);
            Assert.Equal(new[] { 0, 1 }, seven.activityMissionData.missionStates);
        }

        [Fact]
        public void RouletteVersionFetchesPricesThenItems()
        {
            Connect();
            var r = Singleton<RouletteViewModel>.Instance;
            r.Clear();
            GameSetting.Clean();
            Shipped.Load(Dir, configs: true);
            // Sixteen discounts that run from 100 down to 85.
            var discounts = new List<int>(); for (int i = 0; i < 16; i++) discounts.Add(100 - i);
            Answer(87, 51, Pack(87, 52, "versionId", 3, "time", 0));
            Answer(87, 57, Pack(87, 58, "rouletteIds", L(4), "modes", L(2), "price1s", L(10, 20), "currency1s", L((int)MoneyType.DIAMOND), "price2s", L(1, 2),
                "discounts", discounts, "refreshTimes", L(0)));
            Answer(87, 53, Pack(87, 54, "rouletteIds", L(4), "names", L("W"), "icons", L(""), "bgs", L(""), "modes", L(2), "ids", L(4001, 4003), "values", L(1, 1),
                "valueAdds", L(0, 0), "days", L(0, 0), "dayAdds", L(0, 0), "indexs", L(1, 2), "isLocks", L(0, 1), "valueOrDays", L(0, 0), "specialBgs", L(0, 0)));
            int items = 0;
            r._delegateOfOnReceiveRouletteAllItems = () => items++;
            r.RequestRouletteVersion();
            Until(() => items == 1);
            Assert.Equal(new[] { 1 }, r.rouletteItemList[0].indexOfHadGotItem);
            Singleton<GlobalData>.Instance.PlayerInfo.VipLevel = 3;
            // With VipLevel 3, the asserted discount of 97 is discounts[3]. The price is
            // price1s[1], 20, and the diamond currency picks the diamond icon.
            r.GetRoulettePrice(4, 1, out string icon, out int price, out int discount, out MoneyType money);
            Assert.Equal(20, price);
            Assert.Equal(97, discount);
            Assert.Equal("Common_zuanshi_Background_Normal", icon);

            RouletteAwardData award = null;
            r._delegateOfOnReceiveRouletteResult = a => award = a;
            Answer(87, 55, Pack(87, 56, "rtCode", 0, "rouletteId", 4, "index", 2, "real_count", 1, "isResolve", 0, "ids", L(5), "values", L(1), "days", L(0), "specials", L(0)));
            r.RequestRouletteAward(4);
            // The award request carries versionId 3, taken from the earlier 87/52 reply.
            Assert.Equal(3, Sent(87, 55).GetField<int>("versionId"));
            Until(() => award != null);
            // The reply's index of 2 comes back as itemIndex 1.
            Assert.Equal(1, award.itemIndex);
        }

        [Fact]
        public void GambleStateAndLuckyCatDraws()
        {
            Connect();
            int states = 0;
            Singleton<GambleViewModel>.Instance.actionOfReceiveGambleState = () => states++;
            Answer(87, 1, Pack(87, 2, "times", L(30, 60), "counts", L(2, 5), "costs", L(10, 90, 20, 180), "lucky_value", 7, "ads", L("g", "d")));
            GambleSender.RequestState();
            Until(() => states == 1);
            // The ten-draw diamond cost is 180, the last entry of costs.
            Assert.Equal(180, Singleton<GambleViewModel>.Instance.diamondStatus.CostTenDiamond);

            // The lucky cat's page (the top widget's gold button) registers its receiver and asks its state.
            var cat = Open(SceneId.Recharge, (int)RechargeType.LuckyCat);
            Assert.NotNull(Sent(81, 1));
            List<LuckyCatData> draws = null;
            Singleton<LuckyCatAction>.Instance.luckyCatUse += (res, left, l) => draws = l;
            // A use reply with result -1 does not raise luckyCatUse.
            Recv(81, 4, "result", -1, "countLeft", 2);
            Assert.Null(draws);
            Answer(81, 3, Pack(81, 4, "result", 0, "countLeft", 2, "resultList", L(Pack(0, 0, "needDiamond", 10, "gainGold", 300, "multiply", 3))));
            LuckyCatSend.LuckyCatUse(true);
            // LuckyCatUse(true) sends isMutiUse as true.
            Assert.True(Sent(81, 3).GetField<bool>("isMutiUse"));
            Until(() => draws != null);
            Assert.Equal(3, draws[0].multiply);
            // The page shows the draw's 300 gold once the reply has been handled.
            Until(() => Texts(cat).Contains("300"));
        }

        [Fact]
        public void ATemplatesOptionsInACatalogLeaveOutTheCatalogsOtherTemplates()
        {
            // Rows 1 and 3 are template 4001 in catalog 9, with different currency types. Row 2 is
            // template 4002 in the same catalog.
            Table<ShopItemInfo>("shop_item_list.bytes", "shopItemId\ttemplateId\tshopCatalogId\tcurrencyType\tId\n1\t4001\t9\t-2\t1\n2\t4002\t9\t-2\t2\n3\t4001\t9\t0\t3");
            var options = new ShopItemConfig();
            options.InitXML();
            // Only the rows for 4001 are returned, by shopItemId.
            Assert.Equal(new[] { 1, 3 }, options.GetInfoByTemplateIdAndCatalogId(4001, 9).ConvertAll(i => i.m_shopItemId));
        }

        [Fact]
        public void PetSubTabsOpenForAPetAndAPetDressOnSale()
        {
            var templates = ItemTemplateConfig.GetInstance();
            var shipped = templates.m_Defines;
            // The item templates are swapped for two pet entries while the catalog reads them in
            // InitXML, then put back.
            templates.m_Defines = new Dictionary<int, ItemTemplateInfo> { { 7001, new ItemTemplateInfo { m_mainItemType = 7, m_subItemType = 1 } },
                { 7002, new ItemTemplateInfo { m_mainItemType = 2, m_subItemType = 10 } } };
            // Both visible and in stock.
            Table<ShopCatalogInfo>("shop_catalog_list.bytes", "shopCatalogId\ttemplateId\tisHide\tisExist\tdisplayTab\tId\n7001\t7001\t0\t1\t0:0\t7001\n7002\t7002\t0\t1\t0:0\t7002");
            var catalog = new ShopCatalogConfig();
            catalog.InitXML();
            templates.m_Defines = shipped;
            // One flag per pet sub-tab; both rows are visible and in stock.
            Assert.Equal(new[] { true, true }, catalog.petOpen);
        }

        [Fact]
        public void AGambleThatWinsACarShowsTheCar()
        {
            GameSetting.Clean();
            Shipped.Load(Dir, configs: true);
            // The draw's Spine opening, with its skeleton and camera, over the gamble window.
            var anim = new GameObject("Largecar_animation");
            new GameObject("Largecar_SA").AddComponent<SkeletonAnimation>().transform.parent = anim.transform;
            new GameObject("Camera").AddComponent<Camera>().transform.parent = anim.transform;
            var window = new GameObject("GambleWindow");
            window.SetActive(false);
            // The gamble window stays inactive and is set as the current one; it is cleared at the
            // end so later tests do not see it.
            UIGambleWindow.Current = window.AddComponent<UIGambleWindow>();
            SceneShowNewCar.carIds.Clear();
            Singleton<WindowPriorityMessageQueue>.Instance.Locked = true; // the show waits its turn in the window queue
            // Prize 2001 with 7 becomes the new car's id and its end time.
            anim.AddComponent<SpineGambleCtrl>().PlayAnimation(GambleCurrencyType.DIAMOND, L(new GamblePrizeData(2001, 1, 7, 0)));
            Until(() => SceneShowNewCar.CarIds.Count > 0);
            Assert.Equal(L(2001), SceneShowNewCar.CarIds);
            Assert.Equal(L(7), SceneShowNewCar.CarEndTimes);
            UIGambleWindow.Current = null;
        }

        [Fact]
        public void TreasureCabinetPushAndOpening()
        {
            Connect();
            bool? opened = null;
            List<ItemNetVo> items = null;
            // rtCode 4 reports the opening as failed, yet the item list still reaches the
            // callback.
            Answer(103, 5, Pack(103, 6, "rtCode", 4, "itemList", L(Pack(0, 0, "templateId", 9, "count", 1, "validDate", 0))));
            TreasureData.Data.ReqOpenTreasure(2, (ok, l) => { opened = ok; items = l; });
            Until(() => opened != null);
            Assert.False(opened);
            Assert.Equal(9, items[0].id);
            // InitNet registers the box push handler, so it has to run before Server.Push.
            TreasureData.Data.InitNet();
            // The second box carries only its index. The test waits until seat 1 is filled before
            // reading box 2.
            Server.Push(Pack(103, 2, "boxList", L(Pack(0, 0, "index", 2, "boxType", 1, "boxState", 3, "boxId", 77, "leftTime", 0), Pack(0, 0, "index", 1)), "modeList", L(1)));
            Until(() => TreasureData.Data.TheTreasureSeat != null && TreasureData.Data.TheTreasureSeat[1] != null);
            Assert.Equal(77, TreasureData.Data.GetTreasureByIndex(2).treasureId);

        }

        [Fact]
        public void ChestFinishingInTheNightQuietWindowIsNotNotified()
        {
            Connect();
            // The shipped global config: chest push on, quiet from 22:00 for ten hours.
            GameSetting.Clean();
            Shipped.Load(Dir, configs: true);
            // The local time of day, in seconds, taken from the server clock.
            int now = (int)Singleton<GlobalManager>.Instance.ServerUtcTime.ToLocalTime().TimeOfDay.TotalSeconds;
            bellera.LocalPush.getInstance().notifications.Clear();
            TreasureData.Data.InitNet();
            // Two unlocking chests: seat 1 done at 23:00, seat 2 at noon.
            Server.Push(Pack(103, 2, "boxList", L(Pack(0, 0, "index", 1, "boxType", 1, "boxState", 1, "boxId", 77, "leftTime", (82800 - now + 86400) % 86400),
                Pack(0, 0, "index", 2, "boxType", 1, "boxState", 1, "boxId", 78, "leftTime", (43200 - now + 86400) % 86400)), "modeList", L(1)));
            Until(() => bellera.LocalPush.getInstance().notifications.Count > 0);
            // Only one notification is scheduled; the chest that finishes inside the quiet window
            // gets none.
            Assert.Equal(new[] { "1002" }, bellera.LocalPush.getInstance().notifications.Keys);
        }

        [Fact]
        public void OfflineGiftCdKeyAndSurvey()
        {
            Connect();
            int cd = -1;
            OptionAction.Instance.onReceiveCDkey = (res, l) => cd = res;
            Answer(78, 11, Pack(78, 12, "result", 3));
            AccountSend.SendCDkey("ABC");
            // The code is sent unchanged as the cdkey field.
            Assert.Equal("ABC", Sent(78, 11).GetField<string>("cdkey"));
            Until(() => cd == 3);
            // A compensation gift, over whatever screen is open, is shown in the obtained-items window with its text.
            Open(SceneId.Task);
            // The second item's day of 7 becomes nDays in the gift list.
            Server.Push(Pack(103, 10, "itemId", L(4001, 4003), "value", L(1, 2), "day", L(0, 7), "desc", "sorry"));
            Until(() => UnityEngine.Object.FindObjectOfType<MsgBoxObtainCommon>() != null);
            Until(() => Texts(UnityEngine.Object.FindObjectOfType<MsgBoxObtainCommon>().gameObject).Contains("Gold Bag"));
            Assert.Contains("sorry", Texts(UnityEngine.Object.FindObjectOfType<MsgBoxObtainCommon>().gameObject));
            Assert.Equal(7, Singleton<SpecialGiftViewModel>.Instance.giftItemList[1].nDays);


            int status = -1;
            // The status reply's value reaches this delegate, and the test waits for it.
            SurveyReceive.delegateOfReceiveStatusOK = s => status = s;
            Answer(90, 1, Pack(90, 2, "status", 1));
            SurveySend.RequestStatus();
            Until(() => status == 1);
        }
    }
}
