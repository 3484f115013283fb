/*
 * Runs a driving-license lesson on top of the item race manager. Item boxes are removed when the
 * path loads. Leaving Node_23 for the first time marks the player's car as attacked and fires a
 * missile at it two seconds later. Only the missile's non-Trigger callbacks reach the base item
 * handler. Jump triggers open a QTE bar, and a click-screen toast appears both after the game
 * starts and while the bar sits at perfect centre.
 */
using CarLogic;
using System;
using UnityEngine;

public class DrifLeftRight
{
	public GameObject FirstDrift;
	public GameObject SecondDrift;
}

namespace CarRaceLogic
{
	public class DriverLicenseQTE : DriverLicenseItemRaceManager
	{
		private bool bWaitQte;
		private bool bAttackRocket;

		public DriverLicenseQTE()
		{
		}

		protected override void initData()
		{
		    base.initData();
		}

		public override void OnPathLoaded(GameObject path)
		{
			RemoveItemBoxes(path);
			base.OnPathLoaded(path);
		}

		public override void OnCarLoadFinish(CarView v)
		{
			base.OnCarLoadFinish(v);
			if (v.CarPlayerType == PlayerType.Self) {
				// Removing the handler before adding it keeps a repeated load from registering it
				// twice.
				v.carState.CallBacks.OnPathNodeArrived -= OnPathNodeArrived;
				v.carState.CallBacks.OnPathNodeArrived += OnPathNodeArrived;
			}
		}

		protected override void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, object o)
		{
			if (id == RaceItemId.Missile && type != ItemCallbackType.Trigger)
			{
				base.onAffectByItem(id, car, type, o);
			}
		}

		private void OnPathNodeArrived(RacePathNode node, bool enter)
		{
			// Runs on the exit call, when enter is false. bAttackRocket limits it to one missile,
			// sent by the player's car at itself.
			if (!enter && node.name == "Node_23" && !bAttackRocket)
			{
				CarState target = GameData.SelfCar.carState;
				UIManager.ShowAttackedIcon (target);
                Singleton<GlobalDelegate>.Instance.View.CallDelay(delegate()
				{
					impl.ToggleItem(RaceItemId.Missile, target, target);
                }, 2f);
				bAttackRocket = true;
			}
		}

		public override void OnRevGameStart ()
		{
			base.OnRevGameStart ();
            GameData.SelfCar.CallDelay(delegate()
			{
				Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("DriverLicenseClickScreen"), 2.0f, ToastMark.correct);
			}, RaceManager.CurRaceMgr.UIManager.QTETipPanel.QteDuration);
		}

		protected override void OnSelfTriggerSpecial(CarState car, SpecialTriggerBase sp, SpecialCallback type)
		{
			// The base runs first for every event, before this class opens a QTE.
			base.OnSelfTriggerSpecial (car, sp, type);
			if (car.CarPlayerType != PlayerType.Self ||
				sp.Type != SpecialType.Translate ||
				type != SpecialCallback.Enter)
			{
				return;
			}
			car.view.PlayOnFly(IsLady(car.view));
			TranslateTrigger trans = sp as TranslateTrigger;
			if (trans != null && !trans.Grounded && trans.QTELevel > 0)
			{
				// WaitTranslateQTE
				bWaitQte = true;
				float[] qteLevels = RaceConfig.TRANSLATE_QTE_LEVELS;
				car.TransQTEok = 0;
				float beginValue = qteLevels[0] + 0.25f;
				uiManager.ShowQteProgress(beginValue * 2, beginValue - 0.25f, 0.3f, 0.2f, false, true, null);
			}
		}

		protected override void update()
		{
			base.update();
			if (bWaitQte && uiManager.IsQtePerfectCenter()) {
				Toast.MakeText (Singleton<UIText>.Instance.GetTextValue ("DriverLicenseClickScreen"), 2.0f, ToastMark.correct);
			}
		}
	}
}
