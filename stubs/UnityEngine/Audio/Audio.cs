// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: play state kept on the unscaled clock; a clip
// plays for its length (looping clips until stopped); nothing sounds.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool m_Playing, m_Paused;
		float m_Start, m_Time;
		static float Now { get { return Time.realtimeSinceStartup; } }
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool ignoreListenerVolume { get; set; }
		float length { get { return clip != null ? clip.length : 0f; } }
		float elapsed { get { return m_Playing ? (m_Paused ? m_Time : (Now - m_Start) * pitch) : 0f; } }
		public bool isPlaying { get { return m_Playing && !m_Paused && clip != null && (loop || elapsed < length); } }
		public float time
		{
			get { float t = System.Math.Max(0f, elapsed); return loop && length > 0f ? t % length : System.Math.Min(t, length); }
			set { m_Time = value; if (m_Playing && !m_Paused) m_Start = Now - value / pitch; }
		}
		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			float from = m_Playing ? 0f : m_Time;
			m_Playing = true; m_Paused = false; m_Start = Now + delay - from / pitch; m_Time = 0f;
		}
		public void PlayOneShot(AudioClip clip) { }
		public void Pause() { if (m_Playing && !m_Paused) { m_Time = elapsed; m_Paused = true; } }
		public void Stop() { m_Playing = m_Paused = false; m_Time = 0f; }
	}

	public class AudioClip : Object
	{
		internal int m_Samples, m_Frequency;
		public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
