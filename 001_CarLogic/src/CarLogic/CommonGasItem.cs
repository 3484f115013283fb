/*
 * Boosts a car while the item is active. Start sets the car's N2State.Level, end sets it back to
 * 0, and both raise OnLevelChanged, after which end calls BreakCallback.
 */
using System;

namespace CarLogic
{
	/// <summary>
	/// The gas (nitro) item: while it runs the car boosts at its Level.
	/// </summary>
	public class CommonGasItem : RaceItemBase
	{
		public int Level;
		public Action<CommonGasItem> BreakCallback;

		public CommonGasItem() : this(1, 0)
		{
		}

		public CommonGasItem(int level, float time) : base(RaceItemId.GAS)
		{
			Level = level;
			duration = time;
		}

		protected override void OnStart(CarState target)
		{
			// A duration of 0 or less, as the no-argument constructor gives, falls back to the car
			// model's N2ForceTime (3 by default) when the car has a view.
			if (duration <= 0 && target.view != null)
				duration = target.view.carModel.N2ForceTime;
			target.N2State.Level = Level;
			Notify(target, ItemId, ItemCallbackType.OnLevelChanged, this);
		}

		protected override void OnEnd(CarState target)
		{
			target.N2State.Level = 0;
			Notify(target, ItemId, ItemCallbackType.OnLevelChanged, this);
			if (BreakCallback != null)
				BreakCallback(this);
		}
	}
}
