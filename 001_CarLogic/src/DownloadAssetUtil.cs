/*
 * Resolves a relative bundle path to a URL. It looks first in the extra download folder's file
 * list, then in the download folder's list, and otherwise, for asset bundles, falls back to the
 * packaged bundle URL. Both file lists are read from disk on first use and kept until ClearCache.
 * Each resolution is remembered per path in fileSortPathsKey, so a file that appears on disk after
 * the first lookup stays unseen until the caches are cleared.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DownloadAssetUtil
{
    private static List<string> fileSortPathsExt;
    /// <summary>
    /// 文件列表
    /// </summary>
    private static List<string> FileSortPathsExt
    {
        get
        {
            if (fileSortPathsExt == null)
            {
                fileSortPathsExt = new List<string>();
                List<string> list = FileTool.GetAllSubFilePaths(AssetPath.DownloadBundlePathExt);
                foreach (string path in list)
                {
                    // Entries are made relative by dropping the root and one separator: with a
                    // root of a/dl, a/dl/ui/main.assetbundle becomes ui/main.assetbundle.
                    string tempPath = path.Remove(0, AssetPath.DownloadBundlePathExt.Length + 1);
                    fileSortPathsExt.Add(tempPath);
                }
            }
            return fileSortPathsExt;
        }
    }
    private static List<string> fileSortPaths = null;
    /// <summary>
    /// 文件列表
    /// </summary>
    private static List<string> FileSortPaths
    {
        get
        {
            if (fileSortPaths == null)
            {
                fileSortPaths = new List<string>();
                List<string> list = FileTool.GetAllSubFilePaths(AssetPath.DownloadBundlePath);
                foreach( string path in list )
                {
                    // Same trimming as the extra list, against the download folder root.
                    string tempPath = path.Remove(0, AssetPath.DownloadBundlePath.Length + 1);
                    fileSortPaths.Add(tempPath);
                }
            }
            return fileSortPaths;
        }
    }

    /// <summary>
    /// Filled by LoadFileExtUtil.LoadLocalFileList with the packaged bundle list; ClearCache does
    /// not reset it.
    /// </summary>
    public static List<string> fileSortPathsLocal;

    public static List<string> FileSortPathsLocal
    {
        get { return fileSortPathsLocal; }
        set { fileSortPathsLocal = value; }
    }

    /// <summary>
    /// Resolution cache keyed by the raw filePath passed to getAssetsBundle; each value holds a tag
    /// (Ext, Download, Local or NotExist) at index 0 and the resolved URL or input path at index 1.
    /// </summary>
    private static Dictionary<string, List<string>> fileSortPathsKey;
    public static void ClearCache()
    {
        fileSortPaths = null;
        fileSortPathsExt = null;
        fileSortPathsKey = null;
    }

    public static void ClearFileSortPathsKey( string filePath )
    {
        // Adds the .assetbundle suffix before lookup, so abc and abc.assetbundle clear the same
        // entry; the file lists are left as they are.
        if (!filePath.EndsWith(".assetbundle"))
        {
            filePath += ".assetbundle";
        }

        if (fileSortPathsKey != null && fileSortPathsKey.ContainsKey(filePath))
        {
            fileSortPathsKey.Remove(filePath);
        }
    }

    /// <summary>
    /// 判断是否有此图集
    /// </summary>
    public static bool HasAssetsBundleAtlas(string filePath)
    {
        filePath = PathExtensions.Combine("MultLang/Audio", Path.GetFileNameWithoutExtension(filePath).ToLower());
        if (!filePath.EndsWith(".assetbundle"))
        {
            filePath += ".assetbundle";
        }
        return HasAssetsBundle(filePath);
    }
    /// <summary>
    /// 判断是否有此Prefab
    /// </summary>
    public static bool HasAssetsBundlePrefab(string filePath)
    {
        // The name is reduced to its lowercase file name without extension and joined with
        // MultLang/Prefab, so Ui/Shop.prefab is checked as MultLang/Prefab plus shop.assetbundle.
        filePath = PathExtensions.Combine("MultLang/Prefab", Path.GetFileNameWithoutExtension(filePath).ToLower());
        if (!filePath.EndsWith(".assetbundle"))
        {
            filePath += ".assetbundle";
        }
        return HasAssetsBundle(filePath);
    }
    /// <summary>
    /// 判断是否有此Audio
    /// </summary>
    public static bool HasAssetsBundleAudio(string filePath)
    {
        filePath = PathExtensions.Combine("MultLang/Audio", Path.GetFileNameWithoutExtension(filePath).ToLower());
        if (!filePath.EndsWith(".assetbundle"))
        {
            filePath += ".assetbundle";
        }
        return HasAssetsBundle(filePath);
    }
    /// <summary>
    /// 判断是否有此文件
    /// </summary>
    /// <param name="assetbundle">是否assetbundle文件</param>
    /// <param name="fullType">filePath 是否是已经拼接了url</param>
    public static bool HasAssetsBundle(string filePath, bool assetbundle = true, bool fullType = false)
    {
        // A full URL or disk path is cut down to a relative path by deleting every occurrence of
        // each known root URL and path, then one leading slash.
        if (fullType)
        {
            filePath = filePath.Replace(AssetUrl.DownloadBundleUrlExt, string.Empty);
            filePath = filePath.Replace(AssetUrl.DownloadBundleUrl, string.Empty);
            filePath = filePath.Replace(AssetUrl.PackageBundleUrl, string.Empty);
            filePath = filePath.Replace(AssetPath.DownloadBundlePathExt, string.Empty);
            filePath = filePath.Replace(AssetPath.DownloadBundlePath, string.Empty);
            filePath = filePath.Replace(AssetPath.PackageBundlePath, string.Empty);
            filePath = filePath.Replace(AssetUrl.StreamingAssetsUrl, string.Empty);
            if (filePath.StartsWith("/"))
            {
                filePath = filePath.Remove(0,1);
            }
        }
        
        string retPath = string.Empty;
        // With assetbundle true this is true for any path, since a path absent from both download
        // lists still resolves to the packaged bundle URL.
        if ( getAssetsBundle(filePath, assetbundle, out retPath) )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// 获得此文件真实地址
    /// </summary>
    /// <param name="assetbundle">是否assetbundle文件</param>
    public static bool getAssetsBundle(string filePath, bool assetbundle ,out string fuleFilePath)
    {
        // A freshly created cache is empty, so the lookup is only done in the else branch.
        if (fileSortPathsKey == null)
        {
            fileSortPathsKey = new Dictionary<string, List<string>>();
        }
        else if (fileSortPathsKey.ContainsKey(filePath))
        {
            // The cache key ignores the assetbundle flag, so whatever the first call for a path
            // decided is returned to later calls with a different flag.
            string tag = fileSortPathsKey[filePath][0];
            fuleFilePath = fileSortPathsKey[filePath][1];
            // Misses are cached as well, so a NotExist answer sticks until ClearFileSortPathsKey
            // or ClearCache removes it.
            if (tag.Equals("NotExist"))
            {
                return false;
            }
            return true;
        }

        // List entries are compared against the normalized path, while the cache key stays the raw
        // input.
        string fileName = PathExtensions.Normalize(filePath);
        // The extra download folder is searched first, so a file present in both lists resolves to
        // the extra URL.
        foreach ( string file in FileSortPathsExt )
        {
            if ( file == fileName )
            {
                fuleFilePath = PathExtensions.Combine( AssetUrl.DownloadBundleUrlExt , fileName);
                fileSortPathsKey[filePath] = new List<string> { "Ext", fuleFilePath };
                return true;
            }
        }
        foreach( string file in FileSortPaths )
        {
            if( file == fileName )
            {
				fuleFilePath = PathExtensions.Combine(AssetUrl.DownloadBundleUrl, fileName);
                fileSortPathsKey[filePath] = new List<string> { "Download", fuleFilePath };
                return true;
            }
        }
        // Not found on disk: asset bundles are taken to ship in the package, other files are
        // reported missing with their own path.
        if (assetbundle)
        {
			fuleFilePath = PathExtensions.Combine(AssetUrl.PackageBundleUrl, fileName);
            fileSortPathsKey[filePath] = new List<string> { "Local", fuleFilePath };
            return true;
        }
        fuleFilePath = filePath;
        fileSortPathsKey[filePath] = new List<string> { "NotExist", fuleFilePath };
        return false;
    }

    /// <summary>
    /// 获得此文件地址
    /// </summary>
    /// <param name="assetbundle">是否assetbundle文件</param>
    /// <param name="fullType">filePath 是否是已经拼接了url</param>
    public static string TryGetAssetsBundleUrl(string filePath, bool assetbundle = true, bool fullType = false)
    {
        // Same prefix stripping as HasAssetsBundle.
        if (fullType)
        {
            filePath = filePath.Replace(AssetUrl.DownloadBundleUrlExt, string.Empty);
            filePath = filePath.Replace(AssetUrl.DownloadBundleUrl, string.Empty);
            filePath = filePath.Replace(AssetUrl.PackageBundleUrl, string.Empty);
            filePath = filePath.Replace(AssetPath.DownloadBundlePathExt, string.Empty);
            filePath = filePath.Replace(AssetPath.DownloadBundlePath, string.Empty);
            filePath = filePath.Replace(AssetPath.PackageBundlePath, string.Empty);
            filePath = filePath.Replace(AssetUrl.StreamingAssetsUrl, string.Empty);
            if (filePath.StartsWith("/"))
            {
                filePath = filePath.Remove(0, 1);
            }
        }

        string retPath = string.Empty;
        if (getAssetsBundle(filePath, assetbundle, out retPath))
        {
            return retPath;
        }
        // getAssetsBundle sets retPath to the relative input path on a miss, so a missing file
        // returns that path, not null or empty.
        return retPath;
    }
}
