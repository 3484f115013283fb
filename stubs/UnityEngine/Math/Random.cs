// Stand-in for UnityEngine.Random: Unity's range rules (int max exclusive, float max inclusive).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		public static float value { get { return (float)(rng.Next(0, 0x1000001) / (double)0x1000000); } }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min > max ? max + 1 + rng.Next(0, min - max) : min; }
		public static int RandomRange(int min, int max) { return Range(min, max); }
	}
}
