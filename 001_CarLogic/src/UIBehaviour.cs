/*
 * Main UI component base built on UIAnimationBase. Awake runs OnInit, OnRegister and the show
 * tween; OnEnable and OnDisable report visibility through OnVisbaleCallBack; OnDestroy calls
 * OnRelease and then clears that callback. Most of the class is helpers that find child nodes
 * through UIHelper and attach or detach NGUI handlers on UIEventListener, UIButton, UIToggle,
 * UIInput and UIEventTrigger. Add methods that build an EventDelegate return it so the caller can
 * pass it back to the matching Remove method. A null target is logged through D.LogError or
 * silently ignored rather than thrown.
 */
using System;
using UnityEngine;

public class UIBehaviour : UIAnimationBase
{        
    /// <summary>
    ///  是否为弹窗，如果是，可以检测屏蔽后退和Home
    /// </summary>
    public bool _bPopWin = false;

    /// <summary>
    /// Called with true on every enable and with false on every disable, unlike BaseView's one-shot
    /// event. OnDestroy sets it to null.
    /// </summary>
    public Action<bool> OnVisbaleCallBack;

    void Awake()
    {
        this.OnInit();
        this.OnRegister();
        // PlayShowTween comes from UIAnimationBase, so objects that wait for the show tween stay
        // hidden until it completes.
        this.PlayShowTween();
    }

    public virtual void OnInit() {}

    protected virtual void OnRegister() {}

    protected virtual void UnRegister() { }

    protected virtual void OnEnable()
    {
        if (OnVisbaleCallBack != null)
        {
            OnVisbaleCallBack(true);
        }
    }

    protected virtual void OnDisable()
    {
        if (OnVisbaleCallBack != null)
        {
            OnVisbaleCallBack(false);
        }
    }

    public virtual void OnRelease()
    {
        // Called from OnDestroy, so an override runs while the object is already being torn down.
        GameObject.Destroy(gameObject);
    }

    void OnDestroy()
    {
        this.OnRelease();

        OnVisbaleCallBack = null;
    }   

    public virtual bool Visable
    {
        get { return GameObjectTools.GetActive(gameObject); }
        // Unlike UIBase.Visable, showing here does not replay the show tween.
        set { gameObject.SetActive(value); }
    }

    /// <summary>
    /// 通过指定的字符串查找
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="strName"></param>
    /// <returns></returns>
    protected T FindName<T>(string strName) where T : UnityEngine.Object
    {
        // Both finders search downward from this component's transform through UIHelper.
        return UIHelper.FindNodeByName<T>(strName, transform);
    }
    /// <summary>
    /// 通过路径查找
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    protected T FindPath<T>(string path) where T : UnityEngine.Object
    {
        return UIHelper.FindNodeByPath<T>(path, transform);
    }

    /// <summary>
    /// 获取Transform组件
    /// </summary>
    /// <param name="strName"></param>
    /// <returns></returns>
    protected Transform GetTransformByName(string strName)
    {
        return UIHelper.FindNodeByName<Transform>(strName, transform);
    }

    /// <summary>
    /// 通过路径查找Transform组件
    /// </summary>
    /// <param name="strPathName"></param>
    /// <returns></returns>
    protected Transform GetTransformByNodePath(string strPathName)
    {
        return UIHelper.FindNodeByPath(strPathName, transform);
    }

    /// <summary>
    /// 为游戏对象添加UIEventListener 事件管理组件
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool AddUIEventListener(GameObject obj)
    {
        // Returns false only for a null object; otherwise it ensures the object carries a
        // UIEventListener.
        if (obj == null)
        {
            D.LogError("Maybe you forget to put the Gameobject!");
            return false;
        }
        // The existing component is checked first so that repeated calls never stack a second
        // listener.
        UIEventListener _event = obj.GetComponent<UIEventListener>();
        if (_event == null)
            obj.AddComponent<UIEventListener>();
        return true;
    }

    /// <summary>
    /// 获取UIEventListener 事件管理组件
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public UIEventListener GetUIEventListener(GameObject obj)
    {
        if (obj == null)
        {
            D.LogError("Check the param GameObject!");
            return null;
        }
        UIEventListener _event = obj.GetComponent<UIEventListener>();
        // A missing listener is created here, so the result is non-null whenever obj is non-null.
        if (_event == null)
            _event = obj.AddComponent<UIEventListener>();
        return _event;
    }

    /// <summary>
    /// 添加一个触摸
    /// </summary>
    /// <param name="go"></param>
    /// <param name="onClick"></param>
    public void AddClick(GameObject go, UIEventListener.VoidDelegate onClick,bool bExclusive = false)
    {
        if (go == null)
        {
            D.LogError("go is null");
            return;
        }
        UIEventListener _event = UIEventListener.Get(go);
        // Exclusive mode replaces every handler already on onClick with this one. The default
        // removes and then adds, so this delegate is subscribed once while other handlers stay.
        if (bExclusive)
            _event.onClick = onClick;
        else
        {
            _event.onClick -= onClick;
            _event.onClick += onClick;
        }
    }
    /// <summary>
    /// 移除触摸事件
    /// </summary>
    /// <param name="go"></param>
    /// <param name="onClick"></param>
    public void RemoveClick(GameObject go, UIEventListener.VoidDelegate onClick)
    {
        if (go == null)
        {
            D.LogError("go is null,check the param");
            return;
        }
        UIEventListener _event = UIEventListener.Get(go);
        _event.onClick -= onClick;
    }
    /// <summary>
    /// 移除所有触摸事件
    /// </summary>
    /// <param name="go"></param>
    public void ClearClick(GameObject go)
    {
        if (go == null)
        {
            D.LogError("go is null");
            return;
        }
        UIEventListener _event = UIEventListener.Get(go);
        // Drops every click handler on the object, including ones added from other code.
        _event.onClick = null;
    }

    /// <summary>
    /// 设置EventDelegate参数
    /// </summary>
    /// <param name="strFun"></param>
    /// <param name="trans"></param>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    private EventDelegate setClickParam(string strFun, Transform trans, int nIndex)
    {
        // Binds to the method named strFun on this component, and the optional arguments fill
        // parameters in order. With both trans and nIndex set, slot 0 gets trans and slot 1 gets
        // nIndex; with only one set, it goes in slot 0; with trans null and nIndex -1, no slot is
        // filled. For example, trans null with nIndex 2 puts 2 in slot 0, which is why -1 means no
        // index.
        EventDelegate eventDelegate = new EventDelegate(this, strFun);
        if (trans != null && nIndex != -1)
        {
            eventDelegate.parameters[0] = new EventDelegate.Parameter(trans);
            eventDelegate.parameters[1] = new EventDelegate.Parameter(nIndex);
        }
        else if (trans != null && nIndex == -1)
            eventDelegate.parameters[0] = new EventDelegate.Parameter(trans);
        else if (trans == null && nIndex != -1)
            eventDelegate.parameters[0] = new EventDelegate.Parameter(nIndex);
        return eventDelegate;

    }
    /// <summary>
    /// 为UIButton的onClick事件添加方法
    /// </summary>
    /// <param name="uiBtn"></param>
    /// <param name="strFun"></param>
    /// <param name="trans"></param>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public EventDelegate AddButtonClick(UIButton uiBtn, string strFun, Transform trans = null, int nIndex = -1)
    {
        if (uiBtn == null)
        {
            D.LogError("uiBtn is null, check the param!");
            return null;
        }

        EventDelegate eventDelegate = setClickParam(strFun, trans, nIndex);
        if (eventDelegate == null)
            D.LogError("eventDelegate is null!");
        else
            uiBtn.onClick.Add(eventDelegate);
        return eventDelegate;
    }
    public EventDelegate AddButtonClick(UIButton uiBtn, EventDelegate.Callback callback)
    {
        if (uiBtn == null)
        {
            D.LogError("不是一个UIButton类型");
            return null;
        }
        EventDelegate eventDelegate = new EventDelegate(callback);
        // The returned delegate is the handle that RemoveButtonClik expects.
        EventDelegate.Add(uiBtn.onClick, eventDelegate);
        return eventDelegate;
    }
    /// <summary>
    /// 移除UIButton点击事件
    /// </summary>
    /// <param name="uiBtn"></param>
    /// <param name="del"></param>
    public void RemoveButtonClik(UIButton uiBtn, EventDelegate del)
    {
        if (uiBtn == null)
        {
            return;
        }
        // Pass the EventDelegate that an AddButtonClick call returned.
        EventDelegate.Remove(uiBtn.onClick, del);
    }
    public void SetButtonClick(UIButton uiButn, EventDelegate del)
    {
        if (uiButn == null)
        {
            return;
        }
        // EventDelegate.Set replaces all current onClick handlers with del.
        EventDelegate.Set(uiButn.onClick, del);
    }
    /// <summary>
    /// 为UIToggle的onChange事件添加方法
    /// </summary>
    /// <param name="uiToggle"></param>
    /// <param name="strFun"></param>
    /// <param name="trans"></param>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public EventDelegate AddToggleClick(UIToggle uiToggle, string strFun, Transform trans = null, int nIndex = -1)
    {
        if (uiToggle == null)
        {
            D.LogError("uiToggle is null, check the param!");
            return null;
        }
        EventDelegate eventDelegate = setClickParam(strFun, trans, nIndex);
        if (eventDelegate == null)
            D.LogError("eventDelegate is null!");
        else
            uiToggle.onChange.Add(eventDelegate);
        return eventDelegate;
    }
    public EventDelegate AddToggleClick(UIToggle uiToggle, EventDelegate.Callback callback)
    {
        // Unlike the string overload, a null callback also yields null here, and nothing is
        // logged.
        if (uiToggle == null || callback == null)
        {
            return null;
        }

        EventDelegate del = new EventDelegate(callback);
        // Appended directly, so repeated calls add repeated handlers.
        uiToggle.onChange.Add(del);  
        return del;
    }
    /// <summary>
    /// 移除UIToggle点击事件
    /// </summary>
    /// <param name="uiToggle"></param>
    /// <param name="del"></param>
    public void RemoveToggleClick(UIToggle uiToggle, EventDelegate del)
    {
        if (uiToggle == null)
        {
            return;
        }
        // Pass the EventDelegate that an AddToggleClick call returned.
        EventDelegate.Remove(uiToggle.onChange,del);
    }
    /// <summary>
    /// 为UIInput的onSubmit事件添加方法
    /// </summary>
    /// <param name="input"></param>
    /// <param name="strFun"></param>
    /// <param name="trans"></param>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public EventDelegate AddInputSubmit(UIInput input, string strFun, Transform trans = null, int nIndex = -1)
    {
        if (input == null)
        {
            D.LogError("input is null, check the param!");
            return null;
        }
        EventDelegate eventDelegate = setClickParam(strFun, trans, nIndex);
        if (eventDelegate == null)
            D.LogError("eventDelegate is null!");
        else
            input.onSubmit.Add(eventDelegate);
        return eventDelegate;
    }
    public EventDelegate AddEventTriggerClick(UIEventTrigger uiEventTrigger, EventDelegate.Callback callback)
    {
        if (uiEventTrigger == null)
        {
            D.LogError("不是一个UIButton类型");
            return null;
        }
        EventDelegate eventDelegate = new EventDelegate(callback);
        // Keep the returned delegate to remove it later through RemoveEventTriggerClik.
        EventDelegate.Add(uiEventTrigger.onClick, eventDelegate);
        return eventDelegate;
    }
    /// <summary>
    /// 移除UIEventTrigger点击事件
    /// </summary>
    /// <param name="uiEventTrigger"></param>
    /// <param name="del"></param>
    public void RemoveEventTriggerClik(UIEventTrigger uiEventTrigger, EventDelegate del)
    {
        if (uiEventTrigger == null)
        {
            return;
        }
        EventDelegate.Remove(uiEventTrigger.onClick, del);
    }
    public void SetEventTriggerClick(UIEventTrigger uiEventTrigger, EventDelegate del)
    {
        if (uiEventTrigger == null)
        {
            return;
        }
        // Replaces all current onClick handlers on the trigger with del.
        EventDelegate.Set(uiEventTrigger.onClick, del);
    }
}
