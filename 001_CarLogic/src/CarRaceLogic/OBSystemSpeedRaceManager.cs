/*
 * Runs a spectator (observer) version of the speed race, in which the viewer follows one racer at
 * a time instead of driving. The constructor changes two global settings, the skidmark mode and
 * the sync receive delay, and OnExitRoom puts both back, so the two calls are meant to bracket the
 * room's lifetime. Game start and reaching the end are handled after the same 0.4 s delay that the
 * constructor sets for receiving sync data. GameData.SelfCar is the car being watched: the first
 * car to finish loading takes that role, and clicks in the player list move it to another car. The
 * update loop, the per-car callbacks and the click handler all refresh the HUD only for that car,
 * with gas bars eased towards their targets across frames.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

namespace CarRaceLogic
{
    public class OBSystemSpeedRaceManager:SpeedRaceManager
    {

        /// <summary>
        /// Captured once, when the class is first initialized and before any constructor sets the
        /// global flag to false, so OnExitRoom can restore the value that was in place before
        /// spectating.
        /// </summary>
        private static bool _raceSkidmarkConfig = RaceConfig.SelfSkidmarkOnly;
        private float _customSyncRecvDelay;
        private OBSystemRaceUI _obUI;
        private float _smoothDampGasValue = 0.0f;
        private float _smoothDampTeamGasValue = 0.0f;

        private EffectToggleBase _hightSpeedToggle;
        
        /// <summary>
        /// Used twice: as the global sync receive delay while this manager is alive, and as the
        /// wait before game start and end-of-race handling run.
        /// </summary>
        private float _syncRecvDelay = 0.4f;

        /// <summary>
        /// Per-team gas totals that come from the server; the Last dictionary holds the eased
        /// values that are actually displayed. Both stay empty until the UI load callback adds BLUE
        /// and RED, so gas packets and team updates do nothing before then.
        /// </summary>
        private Dictionary<RaceTeam, float> _teamScraperValue = new Dictionary<RaceTeam, float>();
        private Dictionary<RaceTeam, float> _lastTeamScraperValue = new Dictionary<RaceTeam, float>();

        public OBSystemSpeedRaceManager()
        {
            // Every car's skidmarks are drawn, not only the local one's.
            RaceConfig.SelfSkidmarkOnly = false;
            _skipCarCheck = true;
            
            // The old delay is stored so OnExitRoom can restore it.
            _customSyncRecvDelay = SyncMoveControllerNew.AsyncDelayTime;
            SyncMoveControllerNew.AsyncDelayTime = _syncRecvDelay;
        }

        protected override bool UseRacerLOD
        {
            get
            {
                return false;
            }
        }

        public override void OnExitRoom()
        {
            base.OnExitRoom();
            // Undoes both global changes made in the constructor.
            RaceConfig.SelfSkidmarkOnly = _raceSkidmarkConfig;
            SyncMoveControllerNew.AsyncDelayTime = _customSyncRecvDelay;
        }

        public override void OnReachEnd()
        {
            // The base end-of-race handling waits by the same amount as the sync receive delay.
            view.CallDelay(() =>
            {
                base.OnReachEnd();
            }, _syncRecvDelay);
        }

        public override void SendExitRoomnfo()
        {

            // The exit packet carries the local player's id, so nothing is sent unless global data
            // and player info both exist.
            if (Singleton<CarRaceGlobal.GlobalData>.Instance != null && Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo != null)
            {
                RacePlayerExitRoom pkg = new RacePlayerExitRoom((uint)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId);
                connection.Send(pkg.ToArray());
            }
        }
        

        public override void UILoaded()
        {
            base.UILoaded();
            // The callback runs once the observer UI object exists. It builds the player list, and
            // the click handler passed here lets that list change which car is watched.
            uiManager.InitOBSystemRaceUI((uiObj) =>
            {
                _obUI = uiObj.GetComponent<OBSystemRaceUI>();

                _obUI.InitPlayerInfoUI(GameData.Rank,GameData.TeamRace,
                    OnPlayerInfoUIClicked);

                _teamScraperValue.Add(RaceTeam.BLUE, 0);
                _teamScraperValue.Add(RaceTeam.RED, 0);
                _lastTeamScraperValue.Add(RaceTeam.BLUE, 0);
                _lastTeamScraperValue.Add(RaceTeam.RED, 0);

                

            });

            // A spectator has no driving controls, reset button or record timer.
            uiManager.SetControlGroupActive(false);
            uiManager.ButtonReset.SetActive(false);
            uiManager.SetRecordTimeActive(false);
            
        }

        protected override void onItemClick(int index)
        {
            // 东南亚需求, OB系统中不需要使用道具
        }
        
        public override void OnRevGameStart()
        {
            // The high-speed effect is set up only after the delayed base start, so it attaches to
            // a camera that is already running.
            view.CallDelay(() =>
            {
                base.OnRevGameStart();

                InitHighSpeedEffect();

            }, _syncRecvDelay);
        }

        private void InitHighSpeedEffect()
        {
            // Reuses a high-speed effect object that already exists in the scene. If none is
            // found, loads the asset asynchronously and parents it to the race camera. In both
            // cases loadFinish gets or adds the toggle component, resets it and leaves it
            // inactive.
            GameObject effectObj = GameObject.Find("gaosuxian(Clone)");
            
            Action loadFinish = () =>
            {
                _hightSpeedToggle = effectObj.GetComponent<EffectToggleBase>() ?? effectObj.AddComponent<EffectToggleBase>();
                
                _hightSpeedToggle.Reinit();

                _hightSpeedToggle.Active = false;
            };
            
            if (null == effectObj)
            {
                AssetBundleLoader.AsyncLoadMainAsset<GameObject>(RaceConfig.SimpleN2Effect,
                                                                        (go, obj) =>
                                                                        {
                                                                            effectObj = GameObject.Instantiate(go) as GameObject;

                                                                            effectObj.transform.parent = uiManager.RaceCamera.transform;

                                                                            // Rotated 180 degrees about Y and placed at the
                                                                            // configured offset in front of the race camera.
                                                                            effectObj.transform.localRotation = Quaternion.Euler(0,180,0);
                                                                            effectObj.transform.localPosition = RaceConfig.HSEffectOffset;
                                                                            loadFinish();
                                                                        }
                                                                        );
            }
            else
            {
                loadFinish();
            }
        }

        public override void OnCarLoadFinish(CarView car)
        {
            base.OnCarLoadFinish(car);

            // The first car to finish loading becomes the watched car, until a player-list click
            // selects a different one.
            if (null == GameData.SelfCar)
            {
                GameData.SelfCar = car;
            }
            
            // Every car is subscribed, but OnItemsChange and OnUpdateScrapeValue both ignore any
            // state that is not the watched car's.
            car.carState.CallBacks.OnItemsChange += OnItemsChange;
            car.carState.CallBacks.OnUpdateScrapeValue += OnUpdateScrapeValue;

            car.RaycastSkidOn = true;
        }

        protected override void SetIgnoreCollisionWithWall(CarView car)
        {
            // 默认会跳过wall collision check, 因此不需要特别设置碰撞ignore
        }

        protected override void update()
        {
            base.update();
            
            if (GameData != null && null != GameData.SelfCar)
            {
                // Holds an offline watched car still so it does not keep coasting.
                if (GameData.SelfCar.carState.Offline && GameData.SelfCar.carState.LinearVelocity > 0)
                {
                    GameData.SelfCar.carState.LinearVelocity = 0;
                }

                // Called every frame so the eased gas bar keeps moving towards its target even
                // when no scrape event arrives.
                OnUpdateScrapeValue(GameData.SelfCar.carState);
            
                if (GameData.TeamRace)
                {
                    OnUpdateTeamScrapeValue(GameData.SelfCar.carState);
                }
            }
        }
        
        protected override bool CheckNetDelayOnStart
        {
            get
            {
                return false;
            }
        }
        
        public override void OnRevSomeExitRoom(uint playerId)
        {
            if (GameData == null)
            {
                return;
            }

            CarState state = null;
            if (GameData.AllPlayers.TryGetValue(playerId, out state))
            {
                // Unknown players, cars with no view and the local player's own car are ignored.
                if (null == state.view || state.view.CarPlayerType == PlayerType.Self)
                {
                    return;
                }

                // A car applying the IronWall special stays in the race marked offline, with its
                // N2 level cleared, instead of being removed through the base exit handling.
                if (state.view.carState.ApplyingSpecialType == SpecialType.IronWall)
                {
                    state.Offline = true;
                    state.N2State.Level = 0;
                    _recvSomeOffline = true;
                    
                    CarUIComponent carUIComponent = state.view.UserData as CarUIComponent;
                    if (carUIComponent != null)
                    {
                        // logic层的的item id在道具里清空了， 但是UIComponent并不知道， 需要在这里置空， 否则会重新添加ItemIcon
                        carUIComponent.ItemIds.Clear();
                        for(int i =0 ; i< carUIComponent.ItemIcons.Count;++i)
                        {
                            if(null != carUIComponent.ItemIcons[i])
                            {
                                GameObject.DestroyImmediate(carUIComponent.ItemIcons[i].gameObject);
                            }
                        }
                        carUIComponent.ItemIcons.Clear();
                    }

                }
                else
                {
                    // Any other player who leaves is handled by the base race manager.
                    base.OnRevSomeExitRoom(playerId);
                }
            }
        }

        public override void OnLapFinish(CarState state)
        {
            base.OnLapFinish(state);

            // The win animation plays only for a car that has reached the end while the game is
            // still running and no result has arrived yet.
            if (state.ReachedEnd && !GameState.GameOver && !GameState.GotGameResult)
            {
                state.view.PlayWin();
            }
        }

        public virtual void OnRevGainGas(RaceGainGas pack)
        {
            if (view == null)
            {
                return;
            }

            // Packets for teams other than BLUE and RED, or packets that arrive before the UI has
            // loaded, are dropped.
            if (_teamScraperValue.ContainsKey((RaceTeam)pack.Team))
            {
                // A team total that is already at or above the maximum is replaced by the new
                // amount, so a fresh cycle starts from the packet's value.
                if (_teamScraperValue[(RaceTeam) pack.Team] >= RaceDefines.MAX_GAS_VALUE)
                {
                    _teamScraperValue[(RaceTeam) pack.Team] = pack.Value;
                }
                else
                {
                    // Otherwise the amount is added, and reaching the maximum resets the total to
                    // 0. For example, with a maximum of 100, a total of 90 plus 20 gives 110, so
                    // the stored value becomes 0.
                    _teamScraperValue[(RaceTeam) pack.Team] += pack.Value;
                    if (_teamScraperValue[(RaceTeam) pack.Team] >= RaceDefines.MAX_GAS_VALUE)
                    {
                        _teamScraperValue[(RaceTeam) pack.Team] = 0;
                    }
                }
            }
        }

        private void OnPlayerInfoUIClicked(CarView carView)
        {
            if(null == carView || null == CameraController.Current)
            {
                return;
            }

            if (null == _hightSpeedToggle)
            {
                InitHighSpeedEffect();
            }

            // The high-speed toggle is detached from the previously watched car before being
            // attached to the new one, so only one car drives the effect.
            if (null != GameData.SelfCar)
            {
                GameData.SelfCar.HightSpeedToggle = null;
            }

            // From here on every HUD update follows this car.
            GameData.SelfCar = carView;
            
            GameData.SelfCar.HightSpeedToggle = _hightSpeedToggle;
            if (null != _hightSpeedToggle)
            {
                GameData.SelfCar.HightSpeedToggle.Reinit();
                GameData.SelfCar.HightSpeedToggle.Active = false;
            }

            // Radial blur is switched on only when the new car's N2 level is 1.
            uiManager.SetRadialBlurEnabled(GameData.SelfCar.carState.N2State.Level == 1);

            CameraController.Current.Init(carView, carView.carState);
            
            GameData.MapCamera._target = carView.gameObject.transform;
            uiManager.SetRank(GameData.Rank, GameData.SelfCar.carState.Rank);
            OnItemsChange(GameData.SelfCar.carState);
            // The gas bar jumps straight to the new car's value, so it does not ease from the
            // previous car's reading.
            SetSingleGasValue(GameData.SelfCar.carState);
        }

        /// <summary>
        /// Only the watched car's item changes reach the HUD.
        /// </summary>
        protected void OnItemsChange(CarState state)
        {
            if (GameData.SelfCar.carState == state)
            {
                uiManager.SetItemIcon(state.Items);
            }
        }

        
        protected void SetSingleGasValue(CarState state)
        {
            if (GameData.SelfCar.carState == state)
            {
                // lastGasValue is updated together with the bar so that the next eased update
                // starts from the value shown.
                lastGasValue = GameData.SelfCar.N2Scraper.ScrapeValue;
                uiManager.SetGasValue(GasType.Single,
                    GameData.SelfCar.N2Scraper.ScrapeValue / RaceDefines.MAX_GAS_VALUE,
                    GameData.SelfCar.N2Scraper.ScrapeValue / RaceDefines.MAX_GAS_VALUE);
            }
        }

        protected void OnUpdateScrapeValue(CarState state)
        {
            if (GameData.SelfCar.carState == state && GameData.SelfCar.N2Scraper.ScrapeValue != lastGasValue)
            {
                // A drop in gas snaps the bar down at once. A rise is eased with SmoothDamp over
                // about 0.15 s, using _smoothDampGasValue as its velocity carried between frames.
                if (GameData.SelfCar.N2Scraper.ScrapeValue < lastGasValue)
                {
                    SetSingleGasValue(state);
                }
                else
                {
                    lastGasValue = Mathf.SmoothDamp(lastGasValue, GameData.SelfCar.N2Scraper.ScrapeValue, ref _smoothDampGasValue, 0.15f);
                    uiManager.SetGasValue(GasType.Single,
                                          lastGasValue / RaceDefines.MAX_GAS_VALUE,
                                          lastGasValue / RaceDefines.MAX_GAS_VALUE);
                }
            }
        }

        protected void SmoothDampTeamGasValue(RaceTeam team)
        {
            if (_lastTeamScraperValue.ContainsKey(team))
            {
                // Same rule per team: a lower server total is copied at once, while a higher one
                // is eased.
                if (_teamScraperValue[team] < _lastTeamScraperValue[team])
                {
                    _lastTeamScraperValue[team] = _teamScraperValue[team];
                }
                else
                {
                    // Both teams share the one velocity field _smoothDampTeamGasValue.
                    _lastTeamScraperValue[team] = Mathf.SmoothDamp(_lastTeamScraperValue[team], _teamScraperValue[team], ref _smoothDampTeamGasValue,
                                                                   0.15f);
                }
            }
        }

        protected void OnUpdateTeamScrapeValue(CarState state)
        {
            // The team is read from the watched car's room member data, so the team bar follows
            // whoever is being watched.
            RaceTeam team = GameData.SelfCar.PlayerInfo.Info<RoomMember>().Player.team;
            if (GameData.SelfCar.carState == state && _teamScraperValue.ContainsKey(team) &&
                _lastTeamScraperValue.ContainsKey(team))
            {
                // Both teams are eased every frame, but only the watched car's team value is sent
                // to the HUD.
                SmoothDampTeamGasValue(RaceTeam.BLUE);
                SmoothDampTeamGasValue(RaceTeam.RED);
                uiManager.SetGasValue(GasType.Team,
                                          _lastTeamScraperValue[team] / RaceDefines.MAX_GAS_VALUE,
                                          _lastTeamScraperValue[team] / RaceDefines.MAX_GAS_VALUE);
            }
        }
    }
}
