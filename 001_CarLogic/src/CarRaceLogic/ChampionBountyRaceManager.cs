/*
 * Race manager for the bounty mode. It skips the car check, does not use the player's own car, and
 * skips the network delay check on start. When rewards arrive, it hides the loader UI and shows
 * the result directly. Five seconds later it leaves the race scene.
 */
namespace CarRaceLogic
{
    using CarLogic;
    using UnityEngine;

    public class ChampionBountyRaceManager : SpeedRaceManager
    {
        public ChampionBountyRaceManager()
        {
            _skipCarCheck = true;
            _isUsePlayerCar = false;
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
        }

        protected override void loadRewardBackground(RacePlayerResult[] rewarders)
        {
            loader.UIObject.SetActive(false);
            showResult();
            // The delayed pop runs only while the gateway is still connected and the current scene
            // is still CommonRace, so it never pops a scene the player has already moved to.
            Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
            {
                if (NetManager.GateWay.IsConnected())
                {
                    var scene = Singleton<SceneManager>.Instance.CurrentScene;
                    if (scene.Id == SceneId.CommonRace)
                    {
                        Singleton<SceneManager>.Instance.PopScene();
                    }
                }
            }, 5f);
        }
    }
}
