using CarLogic;

namespace CarRaceLogic
{
	/// <summary>
	/// Watching a recorded run (ghost) of a map ranking: the recorded car drives its record and
	/// the camera follows it; the race is over when the record ends.
	/// </summary>
	public class SpeedRecordRaceManager : DisableSynCtrlSpeedRaceManager
	{
		public SpeedRecordRaceManager()
		{
			_skipCarCheck = true;
			_isUsePlayerCar = false;
		}

		protected override int MinPlayerCount
		{
			get { return 1; }
		}

		protected override bool CheckNetDelayOnStart
		{
			get { return false; }
		}

		public override void OnCarLoadFinish(CarView v)
		{
			base.OnCarLoadFinish(v);
			var member = v.PlayerInfo == null ? null : v.PlayerInfo.Info<RoomMember>();
			if (member == null || !member.Player.IsRecord || member.Player.RecordFilebyte == null)
				return;
			var record = new CarShadowRecor();
			record.Load(member.Player.RecordFilebyte);
			v.Ai.SetCarCecor(record);
			if (GameData.SelfCar == null)
				GameData.SelfCar = v;
		}

		public override void SendStartRequest()
		{
			uiManager.DestroyDefaultReahEndEffect();
			OnRevGameStart();
		}

		public override void OnReachEnd()
		{
			base.OnReachEnd();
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
