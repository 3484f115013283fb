/*
 * Runs the cops-chase form of a speed race on top of SpeedRaceManager. When the local car loads,
 * the manager hooks its trigger and collision callbacks, attaches health HUDs, and asks
 * CopsBlockBuilder to place line, roadblock and mission triggers along the path. Crossing a tagged
 * trigger sends control through OnTriggerCopsBlock either to line handling or to mission start and
 * end. Line handling moves the shared _status from Normal to Alarm (Po line), then to Pursuit
 * (Cops line), and back to Normal after an End line. Wanted-level experience from the updaters and
 * from missions decides which cop cars chase and which hidden roadblocks appear. PreCountdown
 * lowers music volume and turns off motion blur, and OnExitRoom restores both.
 */
using UnityEngine;
using System.Collections.Generic;
using CarLogic;
using CarRaceLogic;
using System;
using System.Collections;
using CarRaceGlobal;

namespace CarRaceLogic
{
    /// <summary>
    /// Holds all per-race cop state: chase phase, health HUDs, cop AI cars, roadblocks, missions
    /// and toggled cop skills. MinPlayerCount is 1, so the race can run with the local player alone
    /// against AI cop cars.
    /// </summary>
    public class CopsSpeedRaceManager : SpeedRaceManager
    {
        /// <summary>
        /// Keeps the chase phase and the distance the local car had travelled when pursuit began.
        /// Only LineState and StartPursuitDistance are read in this class.
        /// </summary>
        private class CopsSpeedRaceStatus
        {
            private CopsLineState _lineState;
            private CopsMissionState _missionState;
            private float _startPursuitDistance;

            public CopsLineState LineState { get { return _lineState; } set { _lineState = value; } }
            public CopsMissionState MissionState { get { return _missionState; } set { _missionState = value; } }
            public float StartPursuitDistance { get { return _startPursuitDistance; } set { _startPursuitDistance = value; } }
            /// <summary>
            /// Uses a strict comparison. With a start distance of 1200, a current distance of 1200
            /// gives false and 1201 gives true. The start distance is 0 until OnStartPursuit sets
            /// it, so before any pursuit every positive distance counts as past the end.
            /// </summary>
            public bool IsPursuitEnd(float currentDistance)
            {
                return currentDistance > _startPursuitDistance;
            }
        }

        /// <summary>
        /// Po lines set Alarm, Cops lines set Pursuit, and WaitForExitPursuitArea sets Normal
        /// again. Cop AI updates, hit damage and chase start all run only in Pursuit.
        /// </summary>
        public enum CopsLineState
        {
            Normal,
            Alarm,
            Pursuit,
        }

        public enum CopsMissionState
        {
            None,
            InProgress,
        }

        public static readonly string PoliceCarName = "Race/car/car_SD_policeB_low";
        public static readonly string COPS_RACE_START_TIP_NAME = "UIPrefabs/RaceScene/CopsSpeedRaceStartTip";
        public static readonly string CopterTipAudioName = "airplaneAttack";
        public static readonly string FirstHurtTipAudioName = "firstBlood";
        public static readonly string WantedLevelUpTipAudioName = "backUp";

        /// <summary>
        /// Resolved once when the class loads. LayerMask.NameToLayer gives -1 for an undefined
        /// layer name. Triggers must sit on COPS_BLOCK_LAYER for OnTriggerCopsBlock to act on them.
        /// </summary>
        private static int CAR2_LAYER = LayerMask.NameToLayer("Car2");
        private static int COPS_BLOCK_LAYER = LayerMask.NameToLayer("AnimationTrigger");
        private static string COPS_LINE_TAG = "CopsLine";
        private static string COPS_MISSION_TAG = "CopsMission";
        private static string COPS_MISSION_END_TAG = "CopsMissionEnd";
        /// <summary>
        /// Original capsule size, taken from the first body collider found while the value is still
        /// 0. Because these fields are static, the captured size is shared by every manager
        /// instance for the life of the process.
        /// </summary>
        private static float _defaultCapsuleH = 0f;
        private static float _defaultCapsuleR = 0f;
        /// <summary>
        /// Larger capsule size applied to every tracked body collider while pursuit runs, and
        /// swapped back to the defaults once the cops are far enough away.
        /// </summary>
        private static float _newCapsuleH = 1.5f;
        private static float _newCapsuleR = 0.4f;

        /// <summary>
        /// Reads from the common tip, which is assigned only when its prefab finishes loading in
        /// UILoaded.
        /// </summary>
        protected override bool IsShowTopUI { get { return _raceCommonTip.IsShowCopTopUI; } }

        public CopsRaceCarWantedLevel WantedLevel { get { return _wantedLevel; } }

        private CopsSpeedRaceMissionTip _missionTip = null;
        private CopsSpeedRaceCommonTip _raceCommonTip = null;
        private CopsSpeedRaceAlarmTip _alarmTip = null;

        /// <summary>
        /// Single shared phase record, read by update, OnHitCar, CopCarsLocate, CopCarsRunning,
        /// CopCarsStartChase and the End-line check.
        /// </summary>
        private CopsSpeedRaceStatus _status = new CopsSpeedRaceStatus();
        /// <summary>
        /// Keyed by each mission's end-point collider, so reaching that trigger finds its mission
        /// directly. An entry is added only after the mission's start callback fires.
        /// </summary>
        private Dictionary<Collider, CopsRaceMissionBase> _missions = new Dictionary<Collider, CopsRaceMissionBase>();

        /// <summary>
        /// Health HUD for the local car and for each cop car. Entries arrive asynchronously as HUD
        /// bundles finish loading, so lookups made early can find no entry.
        /// </summary>
        private Dictionary<CarView, CopsRaceCarBlood> _allBloodMono = new Dictionary<CarView, CopsRaceCarBlood>();

        /// <summary>
        /// Body capsules of the local car and of all spawned cop cars, resized together on pursuit
        /// start and exit.
        /// </summary>
        private List<CapsuleCollider> _bodyColliders = new List<CapsuleCollider>();

        private CopsRaceExpUpdaterCollection _updatersCollection = new CopsRaceExpUpdaterCollection();
        private CopsRaceCarWantedLevel _wantedLevel = new CopsRaceCarWantedLevel();

        private CopsCarAIControllerManager _copCarsManager = new CopsCarAIControllerManager();

        /// <summary>
        /// Latest movement packet per player id, overwritten on every receipt. It is used to snap
        /// finished remote cars into place and to poll their translate flag.
        /// </summary>
        private Dictionary<uint, MovementData> _playersLastMoveData = new Dictionary<uint, MovementData>();

        /// <summary>
        /// Instance ids of cop skills toggled on the local car and not yet applied to it. When a
        /// skill breaks while its id is still here, the player avoided it and gets the avoid tip.
        /// </summary>
        private HashSet<ushort> _copSkillInstanceIds = new HashSet<ushort>();
        private HashSet<RaceItemBase> _copToggleSkills = new HashSet<RaceItemBase>();

        /// <summary>
        /// End lines of the current pursuit group. BuildEndLine's callback replaces this list, and
        /// crossing an End line clears it.
        /// </summary>
        private List<CopsLineMono> _lineEndMonos = new List<CopsLineMono>();

        /// <summary>
        /// For each Po line, maps a wanted level to the roadblock objects for that level. All of
        /// them stay hidden until ShowBlocks reveals the set for the current level.
        /// </summary>
        private Dictionary<CopsLineMono, Dictionary<int, List<GameObject>>> _copLineBlocks = new Dictionary<CopsLineMono, Dictionary<int, List<GameObject>>>();

        /// <summary>
        /// Music volume and motion-blur setting as they were when the manager was built, so
        /// OnExitRoom can undo the changes made in PreCountdown.
        /// </summary>
        float _bgmVolume = 1.0f;
        bool _blurOn;
        int _logosCount;
        int _playerCarLogoId;
        /// <summary>
        /// Settlement logo data filled by OnRecvCarLogos and passed on to the settlement view in
        /// ShowPlatFormOver.
        /// </summary>
        List<int> _carLogos;
        List<string> _logosPlayerNames;

        /// <summary>
        /// Captures the global volume and blur setting before PreCountdown halves the one and
        /// disables the other.
        /// </summary>
        public CopsSpeedRaceManager() : base()
        {
            _bgmVolume = Singleton<GlobalManager>.Instance.GlobalBackground.volume;
            _blurOn = Singleton<GlobalData>.Instance.GameSettings.isMotionBlurOn;
        }

        protected override void PreloadRaceAudio()
        {
            audioManager = new RaceAudioManager(true);
        }

        protected override int MinPlayerCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Calls base init first, then loads item parameters from the table, prepares the block
        /// builder and mission config, and finally hooks movement packets into
        /// _playersLastMoveData.
        /// </summary>
        public override void Init(AbstractView view)
        {
            base.Init(view);
            initItemFactor();

            Singleton<CopsBlockBuilder>.Instance.Init();
            CopsRaceMissionConfig.InitFromCommonConfig(CopsRaceCommonConfig.AllCommonConfigs);           
            receiver.OnRecvMoveAsyncData = OnRecvMoveAsyncData;            
        }

        /// <summary>
        /// Returns the base delay unchanged. The start tip is only scheduled here and appears
        /// later, through a delayed call.
        /// </summary>
        public override float PreCameraNavigation()
        {
            float preDelayTime = base.PreCameraNavigation();
            PlayStartTip();
            return preDelayTime;
        }

        /// <summary>
        /// For the local car, switches line-end effects to the lines that match the new lap count.
        /// Head-to-head display is turned off for any car's lap finish.
        /// </summary>
        public override void OnLapFinish(CarState state)
        {
            base.OnLapFinish(state);
            if (state.view == GameData.SelfCar)
            {
                OnCheckLineEndMonos();
            }
            _raceCommonTip.EnableAgainst = false;
        }
        
        /// <summary>
        /// Delays the start-tip prefab so it appears near the end of the path's start animations.
        /// The delay is the sum of all clip lengths minus 2.5 seconds, clamped at zero.
        /// </summary>
        protected void PlayStartTip()
        {
            float animationDelayTime = 0f;
            var animList = RacePathManager.ActiveInstance.StartAnim;
            if (animList != null && animList.Length > 0)
            {
                for (int i = 0; i < animList.Length; i++)
                {
                    animationDelayTime += animList[i].length;
                }
            }

            // Example: clips of 2 s and 3 s sum to 5, so 5 - 3.5 + 1 = 2.5 s. A total of 2 s gives
            // -0.5, which clamps to 0 and shows the tip at once.
            float animTime = (animationDelayTime - 3.5f + 1f) > 0 ? (animationDelayTime - 3.5f + 1f) : 0f;

            view.CallDelay(() =>
            {
                Singleton<ResourcesManager>.Instance.CreatBase(COPS_RACE_START_TIP_NAME, (bg, data) => { bg.BaseObjectInstantiate(); }, null, true, true, true, false, false);
            }, animTime);
        }

        /// <summary>
        /// Registers table parameters for every race item with RaceItemFactory. Enum.Parse throws
        /// ArgumentException for a Type string that names no RaceItemId member, which ends the loop
        /// at that row.
        /// </summary>
        protected void initItemFactor()
        {
            List<RaceItemParametersCfg> cfgs = TableReader.GetInfos<RaceItemParametersCfg>();
            for (int i = 0; i < cfgs.Count; i++)
            {
                RaceItemParametersCfg cfg = cfgs[i];
                RaceItemParameters param = new RaceItemParameters();
                param.ID = (RaceItemId)(System.Enum.Parse(typeof(RaceItemId), cfg.Type));
                param.LifeTime = cfg.CoupleLifeTime;
                param.AffectedTime = cfg.CoupleAffectedTime;
                param.Params = cfg.CoupleParams;
                RaceItemFactory.SetItemParameters(param.ID, param);
            }
        }

        /// <summary>
        /// Loads the HUD bundle asynchronously, instantiates it, and binds it to the car with a
        /// 1-unit upward offset and the current view camera. The callback runs only after loading,
        /// so callers register the HUD there.
        /// </summary>
        private void LoadBloodHud(CarView car, int blood, Action<CarView, CopsRaceCarBlood> callback = null)
        {
            AssetBundleLoader.AsyncLoadMainAsset<UnityEngine.Object>(
                CopsRaceCarBlood.BUNDLE_NAME,
                (obj, userData) =>
                {
                    GameObject bhObj = UnityEngine.Object.Instantiate(obj) as GameObject;
                    CopsRaceCarBlood bloodHud = bhObj.GetComponent<CopsRaceCarBlood>();
                    bloodHud.Init(car, blood, new Vector3(0f, 1.0f, 0f), CameraController.Current.ViewCamera);
                    if (callback != null)
                    {
                        callback(car, bloodHud);
                    }
                });
        }

        /// <summary>
        /// Takes the first CapsuleCollider among the car's children as its body collider. Default
        /// dimensions are recorded only while they are still unset, so later cars do not overwrite
        /// them.
        /// </summary>
        private void GetBodyCollider(CarView car)
        {
            CapsuleCollider bodyCollider = car.gameObject.GetComponentInChildren<CapsuleCollider>();
            if (null != bodyCollider)
            {
                _bodyColliders.Add(bodyCollider);
                if(_defaultCapsuleH == 0f)
                {
                    _defaultCapsuleH = bodyCollider.height;
                }
                if(_defaultCapsuleR == 0f)
                {
                    _defaultCapsuleR = bodyCollider.radius;
                }
            }
        }

        /// <summary>
        /// Applies one size to every tracked capsule: the local car's and those of all cop cars.
        /// </summary>
        private void ResizeBodyColliders(float height, float radius)
        {
            for(int i = 0; i < _bodyColliders.Count; i++)
            {
                _bodyColliders[i].height = height;
                _bodyColliders[i].radius = radius;
            }
        }

        /// <summary>
        /// Answers whether an AI-triggered contact may go ahead. When the other car has a cop AI
        /// controller in its parent chain, the answer comes from the obstacle config's space check
        /// for CopsCarItem. Any other car is always allowed.
        /// </summary>
        private bool OnCarTriggerAIChecker(CarState selfState, CarState otherState)
        {
            var copCarAI = otherState.view.GetComponentInParent<CopsCarAIController>();
            if (null != copCarAI)
            {
                return CopsRaceObstacleConfig.CheckSpaceById(RaceItemId.CopsCarItem);
            }
            return true;
        }

        /// <summary>
        /// Damages both cars by the same configured CopsCarItem amount, but only during Pursuit and
        /// only against a live cop AI car. A car without a HUD entry simply takes no damage before
        /// the cop manager is told of the hit.
        /// </summary>
        private void OnHitCar(CarState selfState, CarState otherState)
        {
            var ctrl = otherState.view.gameObject.GetComponent<CopsCarAIController>();
            if (_status.LineState == CopsLineState.Pursuit &&
                otherState.view.CarPlayerType == PlayerType.AI_CAR &&
                null != ctrl &&
                ctrl.CarStatus != CopCarStatus.Destroy)
            {
                float hurt = CopsRaceObstacleConfig.GetHurtById(RaceItemId.CopsCarItem);
                if(_allBloodMono.ContainsKey(selfState.view)){
                    _allBloodMono[selfState.view].LostBlood(hurt);
                }
                if(_allBloodMono.ContainsKey(otherState.view)){
                    _allBloodMono[otherState.view].LostBlood(hurt);
                }
                _copCarsManager.OnHitCar(otherState.view);
            }
            
        }

        /// <summary>
        /// Wires up only the local car. Each callback is removed before it is added, so a repeated
        /// load does not double-subscribe. Then the exp updaters, wanted-level callbacks, health
        /// HUD, line triggers, Po-line roadblocks and mission triggers are set up.
        /// </summary>
        public override void OnCarLoadFinish(CarView car)
        {
            base.OnCarLoadFinish(car);

            if (car.CarPlayerType == PlayerType.SELF_CAR)
            {
                car.OnTriggerBegin -= OnTriggerCopsBlock;
                car.OnTriggerBegin += OnTriggerCopsBlock;
                car.carState.CallBacks.OnHitCar -= OnHitCar;
                car.carState.CallBacks.OnHitCar += OnHitCar;
                car.crasherController.CheckTriggerByAI = OnCarTriggerAIChecker;
                GetBodyCollider(car);
                _updatersCollection.CreateExpUpdaters(car, OnUpdateExp);

                // Resets experience before hooking the callbacks, so a reload starts at the base
                // wanted level.
                _wantedLevel.ClearExp();
                _wantedLevel.OnLevelUp = OnWantedLevelUp;
                _wantedLevel.OnLevelChanged = OnWantedLevelChanged;

                LoadBloodHud(
                    car,
                    CopsRaceCarConfig.GetPlayerHP(),
                    (selfCar, blood) =>
                    {
                        blood.OnCarDestroyed = OnCarDestroyed;
                        blood.OnFirstHurted = OnFirstHurted;
                        _allBloodMono.Add(selfCar, blood);
                        _allBloodMono[selfCar].gameObject.SetActive(false);
                    });

                // Roadblocks are built only for Po lines, because those are the lines whose
                // crossing reveals them in ShowBlocks.
                Singleton<CopsBlockBuilder>.Instance.BuildLines(car, GameData.Map.pathName, (lst) =>
                {
                    for (int i = 0; i < lst.Count; i++)
                    {
                        CopsLineMono lineMono = lst[i];
                        if (null != lineMono && lineMono.Type == CopsLineType.Po)
                        {
                            Singleton<CopsBlockBuilder>.Instance.BuildBlocks(
                                GameData.SelfCar,
                                GameData.Map.pathName,
                                lineMono.ID,
                                blocksDict => 
                                {
                                    // Block registration runs as a coroutine so the objects are
                                    // grouped and hidden over several frames.
                                    view.StartCoroutine(AsyncInitBlocksList(lineMono, blocksDict));
                                });
                        }
                    }
                });

                Singleton<CopsBlockBuilder>.Instance.BuildMissions(car, GameData.Map.pathName);
            }
        }

        /// <summary>
        /// Groups one Po line's block objects by wanted level, from 1 up to MAX_LEVEL. A block
        /// whose data lists levels 1 and 3 has its objects stored under both keys. Every object is
        /// deactivated, and the coroutine yields one frame after each level's batch.
        /// </summary>
        private IEnumerator AsyncInitBlocksList(CopsLineMono lineMono, Dictionary<CopsBlockData, List<GameObject>> blocksDict)
        {
            if(blocksDict != null && blocksDict.Count > 0)
            {
                if(!_copLineBlocks.ContainsKey(lineMono))
                {
                    _copLineBlocks.Add(lineMono, new Dictionary<int, List<GameObject>>());
                }

                List<CopsBlockData> blockDatas = new List<CopsBlockData>(blocksDict.Keys);

                for (int i = 0; i < blockDatas.Count; i++)
                {
                    CopsBlockData data = blockDatas[i];
                    if (null != data && blocksDict[data] != null)
                    {
                        for (int level = 1; level <= CopsRaceCarWantedLevel.MAX_LEVEL; level++)
                        {
                            if (data.Levels.Contains(level))
                            {
                                List<GameObject> blocks = blocksDict[data];
                                for (int j = 0; j < blocks.Count; j++)
                                {
                                    if(!_copLineBlocks[lineMono].ContainsKey(level))
                                    {
                                        _copLineBlocks[lineMono].Add(level, new List<GameObject>());
                                    }
                                    _copLineBlocks[lineMono][level].Add(blocks[j]);
                                    blocks[j].SetActive(false);
                                }
                                yield return null;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the starting wanted level and hooks the logo callback before the countdown. It
        /// also fills the cop-car tip sorted by level and gives the exp updaters a way to ask
        /// whether any cop car is running.
        /// </summary>
        public override void PreCountdown()
        {
            base.PreCountdown();
            SendWantedLevelUpdate(_wantedLevel.Level);
            Singleton<CopsViewModel>.Instance.callbackReceiveSelectedCarLogos = OnRecvCarLogos;
            _raceCommonTip.InitCopCarsTip(_copCarsManager.CopCarsSortByLevel);
            CopsRaceExpUpdaterCollection.CopCarsRunningChecker = _copCarsManager.HasCopCarRunning;
            // Halves the current volume, for example 0.8 to 0.4. OnExitRoom puts back the value
            // saved in the constructor, not twice this one.
            Singleton<GlobalManager>.Instance.GlobalBackground.volume *= 0.5f;
            Singleton<GlobalData>.Instance.GameSettings.isMotionBlurOn = false;
        }

        /// <summary>
        /// Item use is ignored while the repair display is active.
        /// </summary>
        protected override void onItemClick(int index)
        {
            if (_raceCommonTip.Repairing)
                return;
            base.onItemClick(index);
        }

        /// <summary>
        /// Nothing cop-specific runs before the start countdown. Cop AI is stepped only while in
        /// Pursuit, so cop cars freeze in place outside a chase.
        /// </summary>
        protected override void update()
        {
            base.update();
            if (GameState.Status < RaceStatus.START_REVERT_COUNT)
            {
                return;
            }

            _updatersCollection.OnUpdate();

            if(_status.LineState == CopsLineState.Pursuit)
            {
                _copCarsManager.Update();
            }
        }

        /// <summary>
        /// Unhooks the local car's cop callbacks before the base stops the cars, mirroring the
        /// hook-up done in OnCarLoadFinish.
        /// </summary>
        public override void StopAllCar()
        {
            if (GameData.SelfCar != null && GameData.SelfCar.CarPlayerType == PlayerType.SELF_CAR)
            {
                GameData.SelfCar.OnTriggerBegin -= OnTriggerCopsBlock;
                GameData.SelfCar.carState.CallBacks.OnHitCar -= OnHitCar;
                GameData.SelfCar.crasherController.CheckTriggerByAI = null;
            }
            base.StopAllCar();
        }

        /// <summary>
        /// Deals configured damage only while the local car still has health. A cop skill that
        /// lands has its instance id dropped, so its later break is not counted as avoided.
        /// </summary>
        protected void OnItemAffect(RaceItemId id, object itemObj)
        {
            PassiveTrigger passiveCop = itemObj as PassiveTrigger;
            if (_allBloodMono[GameData.SelfCar].Blood > 0f)
            {
                _allBloodMono[GameData.SelfCar].LostBlood(CopsRaceObstacleConfig.GetHurtById(id));
            }

            if (IsCopsCarSkill(id))
            {
                if (passiveCop != null && _copSkillInstanceIds.Contains(passiveCop.InstanceId))
                {
                    _copSkillInstanceIds.Remove(passiveCop.InstanceId);
                }
            }
        }

        /// <summary>
        /// Records a cop skill that became active against the local car: its id for the avoid check
        /// and the item itself for BreakCopSkills.
        /// </summary>
        protected void OnItemToggle(RaceItemId id, object itemObj)
        {
            RaceItemBase toggleObj = itemObj as RaceItemBase;
            if (IsCopsCarSkill(id) && toggleObj != null)
            {
                _copSkillInstanceIds.Add(toggleObj.InstanceId);
                _copToggleSkills.Add(toggleObj);
            }
        }

        /// <summary>
        /// When the id is still pending at break time, the skill never landed, so the avoid tip is
        /// shown. The item is removed from the toggle set whether or not it landed.
        /// </summary>
        protected void OnItemBreak(RaceItemId id, object itemObj)
        {
            RaceItemBase toggleObj = itemObj as RaceItemBase;
            if (IsCopsCarSkill(id) && toggleObj != null)
            {
                if (_copSkillInstanceIds.Contains(toggleObj.InstanceId))
                {
                    _copSkillInstanceIds.Remove(toggleObj.InstanceId);
                    _alarmTip.ShowAvoidSkillTip();
                }

                if (_copToggleSkills.Contains(toggleObj))
                {
                    _copToggleSkills.Remove(toggleObj);
                }
            }
        }

        /// <summary>
        /// Cancels the item's destroy-and-affect when the local car is already at zero health or
        /// the obstacle config reports no space for this id. Otherwise the cop cars' cooldown for
        /// this item id is updated.
        /// </summary>
        protected void OnItemCheck(RaceItemId id, object itemObj)
        {
            if (_allBloodMono[GameData.SelfCar].Blood <= 0f || !CopsRaceObstacleConfig.CheckSpaceById(id))
            {
                CopsBaseTrigger cop = (CopsBaseTrigger)itemObj;
                cop.WillDestroyAndAffect = false;
            }
            else
            {
                CopsCarAIController.UpdateCDTime(id);
            }
        }

        /// <summary>
        /// Cop cars subscribe to this handler too, when they are instantiated. For the local car,
        /// cop items and skills are passed on by callback type. For any other car, the check phase
        /// of a cop item is always cancelled, so cop items and skills have no effect on other cars.
        /// </summary>
        protected override void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, object o)
        {
            base.onAffectByItem(id, car, type, o);
            if (car == GameData.SelfCar.carState)
            {
                if (IsCopsRaceItem(id) || IsCopsCarSkill(id))
                {
                    if (type == ItemCallbackType.IsCheck)
                    {
                        OnItemCheck(id, o);
                    }
                    else if (type == ItemCallbackType.IsAffect)
                    {
                        OnItemAffect(id, o);
                    }
                    else if (type == ItemCallbackType.IsToggle)
                    {
                        OnItemToggle(id, o);
                    }
                    else if (type == ItemCallbackType.IsBreak)
                    {
                        OnItemBreak(id, o);
                    }
                }
            }
            else
            {
                if (IsCopsRaceItem(id) || IsCopsCarSkill(id))
                {
                    if (type == ItemCallbackType.IsCheck)
                    {
                        CopsBaseTrigger cop = (CopsBaseTrigger)o;
                        cop.WillDestroyAndAffect = false;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the mission, common and alarm tips asynchronously. Each one is stored and hidden
        /// as soon as it arrives.
        /// </summary>
        public override void UILoaded()
        {
            base.UILoaded();
            CopsSpeedRaceMissionTip.LoadMissionTip(uiManager.RaceCamera, (missionTip) =>
            {
                _missionTip = missionTip;
                _missionTip.SetMissionTipActive(false);
                _missionTip.SetMissionStatusActive(false);
            });

            CopsSpeedRaceCommonTip.LoadWantedLevelTip(uiManager.RaceCamera, (wantedLevelTip) =>
            {
                _raceCommonTip = wantedLevelTip;
                _raceCommonTip.SetTipsActive(false);
                _raceCommonTip.SetLevel(_wantedLevel.Level);
                // Showing the top cop tips hides the pet skill UI.
                _raceCommonTip.callbackShowCopTopTips = () =>
                {
                    SetPetSkillUIActive(false, -1);
                };
            });

            CopsSpeedRaceAlarmTip.LoadAlarmTip2D(uiManager.RaceCamera, (tip) =>
            {
                _alarmTip = tip;
                _alarmTip.gameObject.SetActive(false);
            });
        }

        public override void UpdateRank()
        {
            base.UpdateRank();
            // Mirrors the local car's rank into the cop tip after the base recomputes ranks.
            _raceCommonTip.UpdateSelfCarRank(GameData.SelfCar.carState.Rank);
        }

        /// <summary>
        /// Roadside obstacle items that belong to this race mode.
        /// </summary>
        protected bool IsCopsRaceItem(RaceItemId id)
        {
            return id == RaceItemId.BigRectItem ||
                id == RaceItemId.SmallRectItem ||
                id == RaceItemId.TaperItem ||
                id == RaceItemId.SpikeStripItem;
        }

        /// <summary>
        /// Skills cast by cop cars. Only these are tracked for the avoid tip and broken on
        /// slowdown.
        /// </summary>
        protected bool IsCopsCarSkill(RaceItemId id)
        {
            return id == RaceItemId.ChaseAttack ||
                id == RaceItemId.CopterAttack;
        }

        /// <summary>
        /// A level-up adds newly eligible cop cars to the chase; that call does nothing outside
        /// Pursuit. The backup audio plays in every state.
        /// </summary>
        protected void OnWantedLevelUp(int level)
        {
            CopCarsStartChase();
            PlayExAudio(WantedLevelUpTipAudioName);
        }

        /// <summary>
        /// Shows the size of the jump. From PreLevel 1 to level 3 the tip shows +2. The new level
        /// is also sent to the server.
        /// </summary>
        protected void OnWantedLevelChanged(int level)
        {
            _raceCommonTip.ShowLevelAdd(_wantedLevel.Level, level - _wantedLevel.PreLevel);
            SendWantedLevelUpdate(level);
        }

        /// <summary>
        /// Only experience earned by the local car raises its wanted level.
        /// </summary>
        protected void OnUpdateExp(CarView car, float exp)
        {
            if (car == GameData.SelfCar)
            {
                _wantedLevel.AddExp(exp);
            }
        }

        /// <summary>
        /// For the local car: reports the destruction to the server and tells the updaters. After
        /// the destroy tip finishes, the repair display starts and the destroyed animation plays
        /// with an argument of 4.
        /// </summary>
        protected void OnCarDestroyed(CarView car)
        {
            if (car == GameData.SelfCar)
            {
                SendPlayerCarDestroyed();
                _updatersCollection.OnCarDestroyed();

                _raceCommonTip.ShowDestroy(() =>
                {
                    _raceCommonTip.ShowRepair();
                    view.StartCoroutine(CopsCarAIController.PlayCarDestroyedAnimation(car, 4));
                });
            }
        }

        /// <summary>
        /// Plays the first-hurt tip and audio for the local car only.
        /// </summary>
        protected void OnFirstHurted(CarView car)
        {
            if (car == GameData.SelfCar)
            {
                _alarmTip.ShowFirstHurtTip();
                PlayExAudio(FirstHurtTipAudioName);
            }
        }

        /// <summary>
        /// Reacts only to AI cars other than the local car: updates the exp updaters and shows the
        /// cop-destroyed tip.
        /// </summary>
        protected void OnCopCarDestroyed(CarView car)
        {
            if (car != GameData.SelfCar && car.CarPlayerType == PlayerType.AI_CAR)
            {
                _updatersCollection.OnCopCarDestroyed();
                _alarmTip.ShowCopCarDestroyedTip();
            }
        }


        /// <summary>
        /// Handles another player reaching the finish. The first such report while racing moves the
        /// race into the end countdown. Remote cars then get special handling, AI cars are only
        /// marked as finished, and any known car other than the local one triggers resultWarning.
        /// </summary>
        public override void OnRevOtherReachEnd(uint other)
        {
            if (view == null)
            {
                return;
            }

            if (!allLoaded)
            {
                onLargeDelay();
                return;
            }

            if (!GameState.ReachEnd && GameState.Status == RaceStatus.RACING)
            {
                GameState.Status = RaceStatus.END_REVERT_COUNT;
                PostCountdown();
            }

            if (other != GameData.SelfCar.PlayerInfo.PlayerId && GameData.AllPlayers.ContainsKey(other))
            {
                CarView car = GameData.AllPlayers[other].view;

                if (car.CarPlayerType == PlayerType.OTHER_CAR)
                {
                    BoxCollider[] boxColliders = car.GetComponentsInChildren<BoxCollider>();
                    for (int i = 0; i < boxColliders.Length; i++)
                    {
                        // Moves every box collider of the finished remote car to the Default
                        // layer.
                        boxColliders[i].gameObject.layer = LayerMask.NameToLayer("Default");
                    }

                    car.carState.ReachedEnd = true;

                    if (car.gameObject.activeSelf)
                    {
                        // A visible car stops moving after 0.5 s. A hidden one is shown again
                        // along with its map marker and handed to WaitForSyncMoveQueueEmpty.
                        car.CallDelay(car.DisableMovement, 0.5f);
                    }
                    else
                    {
                        car.gameObject.SetActive(true);
                        car.MapMarkController.gameObject.SetActive(true);
                        view.StartCoroutine(WaitForSyncMoveQueueEmpty(car));
                    }
                }
                else if (car.CarPlayerType == PlayerType.AI_CAR)
                {
                    car.carState.ReachedEnd = true;
                }

                resultWarning();
            }
        }

        public override void OnExitRoom()
        {
            base.OnExitRoom();
            Singleton<CopsBlockBuilder>.Instance.ReleaseAll();
            _updatersCollection.ReleaseExpUpdaters();
            Singleton<GlobalManager>.Instance.GlobalBackground.volume = _bgmVolume;
            Singleton<GlobalData>.Instance.GameSettings.isMotionBlurOn = _blurOn;
        }

        /// <summary>
        /// When the performance scale is positive, limits how far Item-layer objects are drawn. For
        /// example, a far clip of 1000 and a scale of 0.3 give 300. The array is read, changed and
        /// assigned back, because Unity applies layerCullDistances only on assignment.
        /// </summary>
        public override void RestoreCameraParam()
        {
            base.RestoreCameraParam();

            //cut item layer
            if (Singleton<PerformanceLevelManager>.Instance.CopsItemLayerCullScale > 0)
            {
                float[] cullDistances = CameraController.Current.ViewCamera.layerCullDistances;
                var itemLayer = LayerMask.NameToLayer("Item");
                cullDistances[itemLayer] = RacePathManager.ActiveInstance.CameraFarClip * Singleton<PerformanceLevelManager>.Instance.CopsItemLayerCullScale;
                CameraController.Current.ViewCamera.layerCullDistances = cullDistances;
            }
        }

        /// <summary>
        /// Runs once, not as a loop. For a visible remote car that has finished, it clears the
        /// pending sync moves. If sync is active and the queue is empty, it stops movement, waits
        /// one frame, and snaps the car to the last received position and rotation.
        /// </summary>
        private IEnumerator WaitForSyncMoveQueueEmpty(CarView car)
        {
            if (null != car &&
                PlayerType.SELF_CAR != car.CarPlayerType &&
                PlayerType.OTHER_CAR == car.CarPlayerType &&
                car.carState.ReachedEnd &&
                car.gameObject.activeSelf)
            {               
                car.SyncController.ClearSyncMoveQueue();
                if (car.SyncController.Active && car.GetSyncMoveQueueCount() <= 0)
                {
                    car.DisableMovement();
                    yield return null;
                    uint playerId = car.PlayerInfo.PlayerId;
                    if (_playersLastMoveData.ContainsKey(playerId) && null != _playersLastMoveData[playerId])
                    {
                        MovementData md = _playersLastMoveData[playerId];
                        car.transform.position = md.Position;
                        car.transform.rotation = md.Rotation;
                    }
                }
                else
                {
                    yield return null;
                }
            }
        }

        #region instantiate cop cars

        /// <summary>
        /// Gives cop AI cars their engine clip from the race audio cache, or null when the clip is
        /// not cached.
        /// </summary>
        private AudioClip GetCopsCarAudio()
        {
            AudioClip clip = null;
            if (null != _raceAudioCache && _raceAudioCache.ContainsKey(CopsCarAIController.CarAudioName))
            {
                clip = _raceAudioCache[CopsCarAIController.CarAudioName] as AudioClip;
            }
            else if (!_raceAudioCache.ContainsKey(CopsCarAIController.CarAudioName))
            {
                D.LogError("do not contain cops car audio clip, name=" + CopsCarAIController.CarAudioName);
            }
            return clip;
        }

        /// <summary>
        /// Builds one cop car for each entry of each level in the config, all from the same loaded
        /// car asset. Each car copies the local player's current car parameters and model, is set
        /// as an AI car that ignores item boxes, and gets a cop controller initialised against the
        /// local car. The cars are sorted by level once all are built.
        /// </summary>
        public void InstantiateCopCars(UnityEngine.Object car)
        {
            _copCarsManager.ClearCars();
            CopsCarAIController.ClearTraceIdHistory();
            Dictionary<int, List<int>> copCarLevels = CopsRaceCarConfig.GetCopCarLevels();

            foreach (var levelInfo in copCarLevels)
            {
                for (int tmpIndex = 0; tmpIndex < levelInfo.Value.Count; tmpIndex++)
                {
                    CarViewHolder holder = car as CarViewHolder;
                    GameObject copCarViewObj = UnityEngine.Object.Instantiate(holder.CarObject) as GameObject;
                    CarViewData viewData = CarViewData.CreateFromJson(holder.CarData);
                    // The view data is registered under the asset name on each pass, before the
                    // object is renamed.
                    CarViewDataManager.AddData(car.name, viewData);
                    copCarViewObj.name = car.name;
                    CarView copCarView = copCarViewObj.AddComponent<CarView>();
                    // The final name combines the level key and the entry value, for example
                    // CopCar_2_5.
                    copCarViewObj.name = string.Format("CopCar_{0}_{1}", levelInfo.Key, levelInfo.Value[tmpIndex]);
                    copCarView.enabled = true;
                    SetCarParams(copCarView, Singleton<GlobalData>.Instance.PlayerInfo.currentCar);
                    copCarView.carModel.Set(GameData.SelfCar.carModel);
                    copCarView.CarPlayerType = PlayerType.AI_CAR;
                    copCarView.SetIgnoreItemBox(true);
                    copCarView.Controller.ResizeBoxCollider();
                    // Routes items hitting this cop car into onAffectByItem, whose other-car
                    // branch cancels cop items.
                    copCarView.carState.CallBacks.OnAffectedByItem += onAffectByItem;
                    GetBodyCollider(copCarView);
                    var copCarAI = copCarViewObj.AddComponent<CopsCarAIController>();
                    copCarAI.GetCarAudioClip = GetCopsCarAudio;
                    copCarAI.Init(GameData.SelfCar, levelInfo.Key, levelInfo.Value[tmpIndex], GameData.Map.mapId, GameData.Map.mapLap);
                    _copCarsManager.AddLevelCarList(copCarAI);

                    // Health comes from the config for this level and entry. The HUD is linked to
                    // the controller and registered once it loads.
                    LoadBloodHud(copCarView, CopsRaceCarConfig.GetCopCarHP(levelInfo.Key, levelInfo.Value[tmpIndex]), (carView, blood) =>
                    {
                        blood.OnCarDestroyed = OnCopCarDestroyed;
                        copCarAI.CarBlood = blood;
                        _allBloodMono.Add(carView, blood);
                    });
                }

            }
            _copCarsManager.SortByLevel();
            _copCarsManager.UsedSkillCallback = OnCopCarUseSkill;
        }

        #endregion

        #region lucky race related

        /// <summary>
        /// Tests the bit with value 64 in the packet's EfState field.
        /// </summary>
        protected bool IsInTranslate(MovementData md)
        {
            return (md.EfState & 64) != 0;
        }

        /// <summary>
        /// Plays a named clip once on the extra audio source. A name missing from the cache is
        /// logged, and empty names are ignored.
        /// </summary>
        protected void PlayExAudio(string audioName)
        {
            if (!audioName.IsNullOrEmpty() && null != exAudio && _raceAudioCache.ContainsKey(audioName))
            {
                exAudio.clip = _raceAudioCache[audioName] as AudioClip;
                exAudio.loop = false;
                exAudio.Play();
            }
            else if (!_raceAudioCache.ContainsKey(audioName) && !audioName.IsNullOrEmpty())
            {
                D.LogError("do not contain audio source, name=" + audioName);
            }
        }

        /// <summary>
        /// Shows or hides every car except the local one. For AI cars only the model is toggled. A
        /// remote car in the middle of a translate waits for it to end before its visibility
        /// changes. Map markers switch at once in every case.
        /// </summary>
        protected void SetOtherCarsActive(bool value)
        {
            for (int i = 0; i < GameData.Rank.Count; i++)
            {
                CarView car = GameData.Rank[i];
                if (null != car && car.CarPlayerType != PlayerType.SELF_CAR)
                {
                    if(car.CarPlayerType == PlayerType.AI_CAR)
                    {
                        CopsCarAIController.SetCarModelActive(car.gameObject, value);
                    }
                    else if (value)
                    {
                        if (_playersLastMoveData.ContainsKey(car.PlayerInfo.PlayerId) && IsInTranslate(_playersLastMoveData[car.PlayerInfo.PlayerId]))
                        {
                            view.StartCoroutine(WaitForTranslateEndShow(car));
                        }
                        else
                        {
                            car.gameObject.SetActive(value);
                        }
                    }
                    else
                    {
                        if (car.carState.ApplyingSpecialType == SpecialType.Translate)
                        {
                            view.StartCoroutine(WaitForTranslateEndHide(car));
                        }
                        else
                        {
                            car.gameObject.SetActive(value);
                        }
                    }
                    car.MapMarkController.gameObject.SetActive(value);
                }
            }
        }

        /// <summary>
        /// Polls every frame until the car's special type is no longer Translate, then hides it.
        /// </summary>
        protected IEnumerator WaitForTranslateEndHide(CarView car)
        {
            while (car.carState.ApplyingSpecialType == SpecialType.Translate)
            {
                yield return null;
            }
            car.gameObject.SetActive(false);
        }

        /// <summary>
        /// Polls the latest received packet every frame until its translate bit clears, then shows
        /// the car.
        /// </summary>
        protected IEnumerator WaitForTranslateEndShow(CarView car)
        {
            while (IsInTranslate(_playersLastMoveData[car.PlayerInfo.PlayerId]))
            {
                yield return null;
            }
            car.gameObject.SetActive(true);
        }
        #endregion

        #region cops race related

        /// <summary>
        /// Places cop cars for the current wanted level at the given transform, but only during
        /// Alarm. In any other state it only logs.
        /// </summary>
        protected void CopCarsLocate(Transform locateTrans)
        {
            if (_status.LineState == CopsLineState.Alarm)
            {
                _copCarsManager.LocatCopCars(_wantedLevel.Level, locateTrans);
            }
            else
            {
                D.LogError("CopCarsLocate Fail LineState=" + _status.LineState);
            }
        }

        /// <summary>
        /// Called 1 s after pursuit starts. If the state has left Pursuit by then, nothing happens.
        /// Otherwise the cars start running and the tips show the current level.
        /// </summary>
        protected void CopCarsRunning()
        {
            if (_status.LineState == CopsLineState.Pursuit)
            {
                _copCarsManager.RunningCopCars(_wantedLevel.Level);
                _raceCommonTip.SetLevel(_wantedLevel.Level);
                _raceCommonTip.ShowTips();
            }
        }

        /// <summary>
        /// Saves the cars' state for the current level and starts the chase. The new-chaser tip
        /// shows only when StartChase reports true.
        /// </summary>
        protected void CopCarsStartChase()
        {
            if (_status.LineState == CopsLineState.Pursuit)
            {
                _copCarsManager.SaveCarStateInfos(_wantedLevel.Level);
                if (_copCarsManager.StartChase(_wantedLevel.Level))
                {
                    _alarmTip.ShowNewCopCarChaseTip();
                }
            }
        }

        /// <summary>
        /// Ends the chase and hides the cop tips. With the map filter on, the Common filter data is
        /// applied again, or the BravoX filter is disabled if there is none.
        /// </summary>
        protected void CopCarsStopChase()
        {
            _copCarsManager.StopChase();
            _alarmTip.ShowStopChaseTip();
            _raceCommonTip.HideTips();

            if (GlobalConfig.MapColorFilter)
            {
                var commonFilterData = GetBravoXData(BravoXDataType.Common);
                if (null != commonFilterData)
                {
                    InitMapColorFilter(CameraController.Current.ViewCamera.GetComponent<BravoX>(), commonFilterData);
                }
                else
                {
                    CameraController.Current.ViewCamera.GetComponent<BravoX>().enabled = false;
                }
            }
        }

        protected void CopCarsExitPursuitArea()
        {
            _copCarsManager.ExitPursuitArea();
        }

        protected void OnCopCarUseSkill(CopsCarAIController copCar, RaceItemBase item)
        {
            _alarmTip.ShowSkillTip(item.ItemId);
            if (item.ItemId == RaceItemId.CopterAttack)
            {
                PlayExAudio(CopterTipAudioName);
            }
        }

        /// <summary>
        /// Runs on a Start line: resets cop cooldowns, notifies the updaters, turns off
        /// head-to-head display, and switches the camera to the Police color filter.
        /// </summary>
        protected void OnEnterPursuitArea()
        {
            CopsCarAIController.ResetCD();
            _updatersCollection.OnEnterPursuitArea();
            _raceCommonTip.EnableAgainst = false;

            if (GlobalConfig.MapColorFilter && null != CameraController.Current)
            {
                InitMapColorFilter(CameraController.Current.ViewCamera.GetComponent<BravoX>(), GetBravoXData(BravoXDataType.Police));
            }
        }

        /// <summary>
        /// Runs on a Cops line. It enters Pursuit, lets cop cars run at full speed, and records the
        /// distance for the End-line check. It also shows the local health HUD and enlarges all
        /// body capsules. Running starts one second later through CopCarsRunning.
        /// </summary>
        protected void OnStartPursuit()
        {
            _status.LineState = CopsLineState.Pursuit;
            CopsCarAIController.CanCopCarRun = true;
            CopsCarAIController.IsSlowDown = false;
            _status.StartPursuitDistance = GameData.SelfCar.carState.PastDistance;
            _allBloodMono[GameData.SelfCar].gameObject.SetActive(true);
            _copCarsManager.SaveCarStateInfos(_wantedLevel.Level);

            View.CallDelay(CopCarsRunning, 1f);

            ResizeBodyColliders(_newCapsuleH, _newCapsuleR);
        }

        /// <summary>
        /// Runs on a valid End line. It waits until the cops are at least 10 units away, then turns
        /// head-to-head display back on and hides the escape bar.
        /// </summary>
        protected void OnExitPursuitArea()
        {
            CopCarsExitPursuitArea();
            View.StartCoroutine(WaitForExitPursuitArea(10f));
            _raceCommonTip.EnableAgainst = true;
            _raceCommonTip.HideEscapeBar();
        }

        /// <summary>
        /// Runs on a Slow line: slows cop cars and breaks active cop skills. The escape bar then
        /// points at the first end line that matches the current lap.
        /// </summary>
        protected void OnCopCarsSlowDown()
        {
            _updatersCollection.OnExitPursuitArea();
            CopsCarAIController.IsSlowDown = true;
            BreakCopSkills();
            if (null != _lineEndMonos && _lineEndMonos.Count > 0)
            {
                for (int i = 0; i < _lineEndMonos.Count; i++)
                {
                    if (_lineEndMonos[i].IsRightLap(GameData.SelfCar.carState.PastLapCount))
                    {
                        _raceCommonTip.ShowEscapeBar(GameData.SelfCar, _lineEndMonos[i].gameObject);
                        break;
                    }
                }
            }            
        }        

        /// <summary>
        /// Works on a list copy, so any change to the toggle set made during Finish or Break does
        /// not disturb the loop. Copter items are finished and every other item is broken. Both
        /// tracking sets are cleared at the end, so none of these breaks show the avoid tip.
        /// </summary>
        protected void BreakCopSkills()
        {
            if (null != _copToggleSkills && _copToggleSkills.Count > 0)
            {
                List<RaceItemBase> toggleSkills = new List<RaceItemBase>(_copToggleSkills);
                for (int i = 0; i < toggleSkills.Count; i++)
                {
                    if (_copSkillInstanceIds.Contains(toggleSkills[i].InstanceId))
                    {
                        _copSkillInstanceIds.Remove(toggleSkills[i].InstanceId);
                    }

                    if (toggleSkills[i] is RaceCopsCopterItem)
                    {
                        (toggleSkills[i] as RaceCopsCopterItem).Finish();
                    }
                    else
                    {
                        toggleSkills[i].Break();
                    }
                    D.Log("BreakCopSkills " + toggleSkills[i].ItemId);
                }
                _copToggleSkills.Clear();
                _copSkillInstanceIds.Clear();
            }
        }

        /// <summary>
        /// Returns to Normal and stops cop cars from running straight away. It then checks every
        /// 0.1 s until the cops are far enough away, and only then hides the HUD, ends the chase
        /// and restores the capsule size.
        /// </summary>
        protected IEnumerator WaitForExitPursuitArea(float distanceFromCops)
        {
            _updatersCollection.OnExitPursuitArea();
            CopsCarAIController.CanCopCarRun = false;
            _status.LineState = CopsLineState.Normal;
            while (!_copCarsManager.IsCopsFarEnough(distanceFromCops))
            {
                yield return new WaitForSeconds(0.1f);
            }
            _allBloodMono[GameData.SelfCar].gameObject.SetActive(false);
            CopCarsStopChase();
            ResizeBodyColliders(_defaultCapsuleH, _defaultCapsuleR);
        }

        protected void OnAlarm()
        {
            _status.LineState = CopsLineState.Alarm;
        }

        /// <summary>
        /// Turns on effects only for end lines that belong to the current lap, and turns them off
        /// for the rest.
        /// </summary>
        protected void OnCheckLineEndMonos()
        {
            if (null != _lineEndMonos && _lineEndMonos.Count > 0)
            {
                for (int i = 0; i < _lineEndMonos.Count; i++)
                {
                    _lineEndMonos[i].ActiveEffect(_lineEndMonos[i].IsRightLap(GameData.SelfCar.carState.PastLapCount));
                }
            }
        }

        /// <summary>
        /// Only Po lines with registered blocks can reveal them. The set shown is the one for the
        /// wanted level at the moment the line is crossed.
        /// </summary>
        protected void ShowBlocks(CopsLineMono lineMono)
        {
            if (lineMono.Type != CopsLineType.Po)
            {
                return;
            }
            if(_copLineBlocks.ContainsKey(lineMono) && _copLineBlocks[lineMono] != null)
            {
                view.StartCoroutine(AsyncShowBlocks(lineMono, _wantedLevel.Level));
            }       
        }

        /// <summary>
        /// Activates one block per frame and then removes that level's entry, so a second reveal
        /// for the same line and level finds nothing.
        /// </summary>
        protected IEnumerator AsyncShowBlocks(CopsLineMono lineMono, int level)
        {
            for (int i = 0; i < _copLineBlocks[lineMono][level].Count; i++)
            {
                if (null != _copLineBlocks[lineMono][level][i])
                {
                    _copLineBlocks[lineMono][level][i].SetActive(true);
                }
                yield return null;
            }
            _copLineBlocks[lineMono].Remove(level);
        }

        /// <summary>
        /// Acts only on the lap the line belongs to. It shows the line's tip and audio, then
        /// handles the line by type. The trigger object is destroyed afterwards, so each line fires
        /// once.
        /// </summary>
        protected void OnCopsLine(Collider colliderObj)
        {
            CopsLineMono lineMono = colliderObj.gameObject.GetComponent<CopsLineMono>();
            if (lineMono.IsRightLap(GameData.SelfCar.carState.PastLapCount))
            {
                _alarmTip.Show(lineMono.TextID, lineMono.Type == CopsLineType.Start);
                PlayExAudio(lineMono.AudioStr);
                if (lineMono.Type == CopsLineType.Po)
                {
                    ShowBlocks(lineMono);
                    OnAlarm();
                    // Cop cars are placed at the Cops line that shares this Po line's ID.
                    CopCarsLocate(Singleton<CopsBlockBuilder>.Instance.GetLineObj(lineMono.ID, CopsLineType.Cops).transform);
                }
                else if (lineMono.Type == CopsLineType.Start)
                {
                    // The end lines for this group are built asynchronously, and their effects are
                    // refreshed once they exist.
                    Singleton<CopsBlockBuilder>.Instance.BuildEndLine(GameData.SelfCar, GameData.Map.pathName, lineMono.ID, lineMono.GroupID, (lineMonos)=>{
                        _lineEndMonos = lineMonos;
                        OnCheckLineEndMonos();
                    });
                    OnEnterPursuitArea();
                }
                else if (lineMono.Type == CopsLineType.Cops)
                {
                    OnStartPursuit();
                }
                else if (lineMono.Type == CopsLineType.End && _status.IsPursuitEnd(GameData.SelfCar.carState.PastDistance))
                {
                    OnExitPursuitArea();
                    _lineEndMonos.Clear();
                    Singleton<CopsBlockBuilder>.Instance.DestroyBlockArea(GameData.SelfCar, lineMono.ID);
                }
                else if (lineMono.Type == CopsLineType.Slow)
                {
                    OnCopCarsSlowDown();
                }
                else
                {
                    D.LogError("CopsSpeedRaceManager.OnCopsLine 不支持的碰撞体 name=" + colliderObj.name + ", type=" + lineMono.Type);
                }

                if (null != colliderObj)
                {
                    Singleton<CopsBlockBuilder>.Instance.DestroyGameObj(colliderObj.gameObject);
                }
            }
        }        

        /// <summary>
        /// Mission laps are 1-based while PastLapCount counts completed laps. A mission for lap 2
        /// therefore fires when PastLapCount is 1. The mission is chosen at random, and the trigger
        /// is destroyed whether or not the mission has started yet.
        /// </summary>
        protected void OnCopsMissionStart(Collider colliderObj)
        {
            CopsMissionMono missionMono = colliderObj.gameObject.GetComponent<CopsMissionMono>();
            if ((missionMono.Lap - 1) == GameData.SelfCar.carState.PastLapCount)
            {
                CopsRaceMissionBase mission = CopsRaceMissionCreator.CreateMissionRandom();
                mission.Start(GameData.SelfCar, () =>
                {
                    _missions.Add(mission.EndPointCollider, mission);
                });
                Singleton<CopsBlockBuilder>.Instance.DestroyGameObj(missionMono.gameObject);
                _missionTip.SetMissionTipActive(true);
                _missionTip.SetMissionStatusActive(true);
                _missionTip.ShowMissionTip(3f);
                _missionTip.SetMissionStatus(mission);
            }
        }

        /// <summary>
        /// Experience is added whether the mission succeeded or failed. Only a successful mission
        /// is reported to the server.
        /// </summary>
        protected void OnCopsMissionEnd(Collider colliderObj)
        {
            if (null != _missions && _missions.ContainsKey(colliderObj))
            {
                CopsRaceMissionBase mission = _missions[colliderObj];
                _missions.Remove(colliderObj);
                mission.Finish();
                _wantedLevel.AddExp(mission.Exp);
                if (mission.Result)
                {
                    SendMissionComplete(mission.Id);
                }
                _missionTip.SetMissionStatus(mission);
            }
            else
            {
                D.LogError("CopsSpeedRacemanager.OnCopsMissionEnd can not find mission end point obj, name=" + colliderObj.gameObject.name);
            }
        }

        /// <summary>
        /// Only triggers on the block layer count. Their tag then chooses between a cop line, a
        /// mission start and a mission end.
        /// </summary>
        protected void OnTriggerCopsBlock(Collider colliderObj)
        {
            if (colliderObj.gameObject.layer == COPS_BLOCK_LAYER)
            {
                if (colliderObj.gameObject.tag.Equals(COPS_LINE_TAG))
                {
                    OnCopsLine(colliderObj);
                }
                else if (colliderObj.gameObject.tag.Equals(COPS_MISSION_TAG))
                {
                    OnCopsMissionStart(colliderObj);
                }
                else if (colliderObj.gameObject.tag.Equals(COPS_MISSION_END_TAG))
                {
                    OnCopsMissionEnd(colliderObj);
                }
            }
        }
        #endregion

        #region cop race related

        /// <summary>
        /// The base handles the packet first. Here only the cop game-result subtype is used; any
        /// other subtype is logged.
        /// </summary>
        public override void OnRevOther(byte subtype, byte[] data)
        {
            if (null == view)
            {
                return;
            }

            base.OnRevOther(subtype, data);
            switch (subtype)
            {
                case (byte)CopsRaceOtherSubtype.GAME_RESULT:
                    OnRecvCopsRaceResult(new CopsRaceGameResult(data));
                    break;
                default:
                    D.LogWarning("unsupport protocol: " + subtype);
                    break;
            }
        }

        /// <summary>
        /// Finds the local player's rank in the results and opens the settlement view with the
        /// stored logo data. Closing it pops the scene only while still in the common race scene.
        /// </summary>
        protected override void ShowPlatFormOver()
        {
            int rank = GameData.Results.Find(item => item.PlayerId == GameData.SelfCar.PlayerInfo.PlayerId).Rank;
            CopsSettlementViewCtrl.ShowView(_logosCount, _playerCarLogoId, _carLogos, _logosPlayerNames, rank, () =>
                    {
                        if (Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.CommonRace)
                        {
                            Singleton<SceneManager>.Instance.PopScene();
                        }
                    });
            Singleton<CopsViewModel>.Instance.callbackReceiveSelectedCarLogos = null;
        }

        protected void SendMissionComplete(int id)
        {
            // The mission id is narrowed to short for the packet.
            RacePlayerCopsCompleteMission pack = new RacePlayerCopsCompleteMission(GameData.SelfCar.PlayerInfo.PlayerId, (short)id);
            connection.Send(pack.ToArray());
        }

        protected void SendWantedLevelUpdate(int level)
        {
            // The level is narrowed to byte for the packet.
            RacePlayerCopsUpdateWantedLevel pack = new RacePlayerCopsUpdateWantedLevel(GameData.SelfCar.PlayerInfo.PlayerId, (byte)level);
            connection.Send(pack.ToArray());
        }

        protected void SendPlayerCarDestroyed()
        {
            CopsRacePlayerCarDestroyed pack = new CopsRacePlayerCarDestroyed(GameData.SelfCar.PlayerInfo.PlayerId);
            connection.Send(pack.ToArray());
        }

        #region recv

        /// <summary>
        /// Keeps only the newest packet per player. Null packets are ignored.
        /// </summary>
        protected void OnRecvMoveAsyncData(MovementData md)
        {
            if (null != md)
            {
                _playersLastMoveData[md.PlayerId] = md;
            }
        }

        protected void OnRecvCopsRaceResult(CopsRaceGameResult pack)
        {
            D.LogWarning("OnRecvCopsRaceResult On Game Result." + Time.time);
            OnRevGameResult(pack);
        }


        /// <summary>
        /// Stores the settlement data until ShowPlatFormOver reads it.
        /// </summary>
        protected void OnRecvCarLogos(int count, int playerCarLogoId, List<int> carLogos, List<string> playerNames)
        {
            _logosCount = count;
            _playerCarLogoId = playerCarLogoId;
            _carLogos = carLogos;
            _logosPlayerNames = playerNames;
        }

        #endregion
        #endregion
    }
}
