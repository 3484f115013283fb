/*
 * Base for singleton UI panels that are built from a prefab on their first Show. targetState moves
 * from NONE to LOADING while the prefab loads and to DONE once the instance exists. Later Show
 * calls only reactivate it, and Dismiss only hides it. The view's enable and disable hooks push
 * and pop the panel on the UIPopZ stack at Depth. Its release hook resets the state so that the
 * next Show builds again.
 */
using System;
using UnityEngine;
using CarRaceGlobal;
using DG.Tweening;

/// <summary>
/// 通过code建立UI
/// </summary>
/// <typeparam name="T"></typeparam>
public abstract class GlobalUI<T> : Singleton<T>
    where T : Singleton<T>, IInit, new ()
{
    public GameObject target;
    protected abstract string PrefabPath
    {
        get;
    }

    /// <summary>
    /// Defaults to an empty action, so Dismiss can invoke it without a null check.
    /// </summary>
    public Action OnDismiss = () =>
    {
    };
    protected DataState targetState;
    protected AbstractView view;
    protected UIHandler uiHandler;
    /// <summary>
    /// Second name for uiHandler.
    /// </summary>
    protected UIHandler bfg { get { return uiHandler; } set { uiHandler = value; } }

    public const string RootName = "GlobalUIRoot";

    /// <summary>
    /// Set once onDestroyTarget has run, so the release hook does not destroy again. A new build
    /// clears it.
    /// </summary>
    protected bool isDestroyed = false;

    /// <summary>
    /// True gives every build a fresh UIHandler. False keeps the existing handler, or takes the
    /// current one when there is none.
    /// </summary>
    protected virtual bool BuildOnNewHandler
    {
        get
        {
            return true;
        }
    }

    protected GlobalUI()
    {
    }

    /// <summary>
    /// z轴偏移量
    /// </summary>
    /// <value>The z offset.</value>
    protected virtual float ZOffset
    {
        get
        {
            return -50;
        }
    }

    /// <summary>
    /// 范围
    /// </summary>
    /// <value>The UIP op z depth.</value>
    protected virtual UIPopZ.Depth Depth
    {
        get
        {
            return UIPopZ.Depth.Level1;
        }
    }

    /// <summary>
    /// Allows the multi touch.
    /// </summary>
    /// <value>The allow multi touch.</value>
    protected virtual bool AllowMultiTouch
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// The UI camera.
    /// </summary>
    /// <value>The u ICamera.</value>
    protected UICamera uiCamera
    {
        get
        {
            return NGUITools.FindInParents<UICamera>(target);
        }
    }

    private static Action releaseCallback;

    /// <summary>
    /// 显示  根据targeteState初始化
    /// </summary>
    protected virtual void Show()
    {
        // While the first load is pending, target is null and the state is LOADING. A second Show
        // therefore falls through to setActive, which does nothing without a target, and no second
        // build starts.
        if (target == null && targetState == DataState.NONE)
        {
            targetState = DataState.LOADING;
            buildObject();
        }
        else
        {
            setActive(true);
        }
    }


    /// <summary>
    /// Builds the object.
    /// </summary>
    /// <param name="callback">Callback.</param>
    protected virtual void buildObject(Action<GameObject, object> callback = null)
    {
        if (BuildOnNewHandler)
        {
            uiHandler = new UIHandler(true);
        }
        else
        {
            if (uiHandler == null)
            {
                uiHandler = UIHandler.Current;
            }
        }
		
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PrefabPath, delegate(GameObject obj, object data)
        {
			if(uiHandler != null)
            {
				uiHandler.SetAsCurrent();
			}

            GameObject go = GameObject.Instantiate(obj) as GameObject;
			if (go != null)
            {
                var t = go.transform;

                t.localScale = Vector3.one;

                view = go.GetComponent<AbstractView>();

                if (view == null)
                {
                    view = go.AddComponent<AbstractView>();
                }

                // The enable and disable hooks keep the panel on the UIPopZ depth stack only while
                // it is active.
                view.AcOnEnable = () =>
                    {
                        UIPopZ.Push(go.transform, Depth, false, false, true);

                    };

                view.AcOnDisable = () =>
                    {
                        UIPopZ.Pop(go.transform, false);
                    };

                // On release the state returns to NONE, and the target is destroyed unless
                // onDestroyTarget has already run.
                view.OnRelease += () =>
                    {
                        targetState = DataState.NONE;

                        if (!isDestroyed)
                        {
                            onDestroyTarget();
                        }

                        target = null;
                        view = null;
                    };

                // The enable hook is attached after the instance already exists, so it is called
                // here once for the first showing.
                if (view.AcOnEnable != null)
                {
                    view.AcOnEnable();
                }
            }

            // target is assigned and the caller's callback runs before onBuildFinish, so overrides
            // can use target.
            targetState = DataState.DONE;
            target = go;
            if (callback != null)
            {
                callback(go, data);
            }
            onBuildFinish();
			
		});

        isDestroyed = false;
    }

    /// <summary>
    /// 显示完成回调
    /// </summary>
    protected virtual void onBuildFinish()
    {

    }

    /// <summary>
    /// 在关闭的回调里面调用
    /// </summary>
    protected virtual void onDestroyTarget()
    {
        // Destroys the instance and drops the handler and view, and marks isDestroyed so the
        // release hook skips a second destroy.
        if (null != target)
        {
            GameObject.Destroy(target.gameObject);
            target = null;
        }

        uiHandler = null;
        view = null;

        isDestroyed = true;
    }

    /// <summary>
    /// 是否TARGET存活
    /// </summary>
    /// <param name="active"></param>
    protected virtual void setActive(bool active)
    {
        if (target == null)
        {
            return;
        }
        if (active)
        {
            NGUITools.SetActive(target, true);
        }
        else
        {
            NGUITools.SetActive(target, false);
        }
    }


    /// <summary>
    /// 离开的回调时间
    /// </summary>
    public virtual void Dismiss()
    {
        // Hides without destroying, so the next Show reuses the same instance.
        setActive(false);
        OnDismiss();
    }
}
