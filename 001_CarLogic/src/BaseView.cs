/*
 * Base class for UI views that ties Unity lifecycle callbacks to hooks a subclass can override.
 * Awake records the concrete type, then calls Init and OnRegister. OnEnable and OnDisable forward
 * to OnVisable, and OnDestroy runs Release before OnDestroyListener. Release both destroys the
 * GameObject and calls UnRegister, so an override that skips the base call loses both. The
 * remaining members find the content root and parent containers, lock popups by type name, and
 * wire NGUI click and toggle handlers.
 */
using UnityEngine;
using System;

public abstract class BaseView : AbstractView,IView
{

    /// <summary>
    /// Fires on the next visibility change only, because OnVisable clears it after invoking it; a
    /// subscriber must subscribe again for each change it wants.
    /// </summary>
    public event Action<bool> OnVisableEventOnce;
    public event Action OnDestroyListener;

    private Type _type;
    /// <summary>
    /// Resolved lazily as a direct child named RootContent of this view's first child. If the view
    /// has no children or that child is missing, the field stays null and the lookup runs again on
    /// every access.
    /// </summary>
    private Transform _ContentRoot;
    public Transform ContentRoot
    {
        get
        {
            if (_ContentRoot == null)
            {
                int chindCount = transform.childCount;
                if (chindCount > 0)
                {
                    Transform tran = transform.GetChild(0);
                    _ContentRoot = tran.Find("RootContent");
                }
            }
            return _ContentRoot;
        }
    }

    public virtual IController Controller { get; set; }

    public override void Awake()
    {
        base.Awake();
        // LockPop and UnLockPop key on this cached concrete subclass type, so both depend on Awake
        // having run first.
        _type = GetType();
        Init();
        OnRegister();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Release destroys the GameObject and calls UnRegister, and it runs before
        // OnDestroyListener, so listeners are notified after UnRegister.
        if (gameObject != null)
        {
            Release();
        }
        if (OnDestroyListener != null)
        {
            OnDestroyListener();
        }
        // Subscribers are dropped after the single call, so the destroyed view no longer
        // references them.
        OnDestroyListener = null;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        OnVisable(true);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        OnVisable(false);
    }

    protected virtual void OnReflash() { }

    public virtual void Init()
    {
    }

    public virtual void Release()
    {
        if(gameObject != null)
            GameObject.Destroy(gameObject);
        UnRegister();
    }

    public virtual void OnRegister()
    {
    }

    public virtual void UnRegister()
    {
    }

    public virtual void OnVisable(bool val)
    {
        if (OnVisableEventOnce != null)
        {
            // Invoke then clear. For example, a handler subscribed before OnDisable receives
            // false, and the next OnEnable finds no subscriber.
            OnVisableEventOnce(val);
            OnVisableEventOnce = null;
        }
    }

    public virtual void SetVisable(bool val)
    {
        gameObject.SetActive(val);
    }

    public virtual bool GetVisable()
    {
        return GameObjectTools.GetActive(gameObject);
    }

    public UIWindow GetParentWindow()
    {
        // The search starts at the parent so this view's own components are skipped;
        // GetComponentInParent checks the parent and its ancestors. A view with no parent gets
        // null.
        Transform parent = transform.parent;
        if (parent == null)
            return null;
        return parent.GetComponentInParent<UIWindow>();
    }

    public  BaseView GetParentView()
    {
        // Starting from the parent matters here because this object is itself a BaseView and would
        // otherwise be returned.
        Transform parent = transform.parent;
        if (parent == null)
            return null;
        return parent.GetComponentInParent<BaseView>();
    }

    public void Reflash()
    {
        OnReflash();
    }

    public void LockPop()
    {
        // The popup lock is keyed by the concrete type name with an empty second argument, and
        // UnLockPop releases the same key.
        UtilsEx.LockPop(_type.Name, string.Empty);
    }

    public void UnLockPop()
    {
        UtilsEx.UnLockPop(_type.Name);
    }

    protected void AddClickEvent(UIWidget widget, UIEventListener.VoidDelegate callback)
    {
        if (widget == null)
            return;
        AddClickEvent(widget.gameObject, callback);
    }

    protected void AddClickEvent(GameObject target, UIEventListener.VoidDelegate callback)
    {
        if (target == null)
            return;
        // A click only registers on an object with a collider, so a widget collider is added only
        // when no BoxCollider is present.
        BoxCollider bc = target.GetComponent<BoxCollider>();
        if (bc == null)
        {
            NGUITools.AddWidgetCollider(target);
        }
        UIEventListener listener = UIEventListener.Get(target);
        // Removing first keeps the callback subscribed exactly once, even when AddClickEvent is
        // called repeatedly with the same delegate.
        listener.onClick -= callback;
        listener.onClick += callback;
    }

    protected void RemoveClick(GameObject target, UIEventListener.VoidDelegate callback)
    {
        if (target == null)
            return;
        UIEventListener listener = UIEventListener.Get(target);
        listener.onClick -= callback;
    }

    public EventDelegate AddToggleEvent(UIToggle target, EventDelegate.Callback callback)
    {
        if (target == null || callback == null)
        {
            return null;
        }

        // The returned EventDelegate is the handle for this handler. Null comes back when either
        // argument is null, and nothing is attached.
        EventDelegate del = new EventDelegate(callback);
        target.onChange.Add(del);

        return del;
    }

    public void RemoveToggleEvent(UIToggle target, EventDelegate.Callback del)
    {
        if (target == null)
            return;

        // Removal goes by callback, not by the EventDelegate handle that AddToggleEvent returns.
        EventDelegate.Remove(target.onChange, del);
    }
}
