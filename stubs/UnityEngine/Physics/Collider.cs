// Stand-in for UnityEngine.Collider and its kinds: shapes and flags kept; Physics' trigger step checks their world boxes.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		// The world box the trigger step checks; a bare collider is a point.
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
		// The world box round a local box, turned and scaled as the object is.
		internal Bounds WorldBounds(Vector3 center, Vector3 size)
		{
			var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds WorldBounds() { return WorldBounds(center, size); }
	}
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		// Along the object's y axis.
		internal override Bounds WorldBounds() { return WorldBounds(Vector3.zero, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f)); }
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
