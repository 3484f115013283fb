/*
 * Caps each child particle system, including inactive ones, once on Awake with the limit
 * ParticleManager gives for it, and hides systems capped at 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollection : MonoBehaviour {

	List<ParticleSystem> listParticle = new List<ParticleSystem>();

	public static int nCount = 0;

	void Awake()
	{
		Reflash();
	}


	void Update () {

	}

    void Reflash()
    {
		ParticleSystem[] pss = this.GetComponentsInChildren<ParticleSystem>(true);

		for (int i = 0; i < pss.Length; ++i)
		{
			// This local is separate from the static nCount field.
			int nCount = Singleton<ParticleManager>.Instance.GetMaxParticleCount(pss[i]);

			pss[i].maxParticles = nCount;

			if(nCount == 0)
			{
				pss[i].gameObject.SetActive(false);
			}

		}
    }

	void OnDestroy()
	{
		listParticle.Clear();
		listParticle = null;
	}

}
