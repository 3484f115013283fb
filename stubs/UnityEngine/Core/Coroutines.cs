// Stand-ins for UnityEngine's coroutine handle, yield instructions and asynchronous operations (all finished at once or on the next frame).
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Routine, Operation }
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_MethodName;
		internal Wait m_Wait;
		internal object m_WaitOn;
		internal float m_Until;
		internal int m_Frame;
		internal bool m_Done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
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
		bool m_Done;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0.9f; } }
		internal AsyncOperation Complete() { m_Done = true; return this; }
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
