// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: play state kept on the unscaled clock; a clip
// plays for its length (looping clips until stopped), which a WAV file's rate and sample count give; nothing sounds.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float startedAt, heldTime;
		static float Now { get { return Time.realtimeSinceStartup; } }
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool ignoreListenerVolume { get; set; }
		float length { get { return clip != null ? clip.length : 0f; } }
		float elapsed { get { return playing ? (paused ? heldTime : (Now - startedAt) * pitch) : 0f; } }
		public bool isPlaying { get { return playing && !paused && clip != null && (loop || elapsed < length); } }
		public float time
		{
			get { float t = System.Math.Max(0f, elapsed); return loop && length > 0f ? t % length : System.Math.Min(t, length); }
			set { heldTime = value; if (playing && !paused) startedAt = Now - value / pitch; }
		}
		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay)
		{
			float from = playing ? 0f : heldTime;
			playing = true; paused = false; startedAt = Now + delay - from / pitch; heldTime = 0f;
		}
		public void PlayOneShot(AudioClip clip) { }
		public void Pause() { if (playing && !paused) { heldTime = elapsed; paused = true; } }
		public void Stop() { playing = paused = false; heldTime = 0f; }
	}

	public class AudioClip : Object
	{
		internal int samples, rate;
		public float length { get { return rate > 0 ? (float)samples / rate : 0f; } }

		// A WAV file's chunks (each padded to an even size): "fmt " gives the channels, rate and bits a sample,
		// "data" the size of the samples.
		internal void ReadWav(byte[] b)
		{
			int channels = 1, bits = 8;
			for (int i = 12, size = 0; i + 8 <= b.Length; i += 8 + size + (size & 1))
			{
				string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
				size = System.BitConverter.ToInt32(b, i + 4);
				if (id == "fmt ")
				{
					channels = System.BitConverter.ToInt16(b, i + 10);
					rate = System.BitConverter.ToInt32(b, i + 12);
					bits = System.BitConverter.ToInt16(b, i + 22);
				}
				else if (id == "data") samples = size / (channels * bits / 8);
			}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
