/*
 * Tweener that counts a label's number from from to to, keeps the current rounded number in value
 * and calls OnFinished when the tween ends. Begin sets the range and the callback.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween Label Number")]
public class TweenLabelNumber : UITweener
{   
	public UILabel target;
    public System.Action<float> OnFillChange;
    public System.Action OnFinished;

    public int from;
    public int value;
    public int to = 100;
	
	protected override void OnUpdate (float factor, bool isFinished)
	{
        // Rounded to a whole number each step; for example, from 0 to 100 at factor 0.337 gives
        // 34.
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
        // The label is set when a target is assigned.
        if (target != null) target.text = value.ToString();

        if (isFinished && OnFinished != null)
        {
            OnFinished();
        }
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

    static public TweenLabelNumber Begin(GameObject go, float duration, int from, int to, System.Action ac)
	{
        TweenLabelNumber comp = UITweener.Begin<TweenLabelNumber>(go, duration);
		comp.from = from;
		comp.to = to;
        comp.OnFinished = ac;
        // A duration of zero or less writes the end number at once and disables the tweener.
        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
		return comp;
	}
}
