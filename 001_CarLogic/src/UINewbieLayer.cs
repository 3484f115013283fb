/*
 * Dims the screen with a texture whose material receives, through the "_Vertex" property, the
 * normalised rectangle of a target widget. A clickable event mask is placed over that same
 * rectangle. Each LateUpdate with a target set recomputes the rectangle and pushes it to the
 * material. Taps and presses on the mask are forwarded to the first active BoxCollider under the
 * target, so the highlighted control keeps working through the overlay.
 */
using UnityEngine;

public class UINewbieLayer : MonoBehaviour
{
    private UIPanel panel;
    private UITexture textureLayer;
    private UIWidget eventMask;
    private Material material;
    private GameObject _target;
    private UICamera _Cam;
    private int propertyId = -1;
    private Vector4 vec = Vector4.zero;

    /// <summary>
    /// When nonzero, this overrides the target's measured size.
    /// </summary>
    public Vector2 Size { get; set; }

    public GameObject target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
        }
    }

    public UICamera Cam
    {
        get
        {
            return _Cam;
        }
        set
        {
            if (_Cam == value)
            {
                return;
            }
            _Cam = value;
            // Requires Awake to have run, because textureLayer is only fetched there.
            textureLayer.ResetAnchors(_Cam.GetComponent<Camera>());
        }
    }

    public float Alpha
    {
        get
        {
            // Fetches the texture lazily so Alpha also works before Awake.
            if (textureLayer == null)
            {
                textureLayer = GetComponent<UITexture>();
            }
            return textureLayer.alpha;
        }
        set
        {
            if (textureLayer == null)
            {
                textureLayer = GetComponent<UITexture>();
            }
            textureLayer.alpha = value;
        }
    }

    void Awake()
    {
        textureLayer = GetComponent<UITexture>();
        material = textureLayer.material;
        panel = GetComponentInParent<UIPanel>();
        // Requires a child named "EventMask" with a UIWidget; without it Find returns null and
        // Awake throws.
        eventMask = this.transform.Find("EventMask").GetComponent<UIWidget>();
        propertyId = Shader.PropertyToID("_Vertex");
    }

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        UpdateMask();
        material.SetVector(propertyId, vec);

        // The panel is rebuilt so the changed material is redrawn.
        if (panel != null)
        {
            panel.RebuildAllDrawCalls();
        }
    }

    private void UpdateMask()
    {
        Bounds targetBounds = NGUIMath.CalculateAbsoluteWidgetBounds(target.transform);
        Bounds localBounds = NGUIMath.CalculateRelativeWidgetBounds(target.transform);

        // Width and height come from the target's bounds in its own space, while the position uses
        // world-space bounds.
        float width = localBounds.size.x;
        float height = localBounds.size.y;

        if (Size != Vector2.zero)
        {
            width = Size.x;
            height = Size.y;
        }

        //设置遮罩大小及中心
        eventMask.pivot = UIWidget.Pivot.Center;
        eventMask.transform.position = targetBounds.center;
        eventMask.width = (int)width;
        eventMask.height = (int)height;
        //定义所需参数
        float w = textureLayer.width;
        float h = textureLayer.height;

        float halfWidth = eventMask.width / 2.0f;
        float halfHeight = eventMask.height / 2.0f;

        // For a centred layer, adding half the texture size moves the origin from the centre to
        // the lower-left corner, and dividing then gives edges from 0 to 1. A 1000x500 texture
        // with a 200x100 mask at (0,0) gives x 0.4 to 0.6 and y 0.4 to 0.6.
        Vector3 localPos = eventMask.transform.localPosition;
        localPos.x += w / 2.0f;
        localPos.y += h / 2.0f;
        //蒙板位置
        vec.x = (localPos.x - halfWidth) / w;
        vec.y = (localPos.x + halfWidth) / w;
        vec.z = (localPos.y - halfHeight) / h;
        vec.w = (localPos.y + halfHeight) / h;
        // The listener is rewired every frame, and the target is stored as its parameter so the
        // handlers can find it.
        UIEventListener listener = UIEventListener.Get(eventMask.gameObject);
        listener.parameter = target;
        listener.onClick = OnMaskEventClick;
        listener.onPress = OnMaskEventPress;
    }

    /// <summary>
    /// The argument is the mask object, not the target; the real target comes back from the
    /// listener parameter.
    /// </summary>
    void OnMaskEventClick(GameObject target)
    {
        if (target == null)
        {
            D.LogWarning("蒙板节点消失");
            return;
        }
        UIEventListener tlistener = target.GetComponent<UIEventListener>();
        GameObject temp = (GameObject)(tlistener.parameter);
        if (temp == null)
        {
            D.LogWarning("强制节点消失");
            return;
        }
        BoxCollider[] colliders = temp.GetComponentsInChildren<BoxCollider>(false);
        if (colliders != null && colliders.Length > 0)
        {
            // With RequireReceiver, Unity logs an error if nothing on the collider's object
            // handles OnClick.
            colliders[0].SendMessage("OnClick", null, SendMessageOptions.RequireReceiver);
        }
    }

    void OnMaskEventPress(GameObject target, bool isPressed)
    {
        if (target == null)
        {
            D.LogWarning("蒙板节点消失");
            return;
        }
        UIEventListener tlistener = target.GetComponent<UIEventListener>();
        GameObject temp = (GameObject)(tlistener.parameter);
        if (temp == null)
        {
            D.LogWarning("强制节点消失");
            return;
        }
        BoxCollider[] colliders = temp.GetComponentsInChildren<BoxCollider>(false);
        if (colliders != null && colliders.Length > 0)
        {
            colliders[0].SendMessage("OnPress", isPressed, SendMessageOptions.RequireReceiver);
        }
    }
}
