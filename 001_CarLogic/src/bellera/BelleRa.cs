/*
 * Persistent bootstrap behaviour that survives scene loads and spawns a WelverenPPCallback object
 * with no delegate bound.
 */
using UnityEngine;

namespace bellera
{
	public class BelleRa : MonoBehaviour
	{
		public BelleRa()
		{
		}

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
			GameObject callbackObject = new GameObject("WelverenPPCallback");
			callbackObject.AddComponent<WelverenPPCallback>();
			DontDestroyOnLoad(callbackObject);
		}
	}
}
