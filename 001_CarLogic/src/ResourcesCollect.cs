/*
 * Shares loaded resources across callers through two PriorityCache instances: one maps a path to
 * its BaseLoad, the other maps a multilingual path to its BaseGenerate. The Get methods return the
 * cached loader for a path or create one and cache it. The Remove and Release methods call
 * OnRelease or OnDestory on the loaders before dropping them. Both caches count removals and call
 * Resources.UnloadUnusedAssets after every UNLOAD_COUNT of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ResourcesCollect
{
    #region 缓存管理
    /// <summary>
    /// 默认资源管理缓存大小
    /// </summary>
    public const int DEFAULT_CACHE_SIZE = 30;

    private static int _cacheSize;

    /// <summary>
    /// 资源管理
    /// </summary>
    private static PriorityCache<BaseLoad> _baseLoadCache;
    private static PriorityCache<BaseGenerate> _multLangLoadCache;

    static ResourcesCollect()
    {
        // Both values are overwritten by CalcCacheSize, whose every branch sets them.
        _cacheSize = DEFAULT_CACHE_SIZE;
        UNLOAD_COUNT = 80;
        CalcCacheSize();
        // Capacity is fixed here; a later CalcCacheSize call changes UNLOAD_COUNT for the counters
        // but not this capacity.
        _baseLoadCache = new PriorityCache<BaseLoad>(_cacheSize);
        _baseLoadCache.OnRemove = delegate(ICacheInfo<BaseLoad> info)
        {
            // Counts every removal, including TryRemoveItem and ClearCache, not only evictions.
            _removeCount++;
            if (_removeCount % UNLOAD_COUNT == 0)
            {
                _removeCount = 0;
                Resources.UnloadUnusedAssets();
            }
        };

        _multLangLoadCache = new PriorityCache<BaseGenerate>(_cacheSize);
        _multLangLoadCache.OnRemove = delegate(ICacheInfo<BaseGenerate> info)
        {
            _removeMultLangCount++;
            if (_removeMultLangCount % UNLOAD_COUNT == 0)
            {
                _removeMultLangCount = 0;
                Resources.UnloadUnusedAssets();
            }
        };
    }

    public static void CalcCacheSize()
    {
        // WebGL gets the smallest tier; other platforms are tiered by systemMemorySize in
        // megabytes, e.g. 1600 MB gives 15 entries and an unload every 30 removals.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            UNLOAD_COUNT = 15;
            _cacheSize = 5;
            return;
        }

        //暂定四档
        if(SystemInfo.systemMemorySize >=2000)
        {
            UNLOAD_COUNT = 60;
            _cacheSize = 40;
        }
        else if(SystemInfo.systemMemorySize >=1500)
        {
            UNLOAD_COUNT = 30;
            _cacheSize = 15;
        }else if(SystemInfo.systemMemorySize >=1200)
        {
            UNLOAD_COUNT = 20;
            _cacheSize = 5;
        }else
        {
            UNLOAD_COUNT = 10;       
            _cacheSize = 2;
        }
    }

    /// <summary>
    /// 调整资源缓存个数
    /// </summary>
    public static void ResizeCacheSize(int size)
    {
        // Only the BaseLoad cache is resized; the multilingual cache keeps its size.
        if (_baseLoadCache != null)
        {
            _baseLoadCache.ResizeCache(size);
        }
    }

    /// <summary>
    /// 移除特殊加载路径
    /// </summary>
    public static void RemoveBaseLoad(string path)
    {
        BaseLoad load = _baseLoadCache.TryGetItem(path);
        if (load != null)
        {
            load.OnRelease();
        }

        _baseLoadCache.TryRemoveItem(path);
    }

    public static void RemoveMultLangLoad(string path)
    {
        BaseGenerate bg = _multLangLoadCache.TryGetItem(path);
        if ( bg != null && bg.Baseload != null )
        {
            bg.Baseload.OnRelease();
        }

        _multLangLoadCache.TryRemoveItem(path);
    }
    
    public static void RemoveMultLangLoad(BaseGenerate bg , string path)
    {
        // bg and its Baseload must be non-null; Baseload is cleared before release so bg no longer
        // points at the released loader.
        BaseLoad load = bg.Baseload;
        bg.Baseload = null;
        load.OnRelease();
        
        _multLangLoadCache.TryRemoveItem(path);
    }

    public static void RemoveAllBaseLoad()
    {
        ReleaseMemory();
    }
    #endregion

    public static BaseLoad GetActorGenerateBaseLoad(string path,bool isLocal = false)
    {
        // The path alone is the key, so a cached loader is returned whatever isLocal is passed.
        BaseLoad load = _baseLoadCache.TryGetItem(path);
        if ( load == null )
        {
            load = new AsynActorLoad(path,isLocal, false);
            _baseLoadCache.TryAddItem<CommonCacheInfo<BaseLoad>>(path, load);
        }

        return load;
    }

    public static BaseLoad GetBaseGenegerateBaseLoad(string path, string prefabName = "" , bool isLocal = true , bool isMultLangLoad = false , bool isDependence = false, BaseGenerate bg = null)
    {
        BaseLoad load;
        if (isMultLangLoad)
        {
            BaseGenerate genrator = _multLangLoadCache.TryGetItem(path);
            // A cached generate with no Baseload is treated as a miss and gets a fresh loader.
            if (genrator == null || genrator.Baseload == null)
            {
                if (String.IsNullOrEmpty(prefabName))
                {
                    load = new AsynLoad(path, isLocal, isMultLangLoad, isDependence);
                }
                else
                {
                    load = new AsynLoad(path, prefabName, isLocal, isMultLangLoad, isDependence);
                }
                // Stores the caller's bg, not the new loader; with the default bg of null a null
                // item is cached and later lookups see a miss. If path is already cached,
                // TryAddItem only refreshes that entry.
                _multLangLoadCache.TryAddItem<CommonCacheInfo<BaseGenerate>>(path, bg);
            }
            else
            {
                load = genrator.Baseload;
            }
        }
        else
        {
            // Plain loads use the BaseLoad cache and are always created with the multilingual flag
            // off.
            load = _baseLoadCache.TryGetItem(path);
            if (load == null)
            {
                if (String.IsNullOrEmpty(prefabName))
                {
                    load = new AsynLoad(path, isLocal, false, isDependence);
                }
                else
                {
                    load = new AsynLoad(path, prefabName, isLocal, false, isDependence);
                }
                _baseLoadCache.TryAddItem<CommonCacheInfo<BaseLoad>>(path, load);
            }
        }

        return load;
    }

    private static int _removeCount;
    private static int _removeMultLangCount;
    private static int UNLOAD_COUNT;
    public static void ReleaseMemory()
    {
        List<BaseLoad> l = _baseLoadCache.GetCacheList();
        if (l != null)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i] != null)
                {
                    l[i].OnRelease();
                }
            } 
        }
        // The counter is reset before ClearCache, whose OnRemove calls then count the cleared
        // entries again.
        _removeCount = 0;
        _baseLoadCache.ClearCache();
        Resources.UnloadUnusedAssets();
    }
    
    public static void ReleaseMultLangMemory()
    {
        List<BaseGenerate> l = _multLangLoadCache.GetCacheList();
        if (l != null)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i] != null)
                {
                    // Multilingual generates are destroyed with OnDestory(0) instead of having
                    // OnRelease called.
                    l[i].OnDestory(0);
                }
            }
        }
        _removeMultLangCount = 0;
        _multLangLoadCache.ClearCache();
        Resources.UnloadUnusedAssets();
    }
}
