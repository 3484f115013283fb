/*
 * Holds one car's race event hooks as public delegate fields. Race code invokes them and outside
 * code assigns them. The ModifyAction fields take their second argument by ref, so a handler can
 * change the result the caller goes on with. Clear drops every hook at once.
 */
using System;

namespace CarLogic
{
	/// <summary>
	/// The events a car raises while it races.
	/// </summary>
	public class CarCallBack
	{
		public Action<RaceItemId, CarState, ItemCallbackType, object> OnAffectedByItem;
		/// <summary>
		/// The ref result is shared along a chain of handlers, so each handler sees the value the
		/// previous one left.
		/// </summary>
		public ModifyAction<RaceItemId, bool> AffectChecker;
		public ModifyAction<RaceItemId, bool> ItemPauseChecker;
		public ModifyAction<CarState, RaceItemId> OnToggleItemBox;
		public Action<CarEventState> OnDrift;
		public Action<CarState, CarEventState> OnAIDrift;
		public Action<CarState> OnDragDriftStart;
		public Action<CarState> OnDragDriftStop;
		public Action<CarState> OnGoodDrift;
		public Action<CarState> OnHitWall;
		public Action<CarState, CarState> OnHitCar;
		public Action<CarState> OnItemsChange;
		public Action<CarState> OnLapFinish;
		public Action<CarState> OnUpdateScrapeValue;
		public Action<ItemCallbackType> OnFallDownGround;
		public Action OnGasFull;
		public Action<RacePathNode, bool> OnPathNodeArrived;
		public Action<bool> OnReachEnd;
		public Action<CarState, SpecialTriggerBase, SpecialCallback> OnSpecialCallback;
		public Action<RaceItemBase> OnUseItem;
		public Action<bool> OnWaitSecondSmallGas;

		/// <summary>
		/// Assigning null removes every chained handler on a field, not just one; a later += starts
		/// a fresh chain.
		/// </summary>
		public void Clear()
		{
			OnAffectedByItem = null;
			AffectChecker = null;
			ItemPauseChecker = null;
			OnToggleItemBox = null;
			OnDrift = null;
			OnAIDrift = null;
			OnDragDriftStart = null;
			OnDragDriftStop = null;
			OnGoodDrift = null;
			OnHitWall = null;
			OnHitCar = null;
			OnItemsChange = null;
			OnLapFinish = null;
			OnUpdateScrapeValue = null;
			OnFallDownGround = null;
			OnGasFull = null;
			OnPathNodeArrived = null;
			OnReachEnd = null;
			OnSpecialCallback = null;
			OnUseItem = null;
			OnWaitSecondSmallGas = null;
		}
	}
}
