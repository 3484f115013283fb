/*
 * Plain class (not a component) that shows a guide arrow and a highlight frame over a target
 * widget, fouce. InitObject loads the prefab once into the static cacheObject. Setting Visable to
 * true the first time instantiates it and parents it to a UI camera. An AbstractView on the
 * instance then runs OnUpdate every update, following the target while it is active. OnRelease
 * destroys the instance.
 */
using System;
using UnityEngine;

public class NewbeeArrow
{
    GameObject bg = null;
    AbstractView view;

    /// <summary>
    /// Offsets set by the caller: pos moves the arrow from the target's world position, borderPos
    /// moves the frame from the target's bounds center, and rot is the arrow's local rotation. A
    /// zero size means the frame fits the target's bounds plus TipData.OffsetBorderSize.
    /// </summary>
    public UnityEngine.Vector3 pos = Vector3.zero;
    public UnityEngine.Vector3 borderPos = Vector3.zero;
    public UnityEngine.Vector3 rot = Vector3.zero;
    public UnityEngine.Vector2 size = Vector2.zero;
    public GameObject Target
    {
        get
        {
            return bg;
        }
    }
    /// <summary>
    /// Must be loaded by InitObject before Visable is first set to true, because that setter
    /// instantiates from it.
    /// </summary>
    public static GameObject cacheObject = null;
    public static void InitObject()
    {
        if (cacheObject == null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/Common/NewbeeArrow", delegate(GameObject bg, object o)
            {
                cacheObject = bg;
            }, null, true, false);
        }
    }

    /// <summary>
    /// arrow and spBackground are found by UpdateUI from the instance's children. The caller must
    /// set fouce and depthFocue before showing.
    /// </summary>
    public GameObject arrow;
    public UISprite spBackground;
    public GameObject depthFocue;
    public Transform fouce;

   

    /// <summary>
    /// Nulling bg means the next Visable = true builds a new instance.
    /// </summary>
    public void OnRelease()
    {
        if (this == null)
        {
            return;
        }
        if (bg != null)
        {
            GameObject.Destroy(bg);
        }
        bg = null;
    }

    Action<bool> _onSetVisable;
    public Action<bool> OnSetVisible
    {
        get { return _onSetVisable; }
        set { _onSetVisable = value; }
    }

    public bool Visable
    {
        get
        {
            return bg.GetActive();
        }
        // With an instance, the setter toggles it and refreshes the layout when showing. Without
        // one, only true creates it; setting false before creation does nothing and does not
        // invoke the callback.
        set
        {
            if (bg != null)
            {
                bg.SetActive(value);
                if (value)
                {
                    UpdateUI();
                }
                if (_onSetVisable != null)
                {
                    _onSetVisable(value);
                }
            }
            else if (value)
            {
                bg = GameObject.Instantiate(cacheObject) as GameObject;
                UpdateUI();
                if (_onSetVisable != null)
                {
                    _onSetVisable(value);
                }

            }
        }
    }

    /// <summary>
    /// Parents the instance to the UICamera above the target, or to the UIRoot camera when there is
    /// none. The arrow and frame are positioned and sized but left hidden; OnUpdate reveals them
    /// once it sees the target active.
    /// </summary>
    void UpdateUI()
    {
        UICamera cam = NGUITools.FindInParents<UICamera>(fouce.transform);
        if (cam == null)
        {
            cam = Utils.GetUICamera("UIRoot");
        }

        bg.transform.parent = cam.transform;

        arrow = bg.transform.Find("Arrow").gameObject;
        spBackground = bg.transform.Find("Sprite").GetComponent<UISprite>();
        Reposition();
        arrow.SetActive(false);
        ReSize();
        spBackground.gameObject.SetActive(false);

        RePanel();

        view = bg.GetComponent<AbstractView>();
        if (view == null)
        {
            view = bg.AddComponent<AbstractView>();
        }
        view.OnUpdate = OnUpdate;
    }

    /// <summary>
    /// Keeps the guide above the target: a target panel at depth 10 puts the guide at 15. If no
    /// panel is found, the depth is unchanged.
    /// </summary>
    void RePanel()
    {
        UIPanel bgPanel = bg.GetComponent<UIPanel>();

        UIPanel _FoucePanel = NGUITools.FindInParents<UIPanel>(depthFocue);
        if (_FoucePanel != null)
        {
            bgPanel.depth = _FoucePanel.depth + 5;
        }
    }

    /// <summary>
    /// Uses relative (local) bounds for the size, while Reposition uses absolute bounds for the
    /// center. The sizes are cast to int, so fractional widths are truncated.
    /// </summary>
    void ReSize()
    {
        Bounds foucebound = NGUIMath.CalculateRelativeWidgetBounds(fouce.transform, false);
        spBackground.pivot = UIWidget.Pivot.Center;
        if (size != Vector2.zero)
        {
            spBackground.width = (int)size.x;
            spBackground.height = (int)size.y;
        }
        else
        {
            spBackground.width = (int)(foucebound.size.x + TipData.OffsetBorderSize.x);
            spBackground.height = (int)(foucebound.size.y + TipData.OffsetBorderSize.y);
        }
    }

    /// <summary>
    /// DirtyWidget is called after the move so the widgets redraw at the new position.
    /// </summary>
    void Reposition()
    {
        bg.transform.position = fouce.position;
        bg.transform.localScale = Vector3.one;
        bg.DirtyWidget();

        this.arrow.transform.position = fouce.position + pos;
        this.arrow.transform.localEulerAngles = rot;

        Bounds foucebound = NGUIMath.CalculateAbsoluteWidgetBounds(fouce);
        spBackground.transform.position = foucebound.center + borderPos;
    }

    /// <summary>
    /// When the target is destroyed or inactive, the arrow and frame are hidden, and they reappear
    /// on a later update once the target is active again.
    /// </summary>
    void OnUpdate()
    {
        if (this.fouce == null || !fouce.GetActive())
        {

            arrow.SetActive(false);
            spBackground.gameObject.SetActive(false);
            return;
        }
        Reposition();
        arrow.SetActive(true);
        ReSize();
        spBackground.gameObject.SetActive(true);
        RePanel();
    }

}
