/*
 * Drives one race on this client from loading to the result. Init hooks the race connection to a
 * SpeedRaceProcessor, adds update to the view's frame loop and starts the loader. The loader calls
 * back OnPathLoaded, OnCarLoadFinish and UILoaded, and UILoaded sends the start request after the
 * camera's opening shot. Server replies arrive through the OnRev methods: the start counts down
 * into startRacing, another racer's finish starts a last countdown, and the result stops every car
 * and shows the result rows after a delay. GameState.Status, GameOver and ReachEnd are the shared
 * flags every step checks, and OnExitRoom undoes all the hooks once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CarLogic;
using CarRaceGlobal;
using UnityEngine;

namespace CarRaceLogic
{
	/// <summary>
	/// Base of every race mode. Init loads the track, the cars and the HUD; SendStartRequest asks
	/// the race server to start; OnRevGameStart counts down and lets the cars go; update runs
	/// every frame; a car finishing its last lap reaches the end; the server's result (or the
	/// mode itself, offline) ends the race and shows the result.
	/// </summary>
	public abstract class RaceManager
	{
		/// <summary>
		/// Set by SetCurrent. ClearCurrent resets it only while it still points at this instance,
		/// so the static OnNetError always reaches the race that is running.
		/// </summary>
		public static RaceManager CurRaceMgr { get; private set; }

		/// <summary>
		/// Shared by all races and never cleared here, so a bundle loaded once serves every later
		/// race. Keys are asset names, not bundle paths.
		/// </summary>
		protected static Dictionary<string, UnityEngine.Object> _raceAudioCache = new Dictionary<string, UnityEngine.Object>();

		public RaceData GameData = new RaceData();
		public RaceState GameState = new RaceState();
		public SpeedRaceLoader loader;
		public bool LockedControl;
		public Action<bool> AcOnRankChanged;
		public Action AcOnTriggerStartQte;
		public Action AcOnTriggerAirQte;

		protected AbstractView view;
		protected RaceUIManager uiManager;
		protected RaceAudioManager audioManager;
		protected SocketCtrl connection;
		protected SpeedRaceProcessor receiver;
		protected RaceQuestManager questManger;
		protected TechniqueManager techniqueManager;
		protected AudioSource exAudio;

		/// <summary>
		/// Set in UILoaded. Until then update does nothing and SendStartRequest returns early. A
		/// finish or result message that arrives before this is set makes the client leave the
		/// race.
		/// </summary>
		protected bool allLoaded;
		protected bool guiDebug;
		protected bool _skipCarCheck;
		protected bool _isUsePlayerCar = true;
		protected bool _skipTimeScaleCheck;
		protected bool _recvSomeOffline;
		protected bool startGas;
		protected bool missFlag;
		protected long countDownStart;
		protected float gameOverTime;
		protected float lastGCTime;
		protected string resultLineAnchor = "AnchorResultLine{0}";

		// Two halves of the gas maximum kept apart; a changed half stops gas items.
		protected float sagtrpmax1 = 40f;
		/// <summary>
		/// With these defaults the two halves add up to RaceDefines.MAX_GAS_VALUE.
		/// </summary>
		protected float sagmaxtrap1 = RaceDefines.MAX_GAS_VALUE - 40f;

		/// <summary>
		/// Counter behind buildInstanceId. It wraps from 65535 to 1, so 0 is never handed out.
		/// </summary>
		ushort instanceSeed;
		/// <summary>
		/// Makes OnExitRoom run only once, even when ClearCurrent and other paths both call it.
		/// </summary>
		bool exited;
		bool navigating;
		/// <summary>
		/// Last rank seen for the own car. The value -1 means none yet, so the first ranking does
		/// not fire AcOnRankChanged.
		/// </summary>
		int selfRank = -1;

		public AbstractView View
		{
			get { return view; }
		}

		public RaceUIManager UIManager
		{
			get { return uiManager; }
		}

		protected virtual bool CheckNetDelayOnStart
		{
			get { return true; }
		}

		/// <summary>
		/// UILoaded leaves the race when fewer cars than this are loaded, unless _skipCarCheck is
		/// set.
		/// </summary>
		protected virtual int MinPlayerCount
		{
			get { return 2; }
		}

		protected virtual bool UseRacerLOD
		{
			get { return true; }
		}

		protected virtual bool IsShowTopUI
		{
			get { return true; }
		}

		public void SetCurrent()
		{
			CurRaceMgr = this;
		}

		/// <summary>
		/// The race is over for this client: it is cleaned up and stops being current.
		/// </summary>
		public void ClearCurrent()
		{
			// OnExitRoom runs even when another manager is already current, so this race still
			// sends its exit message and drops its hooks.
			OnExitRoom();
			if (CurRaceMgr == this)
				CurRaceMgr = null;
		}

		public static void OnNetError()
		{
			var mgr = CurRaceMgr;
			// Does nothing once the race is over, so a net error after the result cannot pop the
			// scene a second time.
			if (mgr == null || mgr.GameState.GameOver)
				return;
			D.LogWarning("Race net error.");
			mgr.onLargeDelay();
		}

		/// <summary>
		/// Loads a race sound bundle once; every clip in it is cached by name.
		/// </summary>
		public static void AsyncLoadRaceSound(string audioName, Action<AudioClip, string> loaded)
		{
			UnityEngine.Object clip;
			// On a cache hit the callback runs at once, before this method returns.
			if (_raceAudioCache.TryGetValue(audioName, out clip))
			{
				loaded(clip as AudioClip, audioName);
				return;
			}
			AssetBundleLoader.AsyncLoad("Audio/RaceSound/" + audioName, (bundle, data) =>
			{
				if (bundle != null)
				{
					// Every asset in the bundle is cached under its own name, so other sounds
					// packed in the same bundle hit the cache later.
					foreach (var asset in bundle.LoadAllAssets())
						_raceAudioCache[asset.name] = asset;
				}
				// If the load failed, or the bundle holds no asset with this name, clip is null
				// and loaded still runs with null.
				_raceAudioCache.TryGetValue(audioName, out clip);
				loaded(clip as AudioClip, audioName);
			}, null);
		}

		#region start
		public virtual void Init(AbstractView view)
		{
			this.view = view;
			// buildController runs first so that loader and uiManager exist. Subclasses override
			// it to supply their own.
			buildController();
			initData();
			receiver = new SpeedRaceProcessor(this);
			connection = NetManager.GameBattle;
			// From here on every race server message goes to receiver. OnExitRoom removes the
			// handler only if it is still this one.
			if (connection != null)
				connection.OnProcess = receiver.OnRev;
			if (audioManager != null)
			{
				RaceAudioManager.AsyncLoadRaceAudioDelegate = AsyncLoadRaceSound;
				audioManager.Init();
			}
			exAudio = view.gameObject.AddComponent<AudioSource>();
			// Quests are tracked only when the race was started from a room.
			if (Singleton<GlobalData>.Instance.RoomDataTmp != null)
			{
				questManger = new RaceQuestManager();
				questManger.Init();
				questManger.ListenRace(this);
			}
			view.OnUpdate += update;
			// Status stays LOADING until UILoaded. Load comes last because its callbacks use the
			// fields set above, such as questManger in OnCarLoadFinish.
			GameState.Status = RaceStatus.LOADING;
			loader.Load();
		}

		protected virtual void buildController()
		{
			loader = new SpeedRaceLoader(GameData, this, view);
			uiManager = new RaceUIManager();
		}

		/// <summary>
		/// Fills the race data from the room: map, laps, racers, team or couple race.
		/// </summary>
		protected virtual void initData()
		{
			var global = Singleton<GlobalData>.Instance;
			var room = global.RoomDataTmp;
			if (room == null)
				return;
			var hall = room.roomHallVo;
			// A negative room id becomes 0 before the cast to uint.
			GameData.RoomId = (uint)Mathf.Max(hall.roomId, 0);
			// A map id missing from the table still gets a MapInfo that carries the hall's map id
			// and lap count.
			GameData.Map = TableReader.GetInfo<MapInfo>(hall.mapId) ?? new MapInfo { mapId = hall.mapId, mapLap = hall.mapLap };
			// There is at least one lap, so a lap count of 0 still gives a race that ends after
			// lap 1.
			GameData.TotalLap = Mathf.Max(hall.mapLap, 1);
			// Only occupied seats count. OnRevEnterMap may later overwrite PlayerCount with the
			// server's number.
			GameData.PlayerInfos = room.seatDatas.FindAll(m => !m.isEmpty);
			GameData.PlayerCount = GameData.PlayerInfos.Count;
			GameData.TeamRace = hall.roomMode == RoomMode.TeamFreendom;
			GameData.CoupleRace = hall.raceMode == RaceMode.CoupleRace;
			// The local player's seat takes the car from the global player info, which can differ
			// from the car stored with the room.
			if (_isUsePlayerCar && global.PlayerInfo != null)
			{
				foreach (var m in GameData.PlayerInfos)
				{
					if (m.Player.PlayerId == global.PlayerInfo.PlayerId)
						m.Player.currentCar = global.PlayerInfo.currentCar;
				}
			}
		}

		public virtual void OnPathLoaded(GameObject path)
		{
			GameData.PathManager = RacePathManager.ActiveInstance;
			GameData.CamController = CameraController.Current;
			RestoreCameraParam();
		}

		public virtual void OnCarLoadFinish(CarView v)
		{
			v.enabled = true;
			v.carState.CallBacks.OnLapFinish += OnLapFinish;
			// Bodies of remote and AI cars become triggers, so the own car drives through them.
			// The local car keeps solid colliders.
			SetIgnoreCollisionWithWall(v);
			if (v.CarPlayerType == PlayerType.Local)
			{
				// Only the first local car becomes SelfCar, but every local car gets the special
				// trigger handler and quest listening.
				if (GameData.SelfCar == null)
					GameData.SelfCar = v;
				v.carState.CallBacks.OnSpecialCallback += OnSelfTriggerSpecial;
				if (questManger != null)
					questManger.ListenSelfCar(v);
			}
		}

		protected virtual void SetIgnoreCollisionWithWall(CarView car)
		{
			if (car.CarPlayerType == PlayerType.Local)
				return;
			foreach (var c in car.BodyColliders)
			{
				if (c != null)
					c.isTrigger = true;
			}
		}

		/// <summary>
		/// Everything is loaded: the HUD is set up, the camera shows the track, then the start is
		/// asked for.
		/// </summary>
		public virtual void UILoaded()
		{
			var self = GameData.SelfCar;
			uiManager.Init(self == null ? null : self.carState, GameData.TeamRace, "RaceCamera");
			uiManager.AttachMsgHandler(uiManager.MainHandler);
			uiManager.OnItemClick += onItemButtonClick;
			uiManager.SetRearViewMirrorActive(true);
			uiManager.SetCurrentTime(0);
			if (questManger != null)
				questManger.ListenUI(uiManager);
			if (self != null)
			{
				if (CameraController.Current != null)
					CameraController.Current.Init(view, self.carState);
				loader.LoadMapCamera(self.transform);
				techniqueManager = new TechniqueManager();
				if (uiManager.RaceCamera != null)
					techniqueManager.InitUI(uiManager.RaceCamera.transform);
				techniqueManager.ListenSelfCar(self);
			}
			allLoaded = true;
			// Rank holds the loaded cars. Too few of them ends the race at once through
			// onLargeDelay instead of starting it.
			if (!_skipCarCheck && GameData.Rank.Count < MinPlayerCount)
			{
				D.LogWarning("Not enough cars: " + GameData.Rank.Count);
				onLargeDelay();
				return;
			}
			GameState.Status = RaceStatus.PRE_NAVIGATE;
			// The start request waits until the opening shot has played. With no StartAnim clips
			// the delay is 0.
			float delay = PreCameraNavigation();
			view.CallDelay(SendStartRequest, delay);
		}

		/// <summary>
		/// The camera's opening shot; returns how long it takes.
		/// </summary>
		public virtual float PreCameraNavigation()
		{
			RestoreCameraParam();
			// The delay is the sum of the StartAnim clip lengths. For example, clips of 2 s and
			// 1.5 s give 3.5 s, and null clips add nothing.
			float time = 0;
			var path = RacePathManager.ActiveInstance;
			if (path != null && path.StartAnim != null)
			{
				foreach (var clip in path.StartAnim)
				{
					if (clip != null)
						time += clip.length;
				}
			}
			return time;
		}

		/// <summary>
		/// Sends this client's readiness (with a time check) to the race server, which answers
		/// with the start.
		/// </summary>
		public virtual void SendStartRequest()
		{
			uiManager.DestroyDefaultReahEndEffect();
			if (!allLoaded)
				return;
			GameState.Status = RaceStatus.WAIT_FOR_RACING;
			// With the base SendCheckTimeRequest both branches send the same RaceCheckConnection.
			// Subclasses can override the first branch.
			if (CheckNetDelayOnStart)
				SendCheckTimeRequest();
			else
				send(new RaceCheckConnection(selfId()).ToArray());
		}

		/// <summary>
		/// The start: the countdown runs with the start QTE, then the cars go.
		/// </summary>
		public virtual void OnRevGameStart()
		{
			// A repeated start message during RACING is ignored. One that arrives during the
			// countdown restarts the countdown.
			if (view == null || GameState.Status == RaceStatus.RACING)
				return;
			GameState.Status = RaceStatus.START_REVERT_COUNT;
			countDownStart = DateTime.Now.Ticks;
			// GameStartTime is set StartDelayTime into the future, so update's elapsed time stays
			// negative and the clock stays hidden during the countdown. startRacing then resets it
			// to the real start.
			GameData.GameStartTime = Time.realtimeSinceStartup + RaceConfig.StartDelayTime;
			startGas = false;
			// missFlag stays true unless the start QTE is clicked, so startRacing shows a miss
			// when the player never pressed.
			missFlag = true;
			foreach (CarView car in GameData.Rank)
				car.ForceGround();
			// Removing the handler before adding it keeps exactly one onStartQte subscription when
			// the start message arrives again.
			uiManager.QTETipPanel.OnQteClick -= onStartQte;
			uiManager.QTETipPanel.OnQteClick += onStartQte;
			uiManager.ShowStartupQte(RaceConfig.StartDelayTime + 0.5f, RaceConfig.StartDelayTime - 0.5f, 1f, 0.5f, true, false, null, null);
			PreCountdown();
			view.CallDelay(startRacing, RaceConfig.StartDelayTime);
		}

		void onStartQte(byte level)
		{
			// The handler unsubscribes itself, so only the first click counts. A click with level
			// 0 gives no boost.
			uiManager.QTETipPanel.OnQteClick -= onStartQte;
			missFlag = false;
			startGas = level > 0;
			if (startGas && AcOnTriggerStartQte != null)
				AcOnTriggerStartQte();
		}

		public virtual void PreCountdown()
		{
			GameState.SelfRankLastChange = Time.time;
			uiManager.PreCountDown();
			if (audioManager != null && audioManager.Sound_daoshu1 != null && exAudio != null)
			{
				exAudio.clip = audioManager.Sound_daoshu1;
				exAudio.Play();
			}
		}

		void startRacing()
		{
			// If the race ended during the countdown, the cars are never released.
			if (view == null || GameState.GameOver)
				return;
			GameState.Status = RaceStatus.RACING;
			GameData.GameStartTime = Time.realtimeSinceStartup;
			foreach (CarView car in GameData.Rank)
			{
				// AI cars start driving on their own and the own car gets player control. Remote
				// cars are left alone here.
				if (car.CarPlayerType == PlayerType.AI)
				{
					if (car.MovementEnabled)
						car.StartAiMove(null);
				}
				else if (car == GameData.SelfCar)
				{
					car.SelfControlEnable = true;
					car.SetupHSEffect(true);
					car.SetupSmallGasAirflowEffect(true);
				}
			}
			// A click with level above 0 gives the boost. No click at all shows the miss. A click
			// with level 0 shows neither.
			if (startGas)
				HandleStartGas();
			else if (missFlag)
				uiManager.ShowQteMiss();
		}

		/// <summary>
		/// A good start: the own car gets a small boost.
		/// </summary>
		protected void HandleStartGas()
		{
			var self = GameData.SelfCar;
			if (self == null)
				return;
			// The boost is a CommonGasItem built with the car model's SmallN2ForceTime and a fresh
			// instance id. The own car is both its user and its only target.
			var gas = new CommonGasItem(2, self.carModel.SmallN2ForceTime);
			gas.Params.instanceId = buildInstanceId();
			self.ToggleItemAsTarget(gas, new ItemParams(new CarState[] { self.carState }, self.carState, gas.Params.instanceId, null));
		}
		#endregion

		#region frame loop
		protected virtual void update()
		{
			if (!allLoaded || GameData == null)
				return;
			// The time scale is forced back to 1 every frame unless the mode sets
			// _skipTimeScaleCheck.
			if (!_skipTimeScaleCheck && Time.timeScale > 1f)
				Time.timeScale = 1f;
			// During the closing shot the camera orbits the own car at 20 degrees per second
			// around the vertical axis, which is a full circle in 18 seconds.
			if (navigating && CameraController.Current != null && GameData.SelfCar != null)
			{
				var cam = CameraController.Current.transform;
				var center = GameData.SelfCar.transform.position;
				cam.position = center + Quaternion.Euler(0, 20f * Time.deltaTime, 0) * (cam.position - center);
				cam.LookAt(center);
			}
			float elapsed = Time.realtimeSinceStartup - GameData.GameStartTime;
			// Before the start (GameStartTime at 0 or still in the future) and after game over,
			// the clock, the input and the ranking are not updated.
			if (GameData.GameStartTime <= 0 || elapsed < 0 || GameState.GameOver)
				return;
			// After the own finish the clock freezes at GameFinishTime minus GameStartTime.
			uiManager.SetCurrentTime(GameState.ReachEnd ? GameData.GameFinishTime - GameData.GameStartTime : elapsed);
			var self = GameData.SelfCar;
			// Input is read only while the own car is still racing and LockedControl is off.
			if (self != null && !GameState.ReachEnd && !LockedControl)
				uiManager.GetInput(Singleton<GlobalData>.Instance.GameSettings.controlType, self.carState, true);
			UpdateRank();
		}

		/// <summary>
		/// Orders the cars: finished ones in finishing order, then by distance driven.
		/// </summary>
		public virtual void UpdateRank()
		{
			var rank = GameData.Rank;
			// Destroyed cars are dropped first, so the comparison never reads a null car.
			rank.RemoveAll(c => c == null);
			// The old order is copied because List.Sort is not stable. Finished cars keep their
			// previous relative order, and a car that has just finished sorts after those that
			// finished earlier, so this is finishing order.
			var order = new List<CarView>(rank);
			rank.Sort((a, b) =>
			{
				if (a.carState.ReachedEnd != b.carState.ReachedEnd)
					return a.carState.ReachedEnd ? -1 : 1;
				if (a.carState.ReachedEnd)
					return order.IndexOf(a).CompareTo(order.IndexOf(b));
				// Unfinished cars are ordered by PastDistance, the largest first.
				return b.carState.PastDistance.CompareTo(a.carState.PastDistance);
			});
			for (int i = 0; i < rank.Count; i++)
				rank[i].carState.Rank = i;
			var self = GameData.SelfCar;
			if (self == null)
				return;
			int now = self.carState.Rank;
			if (now != selfRank)
			{
				// AcOnRankChanged gets true when the own car moved up, for example from index 3 to
				// 1, and false when it dropped.
				if (selfRank >= 0 && AcOnRankChanged != null)
					AcOnRankChanged(now < selfRank);
				selfRank = now;
				GameState.SelfRankLastChange = Time.time;
				// The rank display and OnRanking update only when the own rank changed, not on
				// every frame.
				uiManager.SetRank(rank, now);
				if (GameState.OnRanking != null)
					GameState.OnRanking(rank);
			}
		}

		public virtual void OnGUI()
		{
			if (!guiDebug || GameData.SelfCar == null)
				return;
			var s = GameData.SelfCar.carState;
			// Rank is shown one-based.
			GUILayout.Label(GameState.Status + " lap " + s.PastLapCount + "/" + GameData.TotalLap + " rank " + (s.Rank + 1));
		}
		#endregion

		#region cars and items
		public ushort buildInstanceId()
		{
			instanceSeed++;
			if (instanceSeed == 0)
				instanceSeed = 1;
			return instanceSeed;
		}

		protected uint selfId()
		{
			var self = GameData.SelfCar;
			// Prefers the own car's player id, then the global player info, and gives 0 when
			// neither exists.
			if (self != null && self.PlayerInfo != null)
				return self.PlayerInfo.PlayerId;
			var p = Singleton<GlobalData>.Instance.PlayerInfo;
			return p == null ? 0 : (uint)p.PlayerId;
		}

		protected void send(byte[] data)
		{
			// Messages are dropped without notice when there is no race connection.
			if (connection != null)
				connection.Send(data);
		}

		/// <summary>
		/// Sends a race message on the race connection.
		/// </summary>
		public void SendRaceData(byte[] data)
		{
			send(data);
		}

		protected virtual void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, object o)
		{
			if (car == null || car.view == null)
				return;
			// Any car hit by an attack item plays the crash. The item small view below opens and
			// closes only for the own car.
			if (type == ItemCallbackType.Hitted && RaceItemFactory.IsAttack(id))
				car.view.PlayOnCrash();
			if (car != (GameData.SelfCar == null ? null : GameData.SelfCar.carState))
				return;
			if (type == ItemCallbackType.Start)
				uiManager.ShowItemSmallView(car, id);
			else if (type == ItemCallbackType.End)
				uiManager.DismissSmallView(0);
		}

		protected virtual void onItemButtonClick(int index)
		{
		}

		/// <summary>
		/// A car drove through an item box; only item races hand out items.
		/// </summary>
		public virtual void OnCarHitItemBox(CarView car)
		{
		}

		protected void SetItemSmallIcon(CarState car)
		{
			if (car != null && car.view != null && car.view.UserData is CarUIComponent)
				uiManager.ShowRankSmallIcon(car);
		}

		/// <summary>
		/// Takes the item box rows off the track.
		/// </summary>
		protected void RemoveItemBoxes(GameObject path)
		{
			if (path == null)
				return;
			var boxes = path.transform.Find("ItemBoxes");
			// Searches under an ItemBoxes child if there is one, otherwise directly under the
			// path. Only children whose names start with RaceDefineEx.ItemBoxRowName are
			// destroyed.
			var root = boxes != null ? boxes : path.transform;
			for (int i = root.childCount - 1; i >= 0; i--)
			{
				var child = root.GetChild(i);
				if (child.name.StartsWith(RaceDefineEx.ItemBoxRowName))
					UnityEngine.Object.Destroy(child.gameObject);
			}
		}

		protected bool IsLady(CarView car)
		{
			if (car == null || car.PlayerInfo == null)
				return false;
			var m = car.PlayerInfo.Info<RoomMember>();
			// True when the member's Sex is anything but 1. False when the car has no player info.
			return m != null && m.Player.Sex != 1;
		}

		protected virtual void OnSelfTriggerSpecial(CarState car, SpecialTriggerBase sp, SpecialCallback type)
		{
			// Only entering a trigger matters. Translate plays the fly animation and fires
			// AcOnTriggerAirQte. Acc gives a gas item built with RaceConfig.SpeedUpTime.
			if (type != SpecialCallback.Enter || sp == null)
				return;
			if (sp.Type == SpecialType.Translate)
			{
				car.view.PlayOnFly(IsLady(car.view));
				if (AcOnTriggerAirQte != null)
					AcOnTriggerAirQte();
			}
			else if (sp.Type == SpecialType.Acc)
			{
				var gas = new CommonGasItem(2, RaceConfig.SpeedUpTime);
				car.view.ToggleItemAsTarget(gas, new ItemParams(new CarState[] { car }, car, buildInstanceId(), null));
			}
		}

		protected void SetPetSkillUIActive(bool on, int index)
		{
			uiManager.SetPetSkillActive(on, index);
		}

		/// <summary>
		/// Gives a car the driving values of a car the player owns.
		/// </summary>
		protected void SetCarParams(CarView car, CarVO vo)
		{
			if (car == null || vo == null || vo.carInfo == null)
				return;
			var m = car.carModel;
			m.CarWeight = vo.carInfo.m_weight;
			// The force slots are power, then the two jet powers, with m_sjet_power filling both
			// of the last two slots. The four curves pair one to one with these slots.
			m.EngineForces = new Float[] { vo.carInfo.m_power, vo.carInfo.m_bjet_power, vo.carInfo.m_sjet_power, vo.carInfo.m_sjet_power };
			m.EngineCurves = new AnimationCurve[] { vo.car_engine_curve, vo.car_gas_curve, vo.car_small_gas_curve, vo.car_small_gas_curve2 };
			car.CarId = vo.car_id;
			// Runs last, so the max speeds are recomputed from the new forces and curves.
			car.Controller.UpdateMaxSpeeds();
		}

		protected BravoXData GetBravoXData(BravoXDataType type)
		{
			BravoXData data;
			// data stays null when there is no preset for the type, and InitMapColorFilter then
			// disables the filter.
			BravoX.Presets.TryGetValue(type, out data);
			return data;
		}

		protected void InitMapColorFilter(BravoX filter, BravoXData data)
		{
			if (filter == null)
				return;
			filter.enabled = data != null;
			if (data != null)
				filter.Apply(data);
		}
		#endregion

		#region end
		public virtual void OnLapFinish(CarState state)
		{
			// Runs on every lap. Below TotalLap it only shows a lap flag for the own car. With
			// TotalLap 3, PastLapCount 2 shows the last-lap flag and 1 shows the lap-2 flag. With
			// TotalLap 2, PastLapCount 1 shows only the last-lap flag, because that branch is
			// tested first.
			if (state.PastLapCount < GameData.TotalLap)
			{
				if (state.view == GameData.SelfCar)
				{
					if (state.PastLapCount == GameData.TotalLap - 1)
						uiManager.ShowLastlapFlag();
					else if (state.PastLapCount == 1)
						uiManager.ShowLap2Flag();
				}
				return;
			}
			// A car already marked as finished, for example by OnRevOtherReachEnd, is not finished
			// twice.
			if (state.ReachedEnd)
				return;
			state.ReachedEnd = true;
			if (state.CallBacks.OnReachEnd != null)
				state.CallBacks.OnReachEnd(true);
			// Rank is recomputed before OnReachEnd, so the own car's rank 0 check sees the
			// finishing order.
			UpdateRank();
			// AI finishes are reported to the server by this client. Remote players' finishes are
			// not sent from here.
			if (state.view == GameData.SelfCar)
				OnReachEnd();
			else if (state.CarPlayerType == PlayerType.AI && state.view.PlayerInfo != null)
				SendAIReachEnd((int)state.view.PlayerInfo.PlayerId);
		}

		/// <summary>
		/// The own car crossed the line: the finish is shown and sent to the server.
		/// </summary>
		public virtual void OnReachEnd()
		{
			if (GameState.ReachEnd)
				return;
			GameState.ReachEnd = true;
			// ReachEndCount also counts other finishers recorded by OnRevOtherReachEnd.
			GameState.ReachEndCount++;
			GameState.Status = RaceStatus.REACH_END;
			GameData.GameFinishTime = Time.realtimeSinceStartup;
			var self = GameData.SelfCar;
			if (self != null)
			{
				self.SelfControlEnable = false;
				// Player control is switched off and autoMove takes over the own car after the
				// line.
				self.autoMove = true;
				// Rank 0 is first place.
				if (self.carState.Rank == 0)
				{
					uiManager.ShowWinFlag();
					self.PlayWin();
				}
			}
			uiManager.ShowFinishFlag(true);
			SendReachEndInfo();
		}

		public virtual void OnRevOtherReachEnd(uint other)
		{
			if (view == null)
				return;
			// A finish that arrives before this client has loaded means it is too far behind, so
			// it leaves the race.
			if (!allLoaded)
			{
				onLargeDelay();
				return;
			}
			CarState state;
			if (GameData.AllPlayers.TryGetValue(other, out state) && !state.ReachedEnd)
			{
				state.ReachedEnd = true;
				GameState.ReachEndCount++;
			}
			// The first other finish while the own car is still racing starts the last countdown.
			// Later finishes only update the count.
			if (!GameState.ReachEnd && GameState.Status == RaceStatus.RACING)
			{
				GameState.Status = RaceStatus.END_REVERT_COUNT;
				PostCountdown();
			}
			resultWarning();
		}

		/// <summary>
		/// Someone finished: the rest have a last countdown.
		/// </summary>
		protected void PostCountdown()
		{
			uiManager.PostCountDown(() =>
			{
				if (!GameState.ReachEnd && !GameState.GameOver)
					gameOver();
			});
		}

		public virtual bool UpdateStopIcon()
		{
			return GameState.SomeReachedEnd && !GameState.ReachEnd;
		}

		protected void resultWarning()
		{
			if (UpdateStopIcon())
				uiManager.ShowStopIcon();
		}

		public virtual void OnRevGameOver()
		{
			if (view == null)
				return;
			gameOver();
		}

		/// <summary>
		/// The race is over: every car stops.
		/// </summary>
		protected void gameOver()
		{
			// Runs only once. Later calls from the result or from the countdown return at once.
			if (GameState.GameOver)
				return;
			GameState.GameOver = true;
			// OnRevGameResult uses gameOverTime to shorten the flag wait by the time already
			// passed.
			gameOverTime = Time.time;
			StopAllCar();
			if (!GameState.ReachEnd)
				uiManager.ShowFinishFlag(false);
			if (questManger != null)
				questManger.SendQuest();
		}

		public virtual void StopAllCar()
		{
			foreach (CarView car in GameData.Rank)
			{
				car.SelfControlEnable = false;
				car.autoMove = false;
				car.AiEnable = false;
				car.DisableMovement();
			}
		}

		/// <summary>
		/// Holds a car still where it is.
		/// </summary>
		public void EndClamp(CarView car)
		{
			if (car == null)
				return;
			car.SelfControlEnable = false;
			car.autoMove = false;
			car.DisableMovement();
		}

		public virtual void OnRevGameResult(RaceGameResult raceResult)
		{
			if (view == null)
				return;
			if (!allLoaded)
			{
				onLargeDelay();
				return;
			}
			GameState.GotGameResult = true;
			GameData.Results = raceResult.players ?? new RacePlayerResult[0];
			GameData.winTeam = raceResult.winTeam;
			setResultMember(GameData.Results);
			// If the race is already over, the wait is what remains of OverFlagDuration since
			// gameOver, clamped to 0..OverFlagDuration. For example, 3 s with 1 s gone gives 2 s.
			// Otherwise it is the full OverFlagDuration, plus FinishFlagDuration when the own car
			// never finished.
			float delay = GameState.GameOver ? Mathf.Clamp(RaceConfig.OverFlagDuration - (Time.time - gameOverTime), 0, RaceConfig.OverFlagDuration) : RaceConfig.OverFlagDuration + (GameState.ReachEnd ? 0 : RaceConfig.FinishFlagDuration);
			// gameOver is called only after the delay is computed, because it sets GameOver and
			// gameOverTime.
			gameOver();
			// Up to 3 results that have a time go on the podium.
			view.CallDelay(() => loadRewardBackground(calRewarders(GameData.Results, 3)), delay);
		}

		/// <summary>
		/// Ties each result to its racer's room member.
		/// </summary>
		protected void setResultMember(RacePlayerResult[] results)
		{
			if (results == null || GameData.PlayerInfos == null)
				return;
			foreach (var r in results)
			{
				// A result whose PlayerId matches no seated player gets no member info, and
				// showResult skips it.
				var m = GameData.PlayerInfos.Find(p => (uint)p.Player.PlayerId == r.PlayerId);
				if (m != null)
					r.SetInfo(m);
			}
		}

		/// <summary>
		/// How many racers reach the podium: the first count who have a time.
		/// </summary>
		protected int calRewarders(RacePlayerResult[] players, int count)
		{
			int n = 0;
			if (players != null)
			{
				foreach (var p in players)
				{
					// Counts results with TimeCost above 0 in any position, up to count. For
					// example, times 0, 50, 60, 70 with count 3 give 3.
					if (n < count && p.TimeCost > 0)
						n++;
				}
			}
			return n;
		}

		protected virtual void loadRewardBackground(int platformOver)
		{
			var results = GameData.Results;
			// Copies the first platformOver results, never more results than exist.
			var rewarders = new RacePlayerResult[Mathf.Min(platformOver, results.Length)];
			Array.Copy(results, rewarders, rewarders.Length);
			loadRewardBackground(rewarders);
		}

		protected virtual void loadRewardBackground(RacePlayerResult[] rewarders)
		{
			showResult();
			ShowPlatFormOver();
		}

		/// <summary>
		/// Shows the race result on the HUD.
		/// </summary>
		protected virtual void showResult()
		{
			if (GameData == null || view == null || uiManager.MainHandler == null)
				return;
			GameState.Status = RaceStatus.REACH_END;
			uiManager.MainHandler.SetAsCurrent();
			// There is one row per result, found by resultLineAnchor with the index, so the first
			// row's anchor is AnchorResultLine0.
			var rows = new UIHandler[GameData.Results.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				var r = GameData.Results[i];
				var sender = uiManager.MainHandler.GetScriptByName<UIMessageSender>(string.Format(resultLineAnchor, i));
				var m = r.Info<RoomMember>();
				// Rows without an anchor or without member info stay null and are left out.
				if (sender == null || m == null)
					continue;
				RaceUIManager.SetResultAnimation(i, sender);
				// The row's own labels: every row has its RankNum, NameLabel and TimeLabel.
				rows[i] = new UIHandler();
				foreach (var label in sender.GetComponentsInChildren<UIMessageSender>())
					rows[i].AddScript(label);
				bool isSelf = r.PlayerId == selfId();
				// A TimeCost of 0 means no finish, so the rank is passed as -1 and the time is
				// flagged.
				uiManager.setRankNum(r.TimeCost == 0 ? -1 : r.Rank, rows[i]);
				// TimeCost is in milliseconds, as sent by SendReachEndInfo. For example, 83500 is
				// shown as 83.5 s.
				uiManager.setResultTime(r.TimeCost * 1e-3f, rows[i], isSelf, r.TimeCost == 0);
				uiManager.setResultName(m.Player.PlayerName, isSelf, rows[i]);
				uiManager.setResultGold(m, rows[i], (int)r.BaseGold, (int)r.AddGold, isSelf);
				uiManager.setResultExp(m, rows[i], (int)r.BaseExp, (int)r.AddExp, isSelf);
			}
		}

		/// <summary>
		/// After the result: back to where the race was started from.
		/// </summary>
		protected virtual void ShowPlatFormOver()
		{
			view.CallDelay(() =>
			{
				// After 5 seconds the scene is popped, but only if the CommonRace scene is still
				// the current one.
				if (Singleton<SceneManager>.Instance.CurrentScene != null && Singleton<SceneManager>.Instance.CurrentScene.Id == SceneId.CommonRace)
					Singleton<SceneManager>.Instance.PopScene();
			}, 5f);
		}

		/// <summary>
		/// The race cannot go on for this client (it fell too far behind, or the net failed).
		/// </summary>
		protected void onLargeDelay()
		{
			D.LogWarning("Race: too late, leaving.");
			// GameOver is set before the exit message is sent, so OnExitRoom later does not send
			// it again.
			GameState.GameOver = true;
			StopAllCar();
			SendExitRoomnfo();
			Singleton<SceneManager>.Instance.PopScene();
		}

		/// <summary>
		/// Leaves the race: messages and frame loop stop, the HUD and sounds are released.
		/// </summary>
		public virtual void OnExitRoom()
		{
			if (exited)
				return;
			exited = true;
			// The exit message goes out only if the race was not already over.
			if (view != null && !GameState.GameOver)
				SendExitRoomnfo();
			// The handler is cleared only if it still belongs to this race, so a handler set by a
			// newer race stays.
			if (connection != null && receiver != null && connection.OnProcess == receiver.OnRev)
				connection.OnProcess = null;
			if (view != null)
				view.OnUpdate -= update;
			if (audioManager != null)
				audioManager.UnInit();
			if (uiManager != null)
				uiManager.UnInit();
			StopPostNavigation();
			GameState.Release();
			// Every car's callbacks are cleared before GameData is released, so no car keeps
			// handlers pointing back at this manager.
			foreach (var car in GameData.AllPlayers.Values)
				car.CallBacks.Clear();
			GameData.Release();
			// The start, finish, over and result handlers check view, so server messages that
			// arrive after this are ignored.
			view = null;
		}
		#endregion

		#region camera
		public virtual void RestoreCameraParam()
		{
			var cam = CameraController.Current;
			if (cam == null || cam.ViewCamera == null)
				return;
			cam.ViewCamera.fieldOfView = cam.NormalFieldOfView;
			// The far clip comes from the active path when there is one. Otherwise it is left as
			// it was.
			if (RacePathManager.ActiveInstance != null)
				cam.ViewCamera.farClipPlane = RacePathManager.ActiveInstance.CameraFarClip;
		}

		/// <summary>
		/// The closing shot: the camera circles the own car.
		/// </summary>
		public void PostCameraNavigate()
		{
			if (CameraController.Current == null)
				return;
			// CameraController is disabled so that update alone moves the camera while navigating
			// is set.
			CameraController.Current.enabled = false;
			navigating = true;
		}

		public void StopPostNavigation()
		{
			navigating = false;
			if (CameraController.Current != null)
				CameraController.Current.enabled = true;
		}

		protected void resetCameraRot()
		{
			var cam = CameraController.Current;
			var self = GameData.SelfCar;
			if (cam == null || self == null)
				return;
			cam.transform.rotation = Quaternion.LookRotation(self.transform.forward);
			// Places the camera cam.distance behind and cam.height above the own car, looking
			// along the car's forward direction.
			cam.transform.position = self.transform.position - self.transform.forward * cam.distance + Vector3.up * cam.height;
		}

		/// <summary>
		/// Puts the HUD in its starting state: time, rank, gas and items.
		/// </summary>
		protected void UpdateUIData()
		{
			uiManager.SetCurrentTime(0);
			uiManager.SetGasValue(GasType.Single, 0, 0);
			var self = GameData.SelfCar;
			if (self == null)
				return;
			uiManager.SetRank(GameData.Rank, self.carState.Rank);
			uiManager.SetItemIcon(self.carState.Items);
		}

		/// <summary>
		/// At the start the cars pass through each other for a few seconds, then collide again.
		/// </summary>
		protected IEnumerator layerCollideFading()
		{
			// The cars are copied first, so cars leaving the race during the wait do not change
			// the loop. The null check skips cars destroyed in the meantime.
			var cars = new List<CarView>(GameData.Rank);
			// SetIgnoreCollisionWithWall skips the local car, so only the other cars become
			// triggers. After 3 seconds every car, including the local one, gets solid colliders.
			foreach (var car in cars)
				SetIgnoreCollisionWithWall(car);
			yield return new WaitForSeconds(3f);
			foreach (var car in cars)
			{
				if (car == null)
					continue;
				foreach (var c in car.BodyColliders)
				{
					if (c != null)
						c.isTrigger = false;
				}
			}
		}
		#endregion

		#region race server messages
		public virtual void SendCheckTimeRequest()
		{
			send(new RaceCheckConnection(selfId()).ToArray());
		}

		public virtual void SendReachEndInfo()
		{
			var self = GameData.SelfCar;
			// The race time in whole milliseconds, rounded down. For example, 83.5127 s becomes
			// 83512.
			int ms = Mathf.FloorToInt((GameData.GameFinishTime - GameData.GameStartTime) * 1000);
			send(new RaceReachEnd(selfId(), ms).ToArray());
			// The final position is sent after the finish time, and only when the own car exists.
			if (self != null)
				send(new RaceFinalPosition(selfId(), self.transform.position, self.carState.PastDistance).ToArray());
		}

		public virtual void SendAIReachEnd(int aiPlayerId)
		{
			// The AI's time is taken at the moment this client sees it finish.
			int ms = Mathf.FloorToInt((Time.realtimeSinceStartup - GameData.GameStartTime) * 1000);
			send(new RaceReachEnd((uint)aiPlayerId, ms).ToArray());
		}

		public virtual void SendExitRoomnfo()
		{
			send(new RacePlayerExitRoom(selfId()).ToArray());
		}

		public virtual void OnRevOther(byte subtype, byte[] data)
		{
			D.Log("Race message " + subtype + " not handled by " + GetType().Name);
		}

		public virtual void OnRevSomeExitRoom(uint playerId)
		{
			CarState state;
			// Unknown ids are ignored. A leaving racer's car is removed from both lookups and its
			// object is destroyed.
			if (GameData == null || !GameData.AllPlayers.TryGetValue(playerId, out state))
				return;
			GameData.AllPlayers.Remove(playerId);
			if (state.view != null)
			{
				GameData.Rank.Remove(state.view);
				UnityEngine.Object.Destroy(state.view.gameObject);
			}
		}

		public virtual void OnRevEnterMap(RaceRoomInfo info)
		{
			GameData.PlayerCount = info.Number;
		}

		public virtual void OnRevCorrectPosition(float x, float y)
		{
			var self = GameData.SelfCar;
			if (self == null)
				return;
			// The server's x and y are the ground plane x and z. The height is kept and the car is
			// put back on the ground.
			self.transform.position = new Vector3(x, self.transform.position.y, y);
			self.ForceGround();
		}

		/// <summary>
		/// Another racer used an item: it works on the cars it names.
		/// </summary>
		public virtual void OnRevUseItem(RaceUseItem use)
		{
			// Messages about the own player's items are ignored.
			if (GameData == null || use.PlayerId == selfId())
				return;
			var item = RaceItemFactory.BuildItemById((RaceItemId)use.ItemId);
			if (item == null)
				return;
			CarState user;
			// An unknown user leaves user null. Targets not found in AllPlayers are dropped by
			// targetsOf.
			GameData.AllPlayers.TryGetValue(use.PlayerId, out user);
			item.Toggle(new ItemParams(targetsOf(use.TargetIds), user, use.InstanceId, null) { position = use.Position });
		}

		/// <summary>
		/// The race server picked an item for an AI car: the AI uses it.
		/// </summary>
		public virtual void OnRevAIResponse(RaceAIResponse rep)
		{
			// Index is a position in the current Rank order, so it is checked against Rank's
			// length.
			if (GameData == null || rep.Index >= GameData.Rank.Count)
				return;
			var item = RaceItemFactory.BuildItemById((RaceItemId)rep.ItemId);
			if (item == null)
				return;
			var ai = GameData.Rank[(int)rep.Index].carState;
			var p = new ItemParams(targetsOf(rep.Targets), ai, rep.InstanceId, null);
			// The lay position is computed from the first target, or from no target when the list
			// is empty.
			p.position = RaceItemFactory.GetLayPosition(item.ItemId, p.targets.Length > 0 ? p.targets[0] : null, ai);
			item.Toggle(p);
		}

		/// <summary>
		/// A laid item was run into on another client: it works here too.
		/// </summary>
		public virtual void OnRevTriggerPassive(RaceTogglePassivetem toggle)
		{
			TriggerData td;
			if (!GameState.PassiveList.TryGetValue(toggle.InstanceId, out td))
				return;
			// The entry is removed before the player is looked up. An unknown player still uses it
			// up, and a repeated message finds nothing.
			GameState.PassiveList.Remove(toggle.InstanceId);
			CarState car;
			if (!GameData.AllPlayers.TryGetValue(toggle.PlayerId, out car) || td.Item == null)
				return;
			var trigger = td.Item as PassiveTrigger;
			if (trigger != null)
				trigger.OnHit(car);
			else
				td.Item.Affect(car);
		}

		CarState[] targetsOf(uint[] ids)
		{
			// Null ids give an empty array. Ids not in AllPlayers are left out.
			var list = new List<CarState>();
			if (ids != null)
			{
				foreach (var id in ids)
				{
					CarState s;
					if (GameData.AllPlayers.TryGetValue(id, out s))
						list.Add(s);
				}
			}
			return list.ToArray();
		}

		public void onPing(byte[] data)
		{
			var ping = new RacePing(data);
			// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. NetDelay is that
			// value minus ping.Time.
			long now = DateTime.Now.Ticks / 10000;
			GameData.NetDelay = now - (long)ping.Time;
		}
		#endregion
	}
}
