/*
 * Base component that turns NGUI-style callbacks such as OnClick, OnPress and OnSubmit into
 * UIMessage objects and passes each to its UIHandler. Awake calls Init, which takes
 * UIHandler.Current unless a handler is set and registers the sender by name. OnDestroy calls
 * UnInit, which unregisters it. Subclasses change behaviour by overriding Init, UnInit and the
 * callback methods. Which handler a sender joins depends on what is current when its Awake runs.
 */
using UnityEngine;
using System;

[AddComponentMenu("UIHandler/UIMessageSender")]
public class UIMessageSender : MonoBehaviour
{
    private UIWidget w;
    private bool got;
    /// <summary>
    /// Shared default for ClickDelay, used by every sender whose own value is negative.
    /// </summary>
    private static float clickDelay = 0.5f;

    public object UserData;
    protected UIHandler handler;

    public float lastClick;
    /// <summary>
    /// The default -1 matches no Id that TableDemo routes, so Ids must be set per sender to be
    /// used.
    /// </summary>
    public int Id = -1;
    /// <summary>
    /// A negative value means "use the default". Init turns -1 into 0.5 and keeps a set value such
    /// as 0.2.
    /// </summary>
    public float ClickDelay = -1;

    public UIWidget Widget
    {
        get { 
            // The flag caches the lookup even when it finds nothing. A widget added afterwards is
            // not picked up.
            if (!got)
            {
                got = true;
                w = GetComponent<UIWidget>();
            }
            return w;
        }
    }

    public UIHandler Handler
    {
        get { return this.handler; }
    }

    /// <summary>
    /// Awake and OnDestroy are not virtual. Subclasses hook in through Init and UnInit instead.
    /// </summary>
    protected void Awake()
    {
        Init();
    }

    protected void OnDestroy()
    {
        UnInit();
    }

    // Use this for initialization
    protected virtual void Init()
    {
        if (handler == null)
        {
            handler = UIHandler.Current;
        }
        handler.AddScript(this);

        if (ClickDelay < 0) ClickDelay = clickDelay;
    }

    protected virtual void UnInit()
    {
        // A sender whose Init never assigned a handler has nothing to undo.
        if (handler == null)
        {
            return;
        }
        handler.RemoveScript(this);

        // Must run after RemoveScript, because ClearInstance only drops Current once the registry
        // is empty.
        handler.ClearInstance();
    }

    protected virtual void OnClick()
    {
        this.lastClick = Time.time;

        var msg = new UIMessage(this);
        msg.Type = FunctionType.COMMON_CLICK;
        handler.HandleMessage(msg);
    }

    protected virtual void OnActivate(bool a)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.CHECKBOX_CHECK;
        // The payload is the new checked state as a bool.
        msg.ExtraData = a;
        handler.HandleMessage(msg);
    }
    protected virtual void OnActivate_Ex(bool a)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.CHECKBOX_EX_CHECK;
        msg.ExtraData = a;
        handler.HandleMessage(msg);
    }

    protected virtual void OnSubmit(string text)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.INPUT_SUBMIT;
        // The submitted text is the payload, so a listener can use it without reading the input
        // box.
        msg.ExtraData = text;
        handler.HandleMessage(msg);
    }

    protected virtual void OnSelectionChange(string s)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.POPLIST_SELECTE;
        msg.ExtraData = s;
        handler.HandleMessage(msg);
    }

    protected virtual void OnSliderChange(float v)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.SLIDER_CHANGE;
        // The payload is the new slider value as a float.
        msg.ExtraData = v;

        handler.HandleMessage(msg);
    }

    protected virtual void OnDrag(Vector2 pos)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.ON_DRAG;
        // The payload is the Vector2 passed in by the drag callback.
        msg.ExtraData = pos;

        handler.HandleMessage(msg);
    }

    protected virtual void OnSelect(bool isSelected)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.ON_SELECTED;
        msg.ExtraData = isSelected;

        handler.HandleMessage(msg);
    }

    protected virtual void OnPress(bool isPressed)
    {
        // Press messages are suppressed while the component is disabled. The other callbacks here
        // send regardless.
        if (this.enabled)
        {
            var msg = new UIMessage(this);
            msg.Type = FunctionType.COMMON_PRESS;
            msg.ExtraData = isPressed;
            handler.HandleMessage(msg);
        }
    }

    protected virtual void OnDoubleClick()
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.DOUBLE_CLICK;
        handler.HandleMessage(msg);
    }

    protected virtual void OnTabSelection(string s)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.TAB_SELECTED;
        msg.ExtraData = s;
        handler.HandleMessage(msg);
    }
}
