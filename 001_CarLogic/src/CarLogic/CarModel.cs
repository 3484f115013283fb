/*
 * Holds the tunable physics numbers of one car, with defaults given here. Set copies all public
 * fields of another model by reflection and clones arrays, so the two models do not share those
 * arrays.
 */
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// A car's driving parameters, read from the car data and tuned by the car's parts.
	/// </summary>
	public class CarModel
	{
		public float CarWeight = 1000f;
		public Float[] EngineForces = new Float[] { 20000f, 30000f, 25000f, 25000f };
		public AnimationCurve[] EngineCurves = new AnimationCurve[] { Falling(), Falling(), Falling(), Falling() };
		public int NumberOfGears = 3;
		public Vector3 DragMultiplier = new Vector3(2f, 1f, 1f);
		public bool AirShip;
		public EffectGroup AirShipEffectGroup = new EffectGroup();
		public float Gravity = 9.8f;
		public float ExtraGravity;
		public float GroundFrictionFactor = 200f;
		public float GroundFrictionScale = 1f;
		public float AirFrictionFactor = 50f;
		public float SideWayFriction = 2f;
		public float AngularDrag = 0.5f;
		public float MaximumTurn = 15f;
		public float MinimumTurn = 10f;
		public float MinRoateRotio = 0.3f;
		public float FullRotateTime = 0.5f;
		public float SteerSpeed = 1f;
		public float MinRatioSteerDragOn = 0.5f;
		public AnimationCurve SteerCurve = Rising();
		public AnimationCurve SteerDragCurve = Rising();
		public float MinAngularSpeed = 0.5f;
		public float MinDriftableSpeedRatio = 0.3f;
		public float MinDriftableSpeed = 10f;
		public float MinDriftRadius = 5f;
		public float PerfectDriftTime = 0.5f;
		public float Bouncenese = 0.5f;
		public float BackwardFactor = 0.5f;
		public float suspensionRange = 0.1f;
		public float suspensionDamper = 50f;
		public float suspensionSpringFront = 18500f;
		public float suspensionSpringRear = 9000f;
		public Vector3 centerOfMass;
		public float FrontWheelRadius = 0.3f;
		public float RearWheelRadius = 0.3f;
		public float GasFactor = 1f;
		public AnimationCurve GasFactorDfsCurve = Rising();
		public AnimationCurve GasFactorDmvCurve = Rising();
		public float DfsAdjusted = 1f;
		public float DmvAdjusted = 1f;
		public float CentrifulgalForce = 1f;
		public float N2ForceTime = 3f;
		public float SmallN2ForceTime = 1f;
		public float SmallN2ForceTime2 = 0.5f;
		public float SECOND_SMALL_GAS_WAIT_TIME = 0.5f;
		public float N2DownFactor = 2f;
		public float SmallN2DownFactor = 1.5f;
		public float DeltaAcceleration = 1f;
		public float[] MaxSpeeds = new float[0];
		public float[] MaxSpeedsKmph = new float[0];

		/// <summary>
		/// Each call builds a new curve, so no two fields here start out sharing one AnimationCurve
		/// instance.
		/// </summary>
		static AnimationCurve Falling() { return new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)); }
		static AnimationCurve Rising() { return new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)); }

		/// <summary>
		/// Copies every value of another model into this one.
		/// </summary>
		public void Set(CarModel other)
		{
			// GetFields with no flags returns the public fields, and every field of CarModel is
			// public, so all of them are copied. other must not be null, because reading an
			// instance field of null throws.
			foreach (var f in typeof(CarModel).GetFields())
			{
				var v = f.GetValue(other);
				// Cloning is shallow. The arrays themselves are new, but the AnimationCurve
				// objects inside EngineCurves, and the curve fields themselves, stay the same
				// objects as in other, so editing one of those curves after Set changes both
				// models.
				if (v is System.Array)
					v = ((System.Array)v).Clone();
				f.SetValue(this, v);
			}
		}
	}
}
