/*
 * Runs campaign races. BuildRaceManager chooses a manager type from the card's race mode and gives
 * it the card. ThroughSpeedRace, the default type, starts at once without a server round-trip. It
 * sends only the score request when the player reaches the end. Its other server sends are empty.
 */
using CarLogic;

namespace CarRaceLogic
{
	/// <summary>
	/// A campaign (PVE) speed race against AI cars, run on this client.
	/// </summary>
	public class ThroughSpeedRace : DisableSynCtrlSpeedRaceManager, IThroughRaceManager
	{
		public ThroughCardInfo CardInfo { get; set; }

		public ThroughSpeedRace()
		{
			// Starts with _skipCarCheck set.
			_skipCarCheck = true;
		}

		protected override int MinPlayerCount
		{
			get { return 1; }
		}

		protected override bool CheckNetDelayOnStart
		{
			get { return false; }
		}

		/// <summary>
		/// Skips the start request and starts the race directly through OnRevGameStart.
		/// </summary>
		public override void SendStartRequest()
		{
			uiManager.DestroyDefaultReahEndEffect();
			OnRevGameStart();
		}

		public override void OnReachEnd()
		{
			base.OnReachEnd();
			int rank = GameData.SelfCar == null ? 0 : GameData.SelfCar.carState.Rank;
			// Race time in whole milliseconds, from the game start time to the finish time.
			int ms = UnityEngine.Mathf.FloorToInt((GameData.GameFinishTime - GameData.GameStartTime) * 1000);
			if (CardInfo != null)
				ThroughSend.ThroughRequestScoreSend(ms, CardInfo.cardStyleID, CardInfo.cardID, 3 - UnityEngine.Mathf.Min(rank, 2), rank == 0 ? 1 : 0);
			// The game-over step and the platform-over step are each scheduled after their own
			// delay from RaceConfig.
			view.CallDelay(gameOver, RaceConfig.FinishFlagDuration);
			view.CallDelay(ShowPlatFormOver, RaceConfig.OverFlagDuration);
		}

		public override void SendReachEndInfo()
		{
		}

		public override void SendAIReachEnd(int aiPlayerId)
		{
		}

		public override void SendCheckTimeRequest()
		{
		}

		public override void SendExitRoomnfo()
		{
		}
	}

	/// <summary>
	/// Picks the race manager of a campaign card by its race mode.
	/// </summary>
	public static class ThroughRaceManagerBuilder
	{
		public static RaceManager BuildRaceManager(ThroughCardInfo info)
		{
			RaceManager manager;
			// The tutorial modes share one QTE teaching race, and the listed special modes share
			// one special-item race. Every other mode gets a plain speed race.
			switch ((ThroughRaceMode)info.cardRaceMode)
			{
				case ThroughRaceMode.tutorialGame1:
				case ThroughRaceMode.tutorialGame2:
				case ThroughRaceMode.tutorialGame3:
					manager = new ThroughQTETeachRace();
					break;
				case ThroughRaceMode.ITEM:
					manager = new ThroughItemRaceBase();
					break;
				case ThroughRaceMode.SPECIAL_ITEM:
				case ThroughRaceMode.ANGEL:
				case ThroughRaceMode.SHOOT_ITEM:
				case ThroughRaceMode.TRIGGER_ITEM:
				case ThroughRaceMode.INK_BOTTLE:
				case ThroughRaceMode.GAS_ITEM:
					manager = new ThroughSpecialItemRace();
					break;
				default:
					manager = new ThroughSpeedRace();
					break;
			}
			((IThroughRaceManager)manager).CardInfo = info;
			return manager;
		}
	}
}
