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
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip mainClip;
		public AnimationClip clip { get { return mainClip; } set { mainClip = value; if (value != null && this[value.name] == null) AddClip(value, value.name); } }
		// The clips a prefab lists on the component, each under its own name.
		public AnimationClip[] clips { set { foreach (var c in value) if (c != null) AddClip(c, c.name); } }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public AnimationState this[string name] { get { return states.Find(s => s.name == name); } }
		public bool isPlaying { get { return states.Exists(s => s.playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }
		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState(this, clip, newName));
		}
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public bool Play() { return mainClip != null && Play(mainClip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public bool Play(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) o.enabled = false;
			if (!s.playing) s.Begin(Time.time);
			return true;
		}
		/// <summary>
		/// No fading happens in this stub: the named clip starts at once and every other state is
		/// switched off, whereas Unity blends the weights over a fade time.
		/// </summary>
		public void CrossFade(string animation) { Play(animation); }
		public AnimationState PlayQueued(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			states.RemoveAll(o => o.queued && !o.playing);
			float at = Time.time;
			foreach (AnimationState o in states) if (o.playing) at = Math.Max(at, o.endTime);
			var q = new AnimationState(this, s.clip, s.name + " (queued)") { queued = true, speed = s.speed, wrapMode = s.wrapMode };
			states.Add(q);
			q.Begin(at);
			return q;
		}
		/// <summary>
		/// States are only switched off and keep the time they had reached, whereas Unity's Stop
		/// also rewinds each stopped state to its start.
		/// </summary>
		public void Stop() { foreach (AnimationState s in states) s.enabled = false; }
		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }
		internal void SendEvents()
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled || s.clip == null || s.clip.events.Count == 0) continue;
				float now = s.rawTime, last = s.eventsSentTo, len = s.length;
				s.eventsSentTo = now;
				bool loops = s.loops && len > 0f;
				foreach (AnimationEvent e in s.clip.events.ToArray())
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
					// A method whose one parameter is neither float nor AnimationEvent is given no
					// value here (null, or zero for an int), whereas Unity passes the event's int,
					// string or object parameter to such a method.
					object arg = ps.Length == 0 ? null : ps[0].ParameterType == typeof(float) ? e.floatParameter : ps[0].ParameterType == typeof(AnimationEvent) ? e : null;
					m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
					found = true;
					break;
				}
			if (!found && e.messageOptions == SendMessageOptions.RequireReceiver) Debug.LogError("No script here has " + e.functionName + " for the animation event");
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
		readonly Animation animation;
		bool active;
		float startedAt, heldTime;
		internal bool queued;
		internal float eventsSentTo;
		internal AnimationState(Animation owner, AnimationClip clip, string name) { animation = owner; this.clip = clip; this.name = name; }
		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public float speed { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		internal float rawTime { get { return active ? (Time.time - startedAt) * speed : heldTime; } }
		public float time
		{
			// PingPong is timed like Loop here and always runs forward, whereas Unity plays every
			// other cycle backward.
			get { float t = Math.Max(0f, rawTime); return loops && length > 0f ? t % length : t; }
			set { heldTime = value; startedAt = Time.time - (speed != 0f ? value / speed : 0f); eventsSentTo = value; }
		}
		public bool enabled
		{
			get { return active; }
			set { if (value == active) return; if (value) time = heldTime; else heldTime = time; active = value; }
		}
		WrapMode mode { get { return wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : animation.wrapMode; } }
		internal bool loops { get { WrapMode m = mode; return m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever; } }
		internal bool playing { get { return active && (loops || rawTime < length); } }
		internal float endTime { get { return loops ? float.PositiveInfinity : startedAt + (speed != 0f ? length / speed : 0f); } }
		internal void Begin(float at)
		{
			active = true; startedAt = at; heldTime = 0f; eventsSentTo = -1e-6f;
			if (clip != null && clip.events.Count > 0 && animation.GetComponent<AnimationEventSender>() == null) animation.gameObject.AddComponent<AnimationEventSender>();
		}
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public float length { get; internal set; }
		public WrapMode wrapMode { get; set; }
		public void AddEvent(AnimationEvent evt) { events.Add(evt); events.Sort((a, b) => a.time.CompareTo(b.time)); }
	}

	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public float floatParameter { get; set; }
		public SendMessageOptions messageOptions { get; set; }
	}
}
