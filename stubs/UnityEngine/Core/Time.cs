// Stand-in for UnityEngine.Time: the stand-in's clock, advanced by Player.FrameTime each frame (scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		static double clock, unscaledClock;

		public static float time { get { return (float)clock; } }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get { return (float)unscaledClock; } }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This is the sum of frame steps, so it stays the same within a frame; Unity reads the
		/// real clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)unscaledClock; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledClock += step;
			deltaTime = step * timeScale;
			clock += deltaTime;
		}
		internal static void Reset()
		{
			clock = unscaledClock = 0;
			deltaTime = unscaledDeltaTime = 0f; frameCount = 0;
			timeScale = 1f; fixedDeltaTime = 0.02f;
		}
	}
}
