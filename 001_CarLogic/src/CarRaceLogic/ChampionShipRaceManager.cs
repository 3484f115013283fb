/*
 * Race manager for the championship mode, started and run locally. Each car's sync is disabled
 * when it starts, and lap count comes from the room hall data. The start request removes the
 * default reach-end effect and then starts the game directly. On reaching the end, the elapsed
 * time in milliseconds is shown in the championship score view. Of the send methods, only the
 * reach-end info goes through the base class.
 */
namespace CarRaceLogic
{
    using UnityEngine; 
    using CarLogic;

    public class ChampionShipRaceManager : DisableSynCtrlSpeedRaceManager
    {
        public ChampionShipRaceManager()
        {
        }

        protected override bool CheckNetDelayOnStart
        {
            get
            {
                return false;
            }
        }

        public override void OnCarLoadFinish(CarView v)
        {
            base.OnCarLoadFinish(v);
            v.OnStart += () => { v.SyncEnable = false; };
        }

        public override void OnReachEnd()
        {
            base.OnReachEnd();
            float time = Time.realtimeSinceStartup - GameData.GameStartTime;
            // For example, 7.25 s gives 7000 + 250 = 7250 ms.
            var realTime = Mathf.FloorToInt(time) * 1000 + (int)((time - Mathf.FloorToInt(time)) * 1000);
            Singleton<CarRaceGlobal.GlobalData>.Instance.RaceScoreData.ShowRaceScore(
                ScoreRankViewMainId.ChampionRace, ScoreRankViewSubId.ScoreView, realTime);
        }

        protected override void initData()
        {
            base.initData();
            GameData.TotalLap = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.mapLap;
        }

        public override void SendStartRequest()
        {
            // The default reach-end effect is destroyed before the game starts.
            uiManager.DestroyDefaultReahEndEffect();
            OnRevGameStart();
        }

        public override void SendAIReachEnd(int aiPlayerId)
        {
        }

        public override void SendExitRoomnfo()
        {
        }

        public override void SendCheckTimeRequest()
        {
        }

        public override void SendReachEndInfo()
        {
            // Unlike the other sends, this keeps the base behaviour.
            base.SendReachEndInfo();

        }
    }
}
