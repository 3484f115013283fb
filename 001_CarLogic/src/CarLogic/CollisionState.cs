/*
 * Keeps the collision tuning in static fields shared by every car, so changing one value changes
 * it for all cars at once. RaceCallback likewise holds the cooldown between taps.
 */
using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// How cars bounce off walls and each other, shared by every car.
	/// </summary>
	public static class CollisionState
	{
		public static float FaceBounceAngle = 45f;
		public static float AngleSpeed = 90f;
		public static float OutBounceAngleOffset = 10f;
		public static float OutBounceSideAngleOffset = 5f;
		public static float FaceBounceMaxVelocity = 10f;
		public static float SideBounceMinVelocity = 2f;
		public static float FaceBounceVelocityFactor = 0.3f;
		public static float SideBounceVelocityFactor = 0.2f;
		public static float TailBounceVelocityFactor = 0.1f;
		public static float ForwardVelocityFactor = 0.8f;
		public static float PileupVelocityFactor = 1.1f;
		public static float OutSlideTime = 0.3f;
		/// <summary>
		/// Both out-slide curves span 0 to 1 by default: the push falls from 1 to 0 while the
		/// sideways friction rises from 0 to 1.
		/// </summary>
		public static AnimationCurve OutSlideForce = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
		public static AnimationCurve OutSideWayFriction = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		public static float AiTriggerIntervalTime = 0.5f;
		/// <summary>
		/// By default this curve rises from 0 at time 0 to 2 at time 1.
		/// </summary>
		public static AnimationCurve OtherPileupVelocityCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2));
		public static float AiSideRotAngleSpeed = 30f;
		public static float AiTailRotAngleSpeed = 30f;
		public static float AiFaceBounceVelocityFactor = 0.7f;
		public static float CapsuleColliderHeight = 3.5f;
		public static float CapsuleColliderRadius = 0.6f;
	}

	/// <summary>
	/// Timing of the taps while racing.
	/// </summary>
	public static class RaceCallback
	{
		/// <summary>
		/// A tap cooldown of 0.3 seconds by default, shared by every caller.
		/// </summary>
		public static float TOUCH_COOLDOWN_TIME = 0.3f;
	}
}
