/*
 * Adds FXAA2 antialiasing to a camera when the current performance level's antialiasing setting is
 * positive, and removes it otherwise.
 */
using UnityEngine;

public class PerformanceEffectsManager : Singleton<PerformanceEffectsManager>, IInit
{
	#region IInit Implement

	public void Init()
	{
	}

	#endregion

	public void AddAntialiasionEffect(Camera camera)
	{
		AntialiasingAsPostEffect aaEffect = camera.GetComponent<AntialiasingAsPostEffect>();
		if (PerformanceLevelManager.instance.CurrentAntiAliasing > 0)
		{
			// An existing component is reused, so repeated calls leave one effect per camera.
			if (aaEffect == null)
			{
				aaEffect = camera.gameObject.AddComponent<AntialiasingAsPostEffect>();
			}
			aaEffect.mode = AAMode.FXAA2;
		}
		else if (aaEffect != null)
		{
			GameObject.DestroyImmediate(aaEffect);
			aaEffect = null;
		}
	}

	public void AddBloomEffect(Camera camera)
	{
		BloomOptimized bloomOptimized = null; 
	}
}
