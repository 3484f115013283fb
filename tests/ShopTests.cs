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
            ResetSingleton<ModuleReceiveManager>();
            Singleton<ModuleReceiveManager>.Instance.Init();
            Toast.Recent.Clear();
            // What the game's start-up gives: the text table (here empty: keys stand for their text) and the loading overlay.
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key\tArabic\n"));
            Assert.NotNull(Loading.Instance);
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

        /// <summary>The server's clock as its 80/1 push sets it. GlobalManager's start-up loads the scene light, art
        /// that is not here, so the manager is made without it.</summary>
        protected static void ServerTime(long seconds)
        {
            typeof(Singleton<GlobalManager>).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new GlobalManager());
            Singleton<GlobalManager>.Instance.Process(Pack(80, 1, "Time", seconds * 1000));
            UnityEngine.StandIn.Player.RunFrame();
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
    }
}
