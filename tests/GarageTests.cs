using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GarageTests : GatewayTest
    {
        // Cars as the config tables list them: 1011 (family 101, quality C) upgrades to 1012; 2021 is built from
        // 10 parts; 3031 is an A car.
        void Cars()
        {
            Items("1011 1 0 Rook p 0 0 _ 0", "1012 1 0 Rook+ p 0 0 _ 0", "2021 1 0 Hawk p 0 0 _ 0", "3031 1 0 Lynx p 0 0 _ 0",
                "7001 6 0 Shard p 0 0 _ 0", "7101 6 0 Ash p 0 0 _ 0",
                "50026 4 0 Card p 0 0 _ 0", "50025 4 0 Card2 p 0 0 _ 0", "50024 4 0 Card3 p 0 0 _ 0");
            const string chips = " 901 902 903 904 1 -1 -1 -1";
            Table<CarItemInfo>("car_config_s.bytes", "tmpid name carlevel rank is_car_graphic pieceneed is_keep is_upgrade gasclt acctime mindriftspd engineCurve gasCurve chip1 chip2 chip3 chip4 chipLevel1 chipLevel2 chipLevel3 chipLevel4",
                "1011 Rook R1 C 1 0 1 1 4 3 0.27 (0,0.8);(1,2.6) (0,0);(1,0.2);(2,0.5)" + chips, "1012 Rook+ R2 C 0 0 1 1 4 3 0.27 _ _" + chips,
                "2021 Hawk R1 B 1 10 0 0 4 3 0.27 _ _" + chips, "3031 Lynx R3 A 1 0 0 0 4 3 0.27 _ _" + chips);
            CarItemConfig.GetInstance().InitXML();
            Table<CarUpgradeInfoVo>("car_series_config.bytes", "carId newCarId currencyType currencyNeeded seriesId", "1011 1012 1 100 1");
            Table<StarUpgradeInfoVo>("car_star_level_config.bytes", "carId starLevel spallId spallNum currencyType currencyNeeded", "2021 1 7001 10 GOLD 0");
            Table<CarDeviceInfoVo>("car_strength_v2.bytes", "class strengthenType strengthenLevel currencyNeeded currencyType addValue1 addValue2 addValue3 componentId componentNum successRate rateAdd fakeRate fakeAdd",
                "E 4 1 100 1 0.5 _ _ 6001;6002 1;1 100;100 0;0 0;0 0;0");
            Table<CarBasicScore>("car_class_score.bytes", "carClass");
            Table<StarScoreRate>("star_level_score.bytes", "starLevel");
            Table<DeviceScoreInfo>("score_for_strengthen.bytes", "carType");
            Table<ChipInfo>("chip_description.bytes", "chipId chipName spallId energyPerTurn", "901 Boost 7101 10", "902 Shield 7101 10", "903 Drift 7101 10", "904 Jump 7101 10");
            Table<SkillLevelInfo>("chip_config.bytes", "chipId chipLevel needEnergy", "901 1 100", "901 2 200", "902 1 100", "902 2 200", "903 1 100", "904 1 100");
            Singleton<GarageConfig>.Instance.NewTableDataToOldDataStruct();
            ResetSingleton<TechViewModel>();
            GarageViewModel.Instance.InitDelegate();
        }

        static NetPacket Car(int id, int endTime = 0, int star = 0)
        {
            return GameServer.Pack(0, 0, "car_id", id, "end_time", endTime, "starLevel", star, "keepCards", "50026;50025;50024", "chips", new List<NetPacket>());
        }

        // The garage opening: the car list asked for (71/1) and answered (71/2), the driving car shown first.
        void Garage(params NetPacket[] cars)
        {
            Cars();
            Singleton<GlobalData>.Instance.PlayerInfo.Level = (Int)1;
            Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id = cars[0].GetField<int>("car_id");
            server.On(71, 1, req => new[] { GameServer.Pack(71, 2, "carList", new List<NetPacket>(cars)) });
            List<CarVO> got = null;
            GarageViewModel.Instance._delegateOnReceiveCarInfosOK = list => got = list;
            CarSend.RequestCarList();
            Assert.True(Until(() => got != null));
        }

        [Fact]
        public void GarageShowsOwnedCarsThenTheOthersAndChangesTheDrivingCar()
        {
            Connect();
            int later = (int)UtilsEx.CulServerUtcTimeSecond() + 3600;
            Garage(Car(1011), Car(3031, later));
            var model = GarageViewModel.Instance;
            Assert.Equal(new[] { 3031, 1011, 2021 }, model.AllCarVOList.ConvertAll(c => c.car_id));
            Assert.False(model.allCarVODicById[2021].IsHave);
            Assert.Equal(1011, model.ShowCar.car_id);
            Assert.Equal(1, RefitUtily.Instance.GetForeverCarCount());
            model.OnChangeShowCar(true);
            model.OnChangeShowCar(true);
            Assert.Equal(3031, model.ShowCar.car_id);

            server.On(71, 33, req => new[] { GameServer.Pack(71, 34, "result", 0, "isHideTip", 1) });
            int result = -1;
            model._delegateOnReceiveDrivingCarChange = (r, hide) => result = r;
            model.RequestChangeDrivingCar(model.ShowCar.car_id);
            Assert.Equal(3031, Sent(71, 33).GetField<int>("curr_car_id"));
            Assert.True(Until(() => result == 0));
            Assert.Equal(3031, Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id);
            Assert.Equal(3031, model.DrivingCar.car_id);
        }

        [Fact]
        public void AnotherPlayersCarsComeOneRequestAtATime()
        {
            Connect();
            Cars();
            server.On(71, 45, req => new[] { GameServer.Pack(71, 48, "count", 2, "car_ids", new List<int> { 3031, 1011 },
                "end_times", new List<int> { 0, 0 }, "stars", new List<int> { 0, 0 }, "car_hyuns", new List<int>()) });
            server.On(71, 3, req => new[] { GameServer.Pack(71, 4, "result", 0, "car_id", req.GetField<int>("car_id"),
                "end_time", req.GetField<int>("car_id") == 1011 ? 5 : 9, "car_power", 2, "chips", new List<NetPacket>()) });
            List<CarVO> cars = null;
            RefitUtily.Instance.RequestCarList(77, (ok, list) => cars = ok ? list : new List<CarVO>());
            Assert.True(Until(() => cars != null));
            Assert.Equal(77, Sent(71, 45).GetField<int>("otherPlayerId"));
            Assert.Equal(new[] { 1011, 3031 }, cars.ConvertAll(c => c.car_id));
            Assert.Equal(2, (int)cars[0].maxSpeedLevel);
            Assert.Equal(2, server.Received.FindAll(p => p.protocolMain == 71 && p.protocolSub == 3).Count);
        }

        [Fact]
        public void RefitStarAndUpgradeChangeTheShownCar()
        {
            Connect();
            Garage(Car(1011));
            var model = GarageViewModel.Instance;
            string error = null;
            model.RequestRefitCar(ref error, DeviceType.GasRate, UpgradeType.Upgrade_Low);
            Assert.Equal("GarageScene_RefitPrefab_RefitPartNotEnough", error);
            Bag(Item(1, 6, 6001, 1));
            error = null;
            server.On(71, 11, req => new[] { GameServer.Pack(71, 12, "result", new List<int> { 0 }, "car_id", 1011, "car_gc_speed", 1) });
            bool refit = false;
            model._delegateOnRefitCar = (r, car, ok) => refit = ok;
            model.RequestRefitCar(ref error, DeviceType.GasRate, UpgradeType.Upgrade_Low);
            Assert.Null(error);
            Assert.Equal(4, Sent(71, 11).GetField<int>("strengthenType"));
            Assert.Equal(1, server.Last(71, 11).GetField<int>("componentType"));
            Assert.True(Until(() => refit));
            Assert.Equal(1, (int)model.ShowCar.gasCollectionLevel);
            Assert.Equal(1, (int)Singleton<GlobalData>.Instance.PlayerInfo.carList[0].gasCollectionLevel);

            model.RequestStarLevelUp(1011, ref error);
            Assert.Equal("GarageScene_RefitPrefab_RefitNotFinish", error);
            model.RequestCarLevelUp(ref error);
            Assert.Equal("Garage_RefitRepack_CanNotCarUpgrade", error);
            Assert.Null(server.Last(71, 46));
            Assert.Null(server.Last(71, 42));
            server.On(71, 46, req => new[] { GameServer.Pack(71, 47, "result", 0, "car_id", 1011, "starLevel", 1) });
            model.RequestStarLevelUp(1011, ref error, true);
            Assert.True(Sent(71, 46).GetField<bool>("isTest"));
            Assert.True(Until(() => model.ShowCar.starLevel == 1));

            server.On(71, 42, req => new[] { GameServer.Pack(71, 43, "result", 0, "old_car_id", 1011, "car_id", 1012, "starLevel", 0, "chips", new List<NetPacket>()) });
            int upgraded = -1;
            model._delegateOnCarUpgradeNormal = (r, car, old) => upgraded = car.car_id;
            model.RequestCarLevelUp(ref error, true);
            Assert.True(Until(() => upgraded == 1012));
            Assert.Equal(1012, model.ShowCar.car_id);
            Assert.Equal(1012, model.DrivingCar.car_id);
            Assert.Equal(1012, Singleton<GlobalData>.Instance.PlayerInfo.currentCar.car_id);
            Assert.Equal(new[] { 1012, 3031, 2021 }, model.AllCarVOList.ConvertAll(c => c.car_id));
            model.RequestCarLevelUp(ref error, true);
            Assert.Equal("Garage_RefitRepack_CarUpgrade_MaxLevel_Fail", error);
        }

        [Fact]
        public void PerformanceOfAPartLevelAddsItsBonus()
        {
            Connect();
            Garage(Car(1011));
            var car = GarageViewModel.Instance.ShowCar;
            float percent = 0, digit = 0;
            RefitUtily.Instance.GetPerformance(car, 0, DeviceType.GasRate, ref percent, ref digit);
            Assert.Equal(280f, digit);
            RefitUtily.Instance.GetPerformance(car, 1, DeviceType.GasRate, ref percent, ref digit);
            Assert.Equal(355f, digit);
            Assert.Equal(0.71f, percent, 3);
            RefitUtily.Instance.GetPerformance(car, 1, DeviceType.JetPower, ref percent, ref digit);
            Assert.Equal(0.5f * 350 + 90, digit);
            RefitUtily.Instance.GetPerformance(car, 0, DeviceType.AccPower, ref percent, ref digit);
            Assert.Equal(250f, digit, 3);
            RefitUtily.Instance.GetPerformance(null, 1, DeviceType.GasRate, ref percent, ref digit);
            Assert.Equal(0f, digit);
        }

        const string Compound = @"{ ""components"": [ { ""type"": ""CarCompoundCtrl"", ""fields"": { ""texCtrl"": ""Tex"", ""proBarSpall"": ""Bar"", ""spriteMask"": ""Mask"", ""labelName"": ""Name"", ""labelCount"": ""Count"" } } ],
 ""children"": [ { ""name"": ""Tex"", ""components"": [ { ""type"": ""TextureTemplateViewCtrl"" } ] }, { ""name"": ""Bar"", ""components"": [ { ""type"": ""UIProgressBar"" } ] },
  { ""name"": ""Mask"", ""components"": [ { ""type"": ""UISprite"" } ] }, { ""name"": ""Name"", ""components"": [ { ""type"": ""UILabel"" } ] }, { ""name"": ""Count"", ""components"": [ { ""type"": ""UILabel"" } ] } ] }";

        [Fact]
        public void CompoundBuildsACarFromItsParts()
        {
            Connect();
            Garage(Car(1011));
            Bag(Item(1, 6, 7001, 4));
            var ctrl = Prefab("Compound", Compound).GetComponent<CarCompoundCtrl>();
            ctrl.InitUI(GarageViewModel.Instance.allCarVODicById[2021]);
            Assert.Equal("[60D92B]4[-]/10", ctrl.labelCount.text);
            Assert.Equal(0.4f, ctrl.proBarSpall.value, 3);
            Assert.True(ctrl.spriteMask.gameObject.activeSelf);

            server.On(71, 57, req => new[] { GameServer.Pack(71, 58, "result", 0, "car_id", req.GetField<int>("car_id"), "endTime", 0) });
            int unlocked = 0;
            GarageViewModel.Instance._delegateOnReceiveCarUnlock = (r, id) => unlocked = id;
            ctrl.OnCompound();
            Assert.True(Until(() => unlocked == 2021));
            Assert.Equal(2021, GarageViewModel.Instance.ShowCar.car_id);
            Assert.True(GarageViewModel.Instance.ShowCar.IsHave);
            Assert.Equal(2, GarageViewModel.Instance.OwnCarList.Count);
        }

        // The chip panel and, beside it, the charge window; the four chip icons bare (their art is not read here).
        [Fact]
        public void ANewCarNoticeAddsTheCar()
        {
            Connect();
            Garage(Car(1011));
            CarVO got = null;
            GarageViewModel.Instance._delegateOnReceiveNewCar = car => got = car;
            server.Push(GameServer.Pack(71, 10, "result", 0, "car_id", 2021, "end_time", 0, "car_power", 1));
            Assert.True(Until(() => got != null));
            Assert.True(GarageViewModel.Instance.allCarVODicById[2021].IsHave);
            Assert.Equal(1011, GarageViewModel.Instance.ShowCar.car_id);
            Assert.Equal(1, (int)Singleton<GlobalData>.Instance.PlayerInfo.carList.Find(c => c.car_id == 2021).maxSpeedLevel);
        }

        const string Chips = @"{ ""children"": [ { ""name"": ""Chips"", ""components"": [ { ""type"": ""CarChipsViewCtrl"", ""fields"": { ""ChipIcons"": [ ""Chips/A"", ""Chips/B"", ""Chips/C"", ""Chips/D"" ] } } ],
   ""children"": [ { ""name"": ""A"", ""components"": [ { ""type"": ""ChipIconLargeCtrl"" } ] }, { ""name"": ""B"", ""components"": [ { ""type"": ""ChipIconLargeCtrl"" } ] },
    { ""name"": ""C"", ""components"": [ { ""type"": ""ChipIconLargeCtrl"" } ] }, { ""name"": ""D"", ""components"": [ { ""type"": ""ChipIconLargeCtrl"" } ] } ] },
  { ""name"": ""ChipUpgradeWindow"", ""components"": [ { ""type"": ""ChipUpgradeViewCtrl"", ""fields"": { ""LblChipName"": ""ChipUpgradeWindow/N"", ""LblLevel"": ""ChipUpgradeWindow/L"",
   ""LblExp"": ""ChipUpgradeWindow/E"", ""LblSpallCount"": ""ChipUpgradeWindow/S"" } } ], ""children"": [ { ""name"": ""N"", ""components"": [ { ""type"": ""UILabel"" } ] },
   { ""name"": ""L"", ""components"": [ { ""type"": ""UILabel"" } ] }, { ""name"": ""E"", ""components"": [ { ""type"": ""UILabel"" } ] }, { ""name"": ""S"", ""components"": [ { ""type"": ""UILabel"" } ] } ] } ] }";

        [Fact]
        public void ChipsListUnlockAndCharge()
        {
            Connect();
            Garage(Car(1011));
            List<ChipVo> list = null;
            CarSend.RequestChipVoList(9999, l => list = l);
            Assert.Empty(list);
            list = null;
            server.On(71, 49, req => new[] { GameServer.Pack(71, 50, "car_id", 1011, "chipList", new List<NetPacket> {
                GameServer.Pack(0, 0, "chipId", 901, "chipLevel", 2, "chipExp", 150, "chipSlot", 1) }) });
            CarSend.RequestChipVoList(1011, l => list = l);
            Assert.True(Until(() => list != null));
            Assert.Equal(2, Singleton<TechViewModel>.Instance.GetChipVo(1011, 901).Level);
            Assert.Null(server.Received.Find(p => p.protocolMain == 71 && p.protocolSub == 49 && p.GetField<int>("car_id") == 9999));

            var chips = Prefab("Chips", Chips).transform.Find("Chips").GetComponent<CarChipsViewCtrl>();
            chips.InitDelegate();
            server.On(71, 53, req => new[] { GameServer.Pack(71, 54, "result", 0, "car_id", 1011, "chipSlot", req.GetField<int>("chipSlot"), "chipLevel", 1) });
            int slot = 0;
            bool updated = false;
            chips.OnChipUpdateAction = () => updated = true;
            GarageViewModel.Instance._delegateOnReceiveCarChipUnlockOrUpgrade = (s, id, lvl, r) => slot = s;
            chips.ChipIcons[1].OnChipUnlock(1011, 2);
            Assert.True(Until(() => slot == 2));
            Assert.True(updated);
            Assert.Equal(1, Singleton<TechViewModel>.Instance.GetChipVo(1011, 902).Level);
            Assert.Equal(new[] { 2, 1, -1, -1 }, GarageViewModel.Instance.ShowCar.ChipSkillLevels);

            Bag(Item(1, 6, 7101, 3));
            chips.ChipIcons[1].OnClickIcon(1011, 2);
            var window = chips.transform.parent.Find("ChipUpgradeWindow").GetComponent<ChipUpgradeViewCtrl>();
            Assert.Equal("Shield", window.LblChipName.text);
            Assert.Equal("3", window.LblSpallCount.text);
            server.On(71, 51, req => new[] { GameServer.Pack(71, 52, "result", 0, "chipId", 902, "chipLevel", 1, "chipExp", 50, "expAdd", 50, "multiply", 1) });
            window.OnBtnCharge();
            var charge = Sent(71, 51);
            Assert.Equal(7101, charge.GetField<int>("spall_id"));
            Assert.Equal(2, charge.GetField<int>("chipSlot"));
            Assert.True(Until(() => window.LblExp.text == "50"));
        }

        const string Maintain = @"{ ""components"": [ { ""type"": ""CarMaintainViewCtrl"", ""fields"": { ""gObjWarnView"": ""Warn"", ""gObjRuleView"": ""Rule"", ""gObjRecordView"": ""Record"",
 ""soundGetForeverCar"": """", ""wrapTableRecord"": ""Table"", ""textNormal"": ""T1"", ""textAdvanced"": ""T2"", ""textDiamond"": ""T3"", ""labelCountNormal"": ""L1"",
 ""labelCountAdvanced"": ""L2"", ""labelCountDiamond"": ""L3"" } }, { ""type"": ""UIPlaySound"" } ],
 ""children"": [ { ""name"": ""Warn"", ""active"": false, ""children"": [ { ""name"": ""Content"", ""children"": [ { ""name"": ""LabelCardName"", ""components"": [ { ""type"": ""UILabel"" } ] } ] } ] },
  { ""name"": ""Rule"" }, { ""name"": ""Record"", ""components"": [ { ""type"": ""UIPlayTween"" } ] }, { ""name"": ""Table"", ""components"": [ { ""type"": ""UIWrapTable"" } ] },
  { ""name"": ""T1"", ""components"": [ { ""type"": ""TextureTemplateViewCtrl"" } ] }, { ""name"": ""T2"", ""components"": [ { ""type"": ""TextureTemplateViewCtrl"" } ] },
  { ""name"": ""T3"", ""components"": [ { ""type"": ""TextureTemplateViewCtrl"" } ] }, { ""name"": ""L1"", ""components"": [ { ""type"": ""UILabel"" } ] },
  { ""name"": ""L2"", ""components"": [ { ""type"": ""UILabel"" } ] }, { ""name"": ""L3"", ""components"": [ { ""type"": ""UILabel"" } ] } ] }";

        [Fact]
        public void MaintainSpendsACardAndListsTheRecords()
        {
            Connect();
            int later = (int)UtilsEx.CulServerUtcTimeSecond() + 3600;
            Garage(Car(1011, later));
            var view = Prefab("Maintain", Maintain).GetComponent<CarMaintainViewCtrl>();
            view.OnMaintainNormal();
            Assert.True(view.gObjWarnView.activeSelf);
            Assert.Null(server.Last(71, 59));

            Bag(Item(1, 4, 50026, 1));
            view.UpdateCardCount();
            Assert.Equal("x1", view.labelCountNormal.text);
            server.On(71, 59, req => new[] { GameServer.Pack(71, 60, "result", 0, "carId", req.GetField<int>("carId"), "addHour", 0, "endTime", 0) });
            view.OnMaintainNormal();
            Assert.Equal(50026, Sent(71, 59).GetField<int>("mcType"));
            Assert.True(Until(() => GarageViewModel.Instance.ShowCar.end_time == 0));
            Assert.False(GarageViewModel.Instance.ShowCar.IsTimeLimitCar());

            server.On(71, 61, req => new[] { GameServer.Pack(71, 62, "carIds", new List<int> { 1011 }, "cardIds", new List<int> { 50026 },
                "mcTypes", new List<int> { 1 }, "addHours", new List<int> { 0 }, "times", new List<int> { later }) });
            List<CarMaintainRecordData> records = null;
            RefitAction.Instance.onReceiveMaintainRecord += r => records = r;
            view.OnShowRecordView();
            Assert.True(Until(() => records != null));
            Assert.Equal(50026, records[0].cardId);
            Assert.Equal(1, view.wrapTableRecord.ItemCount);
        }

        [Fact]
        public void SuitPartsComeWithTheCarAndEquipAnswers()
        {
            Connect();
            Table<CarEffectConfigInfo>("car_effect_config.bytes", "CarId suitIsOpen suitOpenPart suitIds", "1011 1 1:1:0:0:0 1:2");
            Table<CarSuitTemplate>("car_suit_config.bytes", "suitId suitName needNum suitItem sortValue", "1 Fire 2 8101:8102 1", "2 Ice 2 8201 2");
            Singleton<CarSuitConfig>.Instance.Init();
            var car = Car(1011);
            car.SetField("hyun", new List<int> { 8101, 8102, 0, 0, 0 });
            Garage(car);
            var shown = GarageViewModel.Instance.ShowCar;
            Assert.Equal(new[] { 8101, 8102, 0, 0, 0 }, shown.equipSuitPartIds);
            Assert.Equal(new[] { 2, 1 }, shown.AllSuitIds);
            Assert.Equal(new[] { true, true, false, false, false }, shown.SuitPartOpen);
            Assert.Equal(2, Singleton<CarSuitConfig>.Instance.SuitIdAndNum(shown.equipSuitPartIds)[1]);

            int equipped = -1;
            GarageViewModel.Instance.isNeedUpdateSourceBook = false;
            GarageViewModel.Instance.callbackOfEquipSuitPart = (r, id) => equipped = r == 0 ? id : -2;
            server.Push(GameServer.Pack(71, 66, "rtCode", 0, "itemId", 8201));
            Assert.True(Until(() => equipped == 8201));
            Assert.True(GarageViewModel.Instance.isNeedUpdateSourceBook);
        }

        [Fact]
        public void CarViewDataComesBackOnTheCarsClone()
        {
            var car = new GameObject("Car7");
            var human = new GameObject("Seat").transform;
            human.parent = car.transform;
            var wheel = new GameObject("FL").transform;
            wheel.parent = new GameObject("Wheels").transform;
            wheel.parent.parent = car.transform;
            var view = car.AddComponent<CarView>();
            view.Human = human;
            human.localPosition = new Vector3(0, 0.5f, -0.25f);
            view.frontWheels = new[] { wheel };
            view.CarRenders = new Renderer[0];
            view.CarLightAnchors = new[] { new CarLogic.EffectAnchor { Position = new Vector3(1, 2, 3) } };
            view.carModel.Gravity = 9.5f;
            view.carModel.NumberOfGears = 5;
            view.carModel.SteerCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0.5f));
            var json = CarViewData.ConvertToJson(new CarViewData(view));

            // As BaseGenerate makes a car: the data registered under the asset's name, then its clone's CarView.
            var clone = UnityEngine.Object.Instantiate(car);
            clone.name = "Car7(Clone)";
            UnityEngine.Object.DestroyImmediate(clone.GetComponent<CarView>());
            CarViewDataManager.AddData("Car7", CarViewData.CreateFromJson(json));
            var copy = clone.AddComponent<CarView>();
            Assert.Equal("Wheels/FL", CarViewDataManager.GetCarViewData("Car7").FrontWheels[0]);
            Assert.Same(clone.transform.Find("Wheels/FL"), copy.frontWheels[0]);
            Assert.Same(clone.transform.Find("Seat"), copy.Human);
            Assert.Equal(new Vector3(0, 0.5f, -0.25f), copy.Human.localPosition);
            Assert.Equal(new Vector3(1, 2, 3), copy.CarLightAnchors[0].Position);
            Assert.Equal(9.5f, (float)copy.carModel.Gravity);
            Assert.Equal(5, copy.carModel.NumberOfGears);
            Assert.Equal(0.5f, copy.carModel.SteerCurve.Evaluate(1));
        }
    }
}
