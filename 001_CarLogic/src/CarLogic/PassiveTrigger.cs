using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// An item that waits on the track (banana, mine, block...) and works on the car that
	/// runs into it.
	/// </summary>
	public class PassiveTrigger : RaceItemBase
	{
		public GameObject ItemObject;
		public uint User;

		public PassiveTrigger(RaceItemId id, ushort instanceId) : base(id)
		{
			Params.instanceId = instanceId;
		}

		/// <summary>
		/// Puts the trigger on the track where the params say.
		/// </summary>
		public void ApplyEffect(ItemParams p)
		{
			Params = p;
			if (ItemObject != null)
			{
				ItemObject.transform.position = p.position;
				ItemObject.transform.rotation = Quaternion.Euler(0, p.DirY, 0);
			}
			Notify(p.user, ItemId, ItemCallbackType.Trigger, this);
		}

		/// <summary>
		/// A car ran into the trigger: it is checked, then affected.
		/// </summary>
		public virtual void OnHit(CarState car)
		{
			Notify(car, ItemId, ItemCallbackType.IsCheck, this);
			Notify(car, ItemId, ItemCallbackType.IsAffect, this);
			Affect(car);
			if (ItemObject != null)
				Object.Destroy(ItemObject);
		}
	}

	/// <summary>
	/// The body of a laid item on the track: the car that runs into it is hit.
	/// </summary>
	public class PassiveTriggerMono : MonoBehaviour
	{
		public PassiveTrigger Trigger;

		void OnTriggerEnter(Collider other)
		{
			var car = other.GetComponentInParent<CarView>();
			if (car == null || Trigger == null)
				return;
			var trigger = Trigger;
			Trigger = null;
			var mgr = CarRaceLogic.RaceManager.CurRaceMgr;
			if (mgr != null)
			{
				mgr.GameState.PassiveList.Remove(trigger.InstanceId);
				if (car == mgr.GameData.SelfCar && car.PlayerInfo != null)
					mgr.SendRaceData(new RaceTogglePassivetem(car.PlayerInfo.PlayerId, trigger.InstanceId, (byte)trigger.ItemId, trigger.Params.DirY).ToArray());
			}
			trigger.OnHit(car.carState);
		}
	}

	/// <summary>
	/// A trap of the cops race; the race can stop it from hitting.
	/// </summary>
	public class CopsBaseTrigger : PassiveTrigger
	{
		public bool WillDestroyAndAffect = true;

		public CopsBaseTrigger(RaceItemId id, ushort instanceId) : base(id, instanceId)
		{
		}

		public override void OnHit(CarState car)
		{
			WillDestroyAndAffect = true;
			Notify(car, ItemId, ItemCallbackType.IsCheck, this);
			if (!WillDestroyAndAffect)
				return;
			Notify(car, ItemId, ItemCallbackType.IsAffect, this);
			Affect(car);
			if (ItemObject != null)
				Object.Destroy(ItemObject);
		}
	}

	/// <summary>
	/// The helicopter attack of a cop car; it runs until Finish.
	/// </summary>
	public class RaceCopsCopterItem : RaceItemBase
	{
		public RaceCopsCopterItem() : base(RaceItemId.CopterAttack)
		{
		}

		public void Finish()
		{
			Break();
		}
	}
}
