/*
 * Keeps one loaded GameObject per CacheType so UI prefabs are instantiated once and reused.
 * Instance() creates the singleton and runs Init, which registers a load path and a caching flag
 * for SubBg3d and cacheBgTex; only those types can be loaded. LoadCacheObject returns the stored
 * object, or loads the prefab asynchronously, stores an inactive copy and passes it to the
 * callback. DestroyCacheObj and ClearCacheObjects destroy stored objects and remove their entries,
 * so the next load creates them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CacheObject
{
    private static CacheObject instance = null;

    private GameObject objSub3d;
    private GameObject mountPoint;
    /// <summary>
    /// Prefab paths by type, filled only by Init; a type without a path cannot be loaded.
    /// </summary>
    private Dictionary<CacheType, string> dicPath = new Dictionary<CacheType, string>();
    private Dictionary<CacheType, GameObject> dicTypeGameObject = new Dictionary<CacheType, GameObject>();
    /// <summary>
    /// Per-type switch that allows loading; SetCacheFlag can change only the types Init registered.
    /// </summary>
    private Dictionary<CacheType, bool> dicCacehFlag = new Dictionary<CacheType, bool>();
    private CacheObject(){}

    public GameObject GetCacheObject(CacheType cacheType)
    {
        GameObject result = null ;
        // A missing entry logs a warning and returns null.
        if(dicTypeGameObject.TryGetValue(cacheType, out result))
        {
            return result;
        }
        else 
        {
            D.LogWarning("【GetCacheObject】要查找的缓存GameObject不存在" + cacheType);
        }
        return null;
    }

    public void SetCacheObject(CacheType cacheType, GameObject gameObject)
    {
        if (null == gameObject)
        {
            D.LogError("gameObject is null");
            return;
        }
        GameObject result = null;
        // The first object stored for a type is kept; later calls are only logged and do not
        // replace it.
        if (false == dicTypeGameObject.TryGetValue(cacheType, out result))
        {
            dicTypeGameObject[cacheType] = gameObject;
        }
        else
        {
            D.Log("gameobject already exist!");
        }
    }

    void Init()
    {
        dicPath.Add(CacheType.SubBg3d, "ResUIPrefabs/Common/3DBgSub");
        dicPath.Add(CacheType.cacheBgTex, "Icon/backscreen");

        dicCacehFlag.Add(CacheType.SubBg3d, true);
        dicCacehFlag.Add(CacheType.cacheBgTex, true);
    }
    public static CacheObject Instance()
    {

        if(instance == null)
        {
            instance = new CacheObject();
            // Init must run exactly once, right after construction, because Dictionary.Add throws
            // on the duplicate keys a second call would add.
            instance.Init();
            return instance;
        }
        else
        {
            return instance;
        }
    }

    public void ClearCacheObjects()
    {
        DestroyCacheObj(CacheType.cacheBgTex);
        DestroyCacheObj(CacheType.SubBg3d);
    }

    /*
     * 加载缓存数据。1：如果缓存数据不在字典中，加载返回 2：缓存过有存储在字典中 则直接返回数据
     * @param cacheType 缓存类型、callback 加载需要回调
     * */
    public void LoadCacheObject(CacheType cacheType, System.Action<GameObject> callBack)
    {
         GameObject objTemp =null;
         // A destroyed object still held in the dictionary compares equal to null in Unity, so it
         // gets loaded again.
         dicTypeGameObject.TryGetValue(cacheType, out objTemp);
         if (null == objTemp)
         {//缓存数据不在字典中
             string path = string.Empty;
             bool result = dicPath.TryGetValue(cacheType, out path);
             if (false == result)
             {
                 // Unknown types complete at once with null.
                 callBack(null);
                 return;
             }

             bool cacheFlag = false;
             if (dicCacehFlag.ContainsKey(cacheType))
             {
                 cacheFlag = dicCacehFlag[cacheType];
             }
             
             // With the flag off, nothing is loaded and callBack is not called.
             if (cacheFlag)
             {

                 UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(path, delegate (GameObject prefab, object userData)
                 {
                     // The copy is moved to the origin and deactivated before it is stored. The
                     // store overwrites any object saved for the type while the load was pending.
                     objTemp = null != prefab ? GameObject.Instantiate(prefab) : null;
                     if (null != objTemp)
                     {
                         objTemp.transform.position = Vector3.zero;
                         objTemp.SetActive(false);
                         if (dicTypeGameObject.ContainsKey(cacheType))
                         {
                             dicTypeGameObject[cacheType] = objTemp;
                         }
                         else
                         {
                             dicTypeGameObject.Add(cacheType, objTemp);
                         }
                         callBack(objTemp);
                     }
                     else
                     {
                         D.LogError("Load3DBgSub objSub3d is null");
                         callBack(null);
                     }
                 }, null);
             }
         }
         else
         {//缓存过有存储在字典中
             callBack(objTemp);
         }
    }

    public GameObject GetCachePointMount()
    {
        if (null == mountPoint)
        {
            mountPoint = new GameObject("[GlobalMountPoint]");
            // Created lazily and kept across scene loads; Unity's null check recreates it if it
            // was destroyed.
            Object.DontDestroyOnLoad(mountPoint);
        }
        return mountPoint;
    }


    public void DestroyCacheObj(CacheType cacheType)
    {
        GameObject go = null;
        if (dicTypeGameObject.ContainsKey(cacheType))
        {
            go = dicTypeGameObject[cacheType];
            if (go != null )
            {
                Object.Destroy(go);
            }
            // The entry is removed even when its object is already gone.
            dicTypeGameObject.Remove(cacheType);
        }
    }

    public void SetCacheFlag(CacheType cacheType, bool bCacheFlag)
    {
        if (dicCacehFlag.ContainsKey(cacheType))
        {
            dicCacehFlag[cacheType] = bCacheFlag;
        }
        else
        {
            D.LogError("【SetSetCacheFlag 添加缓存标志不存在！");
        }
    }

    public bool GetChacheFlag(CacheType cacheType)
    {
        if (dicCacehFlag.ContainsKey(cacheType))
        {
            return dicCacehFlag[cacheType];
        }
        // Types not registered by Init report false.
        return false;
    }
}
