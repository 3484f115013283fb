/*
 * Runs a scripted single-player driving lesson on top of the speed race flow: the player's car
 * drives the path on its own while a teach view shows numbered steps. Path-node arrivals of the
 * player's car and of a second, scripted car move the lesson on. The second car is parked at the
 * end node, then placed ahead to show drifting while the camera follows it; afterwards the player
 * takes its place and gets one item. Each handler checks the teach view's PreFinishStep and
 * CurrentStep, so it acts only at its matching point in the lesson.
 */
using CarLogic;
using System;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CarRaceLogic
{
    public class DriverLicenseNewbie : SpeedRaceManager
    {
		/// <summary>
		/// The car from OnCarLoadFinish whose PlayerId is not the player's; it stays null until
		/// that load, which update checks before touching audio.
		/// </summary>
		private CarView mAiCarView;
		private int mGetCarId = 520;

		// 新手车辆指导中添加了"驾照#2:旋转控制"中加了QTE元素
		private DriveLisenceTeachView mTeachView;
		/// <summary>
		/// True when the player's OpenedDriverLevel is at least 7; AllFinish then pops back to the
		/// previous scene instead of switching to Main.
		/// </summary>
		private bool mbOpenC;

		public bool LockGasItem;

        /// <summary>
        /// Sets the base flags to skip the car and time-scale checks, and reads the unlock level
        /// once, so mbOpenC keeps the value from construction time.
        /// </summary>
        public DriverLicenseNewbie()
        {
            _skipCarCheck = true;
            _skipTimeScaleCheck = true;
			mbOpenC = (int)Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.OpenedDriverLevel >= 7;
        }

        /// <summary>
        /// No network-delay check at start, and a single player is enough to start.
        /// </summary>
        protected override bool CheckNetDelayOnStart
        {
            get { return false; }
        }

        protected override int MinPlayerCount
        {
            get { return 1; }
        }

        /// <summary>
        /// Runs every frame: keeps the second car's drift audio in step with the time scale, and
        /// polls for the QTE moment while bWaitQte is set.
        /// </summary>
        protected override void update()
        {
            base.update();
            if (mAiCarView != null)
                AutoChangeAiCarAudio();
			if (bWaitQte) {
				WaitQTE();
			}
        }

        /// <summary>
        /// Turns the second car's drift audio off while time is frozen, as teach steps freeze it
        /// with timeScale 0, and back on otherwise; the checks stop it from toggling every frame.
        /// </summary>
        protected void AutoChangeAiCarAudio()
        {
            if (Time.timeScale == 0.0f)
            {
                if (mAiCarView.IsEnableDriftAudio())
                    mAiCarView.DisableDirftAudio();
            }
            else
            {
                if (!mAiCarView.IsEnableDriftAudio())
                    mAiCarView.EnableDirftAudio();
            }
        }

        /// <summary>
        /// StartDelayTime is set before base.UILoaded runs. After that the teach view is requested,
        /// the map, props, rank and setting groups are hidden, both timers are zeroed and the
        /// double-gas group is hidden.
        /// </summary>
        public override void UILoaded()
		{
			CarLogic.RaceConfig.StartDelayTime = 3.0f;
			base.UILoaded();
			CreateTeachView ();
			HideUIGoups ();
			uiManager.SetCurrentTime (0f);
			uiManager.SetLastTime (0f);
			uiManager.DoubleGasGroupSetActive (false);
        }

        public override void OnPathLoaded(GameObject path)
        {
			base.OnPathLoaded (path);
        }

        public override void OnCarLoadFinish(CarView v)
        {
            base.OnCarLoadFinish(v);
            PlayerData inst = Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo;

            // The player's car drives the path automatically, receives node and item callbacks,
            // and is placed at the start node's position and rotation.
            if (v.PlayerInfo.PlayerId == inst.PlayerId)
            {
                v.enabled = true;
                v.autoMove = true;
                v.carState.CallBacks.OnPathNodeArrived += OnPathNodeArrived;
                v.carState.CallBacks.OnUseItem += OnUseItem;
                RacePathNode node = RacePathManager.ActiveInstance.StartNode;
                v.transform.position = node.transform.position;
                v.transform.rotation = node.transform.rotation;
            }
            else
            {
                // Any other car becomes the demo car: frozen, with no HUD name, and parked on the
                // end node until the drift lesson.
                mAiCarView = v;
                mAiCarView.DisableMovement ();
				mAiCarView.carState.CallBacks.OnPathNodeArrived += OnAIPathNodeArrived;
                uiManager.HideHUDName(mAiCarView);
				MoveToEndNode (mAiCarView);
                SetupSkidmarks(mAiCarView);
            }
        }

        /// <summary>
        /// Loads the skidmark asset, and only if that succeeds the vertical-mark asset, in nested
        /// async calls. A null asset leaves the car without marks. If an instantiate gives no
        /// GameObject, the callback returns before any marks are assigned.
        /// </summary>
        protected void SetupSkidmarks(CarView car)
        {
            if (car == null)
                return;

            string path = PathExtensions.Combine(new string[] { "Other", "Skidmark", "skidmarks" });
            string verSkidmarkName = PathExtensions.Combine(new string[] { "Other", "Skidmark", "verticalmarks" });
            AssetBundleLoader.AsyncLoadMainAsset<Object>(path, delegate(Object skidAsset, object skidUserData)
            {
                if (null != skidAsset)
                {
                    AssetBundleLoader.AsyncLoadMainAsset<Object>(verSkidmarkName, delegate(Object verSkidAsset, object verSkidUserData)
                    {
                        if (null != verSkidAsset)
                        {
                            Skidmarks[] skidmarks = new Skidmarks[2];
                            VerticalSkidmarks[] vskidmarks = new VerticalSkidmarks[2];
                            for (int i = 0; i < skidmarks.Length; i++)
                            {
                                GameObject markGo = Object.Instantiate(skidAsset) as GameObject;
                                GameObject pMarkGo = Object.Instantiate(verSkidAsset) as GameObject;
                                if (markGo == null || pMarkGo == null)
                                    return;

                                // 左右车轮分别一个
                                skidmarks[i] = markGo.GetComponent<Skidmarks>();
                                vskidmarks[i] = pMarkGo.GetComponentInChildren<VerticalSkidmarks>();
                                // The vertical mark becomes a child of the skidmark object with a
                                // zero local pose, so the two move together and are destroyed
                                // together.
                                pMarkGo.transform.parent = markGo.transform;
                                pMarkGo.transform.localPosition = Vector3.zero;
                                pMarkGo.transform.localRotation = Quaternion.identity;
                                pMarkGo.transform.localScale = Vector3.one;

                                markGo.name = car.transform.name + " sk" + i;
                                // Each pair is destroyed when the car is released, and is named
                                // after the car with " sk0" or " sk1".
                                car.OnRelease += delegate
                                {
                                    if (markGo != null)
                                        Object.Destroy(markGo);
                                };
                            }
                            car.SetSkidmarks(skidmarks);
                            car.SetVerticalSkidmarks(vskidmarks);
                        }

                    }, null);
                }
            }, null);
        }

        /// <summary>
        /// The driving-license flag and the disabled mirror are set before base.initData. The lap
        /// count is forced to 1 after it. The control type is overridden to SimpleDrift until
        /// OnExitRoom restores it.
        /// </summary>
        protected override void initData()
        {
			UIManager.DisableRearViewMirror = true;
			CarRaceGlobal.GlobalData inst = Singleton<CarRaceGlobal.GlobalData>.Instance;
			inst.DrivingLicense = true;
            base.initData();
            GameData.TotalLap = 1;
			Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType = ControlType.SimpleDrift;
        }

        /// <summary>
        /// Step 1 appears one second after the start request, and its callback is OnRevGameStart,
        /// so the race start waits on that step.
        /// </summary>
        public override void SendStartRequest()
        {
            base.SendStartRequest();
            uiManager.SetPanelActive(true);
			uiManager.QTETipPanel.BaseObject.SetActive (false);
			GameData.SelfCar.CallDelay (delegate{
				mTeachView.ShowStep(1, OnRevGameStart);
			}, 1.0f);
        }

        public override void OnRevGameStart()
        {
			base.OnRevGameStart ();
			uiManager.ShowQteProgress (4.0f, 3.0f, 1.0f, 0.5f, true, false, null);
        }

        /// <summary>
        /// Logs the trail-end event. Three seconds later it shows step 14, then step 15, and
        /// AllFinish runs when step 15 ends.
        /// </summary>
        public override void OnReachEnd()
        {
			base.OnReachEnd ();
			DataAmbush.OnEvent (AmbushEvent.TrailEnd);
			View.CallDelay (() => {
				mTeachView.ShowStep(14,() => {
					mTeachView.ShowStep(15, AllFinish);
				});
			}, 3.0f);
        }

        /// <summary>
        /// Restores the control type saved under "configControlType", or SimpleDrift if nothing is
        /// saved. A stored name that is not a ControlType member makes Enum.Parse throw.
        /// </summary>
        public override void OnExitRoom()
        {
            base.OnExitRoom();
			CarRaceGlobal.GlobalData inst = Singleton<CarRaceGlobal.GlobalData>.Instance;
			inst.DrivingLicense = false;
			Singleton<CarRaceGlobal.GlobalData>.Instance.GameSettings.controlType =
                (ControlType)System.Enum.Parse(typeof(ControlType), PlayerPrefs.GetString("configControlType", ControlType.SimpleDrift.ToString()));
        }

		protected void AllFinish() {
			if (mbOpenC) {
				Singleton<SceneManager>.Instance.PopScene ();
			} else {
				Singleton<SceneManager>.Instance.SetScene (SceneId.Main);
			}
		}

		/// <summary>
		/// The view arrives through a callback, so mTeachView is null until then.
		/// </summary>
		protected void CreateTeachView()
		{
			DriveLisenceTeachView.NewView (delegate(DriveLisenceTeachView view) {
				mTeachView = view;
			});
		}

		protected void HideUIGoups() {
			uiManager.SetMapGroupActive(false);
			uiManager.SetPropsGroupActive (false);
			uiManager.SetRankGroupActive (false);
			uiManager.SetSettingGroupActive (false);
		}
		#region mCarView
		/// <summary>
		/// Handles the player's car. Node_2 after step 1 starts the turn lesson, Node_6 after step
		/// 3 shows step 4, and Node_10 after step 4 starts the drift demo. The end node finishes
		/// the race.
		/// </summary>
		private void OnPathNodeArrived(RacePathNode node, bool res)
		{
			if (res) {
				if (node.name == "Node_2") {
					if (mTeachView.PreFinishStep == 1 && mTeachView.CurrentStep == 1) {
						TeachTrunRight ();
					}
				} else if (node.name == "Node_6") {
					if (mTeachView.PreFinishStep == 3 && mTeachView.CurrentStep == 3) {
						mTeachView.ShowStep (4);
					}
				} else if (node.name == "Node_10") {
					if (mTeachView.PreFinishStep == 4) {
						ShowAICarDrift (node);
					}
				}
				else if (node == RacePathManager.ActiveInstance.EndNode)
				{
					// The lap count is set to the one-lap total and the car is disabled before
					// OnLapFinish is called.
					GameData.SelfCar.carState.PastLapCount = GameData.TotalLap;
					GameData.SelfCar.enabled = false;
					OnLapFinish(GameData.SelfCar.carState);
				}
			}
		}

		/// <summary>
		/// Puts the demo car on Node_10 at the player's height and moves the camera to it. The
		/// player's car is frozen and sent back to the start node, and steps 5 then 6 follow after
		/// 30 ms.
		/// </summary>
		private void ShowAICarDrift(RacePathNode node)
		{
			Vector3 pos = node.transform.position;
			pos.y = GameData.SelfCar.transform.position.y;
			StartAiMove (pos);
			GameData.SelfCar.DisableMovement ();
			MoveToFirstNode (GameData.SelfCar);
			RaceManager.CurRaceMgr.View.CallDelay (delegate {
				mTeachView.ShowStep (5, delegate {
					mTeachView.ShowStep (6);
				});
			}, 30f/1000f);
		}

		/// <summary>
		/// Places the demo car on Node_10 but keeps it hidden until ShowAICarDrift, then shows step
		/// 2 followed by step 3.
		/// </summary>
		private void TeachTrunRight()
		{
			RacePathNode node = RacePathManager.ActiveInstance.GetPathNode ("Node_10");
			mAiCarView.gameObject.transform.position = node.transform.position;
			mAiCarView.gameObject.SetActive (false);
			mTeachView.ShowStep (2, delegate {
				mTeachView.ShowStep (3);
			});
		}

		/// <summary>
		/// Turns on the demo car's AI, drift, skid effects, audio and boss movement, and makes the
		/// camera follow it.
		/// </summary>
		private void StartAiMove(Vector3 pos)
		{
			mAiCarView.transform.position = pos;
			mAiCarView.gameObject.SetActive (true);
			mAiCarView.enabled = true;
			mAiCarView.AiEnable = true;
			mAiCarView.autoMove = true;
			mAiCarView.Ai.JointMove = false;
			mAiCarView.SkidEffectOn = true;
			mAiCarView.DriftEnable = true;
			mAiCarView.EnableMovement();

			mAiCarView.EnableDirftAudio();
			mAiCarView.StartBossAiMove();
            CameraController.Current.Init(mAiCarView, mAiCarView.carState);
		}
		#endregion

		#region AI CarView
		/// <summary>
		/// Node_16 completes step 6 and starts listening to the demo car's drifts. Node_27 ends the
		/// demo early if step 10 has not been reached, guarded so that branch runs at most once.
		/// </summary>
		private void OnAIPathNodeArrived(RacePathNode node, bool res)
		{
			if (res) {
				// 漂移第一步
				if (node.name == "Node_16") {
					mTeachView.FinishStep6 ();
					mAiCarView.carState.CallBacks.OnDrift += OnAICarDrift;
				}
				// 漂移第四步
				else if (node.name == "Node_27") {
					if (mTeachView.CurrentStep < 10 && !aiDriftFinsh) {
						ShowUseGasItem ();
						mTeachView.HideAll ();
						mTeachView.SetPause (false);
						aiDriftFinsh = true;
					}
				}
			}
		}

		private bool aiDriftFinsh;

		/// <summary>
		/// Each of the two demo drifts makes a pair of steps. Entering a drift after step 6 shows 7
		/// then 8, and leaving it at step 8 shows 9. Entering after step 9 shows 10, and leaving it
		/// at step 10 shows 11.
		/// </summary>
		private void OnAICarDrift(CarEventState eventState)
		{
			if (eventState == CarEventState.Enter) {
				if (mTeachView.PreFinishStep == 6) {
					if (mTeachView.CurrentStep != 7 && mTeachView.CurrentStep != 8) {
						mTeachView.ShowStep (7, delegate {
							mTeachView.ShowStep (8);
						});
					}
				}else if(mTeachView.PreFinishStep == 9){
					if (mTeachView.CurrentStep != 10) {
						mTeachView.ShowStep (10);
					}
				}
			} else if (eventState == CarEventState.Exit) {
				if (mTeachView.CurrentStep == 8) {
					mTeachView.FinishStep8 ();
					mTeachView.ShowStep(9);
				} else if (mTeachView.CurrentStep == 10) {
					Debug.Log (" mTeachView.FinishStep10");
					mTeachView.FinishStep10 ();
					mTeachView.ShowStep (11, delegate {
						// After step 11 closes, waits the demo car's SmallN2ForceTime before
						// handing control to the player.
						RaceManager.CurRaceMgr.View.CallDelay(ShowUseGasItem, mAiCarView.carModel.SmallN2ForceTime);
					});
				}
			}
		}

		/// <summary>
		/// Gives control back to the player: the player's car takes the demo car's pose, its
		/// AffectChecker is cleared and the camera follows it. The demo car is sent back to the
		/// start, frozen and hidden.
		/// </summary>
		private void ShowUseGasItem()
		{
			GameData.SelfCar.gameObject.transform.position = mAiCarView.transform.position;
			GameData.SelfCar.gameObject.transform.rotation = mAiCarView.transform.rotation;
			GameData.SelfCar.carState.CallBacks.AffectChecker = null;
			GameData.SelfCar.EnableMovement ();
			CameraController.Current.Init (GameData.SelfCar, GameData.SelfCar.carState);

			MoveToFirstNode (mAiCarView);
			mAiCarView.DisableMovement ();
			mAiCarView.gameObject.SetActive (false);

			Animation anim = GameData.SelfCar.GetComponentInChildren<Animation> ();
			string cfg_key = AnimationsManager.GetInstance().GetAnimationsKey(anim.transform);
			// Plays the first RacingSit animation found for the player's car.
			string anim_namekey = AnimationsManager.GetInstance().GetAnimationsConfigContainer(cfg_key).GetAnimaionByIndex(AnimationKeys.RacingSit, 0);
			anim.Play(anim_namekey);

			mTeachView.ShowStep (12);
			uiManager.SetPropsGroupActive (true);
			// The inventory is replaced with a single AOE item and the icons are refreshed; using
			// it finishes step 12 through OnUseItem.
			GameData.SelfCar.carState.Items.Clear ();
			RaceItemBase item = RaceItemFactory.BuildItemById (RaceItemId.AOE);
			GameData.SelfCar.AddItem (item);
			uiManager.SetItemIcon (GameData.SelfCar.carState.Items);
		}

		private void OnUseItem(RaceItemBase itemBase)
		{
			mTeachView.FinishStep12 ();
		}

		/// <summary>
		/// Only the position changes; rotation is left as it was.
		/// </summary>
		private void MoveToFirstNode(CarView carView) {
            carView.transform.position = RacePathManager.ActiveInstance.StartNode.transform.position;
		}

		private void MoveToEndNode(CarView carView) {
			carView.transform.position = RacePathManager.ActiveInstance.EndNode.transform.position;
		}
		#endregion
		#region Throug QTE
		private bool bWaitQte;
		/// <summary>
		/// Only the player's car entering a Translate trigger is handled here, and only after step
		/// 12. Every other event goes to the base, and a handled event never reaches the base. For
		/// example, with a first QTE level of 1.0, beginValue is 1.25, so ShowQteProgress gets 2.5
		/// and 1.0.
		/// </summary>
		protected override void OnSelfTriggerSpecial(CarState car, SpecialTriggerBase sp, SpecialCallback type)
		{
			if (car.CarPlayerType != PlayerType.Self ||
				sp.Type != SpecialType.Translate ||
				type != SpecialCallback.Enter)
			{
				base.OnSelfTriggerSpecial(car, sp, type);
				return;
			}

			if (mTeachView.PreFinishStep == 12) {
				car.view.PlayOnFly(IsLady(car.view));
				TranslateTrigger trans = sp as TranslateTrigger;
				if (trans != null && !trans.Grounded && trans.QTELevel > 0)
				{
					// WaitTranslateQTE
					bWaitQte = true;
					float[] qteLevels = RaceConfig.TRANSLATE_QTE_LEVELS;
					car.TransQTEok = 0;
					float beginValue = qteLevels[0] + 0.25f;
					uiManager.ShowQteProgress(beginValue * 2, beginValue - 0.25f, 0.3f, 0.2f, false, true, null);
				}
			}
		}
		public override bool UpdateStopIcon() {
			return false;
		}

		/// <summary>
		/// On a perfect-centre hit, freezes time and shows step 13. The flag is cleared at once so
		/// this happens only once. Closing the step restores time and counts the jump as passed.
		/// </summary>
		protected void WaitQTE()
		{
			if (uiManager.IsQtePerfectCenter()) {
				Time.timeScale = 0.0f;
				mTeachView.ShowStep (13, delegate() {
					Time.timeScale = 1.0f;
					HandleTranslate();
				});
				bWaitQte = false;
			}
		}

		/// <summary>
		/// Sets TransQTEok to 1 to mark the jump QTE as passed, shows the effect and click-ok
		/// feedback, then closes the QTE.
		/// </summary>
		protected void HandleTranslate()
		{
			GameData.SelfCar.carState.TransQTEok = 1;
			uiManager.ShowEffect(1);
			uiManager.ShowQteClickOk(3);
			uiManager.DismissQte();

		}
		#endregion
	}
}
