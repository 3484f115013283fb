// Stand-in for UnityEngine.Rect: screen rectangles with Unity's min/max rules.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		float m_X, m_Y, m_Width, m_Height;
		public Rect(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }
		public float x { get { return m_X; } set { m_X = value; } }
		public float y { get { return m_Y; } set { m_Y = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		public Vector2 size { get { return new Vector2(m_Width, m_Height); } set { m_Width = value.x; m_Height = value.y; } }
		public Vector2 center { get { return new Vector2(m_X + m_Width / 2f, m_Y + m_Height / 2f); } set { m_X = value.x - m_Width / 2f; m_Y = value.y - m_Height / 2f; } }
		public float xMin { get { return Math.Min(m_X, m_X + m_Width); } set { float old = xMax; m_X = value; m_Width = old - m_X; } }
		public float yMin { get { return Math.Min(m_Y, m_Y + m_Height); } set { float old = yMax; m_Y = value; m_Height = old - m_Y; } }
		public float xMax { get { return Math.Max(m_X, m_X + m_Width); } set { m_Width = value - m_X; } }
		public float yMax { get { return Math.Max(m_Y, m_Y + m_Height); } set { m_Height = value - m_Y; } }
		public void Set(float x, float y, float width, float height) { m_X = x; m_Y = y; m_Width = width; m_Height = height; }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_X, m_Y, m_Width, m_Height); }
	}
}
