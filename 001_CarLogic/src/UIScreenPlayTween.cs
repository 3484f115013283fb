/*
 * Plays a show group and a hide group of UIPlayTween, triggered by clicks on listed colliders and
 * optionally on enable, and forwards their completion to onShowTweenFinish and onHideTweenFinish.
 * Awake subscribes the UIEventListener of each non-null collider, and the Play methods set the
 * finish callback before starting. SetFactor jumps a group to a given progress without playing it.
 */
using UnityEngine;
using System;

[AddComponentMenu("Script/ScreenPlayTween")]
public class UIScreenPlayTween : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    public bool SameTweenBut = false;
    /// <summary> 第一个TWEEN组播放完毕回调 </summary>
    public Action onShowTweenFinish;
    /// <summary> 第二个TWEEN组统一回调 </summary>
    public Action onHideTweenFinish;

    [SerializeField]
    [HideInInspector]
    public UIPlayTween playTwShowTween;
    [SerializeField]
    public Collider[] objShowTweenTargets;

    [SerializeField]
    [HideInInspector]
    public UIPlayTween playTwHideTween;
    [SerializeField]
    public Collider[] objHideTweenTargets;

    [SerializeField]
    [HideInInspector]
    public bool PlayShowTweenWhenAwake = true;
    public void Awake()
    {
        if (objShowTweenTargets != null)
        {
            foreach (Collider co in objShowTweenTargets)
            {
                if (co == null)
                {
                    continue;
                }
                UIEventListener listener = UIEventListener.Get(co.gameObject);
                // Uses += so existing click handlers on the listener are kept.
                listener.onClick += PlayShowTween;
            }
        }

        if (objHideTweenTargets != null)
        {
            foreach (Collider co in objHideTweenTargets)
            {
                if (co == null)
                {
                    continue;
                }
                UIEventListener listener = UIEventListener.Get(co.gameObject);
                listener.onClick += PlayHideTween;
            }
        }
    }

    void OnEnable()
    {
        // Runs on every enable, not only the first one.
        if (PlayShowTweenWhenAwake)
            PlayShowTween(null);
    }

    public void PlayShowTween(GameObject target = null)
    {
        // onAllFinished is assigned, not added, on every play, so this component's handler
        // replaces any other.
        if (playTwShowTween != null)
            playTwShowTween.onAllFinished = OnShowTweenFinish;

        if (playTwShowTween != null)
            playTwShowTween.Play(true);
    }
    public void OnShowTweenFinish()
    {
        if (onShowTweenFinish != null)
            onShowTweenFinish();
    }

    public void PlayHideTween(GameObject target = null)
    {
        if (playTwHideTween != null)
            playTwHideTween.onAllFinished = OnHideTweenFinish;

        // With SameTweenBut set, the hide group plays in reverse instead of forward.
        if (playTwHideTween != null)
            playTwHideTween.Play(SameTweenBut ? false : true);
    }
    public void OnHideTweenFinish()
    {
        if (onHideTweenFinish != null)
            onHideTweenFinish();
    }

    /// <summary>
    /// Selects the tweeners on tweenTarget, or also on its children when includeChildren is set,
    /// that share playTw's tweenGroup. Their factor is set and they are sampled there, and a factor
    /// of 1 or more samples them as finished. Example: a factor of 0.5 puts each one at its
    /// midpoint.
    /// </summary>
    public void SetFactor(UIPlayTween playTw, float factor)
    {
        GameObject target = playTw.tweenTarget;
        UITweener[] mTweens = playTw.includeChildren ? target.GetComponentsInChildren<UITweener>() : target.GetComponents<UITweener>();
        for (int i = 0, imax = mTweens.Length; i < imax; ++i)
        {
            if (mTweens[i].tweenGroup == playTw.tweenGroup)
            {
                mTweens[i].tweenFactor = factor;
                mTweens[i].Sample(factor, factor >= 1);
            }
        }
    }

    public void SetShowTweenFactor(float factor)
    {
        SetFactor(playTwShowTween, factor);
    }

    public void SetHideTweenFactor(float factor)
    {
        SetFactor(playTwHideTween, factor);
    }
}
