/*
 * Loads UI prefab asset bundles after first loading the shared base bundles (atlases, fonts,
 * images, icons) that each prefab lists in a JSON dependency table, and keeps a per-prefab count
 * on each base bundle so it can be unloaded once no prefab uses it. LoadUIDependenciesDataEx must
 * finish first, because every later lookup reads the two tables it fetches. AsyncLoadUIPrefab then
 * chains coroutines on the global view: StartLineUpLoadBundle, then StartAsyncLoadBaseAssets, then
 * StartAsyncLoadUIPrefab. Static dictionaries mark bundles in progress, so duplicate loads wait
 * and the global download indicator closes once both are empty. InstantiateUIPrefab and
 * DestroyUIPrefab raise and lower the counts held in ResConfigData.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using quicksdk.SimpleJSON;
using System.Collections.Generic;

public class TaskData
{
    public object Extra;
    public System.Action<TaskData, object> OnRunCall;
    public bool Doned = false;
}

public static class UIPrefabAssetBundleLoader
{
    /// <summary>
    /// Loaded base bundles keyed by base asset name; each entry records which prefabs depend on it
    /// and is removed once none do.
    /// </summary>
    public static Dictionary<string, ResConfigData > DependenceBundle = new Dictionary<string,ResConfigData>();
    /// <summary>
    /// Prefab names whose dependency entries BreakDependencie keeps even at a zero count, so their
    /// base bundles stay loaded; the same name can be added more than once.
    /// </summary>
    private static List<string> AlwaysThereList = new List<string>();
    /// <summary>
    /// Bundle file names (with .assetbundle) whose prefab load is in progress; entries are removed
    /// rather than set false, so Count &gt; 0 means a load is running.
    /// </summary>
    private static Dictionary<string, bool> _loadingBundles = new Dictionary<string, bool>();
    /// <summary>
    /// Same scheme as _loadingBundles, keyed by base asset name.
    /// </summary>
    private static Dictionary<string, bool> _loadingBaseBundles = new Dictionary<string, bool>();
    /// <summary>
    /// Per-prefab config with Name, Version, CRC and the Atlas, TTF, image and Icon arrays; null
    /// until LoadUIDependenciesDataEx finishes.
    /// </summary>
    private static JSONClass UIDependenciesData = null;
    /// <summary>
    /// Version and CRC per base asset name, read when building ResConfigData.
    /// </summary>
    private static JSONClass BaseAssetsData = null;
    /// <summary>
    /// Prefab bundles preloaded with preCacheLoadAsset, keyed by normalized prefab path; a failed
    /// preload stores null, and later requests then receive null.
    /// </summary>
    private static Dictionary<string, AssetBundle> mCacheAssetBundleDic = new Dictionary<string, AssetBundle>();


    public const string ASSET_PATH = "Path";
    public const string ASSET_NAME = "Name";
    public const string DEPENDENCES_ATLAS = "Atlas";
    public const string DEPENDENCES_TTF = "TTF";
    public const string DEPENDENCES_IMAGE = "image";
    public const string DEPENDENCES_PREFAB = "Prefab";
    public const string DEPENDENCES_ICON = "Icon";
    public const string UIPREFAB_CRC = "CRC";
    public const string UIPREFAB_VERSION = "Version";
    public const string UIPREFABBUILDER_PATH = "UIPrefab";
    public const string UIPREFABBUILDER_ICON = "Icon";
    public const string UIPREFABBUILDER_DOTANAME = "UIPrefab/UIPrefabDependencesData.txt";
    public const string BASEASSETS_DOTANAME = "UIPrefab/BaseAssetsData.txt";

#region//    ***********************************   加载  **********************************************
    public static void AsyncLoadUIPrefab(string Path, System.Action<GameObject, object> finishedCallback, object userData = null, bool AlwaysThere = false, bool preCacheLoadAsset = false)
    {
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            // The normalized path is the key for the config table, the cache and AlwaysThereList.
            string Name = GetFilePathNameForPath(Path);

            // Each ShowSimple here is matched by one DismissSimple on every path below, including
            // the cache hit and the missing-config case.
            Loading.ShowSimple(1, true);

            //caching is where we just preload some mdl and other resources
            //but we do not instantiate it now.
            if (!preCacheLoadAsset)
            {
                // A normal request is served from the precache without loading; the cached bundle
                // is not unloaded and the entry is kept, so repeated requests keep getting its
                // main asset.
                if (mCacheAssetBundleDic.ContainsKey(Name))
                {
                    Loading.DismissSimple();

                    if (null != finishedCallback)
                    {
                        AssetBundle Bundle = mCacheAssetBundleDic[Name];
                        if (Bundle != null)
                        {
                           finishedCallback(AddDestroyScript(GetMainAssetEx(Bundle) as GameObject, Name), userData);
                        }
                        else
                        {
                           finishedCallback(null, userData);
                        }
                    }
                    return;
                }
            }

            // A prefab whose config entry has empty text is treated as unconfigured, and the
            // caller receives null.
            if (null != UIDependenciesData && !string.IsNullOrEmpty(UIDependenciesData[Name].ToString()))
            {
                D.Log("Log LoadUIPrefab :" + Name);

                System.Action<AssetBundle, object> finished = (bundle,obj) =>
                {
                    // Only a successful load that has a main asset marks the prefab as permanent.
                    if (bundle != null && bundle.mainAsset != null && AlwaysThere)
                    {
                        AlwaysThereList.Add(Name);
                    }
                    // Precache path: the bundle stays loaded for later requests, and the caller
                    // gets its main asset without the destroy script.
                    if (preCacheLoadAsset)
                    {
                        if (bundle == null)
                        {
                            D.LogError("资源: " + Path + " 加载失败");
                        }
                        if (!mCacheAssetBundleDic.ContainsKey(Name))
                            mCacheAssetBundleDic.Add(Name, bundle);

                        GameObject go = GetMainAssetEx(bundle) as GameObject;

                        if (finishedCallback != null)
                        {
                            finishedCallback(go, userData);
                        }
                    }
                    else
                    {
                        if (finishedCallback != null)
                        {
                            if (bundle != null && bundle.name.IndexOf("3DBgMain") != -1)
                            {
                                D.LogError("you come in");
                            }
                            //内存对象仓库中清除该对象数据 , 因为已经被实例化一遍了，所以不使用该数据，进行清除
                            if (mCacheAssetBundleDic.ContainsKey(Name))
                            {
                                mCacheAssetBundleDic.Remove(Name);
                            }
                            finishedCallback(AddDestroyScript( GetMainAsset(bundle) as GameObject, Name), userData);
                        }
                    }

                    Loading.DismissSimple();
                };

                // The config node drives the whole chain; userData is carried through and handed
                // back in the callback.
                AsyncLoadAssetBundle(UIDependenciesData[Name], finished, userData);
                
            }
            else
            {
                D.LogError("加载预设体失败，预设体不存在依赖关系配置:" + Name);
                Loading.DismissSimple();
                if (null != finishedCallback)
                {
                    finishedCallback(null, userData);
                }
            }
        }
        else
        {
            if (null != finishedCallback)
            {
                finishedCallback(null, userData);
            }
        }
    }

    private static void AsyncLoadAssetBundle(JSONNode DependencieData, System.Action<AssetBundle, object> assetbundleLoaded, object userData, bool cache = false)
    {
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            Loading.ShowSimple(1, true);

            // The wrapper dismisses the second ShowSimple only after the caller's callback has
            // returned.
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(StartLineUpLoadBundle(DependencieData, (ab ,obj)=>{

                assetbundleLoaded(ab, obj);

                Loading.DismissSimple();
            }
            ,userData, cache));
        }
    }

    //把处理 依赖关系的协程 放入 队列中 等待执行
    private static IEnumerator StartLineUpLoadBundle(JSONNode DependencieData, System.Action<AssetBundle, object> assetbundleLoaded, object userData, bool cache = false)
    {
        // Example: the name "UI/Main" becomes "UI/Main.assetbundle", which is the key used in
        // _loadingBundles.
        string BundleName = (string)DependencieData[ASSET_NAME];
        if (!BundleName.EndsWith(".assetbundle"))
        {
            BundleName = BundleName + ".assetbundle";
        }

        // An earlier load of the same bundle runs to completion first; the condition is checked
        // again every frame.
        while (_loadingBundles.ContainsKey(BundleName) && _loadingBundles[BundleName])
            yield return null;

        // The download indicator opens only when nothing else is loading, so one indicator covers
        // a batch of overlapping loads; its size comes from FileConfig through the bundle key.
        if (!BaseBudleLoading() && !UIPrefabBudleLoading())
        {
            string key = FileConfig.GetAssetBundleKey(BundleName);
            string BundleSize = FileConfig.GetAssetBundleSize(key);

            Loading.ShowDownLoadsparent(BundleName, BundleSize.ToDouble(), LoadingKey.Global);
        }

        // Set before the chain starts, so a second request for this bundle waits at the loop
        // above; StartAsyncLoadUIPrefab removes it.
        _loadingBundles[BundleName] = true;
        
        //先加载 依赖资源 
        Singleton<GlobalDelegate>.Instance.View.StartCoroutine(StartAsyncLoadBaseAssets(DependencieData, () =>
        {
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(StartAsyncLoadUIPrefab(DependencieData, assetbundleLoaded, userData));
        }));
    }

    private static IEnumerator StartAsyncLoadBaseAssets(JSONNode DependencieData, System.Action EndCallBack)
    {
        // Dependencies load one at a time, in the order Atlas, TTF, image, Icon; yielding each
        // nested IEnumerator runs it to completion before the next one starts.
        for(int i=0;i<DependencieData[DEPENDENCES_ATLAS].AsArray.Count;i++)
        {
            string AtlasName = (string)DependencieData[DEPENDENCES_ATLAS].AsArray[i];

            yield return StartAsyncLoadBaseAssetsForTpye( AtlasName , BaseAssetType.Atlas , (string)DependencieData[ASSET_NAME]);
        }

        for (int i = 0; i < DependencieData[DEPENDENCES_TTF].AsArray.Count; i++)
        {
            string TTFName = (string)DependencieData[DEPENDENCES_TTF].AsArray[i];

            yield return StartAsyncLoadBaseAssetsForTpye( TTFName, BaseAssetType.TTF, (string)DependencieData[ASSET_NAME]);
        }

        for (int i = 0; i < DependencieData[DEPENDENCES_IMAGE].AsArray.Count; i++)
        {
            string ImageName = (string)DependencieData[DEPENDENCES_IMAGE].AsArray[i];

            yield return StartAsyncLoadBaseAssetsForTpye( ImageName, BaseAssetType.image, (string)DependencieData[ASSET_NAME]);
        }

        for (int i = 0; i < DependencieData[DEPENDENCES_ICON].AsArray.Count; i++)
        {
            string IconName = (string)DependencieData[DEPENDENCES_ICON].AsArray[i];

            yield return StartAsyncLoadBaseAssetsForTpye( IconName, BaseAssetType.Icon, (string)DependencieData[ASSET_NAME]);
        }

        // The check covers base loads started by other prefabs too, so a shared dependency that
        // another prefab began loading is finished before this prefab loads.
        while (BaseBudleLoading())
        {
            yield return null;
        }

        EndCallBack();
    }

    private static IEnumerator StartAsyncLoadBaseAssetsForTpye(string BaseAssetsName, BaseAssetType Type, string UIPrefabName)
    {
        // Per-name lock: two prefabs that share an atlas do not load it twice; the second waits,
        // then finds the atlas in DependenceBundle.
        while (_loadingBaseBundles.ContainsKey(BaseAssetsName) && _loadingBaseBundles[BaseAssetsName])
            yield return null;

        _loadingBaseBundles[BaseAssetsName] = true;

        // Version and CRC come from the base asset table; int.Parse and uint.Parse throw if those
        // fields are not numeric.
        if (null != BaseAssetsData && !string.IsNullOrEmpty(BaseAssetsData[BaseAssetsName].ToString()))
        {
            if (!DependenceBundle.ContainsKey(BaseAssetsName))
            {
                ResConfigData Data = new ResConfigData
                (
                    BaseAssetsName,
                    int.Parse(BaseAssetsData[BaseAssetsName][UIPREFAB_VERSION]),
                    uint.Parse(BaseAssetsData[BaseAssetsName][UIPREFAB_CRC]),
                    Type
                );

                // Local flag captured by the load callback; the loop below polls it every frame,
                // which turns the callback into a coroutine wait.
                bool _Loading = true;

                AssetBundleLoader.AsyncLoad(Data.BundlePath, (ab, ob) =>
                {
                    _Loading = false;
                    if (ab != null)
                    {
                        // Checked again inside the callback, in case the name was registered while
                        // this load ran.
                        if (!DependenceBundle.ContainsKey(BaseAssetsName))
                        {
                            Data.retBundle = ab as AssetBundle;
                            // Registers the prefab with count 0; the count rises only when
                            // InstantiateUIPrefab runs.
                            Data.BuildDependencie(UIPrefabName);
                            DependenceBundle.Add(BaseAssetsName, Data);
                        }
                        else
                        {
                            DependenceBundle[BaseAssetsName].BuildDependencie(UIPrefabName);
                        }
                    }
                    else
                    {
                        // A failed load leaves no entry, so the prefab continues without this
                        // dependency and a later request tries to load it again.
                        D.LogError(" 基础资源： " + BaseAssetsName + " 加载失败");
                    }
                }, null, false, Data.Vesrion, Data.Crc);

                while (_Loading)
                {
                    yield return null;
                }
            }
            else
            {
                DependenceBundle[BaseAssetsName].BuildDependencie(UIPrefabName);
            }
        }
        else
        {
            D.LogWarning(" 基础资源： " + BaseAssetsName + " 不存在 ToString()=" + (null != BaseAssetsData ? BaseAssetsData[BaseAssetsName].ToString() : "null"));
        }

        // The lock is released on every path, including the one for a missing config.
        _loadingBaseBundles.Remove(BaseAssetsName);

        if (!BaseBudleLoading() && !UIPrefabBudleLoading())
        {
            Loading.DismissDownLoadparent(LoadingKey.Global);
        }
    }

    private static IEnumerator StartAsyncLoadUIPrefab(JSONNode DependencieData, System.Action<AssetBundle, object> assetbundleLoaded, object userData, bool cache = false)
    {
        string BundleName = (string)DependencieData[ASSET_NAME];
        if (!BundleName.EndsWith(".assetbundle"))
        {
            BundleName = BundleName + ".assetbundle";
        }
        // Example: "UI/Main.assetbundle" is combined with UIPrefab and Prefab to form the prefab
        // bundle path.
        string BundlePath = PathExtensions.Combine(new string[] { UIPREFABBUILDER_PATH, DEPENDENCES_PREFAB, BundleName });

        AssetBundle retBundle = null;

        bool _Loading = true;

        AssetBundleLoader.AsyncLoad(BundlePath, (ab, ob) =>
        {
            _Loading = false;
            if (ab != null)
            {
                retBundle = ab as AssetBundle;
            }
            else
            {
                D.LogError(" UIPrefab加载失败： " + BundleName + " 加载失败");
            }

        }, null, false, int.Parse((string)DependencieData[UIPREFAB_VERSION]), uint.Parse((string)DependencieData[UIPREFAB_CRC]));

        while (_Loading)
        {
            yield return null;
        }

        // retBundle is null on failure, and the callback still runs with it; the try/catch keeps
        // an exception in caller code from stopping this coroutine, so the in-progress entry below
        // is still removed.
        if (null != assetbundleLoaded)
        {
            try
            {
                assetbundleLoaded(retBundle, userData);
            }
            catch (System.Exception e)
            {
                D.LogError(e.ToString());
            }

        }

        // Removing the entry lets queued requests for the same bundle proceed and lets
        // DependenceBundleClear stop waiting.
        _loadingBundles.Remove(BundleName);

        if (!BaseBudleLoading() && !UIPrefabBudleLoading())
        {
            Loading.DismissDownLoadparent(LoadingKey.Global);
        }
    }

    
#endregion



#region//    ***********************************   加载预设体资源依赖  **********************************************
    public static void LoadUIDependenciesDataEx(System.Action finished = null)
    {
        Debug.Log("=========LoadUIDependenciesDataEx=========");
        // 初始化加载UI预设体依赖文件
        Singleton<GlobalDelegate>.Instance.View.StartCoroutine(LoadUIDependenciesData((json)=>
        {
            UIDependenciesData = json;
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(LoadUIDependenciesData((json2)=>{
               BaseAssetsData = json2;
               if( null != finished ) finished();
            },
            BASEASSETS_DOTANAME));
        },
        UIPREFABBUILDER_DOTANAME));        
    }

    static IEnumerator LoadUIDependenciesData(System.Action<JSONClass> onFinish, string FileName)
    {
        Debug.Log("=========LoadUIDependenciesData========="+FileName);
        //解析Json文件
        //使用www类读取
        //写法和一般的操作www一样
        
        string configPath = string.Format(AssetUrl.PackageBundleUrl + "/{0}?v={1}", FileName, System.DateTime.UtcNow.ToFileTimeUtc().ToString());
        D.Log("LoadUIDependenciesData configPath: "+ configPath);

        WWW www = new WWW(configPath);
        //yield return 关键字是表示阻塞直到下载完成

        yield return www;

        if (  (null == www) || (null == www.bytes) )
        {
            D.LogError("读取配置表异常" + configPath);
        }
        else
        {
            // An error is only logged; the code still goes on to check and parse whatever text
            // came back.
            if (!string.IsNullOrEmpty(www.error))
            {
                //读取错误
                D.LogError("读取配置表错误" + configPath);
            }

            if (string.IsNullOrEmpty(www.text))
            {
                string msg = string.Format("配置表内容为空:{0}", FileName);
                D.LogError("读取文件[{0}]内容为空！！！！,你可能用xlsx打开了这个文件，被xlsx锁定了！！！", configPath);
            }
            else
            {
                Debug.Log("=========LoadUIDependenciesData=========www.text = " + www.text);

                JSONNode retJson = JSONNode.Parse(www.text);

                if( null != onFinish )
                    onFinish(retJson.AsObject);
            }
        }

        www.Dispose();
        www = null;        
    }
    #endregion

    /// <summary>
    /// Tags the returned object with the prefab's config name; an existing UIPrefabBundleDestroy is
    /// reused and only its name is replaced, and null passes straight through.
    /// </summary>
    private static GameObject AddDestroyScript(GameObject go, string BundleName)
    {
        if (go == null)
        {
            return null;
        }
        if (null == go.GetComponent<UIPrefabBundleDestroy>())
        {
            go.AddComponent<UIPrefabBundleDestroy>().SetBundleName(BundleName);
        }
        else
        {
            go.GetComponent<UIPrefabBundleDestroy>().SetBundleName(BundleName);
        }
        return go;
    }

    private static bool UIPrefabBudleLoading()
    {
        if (_loadingBundles.Count > 0)
        {
            return true;
        }
        return false;
    }

    private static bool BaseBudleLoading()
    {
        if (_loadingBaseBundles.Count > 0)
        {
            return true;
        }
        return false;
    }

#region//    ***********************************   销毁  **********************************************
    public static void DestroyUIPrefab( string PrefabName )
    {
        if (null != Singleton<GlobalDelegate>.Instance.View )
        {
            // Nothing is released when there is no global view.
            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(DependenceBundleClear( PrefabName ) );
        }
    }

    private static IEnumerator DependenceBundleClear ( string PrefabName )
    {
        // Waits in 0.05-second steps until no prefab load is running, so counts are not lowered
        // while a load is still registering dependencies.
        while(UIPrefabBudleLoading())
        {
            yield return new WaitForSeconds(0.05f);
        }

        // Example: prefab "A" uses atlas "X". Loading A gives X the entry A: 0, and instantiating
        // A raises it to 1. Destroying A drops it to 0 and removes A unless A is in
        // AlwaysThereList; with no dependents left, X is unloaded and dropped.
        if (!string.IsNullOrEmpty(UIDependenciesData[PrefabName].ToString()))
        {
            JSONNode UIPrefabData = UIDependenciesData[PrefabName];

            // Only dependencies present in DependenceBundle are touched; names that failed to load
            // are skipped.
            for (int i = 0; i < UIPrefabData[DEPENDENCES_ATLAS].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_ATLAS].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].BreakDependencie(PrefabName);
                    _DependenceBundleClear(DependenceBundleName);
                }
            }

            for (int i = 0; i < UIPrefabData[DEPENDENCES_TTF].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_TTF].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].BreakDependencie(PrefabName);
                    _DependenceBundleClear(DependenceBundleName);
                }
            }

            for (int i = 0; i < UIPrefabData[DEPENDENCES_IMAGE].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_IMAGE].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].BreakDependencie(PrefabName);
                    _DependenceBundleClear(DependenceBundleName);
                }
            }

            for (int i = 0; i < UIPrefabData[DEPENDENCES_ICON].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_ICON].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].BreakDependencie(PrefabName);
                    _DependenceBundleClear(DependenceBundleName);
                }
            }
        }
    }

    private static void _DependenceBundleClear(string DependenceBundleName)
    {
        // ResConfigData.Unload calls Unload(true), which also destroys objects loaded from the
        // bundle, so it runs only when no prefab entry remains.
        if (DependenceBundle[DependenceBundleName].NeddUnload())
        {
            DependenceBundle[DependenceBundleName].Unload();
            DependenceBundle[DependenceBundleName] = null;
            DependenceBundle.Remove(DependenceBundleName);
        }
    }
#endregion



#region//    ***********************************   实例化  **********************************************
    /// <summary>
    /// Raises each loaded dependency's count for this prefab, one step per call; a prefab that
    /// BuildDependencie never registered is logged as an error instead.
    /// </summary>
    public static void InstantiateUIPrefab(string PrefabName)
    {
        if ("ResPublicUI/Prefabs/UIRoot" == PrefabName)
        {
            D.Log("----------------- : " + PrefabName);
        }

        if (!string.IsNullOrEmpty(UIDependenciesData[PrefabName].ToString()))
        {
            JSONNode UIPrefabData = UIDependenciesData[PrefabName];

            for (int i = 0; i < UIPrefabData[DEPENDENCES_ATLAS].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_ATLAS].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].PlusDependencie(PrefabName);
                }
            }

            for (int i = 0; i < UIPrefabData[DEPENDENCES_TTF].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_TTF].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].PlusDependencie(PrefabName);
                }
            }

            for (int i = 0; i < UIPrefabData[DEPENDENCES_IMAGE].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_IMAGE].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].PlusDependencie(PrefabName);
                }
            }

            for (int i = 0; i < UIPrefabData[DEPENDENCES_ICON].AsArray.Count; i++)
            {
                string DependenceBundleName = (string)UIPrefabData[DEPENDENCES_ICON].AsArray[i];

                if (DependenceBundle.ContainsKey(DependenceBundleName))
                {
                    DependenceBundle[DependenceBundleName].PlusDependencie(PrefabName);
                }
            }
        }
    }
#endregion

    /// <summary>
    /// Returns the main asset and then calls Unload(false), which frees the bundle but keeps the
    /// already-loaded asset usable; the bundle cannot be read again afterwards.
    /// </summary>
    private static Object GetMainAsset(AssetBundle bundle)
    {
        Object mainAssetObj = null;
        if (null != bundle)
        {
            mainAssetObj = bundle.mainAsset;

            bundle.Unload(false);
            bundle = null;
        }

        return mainAssetObj;
    }

    /// <summary>
    /// Unlike GetMainAsset, this leaves the bundle loaded, which the precache depends on.
    /// </summary>
    private static Object GetMainAssetEx(AssetBundle bundle)
    {
        if (bundle != null)
        {
            return bundle.mainAsset;
        }

        return null;
    }

    private static AssetBundle ContainsAssetBundle(string Name)
    {
        if (DependenceBundle.ContainsKey(Name))
        {
            return DependenceBundle[Name].retBundle;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Example: "\Assets\RawResources\UI\Main" becomes "/Assets/RawResources/UI/Main" and loses the
    /// leading slash. Splitting after "Assets/" leaves "RawResources/UI/Main", and splitting after
    /// "RawResources/" leaves "UI/Main". A path with neither marker returns with slashes normalized
    /// and any leading slash removed.
    /// </summary>
    private static string GetFilePathNameForPath(string Path)
    {
        string ResPath = Path.Replace("\\", "/");

        if (ResPath.IndexOf('/') == 0)
        {
            ResPath = ResPath.Remove(0, 1);
        }

        string[] TempSplit = ResPath.Split(new string[] { "Assets/" }, System.StringSplitOptions.None);

        // When "Assets/" appears more than once, only the text between its first and second
        // occurrence is kept.
        if (TempSplit.Length > 1)
        {
            ResPath = TempSplit[1];

            TempSplit = ResPath.Split(new string[] { "RawResources/" }, System.StringSplitOptions.None);

            if (TempSplit.Length > 1)
            {
                return TempSplit[1];
            }
            else
            {
                return TempSplit[0];
            }

        }
        else
        {
            ResPath = TempSplit[0];
            TempSplit = ResPath.Split(new string[] { "RawResources/" }, System.StringSplitOptions.None);

            if (TempSplit.Length > 1)
            {
                return TempSplit[1];
            }
            else
            {
                return TempSplit[0];
            }
        }
    }

    /// <summary>
    /// Example: "x/UIPrefab/Atlas/Common.assetbundle" leaves "Atlas/Common.assetbundle", then drops
    /// "Atlas/" and cuts at the first dot to give "Common". Icon bundles sit under Icon/ with no
    /// UIPrefab prefix, so they reach the GetFileNameWithoutExtension fallback.
    /// </summary>
    private static string GetFilePathNameForBundlePath(string Path)
    {
        string ResPath = Path.Replace("\\", "/");

        string[] TempSplit = ResPath.Split(new string[] { "UIPrefab/" }, System.StringSplitOptions.None);

        if (TempSplit.Length > 1)
        {
            ResPath = TempSplit[1];
            if (ResPath.StartsWith("Atlas/"))
            {
                ResPath = ResPath.Remove(0, DEPENDENCES_ATLAS.Length + 1);
                // Cutting at the first dot means a name that contains a dot loses everything after
                // it.
                return ResPath.Split(new char[]{'.'})[0];
            }
            else if (ResPath.StartsWith("image/"))
            {
                ResPath = ResPath.Remove(0, DEPENDENCES_IMAGE.Length + 1);
                return ResPath.Split(new char[] { '.' })[0];
            }
            else if (ResPath.StartsWith("Prefab/"))
            {
                ResPath = ResPath.Remove(0, DEPENDENCES_PREFAB.Length + 1);
                return ResPath.Split(new char[] { '.' })[0];
            }
            else if (ResPath.StartsWith("TTF/"))
            {
                ResPath = ResPath.Remove(0, DEPENDENCES_TTF.Length + 1 );
                return ResPath.Split(new char[] { '.' })[0];
            }
        }

        return System.IO.Path.GetFileNameWithoutExtension(Path);
    }

#region//    ***********************************   资源依赖  对外接口 **********************************************
    /// <summary>
    /// Maps a bundle path to its base asset name and returns that base bundle, or null when none is
    /// registered.
    /// </summary>
    public static AssetBundle DependenceBundleContainsBundle(string BundlePath)
    {
        string ABName = GetFilePathNameForBundlePath(BundlePath);

        return ContainsAssetBundle( ABName );
    }

    /// <summary>
    /// Matches by prefab name, the same key ResConfigData uses for its dependents.
    /// </summary>
    public static bool BundleAlwaysThere( string BundleName )
    {
        return AlwaysThereList.Contains(BundleName);
    }

#endregion
}

/// <summary>
/// Holds one base bundle with its version and CRC, plus a count for each dependent prefab name; the
/// bundle is unloaded only once that map is empty.
/// </summary>
public class ResConfigData
{
    private string ResName;
    private BaseAssetType Type;
    public int Vesrion;
    public uint Crc;
    /// <summary>
    /// Maps prefab name to instance count; an entry at 0 means the prefab is registered but not yet
    /// instantiated.
    /// </summary>
    private Dictionary <string , int > DependencieDic;
    public AssetBundle retBundle;

    public ResConfigData ( string ResName, int Vesrion ,  uint crc, BaseAssetType Type )
    {
        this.ResName = ResName;
        this.Vesrion = Vesrion;
        this.Type = Type;
        this.Crc = crc;
        this.DependencieDic = new Dictionary<string, int>();
    }

    public string BundleName
    {
        get
        {
            return ResName + ".assetbundle";
        }
    }

    /// <summary>
    /// Example: an Atlas named "Common" gives UIPrefab, Atlas and "Common.assetbundle" combined.
    /// Icon combines Icon with the bundle name and no UIPrefab prefix. None or any other value logs
    /// an error and returns null.
    /// </summary>
    public string BundlePath
    {
        get
        {
            string RetPath = null;

            switch (Type)
            {
                case BaseAssetType.Atlas:
                    RetPath = PathExtensions.Combine(new string[] { UIPrefabAssetBundleLoader.UIPREFABBUILDER_PATH, UIPrefabAssetBundleLoader.DEPENDENCES_ATLAS, BundleName });
                    break;
                case BaseAssetType.TTF:
                    RetPath = PathExtensions.Combine(new string[] { UIPrefabAssetBundleLoader.UIPREFABBUILDER_PATH, UIPrefabAssetBundleLoader.DEPENDENCES_TTF, BundleName });
                    break;
                case BaseAssetType.image:
                    RetPath = PathExtensions.Combine(new string[] { UIPrefabAssetBundleLoader.UIPREFABBUILDER_PATH, UIPrefabAssetBundleLoader.DEPENDENCES_IMAGE, BundleName });
                    break;
                case BaseAssetType.Icon:
                    RetPath = PathExtensions.Combine(new string[] { UIPrefabAssetBundleLoader.UIPREFABBUILDER_ICON, BundleName });
                    break;
                default:
                    D.LogError("基础资源的类型有误 : " + ResName);
                    return null;
            }

            return RetPath;
        }
    }

    public void Unload()
    {
        // Repeats the NeddUnload check, so a direct call cannot unload a bundle that a prefab
        // still uses.
        if (DependencieDic.Count > 0)
        {
            return;
        }
        if (retBundle)
        {
            // Passing true also destroys every object loaded from this bundle.
            retBundle.Unload(true);

        }
    }

    public bool NeddUnload()
    {
        if (DependencieDic.Count > 0)
        {
            return false;
        }

        return true;
    }

    public void PlusDependencie(string BundleName)
    {
        // Only existing entries are incremented; an unregistered prefab gets an error log and no
        // entry.
        if (DependencieDic.ContainsKey(BundleName))
        {
            DependencieDic[BundleName]++;
        }
        else
        {
            D.LogError("依赖资源的依赖关系出错 :" + BundleName);
        }
    }

    public void BuildDependencie(string BundleName)
    {
        // A repeated load of the same prefab keeps its existing count instead of resetting it.
        if (!DependencieDic.ContainsKey(BundleName))
        {
            DependencieDic.Add(BundleName , 0 );
        }
    }

    public void BreakDependencie(string BundleName)
    {
        if (DependencieDic.ContainsKey(BundleName))
        {
            // A destroy without a matching instantiate takes the count from 0 to -1, which also
            // removes the entry.
            DependencieDic[BundleName]--;

            //TIPS: 如果 这是我们永久性生成的UI预设体所需要的材质球 我们需要保留一份在内存中 永远不进行Unload();
            if (DependencieDic[BundleName] <= 0 && !UIPrefabAssetBundleLoader.BundleAlwaysThere(BundleName) )
            {
                DependencieDic.Remove(BundleName);
            }
        }
    }

}

/// <summary>
/// Chooses the folder in ResConfigData.BundlePath; None is the default and has no folder.
/// </summary>
public enum BaseAssetType
{
    None = 0,
    Atlas,
    TTF,
    image,
    Icon,
}
