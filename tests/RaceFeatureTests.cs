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
    }
}
