// Stand-in for UnityEngine.Profiling.Profiler: the managed heap in use, as the runtime reports it.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)System.Math.Min(System.GC.GetTotalMemory(false), uint.MaxValue); } }
	}
}
