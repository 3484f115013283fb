using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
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
                "7001 6 0 Shard p 0 0 _ 0", "50026 4 0 Card p 0 0 _ 0");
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
    }
}
