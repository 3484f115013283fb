/*
 * Tweener that rotates an object by a total angle about Axis, applying only the change since the
 * previous step.
 */
using UnityEngine;

//直接旋转一个角度。
public class TweenRotationBy : UITweener
{
    public float Rotation = 0;
    private float from;
    private float to;
    public Vector3 Axis = -Vector3.forward;
    public Space space = Space.Self;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        to = Rotation * factor;

        // from holds the angle already applied, so each step rotates by the difference. For
        // example, Rotation 90 turns 45 degrees at factor 0.5 and 45 more at factor 1.
        transform.Rotate(Axis, to - from , space);

        from = to;
    }

    static public TweenRotationBy Begin(GameObject go, float duration, Vector3 axis, float rot, Space sp = Space.Self)
    {
        TweenRotationBy comp = UITweener.Begin<TweenRotationBy>(go, duration);

        comp.Rotation = rot;
        comp.Axis = axis;
        comp.space = sp;
        comp.from = 0;
        
        if (duration <= 0)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
}
