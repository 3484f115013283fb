/*
 * Loads asset bundles on a coroutine hosted by the global view object and hands each result to a
 * callback with the bundle, or null, and the caller's user data. The public entry points first
 * make sure the path ends in ".assetbundle" and resolve it to a URL through GetBundleUrl. They
 * then start StartAsyncLoad; when there is no view, the callback gets null at once. StartAsyncLoad
 * allows one load per URL at a time through _loadingBundles. It prefers a bundle already held as a
 * UI dependency, then the static bundle cache, and otherwise fetches the bundle with WWW and
 * writes its bytes to a local file when none exists yet. The cache is used when UseBundleCache is
 * set or when a call asks for it, and ClearBundleCache unloads everything in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using System.IO;

public static class AssetBundleLoader
{
    /// <summary>
    /// Per-URL flag for a load in progress. StartAsyncLoad waits while the entry is true and
    /// removes the entry when it ends, whether the load succeeded or failed.
    /// </summary>
    private static Dictionary<string, bool> _loadingBundles = new Dictionary<string, bool>();

    /// <summary>
    /// Global switch. When true, every load stores and reuses bundles in _assetBundleCache whatever
    /// its own cache argument says, and GetMainAsset stops unloading bundles after taking their
    /// main asset.
    /// </summary>
    private static bool _useBundleCache = false;
    public static bool UseBundleCache
    {
        get { return _useBundleCache; }
        set { _useBundleCache = value; }
    }

    /// <summary>
    /// Keyed by the resolved bundle URL, not by the relative path. An entry can hold null when a
    /// load failed while caching was on.
    /// </summary>
    private static Dictionary<string, AssetBundle> _assetBundleCache = new Dictionary<string, AssetBundle>();
    /// <summary>
	/// 删除所有缓存的AssetBundle
	/// </summary>
	public static void ClearBundleCache()
	{
		// Null entries, left by failed loads, are skipped. Unload(true) also destroys objects
		// already taken from each bundle, so nothing obtained from a cached bundle may be used
		// after this call.
		List<AssetBundle> abs = _assetBundleCache.Values.ToList();
		for (int i = 0; i < abs.Count; ++i)
		{
			if( null != abs[ i ] )
			{
				abs[ i ].Unload( true );
			}
		}
		
		_assetBundleCache.Clear();
	}

    /// <summary>
    /// 异步加载AssetBundle(适用于动态资源加载,可缓存)
    /// </summary>
    /// <param name="path">Bundle的相对路径 AssetBundle分发目录设为相对目录根目录。例如="art/123.pkg"</param>
    /// <param name="finishedCallback">Bundle加载完成回调</param>
    /// <param name="userData">传递参数</param>
    public static void AsyncLoad(string path, Action<AssetBundle, object> finishedCallback, object userData = null, bool cache = false, int Version = -1, uint crc = 0)
    {
        // A nonzero crc is only logged here and passed on unchanged.
        if (crc != 0)
        {
            D.Log("crc");
        }
        // The view is the MonoBehaviour that runs the coroutine. Without it no load can start, so
        // the callback is called synchronously with a null bundle.
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            // The wrapper is never null, so the loader can call it without a check even when
            // finishedCallback is null.
            Action<AssetBundle, object> callback = (bundle, obj) =>
            {
                if (finishedCallback != null)
                    finishedCallback(bundle, obj);
            };

            AsyncLoadAssetBundle(path, callback, userData, cache, Version, crc);
        }
        else if (finishedCallback != null)
        {
            finishedCallback(null, userData);
        }
    }


    /// <summary>
    /// Loads a bundle without asking for caching and passes its main asset, cast to T, to the
    /// callback; the cast gives null when the type does not match. When the loaded bundle is the
    /// same instance held as a UI dependency bundle, the main asset is read directly so that shared
    /// bundle stays loaded. Otherwise GetMainAsset reads it and unloads the bundle unless
    /// UseBundleCache is set.
    /// </summary>
    public static void AsyncLoadMainAsset<T>(string path, Action<T, object> finishedCallback, object userData = null) where T : UnityEngine.Object
    {

        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            Action<AssetBundle, object> callback = (bundle, obj) =>
            {
                if (finishedCallback != null)
                {
                    // Re-applies the extension so the URL compared below is the one StartAsyncLoad
                    // loaded; for example "ui/car" becomes "ui/car.assetbundle".
                    var bundlePath = path.EndsWith(".assetbundle") ? path : path + ".assetbundle";
                    if (null != bundle && UIPrefabAssetBundleLoader.DependenceBundleContainsBundle(GetBundleUrl(bundlePath)) == bundle)
                        finishedCallback(bundle.mainAsset as T, userData);
                    else
                        finishedCallback(GetMainAsset(bundle) as T, userData);
                }
            };
            // cache: false keeps this bundle out of _assetBundleCache only while UseBundleCache is
            // off.
            AsyncLoadAssetBundle(path, callback, userData, cache : false);
        }
        else if (finishedCallback != null)
        {
            finishedCallback(null, userData);
        }
    }

    /// <summary>
    /// 异步加载AssetBundle(适用于动态资源加载,可缓存)
    /// </summary>
    /// <param name="path">Bundle的相对路径 AssetBundle分发目录设为相对目录根目录。例如="art/123.assetbundle"</param>
    /// <param name="assetbundleLoaded">Bundle加载完成回调</param>
    /// <param name="userData">传递参数</param>
    /// <param name="cache">是否在本地缓存bundle</param>
    /// <param name="Version">服务器上的AssetBundle版本，用于下载</param>
    private static void AsyncLoadAssetBundle(string path, Action<AssetBundle, object> assetbundleLoaded, object userData, bool cache = false, int Version = -1 ,uint crc = 0)
    {
        // "art/123" and "art/123.assetbundle" therefore resolve to the same URL and share one
        // loading flag and one cache entry.
        if (!path.EndsWith(".assetbundle"))
            path += ".assetbundle";
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            var bundleUrl = GetBundleUrl(path);
            // An empty URL means GetBundleUrl found no bundle for the path. The error is logged
            // and the callback is not invoked at all.
            if (string.IsNullOrEmpty(bundleUrl))
            {
                D.LogError("path[{0}] not find", path);
            }
            else
            {
                Singleton<GlobalDelegate>.Instance.View.StartCoroutine(StartAsyncLoad(bundleUrl, assetbundleLoaded, userData, cache, Version,crc));
            }
        }
    }

    /// <summary>
    /// 开始异步加载的协程
    /// </summary>
    private static IEnumerator StartAsyncLoad(String bundleUrl, Action<AssetBundle, object> assetbundleLoaded, object userData, bool cache = false, int Version = -1, uint crc = 0)
    {
        // Polls once per frame until the coroutine already loading this URL removes its entry.
        // With caching on, the waiting request then finds that result in _assetBundleCache instead
        // of downloading again.
        while (_loadingBundles.ContainsKey(bundleUrl) && _loadingBundles[bundleUrl])
        {
            yield return null;
        }

        TestRecordAssetBundleList.AddAssetBundle(bundleUrl);

        // 标记该资源正在加载
        // 防止由于资源较大，下载回收时间较长的情况下，同时获取两次的情况
        // 等待资源加载完成后，再获取资源
        _loadingBundles[bundleUrl] = true;
        AssetBundle retBundle = null;
        // A bundle already loaded as a UI prefab dependency is reused as is; it is neither fetched
        // again nor written to disk.
        if (UIPrefabAssetBundleLoader.DependenceBundleContainsBundle(bundleUrl) != null)
        {
            retBundle = UIPrefabAssetBundleLoader.DependenceBundleContainsBundle(bundleUrl);
        }
        else
        {
            bool fromCache = false;
            if (_useBundleCache || cache)
            {
                // A null cache entry, left by an earlier failed load, counts as a miss and leads
                // to a fresh download.
                if (_assetBundleCache.ContainsKey(bundleUrl) && null != _assetBundleCache[bundleUrl])
                {
                    retBundle = _assetBundleCache[bundleUrl];
                    fromCache = true;
                }
            }

            if (!fromCache)
            {
                string tempBundleUrl = FileTool.GetReadAssetUrl(bundleUrl);

                D.Log("tempBundleUrl: " + tempBundleUrl);

                var www = new WWW(tempBundleUrl);
                yield return www;

                if (www.isDone)
                {
                    // On success the bundle is taken from the request and the downloaded bytes are
                    // saved to the local write path. A file that already exists there is left
                    // untouched.
                    if (string.IsNullOrEmpty(www.error))
                    {
                        retBundle = www.assetBundle;

                        byte[] bytes = www.bytes;
                        int byteLength = bytes.Length;
                        Stream sw;
                        var filePath = FileTool.GetWriteFilePath(bundleUrl);
                        if (!string.IsNullOrEmpty(filePath) 
                            && !File.Exists(filePath))
                        {
                            FileTool.CreateDirectoryIfNoExists(filePath);
                            FileInfo fileInfo = new FileInfo(filePath);
                            if (!fileInfo.Exists)
                            {
                                sw = null;
                                // Write errors are logged and swallowed, so the bundle is still
                                // delivered when saving it fails. The finally block disposes the
                                // stream if Create or Write threw before Close.
                                try
                                {
                                    sw = fileInfo.Create();
                                    sw.Write(bytes, 0, byteLength);
                                    sw.Close();
                                }
                                catch (Exception e)
                                {
                                    D.LogError(e.ToString());
                                }
                                finally
                                {
                                    if (sw != null)
                                        sw.Dispose();
                                    sw = null;
                                }
                            }

                            fileInfo = null;
                        }
                    }
                    else
                    {
                        // On failure retBundle stays null, the URL and error are logged and the
                        // error is shown as a toast; the callback below still runs, with null.
                        var err = www.error;
                        D.LogError("bundleUrl:" + tempBundleUrl + " " + err);
                        if (!string.IsNullOrEmpty(err))
                        {
                            Toast.Error(err);
                        }
                    }
                    www.Dispose();
                    www = null;
                }
                else
                {
                    D.LogError("资源加载失败");
                }
            }
        }

        // Callback exceptions are caught so that the flag removal below always runs. Without that,
        // the URL would stay marked as loading and every later request for it would wait forever.
        if (assetbundleLoaded != null)
        {
            try
            {
                assetbundleLoaded(retBundle, userData);
            }
            catch (Exception e)
            {
                D.LogError(e.ToString());
            }
        }

        // Stores the result after the callback, including null after a failure, which the cache
        // lookup above treats as a miss.
        if (_useBundleCache || cache)
            _assetBundleCache[bundleUrl] = retBundle;

        retBundle = null;

        // 加载或者获取失败也要把加载标记设为false
        _loadingBundles.Remove(bundleUrl);
    }

    /// <summary>
    /// 获取Url
    /// </summary>
    /// <param name="relativePath"></param>
    /// <returns>返回一个 资源的全路径 或者 WWW.text能读取这个资源的路径，如果没找到资源或者资源无AB包，就返回空字符串</returns>
    public static string GetBundleUrl(string relativePath)
    {
        // Stays empty unless DownloadAssetUtil reports a bundle for the path. The result is logged
        // only in the editor or when the debug log switch is on.
        string rst = String.Empty;
        if (DownloadAssetUtil.HasAssetsBundle(relativePath, true))
        {
            rst = DownloadAssetUtil.TryGetAssetsBundleUrl(relativePath, true);
        }

        if (EnvUtil.IsEditor() || DebugInfo.Instance.getOpenLog())
        {
            D.Log(string.Format("OUT AssetBundleLoader.GetBundleUrl:{0}", rst));
        }
        return rst;
    }

    /// <summary>
    /// Returns null for a null bundle. With the global cache off, the bundle is unloaded with
    /// Unload(false), which keeps the returned main asset alive but releases the bundle, so it
    /// cannot be read again.
    /// </summary>
    private static UnityEngine.Object GetMainAsset(AssetBundle bundle)
    {
        UnityEngine.Object asset = null;
        if (null != bundle)
        {
            asset = bundle.mainAsset;
            if (!_useBundleCache)
            {
                bundle.Unload(false);
            }
        }
        return asset;
    }

}
