using System;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;
using CarRaceLogic;
using NetModule;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    public class RaceFeatureTests : RaceTest
    {
        [Fact]
        public void LicenceLessonPassesWhenItsConditionsAreMet()
        {
            Singleton<GlobalData>.Instance.CurrentDriverLicense = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseA, tutorialId = 1, raceTime = 60, raceCondition = "1:1;3:1,0" };
            var race = StartRace(RaceMode.DriveLisence, GameMode.Speed, Member(Self)).Manager;
            Assert.IsType<DriverLicenseATimeRace>(race);
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameData.SelfCar.carState.ReachedEnd, 1500));
            var step = Sent(71, 7);
            Assert.Equal((int)DriverLevelType.LicenseA, step.GetField<int>("DLvl"));
            Assert.Equal((1, 1), (step.GetField<int>("status"), step.GetField<int>("success")));
        }
    
        [Fact]
        public void LicenceLessonFailsWhenItsConditionsAreNotMet()
        {
            Singleton<GlobalData>.Instance.CurrentDriverLicense = new DriverLicenseVo { driverLevel = DriverLevelType.LicenseB, tutorialId = 6, raceCondition = "1:1" };
            var race = StartRace(RaceMode.DriveLisence, GameMode.Speed, Member(Self), Member(Bot, true)).Manager;
            Assert.IsType<DriverLicenseBTimeRace>(race);
            Assert.True(Player.RunUntil(() => race.GameData.AllPlayers[Bot].ReachedEnd, 1500));
            race.GameData.SelfCar.gameObject.AddComponent<RaceCarAutoMove>();
            Assert.True(Player.RunUntil(() => race.GameData.SelfCar.carState.ReachedEnd, 1500));
            Assert.Equal(0, Sent(71, 7).GetField<int>("success"));
        }
    
        // The race view's manager for the room's modes (no race scene: only the manager is made).
        static RaceManager ManagerFor(RaceMode race, GameMode game, RaceRole role = 0)
        {
            var room = Singleton<GlobalData>.Instance.RoomDataTmp = new RoomData { racerole = role };
            room.roomHallVo.raceMode = race;
            room.roomHallVo.gameMode = game;
            var view = new GameObject("Race").AddComponent<RaceView>();
            Player.RunFrame();
            var manager = view.Manager;
            UnityEngine.Object.Destroy(view.gameObject);
            Player.RunFrame();
            return manager;
        }

        [Fact]
        public void EachRaceModeGetsItsManager()
        {
            var expected = new Dictionary<RaceMode, Type>
            {
                { RaceMode.ChampionShip, typeof(ChampionShipRaceManager) }, { RaceMode.RelayRace, typeof(ChampionRelayRaceManager) },
                { RaceMode.BountyRace, typeof(ChampionBountyRaceManager) }, { RaceMode.MapRank, typeof(RankChallegeRaceManager) },
                { RaceMode.BossRace, typeof(BossRaceManager) }, { RaceMode.MapRankRecord, typeof(SpeedRecordRaceManager) },
                { RaceMode.QualifyingRace, typeof(SeasonRaceManager) }, { RaceMode.CoupleRace, typeof(CoupleRaceManager) },
                { RaceMode.ChampionRace, typeof(ChampionRaceManager) }, { RaceMode.CopsRace, typeof(CopsSpeedRaceManager) },
            };
            foreach (var e in expected)
                Assert.Equal(e.Value, ManagerFor(e.Key, GameMode.Speed).GetType());
            Assert.Equal(typeof(ItemRaceManager), ManagerFor(RaceMode.PVP, GameMode.Item).GetType());
            Assert.Equal(typeof(SpeedRaceManager), ManagerFor(RaceMode.PVP, GameMode.Speed).GetType());
            Assert.Equal(typeof(OBSystemSpeedRaceManager), ManagerFor(RaceMode.PVP, GameMode.Speed, RaceRole.Observer).GetType());
        }
    }
}
