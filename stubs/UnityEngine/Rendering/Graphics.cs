// Stand-in for UnityEngine.Graphics, GL and Projector: draw calls accepted and dropped; nothing renders.
namespace UnityEngine
{
	/// <summary>
	/// Every method in this file has an empty body, so Blit copies nothing and GL and DrawTexture
	/// draw nothing, unlike Unity.
	/// </summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
	}

	public static class GL
	{
		public const int LINES = 1, QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadPixelMatrix() { }
		public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public class Projector : Behaviour
	{
		public int ignoreLayers { get; set; }
	}
}
