/*
 * Builds race items and passive triggers by id and fills in their timing from per-id parameters
 * registered with SetItemParameters. It also tells whether an id is an attack and where an item is
 * laid. The parameters dictionary is static and unlocked, and it is shared across calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Builds items by id with the timing set for their kind.
	/// </summary>
	public static class RaceItemFactory
	{
		const float DefaultAffectedTime = 3f;
		static Dictionary<RaceItemId, RaceItemParameters> parameters = new Dictionary<RaceItemId, RaceItemParameters>();

		public static void SetItemParameters(RaceItemId id, RaceItemParameters param)
		{
			// A second call for the same id replaces the earlier parameters.
			parameters[id] = param;
		}

		public static RaceItemParameters GetItemParameters(RaceItemId id)
		{
			RaceItemParameters p;
			// An unknown id gets a fresh object with only ID set. That object is not stored in the
			// dictionary, so editing it changes nothing.
			return parameters.TryGetValue(id, out p) ? p : new RaceItemParameters { ID = id };
		}

		static T setup<T>(T item) where T : RaceItemBase
		{
			RaceItemParameters p;
			// Registered parameters always set LifeTime, but they set duration only when the item
			// has none yet.
			if (parameters.TryGetValue(item.ItemId, out p))
			{
				item.LifeTime = p.LifeTime;
				if (item.duration <= 0)
					item.duration = p.AffectedTime;
			}
			// Items still without a duration get 3 seconds, except gas items, which keep 0 so that
			// CommonGasItem.OnStart can take N2ForceTime from the car model. RaceGroupGasItem
			// counts as a CommonGasItem in this test.
			if (item.duration <= 0 && !(item is CommonGasItem))
				item.duration = DefaultAffectedTime;
			return item;
		}

		public static RaceItemBase BuildItemById(RaceItemId id)
		{
			switch (id)
			{
				// None yields null, so callers must check the result.
				case RaceItemId.None:
					return null;
				case RaceItemId.GAS:
					return setup(new CommonGasItem());
				case RaceItemId.GROUPGAS:
					return setup(new RaceGroupGasItem());
				case RaceItemId.CopterAttack:
					return setup(new RaceCopsCopterItem());
				default:
					return setup(new RaceItemBase(id));
			}
		}

		public static PassiveTrigger BuildTriggerById(RaceItemId id, ushort instanceId)
		{
			switch (id)
			{
				case RaceItemId.None:
					return null;
				case RaceItemId.Cops_Block:
				case RaceItemId.Cops_Car:
				case RaceItemId.Cops_Gas:
				case RaceItemId.Cops_Nail:
				case RaceItemId.BigRectItem:
				case RaceItemId.SmallRectItem:
				case RaceItemId.TaperItem:
				case RaceItemId.SpikeStripItem:
					// These ids all build a CopsBaseTrigger; any other id, item ids included,
					// builds a plain PassiveTrigger.
					return setup(new CopsBaseTrigger(id, instanceId));
				default:
					return setup(new PassiveTrigger(id, instanceId));
			}
		}

		/// <summary>
		/// Whether an item harms the car it works on (the others help it).
		/// </summary>
		public static bool IsAttack(RaceItemId id)
		{
			switch (id)
			{
				case RaceItemId.ROCKET:
				case RaceItemId.AUTO_TRACKING_MISSILE:
				case RaceItemId.UFO:
				case RaceItemId.Ink:
				case RaceItemId.WaterFly:
				case RaceItemId.Devil:
				case RaceItemId.ControlRevert:
				case RaceItemId.RevertDirectionGun:
				case RaceItemId.Banana:
				case RaceItemId.Mine:
				case RaceItemId.MagneticMine:
				case RaceItemId.WaterBomb:
				case RaceItemId.FOG:
				case RaceItemId.FOG_COLLIDE:
				case RaceItemId.AOE:
				case RaceItemId.Drag:
				case RaceItemId.RaceBombBomb_Smaller:
				case RaceItemId.RaceBomb_Grass:
				case RaceItemId.ChaseAttack:
				case RaceItemId.CopterAttack:
				case RaceItemId.CopsCarItem:
				case RaceItemId.Cops_Block:
				case RaceItemId.Cops_Car:
				case RaceItemId.Cops_Gas:
				case RaceItemId.Cops_Nail:
				case RaceItemId.BigRectItem:
				case RaceItemId.SmallRectItem:
				case RaceItemId.TaperItem:
				case RaceItemId.SpikeStripItem:
					return true;
				// Ids not listed, such as GAS and GROUPGAS, count as helping the car.
				default:
					return false;
			}
		}

		/// <summary>
		/// Where an item is laid: ahead of the target for attacks, behind the user for traps.
		/// </summary>
		public static Vector3 GetLayPosition(RaceItemId id, CarState target, CarState user)
		{
			switch (id)
			{
				case RaceItemId.Banana:
				case RaceItemId.Mine:
				case RaceItemId.MagneticMine:
				case RaceItemId.WaterBomb:
				case RaceItemId.FOG:
				case RaceItemId.FOG_COLLIDE:
					// Traps go 3 units behind the user. When the user has no view they fall
					// through to the target rule.
					if (user != null && user.view != null)
						return user.transform.position - user.transform.forward * 3f;
					break;
			}
			// Otherwise the item goes 5 units ahead of the target, then at the user's own
			// position, and at the origin when neither car has a view.
			if (target != null && target.view != null)
				return target.transform.position + target.transform.forward * 5f;
			if (user != null && user.view != null)
				return user.transform.position;
			return Vector3.zero;
		}
	}
}
