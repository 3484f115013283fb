/*
 * Click handler that, after an optional delay counted from Start, advances each enabled tweener
 * under a target transform to at least a set factor. A click can therefore skip an animation
 * forward.
 */
using UnityEngine;

/// <summary>
/// 点击动画控制
/// </summary>
public class TweenFactorTo : MonoBehaviour
{
    public Transform target;
    [Range(0, 1)]
    public float factor = 1.0f;

    //延迟时间，部分按钮定义了特效等待时间，需等所有特效播放完毕后，才能播放动效
    public float delay = 0;
    private float mStartTime;

	private void Awake() {
        factor = Mathf.Clamp01(factor);

		// Adds a BoxCollider when the object has none, so there is a collider for clicks.
		if (this.gameObject.GetComponent<Collider>() == null) {
			this.gameObject.AddComponent<BoxCollider> ();
		}
	}


    private void Start()
    {
        mStartTime = Time.realtimeSinceStartup + delay;
    }

    private void OnClick()
    {
        if (target == null)
        {
            return;
        }
        if (Time.realtimeSinceStartup < mStartTime)
        {
            return;
        }

        UITweener[] tws = target.GetComponentsInChildren<UITweener>();

        

        for (int i = 0, im = tws.Length; i < im; i++)
        {
            UITweener tw = tws[i];
            if (tw.enabled)
            {
                // Tweeners are only pushed forward: one already past factor keeps its place.
                if (tw.tweenFactor < factor)
                {
                    tw.tweenFactor = factor;
                }
            }
        }
    }
}
