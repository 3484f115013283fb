/*
 * Race manager for the relay mode, run locally without server round-trips. The start request
 * starts the game at once, and the AI, exit, time-check and reach-end sends do nothing. Lap count
 * comes from the room hall data. When the player reaches the end, the elapsed time in milliseconds
 * is submitted as the score, and the scene is popped three seconds after the submit callback.
 */
using UnityEngine;

namespace CarRaceLogic
{
    using CarLogic;

    public class ChampionRelayRaceManager : DisableSynCtrlSpeedRaceManager
    {
        public ChampionRelayRaceManager()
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
            // Sync is turned off when the car starts, not when it finishes loading.
            v.OnStart += () => { v.SyncEnable = false;};
        }

        public override void OnReachEnd()
        {
            base.OnReachEnd();
            float time = Time.realtimeSinceStartup - GameData.GameStartTime;
            // Whole seconds times 1000 plus the truncated fraction, e.g. 12.3456 s gives 12000 +
            // 345 = 12345 ms.
            var realTime = Mathf.FloorToInt(time) * 1000 + (int)((time - Mathf.FloorToInt(time)) * 1000);
            Singleton<ChampionRaceUtily>.Instance.ChampionRelayRaceSubmitScore(realTime, (result) =>
            { 
                Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
                {
                    Singleton<SceneManager>.Instance.PopScene();
                }, 3f);
            });
        }

        protected override void initData()
        {
            base.initData();
            GameData.TotalLap = Singleton<CarRaceGlobal.GlobalData>.Instance.RoomDataTmp.roomHallVo.mapLap;
        }

        /// <summary>
        /// One player is enough for the race to proceed.
        /// </summary>
        protected override int MinPlayerCount
        {
            get
            {
                return 1;
            }
        }

        public override void SendStartRequest()
        {
            // Starts the game directly instead of waiting for a server reply.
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
        }
    }
}
