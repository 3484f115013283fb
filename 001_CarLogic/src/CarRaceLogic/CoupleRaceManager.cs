using CarLogic;

namespace CarRaceLogic
{
	/// <summary>
	/// Couple (Cupid) race: an item race of pairs; the pair's tacit value and result come from
	/// the race server.
	/// </summary>
	public class CoupleRaceManager : ItemRaceManager
	{
		public int TacitNum;

		public override void UILoaded()
		{
			base.UILoaded();
			uiManager.SetGasBarStyle(GasBarStyle.CoupleItemRace);
			uiManager.SetSpeedBarStyle(SpeedBarStyle.CoupleItemRace);
		}

		public override void OnRevOther(byte subtype, byte[] data)
		{
			if (view == null)
				return;
			switch (subtype)
			{
				case (byte)RaceProtocolExt.ROOM_UPDATE_TACIT_S:
					TacitNum = new RaceRoomUpdateTacit(data).TacitNum;
					break;
				case (byte)RaceProtocolExt.ROOM_COUPLE_RESULT_S:
					OnRevGameResult(new CoupleRaceGameResult(data));
					break;
				default:
					base.OnRevOther(subtype, data);
					break;
			}
		}
	}
}
