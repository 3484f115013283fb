/*
 * Builds scene root objects from UI prefab bundles and keeps some of them alive in a
 * PriorityCache, so revisiting a scene can reuse an instance instead of instantiating again. The
 * cache size is set from device memory when the class is first used, and the cache's OnRemove hook
 * destroys any instance the cache drops. Scenes with a positive DestroyWeight are cached in a
 * SceneCacheInfo, which orders entries by that weight and then by priority. Other scenes are
 * instantiated fresh on each request and handed straight to the callback.
 */
using System;
using UnityEngine;

public static class ScenesCreator
{
    private static PriorityCache<GameObject> _scenesCache;

    static ScenesCreator()
    {
        // The capacity is computed once, here, and never recomputed.
        var capacity = CaculateCacheSize();
        _scenesCache = new PriorityCache<GameObject>(capacity);
        _scenesCache.OnRemove = OnRemoveCachedScene; 
    }

    /// <summary>
    /// 计算下缓存池大小
    /// 当内存大于1.0G,小于等于1.5G时，缓存池大小为1；当内存大于1.5G时，缓存池大小为2
    /// </summary>
    /// <returns></returns>
    private static int CaculateCacheSize()
    {
        const int basic = 1;
        // SystemInfo.systemMemorySize is in megabytes. Examples: 800 or 1200 gives 1 and 2048
        // gives 2; WebGL always gets 1 whatever memory it reports.
        var total = SystemInfo.systemMemorySize;
        //直接上机器默认为1，不然内存不够用
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            return basic;
        }
        //当手机内存大于1.0G,小于等于1.5G时，缓存池大小为1
        //当内存大于1.5G且小于等2G时
        //目前小于2G的基本为iphone4及以下的机器，这个问题内存不足，无法支持缓存池的意义。之前测试的机器
        //也都是2G以下的机器，目前修改缓存池内存上限为2G以下1个，2G以上2个。
        if (total > 1000 && total <= 1500)
        {
            return basic;
        }
        if (total > 1500)
        {
            return 2;
        }
        return 1;
    }

    /// <summary>
    /// DestroyImmediate frees the evicted scene object at once instead of at the end of the frame.
    /// </summary>
    private static void OnRemoveCachedScene(ICacheInfo<GameObject> info)
    {
        if (info != null && null != info.Item)
        {
            UnityEngine.Object.DestroyImmediate(info.Item);
        }
    }

    /// <summary>
    /// 缓存数据 
    /// 该类用于自己定制的优先级缓存池
    /// </summary>
    /// <typeparam name="T"></typeparam>
    private class SceneCacheInfo<T> : ICacheInfo<T>
    {
        private byte _destroyWeight;

        public static SceneCacheInfo<T> Create(string name, byte weight, T obj)
        {
            SceneCacheInfo<T> info = new SceneCacheInfo<T>();
            
            info._destroyWeight = weight;
            info.Item = obj;
            info.Name = name;
            info.RefreshPriority();
            return info;
        }

        /// <summary>
        /// Orders by destroy weight first, then by priority. Comparing with anything that is not a
        /// SceneCacheInfo returns 0, meaning equal.
        /// </summary>
        public override int CompareTo(object obj)
        {
            SceneCacheInfo<T> info = obj as SceneCacheInfo<T>;
            int seq = 0;
            if (info != null)
            {
                seq = _destroyWeight.CompareTo(info._destroyWeight);
                if (seq == 0)
                {
                    seq = Priority.CompareTo(info.Priority);
                }
            }
            return seq;
        }

        public override void RefreshPriority()
        {
            base.RefreshPriority();
        }
    }

    private static void CallAction<T>(Action<T, object> callback, T obj, object userData)
    {
        if (callback != null)
        {
            callback(obj, userData);
        }
    }

    public static void ClearScenesCache()
    {
        _scenesCache.ClearCache();
    }

    public static void AsyncGetScene(SceneGame sceneGame, Action<GameObject, object> callback, object data = null)
    {
        // The cache is keyed by ScenePath, so two SceneGame values with the same path share one
        // cached instance.
        var scene = _scenesCache.TryGetItem(sceneGame.ScenePath);

        if (null == scene)
        {
            if (sceneGame.ShowLoading)
            {
                // The loading view is shown only when the scene asks for it, and it is dismissed
                // in the load callback before instantiation.
                ResLoading.Instance.ShowLoading(1f);
                ResLoading.Instance.SetSimulationProgress(1f, true);
            }

            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(sceneGame.ScenePath, (prefab, userData) =>
            {
                if (sceneGame.ShowLoading)
                {
                    ResLoading.DismissLoading();
                }
                
                scene = UnityEngine.Object.Instantiate(prefab);

                // Only non-null instances with a positive weight are cached; scenes with weight 0
                // are rebuilt on every request.
                if (sceneGame.DestroyWeight > 0 && null != scene)
                {
                    SceneCacheInfo<GameObject> newInfo = SceneCacheInfo<GameObject>.Create(sceneGame.ScenePath, sceneGame.DestroyWeight, scene);
                    _scenesCache.TryAddItem<SceneCacheInfo<GameObject>>(sceneGame.ScenePath, newInfo);
                }
                CallAction<GameObject>(callback, scene, userData);
            }, data);
        }
        else
        {
            CallAction<GameObject>(callback, scene, data);
        }
    }
    
    /// <summary>
    /// Destroys the current scene object only when it has no destroy weight and is not a sub scene.
    /// Weighted scenes stay alive because the cache holds them and destroys them on eviction.
    /// </summary>
    private static void DestroyCurSceneGameObject()
    {
        if (SceneManager.Instance.CurrentScene == null)
            return;

        var curSceneGameObject = SceneManager.Instance.CurrentScene.TargetObject;
        var weight = SceneManager.Instance.CurrentScene.DestroyWeight;
        var isSubType = SceneManager.Instance.CurrentScene.IsSubType;
        if (weight <= 0 && !isSubType && curSceneGameObject != null)
        {
            UnityEngine.Object.Destroy(curSceneGameObject);
        }

        curSceneGameObject = null;
    }
}
