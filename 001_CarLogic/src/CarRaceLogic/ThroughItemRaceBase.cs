/*
 * Runs a campaign item race on this client alone. It starts without a server request, needs one
 * player and takes its lap count from the card. At the finish it sends the score for the card,
 * then schedules game over and the platform's end screen; the usual server sends do nothing.
 */
using CarLogic;
using UnityEngine;

namespace CarRaceLogic
{
	/// <summary>
	/// A campaign (PVE) item race against AI cars, run on this client: it starts by itself and
	/// sends its score for the card when the player finishes.
	/// </summary>
	public class ThroughItemRaceBase : ItemRaceManager, IThroughRaceManager
	{
		public ThroughCardInfo CardInfo { get; set; }

		public ThroughItemRaceBase()
		{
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

		protected override void initData()
		{
			base.initData();
			// The card's lap count replaces the default only when positive.
			if (CardInfo != null && CardInfo.cardMapLap > 0)
				GameData.TotalLap = CardInfo.cardMapLap;
		}

		public override void SendStartRequest()
		{
			uiManager.DestroyDefaultReahEndEffect();
			OnRevGameStart();
		}

		public override void OnReachEnd()
		{
			base.OnReachEnd();
			UpdateRank();
			int rank = GameData.SelfCar == null ? 0 : GameData.SelfCar.carState.Rank;
			// Race time in whole milliseconds, rounded down.
			int ms = Mathf.FloorToInt((GameData.GameFinishTime - GameData.GameStartTime) * 1000);
			if (CardInfo != null)
				ThroughSend.ThroughRequestScoreSend(ms, CardInfo.cardStyleID, CardInfo.cardID, 3 - Mathf.Min(rank, 2), rank == 0 ? 1 : 0);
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
}
