/*
 * Rescales child particle systems to follow NGUI's UIRoot scaling. The target size factor is
 * manualHeight divided by activeHeight, plus ScaleOffset.
 */
using UnityEngine;

public class UIPSSizeAdjust :MonoBehaviour
{
	public bool RunOnce = false;
	public float ScaleOffset = 0.0f;
	
	private ParticleSystem[] _particles;
    private UIRoot _uiRoot;
    private float _curScale = 0.0f;
	
	void Start ()
	{
        _particles = GetComponentsInChildren<ParticleSystem>();
        _curScale = 1;

		Update();
	}
	
	void Update ()
	{
        if (_particles == null)
            return;

        if (_uiRoot == null)
            _uiRoot = NGUITools.FindInParents<UIRoot>(this.gameObject);
        if (_uiRoot == null)
            return;

        float scaleFactor = ((float)_uiRoot.manualHeight / (float)_uiRoot.activeHeight) + ScaleOffset;
        if (Mathf.Abs(_curScale - scaleFactor) < 0.00001f)
            return;

        for (int i = 0, imax = _particles.Length; i < imax; ++i)
        {
            // Multiplies by the ratio of the new factor to the last one, so sizes do not compound.
            // Going from 1 to 0.8 multiplies by 0.8, and going back to 1 then multiplies by 1.25.
            // Stop and Play restart each system so the new size shows.
            _particles[i].startSize *= scaleFactor / _curScale;
            _particles[i].Stop();
            _particles[i].Play();
        }

        _curScale = scaleFactor;
		
		// RunOnce disables the script only after a change has been applied, not on frames where
		// the factor is unchanged.
		if (RunOnce)
			this.enabled = false;
	}
}
