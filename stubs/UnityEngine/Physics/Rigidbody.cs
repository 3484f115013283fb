// Stand-in for UnityEngine.Rigidbody: body settings and velocities kept; no simulation runs.
namespace UnityEngine
{
	[System.Flags] public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public Vector3 centerOfMass { get; set; }
		public RigidbodyConstraints constraints { get; set; }
	}
}
