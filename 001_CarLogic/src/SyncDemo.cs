/*
 * A debug menu for testing movement sync between the local car and a second copy of it that is
 * driven only by the local car's own sync packets. The user finds the self car, then builds the
 * sync car. When the loader reports the copy loaded, loadCarOver hooks the self car's send action,
 * so each outgoing packet is replayed onto the copy after a random emulated delay. Each frame the
 * menu also pushes its tuning values into the static sync settings. Replay drains a buffer of
 * movement samples through the same delayed path, one per send interval.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using CarLogic;

public class SyncDemo : DemoBase {
	private CarView selfCar;
	private CarView syncCar;

	#region emulation delay

	private float interval = 0.15f;
	private float recDelay = 0;
	private float curDelay = 0;
	/// <summary>
	/// These start from the current static settings so the menu opens showing live values;
	/// drawEmuDelay writes them back.
	/// </summary>
	private bool useSyncKeySpeed = SyncMoveSender.UseSyncKeySpeed;
	private float syncKeyAngle = SyncMoveSender.SyncKeyAngle;
	private float syncKeySpeed = SyncMoveSender.SyncKeySpeed;
	private int minDelay = 250;
	private int maxDelay = 400;
	private bool focusOnSync = false;
	private const int inc = 50;
	#endregion

	#region record and replay

	private float lastTime = 0;
	private string fileName = "sync.bin";
	private System.IO.MemoryStream ms;
	private System.IO.BinaryWriter bw;
	private LinkedList<MovementData> buf = new LinkedList<MovementData>();
	private System.IO.BinaryReader br;
	private bool fileLoaded = false;
	#endregion

	public SyncDemo (AbstractView v) : base (v) {
		// Every loaded car reaches loadCarOver, which acts only on the sync player type.
		speedRaceLoader.LoadCarFinish += this.loadCarOver;
	}

	protected override void drawMenu () {
		base.drawMenu ();

		GUILayout.BeginHorizontal ();
		if (this.selfCar == null) {
			if (GUILayout.Button ("Find Self Car")) {
				this.findCar ();
			}
		}
		else if (this.syncCar == null) {
			GUILayout.BeginHorizontal ();
			// focusOnSync is read when the copy finishes loading, so it must be set before
			// pressing Build.
			this.focusOnSync = GUILayout.Toggle (this.focusOnSync, string.Empty);
			GUILayout.Box ("Focus");
			if (GUILayout.Button ("Build Sync Car")) {
				this.loadSyncCar ();
			}
			GUILayout.EndHorizontal ();

		}
		GUILayout.EndHorizontal ();

		drawEmuDelay ();
		drawRecord ();
		drawItemEmu ();
	}

	private void drawEmuDelay () {
		GUILayout.BeginHorizontal ();
		GUILayout.Box ("ReceiveDelay:");
		if (GUILayout.Button ("-", GUILayout.Width(30))) {
			// Steps of 0.05 s, clamped at zero.
			this.recDelay = Mathf.Max (0, this.recDelay - 0.05f);
		}
		GUILayout.Box (this.recDelay.ToString (), GUILayout.Width (50));
		if (GUILayout.Button ("+", GUILayout.Width (30))) {
			this.recDelay += 0.05f;
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal();
		useSyncKeySpeed = GUILayout.Toggle(useSyncKeySpeed, "UseSyncKeySpeed");
		// Written every frame, unlike the values below, which are pushed only once a self car
		// exists.
		SyncMoveSender.UseSyncKeySpeed = useSyncKeySpeed;
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal ();
		GUILayout.Box ("SyncKeyAngle:");
		if (GUILayout.Button ("-", GUILayout.Width(30))) {
			this.syncKeyAngle = Mathf.Max (0, this.syncKeyAngle - 0.05f);
		}
		GUILayout.Box (this.syncKeyAngle.ToString (), GUILayout.Width (50));
		if (GUILayout.Button ("+", GUILayout.Width (30))) {
			this.syncKeyAngle += 0.05f;
		}
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal ();
		// Shown in km/h: the stored value times 3.0 times 3.6. For example, 1.0 shows as 10.8, and
		// "+" gives 11.8, which converts back to about 1.093.
		float kmph = this.syncKeySpeed * 3.0f * 3.6f;
		GUILayout.Box ("SyncKeySpeed:");
		if (GUILayout.Button ("-", GUILayout.Width(30))) {
			kmph = Mathf.Max (0, kmph - 1.0f);
		}
		GUILayout.Box (kmph.ToString (), GUILayout.Width (50));
		if (GUILayout.Button ("+", GUILayout.Width (30))) {
			kmph += 1;
		}
		// This runs every frame, not only on a click, so the stored value is round-tripped through
		// the conversion each time.
		this.syncKeySpeed = kmph / 3.0f / 3.6f;
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal();
		GUILayout.Box("SendInterval:");
		if (GUILayout.Button("--", GUILayout.Width(30))) {
			this.interval = Mathf.Max(0, this.interval - 0.1f);
		}
		if (GUILayout.Button("-", GUILayout.Width(30))) {
			this.interval = Mathf.Max(0, this.interval - 0.01f);
		}
		GUILayout.Box(this.interval.ToString(), GUILayout.Width(50));
		if (GUILayout.Button("+", GUILayout.Width(30))) {
			this.interval += 0.01f;
		}
		if (GUILayout.Button("++", GUILayout.Width(30))) {
			this.interval += 0.1f;
		}
		GUILayout.EndHorizontal();

		GUILayout.Box ("Emulate Delay(ms):" + ((int)(this.curDelay * 1000)));
		GUILayout.BeginHorizontal ();
		GUILayout.Box ("Min:");
		if (GUILayout.Button ("-", GUILayout.Width(30))) {
			this.minDelay = Mathf.Max (0, this.minDelay - inc);
		}
		GUILayout.Box (this.minDelay.ToString (), GUILayout.Width (50));
		if (GUILayout.Button ("+", GUILayout.Width (30))) {
			// Min is capped at max, and max is floored at min, so min never exceeds max.
			this.minDelay = Mathf.Min (this.minDelay + inc, this.maxDelay);
		}

		GUILayout.Box ("Max:");
		if (GUILayout.Button ("-", GUILayout.Width(30))) {
			this.maxDelay = Mathf.Max (this.minDelay, this.maxDelay - inc);
		}
		GUILayout.Box (this.maxDelay.ToString (), GUILayout.Width (50));
		if (GUILayout.Button ("+", GUILayout.Width (30))) {
			this.maxDelay = inc + this.maxDelay;
		}
		GUILayout.EndHorizontal ();

		// Until a self car is found, edits stay in these fields and reach no controller.
		if (selfCar) {
			selfCar.SyncController.AsyncInterval = interval;
			SyncMoveSender.SyncKeyAngle = syncKeyAngle;
			SyncMoveSender.SyncKeySpeed = syncKeySpeed;
			SyncMoveControllerNew.AsyncDelayTime = recDelay;
		}
	}

	private void drawRecord () {
		GUILayout.BeginHorizontal ();
		GUILayout.Box ("Record To File:");
		fileName = GUILayout.TextField (fileName, GUILayout.Width (90));
		if (GUILayout.Button ("StartRecord")) {
			this.startRecord ();
		}
		GUILayout.EndHorizontal ();
		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("Save")) {
			this.save ();
		}
		if (GUILayout.Button ("Discard")) {
			this.discard ();
		}
		if (GUILayout.Button ("Load")) {
			this.load ();
		}
		if (fileLoaded && GUILayout.Button("Replay")) {
			this.startReplay();
		}
		GUILayout.EndHorizontal ();
	}

	private void drawItemEmu () {
		if (GUILayout.Button ("ToggleBanana")) {
			this.toggleBanana ();
		}
	}

	private void toggleBanana () {
		PassiveTrigger pTrigger =
			RaceItemFactory.BuildTriggerById (RaceItemId.Banana, (ushort)100);
		if (pTrigger != null) {
			pTrigger.ItemObject = new GameObject ("go");
			// The effect targets the sync car's state. The item heading comes from the car's
			// horizontal velocity.
			ItemParams args = new ItemParams (null, this.syncCar.carState, 
				(ushort)100, null);
			Vector3 vel = this.syncCar.carState.velocity;
			vel.y = 0;
			// This is the yaw from forward to the flattened velocity. For example, a velocity of
			// (1,0,0) gives 90 degrees.
			args.DirY = Quaternion.FromToRotation (Vector3.forward, vel).eulerAngles.y;
			pTrigger.User = 24;
			pTrigger.ApplyEffect (args);
		}
	}

	private void startRecord () {
		// A 10 KB initial capacity; the stream grows as needed.
		this.ms = new System.IO.MemoryStream (10 * 1024);
		this.bw = new System.IO.BinaryWriter (this.ms);
		if (this.selfCar != null) {
			// Routes self car sends into onSelfCarSendTransform, which records while bw is set.
			this.selfCar.SyncController.OnSelfCarSendAction =
				this.onSelfCarSendTransform;
			this.selfCar.SyncEnable = true;
		}
	}

	private void save () {
	}

	private void discard () {
		// With bw null, sends are no longer recorded and replay is allowed to run.
		this.ms = null;
		this.bw = null;
	}

	private void load () {
	}

	/// <summary>
	/// The sync car is snapped to the first sample, but the sample is not removed, so the first
	/// replay tick sends it again.
	/// </summary>
	private void startReplay () {
		if (this.syncCar == null) {
			Toast.MakeText ("Please build sync car first!", 1f, ToastMark.error);
		} else if (this.buf.First == null) {
			Toast.MakeText ("Empty record", 1f, ToastMark.error);
		} else {
			view.OnUpdate += this.replay;
			MovementData md = this.buf.First.Value;
			this.syncCar.transform.position = md.Position;
			this.syncCar.transform.rotation = md.Rotation;
			this.syncCar.carState.velocity = md.Velocity;
		}
	}

	private void replay () {
		// Stops on an empty buffer, a missing copy or an active recording. It then unsubscribes
		// itself, hides the Replay button and restores the live send hook.
		if (this.buf.First == null || this.syncCar == null ||  this.bw != null) {
			this.view.OnUpdate -= this.replay;
			this.fileLoaded = false;
			if (this.selfCar) {
				this.selfCar.SyncController.OnSelfCarSendAction = this.onSelfCarSendTransform;
			}
		} else {
			// Paces replay to one sample per sync car interval. lastTime is the only timestamp
			// kept.
			if (Time.time - this.lastTime > this.syncCar.AsyncInterval) {
				MovementData md = this.buf.First.Value;
				this.buf.RemoveFirst ();
				this.lastTime = Time.time;
				// Replayed samples pass through the same random delay as live packets.
				this.onSelfCarSendTransform (md.ToArray ());
			}
		}
	}

	private void record (byte[] data) {
	}

	private void onSelfCarSendTransform (byte[] data) {
		if (this.syncCar == null || data == null) {
			return;
		}
		if (this.bw != null) {
			this.record (data);
		}

		// Uniform in [min, max] seconds. For example, min 250, max 400 and a random value of 0.5
		// give 0.325 s, or 325 ms.
		this.curDelay = this.minDelay * 0.001f + (this.maxDelay - this.minDelay) * 0.001f * UnityEngine.Random.value;
		if (syncCar) {
			syncCar.SetDebugNetDelay((long)(curDelay * 1000));
		}
		// Enabled is checked only when the call is scheduled. The lambda keeps this packet's bytes
		// until it runs curDelay seconds later.
		if (this.syncCar && this.syncCar.enabled) {
			this.view.CallDelay (() => {
				// Turns the copy's map marker red when a delayed packet is applied.
				if (this.syncCar.MapMarkController) {
					this.syncCar.MapMarkController.SetColor(Color.red);
				}
				if (null == this.syncCar)
					D.LogWarning("syncCar is null !!!");
				MovementData md = new MovementData(data);
				this.syncCar.SyncMovement(md, false);
			},  this.curDelay);
		}
	}

	private void loadCarOver (CarView v) {
		// Only the sync copy is set up here; other loaded cars are left alone.
		if (v.CarPlayerType == PlayerType.PlayerSync) {
			this.syncCar = v;
			// The copy spawns at the self car's pose, so it depends on selfCar already being set.
			v.transform.position = this.selfCar.transform.position;
			v.transform.rotation = this.selfCar.transform.rotation;
			// Since both cars start overlapping, every enabled collider pair between them is set
			// to ignore collisions once the copy starts.
			v.OnStart += () => {
				Collider[] selfCols = this.selfCar.GetComponentsInChildren<Collider> ();
				Collider[] cols = v.GetComponentsInChildren<Collider> ();
				for (int i = 0; i < cols.Length; i++) {
					for (int j = 0; j < selfCols.Length; j++) {
						if (selfCols[j] && cols[i] && selfCols[j].enabled && cols[i].enabled) {
							Physics.IgnoreCollision(selfCols[j], cols[i]);
						}
					}
				}
			};
			this.selfCar.SyncController.OnSelfCarSendAction = this.onSelfCarSendTransform;
			this.selfCar.SyncEnable = true;
			v.enabled = true;
			// The copy stays physically simulated but has no gravity, so only sync data moves it.
			this.syncCar.GetComponent<Rigidbody> ().isKinematic = false;
			this.syncCar.GetComponent<Rigidbody> ().useGravity = false;
			v.name = v.name + "Sync";
			v.SyncEnable = true;
			if (focusOnSync && CameraController.Current != null) {
				CameraController.Current.Init (Singleton<GlobalDelegate>.Instance.View, v.carState);
			}
		}
	}

	private void loadSyncCar () {
		RoomMember rm = new RoomMember ();
		// The copy reuses the self player's car and clothes, with a "-sync" name and a player id
		// one below the self id.
		rm.Player.PlayerName = this.selfCar.PlayerInfo.Info<RoomMember> ().Player.PlayerName + "-sync";
		rm.Player.currentCar = this.selfCar.PlayerInfo.Info<RoomMember> ().Player.currentCar;
		rm.Player.PlayerId = (int)this.selfCar.PlayerInfo.PlayerId - 1;
		rm.Player.SetPlayerClothes (this.selfCar.PlayerInfo.Info<RoomMember> ().Player.PlayerClothes);
		List<RoomMember> gprmList = new List<RoomMember> ();
		gprmList.Add (rm);
		// The load finishes asynchronously and reports back through LoadCarFinish to loadCarOver.
		speedRaceLoader.DemoLoadCar (gprmList, 0, 0);
	}

	private void findCar () {
		// Takes the first car of the self player type. If there is none, selfCar stays null and
		// the Find button remains.
		CarView[] cvs = (CarView[])GameObject.FindObjectsOfType (typeof(CarView));
		foreach (var item in cvs) {
			if (item.CarPlayerType == PlayerType.Self) {
				this.selfCar = item;
				break;
			}
		}
	}
}
