using System;
using System.Collections.Generic;
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// A race item. Toggle uses it: the user and each target are told through OnAffectedByItem,
	/// the targets carry it in ApplyItems for AffectedTime seconds, then it ends.
	/// </summary>
	public class RaceItemBase
	{
		public RaceItemId ItemId;
		public ItemParams Params = new ItemParams();
		public float LifeTime;
		public float duration;
		public Action<GameObject, TriggerData> LoadFinishCallback;

		protected float elapsed;
		protected List<CarState> affected = new List<CarState>();

		public RaceItemBase()
		{
		}

		public RaceItemBase(RaceItemId id)
		{
			ItemId = id;
		}

		public ushort InstanceId
		{
			get { return Params.instanceId; }
		}

		protected static void Notify(CarState car, RaceItemId id, ItemCallbackType type, object o)
		{
			if (car != null && car.CallBacks.OnAffectedByItem != null)
				car.CallBacks.OnAffectedByItem(id, car, type, o);
		}

		public virtual void Toggle(ItemParams p)
		{
			if (p != null)
				Params = p;
			elapsed = 0;
			Notify(Params.user, ItemId, ItemCallbackType.IsToggle, this);
			if (LoadFinishCallback != null)
			{
				var td = new TriggerData(this);
				var go = new GameObject(ItemId.ToString());
				go.transform.position = Params.position;
				go.transform.rotation = Quaternion.Euler(Params.rotation);
				go.transform.localScale = Params.scale;
				LoadFinishCallback(go, td);
			}
			if (Params.targets == null)
				return;
			foreach (var target in Params.targets)
			{
				if (target != null)
					Affect(target);
			}
		}

		/// <summary>
		/// Starts the effect on a car, unless its AffectChecker turns the item away.
		/// </summary>
		public virtual void Affect(CarState target)
		{
			bool ok = true;
			if (target.CallBacks.AffectChecker != null)
				target.CallBacks.AffectChecker(ItemId, ref ok);
			if (!ok)
			{
				Notify(Params.user, ItemId, ItemCallbackType.OnItemMiss, this);
				return;
			}
			Notify(Params.user, ItemId, ItemCallbackType.OnItemHitTarget, target);
			affected.Add(target);
			target.ApplyItems.Add(this);
			Notify(target, ItemId, ItemCallbackType.Hitted, this);
			Notify(target, ItemId, ItemCallbackType.Start, this);
			OnStart(target);
		}

		protected virtual void OnStart(CarState target)
		{
		}

		protected virtual void OnEnd(CarState target)
		{
		}

		/// <summary>
		/// Advances the effect on one car; returns false once it is over there.
		/// </summary>
		public virtual bool Update(CarState target, float dt)
		{
			if (!affected.Contains(target))
				return false;
			bool paused = false;
			if (target.CallBacks.ItemPauseChecker != null)
				target.CallBacks.ItemPauseChecker(ItemId, ref paused);
			if (!paused && affected[0] == target)
				elapsed += dt;
			if (elapsed < duration)
				return true;
			Finish(target);
			return false;
		}

		protected void Finish(CarState target)
		{
			affected.Remove(target);
			target.ApplyItems.Remove(this);
			OnEnd(target);
			Notify(target, ItemId, ItemCallbackType.End, this);
			Notify(target, ItemId, ItemCallbackType.Close, this);
		}

		/// <summary>
		/// Stops the item at once on every car it affects.
		/// </summary>
		public virtual void Break()
		{
			Notify(Params.user, ItemId, ItemCallbackType.IsBreak, this);
			foreach (var target in affected.ToArray())
				Finish(target);
		}
	}
}
