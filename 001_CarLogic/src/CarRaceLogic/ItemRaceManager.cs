/*
 * Runs item races. When a local or AI car hits an item box while racing, it gets an item picked by
 * its rank; the own car's HUD shows it, and an AI car uses its first item two seconds later. Using
 * an item finds its targets, then either lays a trap trigger on the track or toggles the item. It
 * then tells the car and sends a use message with the target player ids. When an attack item hits
 * a car, the car's gas items break unless dropDownGasChecker keeps them.
 */
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

namespace CarRaceLogic
{
	/// <summary>
	/// Item race: item boxes on the track give items by rank; the racers use them on each other.
	/// </summary>
	public class ItemRaceManager : RaceManager
	{
		public ItemRaceManager()
		{
			audioManager = new RaceAudioManager(true);
		}

		public override void Init(AbstractView view)
		{
			base.Init(view);
			// The reverse button swaps the own car's first two items.
			uiManager.OnItemReverse += onItemReverse;
		}

		public override void OnCarLoadFinish(CarView v)
		{
			base.OnCarLoadFinish(v);
			// Every loaded car reports item hits here, so onAffectByItem can break gas boosts.
			v.carState.CallBacks.OnAffectedByItem += onAffectByItem;
		}

		public override void UILoaded()
		{
			base.UILoaded();
			uiManager.SetGasBarStyle(GameData.TeamRace ? GasBarStyle.ItemTeamRace : GasBarStyle.ItemRace);
			uiManager.SetSpeedBarStyle(SpeedBarStyle.ItemRace);
		}

		/// <summary>
		/// The item an AI car gets from a box.
		/// </summary>
		protected virtual RaceItemId AIGetItemId(CarState aiCar)
		{
			return RaceItemConfig.GetIdByRank(GameData.Rank.Count, aiCar.Rank, GameData.CoupleRace, GameData.TeamRace, true);
		}

		/// <summary>
		/// Whether a car hit by an item keeps its gas boost; by default it loses it.
		/// </summary>
		protected virtual void dropDownGasChecker(RaceItemId id, ref bool gasFlag)
		{
		}

		public override void OnCarHitItemBox(CarView car)
		{
			var state = car.carState;
			// Cars of PlayerType.Other get no item here. A car already holding two items gets
			// nothing, and boxes do nothing outside racing.
			if (car.CarPlayerType == PlayerType.Other || state.Items.Count >= 2 || GameState.Status != RaceStatus.RACING)
				return;
			// AI cars go through the overridable AIGetItemId; the last argument is true only for
			// them.
			var id = car.CarPlayerType == PlayerType.AI ? AIGetItemId(state) : RaceItemConfig.GetIdByRank(GameData.Rank.Count, state.Rank, GameData.CoupleRace, GameData.TeamRace, false);
			// The callback takes the id by ref and may change it; None cancels the pick-up.
			if (state.CallBacks.OnToggleItemBox != null)
				state.CallBacks.OnToggleItemBox(state, ref id);
			if (id == RaceItemId.None)
				return;
			var item = RaceItemFactory.BuildItemById(id);
			if (item == null)
				return;
			// The instance id is set at pick-up, so the later use and any trap it lays share it.
			item.Params.instanceId = buildInstanceId();
			car.AddItem(item);
			// Any other car reaching here is AI; aiUseItem checks the race state again after the
			// delay.
			if (car == GameData.SelfCar)
				OnItemBoxToggle(id);
			else
				view.CallDelay(() => aiUseItem(car), 2f);
		}

		/// <summary>
		/// The own car took an item from a box: the HUD shows it.
		/// </summary>
		public virtual void OnItemBoxToggle(RaceItemId id)
		{
			uiManager.SetItemIcon(GameData.SelfCar.carState.Items);
			uiManager.ShowFloaterSpark();
		}

		/// <summary>
		/// Who an item works on: attacks hit the car ahead, traps are laid behind, the rest work on
		/// the user (and a team item on the team).
		/// </summary>
		static bool isLaid(RaceItemId id)
		{
			return id == RaceItemId.Banana || id == RaceItemId.Mine || id == RaceItemId.MagneticMine || id == RaceItemId.WaterBomb || id == RaceItemId.FOG;
		}

		protected CarState[] targetsFor(RaceItemBase item, CarState user)
		{
			if (isLaid(item.ItemId))
				return new CarState[0];
			if (!RaceItemFactory.IsAttack(item.ItemId))
				return new CarState[] { user };
			// Picks the car ahead in GameData.Rank: a user of rank 3 targets Rank[2]. A user of
			// rank 0 targets Rank[1]. An index past the list, or the user itself, gives no target.
			int ahead = user.Rank > 0 ? user.Rank - 1 : 1;
			return ahead < GameData.Rank.Count && GameData.Rank[ahead].carState != user ? new CarState[] { GameData.Rank[ahead].carState } : new CarState[0];
		}

		void useItem(CarView car, int index)
		{
			var items = car.carState.Items;
			if (index < 0 || index >= items.Count)
				return;
			var item = items[index];
			var user = car.carState;
			var targets = targetsFor(item, user);
			// An item with instance id 0 gets a fresh id at use.
			ushort instanceId = item.Params.instanceId == 0 ? buildInstanceId() : item.Params.instanceId;
			var p = new ItemParams(targets, user, instanceId, null);
			// Laid items have no targets, so their position comes from the user alone.
			p.position = RaceItemFactory.GetLayPosition(item.ItemId, targets.Length > 0 ? targets[0] : null, user);
			if (isLaid(item.ItemId))
				lay(item.ItemId, p);
			else
				item.Toggle(p);
			car.OnUseItem(item, index);
			var ids = new uint[targets.Length];
			for (int i = 0; i < ids.Length; i++)
				ids[i] = targets[i].view.PlayerInfo == null ? 0 : targets[i].view.PlayerInfo.PlayerId;
			// The use is sent only when the user car has player info.
			if (car.PlayerInfo != null)
				send(new RaceUseItem(car.PlayerInfo.PlayerId, instanceId, ids, (byte)item.ItemId, p.position).ToArray());
			if (user.CallBacks.OnUseItem != null)
				user.CallBacks.OnUseItem(item);
		}

		/// <summary>
		/// Puts a trap on the track where the params say; the first car into it is hit.
		/// </summary>
		void lay(RaceItemId id, ItemParams p)
		{
			var trigger = RaceItemFactory.BuildTriggerById(id, p.instanceId);
			if (trigger == null)
				return;
			var go = new GameObject(id.ToString());
			// A 2x2x2 trigger box; the PassiveTriggerMono on it passes contacts to the trigger.
			var box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(2f, 2f, 2f);
			go.AddComponent<PassiveTriggerMono>().Trigger = trigger;
			trigger.ItemObject = go;
			// The trap faces the user's heading.
			if (p.user != null && p.user.view != null)
				p.DirY = p.user.transform.eulerAngles.y;
			trigger.ApplyEffect(p);
			// Registered under the instance id; a trap with the same id replaces the entry.
			GameState.PassiveList[p.instanceId] = new TriggerData(trigger);
			// A trigger with no positive LifeTime stays on the track.
			if (trigger.LifeTime > 0)
			{
				view.CallDelay(() =>
				{
					GameState.PassiveList.Remove(p.instanceId);
					UnityEngine.Object.Destroy(go);
				}, trigger.LifeTime);
			}
		}

		void aiUseItem(CarView car)
		{
			// Checked again, since this runs two seconds after the pick-up.
			if (car != null && GameState.Status == RaceStatus.RACING && car.carState.Items.Count > 0)
				useItem(car, 0);
		}

		protected override void onItemButtonClick(int index)
		{
			var self = GameData.SelfCar;
			if (self == null || GameState.Status != RaceStatus.RACING)
				return;
			var items = self.carState.Items;
			if (index < 0 || index >= items.Count)
				return;
			// The quest manager sees the item before useItem consumes it.
			if (questManger != null)
				questManger.UseQuestItem(items[index]);
			useItem(self, index);
			uiManager.SetItemIcon(items);
		}

		void onItemReverse()
		{
			var items = GameData.SelfCar.carState.Items;
			if (items.Count > 1)
			{
				var first = items[0];
				items[0] = items[1];
				items[1] = first;
				uiManager.SetItemIcon(items);
			}
		}

		protected override void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, object o)
		{
			base.onAffectByItem(id, car, type, o);
			// Only a hit from an attack item can cost a car its gas boost.
			if (type != ItemCallbackType.Hitted || car == null || !RaceItemFactory.IsAttack(id))
				return;
			bool keepGas = false;
			dropDownGasChecker(id, ref keepGas);
			if (keepGas)
				return;
			// A copy is iterated, so changes to ApplyItems during Break don't disturb the loop.
			foreach (var applied in car.ApplyItems.ToArray())
			{
				if (applied is CommonGasItem)
					applied.Break();
			}
		}
	}
}
