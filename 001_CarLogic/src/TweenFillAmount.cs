/*
 * Tweener that drives a UIProgressBar's value from from to to. It reports each step's factor to
 * OnFillChange and calls OnFinished at the end. The Begin overloads start it on a game object, and
 * a duration of zero or less applies the end value at once and disables the tweener.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Fill Amount")]
public class TweenFillAmount : UITweener
{
	public UIProgressBar target;
    public UIProgressBar.FillDirection fillDirection;
    
	private void Awake() {
		// The fill direction is copied to the bar only here, in Awake.
		if(target != null ) target.fillDirection = fillDirection;
	}

    public Action<float> OnFillChange;
    public Action OnFinished;

    public float from;
    public float to;
	
	/// <summary>
	/// Linear blend of from and to, for example from 0, to 1 at factor 0.25 gives 0.25; the bar is
	/// set when a target is assigned.
	/// </summary>
	protected override void OnUpdate (float factor, bool isFinished)
	{
        if (target != null) target.value = from * (1f - factor) + to * factor;

        if (OnFillChange != null) {
            // Listeners receive the tween factor, not the bar value.
            OnFillChange(factor);
        }

        if( isFinished && OnFinished != null) {
            OnFinished();
        }
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenFillAmount Begin (GameObject go, float duration)
	{
		TweenFillAmount comp = UITweener.Begin<TweenFillAmount>(go, duration);
        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
		return comp;
	}

    static public TweenFillAmount Begin(GameObject go, float duration,float from, float to, Action action)
	{
        TweenFillAmount comp = UITweener.Begin<TweenFillAmount>(go, duration);
        comp.from = from;
        comp.to = to;
        comp.OnFinished = action;

        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        // When from equals to, duration becomes 0.3 seconds; this is set after the instant-sample
        // check, so it does not undo that sample.
        if (from == to)
        {
            comp.duration = 0.3f;
        }
		return comp;
	}

    void Finish()
    {

    }
}
