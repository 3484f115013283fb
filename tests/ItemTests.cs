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
        protected GameServer server;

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
            Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
            File.WriteAllText(Path.Combine(Application.dataPath, "Resources", "Settings.txt"), "version=1.0.0\nres_version=1");
            GameSetting.Clean();
            AssetPath.VERSION_NAME = SystemInfoUtil.GetVersionName();
            LanguageLoader.SetLanguageTableData(TableData.LoadFromContent("key"));
            LanguageLoader.ClearLangTexts();
            Assert.NotNull(Singleton<Loading>.Instance);
            // The UI prefab list and the one prefab the game loads on its own (GlobalManager's light), as a bundle.
            var ui = Path.Combine(AssetPath.PackageBundlePath, "UIPrefab");
            Directory.CreateDirectory(Path.Combine(ui, "Prefab"));
            File.WriteAllText(Path.Combine(ui, "UIPrefabDependencesData.txt"), "{\"ResPublicMisc/CarLight\": { \"Name\": \"carlight\", \"Atlas\": [], \"TTF\": [], \"image\": [], \"Icon\": [], \"Version\": \"0\", \"CRC\": \"0\" } }");
            File.WriteAllText(Path.Combine(ui, "BaseAssetsData.txt"), "{}");
            using (var zip = ZipFile.Open(Path.Combine(ui, "Prefab", "carlight=.assetbundle"), ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("carlight.prefab").Open()))
                w.Write("{}");
            DownloadAssetUtil.ClearCache();
            bool deps = false;
            UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => deps = true);
            Assert.True(Until(() => deps));
            Table<TipData>("tip_config.bytes", "step");
            Singleton<TipManager>.Instance.LoadConfig();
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
            server = new GameServer();
            server.Start();
            var go = new GameObject("NetManager");
            go.SetActive(false);
            go.AddComponent<NetManager>().HeartInterval = 5;
            go.SetActive(true);
            NetManager.GateWay.Url = IPAddress.Loopback.ToString();
            NetManager.GateWay.Port = server.TcpPort;
            NetManager.GateWay.Connect();
            Assert.True(Until(() => NetManager.GateWay.IsConnected()));
        }

        /// <summary>Runs frames until the condition holds (the server answers from its own threads).</summary>
        protected static bool Until(Func<bool> cond)
        {
            var end = DateTime.Now.AddSeconds(5);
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
            Assert.True(Until(() => server.Last(main, sub) != null), "no " + main + "/" + sub);
            return server.Last(main, sub);
        }

        /// <summary>A config table as ConfigLoader stores it: tab-separated text under the type's file; cells
        /// here are split on spaces, "_" for an empty one.</summary>
        protected static void Table<T>(string file, string header, params string[] rows) where T : DBaseInfo
        {
            TableReader.TableTypes[typeof(T)] = file;
            var text = header.Replace(' ', '\t');
            foreach (var r in rows) text += "\n" + string.Join("\t", Array.ConvertAll(r.Split(' '), c => c == "_" ? "" : c));
            Singleton<GlobalData>.Instance.XmlDatas[file] = text;
        }

        /// <summary>Item templates: "id main sub name pic value correlationItem animation useActive".</summary>
        protected static void Items(params string[] rows)
        {
            Table<ItemTemplateInfo>("item_template_list.bytes", "templateId mainItemType subItemType itemName pic value correlationItem animation useActive itemClass", Array.ConvertAll(rows, r => r + " R1"));
            ItemTemplateConfig.GetInstance().InitXML();
        }

        protected static NetPacket Item(int place, int type, int id, int count, int timeLeft = 0)
        {
            return GameServer.Pack(0, 0, "place", place, "inventoryType", type, "itemTemplateId", id, "count", count, "startTime", 0, "timeLeft", timeLeft, "isUsed", false, "exData", "");
        }

        /// <summary>The server's answer to the bag request 66/1: one 66/2 a bag type, these items in theirs.</summary>
        protected void Bag(params NetPacket[] items)
        {
            server.On(66, 1, req => Array.ConvertAll(new[] { 2, 3, 4, 6, 9 }, t => GameServer.Pack(66, 2, "inventoryType", t,
                "itemList", new List<NetPacket>(Array.FindAll(items, i => i.GetField<int>("inventoryType") == t)))));
            bool got = false;
            Action done = () => got = true;
            BackPackModel.Instance._callbackOnReceiveBackPackList += done;
            BackPackModel.Instance.RequestBackPackList();
            Assert.True(Until(() => got));
            BackPackModel.Instance._callbackOnReceiveBackPackList -= done;
        }

        /// <summary>Builds a window from the stand-in's prefab text (see stubs/UnityEngine/Core/PrefabFile.cs).</summary>
        protected static GameObject Prefab(string name, string json)
        {
            var dir = Path.Combine(Application.dataPath, "Resources");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name + ".prefab"), json);
            return UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name));
        }
    }

    public class ItemTests : GatewayTest
    {
        [Fact]
        public void BagListsArriveSortedAndCountedThenUpdate()
        {
            Connect();
            Items("5001 4 3 Oil p1 0 0 _ 1", "100001 4 1 Box p2 0 100002 Box_h 1", "100002 4 2 Key p3 0 0 _ 0");
            Bag(Item(1, 4, 5001, 1), Item(2, 4, 100001, 2), Item(4, 4, 100001, 1), Item(5, 4, 100002, 1));
            var props = BackPackModel.Instance.BagPropsList;
            Assert.Equal(new[] { 100001, 100001, 100002, 5001 }, props.ConvertAll(i => i.BagItem_itemTemplateId));
            Assert.Equal(3, BackPackModel.Instance.GetItemCountById(100001));
            
            Assert.Equal(1, BackPackModel.Instance.GetMaxOpenBoxCount(props[0]));

            var seen = new List<UpdateItemType>();
            BackPackModel.Instance.onReceivePersonBagUpdateForGlobal = (t, i, vo, u) => seen.Add(u);
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 4));
            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 1, "item", Item(1, 4, 5001, 5)));
            Assert.True(Until(() => seen.Count == 2));
            Assert.Equal(new[] { UpdateItemType.Remove, UpdateItemType.Update }, seen);
            Assert.Equal(3, BackPackModel.Instance.BagPropsList.Count);
            Assert.Equal(5, BackPackModel.Instance.GetItemCountById(5001));
        }

        // The detail panel of the bag (its prefab, less the art): the nodes ItemDetailViewCtrl finds.
        const string Detail = @"{ ""components"": [ { ""type"": ""ItemDetailViewCtrl"", ""fields"": { ""gObjCommon"": ""Common"", ""gObjDressUp"": ""Dress"",
 ""gObjDressUpRing"": ""Ring"", ""gObjCar"": ""Car"", ""commonLabelName"": ""Common/Name"", ""commonLabelCount"": ""Common/Count"", ""commonLabelDec"": ""Common/Dec"",
 ""commonBtnUse"": ""Common/Use"", ""commonTTVC"": ""Common/Tex"", ""tranBoxAward"": ""Award"", ""tranMultiOpner"": ""Multi"" } } ],
 ""children"": [ { ""name"": ""Common"", ""children"": [ { ""name"": ""Name"", ""components"": [ { ""type"": ""UILabel"" } ] }, { ""name"": ""Count"", ""components"": [ { ""type"": ""UILabel"" } ] },
   { ""name"": ""Dec"", ""components"": [ { ""type"": ""UILabel"" } ] }, { ""name"": ""Tex"", ""components"": [ { ""type"": ""TextureTemplateViewCtrl"" } ] },
   { ""name"": ""Use"", ""children"": [ { ""name"": ""Label"", ""components"": [ { ""type"": ""UILabel"" } ] } ] } ] },
  { ""name"": ""Dress"" }, { ""name"": ""Ring"" }, { ""name"": ""Car"" }, { ""name"": ""Multi"" }, { ""name"": ""SoundUseItemFail"", ""components"": [ { ""type"": ""UIPlaySound"" } ] },
  { ""name"": ""Award"", ""active"": false, ""components"": [ { ""type"": ""UIPlaySound"" } ], ""children"": [ { ""name"": ""WrapTable"", ""components"": [ { ""type"": ""UIWrapTable"" } ] },
   { ""name"": ""Effect"", ""components"": [ { ""type"": ""TweenPosition"" } ] }, { ""name"": ""kaisuo_jin"" }, { ""name"": ""kaisuo_yin"" }, { ""name"": ""kaisuo_tong"" },
   { ""name"": ""Box_h"" }, { ""name"": ""Box_m"" }, { ""name"": ""Box_L"" },
   { ""name"": ""CanUseMore"", ""children"": [ { ""name"": ""BtnUseOneMore"", ""components"": [ { ""type"": ""UIButton"" } ] }, { ""name"": ""BtnOK"", ""components"": [ { ""type"": ""UIButton"" } ] } ] },
   { ""name"": ""CanNotUseMore"", ""children"": [ { ""name"": ""BtnOK"", ""components"": [ { ""type"": ""UIButton"" } ] } ] } ] } ] }";

        [Fact]
        public void BoxOpensOnlyWithItsKey()
        {
            Connect();
            Items("100001 4 1 Box p2 0 100002 Box_h 1", "100002 4 2 Key p3 0 0 _ 0");
            Bag(Item(2, 4, 100001, 2));
            var detail = Prefab("Detail", Detail).GetComponent<ItemDetailViewCtrl>();
            Player.RunFrame();
            detail.UpdateDetailView(BackPackModel.Instance.BagPropsList[0]);
            Assert.True(detail.commonBtnUse.activeSelf);

            detail.OnUseCommonItem();
            string error;
            Assert.False(detail.CanUseItem(100001, out error));
            Assert.EndsWith("Key", error);

            server.Push(GameServer.Pack(66, 4, "inventoryType", 4, "place", 5, "item", Item(5, 4, 100002, 1)));
            Assert.True(Until(() => BackPackModel.Instance.GetItemCountById(100002) == 1));
            List<AwardDataStruct> award = null;
            BackPackModel.Instance._callbackOnReceiveBoxDraw = (a, resolve, count) => award = a;
            server.On(66, 3, req => new[] { GameServer.Pack(87, 22, "result", 0, "resolve", false, "resolveCount", 0,
                "itemId", new List<int> { 5001 }, "value", new List<int> { 3 }, "day", new List<int> { 0 }, "special", new List<int> { 2 }) });
            detail.OnUseCommonItem();
            Assert.Equal(2, Sent(66, 3).GetField<int>("place"));
            Assert.Null(server.Received.Find(p => p.protocolMain == 66 && p.protocolSub == 3 && p != server.Last(66, 3)));
            Assert.True(Until(() => award != null));
            Assert.Equal(5001, award[0].id);
            Assert.Equal(3, award[0].count);
            Assert.Equal(2, award[0].nSpecial);
        }

        // Clothes: a hair and a body piece, and a suit box (main 4, sub 15) holding a body and shoes.
        static void Clothes()
        {
            Items("20001 2 3 Cap male_1_hair 0 0 _ 0", "20002 2 1 Coat male_2_body 0 0 _ 0", "20003 2 4 Boots male_3_shoes 0 0 _ 0",
                "20004 2 2 Jeans male_4_lbody 0 0 _ 0", "30001 4 15 Suit _ 0 0 _ 0");
            Table<BoxConfigInfo>("box_config.bytes", "m_id m_box_id m_item_id", "30001 1 20002", "30001 2 20003");
            Singleton<BoxConfig>.Instance.Init();
        }

        [Fact]
        public void ClothesArePutOnAndTakenOffFromTheBag()
        {
            Connect();
            Clothes();
            Bag(Item(1, 2, 20001, 1));
            server.On(66, 8, req => new[] { GameServer.Pack(66, 12, "result", 0) });
            int equip = -1;
            BackPackModel.Instance.onResponseEquip = r => equip = r;
            BackPackModel.Instance.RequestPutOnClothes(BackPackModel.Instance.BagDressList[0]);
            Assert.Equal(1, Sent(66, 8).GetField<int>("place"));
            Assert.True(Until(() => equip == 0));
            BackPackModel.Instance.RequestGetOffClothes(BackPackModel.Instance.BagDressList[0]);
            Assert.Equal(3, Sent(66, 9).GetField<int>("subItemType"));
        }

        [Fact]
        public void TryingOnASuitAndTakingItOff()
        {
            Clothes();
            var player = Singleton<GlobalData>.Instance.PlayerInfo;
            player.Sex = 1;
            player.SetPlayerClothes(new PlayerData().PlayerClothes);
            var worn = (string[])player.PlayerClothes.Clone();
            ChangeClothesLogic.DressUpClothes(1, worn, 30001);
            Assert.Equal("male_2_body", worn[(int)ClothesIdentifier.Body]);
            Assert.Equal("male_3_shoes", worn[(int)ClothesIdentifier.Shoes]);
            Assert.Equal(player.PlayerClothes[(int)ClothesIdentifier.Hair], worn[(int)ClothesIdentifier.Hair]);
            var suit = Singleton<BoxConfig>.Instance.GetClothesBoxStr(30001);
            Assert.False(ChangeClothesLogic.IsDifferent_Suit(worn, suit));
            ChangeClothesLogic.TakeOffSuit(1, worn, suit);
            Assert.Equal(player.PlayerClothes[(int)ClothesIdentifier.Body], worn[(int)ClothesIdentifier.Body]);

            var res = new string[21];
            ChangeClothesLogic.ChangeClothes(SexType.male, new[] { "male_2_body" }, ref res);
            Assert.Equal("", res[(int)ClothesIdentifier.LBody]);
            ChangeClothesLogic.ChangeClothes(SexType.male, new[] { "male_4_lbody" }, ref res);
            Assert.Equal("", res[(int)ClothesIdentifier.Body]);
            Assert.Equal("male_4_lbody", res[(int)ClothesIdentifier.LBody]);
            Assert.Equal(GlobalDefines.DefaultMalePicPath[(int)ClothesIdentifier.UBody], res[(int)ClothesIdentifier.UBody]);
            Assert.Null(ChangeClothesLogic.GetRaceClothes(new[] { "male_9_tail", "male_1_hair" })[0]);
        }
    }
}
