// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and AnimationEvent: play state kept on the clock
// (Time.time); a clip plays for its length (looping clips until stopped), and its events are sent to the scripts on
// the object when the clock passes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopAll = 4 }
	public enum AnimationCullingType { AlwaysAnimate = 0 }

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_States = new List<AnimationState>();
		AnimationClip m_Clip;
		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public AnimationState this[string name] { get { return m_States.Find(s => s.name == name); } }
		public bool isPlaying { get { return m_States.Exists(s => s.playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }
		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState(this, clip, newName));
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public bool Play() { return m_Clip != null && Play(m_Clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in m_States) if (o != s) o.enabled = false;
			if (!s.playing) s.Begin(Time.time);
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			m_States.RemoveAll(o => o.m_Clone && !o.playing);
			float at = Time.time;
			foreach (AnimationState o in m_States) if (o.playing) at = Math.Max(at, o.endTime);
			var q = new AnimationState(this, s.clip, s.name + " - Queued Clone") { m_Clone = true, speed = s.speed, wrapMode = s.wrapMode };
			m_States.Add(q);
			q.Begin(at);
			return q;
		}
		public void Stop() { foreach (AnimationState s in m_States) s.enabled = false; }
		public IEnumerator GetEnumerator() { return m_States.ToArray().GetEnumerator(); }
		internal void SendEvents()
		{
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.enabled || s.clip == null || s.clip.m_Events.Count == 0) continue;
				float now = s.rawTime, last = s.m_EventTime, len = s.length;
				s.m_EventTime = now;
				bool loops = s.loops && len > 0f;
				foreach (AnimationEvent e in s.clip.m_Events.ToArray())
					for (float t = e.time; t <= now; t += len) { if (t > last) Send(e); if (!loops) break; }
			}
		}
		void Send(AnimationEvent e)
		{
			bool found = false;
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
				for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == e.functionName && x.GetParameters().Length <= 1);
					if (m == null) continue;
					ParameterInfo[] ps = m.GetParameters();
					object arg = ps.Length == 0 ? null : ps[0].ParameterType == typeof(float) ? e.floatParameter : ps[0].ParameterType == typeof(AnimationEvent) ? e : null;
					m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
					found = true;
					break;
				}
			if (!found && e.messageOptions == SendMessageOptions.RequireReceiver) Debug.LogError("AnimationEvent '" + e.functionName + "' has no receiver!");
		}
	}

	// Sends the events of an object's Animation each frame.
	sealed class AnimationEventSender : MonoBehaviour
	{
		void Update() { foreach (Animation a in GetComponents<Animation>()) if (a.enabled) a.SendEvents(); }
	}

	[Serializable]
	public class AnimationState
	{
		readonly Animation m_Owner;
		bool m_Enabled;
		float m_Start, m_Time;
		internal bool m_Clone;
		internal float m_EventTime;
		internal AnimationState(Animation owner, AnimationClip clip, string name) { m_Owner = owner; this.clip = clip; this.name = name; }
		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		internal float rawTime { get { return m_Enabled ? (Time.time - m_Start) * speed : m_Time; } }
		public float time
		{
			get { float t = Math.Max(0f, rawTime); return loops && length > 0f ? t % length : t; }
			set { m_Time = value; m_Start = Time.time - (speed != 0f ? value / speed : 0f); m_EventTime = value; }
		}
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (value == m_Enabled) return; if (value) time = m_Time; else m_Time = time; m_Enabled = value; }
		}
		WrapMode mode { get { return wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_Owner.wrapMode; } }
		internal bool loops { get { WrapMode m = mode; return m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever; } }
		internal bool playing { get { return m_Enabled && (loops || rawTime < length); } }
		internal float endTime { get { return loops ? float.PositiveInfinity : m_Start + (speed != 0f ? length / speed : 0f); } }
		internal void Begin(float at)
		{
			m_Enabled = true; m_Start = at; m_Time = 0f; m_EventTime = -1e-6f;
			if (clip != null && clip.m_Events.Count > 0 && m_Owner.GetComponent<AnimationEventSender>() == null) m_Owner.gameObject.AddComponent<AnimationEventSender>();
		}
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public float floatParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}
}
