// Stand-in for UnityEngine.Rect: a screen rectangle kept as its lower left corner and its size.
namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { Set(x, y, width, height); }
		public void Set(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		// Moving a low edge keeps the high edge where it is; moving a high edge keeps the corner.
		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		// Sets the middle, the size staying; a new size keeps the corner.
		public Vector2 center { set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public Vector2 size { set { width = value.x; height = value.y; } }
		public override string ToString() { return "Rect at (" + x + ", " + y + ") size " + width + " by " + height; }
	}
}
