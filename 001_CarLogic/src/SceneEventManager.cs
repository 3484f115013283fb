/*
 * Attaches one-shot handlers to a scene's enter or close event. The private BindEvent builds a
 * wrapper for the event's scene object. When the event fires, the wrapper detaches itself from
 * both events and finds the first T in the object or its children. If T is an IScene, it runs
 * OnInit and then OnOpen, and finally it calls the user callback, logging each step's exception
 * instead of letting it escape.
 */
using System;
using UnityEngine;

public class SceneEventManager
{
    /// <summary>
    /// 绑定场景载入完成事件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="onEnter"></param>
    /// <param name="sceneId"></param>
    public static void BindEnterEvent<T>(Action<T> onEnter, SceneId sceneId) where T : Component
    {
        SceneGame sence = Singleton<SceneManager>.Instance.GetScene<SceneGame>(sceneId);
        sence.OnEnterEvent += BindEvent<T>(onEnter, sence);
    }

    public static void BindEnterEvent<T>(Action<T> onEnter, SceneGame scene) where T : Component
    {
        scene.OnEnterEvent += BindEvent<T>(onEnter, scene);
    }

    /// <summary>
    /// 绑定场景关闭事件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="onEnter"></param>
    /// <param name="sceneId"></param>
    public static void BindEvent<T>(Action<T> onEnter, SceneId sceneId) where T : Component
    {
        SceneGame sence = Singleton<SceneManager>.Instance.GetScene<SceneGame>(sceneId);
        sence.OnCloseEvent += BindEvent<T>(onEnter, sence);
    }

    public static void BindCloseEvent<T>(Action<T> onEnter, SceneGame scene) where T : Component
    {
        scene.OnCloseEvent += BindEvent<T>(onEnter, scene);
    }

    private static Action<GameObject> BindEvent<T>(Action<T> onEnter, SceneGame scene) where T : Component
    {
        Action<GameObject> action = null;
        action = (go) =>
        {
            // A null object logs and returns before detaching, so the wrapper stays subscribed and
            // runs again on the next event.
            if (go == null)
            {
                D.LogError("场景对象为Null, 场景加载失败!");
                return;
            }
            // The wrapper always unsubscribes from OnEnterEvent and OnCloseEvent before any user
            // code can throw.
            scene.OnEnterEvent -= action;
            scene.OnCloseEvent -= action;
            T source = go.GetComponentInChildren<T>();

            if (source != null && source is IScene)
            {
                IScene window = source as IScene;
                try
                {
                    window.OnInit();
                }
                catch (Exception e)
                {
                    D.LogError("OnInit异常: {0}", e.StackTrace);
                }

                try
                {
                    window.OnOpen();
                }
                catch (Exception e)
                {
                    D.LogError("OnOpen异常: {0}", e.StackTrace);
                }
            }

            // onEnter runs even when no T was found, and then receives null.
            if (onEnter != null)
            {
                try
                {
                    onEnter(source);
                }
                catch (Exception e)
                {
                    D.LogError("onEnter异常: {0}", e.StackTrace);
                }
            }
        };
        return action;
    }
}
