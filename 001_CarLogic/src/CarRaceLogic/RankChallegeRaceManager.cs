/*
 * Runs a one-player map ranking race that records the local player's run as a shadow record.
 * SendStartRequest sets up the camera and UI and plays the countdown. It also starts the self
 * car's AI recorder at 20 samples per second and subscribes the item and QTE handlers. Those
 * handlers and onDriftEnd add item, QTE and gas points, each stamped with Time.time minus
 * recordStartTime. When the finish is reached, OnReachEnd turns the elapsed time into milliseconds
 * and stores it in rt. After 1.5 s it shows the score and SaveRecordInfo serializes the filled
 * record into MapRankData.MapRankRecordBuffer, so it needs the recorder installed by
 * SendStartRequest.
 */
using System;
using System.Linq;
using UnityEngine;
using CarRaceGlobal;
using CarRaceLogic;
using CarLogic;

namespace CarRaceLogic
{
    /// <summary>
    /// 排行挑战赛：比赛中录制玩家的行驶、道具、QTE和氮气记录，结束后保存为影子记录
    /// </summary>
    public class RankChallegeRaceManager : DisableSynCtrlSpeedRaceManager
    {
		protected override bool	CheckNetDelayOnStart
		{
			get { return false; }
		}
		
		/// <summary>
		/// A single racer is enough to start this race.
		/// </summary>
		protected override int MinPlayerCount
		{
			get { return 1; }
		}

        /// <summary>
        /// Time.time when recording began. Every recorded item, QTE and gas point is stored as an
        /// offset from it, so the first point is near zero.
        /// </summary>
        private float recordStartTime;
       
        public RankChallegeRaceManager()
            : base()
        {
           
        }

        public override void OnCarLoadFinish(CarView v)
        {
            base.OnCarLoadFinish(v);
            // Each car turns off its SyncEnable flag at the moment it starts.
            v.OnStart += () => {
               v.SyncEnable = false;
            }; 

            //-- 真实玩家记录道具使用
            if (v.CarPlayerType == PlayerType.SELF) {
                // Removing before adding keeps exactly one subscription if this runs again for the
                // self car, so each item use is recorded once.
                GameData.SelfCar.carState.CallBacks.OnUseItem -= OnUseItem;
                GameData.SelfCar.carState.CallBacks.OnUseItem += OnUseItem;
            }
        }
		
		public override void SendStartRequest()
		{
			uiManager.DestroyDefaultReahEndEffect();
			
			// When not every car has loaded, only the end effect is destroyed; the camera,
			// countdown, recording and AI start are all skipped.
			if (!allLoaded) return;
			
			if (GameData.CamController) {
				iTween.Stop (GameData.CamController.gameObject);
				GameData.CamController.enabled = true;
				GameData.CamController.ResetCurRotDamp(0.0f);
			}
			resetCameraRot();

			UpdateUIData ();
			
			uiManager.SetPanelActive(true);

			uiManager.SetRecordTime(GameData.Map.mapId);
			uiManager.SetCurrentTime(0f);
			
			uiManager.DettachMsgHandler(uiManager.MainHandler);
			uiManager.AttachMsgHandler(uiManager.MainHandler);

			// Extra lead-in before the 3 s countdown. Control is enabled 3 + 0.85 = 3.85 s after
			// this request.
			const float exDuration = 0.85f;
            uiManager.ShowQteProgress(4.5f, 3.9f, 1f, 0.5f, exDuration > 0);
			View.CallDelay(() =>
			{
				// At 4.5 s, a pending miss with no start boost shows the QTE miss and closes the
				// QTE if it is still valid.
				if (missFlag && !startGas)
				{
					missFlag = false;
					uiManager.ShowQteMiss();
					if (uiManager.QteValid())
						uiManager.DismissQte();
				}
			},4.5f);

			// Provisional start time. The callback at 3.85 s overwrites it with the real moment
			// control is enabled.
			GameData.GameStartTime = Time.realtimeSinceStartup + 3f + exDuration;
			view.CallDelay(PreCountdown, exDuration);
			
			foreach (CarView car in GameData.Rank)
				car.ForceGround();
				
			view.CallDelay(() =>
			{
				GameData.GameStartTime = Time.realtimeSinceStartup;

				view.StartCoroutine(layerCollideFading());
				
				foreach (CarView car in GameData.Rank)
				{
					if (car.CarPlayerType == PlayerType.SELF)
					{
						car.SelfControlEnable = true;
						car.SetupHSEffect(true);
						car.SetupSmallGasAirflowEffect(true);
					}
					else if (car.CarPlayerType == PlayerType.AI)
					{
						// AI cars get their rotation frozen once the countdown ends.
						RigidbodyTool.SetConstraints(car, RigidbodyConstraints.FreezeRotation);
					}
				}
			},3f+exDuration);

			// Read now and applied 20 s later: moving the start earlier by StandardDelay
			// milliseconds lengthens the time measured in OnReachEnd. For example, 120 moves it
			// back 0.12 s.
			float exDelay = GameData.StandardDelay;
			GameState.SelfRankLastChange = Time.time + 8.0f;
			view.CallDelay(() =>
			{
				GameData.GameStartTime -= exDelay * 0.001f;
			}, 20.0f);
			
			//-- 开始录制
			recordStartTime = Time.time;
			// Recording starts at the request, so the recorded points include the 3.85 s lead-in
			// before the player can drive.
			GameData.SelfCar.Ai.recording = true;
			GameData.SelfCar.Ai.SetCarCecor(new CarShadowRecor());
			// 1/20 s gives a point every 0.05 s.
			GameData.SelfCar.Ai.RecordInterval = 1f / 20;   // 每秒记录 20 个点
			GameData.SelfCar.AiEnable = true;
			GameData.SelfCar.StartAiRecord();
			
			uiManager.QTETipPanel.OnQteClick -= OnQteClick;
			uiManager.QTETipPanel.OnQteClick += OnQteClick;
			
			var rank = GameData.Rank;
			// AI cars are told to move straight away; only null entries and non-AI cars are
			// skipped.
			for (int i = 0; i < rank.Count; ++i)
			{
				var car = rank[i];
				if (car != null && car.CarPlayerType == PlayerType.AI)
				{
					car.AiEnable = true;
					car.StartAiMove(null);
				}
			}
		}
		
		public override void OnReachEnd()
		{
			base.OnReachEnd();
			float time = Time.realtimeSinceStartup - GameData.GameStartTime;
			// Whole seconds times 1000 plus the truncated fractional milliseconds. For example,
			// 62.4567 s gives 62000 + 456 = 62456.
			int ms = Mathf.FloorToInt(time) * 1000 + (int)((time - Mathf.FloorToInt(time)) * 1000);
            SendRankScore(ms);
            // After the score is sent, this manager type is passed to UtilsEx.LockPop.
            UtilsEx.LockPop<RankChallegeRaceManager>();
		}
		
        /// <summary>
        /// Stores the time in rt first, because both the score panel and SaveRecordInfo read rt
        /// when the 1.5 s delayed callback runs.
        /// </summary>
        public void SendRankScore(int time)
        {
            rt = time;
            view.CallDelay(() =>
            {
				Singleton<GlobalData>.Instance.RaceScoreData.ShowRaceScore(
					ScoreRankViewMainId.ChallengeRace, ScoreRankViewSubId.ScoreView, rt);
	            SaveRecordInfo();
            }, 1.5f);
        }

        private int rt;

        /// <summary>
        /// Left empty, so no reach-end message is sent for this race.
        /// </summary>
        public override void SendReachEndInfo()
        {
            
        }
		
		protected void OnUseItem(RaceItemBase item)
		{
			// Records the offset from recording start, the self player type as a byte, and the
			// item id.
			GameData.SelfCar.AddItemPoint(Time.time - recordStartTime, (byte)PlayerType.SELF, item.ItemId);
		}
		
		private void OnQteClick(byte lv)
        {
			GameData.SelfCar.AddQtePoint(Time.time - recordStartTime, lv);
        }

		protected override void onDriftEnd()
		{
			uiManager.ShowGasBarEffect(GasType.Single, false);
			GameData.SelfCar.N2Scraper.RefreshDriftStartValue();
			bool isFull = checkGasFull();
			// Gas progress is the drift's start value as a fraction of MAX_GAS_VALUE. For example,
			// half the maximum records 0.5.
			float gasProgress = GameData.SelfCar.N2Scraper.DriftStartValue / RaceDefines.MAX_GAS_VALUE;
			if (isFull) {
				gasProgress = 1f;	// 之前未记录补足的漂移情况
			}
			GameData.SelfCar.Ai.AddGasPoint (Time.time - recordStartTime, gasProgress);
		}

		/// <summary>
		/// Fills the recorder's metadata from the first player entry and the measured time rt, then
		/// serializes the recorder.
		/// </summary>
		private void SaveRecordInfo()
		{
			int mapId = RacePathManager.ActiveInstance.MapId;
			int playerId = GameData.PlayerInfos [0].Player.PlayerId;
			string playerName = GameData.PlayerInfos [0].Player.PlayerName;
			string[] clothes = GameData.PlayerInfos [0].Player.PlayerClothes;
			int sex = GameData.PlayerInfos [0].Player.Sex;
			int[] numClothes = Utils.AnalyzeApearStringSuit (clothes);
			// The array is sized by the clothes string count. AnalyzeApearStringSuit must return
			// at least that many entries, each narrowed to short.
			short[] clothesId = new short[clothes.Length];
			for (int i = 0; i < clothesId.Length; ++i) {
				clothesId [i] = (short)numClothes [i];
			}
			int carId = GameData.PlayerInfos [0].Player.currentCar.car_id;
			uint time = (uint)rt;
			System.DateTime nowTime = Singleton<GlobalManager>.Instance.ServerLocalTime;
			int petId = GameData.PlayerInfos [0].Player.petId;
			// The race date is stored as whole seconds since the Unix epoch shifted by eight
			// hours, measured against server local time.
			System.TimeSpan span = nowTime.Subtract (new System.DateTime(1970,1,1,8,0,0));
			MapRankData mapRankData = Singleton<GlobalData>.Instance.MapRankData;
			
			CarShadowRecor record = (CarShadowRecor)GameData.SelfCar.Ai.Recorder;
			record.MapId = (ushort)mapId;
			record.TrackId = 0;
			record.PlayerId = playerId;
			record.PlayerName = playerName;
			record.ClotheIds = clothesId;
			record.CarId = (ushort)carId;
			record.RaceTime = (uint)rt;
			record.PetId = petId;
			record.EquipSuitPartIds = GameData.PlayerInfos[0].Player.currentCar.equipSuitPartIds.ToArray();
			record.RaceDate = (ulong)span.TotalSeconds;

			// The self car's AI is switched off before serializing, so no further points are added
			// after the record is finalized.
			GameData.SelfCar.AiEnable = false;

			mapRankData.MapRankRecordBuffer = (GameData.SelfCar.Ai.Recorder as CarShadowRecor).ToBytes();
		}
    }
}
