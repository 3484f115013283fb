using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Where an effect is attached on a car, local to the car.
	/// </summary>
	public class EffectAnchor
	{
		public Vector3 Position;
		public Quaternion Rotation = Quaternion.identity;
	}
}
