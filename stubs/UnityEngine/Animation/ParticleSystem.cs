// Stand-in for UnityEngine.ParticleSystem: play state and emitter settings kept; no particles are made.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public float time { get; private set; }
		public int maxParticles { get; set; } = 1000;
		public float startSize { get; set; } = 1f;
		public bool enableEmission { get; set; } = true;
		/// <summary>
		/// This is always zero because no particles are made, whereas Unity counts the live
		/// particles.
		/// </summary>
		public int particleCount { get { return 0; } }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { isPlaying = true; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = false; }
		public void Simulate(float t, bool withChildren, bool restart)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
			{
				p.time = restart ? t : p.time + t;
				p.isPlaying = false;
			}
		}
	}
}
