/*
 * Runs a per-car drift state machine each frame from the drift key, the steering and the speed. A
 * drift starts when the key is held, drifting is enabled and speed reaches the larger of
 * MIN_DRIFT_SPEED and the model's MinDriftableSpeed. It ends on release, or breaks when speed
 * falls under REMAIN_STOP_SPEED. While it lasts it sets the drift stage, grows PassAngle, adds gas
 * through the car's N2Scraper and raises the drift callbacks. The carState's Drifting flag is kept
 * equal to this object's own.
 */
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// A car's drift: it turns the car sideways, fills the gas gauge while it lasts and raises
	/// the drift events. The static values are shared by every car.
	/// </summary>
	public class DriftController
	{
		public static float ROTATE_0_90_TIME = 0.6f;
		public static float REMAIN_FIXTIME = 0.3f;
		public static float ROTATE_TO_CIRCLE_SPEED = 5f;
		public static float CIRCLE_FIXTIME = 0.5f;
		public static float CIRCLE_TO_ROTATE_SPEED = 20f;
		public static float REMAIN_STOP_SPEED = 3f;
		public static float GAS_TRIGGER_SPEED = 4f;
		public static float SLIDING_AIRDRAG_FACTOR = 0.5f;
		public static AnimationCurve SLIDING_GF_FACTOR_CURVE = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
		public static float ROTATE_SIDEWAY_FRICRION = 1f;
		public static AnimationCurve MIN_DRIFT_RADIUS_CURVE = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
		public static float SPEED_DOWN_FORCE_FACTOR = 0.2f;
		public static float DRIFT_DOWN_SPEED_MAX = 30f;
		public static AnimationCurve DRIFT_SPEED_DWON_CURVE = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		public static float ROTATE_AIRDRAG_FACTOR = 0.5f;
		public static float ROTATE_GF_FACTOR = 0.5f;
		public static float MIN_DRIFT_SPEED = 8f;
		public static float DRIFT_ENGINE_FROCE_FACTOR = 0.5f;
		public static float DRIFT_ROTATING_ROTATE_FACTOR = 1f;
		public static float DRIFT_SLIDING_ROTATE_FACTOR = 1f;
		public static AnimationCurve DRIFT_FRONT_SIDEWAY_FACTOR_CURVE = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
		public static float SECOND_SMALL_GAS_ANGLE = 30f;

		/// <summary>
		/// How far the car is turned out of its way, in degrees.
		/// </summary>
		public float PassAngle;
		public bool Drifting;

		CarView view;
		float time;

		public DriftController(CarView view)
		{
			this.view = view;
		}

		void raise(CarEventState st)
		{
			var cb = view.carState.CallBacks;
			if (cb.OnDrift != null)
				cb.OnDrift(st);
			if (view.CarPlayerType == PlayerType.AI && cb.OnAIDrift != null)
				cb.OnAIDrift(view.carState, st);
		}

		/// <summary>
		/// One frame of driving with the drift key held or not.
		/// </summary>
		public void Update(bool held, float steer, float speed, float dt)
		{
			if (!Drifting)
			{
				// With the defaults the start speed is max(8, 10) = 10. The starting frame only
				// sets state and returns, so it adds no gas.
				if (held && view.DriftEnable && speed >= Mathf.Max(MIN_DRIFT_SPEED, view.carModel.MinDriftableSpeed))
				{
					Drifting = true;
					view.carState.Drifting = true;
					view.carState.CurDriftState.Stage = DriftStage.Rotating;
					time = 0;
					view.N2Scraper.RefreshDriftStartValue();
					raise(CarEventState.DriftBegin);
				}
				return;
			}
			// This check comes before time advances, so the frame that ends a drift adds no gas.
			// With the defaults a speed under 3 counts as a break, while letting go at speed
			// counts as a normal end.
			if (!held || speed < REMAIN_STOP_SPEED)
			{
				end(speed < REMAIN_STOP_SPEED ? CarEventState.DriftBreak : CarEventState.DriftEnd);
				return;
			}
			time += dt;
			view.carState.CurDriftState.Stage = time < ROTATE_0_90_TIME ? DriftStage.Rotating : DriftStage.Sliding;
			// The angle grows linearly to 90 over ROTATE_0_90_TIME and is then scaled by the
			// steering. At 0.3 s of 0.6 with steer 0.5 it is 45 * min(1, 0.8) = 36. A steer of 0.7
			// or more in either direction gives the whole angle.
			PassAngle = Mathf.Min(90f, 90f * time / Mathf.Max(ROTATE_0_90_TIME, 0.01f)) * Mathf.Min(1f, Mathf.Abs(steer) + 0.3f);
			// Gas grows with the frame time, the speed and the curve value at the angle's 0..1
			// share, so a wider, faster drift fills the gauge sooner.
			float gain = dt * speed * view.carModel.GasFactor * RaceConfig.DriftCollectGasFactor * view.carModel.GasFactorDmvCurve.Evaluate(Mathf.Clamp01(PassAngle / 90f));
			view.N2Scraper.AddGasValue(gain);
			raise(CarEventState.Drifting);
			var cb = view.carState.CallBacks;
			if (cb.OnUpdateScrapeValue != null)
				cb.OnUpdateScrapeValue(view.carState);
			// This is true only on the one frame where time first reaches PerfectDriftTime, so
			// OnGoodDrift fires at most once per drift.
			if (time >= view.carModel.PerfectDriftTime && time - dt < view.carModel.PerfectDriftTime && cb.OnGoodDrift != null)
				cb.OnGoodDrift(view.carState);
		}

		void end(CarEventState st)
		{
			Drifting = false;
			view.carState.Drifting = false;
			view.carState.CurDriftState.Stage = DriftStage.None;
			PassAngle = 0;
			raise(st);
			// Only a normal end checks for a full gauge, so a break never raises OnGasFull.
			if (st == CarEventState.DriftEnd && view.N2Scraper.ScrapeValue >= RaceDefines.MAX_GAS_VALUE && view.carState.CallBacks.OnGasFull != null)
				view.carState.CallBacks.OnGasFull();
		}

		/// <summary>
		/// Breaks off a drift at once, giving back the gas it scraped.
		/// </summary>
		public void Stop()
		{
			if (Drifting)
			{
				// RecoverValue runs before end, so the break's handlers see the value it leaves.
				// Stop does nothing when no drift is running.
				view.N2Scraper.RecoverValue();
				end(CarEventState.DriftBreak);
			}
		}
	}
}
