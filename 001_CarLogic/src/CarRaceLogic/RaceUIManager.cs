/*
 * Drives the race HUD and the QTE timing bar. RaceUIManager.Init must run first: it takes the
 * current UIHandler, and every later widget lookup goes through that handler by widget name. Most
 * setters just show, hide or fill a named widget and do nothing when the widget is missing. Timed
 * tips are switched on and switched off again later through the global view's CallDelay. Taps
 * reach onMessage once AttachMsgHandler has been called. onMessage forwards them to the item
 * callbacks, the exit flow or the QteTipPanel. The QteTipPanel grades a tap against a time window.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

namespace CarRaceLogic
{
	/// <summary>
	/// The QTE timing bar: a cursor runs over Duration seconds, and a tap inside the target gives
	/// a level (3 perfect, 2 good, 0 missed).
	/// </summary>
	public class QteTipPanel
	{
		public GameObject BaseObject;
		public Action<byte> OnQteClick;
		public float QteDuration = 1.5f;

		/// <summary>
		/// A Start of -1 marks the bar as idle. ShowQteProgress sets Start to the current time, and
		/// Click and DismissQte set it back to -1.
		/// </summary>
		public float Start = -1f;
		public float Total;
		public float Target;
		public float Good;
		public float Perfect;
		public float InvalidUntil;
		public Action OnFinish;

		public bool Running
		{
			// True from the moment Start is set until Total seconds have passed. Because Start is
			// -1 when idle, Running is false before a run and after a tap.
			get { return Start >= 0 && Time.time - Start <= Total; }
		}

		public float Cursor
		{
			// Seconds elapsed since Start. It means something only while Running.
			get { return Time.time - Start; }
		}

		public byte Level()
		{
			// Returns 0 when no run is active, and also during the lockout that SetQteInvalid
			// sets.
			if (!Running || Time.time < InvalidUntil)
				return 0;
			// The centre of the good window is Target + Good/2. For example, with Target 0.6, Good
			// 0.4 and Perfect 0.1 the centre is 0.8. A tap at 0.83 gives d 0.03 ≤ 0.05, which is
			// level 3. A tap at 0.95 gives d 0.15 ≤ 0.2, which is level 2. A tap at 1.05 gives
			// 0.25, which is level 0.
			float d = Mathf.Abs(Cursor - (Target + Good * 0.5f));
			return d <= Perfect * 0.5f ? (byte)3 : d <= Good * 0.5f ? (byte)2 : (byte)0;
		}

		public byte Click()
		{
			byte lv = Level();
			// Ends the run before the callback fires. Running is then false, so a second tap on
			// the same bar is ignored by onMessage.
			Start = -1f;
			if (OnQteClick != null)
				OnQteClick(lv);
			return lv;
		}
	}

	/// <summary>
	/// The race HUD: gas bars, held items, rank, clock, flags, QTE bar and the small tips. The
	/// race prefab's widgets are found by name through MainHandler.
	/// </summary>
	public class RaceUIManager
	{
		public UIHandler MainHandler;
		public UICamera RaceCamera;
		public QteTipPanel QTETipPanel = new QteTipPanel();
		public GameObject ButtonReset;
		public bool DisableRearViewMirror;

		public Action<int> OnItemClick;
		public Action OnItemReverse;
		public Action<int> OnShowDirftState;

		public CarState SelfCar;
		public GasBarStyle GasStyle;
		public SpeedBarStyle SpeedStyle;
		public Dictionary<GasType, float> GasValues = new Dictionary<GasType, float>();
		public List<RaceItemId> ItemIds = new List<RaceItemId>();
		public int Rank;
		public float CurrentTime;
		public float LastTime;
		public ControlType Control;
		public bool RadialBlur;
		public RaceConditionBase[] Conditions = new RaceConditionBase[0];

		/// <summary>
		/// Sets MainHandler before any find call, because find returns null while MainHandler is
		/// unset. The order of these steps matters.
		/// </summary>
		public void Init(CarState self, bool teamRace, string cameraName)
		{
			SelfCar = self;
			var cam = GameObject.Find(cameraName);
			if (cam != null)
				RaceCamera = cam.GetComponentInChildren<UICamera>();
			MainHandler = UIHandler.Current;
			if (RaceCamera != null)
				UIHandler.AutoAttachSender(RaceCamera.transform);
			var reset = find("ButtonReset");
			// If the widget is missing, an empty stand-alone object takes its place. ButtonReset
			// and the QTE BaseObject are therefore never null after Init.
			ButtonReset = reset != null ? reset : new GameObject("ButtonReset");
			var qte = find("QTETip");
			QTETipPanel.BaseObject = qte != null ? qte : new GameObject("QTETip");
			// A team race shows the team gas bar, and any other race hides it.
			SetGasBarStyle(teamRace ? GasBarStyle.SpeedTeamRace : GasBarStyle.SpeedRace);
		}

		public void UnInit()
		{
			// Clears what the handler holds, then drops this manager's references and the item
			// callbacks. Taps that arrive later have nowhere to go.
			if (MainHandler != null)
			{
				MainHandler.ClearListener();
				MainHandler.ClearAllScripts();
			}
			MainHandler = null;
			SelfCar = null;
			OnItemClick = null;
			OnItemReverse = null;
		}

		/// <summary>
		/// Looks up a widget by name through MainHandler. It returns null when there is no handler
		/// or no widget with that name.
		/// </summary>
		GameObject find(string name)
		{
			if (MainHandler == null)
				return null;
			var s = MainHandler.GetScriptByName(name);
			return s == null ? null : s.gameObject;
		}

		void active(string name, bool on)
		{
			var go = find(name);
			if (go != null)
				go.SetActive(on);
		}

		void text(UIHandler h, string name, string value)
		{
			// Takes the handler as a parameter, so the same helper can fill result rows that have
			// their own handler. Nothing happens if the widget has no UILabel.
			var s = h == null ? null : h.GetScriptByName(name);
			var label = s == null ? null : s.GetComponent<UILabel>();
			if (label != null)
				label.text = value;
		}

		/// <summary>
		/// Shows a widget and hides it after the given number of seconds. Without the global view
		/// the widget stays visible.
		/// </summary>
		void show(string name, float time)
		{
			active(name, true);
			if (Singleton<GlobalDelegate>.Instance.View != null)
				Singleton<GlobalDelegate>.Instance.View.CallDelay(() => active(name, false), time);
		}

		public void AttachMsgHandler(UIHandler handler)
		{
			if (handler != null)
				handler.AddListener(onMessage);
		}

		public void DettachMsgHandler(UIHandler handler)
		{
			if (handler != null)
				handler.RemoveListener(onMessage);
		}

		/// <summary>
		/// Taps on the HUD: the item buttons, item swap, exit and the QTE.
		/// </summary>
		void onMessage(UIMessage msg)
		{
			if (msg == null || msg.Script == null)
				return;
			string name = msg.Script.name;
			// Item buttons carry their slot in the name. "ButtonItem1" gives index 1. A suffix
			// that is not a number is ignored.
			if (name.StartsWith("ButtonItem"))
			{
				int index;
				if (int.TryParse(name.Substring("ButtonItem".Length), out index) && OnItemClick != null)
					OnItemClick(index);
			}
			else if (name == "ButtonReverse" && OnItemReverse != null)
				OnItemReverse();
			else if (name == "ButtonExit")
				OnExitGameClick();
			else if (name == "QTETip" && QTETipPanel.Running)
				ShowQteClickOk(QTETipPanel.Click());
		}

		public void OnExitGameClick()
		{
			// Leaves the race room when a race manager exists, and always leaves the scene.
			if (RaceManager.CurRaceMgr != null)
				RaceManager.CurRaceMgr.OnExitRoom();
			Singleton<SceneManager>.Instance.PopScene();
		}

		public void GetInput(ControlType type, CarState car, bool enable)
		{
			// Control is recorded even when input is not read.
			Control = type;
			if (car == null || car.view == null || !enable)
				return;
			// The pad's commands, and those of the keys the player bound (main or side key).
			var ks = (InputCommandType)WelverenGamepad.TheInputGamepad.GetInputCommandType();
			foreach (var cmd in new[] { InputCommandType.SteerLeft, InputCommandType.SteerRigh, InputCommandType.Throttle, InputCommandType.Brake, InputCommandType.Drift })
			{
				if (Input.GetKey(GameSetting.Instance.GetMainKeyFunction(cmd)) || Input.GetKey(GameSetting.Instance.GetSideKeyFunction(cmd)))
					ks |= cmd;
			}
			bool left = (ks & InputCommandType.SteerLeft) != 0;
			bool right = (ks & InputCommandType.SteerRigh) != 0;
			var c = car.view.Controller;
			// Pressing both steer keys, or neither, leaves the wheel straight.
			if (left == right)
				c.Steer = 0;
			else if (left)
				c.Steer = -1;
			else
				c.Steer = 1;
			// Steering left or right drives forward too.
			c.Throttle = (ks & (InputCommandType.Throttle | InputCommandType.SteerLeft | InputCommandType.SteerRigh)) != 0;
			c.Brake = (ks & InputCommandType.Brake) != 0;
			c.DriftKey = (ks & InputCommandType.Drift) != 0;
		}

		public void SetControl(ControlType type)
		{
			Control = type;
		}

		#region groups
		public void SetPanelActive(bool on) { active("Panel", on); }
		public void SetControlGroupActive(bool on) { active("ControlGroup", on); }
		public void SetMapGroupActive(bool on) { active("MapGroup", on); }
		public void SetPropsGroupActive(bool on) { active("PropsGroup", on); }
		public void SetRankGroupActive(bool on) { active("RankGroup", on); }
		public void SetSettingGroupActive(bool on) { active("SettingGroup", on); }
		public void SetRecordTimeActive(bool on) { active("RecordTime", on); }
		public void DoubleGasGroupSetActive(bool on) { active("DoubleGasGroup", on); }
		public void DoubleGasTipSetActive(bool on) { active("DoubleGasTip", on); }
		/// <summary>
		/// The DisableRearViewMirror flag overrides any request to show the mirror.
		/// </summary>
		public void SetRearViewMirrorActive(bool on) { active("RearViewMirror", on && !DisableRearViewMirror); }
		/// <summary>
		/// A negative index addresses the base "PetSkill" widget, and index 2 addresses
		/// "PetSkill2".
		/// </summary>
		public void SetPetSkillActive(bool on, int index) { active(index < 0 ? "PetSkill" : "PetSkill" + index, on); }
		/// <summary>
		/// Works only when the car's UserData is a CarUIComponent that has an HTRoot. Otherwise it
		/// does nothing.
		/// </summary>
		public void SetCarHeadTop(CarView car, bool on) { var ui = car == null ? null : car.UserData as CarUIComponent; if (ui != null && ui.HTRoot != null) ui.HTRoot.gameObject.SetActive(on); }
		public void HideHUDName(CarView car) { SetCarHeadTop(car, false); }
		#endregion

		#region gas, speed and items
		public void SetGasBarStyle(GasBarStyle style) { GasStyle = style; active("TeamGasBar", style == GasBarStyle.SpeedTeamRace || style == GasBarStyle.ItemTeamRace); }
		public void SetSpeedBarStyle(SpeedBarStyle style) { SpeedStyle = style; }
		public void ShowGasBarEffect(GasType type, bool on) { active(type + "GasEffect", on); }
		public void SetRadialBlurEnabled(bool on) { RadialBlur = on; }

		/// <summary>
		/// Sets a gas bar: start is where the current drift began, value where the gauge is now.
		/// </summary>
		public void SetGasValue(GasType type, float start, float value)
		{
			// Stores the gauge clamped to 0..1 and moves the slider named after the gas type, for
			// example "<type>GasBar".
			GasValues[type] = Mathf.Clamp01(value);
			var s = MainHandler == null ? null : MainHandler.GetScriptByName(type + "GasBar");
			var bar = s == null ? null : s.GetComponent<UISlider>();
			if (bar != null)
				bar.value = Mathf.Clamp01(value);
		}

		public void FlashGasIcon(AbstractView view, int color, Action onFinish)
		{
			// Colour 0 flashes the red icon and any other value flashes the blue one. onFinish
			// runs right away, not when the flash ends.
			show(color == 0 ? "GasIconRed" : "GasIconBlue", 1f);
			if (onFinish != null)
				onFinish();
		}

		public void SetItemIcon(List<RaceItemBase> items)
		{
			// Rebuilt on each call. Null items are skipped, so a slot that is null does not take a
			// button.
			ItemIds.Clear();
			foreach (var item in items)
			{
				if (item != null)
					ItemIds.Add(item.ItemId);
			}
			// Only two item buttons exist. With one item, ButtonItem0 is shown and ButtonItem1 is
			// hidden.
			for (int i = 0; i < 2; i++)
				active("ButtonItem" + i, i < ItemIds.Count);
		}

		public GameObject GetFirstItemButon()
		{
			var go = find("ButtonItem0");
			// Falls back to the race camera's object when no first item button exists.
			return go != null ? go : RaceCamera != null ? RaceCamera.gameObject : null;
		}

		public void ShowItemSmallView(CarState car, RaceItemId id) { active("ItemSmallView" + id, true); }
		public void DismissSmallView(int index) { active("ItemSmallView", false); }
		public void ShowAttackedIcon(CarState target) { show("AttackedIcon", 2f); }
		public void ShowHTIcon(CarState car, RaceItemId id, iTween.EaseType ease) { show("HitIcon", 1f); }
		public void ShowRankSmallIcon(CarState car) { show("RankSmallIcon", 1f); }
		public void ShowRankSpark(CarState car) { show("RankSpark", 1f); }
		#endregion

		#region rank, time and flags
		public void SetRank(List<CarView> rank, int selfRank)
		{
			Rank = selfRank;
			// selfRank is 0-based. Rank 0 in a race of six cars reads "1/6".
			text(MainHandler, "RankLabel", (selfRank + 1) + "/" + rank.Count);
		}

		public void SetCurrentTime(float t)
		{
			CurrentTime = t;
			text(MainHandler, "CurrentTime", timeText(t));
		}

		public void SetLastTime(float t)
		{
			LastTime = t;
			text(MainHandler, "LastTime", timeText(t));
		}

		public void SetRecordTime(int mapId)
		{
			text(MainHandler, "RecordTime", mapId.ToString());
		}

		public void PreCountDown() { show("CountDown", RaceConfig.StartDelayTime); }

		public void PostCountDown(Action onFinish)
		{
			// The widget is hidden after 10 seconds, and onFinish fires at that same moment if the
			// global view exists.
			show("PostCountDown", 10f);
			if (onFinish != null && Singleton<GlobalDelegate>.Instance.View != null)
				Singleton<GlobalDelegate>.Instance.View.CallDelay(onFinish, 10f);
		}

		public void ShowLap2Flag() { show("Lap2Flag", RaceConfig.FinishFlagDuration); }
		public void ShowLastlapFlag() { show("LastLapFlag", RaceConfig.FinishFlagDuration); }
		public void ShowWinFlag() { show("WinFlag", RaceConfig.FinishFlagDuration); }
		public void ShowFinishFlag(bool success) { show(success ? "FinishFlag" : "FailFlag", RaceConfig.FinishFlagDuration); }
		public void ShowStopIcon() { show("StopIcon", 1f); }
		public void DestroyWinFlag() { destroy("WinFlag"); }
		public void DestroyDefaultReahEndEffect() { destroy("ReachEndEffect"); }

		static string timeText(float t)
		{
			// Formats as minutes:seconds.hundredths. For example, 75.123 s is 75123 ms, which
			// reads "01:15.12". Minutes are not wrapped.
			int ms = Mathf.FloorToInt(t * 1000);
			return string.Format("{0:D2}:{1:D2}.{2:D2}", ms / 60000, ms / 1000 % 60, ms / 10 % 100);
		}

		void destroy(string name)
		{
			var go = find(name);
			if (go != null)
				UnityEngine.Object.Destroy(go);
		}
		#endregion

		#region tips
		public void ShowEffect(int index) { show("Effect" + index, 1f); }
		public void ShowDropDownTip() { show("DropDownTip", 2f); }
		public void ShowDropDownTipFinger(float time) { show("DropDownFinger", time); }
		public void ShowFloaterFinger() { show("FloaterFinger", 2f); }
		public void ShowFloaterSpark() { show("FloaterSpark", 1f); }
		public void ShowFtBreak() { show("FtBreak", 1f); }
		public void DismissFinger() { active("DropDownFinger", false); active("FloaterFinger", false); }

		public void InitPVEConditions(RaceConditionBase[] conditions)
		{
			// A null array becomes empty, so readers of Conditions can loop over it without a null
			// check.
			Conditions = conditions ?? new RaceConditionBase[0];
		}

		public void InitOBSystemRaceUI(Action<GameObject> onLoaded)
		{
			UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("UIPrefabs/RaceScene/OBSystemRaceUI", (obj, data) =>
			{
				var go = UnityEngine.Object.Instantiate(obj) as GameObject;
				// The loaded UI is parented under the race camera when there is one. onLoaded can
				// receive null if the loaded object is not a GameObject.
				if (go != null && RaceCamera != null)
					go.transform.parent = RaceCamera.transform;
				if (onLoaded != null)
					onLoaded(go);
			}, null);
		}
		#endregion

		#region qte
		public void ShowQteProgress(float total, float target, float good, float perfect, bool isStart, bool translate = false, Action onFinish = null)
		{
			// Every call restarts the timing from now and replaces the window and the finish
			// callback.
			var p = QTETipPanel;
			p.Start = Time.time;
			p.Total = total;
			p.Target = target;
			p.Good = good;
			p.Perfect = perfect;
			p.OnFinish = onFinish;
			if (p.BaseObject != null)
				p.BaseObject.SetActive(true);
		}

		public void ShowStartupQte(float total, float target, float good, float perfect, bool isStart, bool translate, Action onFinish, Action onClick)
		{
			ShowQteProgress(total, target, good, perfect, isStart, translate, onFinish);
			if (onClick != null)
				QTETipPanel.OnQteClick += lv => onClick();
		}

		public bool QteValid() { return QTETipPanel.Running; }
		public bool IsQtePerfectCenter() { return QTETipPanel.Level() == 3; }
		/// <summary>
		/// Same test as Level's perfect case, but scale widens or narrows the window: scale 2
		/// doubles it. Unlike Level, it ignores InvalidUntil.
		/// </summary>
		public bool IsQtePerfect(float scale) { return QTETipPanel.Running && Mathf.Abs(QTETipPanel.Cursor - (QTETipPanel.Target + QTETipPanel.Good * 0.5f)) <= QTETipPanel.Perfect * 0.5f * scale; }
		/// <summary>
		/// Level returns 0 for taps until this many seconds have passed.
		/// </summary>
		public void SetQteInvalid(float time) { QTETipPanel.InvalidUntil = Time.time + time; }
		/// <summary>
		/// The widget name carries the level, so a level 0 tap shows "QteOk0".
		/// </summary>
		public void ShowQteClickOk(int level) { if (OnShowDirftState != null) OnShowDirftState(level); show("QteOk" + level, 1f); }
		public void ShowQteMiss() { show("QteMiss", 1f); }

		public void DismissQte()
		{
			var p = QTETipPanel;
			p.Start = -1f;
			if (p.BaseObject != null)
				p.BaseObject.SetActive(false);
			if (p.OnFinish != null)
			{
				// Clears OnFinish before calling it. A DismissQte started from inside the callback
				// therefore cannot run it again.
				var f = p.OnFinish;
				p.OnFinish = null;
				f();
			}
		}
		#endregion

		#region result rows
		public static void SetResultAnimation(int index, UIMessageSender row)
		{
			if (row == null)
				return;
			var tween = row.GetComponent<TweenPosition>();
			if (tween != null)
			{
				// Staggers the result rows by 0.1 s each, so row 3 starts sliding at 0.3 s.
				tween.delay = index * 0.1f;
				tween.PlayForward();
			}
		}

		/// <summary>
		/// A negative rank shows "-". Other ranks are shown 1-based.
		/// </summary>
		public void setRankNum(int rank, UIHandler h) { text(h, "RankNum", rank < 0 ? "-" : (rank + 1).ToString()); }
		public void setResultTime(float time, UIHandler h, bool isSelf, bool noTime) { text(h, "TimeLabel", noTime ? "--" : timeText(time)); }
		public void setResultName(string name, bool isSelf, UIHandler h) { text(h, "NameLabel", name); }
		/// <summary>
		/// Shows the base amount and the bonus as one sum.
		/// </summary>
		public void setResultGold(RoomMember m, UIHandler h, int baseGold, int addGold, bool isSelf) { text(h, "GoldLabel", (baseGold + addGold).ToString()); }
		public void setResultExp(RoomMember m, UIHandler h, int baseExp, int addExp, bool isSelf) { text(h, "ExpLabel", (baseExp + addExp).ToString()); }

		public void setResultSvip(RoomMember m, UIHandler h)
		{
			var s = h == null ? null : h.GetScriptByName("SvipIcon");
			if (s != null)
				s.gameObject.SetActive(m.Player.isSvip());
		}

		public void setResultSvipNameColor(RoomMember m, UIHandler h)
		{
			var s = h == null ? null : h.GetScriptByName("NameLabel");
			var label = s == null ? null : s.GetComponent<UILabel>();
			// Only turns the name yellow. A row reused for a member who is not SVIP keeps its
			// current colour.
			if (label != null && m.Player.isSvip())
				label.color = Color.yellow;
		}

		public void SetResultAdditionalIcon(RoomMember m, UIHandler h, RacePlayerResult result)
		{
			var s = h == null ? null : h.GetScriptByName("BreakRecordIcon");
			if (s != null)
				s.gameObject.SetActive(result.breakRecord != 0);
		}
		#endregion
	}
}
