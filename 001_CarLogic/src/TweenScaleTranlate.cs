/*
 * Tweener that blends both local scale and local position between stored start and end values.
 * Begin takes the object's current scale and position as the start and sets the targets. With a
 * duration of zero or less, it jumps to the end and disables the tweener.
 */
using UnityEngine;

/// <summary>
/// Tween the object's scale.
/// </summary>
/// 


[AddComponentMenu("NGUI/Tween/Scale & Position")]
public class TweenScaleTranlate : UITweener
{
	/// <summary>
	/// Tween's current value.
	/// </summary>
	
    public Vector3 FromScale = Vector3.one;
    public Vector3 ToScale = Vector3.one;

    public Vector3 FromPosition = Vector3.zero;
    public Vector3 ToPosition = Vector3.zero;

    public Space PositionSpace = Space.Self;
    public Vector3 scale
    {
        get
        {
            return this.transform.localScale;
        }
        set
        {
            this.transform.localScale = value;
        }
    }
    public Vector3 position
    {
        get
        {
            return this.transform.localPosition;
        }
        set
        {
            this.transform.localPosition = value;
        }
    }

	protected override void OnUpdate (float factor, bool isFinished) {
        this.transform.localScale = FromScale * (1f - factor) + ToScale * factor;
        // Both values are linear in factor; for example, FromScale 1 and ToScale 2 at factor 0.25
        // give 1.25, and position moves a quarter of the way.
        this.transform.localPosition = FromPosition * (1f - factor) + ToPosition * factor;
	}

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

    static public TweenScaleTranlate Begin(GameObject go, float duration, Vector3 scale,Vector3 pos) 
	{
        TweenScaleTranlate comp = UITweener.Begin<TweenScaleTranlate>(go, duration);

        comp.FromScale = comp.scale;
        comp.ToScale = scale;
        comp.FromPosition = comp.position;
        comp.ToPosition = pos;
        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
		return comp;
	}

    public void SetDefaults()
    {
        this.duration = 0.5f;
        // The curve key of 1.04 near the end lets scale and position briefly go past their
        // targets.
        this.animationCurve.AddKey(0.9834f, 1.04f);
        this.method = UITweener.Method.EaseInOut;
    }
}
