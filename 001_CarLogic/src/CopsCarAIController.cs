/*
 * Drives one police car that chases a target car along a recorded route, keeping its speed
 * relative to the target and firing skills from a configured table. Init loads the car config,
 * picks a route record and builds three distance-band behaviours. Locate parks the car grounded at
 * a spawn point, and Running or StartChase restart the recorded auto-run from a saved copy of the
 * target's track progress. While Running, Update calls UpdateSpeed each frame, which freezes,
 * retunes or restarts the car based on the gap to the target. Skill cooldowns, last-use times,
 * used route ids and the run and slow-down flags are static, so every cop car shares them.
 */
using CarLogic;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopsCarAIController : MonoBehaviour
{
    /// <summary>
    /// Supplies the looping engine clip that PlayCarAudio plays when the chase starts; a null
    /// delegate or a null clip leaves the car silent.
    /// </summary>
    public delegate AudioClip GetCarAudioClipDelegate();

    /// <summary>
    /// Route speed set whenever a route loads or auto-run restarts; UpdateSpeed divides the goal
    /// speed by it, so a goal under 0.23 (ratio below 0.01) freezes the car.
    /// </summary>
    private const float AI_SPEED = 23f;
    private const float AI_SPEED_SCALE = 1f;

    public readonly static string CarAudioName = "policecar";
    /// <summary>
    /// Route ids already handed out by GetTraceIdRandom, so cars spawned together try to take
    /// different recorded routes; ResetCD and ClearTraceIdHistory empty it.
    /// </summary>
    private static HashSet<int> _traceIds = new HashSet<int>();
    /// <summary>
    /// Cooldown in seconds for each skill id, shared by all cop cars; InitBehaviours seeds it from
    /// config and ResetCD restores the base values.
    /// </summary>
    private static Dictionary<RaceItemId, float> _skillsCD = new Dictionary<RaceItemId, float>();
    /// <summary>
    /// Time.time of the last use of each skill id; zero means the skill has not been used yet in
    /// this chase.
    /// </summary>
    private static Dictionary<RaceItemId, float> _lastSkillsTime = new Dictionary<RaceItemId, float>();
    private static Action<CopsCarAIController> _onUpdateCopCarTip = null;
    /// <summary>
    /// Read by WaitAndStartAutoRun; while it is false, a pending restart does nothing and the car
    /// stays paused.
    /// </summary>
    private static bool _canCopCarRun = false;
    /// <summary>
    /// When set, UpdateSpeed ignores the distance bands and holds each car 8 below the target's
    /// speed, and TryUseCarSkill fires nothing.
    /// </summary>
    private static bool _isSlowDown = false;
    private static readonly float _slowDownDeltaVelocity = -8f;
    private CarView _target;
    private CarView _selfView;
    private CopsRaceCarConfigInfo _copConfig;
    private CopsRaceCarBlood _blood;
    private float _stopDistance;
    private float _speedTarget;
    /// <summary>
    /// Target's PastDistance minus this car's, refreshed in UpdateSpeed; a positive value means the
    /// cop is behind.
    /// </summary>
    private float _farFromTarget;
    /// <summary>
    /// True for one second after OnHit; UpdateSpeed keeps the car frozen while it is set.
    /// </summary>
    private bool _hitSlowDown;
    private AudioSource _carSource;
    private CopCarStatus _status;
    private GetCarAudioClipDelegate _getAudioClip;
    /// <summary>
    /// Counts consecutive frames in which the computed speed reached 60; once it passes 20 the
    /// route is restarted.
    /// </summary>
    private int _tooFastTime;

    /// <summary>
    /// Three distance bands built from config; the first band that contains the gap decides speed
    /// and skill, so list order is the priority.
    /// </summary>
    private List<CopsCarAIBehaviour> _behaviours = new List<CopsCarAIBehaviour>();
    /// <summary>
    /// Lerp rate for easing toward the band's goal speed; a band can raise it but never set it
    /// below 1.
    /// </summary>
    private float _speedLerpScale = 2f;
    /// <summary>
    /// Snapshot of the target's track progress and position, filled by SaveCarStateInfo and copied
    /// into this car when auto-run starts, so the cop resumes at the target's place on the route.
    /// </summary>
    private CarStateInfo _carStateInfo = new CarStateInfo();

    public static bool CanCopCarRun { get { return _canCopCarRun; } set { _canCopCarRun = value; } }
    public static bool IsSlowDown { get { return _isSlowDown; } set { _isSlowDown = value; } }
    public static Action<CopsCarAIController> OnUpdateCopCarTip { get { return _onUpdateCopCarTip; } set { _onUpdateCopCarTip = value; } }

    public float FarFromTarget { get { return _farFromTarget; } }
    public CopCarStatus CarStatus { get { return _status; } set { _status = value; } }
    public GetCarAudioClipDelegate GetCarAudioClip { get { return _getAudioClip; } set { _getAudioClip = value; } }

    /// <summary>
    /// Shows or hides the car's visual children, leaving the collider, effect and camera children
    /// named in the check untouched. PlayCarDestroyedAnimation uses it to blink the model and
    /// Locate uses it to reveal the model. For a human-driven CarView it also stops the driver
    /// animation from playing automatically.
    /// </summary>
    public static void SetCarModelActive(GameObject obj, bool value)
    {
        int childCount = obj.transform.GetChildCount();
        for (int i = 0; i < childCount; i++)
        {
            Transform model = obj.transform.GetChild(i);
            if (!model.name.Equals("BodyColliders") && !model.name.Equals("WheelColliders") && !model.name.Equals("yanwu(Clone)") && !model.name.Equals("huohua(Clone)") && !model.name.Equals("shuihua(Clone)") && !model.name.Equals("RaceMainCamera"))
            {
                model.gameObject.SetActive(value);
            }
        }

        CarView cv = obj.GetComponent<CarView>();
        if (null != cv && cv.CarPlayerType == PlayerType.Human)
        {
            Animation anim = cv.transform.FindChild(cv.GetHumanTsfName()).GetComponentInChildren<Animation>();
            if (null != anim && anim.playAutomatically)
            {
                anim.playAutomatically = false;
            }
        }
    }

    /// <summary>
    /// Resets shared skill state for a new chase: each last-use time goes back to zero, the
    /// route-id history is emptied and each cooldown returns to its configured base, undoing any
    /// raise from UpdateCDTime.
    /// </summary>
    public static void ResetCD()
    {
        List<RaceItemId> skills = new List<RaceItemId>(_lastSkillsTime.Keys);
        for (int i = 0; i < skills.Count; ++i)
        {
            _lastSkillsTime[skills[i]] = 0f;
        }

        _traceIds.Clear();

        List<RaceItemId> skillsCD = new List<RaceItemId>(_skillsCD.Keys);
        for (int i = 0; i < skillsCD.Count; ++i)
        {
            _skillsCD[skillsCD[i]] = CopsRaceObstacleConfig.GetSkillCD(skillsCD[i]);
        }
    }

    /// <summary>
    /// Adds the extra cooldown only while the cooldown still equals its base, so repeated calls
    /// raise it once; for example base 10 with add 5 gives 15, and a second call leaves it at 15.
    /// </summary>
    public static void UpdateCDTime(RaceItemId id)
    {
        if (_skillsCD.ContainsKey(id) && _skillsCD[id] == CopsRaceObstacleConfig.GetSkillCD(id))
        {
            _skillsCD[id] += CopsRaceObstacleConfig.GetSkillAddCD(id);
        }
    }

    public static void ClearTraceIdHistory()
    {
        _traceIds.Clear();
    }
    
    public CarView SelfView { get { return _selfView; } }
    public CopsRaceCarBlood CarBlood { get { return _blood; } set { _blood = value; } }
    public CopsRaceCarConfigInfo Config { get { return _copConfig; } }

    /// <summary>
    /// Has to run before Running, StartChase or ReAutoRun restart auto-run, because
    /// WaitAndStartAutoRun copies these values into this car.
    /// </summary>
    public void SaveCarStateInfo()
    {
        _carStateInfo.PastLapCount = _target.carState.PastLapCount;
        _carStateInfo.PastDistance = _target.carState.PastDistance;
        _carStateInfo.CurNode = _target.carState.CurNode;
        _carStateInfo.ClosestNode = _target.carState.ClosestNode;
        _carStateInfo.LastCorrectNode = _target.carState.LastCorrectNode;
        _carStateInfo.LapPastDistance = _target.LapPastDistance;
        _carStateInfo.Position = _target.transform.position;
    }

    void Awake()
    {
        if (null == _selfView)
        {
            _selfView = gameObject.GetComponent<CarView>();
        }

        // PlayCarAudio and StopCarAudio drive the AudioSource added here.
        _carSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Any status other than Running keeps the AI paused on every frame.
    /// </summary>
    void Update()
    {
        if (_status == CopCarStatus.Running)
        {
            UpdateSpeed();
        }
        else
        {
            if (!_selfView.AiPaused)
            {
                _selfView.AiPaused = true;
            }
        }
    }

    void OnDestroy()
    {
        if (null != _target)
        {
            _target = null;
        }
    }

    public void OnHit()
    {
        // Destroyed or inactive cars are skipped, since Unity cannot start a coroutine on an
        // inactive object.
        if (_status != CopCarStatus.Destroy && gameObject.activeSelf)
        {
            StartCoroutine(WaitForSlowDownFinished(1f));
        }
    }

    private IEnumerator WaitForSlowDownFinished(float duration)
    {
        _hitSlowDown = true;
        yield return new WaitForSeconds(duration);
        _hitSlowDown = false;
    }

    /// <summary>
    /// Restarts the recorded route from the target's saved progress and position: it stops, then
    /// resumes after 0.03 s at speed 5, and the normal speed control takes over on later frames.
    /// </summary>
    private void ReAutoRun()
    {
        SaveCarStateInfo();
        _selfView.StopAutoRun(_selfView.transform.position);
        _selfView.StartCoroutine(WaitAndStartAutoRun(0.03f, 5f));
    }

    /// <summary>
    /// Speed control for each Running frame. It pauses and freezes the car when the gap is under
    /// err_space, a hit slow-down is active or the target is moving backwards. Otherwise it picks a
    /// goal speed from the slow-down rule or from the first matching distance band and pushes it
    /// into the route recorder.
    /// </summary>
    private void UpdateSpeed()
    {
        _farFromTarget = (float)_target.carState.PastDistance - (float)_selfView.carState.PastDistance;
        if (CheckStopDistance() || _hitSlowDown || _target.carState.relativeVelocity.z < 0f)
        {
            if (!_selfView.AiPaused)
            {
                _selfView.AiPaused = true;
                // Position is frozen as well as the AI being paused, so the body stays where it is
                // until speed control releases it.
                RigidbodyTool.AppendConstraints(_selfView, RigidbodyConstraints.FreezePosition);
                _selfView.StopDriftAudio();
            }
        }
        else
        {
            // Stays false if no band covers the gap, which sends the car down the restart branch.
            bool validRange = false;
            if (_isSlowDown)
            {
                // For example, a target at 30 gives 22; the 0.00001 floor keeps the goal positive.
                _speedTarget = _target.carState.LinearVelocity + _slowDownDeltaVelocity;
                _speedTarget = Mathf.Max(0.00001f, _speedTarget);
                validRange = true;
            }
            else
            {
                for (int i = 0; i < _behaviours.Count; i++)
                {
                    if (_behaviours[i].IsInRange(_farFromTarget))
                    {
                        // For example, a target at 30 with a band delta of 5 gives 35; a delta of
                        // -40 would clamp to 0.00001.
                        _speedTarget = _target.carState.LinearVelocity + _behaviours[i].DeltaVelocity;
                        _speedTarget = Mathf.Max(0.00001f, _speedTarget);
                        _speedLerpScale = Mathf.Max(_behaviours[i].SpeedScale, 1f);
                        validRange = true;
                        break;
                    }
                }
            }

            if (validRange)
            {
                // Slow-down applies the goal at once; otherwise the current speed eases toward it.
                // For example, current 20, goal 30, deltaTime 0.02 and scale 2 give 20 + 10 * 0.04
                // = 20.4.
                float targetSpeed = _isSlowDown ? _speedTarget : Mathf.Lerp(_selfView.carState.LinearVelocity, _speedTarget, Mathf.Clamp(Time.deltaTime * _speedLerpScale, 0, 1f));
                float scale1 = _speedTarget / AI_SPEED;
                // The check uses the goal speed rather than the eased one, so a goal below 0.23
                // freezes the car even while it is still moving.
                if (scale1 < 0.01f)
                {
                    if (!_selfView.AiPaused)
                    {
                        _selfView.AiPaused = true;
                        _selfView.StopDriftAudio();
                        RigidbodyTool.AppendConstraints(_selfView, RigidbodyConstraints.FreezePosition);
                    }
                    _tooFastTime = 0;
                }
                else
                {
                    // Releases a car that an earlier frame froze before it is given a new speed.
                    if (_selfView.AiPaused)
                    {
                        RigidbodyTool.RemoveConstraints(_selfView, RigidbodyConstraints.FreezePosition);
                        _selfView.AiPaused = false;
                    }

                    // At 60 or more the car is capped to the target's own speed. After more than
                    // 20 such frames in a row the route is restarted instead, unless the target is
                    // under the FIRE effect.
                    if (targetSpeed >= 60f)
                    {
                        if (_target.carState.ApplyingSpecialType != SpecialType.FIRE && _tooFastTime > 20)
                        {
                            _selfView.AiPaused = true;
                            D.LogWarning (string.Format("警车速度太快了 Velocity={0}, Ai.SpeedTimeScale={1}, Target's Linear Velocity={2}", _selfView.carState.LinearVelocity, _selfView.Ai.SpeedTimeScale, _target.carState.LinearVelocity));
                            ReAutoRun();
                            _tooFastTime = 0;
                        }
                        else
                        {
                            _selfView.Ai.Recorder.ForceSetSpeed(_target.carState.LinearVelocity);
                        }
                        // The counter resets when the target falls below 60, the car freezes or
                        // the route restarts, so it counts consecutive over-speed frames.
                        _tooFastTime++;
                    }
                    else
                    {
                        _selfView.Ai.Recorder.ForceSetSpeed(targetSpeed);
                        _tooFastTime = 0;
                    }
                }
            }
            else
            {
                // No band covers the gap, so the car is released and its route restarted at the
                // target's position.
                D.LogError("策划配置的警车调速部分范围没有覆盖, 距离值=" + _farFromTarget);
                if (_selfView.AiPaused)
                {
                    RigidbodyTool.RemoveConstraints(_selfView, RigidbodyConstraints.FreezePosition);
                    _selfView.AiPaused = false;
                }
                ReAutoRun();
            }
        }

        // Runs on every Running frame, including paused ones, so the tip callback sees each car's
        // current gap.
        if (null != _onUpdateCopCarTip)
        {
            _onUpdateCopCarTip(this);
        }
    }

    /// <summary>
    /// True when the cop is at least distance behind the target. It is also true for a car whose
    /// status is neither Running nor Stop, or whose object is inactive, so such cars never block
    /// the check.
    /// </summary>
    public bool IsCopsFarEnough(float distance)
    {
        if (_status == CopCarStatus.Running || _status == CopCarStatus.Stop)
        {
            if (_selfView.gameObject.activeSelf)
            {
                return (float)_target.carState.PastDistance - (float)_selfView.carState.PastDistance >= distance;
            }
        }

        return true;
    }

    /// <summary>
    /// Fires at most one skill per call: the first band that contains the current gap, has a skill
    /// other than None and is off cooldown. If the factory cannot build that skill, the loop moves
    /// on to the next band. Only a successful build records the use time and reports to
    /// usedCallback.
    /// </summary>
    public void TryUseCarSkill(Action<CopsCarAIController, RaceItemBase> usedCallback = null)
    {
        if (_status == CopCarStatus.Running && !_isSlowDown)
        {
            for (int i = 0; i < _behaviours.Count; ++i)
            {
                if (_behaviours[i].IsInRange(_farFromTarget) && _behaviours[i].SkillId != RaceItemId.None && CheckCDTime(_behaviours[i].SkillId))
                {
                    RaceItemBase item = RaceItemFactory.BuildItemById(_behaviours[i].SkillId);
                    if (null != item)
                    {
                        // The skill's only target is the chased car, and this car is the caster.
                        ItemParams cp = new ItemParams (new CarState[] { _target.carState }, _selfView.carState, CarRaceLogic.RaceManager.CurRaceMgr.buildInstanceId (), null);
                        item.Toggle(cp);
                        _lastSkillsTime[_behaviours[i].SkillId] = Time.time;

                        if (null != usedCallback)
                        {
                            usedCallback(this, item);
                        }
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the config for the cop level and sub-level, then picks a route record from the map, a
    /// route id and an AI id. The load callback turns the car into an AI running at AI_SPEED and
    /// marks the lap count. The minimap mark and the behaviour bands are set up in this call,
    /// whenever the callback runs.
    /// </summary>
    public void Init(CarView target, int copLevel, int copSubLevel, int mapId, int mapLap)
    {
        _copConfig = CopsRaceCarConfig.GetCarConfig(copLevel, copSubLevel);
        _target = target;

        string recordPath = GlobalConfig.GetPvpRecordPath(mapId, GetTraceIdRandom(), GetAIIDRandom());
		if (CarRaceLogic.RaceManager.CurRaceMgr != null && null != CarRaceLogic.RaceManager.CurRaceMgr.View)
		{
			_selfView.Ai.RecorderLoaderMono = CarRaceLogic.RaceManager.CurRaceMgr.View;
		}
        _selfView.Ai.LoadRecord(recordPath, 1f, () =>
        {
            _selfView.SetAsAI();
            _selfView.enabled = true;
            _selfView.Ai.Recorder.ForceSetSpeed(AI_SPEED);
            _selfView.Ai.Recorder.MarkLapNum(mapLap);
        });

        AsyncLoadMiniMapMark();
        InitBehaviours();
    }

    public bool CheckStopDistance()
    {
        // Also true for any status other than Running, so a stopped or locating car never gets a
        // speed.
        return _farFromTarget < _copConfig.err_space || _status != CopCarStatus.Running;
    }

    protected bool CheckCDTime(RaceItemId id)
    {
        // A skill id with no cooldown or no last-use entry never passes. For example, last use at
        // 12 with cooldown 10 is usable from Time.time 22.
        if(_skillsCD.ContainsKey(id) && _lastSkillsTime.ContainsKey(id))
        {
            return Time.time - _lastSkillsTime[id] >= _skillsCD[id];
        }

        return false;

    }

    protected void InitLastSkillsTime()
    {
        // Only entries still at zero are stamped, so a car restarting mid-chase keeps the shared
        // times that other cars have set.
        for (int i = 0; i < _behaviours.Count; ++i)
        {
            if (null != _behaviours[i] && _lastSkillsTime.ContainsKey(_behaviours[i].SkillId) && _lastSkillsTime[_behaviours[i].SkillId] == 0)
            {
                _lastSkillsTime[_behaviours[i].SkillId] = Time.time; // 警车刚出来的时候放技能不要冲上去
            }
        }
    }

    /// <summary>
    /// Builds the three bands in config order and registers each band's skill in the shared tables,
    /// putting its cooldown back to base and its last-use time to zero. A skill that another car
    /// also uses has its shared entries overwritten.
    /// </summary>
    protected void InitBehaviours()
    {
        if (null != _copConfig && null != _behaviours)
        {
            _behaviours.Clear();

            CopsCarAIBehaviour behaviour0 = new CopsCarAIBehaviour(_copConfig.space_least_1, _copConfig.space_max_1, _copConfig.behavior_1, _copConfig.speed_compare_1, _copConfig.upgrate_speed_1);
            _behaviours.Add(behaviour0);
            _skillsCD[_copConfig.behavior_1] = CopsRaceObstacleConfig.GetSkillCD(_copConfig.behavior_1);
            _lastSkillsTime[_copConfig.behavior_1] = 0;

            CopsCarAIBehaviour behaviour1 = new CopsCarAIBehaviour(_copConfig.space_least_2, _copConfig.space_max_2, _copConfig.behavior_2, _copConfig.speed_compare_2, _copConfig.upgrate_speed_2);
            _behaviours.Add(behaviour1);
            _skillsCD[_copConfig.behavior_2] = CopsRaceObstacleConfig.GetSkillCD(_copConfig.behavior_2);
            _lastSkillsTime[_copConfig.behavior_2] = 0;

            CopsCarAIBehaviour behaviour2 = new CopsCarAIBehaviour(_copConfig.space_least_3, _copConfig.space_max_3, _copConfig.behavior_3, _copConfig.speed_compare_3, _copConfig.upgrate_speed_3);
            _behaviours.Add(behaviour2);
            _skillsCD[_copConfig.behavior_3] = CopsRaceObstacleConfig.GetSkillCD(_copConfig.behavior_3);
            _lastSkillsTime[_copConfig.behavior_3] = 0;
        }
    }

    /// <summary>
    /// Loads the minimap marker, gives it a MiniMapMark that follows this car, then loads its
    /// police material and a light prefab placed under the marker's Scaler child. The car is hidden
    /// once the marker exists, so car and marker start out hidden together.
    /// </summary>
    protected void AsyncLoadMiniMapMark()
    {
        Singleton<ResourcesManager>.Instance.CreatBase("RaceEffects/Scene/MiniMark", new Action<BaseGenerate, object>((BaseGenerate bg, object data) => 
        {
            GameObject obj = bg.BaseObjectInstance;
            _selfView.MapMarkController = obj.GetComponent<MiniMapMark>();
            if (null == _selfView.MapMarkController)
            {
                _selfView.MapMarkController = obj.AddComponent<MiniMapMark>();
            }
            _selfView.MapMarkController._target = _selfView.carState.transform;

            Singleton<ResourcesManager>.Instance.CreatBase("UIPrefabs/RaceScene/MiniMarkPolice", new Action<BaseGenerate, object>((BaseGenerate bgMat, object data1) => 
            {
                _selfView.MapMarkController.SetMaterial(bgMat.BaseLoadObject as Material);
            }), null, true, true, true, false, false);

            SetCarActive(false);	//player的小地图标识暂时没有出现闪烁情况，所以只修正警车的

			UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/RaceScene/jf_deng", (GameObject dengPrefab, object data1) => {
				GameObject deng = GameObject.Instantiate(dengPrefab);
				deng.transform.parent = _selfView.MapMarkController.transform.Find ("Scaler");
				deng.transform.localPosition = Vector3.zero;
				deng.transform.localRotation = Quaternion.identity;
			}, null, false, false);
        }), null, true, true, true, false, false);
    }

    /// <summary>
    /// Starts at a random index in the config's route ids and steps forward past ids already taken,
    /// for a bounded number of steps, keeping the last id tried. For example, with ids [3,5,7] and
    /// a start at 5 that is taken, the result is 7. Without config it is a random 1 to 4. The
    /// result is recorded as taken.
    /// </summary>
    private int GetTraceIdRandom()
    {
        int traceId = UnityEngine.Random.RandomRange(1, 5);
        if (null != _copConfig)
        {
            int index = UnityEngine.Random.RandomRange(0, _copConfig.traceIds.Count) % _copConfig.traceIds.Count;
            traceId = _copConfig.traceIds[index];
            for (int i = 0, count = _copConfig.traceIds.Count + 2; _traceIds.Contains(traceId) && i <= count; ++i)
            {
                index = (index + 1) % _copConfig.traceIds.Count;
                traceId = _copConfig.traceIds[index];
            }
        }
        _traceIds.Add(traceId);

        return traceId;
    }

    /// <summary>
    /// Random AI id from the config list, or a random 1 to 4 without config; unlike route ids, cars
    /// may share one.
    /// </summary>
    private int GetAIIDRandom()
    {
        int aiId = UnityEngine.Random.RandomRange(1, 5);
        if (null != _copConfig)
        {
            int index = UnityEngine.Random.RandomRange(0, _copConfig.aiIds.Count) % _copConfig.aiIds.Count;
            aiId = _copConfig.aiIds[index];
        }

        return aiId;
    }

    /// <summary>
    /// Plays the clip from GetCarAudioClip on loop at full volume.
    /// </summary>
    private void PlayCarAudio()
    {
        if (null != _getAudioClip)
        {
            AudioClip clip = _getAudioClip();
            if (null != clip && null != _carSource)
            {
                _carSource.volume = 1f;
                _carSource.clip = clip;
                _carSource.loop = true;
                _carSource.Play();
            }
        }
    }

    private void StopCarAudio()
    {
        if (null != _carSource && _carSource.isPlaying)
        {
            _carSource.Stop();
        }
    }

    /// <summary>
    /// While the status stays Locate, the car is freed from constraints and given gravity so it
    /// settles on the road, and its wheels are refreshed each frame. When the status changes,
    /// gravity is turned off and the constraints saved at the start are put back.
    /// </summary>
    private IEnumerator SetLocateWheelsGrounded()
    {
        RigidbodyConstraints constraints = _selfView.GetComponent<Rigidbody>().constraints;
        RigidbodyTool.SetConstraints(_selfView, RigidbodyConstraints.None);
        _selfView.GetComponent<Rigidbody>().useGravity = true;
        _selfView.carState.DirectionWrong = false;

        while (_status == CopCarStatus.Locate)
        {
            _selfView.SetWheelState();
            _selfView.UpdateWheelGraphics(new Vector3(0f, 0f, 0f));

            yield return null;
        }

        _selfView.GetComponent<Rigidbody>().useGravity = false;
        RigidbodyTool.SetConstraints(_selfView, constraints);
    }
    
    /// <summary>
    /// Spawn step: shows the model and the car, pauses the AI, disables the controller and grounds
    /// the car. Running has to follow to start movement. Destroyed cars are ignored.
    /// </summary>
    public void Locate()
    {
        if (_status != CopCarStatus.Destroy)
        {
            SetCarModelActive(_selfView.gameObject, true);
            SetCarActive(true);
            _selfView.AiPaused = true;
            _status = CopCarStatus.Locate;
            _selfView.Controller.Active = false;
            _selfView.StartCoroutine(SetLocateWheelsGrounded());
        }
    }

    /// <summary>
    /// Only a located, active car starts. After 0.03 s it resumes from the saved target progress at
    /// AI_SPEED, provided CanCopCarRun is true at that moment.
    /// </summary>
    public void Running()
    {
        if (_status == CopCarStatus.Locate && _selfView.gameObject.activeSelf)
        {
            _selfView.carState.PastDistance = _carStateInfo.PastDistance;
            _selfView.StartCoroutine(WaitAndStartAutoRun(0.03f, AI_SPEED));
            _status = CopCarStatus.Running;
            PlayCarAudio();
        }
    }

    /// <summary>
    /// Unlike Running, it accepts any status other than Running and Destroy and reactivates the car
    /// itself, so a stopped car can rejoin without going through Locate.
    /// </summary>
    public void StartChase()
    {
        if (_status != CopCarStatus.Running && _status != CopCarStatus.Destroy)
        {
            SetCarActive(true);
            _selfView.AiPaused = true;
            _selfView.carState.PastDistance = _carStateInfo.PastDistance;
            _selfView.StartCoroutine(WaitAndStartAutoRun(0.03f, AI_SPEED));
            _status = CopCarStatus.Running;
            PlayCarAudio();
        }
    }

    /// <summary>
    /// Stops the route, pauses the AI, disables movement, hides the car and silences it. A
    /// destroyed car is left alone.
    /// </summary>
    public void StopChase()
    {
        if (_status != CopCarStatus.Destroy)
        {
            _selfView.StopAutoRun(transform.position);
            _selfView.AiPaused = true;
            _selfView.DisableMovement();
            SetCarActive(false);
            _status = CopCarStatus.Stop;

            StopCarAudio();
        }
    }

    /// <summary>
    /// Toggles the car together with its minimap marker and its CarBlood object, so they appear and
    /// disappear together.
    /// </summary>
    public void SetCarActive(bool value)
    {
        _selfView.gameObject.SetActive(value);
        
        if (null != _selfView.MapMarkController)
        {
            _selfView.MapMarkController.gameObject.SetActive(value);
        }

        if (null != _blood)
        {
            _blood.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Marks the car destroyed at once, so later commands ignore it, then blinks the model four
    /// times over one second and hides the car.
    /// </summary>
    public void DestroyCar()
    {
        _status = CopCarStatus.Destroy;
        _selfView.AiPaused = true;
        StartCoroutine(PlayCarDestroyedAnimation(_selfView, 4, 1f, () => {
            SetCarActive(false);
        }));
    }

    /// <summary>
    /// Toggles the model loopTimes * 2 times with equal waits, starting hidden. For example, 4
    /// loops over 1 s gives 8 steps of 0.125 s. The model is shown again before finished runs.
    /// </summary>
    public static IEnumerator PlayCarDestroyedAnimation(CarView car, int loopTimes, float duration = 1f, Action finished = null)
    {
        float delta = duration / (loopTimes * 2);
        bool active = false;
        for (int i = 0; i < loopTimes * 2; i++)
        {
            SetCarModelActive(car.gameObject, active);
            yield return new WaitForSeconds(delta);
            active = !active;
        }
        SetCarModelActive(car.gameObject, true);

        if (null != finished)
        {
            finished();
        }
    }

	/// <summary>
	/// After waitTime, copies the saved target progress into this car and starts auto-run from the
	/// saved position at aiSpeed. Nothing happens if CanCopCarRun is false at that moment. Skill
	/// timers are stamped here, so a freshly started car waits a full cooldown before its first
	/// skill.
	/// </summary>
	IEnumerator WaitAndStartAutoRun(float waitTime, float aiSpeed)
	{
		yield return new WaitForSeconds(waitTime);
		if (_selfView != null && _canCopCarRun)
		{
			//资源加载完成的情况取保存下来的信息
			_selfView.carState.PastDistance = _carStateInfo.PastDistance;
			_selfView.carState.PastLapCount = _carStateInfo.PastLapCount;
			_selfView.carState.PastDistance = _carStateInfo.PastDistance;
			_selfView.carState.CurNode = _carStateInfo.CurNode;
			_selfView.carState.ClosestNode = _carStateInfo.ClosestNode;
			_selfView.carState.LastCorrectNode = _carStateInfo.LastCorrectNode;
			_selfView.LapPastDistance = _carStateInfo.LapPastDistance;
			_selfView.Ai.SpeedTimeScale = 1f;
			_selfView.Ai.Recorder.ForceSetSpeed(aiSpeed);
			_selfView.StartAutoRun(_carStateInfo.Position, 0f);
			_hitSlowDown = false;
			InitLastSkillsTime ();
		}
	}
}
