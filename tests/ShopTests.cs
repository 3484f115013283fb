using System;
using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using Xunit;

namespace Tests
{
    /// <summary>Base of the shop and activity tests: the game's receivers registered as at login.</summary>
    public abstract class ReceiveTest : GameTest
    {
        protected ReceiveTest()
        {
            ResetSingleton<GlobalDelegate>();
            // GlobalManager's start-up loads the scene light, art that is not here: the manager is made without it.
            typeof(Singleton<GlobalManager>).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new GlobalManager());
            ResetSingleton<ModuleReceiveManager>();
            Singleton<ModuleReceiveManager>.Instance.Init();
            Toast.Recent.Clear();
            // What the game's start-up gives: the text table (here empty: keys stand for their text) and the loading overlay.
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key\tArabic\n"));
            Assert.NotNull(Loading.Instance);
            new UnityEngine.GameObject("NetManager").AddComponent<NetManager>();
        }

        protected static NetPacket Pack(int main, int sub, params object[] kv)
        {
            var p = new NetPacket { protocolMain = main, protocolSub = sub };
            for (int i = 0; i < kv.Length; i += 2) p.SetField((string)kv[i], kv[i + 1]);
            return p;
        }

        protected static void Recv(int main, int sub, params object[] kv)
        {
            Singleton<ModuleReceiveManager>.Instance.Process(Pack(main, sub, kv));
        }

        /// <summary>The server's clock as its 80/1 push sets it.</summary>
        protected static void ServerTime(long seconds)
        {
            Singleton<GlobalManager>.Instance.Process(Pack(80, 1, "Time", seconds * 1000));
            UnityEngine.StandIn.Player.RunFrame();
        }

        /// <summary>A config table as the game's ConfigLoader registers it: tab-separated text under a header line.</summary>
        protected static void Table<T>(string file, string text) where T : DBaseInfo
        {
            TableReader.TableTypes[typeof(T)] = file;
            Singleton<GlobalData>.Instance.XmlDatas[file] = text;
            TableReader.Release<T>();
        }

        protected static List<T> L<T>(params T[] v) { return new List<T>(v); }
    }

    public class ShopTests : ReceiveTest
    {
        [Fact]
        public void BuyReplyReachesTheMallAndLimitsReachThePlayer()
        {
            List<ItemBuyResult> bought = null;
            ShoppingMallAction.Instance.onReceiveBuyItemListDone = l => bought = l;
            Recv(61, 10, "shopItemList", L(Pack(0, 0, "shopItemId", 3, "templateId", 900, "count", 2, "validDate", 7, "free", 1)));
            Assert.Equal(900, bought[0].templateId);
            Assert.Equal(7, bought[0].nValidTime);
            Assert.Equal(2, bought[0].nCount);

            var info = Singleton<GlobalData>.Instance.PlayerInfo;
            Recv(61, 22, "ids", L(11, 12), "nums", L(1, 4));
            Assert.Equal(4, info.listVipLimitBuy.Find(x => x.nTemplateId == 12).nNum);
        }

        [Fact]
        public void BuyFailureCodesPickTheirText()
        {
            int failed = 0;
            ShoppingMallAction.Instance.onReceiveBuyItemFailed = () => failed++;
            Recv(61, 7, "rtCode", 6109);
            Recv(61, 7, "rtCode", 4242);
            Assert.Equal(2, failed);
            Assert.Equal(new[] { "等级不足" }, Toast.Recent);
        }

        [Fact]
        public void DebrisShopKeepsItemsOnSaleInOrder()
        {
            int got = 0; List<DebrisShopItem> items = null;
            ShoppingMallAction.Instance.DEBRISSHOP_onReceiveGetItemList = (id, count, l) => { got = count; items = l; };
            ServerTime(100);
            Recv(64, 4, "debrisId", 5, "debrisCount", 30, "buyCounts", L(0, 2, 1), "items", L(
                Pack(0, 0, "id", 1, "order", 3), Pack(0, 0, "id", 2, "order", 1), Pack(0, 0, "id", 3, "order", 2, "beginTime", 1, "endTime", 2)));
            Assert.Equal(30, got);
            Assert.Equal(new[] { 2, 1 }, items.ConvertAll(i => i.ItemId));
            Assert.Equal(2, ShopDataManager.DebrusShopDictionary[2]);

            Recv(64, 6, "result", 1);
            Assert.Equal("拥有的碎片不足", Toast.Recent[0]);
            Assert.Equal(2, ShopDataManager.DebrusShopDictionary[2]);
        }

        [Fact]
        public void ChampionShopPriceRoundsUp()
        {
            Assert.Equal(60, UIChampionShop.GetShopRealPrice(75, 8));
            Assert.Equal(24, UIChampionShop.GetShopRealPrice(33, 7));
        }

        [Fact]
        public void RechargeProductListAndMonthCard()
        {
            List<ProductData> list = null;
            Singleton<RechargeAction>.Instance.requestDiamondList = l => list = l;
            Recv(13, 2, "count", 2, "product_type", L(1, 2), "product_id", L(101, 102), "appstore_pid", L("a", "b"), "diamond_num", L(60, 300),
                "real_price", L(6.0, 30.0), "discount", L(6, 0), "charge_count", L(1, 0), "currency", L("CNY", "CNY"));
            Assert.Equal(new[] { 101, 102 }, list.ConvertAll(p => p.productId));
            Assert.Equal(6.0, list[0].buttonValue);
            RechargeWindowLogic.Instance.updateDiamondProductList(list);
            Assert.Equal(2, Singleton<GlobalData>.Instance.PlayerInfo.productList.Count);

            Recv(13, 24, "product_id", 0);
            Assert.Equal(0, Singleton<GlobalData>.Instance.PlayerInfo.MonthCardRestDay);
            Recv(13, 24, "product_id", 7, "appstore_pid", "m", "diamond_num", 300, "real_price", "", "discount", 0, "charge_count", 0, "currency", "CNY", "remain_day", 12);
            Assert.Equal(12, Singleton<GlobalData>.Instance.PlayerInfo.MonthCardRestDay);
        }

        [Fact]
        public void FirstRechargeStateAndRewards()
        {
            int changed = 0;
            System.Action onChange = () => changed++;
            FRechargeReceiver.StateChangeEvent += onChange;
            Recv(88, 12, "state", 2);
            FRechargeReceiver.StateChangeEvent -= onChange;
            Assert.Equal(1, changed);
            Assert.Equal(2, Singleton<GlobalData>.Instance.RechargeData.State);

            int reward = -1;
            Singleton<FirstRechargeAction>.Instance.reward = (r, type, day) => reward = r;
            Recv(88, 4, "result", 0, "day", 2);
            Assert.Equal(-1, reward);
            Recv(88, 4, "result", 0, "day", 2, "mType", 1);
            Assert.Equal(0, reward);
        }

        [Fact]
        public void NobilityMembershipAndVipReplies()
        {
            var info = Singleton<GlobalData>.Instance.PlayerInfo;
            Recv(98, 2, "grade", 2, "level", 5, "exp", 10, "bTime", 0, "toNext", 3);
            Assert.Equal(2, info.SvipGrade);
            Assert.Equal(5, info.Sviplevel);

            ServerTime(1000);
            Table<XmlVIPGuestInfo>("vip_guest.bytes", "vip_type\n");
            Recv(94, 2, "seniorTime", 500, "normalTime", 1000 + 86400 + 1, "trialFlag", 0);
            Assert.Equal(1, info.MembershipLevel);
            Assert.Equal(2, MembershipCardData.Instance.GetNormalTime());
            Recv(94, 4, "rtCode", 0, "seniorTime", 5000, "normalTime", 0, "trialFlag", 0);
            Assert.Equal(2, info.MembershipLevel);

            Vip_SuperPowerVo vo = null;
            Vip_Action.Instance.onReceiveVipSuperPower = v => vo = v;
            Recv(16, 2, "vipLevel", 3, "vipMoney", 1, "giftItem", 0, "giftDress", "", "carId", 0, "maxFriend", 80, "vipLabel", "", "loginNotice", "",
                "canGift", 1, "buyGiftItem", 0, "giftPrice", 0, "promotionPrice", 0, "headFrame", "", "ornaments", 0, "wchatColor", "", "roleAction", 0,
                "rchatColor", "", "rchatBubble", 0, "coupleAction", 0, "roomAction", "", "roomTips", "");
            Assert.Equal(80, vo.Vip_MaxFriend);
        }

        [Fact]
        public void PlatformPrivileges()
        {
            var ali = Singleton<AliPrivilegeModel>.Instance;
            Recv(12, 2, "privilege", 1, "pic", "p", "keys", L(7, 8), "descs", L("a", "b"), "values", L(1500, 200));
            Assert.True(ali.hasALiPrivilege);
            Assert.Equal(0.15f, ali.GetAdditionByItemId(7));
            Assert.Equal(-1f, ali.GetAdditionByItemId(9));

            // Outside the platform's SDK nothing is asked: every gift pack reads unclaimable.
            SdkConfig.LoadDefault("{\"SDKConfig\":[{\"SDKType\":\"none\",\"SDKInitConfig\":{},\"SDKOtherConfig\":{}}]}");
            List<int> levels = null;
            QQPrivilegesNet.GetGifeInfo((newbie, l) => levels = l);
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, levels);
        }

        [Fact]
        public void FlashSaleAndSevenDayOffers()
        {
            var sale = Singleton<FlashSaleViewModel>.Instance;
            Recv(102, 2, "state", (int)PackageState.New, "boxId", 50, "title", "T", "originPrice", 60, "price", 30, "discount", 5, "leftTime", 0, "showTime", 9);
            Assert.True(sale.canShowButton && sale.newPackageToPop && sale.canAskAgain);
            Assert.Equal(50, sale.curPackage.boxId);
            Recv(102, 2, "state", 0);
            Assert.False(sale.canShowButton);
            Assert.Equal(PackageState.NONE, sale.curPackage.state);

            List<ObtainItemData> got = null;
            sale.callbackResponseGetReward = (rt, l) => got = l;
            Recv(102, 8, "rtCode", 0, "itemList", L(Pack(0, 0, "templateId", 9, "count", 2, "validDate", 0)));
            Assert.Equal(9, got[0].nTemplateId);

            var seven = Singleton<SevenDayActivitiesViewModel>.Instance;
            int going = 0;
            seven.ActivityGoingOn = () => going++;
            Recv(43, 4, "dayNum", 7, "dayStep", 2, "missionIds", L(1, 2), "missionStates", L(0, 1));
            Assert.Equal(1, going);
            Assert.Equal(2, seven.activityMissionData.dayStep);
            Assert.Equal(new[] { 0, 1 }, seven.activityMissionData.missionStates);
        }

        [Fact]
        public void GambleStateAndRoulettePrices()
        {
            Recv(87, 2, "times", L(30, 60), "counts", L(2, 5), "costs", L(10, 90, 20, 180), "lucky_value", 7, "ads", L("g", "d"));
            var g = Singleton<GambleViewModel>.Instance;
            Assert.Equal(5, g.couponStatus.CountCfgFreeGold);
            Assert.Equal(180, g.diamondStatus.CostTenDiamond);

            var r = Singleton<RouletteViewModel>.Instance;
            var discounts = new List<int>(); for (int i = 0; i < 16; i++) discounts.Add(100 - i);
            Recv(87, 58, "rouletteIds", L(4), "modes", L(2), "price1s", L(10, 20), "currency1s", L((int)MoneyType.DIAMOND), "price2s", L(1, 2),
                "discounts", discounts, "refreshTimes", L(0));
            Singleton<GlobalData>.Instance.PlayerInfo.VipLevel = 3;
            r.GetRoulettePrice(4, 1, out string icon, out int price, out int discount, out MoneyType money);
            Assert.Equal(20, price);
            Assert.Equal(97, discount);
            Assert.Equal("Common_zuanshi_Background_Normal", icon);

            RouletteAwardData award = null;
            r._delegateOfOnReceiveRouletteResult = a => award = a;
            Recv(87, 56, "rtCode", 0, "rouletteId", 4, "index", 2, "real_count", 1, "isResolve", 0, "ids", L(5), "values", L(1), "days", L(0), "specials", L(0));
            Assert.Equal(1, award.itemIndex);
        }

        [Fact]
        public void LuckyCatDraws()
        {
            Singleton<ModuleReceiveManager>.Instance.RegisterReceiver(81, new LuckyCatReceiver());
            LuckyCatInfoData info = null;
            List<LuckyCatData> draws = null;
            Singleton<LuckyCatAction>.Instance.luckyCatInfo = i => info = i;
            Singleton<LuckyCatAction>.Instance.luckyCatUse = (res, left, l) => draws = l;
            Recv(81, 2, "countLeft", 3, "needDiamond", 10, "gainGold", 100, "needDiamondMuti", 90, "gainGoldMuti", 1000, "totalCount", 5, "nextMutiNum", 2);
            Assert.Equal(3, info.countLeft);
            Recv(81, 4, "result", -1, "countLeft", 2);
            Assert.Null(draws);
            Recv(81, 4, "result", 0, "countLeft", 2, "resultList", L(Pack(0, 0, "needDiamond", 10, "gainGold", 300, "multiply", 3)));
            Assert.Equal(3, draws[0].multiply);
        }

        [Fact]
        public void OfflineGiftAndSurvey()
        {
            // A window open (a plain pop-up scene of the scene table), as there always is after login.
            GlobalDefines.SceneConfigContent = "<Scenes><Scene id=\"Gift\" GameSceneType=\"SubPop\" path=\"\" DestroyWeight=\"0\" Background=\"0\" BackgroundMusic=\"\" " +
                "TopWidgetGoBack=\"0\" TopWidgetMenu=\"0\" BottomWidgetChat=\"0\" BottomWidgetQChat=\"0\" BottomWidgetJump=\"0\" PopTopWidget=\"0\" ShowLoading=\"0\"/></Scenes>";
            ResetSingleton<SceneManager>();
            Singleton<SceneManager>.Instance.PushScene<SceneGame>("Gift");
            Singleton<WindowPriorityMessageQueue>.Instance.Locked = true; // that window is up: the gift window waits its turn
            Recv(103, 10, "itemId", L(5, 6), "value", L(1, 2), "day", L(0, 7), "desc", "sorry");
            var gift = Singleton<SpecialGiftViewModel>.Instance;
            Assert.Equal(7, gift.giftItemList[1].nDays);
            Assert.Equal("sorry", gift.strDesc);

            int status = -1;
            SurveyReceive.delegateOfReceiveStatusOK = s => status = s;
            Recv(90, 2, "status", 1);
            Assert.Equal(1, status);
        }
    }
}
