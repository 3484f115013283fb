/*
 * Loads objects from the Resources folder, either synchronously or on a coroutine run by the
 * global view. Loaded objects are kept in a PriorityCache keyed by path that is built with a
 * capacity of one. Both paths check the cache first and go to Resources only when it has no entry
 * for the path. The asynchronous path reads the result back from the cache before calling back.
 * ClearCache empties the cache and asks Unity to unload assets that are no longer referenced.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;


public static class ResourcesLoader
{
    private const int MAX_CACHE_SIZE = 1;

    private static PriorityCache<UnityEngine.Object> _assetCache= new PriorityCache<UnityEngine.Object>(MAX_CACHE_SIZE);
    
    /// <summary>
    /// 删除所有缓存的Resources资源
    /// </summary>
    public static void ClearCache()
    {
        _assetCache.ClearCache();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 同步加载Resources目录下的资源(适用于ui资源加载,会自动缓存)
    /// </summary>
    /// <param name="path"> 资源路径(target\..\..)</param>
    public static T SyncLoad<T>(String path) where T : UnityEngine.Object
    {
        UnityEngine.Object obj = _assetCache.TryGetItem(path);

        if (null != obj)
        {
            return obj as T;
        }

        // Failed loads are not cached, so a missing path goes back to Resources on every call; "as
        // T" gives null when the object has another type.
        obj = Resources.Load(path);

        if (obj != null)
        {
            _assetCache.TryAddItem<CommonCacheInfo<UnityEngine.Object>>(path, obj);
        }
        
        return obj as T;
    }
    
    /// <summary>
    /// Marks paths that are being loaded asynchronously; an entry is removed once its request
    /// finishes.
    /// </summary>
    private static Dictionary<string, bool> _loadingPrefab = new Dictionary<string, bool>();

    /// <summary>
    /// 异步加载Resources目录下的资源(适用于ui资源加载,会自动缓存)
    /// </summary>
    /// <param name="path"> 资源路径(target\..\..)</param>
    public  static void AsyncLoad<T>(String path, Action<T, object> finishedCallback, object userData) where T : UnityEngine.Object
    {
        UnityEngine.Object go = _assetCache.TryGetItem(path);
        // A cache hit calls back at once with the cached object, and a missing view calls back at
        // once with null. Exceptions from the callback are logged, not rethrown.
        if ((null != Singleton<GlobalDelegate>.Instance.View) && null == go)
        {
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(StartAsyncLoad(path, finishedCallback, userData));
        }
        else
        {
            if (finishedCallback != null)
            {
                try
                {
                    finishedCallback(go as T, userData);
                }
                catch (Exception e)
                {
                    D.LogError(e.ToString());
                }
            }
        }

    }

    private static IEnumerator StartAsyncLoad<T>(string path, Action<T, object> callback, object userData) where T : UnityEngine.Object
    {
        D.Log("StartAsyncLoad path:" + path);
        if (_loadingPrefab.ContainsKey(path) && _loadingPrefab[path])
        {
            yield return null;
        }
        _loadingPrefab[path] = true;

        D.Log("Resources.LoadAsync:" + path);
        ResourceRequest request = Resources.LoadAsync(path);
        yield return request;

        D.Log("Resources.TryAddItem:" + path);
        // request.asset is added even when it is null. The callback then reads the item back from
        // the cache rather than using request.asset, so it receives whatever the cache holds for
        // this path at that moment.
        _assetCache.TryAddItem<CommonCacheInfo<UnityEngine.Object>>(path, request.asset);

        _loadingPrefab.Remove(path);

        if (callback != null)
        {
            D.Log("Resources.TryGetItem:" + path);
            UnityEngine.Object go = _assetCache.TryGetItem(path);
            try
            {
                D.Log("Resources.callback:" + path);
                callback(go as T, userData);
            }
            catch (Exception e)
            {
                D.LogError(e.ToString());
            }
        }
    }


}
