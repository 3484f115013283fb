using System;

namespace CarLogic
{
	/// <summary>
	/// Handles a car running into another car; CheckTriggerByAI may refuse the hit.
	/// </summary>
	public class CrasherController
	{
		public Func<CarState, CarState, bool> CheckTriggerByAI;

		CarView view;

		public CrasherController(CarView view)
		{
			this.view = view;
		}

		public void OnHit(CarState other)
		{
			var self = view.carState;
			if (CheckTriggerByAI != null && !CheckTriggerByAI(self, other))
				return;
			self.LinearVelocity *= other.CarPlayerType == PlayerType.AI ? CollisionState.AiFaceBounceVelocityFactor : CollisionState.ForwardVelocityFactor;
			if (self.CallBacks.OnHitCar != null)
				self.CallBacks.OnHitCar(self, other);
		}
	}
}
