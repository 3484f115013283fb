/*
 * Computes the file-system locations and base strings for asset bundles and settings on each
 * platform. The internal, persistent and cache directories are resolved lazily and cached in
 * static fields. Download paths are built on persistentDataPath plus VERSION_NAME. Platform checks
 * decide whether bundles come from the CDN format string in GameSetting or from local folders.
 * VERSION_NAME must be assigned before anything that reads DownloadBundlePath is used.
 */
using System;
using System.IO;
using UnityEngine;

public static class AssetPath
{
    public const string ASSETBUNDLE_LOCAL = "AssetBundles";
    public const string ARTRESOURCES_LOCAL = "ArtResources";
    public const string UIATLAS_LOCAL = "Atlas";
    


    #region 变化配置

    /// <summary>
    /// Assigned at runtime; DownloadBundlePath throws while this is null or empty.
    /// </summary>
    public static string VERSION_NAME;        // 当前程序版本, 在资源下载时需要

    #endregion

    #region 固定配置


    public const string ASSETBUNDLE_DIR = "Assetbundles";
    public const string ASSETBUNDLE_DIREXT = "AssetbundlesExt";
    public const string SETTING_DIR = "Settings";

    // 2017/3/24 增加
    public const string BUNDLE_MD5_NAME = "res.md5";
    public const string SETTING_MD5_NAME = "MD5File.txt";
    public const string ASSETBUNDLE_EXT = ".assetbundle";

    #endregion

    /// <summary>
    /// 是否使用内存储目录写读取, 如果下载完成后始终无法读取
    /// 就把这个改为 true
    /// </summary>
    public static bool UseInternal;

    #region 基础路径

    private static string iDataPath = null;

    /// <summary>
    /// 内存储路径
    /// </summary>
    public static string internalDataPath {
        get {
            // Only a non-empty answer from AndroidPlugins counts as cached, so an empty answer
            // makes the next access ask the plugin again.
            if (!string.IsNullOrEmpty(iDataPath)) {
                return iDataPath;
            }
            iDataPath = AndroidPlugins.GetInternalDataPath();
            UnityEngine.Debug.Log(string.Format("安卓返回可读写目录: {0}", iDataPath));
            return iDataPath;
        }
    }    


    private static string pDataPath = null;

    /// <summary>
    /// 可读写目录
    /// </summary>
    public static string persistentDataPath
    {
        get
        {
            // UseInternal is checked before the cache, so changing it at runtime switches the
            // result at once.
            if (UseInternal) { return internalDataPath;}
            if (!string.IsNullOrEmpty(pDataPath))
            {
                return pDataPath;
            }
            pDataPath = Application.persistentDataPath;
            // The Unity path is accepted only if it is non-empty, is still non-empty after
            // trimming PathExtensions.SpecifiSymbol characters, and its directory exists.
            // Otherwise the plugin's writable path replaces it.
            if (!string.IsNullOrEmpty(pDataPath) // 不为空 
                && !string.IsNullOrEmpty(pDataPath.TrimEnd(PathExtensions.SpecifiSymbol))  // 不为空
                && Directory.Exists(pDataPath) // 并且存在
                )
            {
                return pDataPath;
            }
             
            // Stored in pDataPath, so whichever path wins on the first call is reused by all later
            // calls as long as it is non-empty.
            pDataPath =AndroidPlugins.GetWriteablePath();
           
            return pDataPath;
        }
    }


    private static string cachePath = null;

    /// <summary>
    /// 缓存可读写目录
    /// </summary>
    public static string temporaryCachePath
    {
        get
        {
            if (!string.IsNullOrEmpty(cachePath))
            {
                return cachePath;
            }
            cachePath = Application.temporaryCachePath;
            // Cached after the first call. The fallback is the "cache" folder next to
            // internalDataPath.
            if (AssetPath.TestWritable(cachePath))
            {
                return cachePath;
            }
            cachePath = PathExtensions.Combine(internalDataPath, "../cache");
            return cachePath;
        }
    }


    /// <summary>
    /// 主包AssetBundles包路径
    /// </summary>
    public static string PackageBundlePath
    {
        get
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)  // iPhone平台
            {
                // On iPhone, Android and Windows players the bundles come from the CDN. CdnUrl is
                // a format string with {0} replaced by FileConfig.ResVersion, so "base/{0}/" with
                // version 15 gives "base/15/".
                return string.Format(CdnUrl, FileConfig.ResVersion);
            }
            if (Application.platform == RuntimePlatform.Android)      // Android平台
            {
                return string.Format(CdnUrl, FileConfig.ResVersion);
            }
            if (Application.platform == RuntimePlatform.OSXPlayer) // OSX平台            
            {
                return Application.dataPath + String.Format("/Data/{0}/IOS/", ASSETBUNDLE_LOCAL);
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer) // Windows平台
            {
                return string.Format(CdnUrl, FileConfig.ResVersion);
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer) {
                return PathExtensions.Combine(Application.dataPath, "StreamingAssets/WebGL/");
            }
            
            // Other platforms, such as the editor, use a local folder. For example, ResVersion 15
            // and Lang CN give dataPath/../GameAssets/AssetBundles/IOS15/CN.
            return PathExtensions.Combine(Application.dataPath,
                    string.Format("../GameAssets/{0}/IOS{1}/{2}",
                      ASSETBUNDLE_LOCAL,
                      FileConfig.ResVersion,
                      GameSetting.Instance.Lang.ToString()
                      ));
        }
    }

    public static string CdnUrl {
        get {
            return GameSetting.Instance.CdnUrl;
        }
    }

    /// <summary>
    /// 主包资源StreamingAssets路径
    /// </summary>
    public static string StreamingAssetsUrl
    {
        get
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)  // iPhone平台
            {
                return Application.dataPath + "/Raw/";
            }
            if (Application.platform == RuntimePlatform.Android)      // Android平台 安卓平台，这里返回存储文件夹路径
            {
                return Application.dataPath + "!/assets/";
            }
            if (Application.platform == RuntimePlatform.OSXPlayer) // OSX平台            
            {
                return Application.dataPath + String.Format("/Data/{0}/", ASSETBUNDLE_LOCAL);
            }
            if (Application.platform == RuntimePlatform.WebGLPlayer) {
                return Application.streamingAssetsPath;
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer) // Windows平台
            {
                return Application.streamingAssetsPath;
            }

            return PathExtensions.Combine(Application.dataPath, "StreamingAssets");
        }
    }

    public static string ResVersionPath
    {
        get
        {
            return PathExtensions.Combine(DownloadBundlePath, "version.txt");
        }
    }


    /// <summary>
    /// 下载资源路径
    /// </summary>
    public static string DownloadBundlePath
    {
        get
        {
            // Every download path below, ResVersionPath included, depends on this guard and throws
            // until VERSION_NAME is set. The result has the form
            // persistentDataPath/Assetbundles/VERSION_NAME.
            if (string.IsNullOrEmpty(VERSION_NAME))
            {
                throw new Exception("AssetPath.VERSION_NAME 不能为空, 请先赋值!");
            }
            return PathExtensions.Combine(persistentDataPath, ASSETBUNDLE_DIR, VERSION_NAME);
        }
    }


    public static string ResVersionPathExt
    {
        get
        {
            return PathExtensions.Combine(DownloadBundlePathExt, "version.txt");
        }
    }
    /// <summary>
    /// 下载资源路径EXT
    /// </summary>
    public static string DownloadBundlePathExt
    {
        get
        {
            // Unlike DownloadBundlePath, this does not throw when VERSION_NAME is empty.
            return PathExtensions.Combine(persistentDataPath, ASSETBUNDLE_DIREXT, VERSION_NAME);
        }
    }


    public static string ConfigVersionPath
    {
        get
        {
            return PathExtensions.Combine(DownloadConfigPath, "version.txt");
        }
    }

    public static string DownloadSettingPath
    {
        get
        {
            return PathExtensions.Combine(DownloadConfigPath, "Xml");
        }
    }

    public static string DownloadSettingMd5Path
    {
        get
        {
            return PathExtensions.Combine(DownloadConfigPath, AssetPath.SETTING_MD5_NAME);
        }
    }

    public static string DownloadConfigPath
    {
        get
        {
            // Settings live outside the versioned bundle folder, at persistentDataPath/Settings,
            // with version.txt, Xml and MD5File.txt beneath it.
            return PathExtensions.Combine(persistentDataPath, AssetPath.SETTING_DIR);
        }
    }


    /// <summary>
    /// 测试目录是否可读写
    /// </summary>
    /// <param name="dlPath"></param>
    /// <returns></returns>
    public static bool TestWritable(string dlPath)
    {
        // Returns true for every path without touching the disk.
        return true;
    }

    #endregion
}
