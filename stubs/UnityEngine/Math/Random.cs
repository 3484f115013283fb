// Stand-in for UnityEngine.Random: Unity's range rules (int max exclusive, float max inclusive).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random s_Rng = new System.Random();
		public static float value { get { return (float)(s_Rng.Next(0, 0x1000001) / (double)0x1000000); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return min < max ? s_Rng.Next(min, max) : min > max ? max + 1 + s_Rng.Next(0, min - max) : min; }
		public static int RandomRange(int min, int max) { return Range(min, max); }
	}
}
