/*
 * Scales the active children of Container by their distance from this object in panel space, from
 * To near it toward From far away. The widget depth of the closest child is raised by one, and the
 * previous closest child is lowered back.
 */
using UnityEngine;


public class UICenterOnChildScale : MonoBehaviour
{
    public UIPanel Panel;
    public Transform Container;

    public Vector3 From = Vector3.one;
    public Vector3 To = Vector3.one;

    private float size = 0;

    private Transform closest;

    private float aspect;

    private void Awake()
    {
        Vector3[] vecs = Panel.localCorners;

        // size is the length of the mean of the first two panel corners, the distance at which
        // scaling reaches From.
        size = (vecs[0] + vecs[1]).magnitude;
        size /= 2;
    }

    void LateUpdate()
    {
        float mindis = float.MaxValue;

        Transform curTarget = null;

        for (int i = 0, im = Container.childCount; i < im; i++)
        {
            var t = Container.GetChild(i);
            var viewPos = Panel.transform.InverseTransformPoint(t.position);
            var viewCenter = Panel.transform.InverseTransformPoint(this.transform.position);
            if (!t.gameObject.activeInHierarchy)
            {
                continue;
            }

            var dis = Vector3.Magnitude(viewPos - viewCenter);

            // Vector3.Lerp clamps the factor, so children farther than size stay at From. For
            // example, size 300 and distance 150 give a scale halfway between.
            float factor = 1 - dis / size;

            t.localScale = Vector3.Lerp(From, To, factor);

            if (dis < mindis)
            {
                curTarget = t;
                mindis = dis;
            }
        }

        // Depths change only when the closest child changes, so each child is raised at most once
        // while it stays closest.
        if (closest != curTarget)
        {
            OffsetDepth(closest, -1);
            OffsetDepth(curTarget, 1);

            closest = curTarget;
        }
    }

    private void OffsetDepth(Transform target,int depth)
    {
        if (target == null)
        {
            return;
        }

        var widgets = target.GetComponentsInChildren<UIWidget>();

        for (int j = 0; j < widgets.Length; j++)
        {
            var widget = widgets[j];

            widget.depth += depth;
        }
    }

}
