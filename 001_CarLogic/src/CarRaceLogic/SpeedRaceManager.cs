/*
 * Runs the speed-race mode on top of RaceManager. It wires drift, gas and item callbacks to each
 * loaded car, and turns the local car's drift scraping into a nitrous item once the single gas bar
 * fills. In team races it also pools gas into a shared team bar, fed by the local car's drifts, AI
 * teammates' drifts and RaceGainGas packets from other teammates. Drift events reach onSelfDrift
 * as begin, drifting, then end or break, and the lastGasValue and lastTeamGas fields carry bar
 * progress between those calls. Item use goes through onItemClick, and each use or gas-item
 * creation is sent over connection.
 */
using UnityEngine;
using CarLogic;
using CarRaceLogic;
using CarRaceGlobal;

namespace CarRaceLogic
{
	/// <summary>
	/// 竞速模式比赛。
	/// </summary>
	public class SpeedRaceManager : RaceManager
	{
		/// <summary>
		/// PreloadRaceAudio is virtual and runs from this constructor, so a subclass override runs
		/// before the subclass's own constructor body.
		/// </summary>
		public SpeedRaceManager()
		{
			D.Log(">>>>>>>>> Enter speed Game <<<<<<<<<<");
			PreloadRaceAudio();
		}

		/// <summary>
		/// Counts how many times a full single bar was turned into a gas item during this race.
		/// </summary>
		protected int gasCountWholeGame = 0;			// 所有得气的载体消耗次数
		/// <summary>
		/// Set to 0 by checkGasFull and to 1 by teamDriftEnd, then passed to FlashGasIcon to pick
		/// the icon colour.
		/// </summary>
		protected int RaceGasColor=0;						// 当前比赛时，还得气体颜色

		/// <summary>
		/// Raised once each time checkGasFull converts a full single bar into a gas item.
		/// </summary>
		public System.Action OnCollectAGas;

		protected virtual void PreloadRaceAudio()
		{
			audioManager = new RaceAudioManager(false);
		}

		/// <summary>
		/// Checks the net delay on start, goasync or ready.
		/// </summary>
		/// <value><c>true</c> if check net delay on start; otherwise, <c>false</c>.</value>
		protected override bool CheckNetDelayOnStart
		{
			get
			{
				return true;
			}
		}

		protected override int MinPlayerCount
		{
			get
			{
				// 单机竞速模式。
				return 1;
			}
		}

		protected override void buildController()
		{
			this.loader = new SpeedRaceLoader(GameData, this, view);

			this.uiManager = new RaceUIManager();
		}

		public override void Init(AbstractView view)
		{
			base.Init(view);

			uiManager.OnItemClick += onItemClick;

            UIManager.OnItemReverse += OnItemsReverse;
		}

		public override void OnPathLoaded(GameObject path)
		{
			base.OnPathLoaded(path);
			
			// 删除不需要显示的箱子 -- 自动箱
			RemoveItemBoxes(path);
		}

		/// <summary>
		/// Every car reports item effects here, but only the local car gets drift, gas-full and
		/// scrape handlers. OnUpdateScrapeValue is assigned with = rather than +=, so it replaces
		/// any earlier handler. In team races the local car also gets a TeamGasScraper with ratio
		/// 0.5, and AI cars get an AI drift handler plus their own team gas scraper.
		/// </summary>
		public override void OnCarLoadFinish(CarView v)
		{
			base.OnCarLoadFinish(v);

			var carState = v.carState;
			carState.CallBacks.OnAffectedByItem += onAffectByItem;
			if (v.CarPlayerType == PlayerType.Local)
			{
				v.carState.CallBacks.OnDrift += onSelfDrift;
				v.carState.CallBacks.OnGasFull += onGasFull;
                v.carState.CallBacks.OnUpdateScrapeValue = onUpdateScrapeValue;

				if (GameData.TeamRace)
				{
					teamScraper = new TeamGasScraper();
					teamScraper.Init(v.carState, calTeamGasRatio());
					teamScraper.Active = true;
				}
			}
			else if (v.CarPlayerType == PlayerType.AI && GameData.TeamRace)
			{
				v.carState.CallBacks.OnAIDrift += onAIDrift;
				v.SetupAiTeamGas();
			}
		}

        public override void UILoaded()
        {
            base.UILoaded();
            if (GameData.TeamRace)
            {
                uiManager.SetGasBarStyle(GasBarStyle.SpeedTeamRace);
            }
            else
            {
                uiManager.SetGasBarStyle(GasBarStyle.SpeedRace);
            }

            uiManager.SetSpeedBarStyle(SpeedBarStyle.SpeedRace);

        }

		/// <summary>
		/// Item swipes are polled only while racing or in the end countdown.
		/// </summary>
		protected override void update()
		{
			base.update();

			switch (GameState.Status)
			{
                case RaceStatus.RACING:
                    onRacing();
                    break;
                case RaceStatus.END_REVERT_COUNT:
                    onRacing();
                    break;

			}
		}

		private void onRacing()
		{
			
			bool controlItem = false;
			// Only Motion and ShakeUD control types allow swiping to use an item; any other type
			// leaves controlItem false.
			switch (Singleton<GlobalData>.Instance.GameSettings.controlType)
			{
                case ControlType.Motion:
                    controlItem = true;
					break;
                case ControlType.ShakeUD:
					controlItem = true;
					break;
			}
			
			if (controlItem)
			{
				var swipeValue = RaceControlTest.GetSwipeUseItem();
				// Any nonzero swipe uses the item in slot 0.
				if (swipeValue != 0)
				{
					onItemClick(0);
				}
			}
			
		}

		/// <summary>
		/// Reacts only to the end of a drift by an AI on the local player's team. The AI's gain
		/// during that drift (ScrapeValue minus DriftStartValue, e.g. 55 - 30 = 25) is added to the
		/// team bar. teamDriftEnd(false) then checks whether the team bar is full without sending a
		/// RaceGainGas packet.
		/// </summary>
		private void onAIDrift(CarState state, CarEventState st)
		{
			if (st == CarEventState.DriftEnd && GameData.SelfCar != null && state.view.PlayerInfo.Info<RoomMember>().Player.team == GameData.SelfCar.PlayerInfo.Info<RoomMember>().Player.team)
			{
				TeamGasScraper aiTeamGas = state.view.AiTeamGas;
				if (aiTeamGas != null && teamScraper != null)
				{
					teamScraper.AddGasValue(aiTeamGas.ScrapeValue - aiTeamGas.DriftStartValue);

					// 可能加满气
					if (aiTeamGas.ScrapeValue >= RaceDefines.MAX_GAS_VALUE)
						aiTeamGas.ResetValue();

					teamDrifting();
					teamDriftEnd(false);
				}
			}
		}

		protected void onSelfDrift(CarEventState st)
		{
			switch (st)
			{
				case CarEventState.DriftBegin:
					onDriftBegin();
					break;
				case CarEventState.Drifting:
					onDrifting();
					break;
				case CarEventState.DriftEnd:
					onDriftEnd();
					break;
				case CarEventState.DriftBreak:
					onDriftBreak();
					break;
			}
		}
		/// <summary>
		/// Stamped only when a drift starts on an empty bar; checkGasFull sends Time.time minus
		/// this value as the time taken to collect the gas.
		/// </summary>
		private float beginCollectTime;
		protected virtual void onDriftBegin()
		{
			var value = GameData.SelfCar.N2Scraper.ScrapeValue;
			if (value == 0)
			{
				beginCollectTime = Time.time;
			}
		}

		protected float lastGasValue = 0;

		/// <summary>
		/// Runs on each drifting update of the local car.
		/// </summary>
		protected virtual void onDrifting()
		{
			
			var updated = GameData.SelfCar.N2Scraper.ScrapeValue;
			if (updated != lastGasValue)
			{
				// OnUpdateGasScrape can rewrite gasValue through ref, which changes only the
				// displayed fill. lastGasValue is then read back from the scraper. With M =
				// MAX_GAS_VALUE, last 0.2M and updated 0.5M give gasValue 0.3M and delta 0.5.
				var gasValue = updated - lastGasValue;
				if(GameState.OnUpdateGasScrape != null)
					GameState.OnUpdateGasScrape(gasValue,ref gasValue);

				var delta = (gasValue + lastGasValue) / RaceDefines.MAX_GAS_VALUE;
				lastGasValue = GameData.SelfCar.N2Scraper.ScrapeValue;
				// SetGasValue takes the fill fraction at drift start followed by the current fill
				// fraction.
				uiManager.SetGasValue(GasType.Single, GameData.SelfCar.N2Scraper.DriftStartValue / RaceDefines.MAX_GAS_VALUE, delta);
				uiManager.ShowGasBarEffect(GasType.Single, true);
			}

			if (GameData.TeamRace)
			{
				teamDrifting();
			}
		}
		protected float lastTeamGas = 0;
		protected float deltaTeamGas = 0;
		TeamGasScraper teamScraper;
		/// <summary>
		/// Same progress tracking as onDrifting but for the team bar, with no callback adjustment;
		/// it is also called after teammate or AI gas is added.
		/// </summary>
		private void teamDrifting()
		{
			var updated = teamScraper.ScrapeValue;
			if (updated != lastTeamGas)
			{
				var gasValue = updated - lastTeamGas;
                var delta = (gasValue + lastTeamGas) / RaceDefines.MAX_GAS_VALUE;
				lastTeamGas = teamScraper.ScrapeValue;
				
				uiManager.SetGasValue(GasType.Team, teamScraper.DriftStartValue / RaceDefines.MAX_GAS_VALUE, delta);
			}
		}

		/// <summary>
		/// Returns true only when the single bar was full and has been turned into a gas item.
		/// Otherwise it redraws the bar at its current fraction and returns false.
		/// </summary>
		protected bool checkGasFull()
		{
			var current = GameData.SelfCar.N2Scraper.ScrapeValue;

            // Unless sagtrpmax1 plus sagmaxtrap1 equals MAX_GAS_VALUE, nothing is converted or
            // redrawn.
            if((sagtrpmax1+sagmaxtrap1)!=RaceDefines.MAX_GAS_VALUE)
            {
                return false;
            }

			if (current >= RaceDefines.MAX_GAS_VALUE)
			{
				GameData.SelfCar.N2Scraper.ResetValue();
				var item = new CommonGasItem(1, GameData.SelfCar.carModel.N2ForceTime);
				item.Params.instanceId = buildInstanceId();
				if (item != null)
				{
					item.duration = GameData.SelfCar.carModel.N2ForceTime;
					var param = new ItemParams();
					param.targets = new CarState[] { GameData.SelfCar.carState };
					param.user = GameData.SelfCar.carState;

					// Items.Count is read before AddItem, so the create message goes out only when
					// the car held at most one item beforehand.
					if (GameData.SelfCar.carState.Items.Count <= 1) // 临界状态才通知服务器
					{
						sendItemCreate(item, Time.time - beginCollectTime);
					}

					GameData.SelfCar.AddItem(item);

                    uiManager.SetGasValue(GasType.Single, 0, 0);
					uiManager.SetItemIcon(GameData.SelfCar.carState.Items);

					RaceGasColor = 0;// 红色都气
					gasCountWholeGame++;

					if (OnCollectAGas != null)
						OnCollectAGas();
				}
				return true;
			}
			else
			{
				var gc = current / RaceDefines.MAX_GAS_VALUE;
				uiManager.SetGasValue(GasType.Single, gc, gc);
			}
			return false;
		}
		/// <summary>
		/// Redraws the single bar from the scraper's drift-start and current values, for the local
		/// car only.
		/// </summary>
		protected void onUpdateScrapeValue(CarState car)
		{
            if (uiManager !=null && car.CarPlayerType == PlayerType.Local)
			{
                this.uiManager.SetGasValue(GasType.Single, car.view.N2Scraper.DriftStartValue / RaceDefines.MAX_GAS_VALUE, car.view.N2Scraper.ScrapeValue / RaceDefines.MAX_GAS_VALUE);
			}
		}
		/// <summary>
		/// Flashes the icon only when a gas item was actually created.
		/// </summary>
		protected virtual void onGasFull()
		{
            if (checkGasFull())
            {
                this.uiManager.FlashGasIcon(this.view, RaceGasColor,null);
            }
		}

		/// <summary>
		/// The drift-start value is refreshed before the full check. |= evaluates teamDriftEnd even
		/// when the single bar already produced a gas item, so the team gain is always sent and
		/// checked.
		/// </summary>
		protected virtual void onDriftEnd()
		{
			uiManager.ShowGasBarEffect(GasType.Single, false);

			GameData.SelfCar.N2Scraper.RefreshDriftStartValue();
			
			bool flash = false;
			flash = checkGasFull();

			if (GameData.TeamRace)
			{
				flash |= teamDriftEnd();
			}

			if (flash)
			{
				uiManager.FlashGasIcon(view, RaceGasColor, null);
			}
		}

		/// <summary>
		/// sendMsg is true only for the local car's own drift end, which broadcasts its team
		/// contribution. Callers handling AI or received teammate gas pass false so the gain is not
		/// broadcast again.
		/// </summary>
		private bool teamDriftEnd(bool sendMsg = true)
		{
			var current = teamScraper.ScrapeValue;
			if (sendMsg)
			{
				sendTeamGas(current - teamScraper.DriftStartValue);
			}

			if (current >= RaceDefines.MAX_GAS_VALUE)
			{
				RaceGasColor = 1;// 蓝色的气
				teamScraper.ResetValue();
				// On a full team bar, every plain gas item the local car holds is upgraded to a
				// group gas item.
				singleToGroupGasItem(GameData.SelfCar.carState);
				uiManager.SetGasValue(GasType.Team, 0.0f, 0.0f);
				uiManager.SetItemIcon(GameData.SelfCar.carState.Items);
				return true;
			}
			else
			{
				var gc = current / RaceDefines.MAX_GAS_VALUE;
				uiManager.SetGasValue(GasType.Team, gc, gc);
			}
			deltaTeamGas = 0;
			return false;
		}

		/// <summary>
		/// Calls RecoverValue on the single scraper, and on the team scraper when present, then
		/// redraws both bars from the resulting values. The full check's result is ignored here, so
		/// no icon flash follows a broken drift.
		/// </summary>
		protected virtual void onDriftBreak()
		{
			uiManager.ShowGasBarEffect(GasType.Single, false);
			GameData.SelfCar.N2Scraper.RecoverValue();
			var delta = GameData.SelfCar.N2Scraper.ScrapeValue / RaceDefines.MAX_GAS_VALUE;
			uiManager.SetGasValue(GasType.Single, delta, delta);
			if (teamScraper != null)
			{
				teamScraper.RecoverValue();
				uiManager.SetGasValue(GasType.Team, teamScraper.DriftStartValue / RaceDefines.MAX_GAS_VALUE, teamScraper.ScrapeValue / RaceDefines.MAX_GAS_VALUE);
			}
			checkGasFull();
		}


		private float calTeamGasRatio()
		{
			return 0.5f;
		}

		/// <summary>
		/// Replaces each GAS item in place, so slot order is kept and null slots are skipped.
		/// </summary>
		private void singleToGroupGasItem(CarState state)
		{
			var items = state.Items;
			for (int i = 0; i < items.Count; i++)
			{
				if (items[i] != null && items[i].ItemId == RaceItemId.GAS)
				{
					RaceItemBase newBase = new RaceGroupGasItem();
					items[i] = newBase;
				}
			}
		}

		/// <summary>
		/// An out-of-range index, or a null SelfCar, does nothing.
		/// </summary>
		protected virtual void onItemClick(int index)
		{
            if (Time.time - lastGCTime >= 30)
            {
                lastGCTime = Time.time;
            }
			// 点击道具, 和没有自动使用道具
			if (GameData.SelfCar != null)
			{
				var items = GameData.SelfCar.carState.Items;
				if (index >= 0 && index < items.Count)
				{

					var item = items[index];
					if (item.ItemId == RaceItemId.GAS || item.ItemId == RaceItemId.GROUPGAS)
					{ 
						// 如果不能加气的话。
						if (GameData.SelfCar.carState.CallBacks.AffectChecker != null)
						{
							bool affected = true;
							GameData.SelfCar.carState.CallBacks.AffectChecker(item.ItemId, ref affected);
							if (!affected)
                            {
								return;
                            }
						}
					}

					var instanceId = item.Params.instanceId;
					// Items without an instance id get a fresh one, so the use message always
					// carries a nonzero id.
					if (instanceId == 0)
					{
						instanceId = buildInstanceId();
					}


					var prm = new ItemParams(new CarState[] { GameData.SelfCar.carState }, GameData.SelfCar.carState, instanceId, null);
					item.Toggle(prm);
					GameData.SelfCar.OnUseItem(item, index);

					if (questManger != null)
						questManger.UseQuestItem(item);

					uiManager.SetItemIcon(items);
					sendItemUseMsg(item, new CarState[] { GameData.SelfCar.carState }, instanceId);

					if (GameData.SelfCar.carState.CallBacks.OnUseItem != null)
						GameData.SelfCar.carState.CallBacks.OnUseItem(item);
				}
				
			}
		}

        /// <summary>
        /// Swaps the first two item slots and redraws the icons, only when at least two items are
        /// held.
        /// </summary>
        protected void OnItemsReverse()
        {
            if (GameData.SelfCar.carState.Items.Count > 1)
            {
                var temp = GameData.SelfCar.carState.Items[0];
                GameData.SelfCar.carState.Items[0] = GameData.SelfCar.carState.Items[1];
                GameData.SelfCar.carState.Items[1] = temp;

                UIManager.SetItemIcon(GameData.SelfCar.carState.Items);
            }
        }


		/// <summary>
		/// A null car or view is logged and ignored before the base handler runs.
		/// </summary>
		protected override void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, object o)
		{
			if (car == null || car.view == null)
			{
				D.LogWarning("Null target.");
				return;
			}

			base.onAffectByItem(id, car, type, o);

			if (type == ItemCallbackType.Hitted || type == ItemCallbackType.Close)
			{
				SetItemSmallIcon(car);
			}

			// 如果是自己收到该道具
			if (type == ItemCallbackType.Hitted && car == GameData.SelfCar.carState)
			{
				if (id == RaceItemId.GAS)
				{
                    if (CondContainerManager.Manager(CondId.SpeedRaceUseGas) != null)
                    {
                        Singleton<ListenerManager>.Instance.listener(CondId.SpeedRaceUseGas, true, BaseId.Gas, null);
                    }
				}
				else if (id == RaceItemId.GROUPGAS)
				{
					// 使用了全队加气道具
                    if (CondContainerManager.Manager(CondId.SpeedRaceTeamModeUseTeamGas) != null)
                    {
                        Singleton<ListenerManager>.Instance.listener(CondId.SpeedRaceTeamModeUseTeamGas, true, BaseId.TeamGas, null);
                    }
				}
			}

		}

		private void checkGasRequest()
		{
			if (GameData.SelfCar.carState.N2Force)
			{
				int index = 0;
				if (Input.GetTouch(0).tapCount > 0)
				{
					index = (int)((Input.GetTouch(0).position.x / Screen.width) + 0.5f);
				}

				onItemClick(index);
			}
		}

		/// <summary>
		/// Packets arriving before everything has loaded trigger onLargeDelay and are dropped. Only
		/// gas from other players on the local player's team is added to the team bar, and it is
		/// not re-broadcast.
		/// </summary>
		public virtual void OnRevGainGas(RaceGainGas pack)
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

			D.LogWarning("Receive gain gas info.Player id = " + pack.PlayerId);
			if (pack.PlayerId != GameData.SelfCar.PlayerInfo.PlayerId && pack.Team == (int)GameData.SelfCar.PlayerInfo.Info<RoomMember>().Player.team)
			{
				if (teamScraper != null)
				{
					teamScraper.AddGasValue(pack.Value);
					teamDrifting();
					teamDriftEnd(false);
				}
			}
		}

		private void sendTeamGas(float v)
		{
			var pack = new RaceGainGas(GameData.SelfCar.PlayerInfo.PlayerId, v, (int)GameData.SelfCar.PlayerInfo.Info<RoomMember>().Player.team);
			connection.Send(pack.ToArray());
			D.LogWarning("sendTeamGas value=" + v);
		}

		/// <summary>
		/// Sends one player id per target. The lay position is computed from the first target, or
		/// from null when targets is empty.
		/// </summary>
		protected virtual void sendItemUseMsg(RaceItemBase item, CarState[] targets, ushort instanceId)
		{
			uint[] ids = new uint[targets.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i] = targets[i].view.PlayerInfo.PlayerId;
			}

			D.LogWarning("Send Use Item targets.Length=" + ids.Length);
			var useItemPack = new RaceUseItem(GameData.SelfCar.PlayerInfo.PlayerId, instanceId, ids, (byte)item.ItemId
					, RaceItemFactory.GetLayPosition(item.ItemId, targets.Length == 0 ? null : targets[0], GameData.SelfCar.carState)
					, 0);
			connection.Send(useItemPack.ToArray());
		}
		
		protected virtual void sendItemCreate(RaceItemBase item, float timeCreate)
		{
			RaceCreateItem msg = new RaceCreateItem(GameData.SelfCar.PlayerInfo.PlayerId, (byte)item.ItemId, item.Params.instanceId, timeCreate);
			connection.Send(msg.ToArray());
		}

		/// <summary>
		/// Base GUI drawing runs only when guiDebug is set.
		/// </summary>
		public override void OnGUI()
		{
			if (!guiDebug)
			{
				return;
			}

			base.OnGUI();
		}
	}

	/// <summary>
	/// After each normal update it switches off SyncEnable on the local car whenever that flag is
	/// found set.
	/// </summary>
	public class DisableSynCtrlSpeedRaceManager : SpeedRaceManager
	{
		public DisableSynCtrlSpeedRaceManager() : base() { }

		protected override void update()
		{
			base.update();

			// 此处用来关除自己以外的车辆的同步
			if(null != GameData.SelfCar && GameData.SelfCar.SyncEnable)
			{
				GameData.SelfCar.SyncEnable = false;
			}
		}
	}
}
