/*
 * Tweener that moves an object by a relative Offset from its starting local position. The start is
 * captured in Awake and again in Begin, or it can be set with setFrom.
 */
using UnityEngine;

/// <summary>
/// Tween the object's position.
/// </summary>
///

[AddComponentMenu("NGUI/Tween/Move By")]
public class TweenMoveby : UITweener
{
    /// <summary>
    /// Tween position.
    /// </summary>
    public Vector3 Offset = new Vector3(600,0,0);

    public Space PositionSpace = Space.Self;

    private Vector3 from;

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

    void Awake()
    {
        from = this.transform.localPosition;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        // Linear blend from from to from + Offset; for example, from (0,0,0) with Offset (600,0,0)
        // at factor 0.5 gives (300,0,0).
        this.transform.localPosition = from * (1f - factor) + (from + Offset) * factor;
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenMoveby Begin(GameObject go, float duration, Vector3 move)
    {
        TweenMoveby comp = UITweener.Begin<TweenMoveby>(go, duration);

        comp.from = comp.position;
        comp.Offset = move;
        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }

        return comp;
    }

    public void SetDefaults()
    {
        duration = 0.55f;
        // A curve key of 1.032 at time 0.9834 lets the motion pass slightly beyond the end point
        // before settling.
        animationCurve.AddKey(0.9834f, 1.032f);
        method = Method.EaseInOut;
    }

    public void setFrom(Vector3 vec)
    {
        this.from = vec;
    }

}
