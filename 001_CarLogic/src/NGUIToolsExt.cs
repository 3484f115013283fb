/*
 * Finds the screen's bottom-left and top-right corners in target's parent space, pulled inward by
 * half the widget's size.
 */
using UnityEngine;

public static class NGUIToolsExt
{
    //屏幕，UI通用转换扩展
    //获取屏幕左下角和右上角转换成target下的局部局部坐标
    public static void ScreenBorderLocalPos(Transform target,out Vector3 leftBottomPos,out Vector3 rightTopPos)
    {
        Camera souceC = NGUITools.FindInParents<Camera>(target.gameObject);
        Vector3 ld = souceC.ViewportToWorldPoint(Vector2.zero);
        Vector3 rt = souceC.ViewportToWorldPoint(Vector2.one);
        
        leftBottomPos = target.parent.InverseTransformPoint(ld);
        rightTopPos = target.parent.InverseTransformPoint(rt);

        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(target);
        // Example: bounds of 100 by 40 have extents 50 and 20, so the bottom y rises by 20 and the
        // right x drops by 50; bottom x and top y stay at the screen edges.
        leftBottomPos.y += bounds.extents.y;
        rightTopPos.x -= bounds.extents.x;
    }
}
