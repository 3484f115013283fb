/*
 * A lazily created singleton that reads a JSON list of bundles, indexes each record by path and by
 * guid, and loads bundles from disk in coroutines hosted on BundleManagerBehaiour. Parent bundles
 * are loaded before the bundle that lists them. Loaded bundles are tracked with their byte size
 * and last-use time, and reduceAssetBundles unloads them once the running total reaches
 * maxAssetBundleSize. The loadAssetBundle coroutine must finish before tryGetAssetBundle can
 * return a bundle, and the bundle is returned only while it and every parent are still loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Asset bundle manager
/// </summary>
public class AssetBundleManager
{
    #region static method
    /// <summary>
    /// The first call runs init, which reads the dependency file synchronously.
    /// </summary>
    public static AssetBundleManager getInstance()
    {
        if (instance == null)
        {
            instance = new AssetBundleManager();
            instance.init();
        }
        return instance;
    }
    #endregion

    #region private type
    /// <summary>
    /// A null assetBundle means not loaded; lastUseTime and size are then 0.
    /// </summary>
    private class AssetBundleDataStruct
    {
        public BundleData1 bundleData;
        public float lastUseTime;
        public AssetBundle assetBundle = null;
        public long size;
    }

    private class AssetBundleData_Comparer : IComparer<AssetBundleDataStruct>
    {
        public int Compare(AssetBundleDataStruct data1, AssetBundleDataStruct data2)
        {
            // data2 is compared with data1, so the sort runs in descending lastUseTime order, most
            // recently used first.
            return Comparer<float>.Default.Compare(data2.lastUseTime, data1.lastUseTime);
        }
    }
    #endregion

    private static AssetBundleManager instance = null;
    /// <summary>
    /// Both dictionaries hold the same record objects, so load state set through one is seen
    /// through the other.
    /// </summary>
    private Dictionary<string, AssetBundleDataStruct> assetBundleDictionaryForGuid = new Dictionary<string, AssetBundleDataStruct>();
    private Dictionary<string, AssetBundleDataStruct> assetBundleDictionary = new Dictionary<string, AssetBundleDataStruct>();
    /// <summary>
    /// Holds the records that are currently loaded; currentAssetBundleSize is the sum of their
    /// sizes.
    /// </summary>
    private List<AssetBundleDataStruct> loadedAssetBundleList = new List<AssetBundleDataStruct>();
    private long currentAssetBundleSize = 0;

    /// <summary>
    /// 30 * 1024 * 1024 = 31,457,280 bytes.
    /// </summary>
    public long maxAssetBundleSize = 30 * 1024 * 1024; // 30M;

    /// <summary>
    /// A reused scratch list, so reduceAssetBundles can remove entries after iterating.
    /// </summary>
    private List<AssetBundleDataStruct> removeAssetBundleList = new List<AssetBundleDataStruct>();

    public void setMaxAssetBundleSize(long maxSize)
    {
        this.maxAssetBundleSize = maxSize;
    }

    /// <summary>
    /// Goes from path to record, then through the guid check, so a bundle whose parents have been
    /// unloaded is reported as missing.
    /// </summary>
    public AssetBundle tryGetAssetBundle(string path)
    {
        AssetBundleDataStruct bundleData = getAssetBundleData(path);
        if (bundleData == null)
        {
            return null;
        }

        bundleData = tryGetAssetBundleDataFromGuid(bundleData.bundleData.guid);
        if (bundleData != null && bundleData.assetBundle != null)
        {
            return bundleData.assetBundle;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Checks every parent recursively and returns null if any parent is not loaded. On success it
    /// refreshes lastUseTime on the bundle and on each parent checked.
    /// </summary>
    private AssetBundleDataStruct tryGetAssetBundleDataFromGuid(string guid)
    {
        AssetBundleDataStruct bundleData = getAssetBundleDataFromGuid(guid);
        if (bundleData == null || bundleData.assetBundle == null)
        {
            return null;
        }

        foreach (string parentGuid in bundleData.bundleData.parents)
        {
            AssetBundleDataStruct parentBundleData = tryGetAssetBundleDataFromGuid(parentGuid);
            if (parentBundleData == null || parentBundleData.assetBundle == null)
            {
                return null;
            }
        }
        bundleData.lastUseTime = Time.time;
        return bundleData;
    }

    /// <summary>
    /// Loads parents depth-first, waiting on each before loading the bundle itself. A parent guid
    /// with no record stops the load and leaves the bundle unloaded.
    /// </summary>
    private IEnumerator loadAssetBundleImplement(string path)
    {
        AssetBundleDataStruct assetBundleData = getAssetBundleData(path);
        if (assetBundleData == null)
        {
            yield break;
        }

        foreach (string parentGuid in assetBundleData.bundleData.parents)
        {
            AssetBundleDataStruct parentBundleData = getAssetBundleDataFromGuid(parentGuid);
            if (parentBundleData == null)
            {
                yield break;
            }

            yield return BundleManagerBehaiour.getInstance().StartCoroutine(loadAssetBundleImplement(parentBundleData.bundleData.bundlePath));
        }

        yield return BundleManagerBehaiour.getInstance().StartCoroutine(loadAssetBundle(assetBundleData));
    }

    public IEnumerator loadAssetBundle(string path)
    {
        yield return BundleManagerBehaiour.getInstance().StartCoroutine(loadAssetBundleImplement(path));
    }

    /// <summary>
    /// Unload(false) frees the bundle data but not assets already taken from it; the records are
    /// reset so later loads read from disk again.
    /// </summary>
    public void unloadAllAssetBundles()
    {
        foreach (AssetBundleDataStruct bundleData in loadedAssetBundleList)
        {
            bundleData.assetBundle.Unload(false);
            bundleData.lastUseTime = 0;
            bundleData.assetBundle = null;
            bundleData.size = 0;
        }
        loadedAssetBundleList.Clear();
        currentAssetBundleSize = 0;
    }

    /// <summary>
    /// Nothing happens below the cap. At or above it, the list is sorted most-recent first, and
    /// each loaded bundle is unloaded and reset, with its size taken off the total.
    /// </summary>
    public void reduceAssetBundles()
    {
        if (currentAssetBundleSize < maxAssetBundleSize)
        {
            return;
        }

        removeAssetBundleList.Clear();

        loadedAssetBundleList.Sort(new AssetBundleData_Comparer());
        foreach (AssetBundleDataStruct bundleData in loadedAssetBundleList)
        {
            currentAssetBundleSize -= bundleData.size;
            bundleData.assetBundle.Unload(false);
            bundleData.lastUseTime = 0;
            bundleData.assetBundle = null;
            bundleData.size = 0;

            removeAssetBundleList.Add(bundleData);
        }

        // Removal happens in a second pass because a List cannot be changed while a foreach runs
        // over it.
        foreach (AssetBundleDataStruct bundleData in removeAssetBundleList)
        {
            loadedAssetBundleList.Remove(bundleData);
        }
    }

    #region private method
    //得到所有文件夹里面的全部assetBundle包名
    private void init()
    {
        // Expects dependencies.txt in the streaming-assets folder, holding a JSON array of
        // BundleData1.
        string dependenciesFilePath = PathExtensions.Combine(GlobalConfig.RealStreamingAssetsPath, "dependencies.txt");
        TextReader tr = new StreamReader(dependenciesFilePath);
        if (tr == null)
        {
            D.LogError(string.Format("File {0} not existed.", dependenciesFilePath));
            return;
        }
        string content = tr.ReadToEnd();
        var data = JsonMapper.ToObject<List<BundleData1>>(content);
        tr.Close();

        foreach (var bundleData in data)
        {
            AssetBundleDataStruct assetBundleData = new AssetBundleDataStruct();
            assetBundleData.bundleData = bundleData;
            // The path is made absolute before it becomes the dictionary key, so callers must pass
            // the full path. A duplicate path or guid makes Dictionary.Add throw.
            assetBundleData.bundleData.bundlePath = PathExtensions.Combine(GlobalConfig.RealStreamingAssetsPath, assetBundleData.bundleData.bundlePath);
            assetBundleDictionary.Add(bundleData.bundlePath, assetBundleData);
            assetBundleDictionaryForGuid.Add(bundleData.guid, assetBundleData);
        }
    }

    private IEnumerator loadAssetBundle(AssetBundleDataStruct bundleData)
    {
        if (bundleData.assetBundle == null)
        {
            WWW www = new WWW("file://" + bundleData.bundleData.bundlePath);
            yield return www;
            if (www.error != null)
            {
                D.LogError(string.Format("BundleManager: load bundle {0} error {1}", bundleData.bundleData.bundlePath, www.error));
                yield break;
            }

            AssetBundle bundle = www.assetBundle;
            if (bundle == null)
            {
                D.LogError(string.Format("BundleManager: load bundle {0} error null bundle", bundleData.bundleData.bundlePath));
                yield break;
            }
            bundleData.assetBundle = bundle;
            bundleData.lastUseTime = Time.time;
            bundleData.size = www.size;
            loadedAssetBundleList.Add(bundleData);
            currentAssetBundleSize += bundleData.size;
        }
        bundleData.lastUseTime = Time.time;

        yield return null;
    }

    private AssetBundle createAssetBundle(string path)
    {
        // Reads the whole file and builds the bundle from memory, synchronously.
        byte[] data = File.ReadAllBytes(path);
        if (data == null)
        {
            return null;
        }

        return AssetBundle.LoadFromMemory(data);
    }

    private AssetBundleDataStruct getAssetBundleData(string path)
    {
        AssetBundleDataStruct bundleData = null;
        // Both lookups log an error and return null for an unknown key.
        bool result = assetBundleDictionary.TryGetValue(path, out bundleData);
        if (!result || bundleData == null)
        {
            D.LogError(string.Format("BundleManager: name {0} is not existed!", path));
            return null;
        }

        return bundleData;
    }

    private AssetBundleDataStruct getAssetBundleDataFromGuid(string guid)
    {
        AssetBundleDataStruct bundleData = null;
        bool result = assetBundleDictionaryForGuid.TryGetValue(guid, out bundleData);
        if (!result || bundleData == null)
        {
            D.LogError(string.Format("BundleManager: name {0} is not existed!", guid));
            return null;
        }

        return bundleData;
    }
    #endregion
}
