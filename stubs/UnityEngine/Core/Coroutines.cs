// Stand-ins for UnityEngine's coroutine handle, yield instructions and asynchronous operations (all finished at once or on the next frame).
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity, which reports the real progress from 0 to 1, progress here stays at 0.9 until
	/// Complete is called and then becomes 1.
	/// </summary>
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Operation }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Wait wait;
		internal object waitOn;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float delay;
		public WaitForSeconds(float seconds) { delay = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		bool done;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : 0.9f; } }
		internal AsyncOperation Complete() { done = true; return this; }
	}
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
}
