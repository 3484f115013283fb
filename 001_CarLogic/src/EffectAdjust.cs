/*
 * Each time it is enabled, scales this object uniformly by the widget's current width over a
 * reference width.
 */
using UnityEngine;

public class EffectAdjust : MonoBehaviour
{
    public UIWidget UIwidget;
    [Header("适配缩放率")]
    [SerializeField] private float scaleRate;
    private float nowLength;
    [Header("原始尺寸的长度")]
    [SerializeField] private float origionLength =1280f;

    private void OnEnable()
    {
        if  ((UIwidget == null)) return;
        nowLength = UIwidget.localSize.x;
        // A 1920-wide widget over the default 1280 gives 1.5 on all three axes.
        scaleRate = nowLength / origionLength;
        gameObject.transform.localScale = new Vector3(scaleRate, scaleRate,scaleRate);
    }
}
