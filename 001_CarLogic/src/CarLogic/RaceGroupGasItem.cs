/*
 * Makes a gas item that, when used, targets the user and every car on the user's team, then hands
 * on to the base Toggle.
 */
using System.Collections.Generic;

namespace CarLogic
{
	/// <summary>
	/// Team gas: used by one car, it boosts the user and every team mate.
	/// </summary>
	public class RaceGroupGasItem : CommonGasItem
	{
		public RaceGroupGasItem() : base(1, 0)
		{
			ItemId = RaceItemId.GROUPGAS;
		}

		public override void Toggle(ItemParams p)
		{
			var mgr = CarRaceLogic.RaceManager.CurRaceMgr;
			// If any of these checks fails, p.targets is left as it was passed in.
			if (p != null && p.user != null && mgr != null && p.user.view != null && p.user.view.PlayerInfo != null)
			{
				var team = new List<CarState>();
				var me = p.user.view.PlayerInfo.Info<RoomMember>();
				foreach (var car in mgr.GameData.AllPlayers.Values)
				{
					var member = car.view == null || car.view.PlayerInfo == null ? null : car.view.PlayerInfo.Info<RoomMember>();
					// The user is always included, even without team info. Other cars join only
					// when both members are known and their Team values match.
					if (car == p.user || (me != null && member != null && member.Team == me.Team))
						team.Add(car);
				}
				p.targets = team.ToArray();
			}
			base.Toggle(p);
		}
	}
}
