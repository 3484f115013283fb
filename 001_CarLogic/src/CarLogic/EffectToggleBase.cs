using UnityEngine;

namespace CarLogic
{
	/// <summary>
	/// Turns an effect object (and its particle systems) on and off.
	/// </summary>
	public class EffectToggleBase : MonoBehaviour
	{
		bool _active = true;
		ParticleSystem[] _particles = new ParticleSystem[0];

		public void Init()
		{
			Reinit();
		}

		/// <summary>
		/// Looks for the effect's particle systems again, after its children changed.
		/// </summary>
		public void Reinit()
		{
			_particles = GetComponentsInChildren<ParticleSystem>(true);
			Active = _active;
		}

		public bool Active
		{
			get { return _active; }
			set
			{
				_active = value;
				foreach (var p in _particles)
				{
					if (p == null)
						continue;
					if (value)
						p.Play();
					else
						p.Stop();
				}
				gameObject.SetActive(value);
			}
		}
	}
}
