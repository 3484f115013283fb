/*
 * Caches scene objects by string key so that each prefab or window loads once and is only
 * reactivated afterwards. Set supplies a table of types to paths, often built with Hash, and
 * GetGameObject<T> reads it. Objects are stored under the type's Name. A key gets a null entry
 * before its asynchronous load, and the load callback fills it in. SetVisable, Destory and Clear
 * act on the cached objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameObjectCollection
{
    #region 游戏配置路径
    //游戏所有的节点
    private Hashtable hashPaths;

    //存储场景对象
    private Dictionary<string, GameObject> dictView = new Dictionary<string, GameObject>();

    #endregion

    /// <summary>
    /// Pairs alternating arguments into keys and values. For example, Hash(typeof(A), "ui/a",
    /// typeof(B), "ui/b") gives two entries. An odd count shows a debug box and returns null, and a
    /// repeated key makes Hashtable.Add throw.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            MsgBox.ShowDebug("加载注册数量不配对");
            return null;
        }
        else
        {

            for (int i = 0; i < args.Length - 1; i += 2)
            {
                hash.Add(args[i], args[i + 1]);
            }
            return hash;
        }
    }

    public void Set(Hashtable table)
    {
        // Must be called before GetGameObject, which reads hashPaths directly.
        this.hashPaths = table;
    }

    public void Clear()
    {
        // Values are copied, then destroyed, and the entries stay in the dictionary. Destroyed
        // objects compare equal to null in Unity, so the get methods load them again.
        List<GameObject> lst = new List<GameObject>(dictView.Values);
        for (int i = 0, imax = lst.Count; i < imax; i++)
        {
            if (lst[i] != null)
            {
                MonoBehaviour.Destroy(lst[i]);
            }
        }
    }

    private void BuildObject()
    {
    }

    /// <summary>
    /// An empty path calls back with null and caches nothing.
    /// </summary>
    public void GetResGameObject(string key, string path, Action<GameObject> cb)
    {
        if (string.IsNullOrEmpty(path))
        {
            if (cb != null)
            {
                cb(null);
            }
            return;
        }

        if (dictView.ContainsKey(key) && dictView[key] != null)
        {
            GameObject view = dictView[key];
            view.SetActive(true);
            if (cb != null)
            {
                cb(view);
            }
            return;
        }

        // While the load is pending the entry stays null, so another call for the same key also
        // starts a load. Whichever load finishes last is stored.
        if (!dictView.ContainsKey(key))
        {
            dictView.Add(key, null);
        }

        Singleton<ResourcesManager>.Instance.LoadPrefab(path, delegate (GameObject obj)
        {
            obj.SetActive(true);
            dictView[key] = obj;
            if (cb != null)
            {
                cb(obj);
            }
        });
    }

    /// <summary>
    /// 获取组件，静态初始化游戏对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public void GetGameObject<T>(Action<T> cb) where T : Component
    {
        Type key = typeof(T);
        string keystr = key.Name;
        // Lookup uses the Type, but storage uses its Name. A type missing from the table returns
        // without calling cb, whereas an empty path calls cb with null.
        if (!hashPaths.ContainsKey(key))
        {
            MsgBox.ShowDebug("未配置type = " + key + "的加载路径");
            return;
        }

        string path = (string)hashPaths[key];
        if (string.IsNullOrEmpty(path))
        {
            MsgBox.ShowDebug("type = " + key + "的加载路径不合法");
            if (cb != null)
            {
                cb(null);
            }
            return;
        }


        // A cached object is reactivated, and its component is fetched again on each call.
        if (dictView.ContainsKey(keystr) && dictView[keystr] != null)
        {
            if (cb != null)
            {
                GameObject view = dictView[keystr];
                if (view == null)
                {
                    cb(null);
                    return;
                }
                view.SetActive(true);
                T comp = view.GetComponent<T>();
                cb(comp);
            }
            return;
        }

        if (!dictView.ContainsKey(keystr))
        {
            dictView.Add(keystr, null);
        }

        //是UIWindow的话特殊处理以做统一
        if (key.IsSubclassOf(typeof(UIWindow)))
        {
            Singleton<ResourcesManager>.Instance.CreateWindow(path, key, delegate (UIWindow wnd)
            {
                wnd.gameObject.SetActive(true);
                GameObject view = wnd.gameObject;
                this.dictView[keystr] = view;
                if (cb != null)
                {
                    T comp = wnd as T;
                    cb(comp);
                }
            });

        }
        else
        {
            Singleton<ResourcesManager>.Instance.LoadPrefab(path, delegate (GameObject obj)
            {
                T comp = obj.GetComponent<T>();

                if (comp == null)
                {
                    comp = obj.AddComponent<T>();
                }
                obj.SetActive(true);
                this.dictView[keystr] = obj;
                if (cb != null)
                {
                    cb(comp);
                }
            });
        }
    }

    /// <summary>
    /// 设置组件可见性[常用有ModelView]
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="val"></param>
    public void SetVisable<T>(bool val) where T : Component
    {
        // Hiding an object that was never requested does nothing. Showing it loads it first, then
        // calls BaseView.SetVisable.
        Type key = typeof(T);
        string keystr = key.Name;
        if (!dictView.ContainsKey(keystr))
        {
            if (val)
            {
                this.GetGameObject<T>(delegate (T obj)
                {
                    BaseView view = obj.GetComponent<BaseView>();
                    view.SetVisable(val);
                });
            }
            return;
        }

        GameObject plane = dictView[keystr];
        if (plane != null)
        {
            plane.SetActive(val);
            BaseView view = plane.GetComponent<BaseView>();
            if (view != null)
            {
                view.SetVisable(val);
            }
        }
        else if (val)
        {
            this.GetGameObject<T>(delegate (T obj)
            {
                BaseView view = obj.GetComponent<BaseView>();
                view.SetVisable(val);
            });
        }
    }
    /// <summary>
    /// 设置组件可见性[常用有TopBottomWindow]
    /// </summary>
    /// <param name="val"></param>
    public void SetVisable(bool val)
    {
        // Toggles only the active state of each cached object; BaseView is not called here.
        List<GameObject> lst = new List<GameObject>(dictView.Values);
        for (int i = 0, imax = lst.Count; i < imax; i++)
        {
            GameObject obj = lst[i];
            if (obj != null)
            {
                obj.SetActive(val);
            }
        }
    }

    /// <summary>
    /// 销毁独立游戏窗口
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public void Destory<T>() where T : Component
    {
        // Destroys the object but keeps its entry, so the next get reloads it.
        Type key = typeof(T);
        string keystr = key.Name;
        if (dictView.ContainsKey(keystr))
        {
            GameObject obj = dictView[keystr];
            if (obj != null)
            {
                GameObject.Destroy(obj);
            }

        }
    }
}
