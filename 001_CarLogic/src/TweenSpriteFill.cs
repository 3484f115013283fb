/*
 * Tweener that animates a UISprite's fillAmount from from to to. It reports each step's factor to
 * OnFillChange and calls OnFinished at the end. The Begin overloads start it on a game object and
 * can set the range and finish callback.
 */
using System;
using UnityEngine;

public class TweenSpriteFill : UITweener
{
    public UISprite target;
    public UIBasicSprite.FillDirection fillDirection;

    private void Awake()
    {
        if (target != null)
        {
            // The sprite is made a Filled sprite and given the direction once, here in Awake.
            target.type = UIBasicSprite.Type.Filled;
            target.fillDirection = fillDirection;
        }
    }

    public Action<float> OnFillChange;
    public Action OnFinished;

    public float from;
    public float to;


    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Linear blend of from and to; fillAmount is set each tick when a target is assigned.
        if (target != null)
        {
            target.fillAmount = from * (1f - factor) + to * factor;
        }

        if (OnFillChange != null)
        {
            OnFillChange(factor);
        }

        if (isFinished && OnFinished != null)
        {
            OnFinished();
        }
    }

    static public TweenSpriteFill Begin(GameObject go, float duration)
    {
        TweenSpriteFill comp = UITweener.Begin<TweenSpriteFill>(go, duration);
        if (duration <= 0)
        {
            // A duration of zero or less samples the end value at once and disables the tweener.
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    static public TweenSpriteFill Begin(GameObject go, float duration, float from, float to, Action action)
    {
        TweenSpriteFill comp = UITweener.Begin<TweenSpriteFill>(go, duration);
        comp.from = from;
        comp.to = to;
        comp.OnFinished = action;

        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        // Equal ends get a 0.3 second duration, set after the instant-sample check.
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
