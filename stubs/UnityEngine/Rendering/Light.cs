// Stand-in for UnityEngine.Light, LightmapData, LightmapSettings, RenderSettings and QualitySettings: values kept.
namespace UnityEngine
{
	public enum LightType { Directional = 1, Point = 2 }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}
	public class LightmapData
	{
	}
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}
	public static class QualitySettings
	{
		static int level;
		/// <summary>
		/// Only stores the index here, unlike Unity, which switches the active quality settings.
		/// </summary>
		public static void SetQualityLevel(int index) { level = index; }
	}
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Material skybox { get; set; }
	}
}
