// Stand-in for UnityEngine.Collider and its kinds: shapes and flags kept; no physics scene exists, so nothing is hit.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}
	// With nothing to collide with, a move goes the whole way.
	public class CharacterController : Collider
	{
		public void Move(Vector3 motion) { transform.position += motion; }
	}
	public class Collider2D : Behaviour { }
	public struct WheelFrictionCurve
	{
		public float extremumSlip { get; set; }
		public float extremumValue { get; set; }
		public float asymptoteSlip { get; set; }
		public float asymptoteValue { get; set; }
		public float stiffness { get; set; }
	}
}
