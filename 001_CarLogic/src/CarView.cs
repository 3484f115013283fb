/*
 * Runs a race car's behaviour each frame. Update selects one driver: the server sync for remote
 * cars, the AI once the race has started, or the player's controller. It then records, sends sync,
 * tracks the path, ticks items, skids and spins the wheels. trackPath moves carState along the
 * race path nodes and raises the node and lap callbacks. The item, effect and animation helpers
 * change carState and raise its callbacks.
 */
using System;
using CarLogic;
using CarRaceLogic;
using UnityEngine;

/// <summary>
/// Paint of a car: the colour map and the colours it can take.
/// </summary>
public class CarColorBundle
{
	public Texture2D ColorMap;
	public Color[] Colors = new Color[0];
}

/// <summary>
/// A car in the race. It drives by its player's input, by its AI or by the movements the
/// server sends, follows its progress along the race path, and holds and takes items.
/// </summary>
public class CarView : AbstractView
{
	public static Action<CarView> InitCarView;

	public CarState carState;
	public CarModel carModel = new CarModel();
	public PlayerType CarPlayerType = PlayerType.Local;
	public int CarId;
	public RacePlayerInfo PlayerInfo;

	public Renderer[] CarRenders = new Renderer[5];
	public Material CarMaterial;
	public CarColorBundle ColorBundle = new CarColorBundle();
	public bool Unlit;
	public Transform[] frontWheels = new Transform[0];
	public Transform[] rearWheels = new Transform[0];
	public Transform[] frontGraphics = new Transform[0];
	public Transform[] rearGraphics = new Transform[0];
	public Collider[] BodyColliders = new Collider[0];
	public Transform Human;
	public EffectAnchor[] CarLightAnchors = new EffectAnchor[0];
	public EffectAnchor[] RearLampAnchors = new EffectAnchor[0];
	public EffectAnchor[] WheelEffectAnchors = new EffectAnchor[0];
	public EffectAnchor[] SmallN2GasAnchors = new EffectAnchor[0];
	public EffectAnchor[] BigN2GasAnchors = new EffectAnchor[0];
	public EffectAnchor[] SkidmarkAnchors = new EffectAnchor[0];
	public EffectToggleBase SimpleN2Effect;
	public EffectToggleBase RearLampEffect;
	public EffectToggleBase HightSpeedToggle;
	public Transform ExGas;
	public MiniMapMark MapMarkController;
	public object UserData;

	public CarAI Ai;
	public CarController Controller;
	public SyncMoveController SyncController;
	public CrasherController crasherController;
	public GasScraper N2Scraper = new GasScraper();
	public TeamGasScraper AiTeamGas;

	public bool AiEnable;
	public bool AiPaused;
	public bool autoMove;
	public bool DriftEnable = true;
	public bool SkidEffectOn = true;
	public bool RaycastSkidOn;
	public bool SyncEnable = true;
	public bool SelfControlEnable;
	public float LapPastDistance;

	public Action<Collider> OnTriggerBegin;

	bool _movement = true;
	bool _ignoreItemBox;
	bool _driftAudio = true;
	RacePathNode _insideNode;
	Skidmarks[] _skidmarks = new Skidmarks[0];
	VerticalSkidmarks[] _verticalSkidmarks = new VerticalSkidmarks[0];
	int[] _lastSkid = new int[0];

	public override void Awake()
	{
		base.Awake();
		Init();
	}

	void Init()
	{
		// Runs only once. Awake creates carState together with the helpers that take this car, and
		// then the static InitCarView hook runs.
		if (carState != null)
			return;
		carState = new CarState(this);
		Ai = new CarAI(this);
		Controller = new CarController(this);
		SyncController = new SyncMoveController(this);
		crasherController = new CrasherController(this);
		if (InitCarView != null)
			InitCarView(this);
	}

	/// <summary>
	/// The top speed (m/s) with engine force index: where the force, less the ground friction,
	/// equals the air drag.
	/// </summary>
	public static float CalculateTopSpeed(CarModel model, int index)
	{
		// Returns 0 for a missing model or an index outside EngineForces.
		if (model == null || index < 0 || index >= model.EngineForces.Length)
			return 0;
		float force = model.EngineForces[index] - model.GroundFrictionFactor;
		// Drag grows with speed squared, so v = sqrt(force / air). For example, force 500, ground
		// friction 100 and air 1 give sqrt(400) = 20. The 0.01 floor prevents a division by zero.
		return Mathf.Sqrt(Mathf.Max(force, 0) / Mathf.Max(model.AirFrictionFactor, 0.01f));
	}

	public Rigidbody rigidbody
	{
		get { return GetComponent<Rigidbody>(); }
	}

	public bool MovementEnabled
	{
		get { return _movement; }
	}

	public float AsyncInterval
	{
		get { return SyncController.AsyncInterval; }
		set { SyncController.AsyncInterval = value; }
	}

	public override void Update()
	{
		base.Update();
		float dt = Time.deltaTime;
		// Only one driver runs each frame. A remote car with sync follows the server. Otherwise
		// the AI drives once the race has started, and then the player's controller. Because &&
		// binds tighter than ||, autoMove drives even while the AI is recording.
		if (_movement && !AiPaused)
		{
			if (CarPlayerType == PlayerType.Other && SyncEnable)
				SyncController.UpdateReceive(dt);
			else if ((AiEnable && !Ai.recording || autoMove) && raceStarted())
				Ai.Drive(dt);
			else if (SelfControlEnable)
				Controller.Drive(dt);
		}
		// Recording and local sync sending still run when movement is off or the AI is paused.
		Ai.Record(Time.time);
		if (CarPlayerType == PlayerType.Local && SyncEnable && SelfControlEnable)
			SyncController.UpdateSend(Time.time);
		trackPath();
		carState.UpdateItems(dt);
		if (SkidEffectOn && carState.Drifting)
			skid();
		UpdateWheelGraphics(carState.relativeVelocity);
	}

	/// <summary>
	/// Cars drive themselves only once the race clock runs (or with no race).
	/// </summary>
	static bool raceStarted()
	{
		var mgr = RaceManager.CurRaceMgr;
		// A GameStartTime of 0 means no start has been set. The clock compared against it is
		// realtimeSinceStartup.
		return mgr == null || (mgr.GameData.GameStartTime > 0 && Time.realtimeSinceStartup >= mgr.GameData.GameStartTime);
	}

	/// <summary>
	/// Follows the car along the race path: node arrivals, lap distance and finished laps.
	/// </summary>
	void trackPath()
	{
		var path = RacePathManager.ActiveInstance;
		if (path == null || path.PointList.Count < 2)
			return;
		var s = carState;
		if (s.CurNode == null)
		{
			// The first target is the node after the start. Leaving the grid therefore does not
			// count a lap.
			s.LastCorrectNode = path.StartNode;
			s.CurNode = path.StartNode.Next;
		}
		const float reach = 6f;
		var cb = s.CallBacks;
		Vector3 pos = transform.position;
		Vector3 cur = s.CurNode.transform.position;
		// A node counts as reached within 6 m of it, or once the car is past it. Past means the
		// vector from the node to the car points the same way as the segment leading into the
		// node.
		bool reached = (pos - cur).sqrMagnitude <= reach * reach || Vector3.Dot(pos - cur, cur - s.LastCorrectNode.transform.position) > 0;
		// The node the car is inside is left when the next node is reached or when the car moves
		// more than 6 m away. Leaving raises OnPathNodeArrived with false.
		if (_insideNode != null && (reached || (pos - _insideNode.transform.position).sqrMagnitude > reach * reach))
		{
			var left = _insideNode;
			_insideNode = null;
			if (cb.OnPathNodeArrived != null)
				cb.OnPathNodeArrived(left, false);
		}
		if (reached)
		{
			var node = s.CurNode;
			_insideNode = node;
			s.LastCorrectNode = node;
			s.CurNode = node.Next;
			if (cb.OnPathNodeArrived != null)
				cb.OnPathNodeArrived(node, true);
			// A lap is counted each time the start node itself is reached.
			if (node == path.StartNode)
			{
				s.PastLapCount++;
				if (cb.OnLapFinish != null)
					cb.OnLapFinish(s);
			}
		}
		s.ClosestNode = s.LastCorrectNode;
		Vector3 seg = s.CurNode.transform.position - s.LastCorrectNode.transform.position;
		// Distance along the current segment, clamped between 0 and the segment length, so a car
		// off to the side never counts beyond the next node.
		float along = seg.sqrMagnitude > 0 ? Mathf.Clamp(Vector3.Dot(transform.position - s.LastCorrectNode.transform.position, seg.normalized), 0, seg.magnitude) : 0;
		s.DirectionWrong = Vector3.Dot(transform.forward, seg) < 0;
		LapPastDistance = s.LastCorrectNode.Distance + along;
		// For example, one finished lap with LapLength 1000, a node Distance of 300 and 20 m along
		// gives 1320.
		s.PastDistance = s.PastLapCount * path.LapLength + LapPastDistance;
	}

	void skid()
	{
		for (int i = 0; i < _skidmarks.Length && i < rearWheels.Length; i++)
		{
			// Each rear wheel chains its marks by passing back the index that the last call
			// returned. SetSkidmarks starts every chain at -1.
			if (_skidmarks[i] != null && rearWheels[i] != null)
				_lastSkid[i] = _skidmarks[i].AddSkidMark(rearWheels[i].position, Vector3.up, 1f, _lastSkid[i]);
		}
	}

	#region movement
	public void DisableMovement()
	{
		_movement = false;
		carState.LinearVelocity = 0;
		carState.velocity = Vector3.zero;
		var body = GetComponent<Rigidbody>();
		// A kinematic body is no longer moved by physics, which together with the zeroed speeds
		// holds the car in place.
		if (body != null)
			body.isKinematic = true;
	}

	public void EnableMovement()
	{
		_movement = true;
		var body = GetComponent<Rigidbody>();
		if (body != null)
			body.isKinematic = false;
	}

	public void ForceGround()
	{
		RaycastHit hit;
		// Casts from 1 m above the car down to 100 m. GroundHit is set to 1 even when nothing is
		// hit.
		if (Physics.Raycast(transform.position + Vector3.up, Vector3.down, out hit, 100f))
			transform.position = hit.point;
		carState.GroundHit = 1;
	}

	public void ApplyParams(CarModel model, Transform t, Rigidbody body)
	{
		// Copies the values unless the same model instance was passed. The max speeds are then
		// recalculated from the new values.
		if (model != carModel)
			carModel.Set(model);
		Controller.UpdateMaxSpeeds();
		if (body != null)
		{
			body.mass = carModel.CarWeight;
			body.centerOfMass = carModel.centerOfMass;
			body.angularDrag = carModel.AngularDrag;
		}
	}

	public void SetAsAI()
	{
		CarPlayerType = PlayerType.AI;
		AiEnable = true;
	}

	/// <summary>
	/// Starts driving on its own along the path (an AI demonstrating a drift, a boss car).
	/// </summary>
	public void StartBossAiMove(Action onStart = null)
	{
		AiEnable = true;
		autoMove = true;
		EnableMovement();
		if (onStart != null)
			onStart();
	}

	public void StartAiMove(Action onStart)
	{
		StartBossAiMove(onStart);
	}

	public void StartAutoRun(Vector3 pos, float speed)
	{
		transform.position = pos;
		carState.LinearVelocity = speed;
		// Places the car, gives it a starting speed and points the AI at the position. Update then
		// drives it through the autoMove path.
		Ai.SeekTo(pos);
		AiEnable = true;
		autoMove = true;
		EnableMovement();
	}

	public void StopAutoRun(Vector3 pos)
	{
		// Stops the autoMove path and the AI path. Movement stays enabled.
		autoMove = false;
		AiEnable = false;
		transform.position = pos;
		carState.LinearVelocity = 0;
		carState.velocity = Vector3.zero;
	}

	public void StartAiRecord()
	{
		Ai.recording = true;
	}

	public void AddItemPoint(float time, byte who, RaceItemId id)
	{
		if (Ai.Recorder != null)
			Ai.Recorder.AddMark(time, CarShadowRecor.MarkItem, (float)id);
	}

	public void AddQtePoint(float time, byte level)
	{
		if (Ai.Recorder != null)
			Ai.Recorder.AddMark(time, CarShadowRecor.MarkQte, level);
	}

	public void SyncMovement(MovementData move, bool immediately)
	{
		SyncController.Enqueue(move, immediately);
	}

	public int GetSyncMoveQueueCount()
	{
		return SyncController.QueueCount;
	}

	public void SetDebugNetDelay(long ms)
	{
		SyncController.DebugNetDelay = ms;
	}

	/// <summary>
	/// Starts the drift over with the current shared drift values.
	/// </summary>
	public void ResetDriftParams()
	{
		// Stops the old drifter before replacing it, so its running drift ends.
		Controller.Drifter.Stop();
		Controller.Drifter = new DriftController(this);
	}

	public void SetupAiTeamGas()
	{
		AiTeamGas = new TeamGasScraper();
		AiTeamGas.Init(carState, 0.5f);
		AiTeamGas.Active = true;
	}
	#endregion

	#region items
	public void SetIgnoreItemBox(bool ignore)
	{
		_ignoreItemBox = ignore;
	}

	public void AddItem(RaceItemBase item)
	{
		if (item == null)
			return;
		carState.Items.Add(item);
		if (carState.CallBacks.OnItemsChange != null)
			carState.CallBacks.OnItemsChange(carState);
	}

	/// <summary>
	/// The held item at index was used: it leaves the hand.
	/// </summary>
	public void OnUseItem(RaceItemBase item, int index)
	{
		// Removes by index when that slot holds this item. Otherwise it removes the first match by
		// reference. This handles two items of the same kind held at once.
		if (index >= 0 && index < carState.Items.Count && carState.Items[index] == item)
			carState.Items.RemoveAt(index);
		else
			carState.Items.Remove(item);
		play(AnimationKeys.RacingUseItem);
		if (carState.CallBacks.OnItemsChange != null)
			carState.CallBacks.OnItemsChange(carState);
	}

	/// <summary>
	/// Uses an item on this car, as if someone had hit it with it.
	/// </summary>
	public void ToggleItemAsTarget(RaceItemBase item, ItemParams param, Action<RaceItemBase> onToggled = null)
	{
		if (item == null)
			return;
		if (param == null)
			param = new ItemParams();
		// With no targets given, this car is the target.
		if (param.targets == null || param.targets.Length == 0)
			param.targets = new CarState[] { carState };
		item.Toggle(param);
		if (onToggled != null)
			onToggled(item);
	}

	public void StopAllItemEffects()
	{
		// Loops over a copy, so each Break call can change ApplyItems without breaking the loop.
		foreach (var item in carState.ApplyItems.ToArray())
			item.Break();
	}

	public void StopAllTriggers()
	{
		carState.ApplyingSpecialType = SpecialType.None;
	}

	public void StopAllEffects()
	{
		Controller.Drifter.Stop();
		SetupHSEffect(false);
		SetupSmallGasAirflowEffect(false);
		if (SimpleN2Effect != null)
			SimpleN2Effect.Active = false;
		if (RearLampEffect != null)
			RearLampEffect.Active = false;
	}

	/// <summary>
	/// A special track trigger (speed strip, jump, fire...) is entered or left.
	/// </summary>
	public void OnSpecialTrigger(SpecialTriggerBase sp, SpecialCallback type)
	{
		// Exiting a trigger clears the special type. Any other callback sets the trigger's type.
		carState.ApplyingSpecialType = type == SpecialCallback.Exit ? SpecialType.None : sp.Type;
		if (carState.CallBacks.OnSpecialCallback != null)
			carState.CallBacks.OnSpecialCallback(carState, sp, type);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		if (OnTriggerBegin != null)
			OnTriggerBegin(other);
		var box = other.transform.parent;
		// An item box is recognised by its collider's parent name starting with the item box row
		// name. SetIgnoreItemBox turns this off.
		if (!_ignoreItemBox && box != null && box.name.StartsWith(RaceDefineEx.ItemBoxRowName) && RaceManager.CurRaceMgr != null)
			RaceManager.CurRaceMgr.OnCarHitItemBox(this);
		var car = other.GetComponentInParent<CarView>();
		// A collision with another car is handed to the crash controller. The car's own colliders
		// are skipped.
		if (car != null && car != this)
			crasherController.OnHit(car.carState);
	}
	#endregion

	#region effects
	public void SetColor(Color color, bool unlit)
	{
		Unlit = unlit;
		if (CarMaterial != null)
			CarMaterial.color = color;
	}

	public void SetColor(int index, bool unlit)
	{
		// An index outside the palette changes only Unlit.
		if (index >= 0 && index < ColorBundle.Colors.Length)
			SetColor(ColorBundle.Colors[index], unlit);
		else
			Unlit = unlit;
	}

	public void SetSkidmarks(Skidmarks[] marks)
	{
		_skidmarks = marks ?? new Skidmarks[0];
		// One chain index per skidmark set, each starting at -1.
		_lastSkid = new int[_skidmarks.Length];
		for (int i = 0; i < _lastSkid.Length; i++)
			_lastSkid[i] = -1;
	}

	public void SetVerticalSkidmarks(VerticalSkidmarks[] marks)
	{
		_verticalSkidmarks = marks ?? new VerticalSkidmarks[0];
	}

	public void SetUpGasEffect(Transform gas)
	{
		ExGas = gas;
	}

	public void SetupHSEffect(bool on)
	{
		if (HightSpeedToggle != null)
			HightSpeedToggle.Active = on && carState.N2State.Level == 1;
	}

	public void SetupSmallGasAirflowEffect(bool on)
	{
		if (SimpleN2Effect != null)
			SimpleN2Effect.Active = on && carState.N2State.Level > 1;
	}

	public void SetWheelState()
	{
		foreach (var w in frontWheels)
		{
			if (w != null)
				w.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Spins the wheel models by the car's forward speed.
	/// </summary>
	public void UpdateWheelGraphics(Vector3 relativeVelocity)
	{
		float r = Mathf.Max(carModel.FrontWheelRadius, 0.01f);
		// Wheel spin is v/r in radians per second, converted to degrees for this frame. For
		// example, 10 m/s on a 0.5 m wheel is about 1146°/s, or about 23° at a 0.02 s frame. The
		// rear wheels use the front radius.
		float angle = relativeVelocity.z / r * Mathf.Rad2Deg * Time.deltaTime;
		foreach (var g in frontGraphics)
		{
			if (g != null)
				g.Rotate(angle, 0, 0);
		}
		foreach (var g in rearGraphics)
		{
			if (g != null)
				g.Rotate(angle, 0, 0);
		}
	}

	public string GetHumanTsfName()
	{
		return Human == null ? string.Empty : Human.name;
	}

	public void EnableDirftAudio()
	{
		_driftAudio = true;
	}

	public void DisableDirftAudio()
	{
		_driftAudio = false;
		StopDriftAudio();
	}

	public bool IsEnableDriftAudio()
	{
		return _driftAudio;
	}

	public void StopDriftAudio()
	{
		var audio = GetComponent<AudioSource>();
		if (audio != null && audio.isPlaying)
			audio.Stop();
	}
	#endregion

	#region driver animations
	void play(string key)
	{
		// Uses the animation under the driver when a driver is set, and otherwise any animation
		// under the car.
		var anim = Human != null ? Human.GetComponentInChildren<Animation>() : GetComponentInChildren<Animation>();
		if (anim == null)
			return;
		string cfg = AnimationsManager.GetInstance().GetAnimationsKey(anim.transform);
		// Looks up this rig's animation config and plays the first clip for the key. Nothing plays
		// if the key has no clip.
		string name = AnimationsManager.GetInstance().GetAnimationsConfigContainer(cfg).GetAnimaionByIndex(key, 0);
		if (!string.IsNullOrEmpty(name))
			anim.Play(name);
	}

	public void PlayWin() { play(AnimationKeys.RacingVictorySit); }
	public void PlayLose() { play(AnimationKeys.RacingLoseSit); }
	public void PlayUseItem() { play(AnimationKeys.RacingUseItem); }
	public void PlayOnBubble() { play(AnimationKeys.RacingBubble); }
	public void PlayOnCrash() { play(AnimationKeys.RacingCrash); }
	public void PlayOnDevil() { play(AnimationKeys.RacingDevil); }
	public void PlayOnUFO() { play(AnimationKeys.RacingUFO); }
	public void PlayOnJumping(int level) { play(AnimationKeys.RacingJump); }
	public void PlayOnFly(bool lady) { play(lady ? AnimationKeys.RacingFlyLady : AnimationKeys.RacingFly); }
	public void PlayOvertake() { play(AnimationKeys.RacingOvertake); }
	public void PlayOvertaken() { play(AnimationKeys.RacingOvertaken); }
	public void PlayTheFirst() { play(AnimationKeys.RacingTheFirst); }
	public void PlayTheLast() { play(AnimationKeys.RacingTheLast); }
	public void PlayUseItemSuccess() { play(AnimationKeys.RacingUseItemSuccess); }
	#endregion
}
