// Stand-in for UnityEngine.AnimationCurve and Keyframe: keys sorted by time, evaluated as Hermite segments
// (an infinite tangent steps), clamped outside the key range.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
		public int tangentMode { get; set; }
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; tangentMode = 0; }
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> keyList = new List<Keyframe>();
		public AnimationCurve(params Keyframe[] keys) { if (keys != null) foreach (Keyframe k in keys) AddKey(k); }
		public Keyframe[] keys { get { return keyList.ToArray(); } set { keyList.Clear(); if (value != null) foreach (Keyframe k in value) AddKey(k); } }
		public int AddKey(Keyframe key)
		{
			int i = 0;
			while (i < keyList.Count && keyList[i].time < key.time) i++;
			if (i < keyList.Count && keyList[i].time == key.time) return -1;
			keyList.Insert(i, key);
			return i;
		}
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public void RemoveKey(int index) { keyList.RemoveAt(index); }
		/// <summary>
		/// Keyframes carry no weights, so every segment is an unweighted Hermite; Unity also
		/// evaluates weighted tangents.
		/// </summary>
		public float Evaluate(float time)
		{
			int n = keyList.Count;
			if (n == 0) return 0f;
			if (time <= keyList[0].time) return keyList[0].value;
			if (time >= keyList[n - 1].time) return keyList[n - 1].value;
			int i = 1;
			while (keyList[i].time < time) i++;
			Keyframe a = keyList[i - 1], b = keyList[i];
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}
		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tan = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tan), new Keyframe(timeEnd, valueEnd, tan, 0f));
		}
	}
}
