// Stand-in for UnityEngine.Bounds: an axis-aligned box kept as its lowest and highest corners.
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 low, high;
		public Bounds(Vector3 center, Vector3 size) { low = center - size / 2f; high = center + size / 2f; }
		public Vector3 center { get { return (low + high) / 2f; } }
		public Vector3 size { get { return high - low; } }
		public Vector3 extents { get { return (high - low) / 2f; } }
		public Vector3 min { get { return low; } }
		public Vector3 max { get { return high; } }
		// Grows the box until it holds the point.
		public void Encapsulate(Vector3 point) { low = Vector3.Min(low, point); high = Vector3.Max(high, point); }
		public void Encapsulate(Bounds other) { Encapsulate(other.low); Encapsulate(other.high); }
	}
}
