/*
 * Drives a multi-state button. Each WidgetStateContainer in Groups pairs one widget with a
 * StateSettings array holding one snapshot per button state. UpdateImage and OnPress pick a state
 * from the checked flag, the collider's enabled flag and press input, then tell every container to
 * apply that snapshot. A StateSettings records a widget's color and local transform, plus the
 * sprite name or the label text and effect. Applying it writes those values back, and the
 * container's flags decide whether transform, label text and pixel-perfect sizing change. States
 * are chosen by casting ButtonState to int, so StateList order must follow that enum's values.
 */
using UnityEngine;

/// <summary>
/// 序列化的多状态控件，包含控件不同状态下的文字，图片，颜色，
/// 缩放，偏移的差异。
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Image ButtonEx")]
public class UIImageButtonEx : MonoBehaviour
{
    public UIWidget[] targets;

    /// <summary>
    ///     各状态下的表现
    /// </summary>
    public WidgetStateContainer[] Groups;

    /// <summary>
    ///     true if the checkbox is checked.
    /// </summary>
    private bool isChecked = false;

    /// <summary>
    ///     状态数量
    /// </summary>
    public const int STATE_COUNT = 4;

    /// <summary>
    /// 是否忽略碰撞
    /// </summary>
    public bool IgnoreCollider = false;

    public bool IsChecked
    {
        get
        {
            return isChecked;
        }
        set
        {
            // Repeating the current value skips the redraw.
            if (value == isChecked)
            {
                return;
            }

            isChecked = value;
            UpdateImage();
        }
    }

    /// <summary>
    ///     Whether the checkbox button will currently respond to input.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            // With IgnoreCollider the component's own enabled flag and the collider, if any, both
            // count; otherwise a missing collider counts as disabled.
            Collider coll = GetComponent<Collider>();
            if (IgnoreCollider)
            {
                return enabled && (!coll || coll.enabled);
            }
            return coll && coll.enabled;
        }
        // Without a collider the setter does nothing. It redraws only when the collider flag
        // actually changes.
        set
        {
            Collider coll = GetComponent<Collider>();
            if (!coll)
            {
                return;
            }

            if (coll.enabled != value)
            {
                coll.enabled = value;
                UpdateImage();
            }
        }
    }


    /// <summary>
    /// Returns the first container whose Widget is w, or null when none matches.
    /// </summary>
    public WidgetStateContainer GetStateContainer(UIWidget w)
    {
        if (Groups == null)
        {
            return null;
        }

        foreach (WidgetStateContainer wsc in Groups)
        {
            if (wsc.Widget == w)
            {
                return wsc;
            }
        }

        return null;
    }

    public StateSettings GetStateSetting(UIWidget w, ButtonState state)
    {
        if (w == null)
        {
            return null;
        }
        WidgetStateContainer wsc = GetStateContainer(w);
        if (wsc != null)
        {
            int stateIndex = (int)state;
            if (wsc.StateList != null)
            {
                // An out-of-range state or an empty StateList gives null rather than an exception.
                if (stateIndex >= 0 && stateIndex < wsc.StateList.Length)
                {
                    return wsc.StateList[stateIndex];
                }
            }
        }

        return null;
    }

    #region mono

    /// <summary>
    /// 初始化
    /// </summary>
    public void Awake()
    {
        // Only when nothing was assigned, every child widget is collected, inactive ones included.
        if (targets == null)
        {
            targets = GetComponentsInChildren<UIWidget>(true);
        }
    }

    public void OnEnable()
    {
        UpdateImage();
    }
    #endregion

    /// <summary>
    /// 更新显示状态
    /// </summary>
    public void UpdateImage()
    {
        if (Groups != null)
        {
            for(int groupIndex = 0; groupIndex < Groups.Length; groupIndex++)
            {
                WidgetStateContainer wsc = Groups[groupIndex];
                if (wsc != null)
                {
                    // Disabled wins over checked. A checked button with its collider off shows
                    // STATE_DISABLE.
                    if (isEnabled)
                    {
                        wsc.SetState(isChecked ? ButtonState.STATE_SELECT : ButtonState.STATE_NORMAL);
                    }
                    else
                    {
                        wsc.SetState(ButtonState.STATE_DISABLE);
                    }
                }
            }
        }
    }

    /// <summary>
    ///     Notification of the Checkbox being pressed.
    /// </summary>
    void OnPress(bool pressed)
    {
        // Pressing forces every container into the pressed look. Releasing recomputes through
        // UpdateImage, so the button returns to selected, normal or disabled.
        if (pressed)
        {
            if (Groups != null)
            {
                for (int groupIndex = 0; groupIndex < Groups.Length; groupIndex++)
                {
                    if (Groups[groupIndex] != null)
                    {
                        Groups[groupIndex].SetState(ButtonState.STATE_PRESSED);
                    }
                }
            }
        }
        else
        {
            UpdateImage();
        }
    }
}

/// <summary>
/// 控件的设置
/// </summary>
[System.Serializable]
public class WidgetStateContainer
{
    /// <summary>
    /// Type 0 = normal
    /// Type 1 = UISprite
    /// Type 2 = UILabel
    /// </summary>
    [SerializeField]
    protected int type;
    /// <summary>
    /// 改变控件的Transform
    /// </summary>
    public bool changeTransform = false;

    /// <summary>
    /// 完美对齐
    /// </summary>
    public bool makePixelPerfect = false;

    /// <summary>
    /// 保持文字不变
    /// </summary>
    public bool keepLabelText = false;

    /// <summary>
    /// 控件
    /// </summary>
    public UIWidget Widget;

    /// <summary>
    /// 控件设置
    /// </summary>
    public StateSettings[] StateList;

    public int Type
    {
        get
        {
            return type;
        }
    }

    /// <summary>
    /// Starts with an empty StateList, so SetState finds no entry instead of a null array.
    /// </summary>
    public WidgetStateContainer()
    {
        StateList = new StateSettings[0];
    }

    /// <summary>
    /// Each state starts as a snapshot of the widget's current look, and type is set from the
    /// widget kind. With a null widget the entries stay null and type stays 0.
    /// </summary>
    public WidgetStateContainer(UIWidget w, int stateCount)
    {
        Widget = w;
        StateList = new StateSettings[stateCount];

        if (w != null)
        {
            for (int i = 0; i < stateCount; i++)
            {
                StateList[i] = BuildState(w, out type);
            }
        }
    }

    /// <summary>
    /// 设置控件的状态
    /// </summary>
    public void SetState(int state)
    {
        // Out-of-range indices, a missing list and empty entries are ignored silently.
        if (state < 0) return;
        if (StateList == null) return;
        if (state >= StateList.Length) return;
        StateSettings ss = StateList[state];
        if (ss != null)
        {
            ss.SetState(Widget, this);
        }
    }

    public void SetState(ButtonState state)
    {
        SetState((int)state);
    }

    /// <summary>
    /// 建立设置
    /// </summary>
    public static StateSettings BuildState(UIWidget w, out int t)
    {
        // Type codes match StateSettings: 1 for UISprite, 2 for UILabel and 0 for any other
        // widget.
        if (w is UISprite)
        {
            t = 1;
            return new StateSettings(w, 1);
        }
        if (w is UILabel)
        {
            t = 2;
            return new StateSettings(w, 2);
        }

        t = 0;
        return new StateSettings(w, 0);
    }
}

/// <summary>
/// 状态设置
/// </summary>
[System.Serializable]
public class StateSettings
{
    /// <summary>
    /// Type 0 = normal
    /// Type 1 = UISprite
    /// Type 2 = UILabel
    /// </summary>
    [SerializeField] protected int type;

    /// <summary>
    /// 颜色
    /// </summary>
    public Color stateColor = Color.white;


    /// <summary>
    /// 位置
    /// </summary>
    public Vector3 position;

    /// <summary>
    /// 欧拉角
    /// </summary>
    public Vector3 eulerAngles;

    /// <summary>
    /// 缩放
    /// </summary>
    public Vector3 scale;
    public UILabel.Effect stateEffect;

    /// <summary>
    /// 界面显示的文字或界面元素ID
    /// </summary>
    public string stateText = string.Empty;
    /// <summary>
    /// Label effect offset, captured and applied only for type 2.
    /// </summary>
    public Vector2 distance = Vector2.zero;

    public Color effectColor = Color.white;

    public StateSettings()
    {

    }

    public StateSettings(UIWidget widget, int type = 0)
    {
        this.type = type;
        RestoreStates(widget);
    }
    public int Type
    {
        get
        {
            return type;
        }
    }

    /// <summary>
    /// Copies the widget's current values into this snapshot. A null widget leaves the field
    /// defaults. A type that doesn't match the widget's class leaves stateText as it was.
    /// </summary>
    public void RestoreStates(UIWidget widget)
    {
        if (widget != null)
        {
            stateColor = widget.color;
        }

        if (widget != null)
        {
            Transform target = widget.transform;
            eulerAngles = target.localEulerAngles;
            position = target.localPosition;
            scale = target.localScale;
        }

        if (type == 1)
        {
            UISprite img = widget as UISprite;
            if (img != null)
            {
                stateText = img.spriteName;
            }
        }
        else if (type == 2)
        {
            UILabel txt = widget as UILabel;
            if (txt != null)
            {
                stateText = txt.text;
                stateEffect = txt.effectStyle;
                effectColor = txt.effectColor;
                distance = txt.effectDistance;
            }
        }
    }

    /// <summary>
    /// Color is always applied. Transform is applied only with changeTransform, and label text only
    /// when keepLabelText is off.
    /// </summary>
    public virtual void SetState(UIWidget widget, WidgetStateContainer sc)
    {
        if (widget != null)
        {
            widget.color = stateColor;
            if (sc.changeTransform)
            {
                Transform trans = widget.transform;
                trans.localScale = scale;
                trans.localPosition = position;
                trans.localEulerAngles = eulerAngles;
            }

            if (type == 1)
            {
                UISprite s = widget as UISprite;
                if (s != null)
                {
                    s.spriteName = stateText;
                }
            }
            else if (type == 2)
            {
                UILabel s = widget as UILabel;
                if (s != null && !sc.keepLabelText)
                {
                    s.text = stateText;
                }
                s.effectStyle = stateEffect;
                s.effectDistance = distance;
                s.effectColor = effectColor;
            }
            if (sc.makePixelPerfect)  //添加成员变量来实现控制控件是否重新对齐
            {
                widget.MakePixelPerfect();
            }
        }
    }
}
