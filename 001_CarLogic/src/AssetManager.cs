/*
 * A singleton that loads a bundle's main asset through AssetBundleManager and caches it per bundle
 * path behind a WeakReference, so the cache itself does not keep assets alive. The
 * loadAssetFromAssetBundle coroutine must finish before tryGetAsset returns the asset. Entries
 * whose targets were collected are pruned once the dictionary has grown enough.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Asset manager
/// </summary>
public class AssetManager
{
    private static AssetManager instance;
    private class AssetData
    {
        /// <summary>
        /// Null until the first load, and dead once the asset has been collected.
        /// </summary>
        public WeakReference weakReferenceAssetData;
    }
    private Dictionary<string, AssetData> assetDataDictionary = new Dictionary<string, AssetData>();
    /// <summary>
    /// Pruning runs only when the count reaches this baseline plus 20. Starting from 32, the first
    /// pass is at 52, and after each pass the baseline becomes the surviving count.
    /// </summary>
    private static int lastAssetDataCount = 32;
    private List<string> removeKeyList = new List<string>();
    #region static method
    public static AssetManager getInstance()
    {
        if (instance == null)
        {
            instance = new AssetManager();
        }
        return instance;
    }
    #endregion

    public IEnumerator loadAssetFromAssetBundle(string bundlePath)
    {
        AssetData data = tryGetAssetData(bundlePath);
        if (data == null)
        {
            data = new AssetData();
            this.assetDataDictionary.Add(bundlePath, data);
            removeNullWeakReference();
        }

        // Reloads when the asset was never loaded or has since been collected.
        if (data.weakReferenceAssetData == null || !data.weakReferenceAssetData.IsAlive || data.weakReferenceAssetData.Target == null)
        {
            yield return BundleManagerBehaiour.getInstance().StartCoroutine(AssetBundleManager.getInstance().loadAssetBundle(bundlePath));

            AssetBundle bundle = AssetBundleManager.getInstance().tryGetAssetBundle(bundlePath);
            if (bundle == null)
            {
                D.LogError(string.Format("BundleManager: can not load bundle {0}.", bundlePath));
                yield break;
            }

            UnityEngine.Object asset = bundle.mainAsset;
            data.weakReferenceAssetData = new WeakReference(asset);

            // Each fresh load gives the bundle manager a chance to trim bundles over its size cap.
            AssetBundleManager.getInstance().reduceAssetBundles();
        }
    }

    public UnityEngine.Object tryGetAsset(string bundlePath)
    {
        AssetData data = tryGetAssetData(bundlePath);
        // Returns null when the asset is not loaded or has been collected.
        if (data != null && data.weakReferenceAssetData != null && data.weakReferenceAssetData.IsAlive && data.weakReferenceAssetData.Target != null)
        {
            return data.weakReferenceAssetData.Target as UnityEngine.Object;
        }
        return null;
    }
    
    private AssetData tryGetAssetData(string bundlePath)
    {
        AssetData data = null;
        assetDataDictionary.TryGetValue(bundlePath, out data);
        return data;
    }
    
    private void removeNullWeakReference()
    {
        if (this.assetDataDictionary.Count < lastAssetDataCount + 20)
        {
            return;
        }

        this.removeKeyList.Clear();
        foreach (KeyValuePair<string, AssetData> data in this.assetDataDictionary)
        {
            if (data.Value.weakReferenceAssetData == null || !data.Value.weakReferenceAssetData.IsAlive || data.Value.weakReferenceAssetData.Target == null)
            {
                this.removeKeyList.Add(data.Key);
            }
        }

        foreach (string key in this.removeKeyList)
        {
            this.assetDataDictionary.Remove(key);
        }
        lastAssetDataCount = assetDataDictionary.Count;
    }

    /// <summary>
    /// Bundles are unloaded first, then Unity's unreferenced assets, then an optional GC so that
    /// dead weak references show up for the prune, which still obeys the growth threshold.
    /// </summary>
    public void unloadUnuseResource(bool gcImmediately)
    {
        AssetBundleManager.getInstance().unloadAllAssetBundles();
        Resources.UnloadUnusedAssets();
        if (gcImmediately)
        {
            System.GC.Collect();
        }
        removeNullWeakReference();
    }
}
