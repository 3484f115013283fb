/*
 * Extension helpers for NGUI: converting sprite atlas rectangles to UV space, forcing widgets and
 * panels to refresh, path lookups rooted at a transform, and changing color or alpha. It also
 * samples or measures the tweeners a UIPlayTween would drive, picking them from its tween target,
 * and optionally its children, filtered by tweenGroup.
 */
using UnityEngine;

public static class NGUIExtension {
    /// <summary>
    /// Reads the sprite's pixel rectangle from its atlas data and converts it against the sprite's
    /// main texture size.
    /// </summary>
    public static Rect GetSpriteDimensionsUV(this UISprite target)
    {
        UISpriteData uisd = target.GetAtlasSprite();
        Rect dimen = new Rect();

        dimen.Set(uisd.x, uisd.y, uisd.width, uisd.height);
    
        return CalculateUVs(dimen, target.mainTexture);
    }

    public static Rect GetSpriteBorderUV(this UISprite target)
    {
        UISpriteData uisd = target.GetAtlasSprite();
        Rect dimen = new Rect();

        // The four border sizes fill the x, y, width and height slots and go through the same
        // texture-size conversion as a rectangle.
        dimen.Set(uisd.borderLeft, uisd.borderRight, uisd.borderBottom, uisd.borderTop);
        
        return CalculateUVs(dimen, target.mainTexture);
    }

    public static Rect CalculateUVs(Rect rect, Texture tex)
    {
        // Without a texture there is no size to divide by, so a zero rectangle is returned.
        if (tex == null)
        {
            return new Rect(0, 0, 0, 0);
        }

        return NGUIMath.ConvertToTexCoords(rect, tex.width, tex.height);
    }

    //脏一遍所有子窗体。
    public static void DirtyWidget(this UIPanel panel)
    {
        // Passing true includes inactive children, so hidden widgets are refreshed too; the panel
        // itself is marked dirty last.
        UIWidget[] ws = panel.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < ws.Length; i++)
        {
            ws[i].ParentHasChanged();
        }

        panel.SetDirty();
    }

    public static void DirtyWidget(this GameObject target)
    {
        if (target == null)
        {
            return;
        }
        // Unlike the panel overload, each widget is also marked dirty and no panel is touched; a
        // null object does nothing.
        UIWidget[] ws = target.GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < ws.Length; i++)
        {
            ws[i].ParentHasChanged();
            ws[i].SetDirty();
        }
    }

    public static void ReDraw(this UIPanel pane)
    {
        UIPanel panel = pane.GetComponent<UIPanel>();
        // Marks the panel dirty, then rebuilds all of its draw calls right away.
        panel.SetDirty();
        panel.RebuildAllDrawCalls();
    }

    public static T Find<T>(this GameObject component, string uri) where T : UnityEngine.Object
    {
        return UIHelper.FindNodeByPath<T>(uri, component.transform);
    }

    public static T Find<T>(this Component component, string uri) where T : UnityEngine.Object
    {
        return UIHelper.FindNodeByPath<T>(uri, component.transform);
    }

    public static T FindPath<T>(this Component component, string uri) where T : UnityEngine.Object
    {
        return UIHelper.FindNodeByPath<T>(uri, component.transform);
    }

    public static T FindPath<T>(this MonoBehaviour uiBase, string uri) where T : UnityEngine.Object
    {
        // The MonoBehaviour and UIWidget overloads pass their transform to the Component overload,
        // so lookups start at this object's transform.
        return FindPath<T>(uiBase.transform, uri);
    }

    public static T FindPath<T>(this UIWidget uiWidget, string uri) where T : UnityEngine.Object
    {
        return FindPath<T>(uiWidget.transform, uri);
    }

    public static void SetAlpha(this UIWidget uiWidget, float alpha)
    {
        // Color is a struct, so it is copied, changed and written back for the widget to see the
        // new alpha.
        Color col = uiWidget.color;
        col.a = alpha;
        uiWidget.color = col;
    }
    public static void Colorless(this UITexture texture)
    {
        UIHelper.SetTextureState(texture, false);
    }
    public static void Colorful(this UITexture texture)
    {
        UIHelper.SetTextureState(texture, true);
    }
    public static void Sample(this UIPlayTween target,float factor,bool isFinish)
    {
        // Samples the matching tweeners at the given factor without starting them; a missing
        // play-tween or tween target does nothing.
        if (target == null || target.tweenTarget == null)
        {
            return;
        }
        UITweener[] tws = null;

        if (target.includeChildren)
        {
            tws = target.tweenTarget.GetComponentsInChildren<UITweener>();
        }
        else
        {
            tws = target.tweenTarget.GetComponents<UITweener>();
        }

        for (int i = 0, im = tws.Length; i < im; ++i)
        {
            if (tws[i].tweenGroup == target.tweenGroup)
            {
                tws[i].Sample(factor, isFinish);
            }
        }
    }

    public static void SetColor(this GameObject target, Color col, bool includeSelf = true)
    {
        if (target == null)
        {
            return;
        }
        // Without the includeInactive flag, only widgets on active objects are colored.
        UIWidget[] widgets = target.GetComponentsInChildren<UIWidget>();
        if (widgets != null)
        {
            for (int i = 0, im = widgets.Length; i < im; ++i)
            {
                UIWidget widget = widgets[i];
                // With includeSelf false, widgets on the target itself keep their color and only
                // descendants change.
                if (widget.gameObject == target && !includeSelf)
                {
                    continue;
                }
                widgets[i].color = col;
            }
        }
    }

    public static void SetColorGray(this GameObject target, bool includeSelf = true)
    {
        target.SetColor(Color.gray, includeSelf);
    }

    public static void SetColorWhite(this GameObject target, bool includeSelf = true)
    {
        target.SetColor(Color.white, includeSelf);
    }

    public static float GetTweenMaxTime(this UIPlayTween target)
    {
        GameObject go = (target.tweenTarget != null) ? target.tweenTarget : target.gameObject;
        UITweener[] tws = target.includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

        float durmax = 0;

        for (int i = 0, im = tws.Length; i < im; ++i)
        {
            UITweener tw = tws[i];
            // The result is the largest delay plus duration in the group, falling back to this
            // object when no tween target is set, or 0 if none match. Example: 0.2 + 0.5 and 0 +
            // 0.6 give 0.7.
            float curdur = tw.delay + tw.duration;
            if (tw != null && tw.tweenGroup == target.tweenGroup)//如果group一样
            {
                if (curdur > durmax)
                {
                    durmax = curdur;
                }
            }
        }

        return durmax;
    }
}
