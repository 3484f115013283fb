/*
 * Collects device, package and version information, mostly by forwarding to AndroidPlugins and
 * Unity's SystemInfo. Several strings are cached in static fields after the first non-empty
 * result. Version lookups combine the native version name, AppVersion data and a DebugInfo
 * override that wins whenever it is non-empty. It also decides whether downloaded resources are
 * older than the bundled ones and wraps install, store and restart calls.
 */
using System;

using CarLogic;
using UnityEngine;


public static class SystemInfoUtil
{

    /// <summary>
    /// An empty field means not fetched yet; a lookup that returns null or empty is not cached and
    /// runs again on the next call.
    /// </summary>
    private static string uuid = string.Empty;
    private static string bundleId = string.Empty;
    private static string version = string.Empty;
    private static string versionName = string.Empty;
    private static string imei = string.Empty;
    private static string device = string.Empty;

    public static long GetFreeMemory()
    {
        return AndroidPlugins.GetFreeMemory();
    }

    public static long GetUsedMemory()
    {
        return AndroidPlugins.GetUsedMemory();
    }

    public static bool IsSDCardAvailable()
    {
        return AndroidPlugins.IsSDCardAvailable();
    }

    public static long GetInternalMemorySize()
    {
        return AndroidPlugins.GetInternalMemorySize();
    }

    public static long GetSDCardMemorySize()
    {
        return AndroidPlugins.GetSDCardMemorySize();
    }

    public static long GetFreeSpace()
    {
        return AndroidPlugins.GetFreeSpace();
    }

    public static bool IsSpaceEnough(int size)
    {
        // The comparison is strict, so a size equal to the free space counts as not enough; the
        // int is widened to long first.
        return size < GetFreeSpace();
    }

    /// <summary>
    /// CPU频率
    /// </summary>
    /// <returns></returns>
    public static int GetCpuFrequence()
    {
        int frequence = AndroidPlugins.GetCpuFrequence();
        // A reading of 0 becomes the fixed fallback 1500, so callers never get 0.
        return frequence == 0 ? 1500 : frequence;
    }

    public static int GetPkgInfo()
    {
        return AndroidPlugins.GetPkgInfo();
    }

    public static string DeviceName
    {
        get
        {
            string id = SystemInfo.deviceName;
            // Each later fallback runs only while the current name contains "unknown". For
            // example, deviceName "unknown" with a real model returns the model, and the later
            // checks leave it alone.
            if (string.IsNullOrEmpty(id) || id.Contains("unknown"))
            {
                id = SystemInfo.deviceModel;
            }
            if (id.Contains("unknown"))
            {
                id = Environment.MachineName;
            }
            if (id.Contains("unknown"))
            {
                id = Environment.UserName;
            }

            return id;
        }
    }

    public static string GetDeviceID()
    {
        if (!string.IsNullOrEmpty(uuid))
        {
            return uuid;
        }

        // deviceUniqueIdentifier is read once, then served from the cache.
        uuid = SystemInfo.deviceUniqueIdentifier;

        return uuid;
    }

    public static string GetBundleId()
    {
        if (!string.IsNullOrEmpty(bundleId))
        {
            return bundleId;
        }

        bundleId = AndroidPlugins.GetBundleId();

        return bundleId;
    }

    /// <summary>
    /// 客户端版本信息（0.0.0现在改为1.0.0.1）
    /// </summary>
    /// <returns></returns>
    public static string GetVersion()
    {
        return AppVersion.Get().MainAppVersion;
    }

    /// <summary>
    /// 客户端版本信息
    /// </summary>
    /// <returns></returns>
    public static string GetBaseVersion()
    {
        string baseVersion = string.Empty;
        // Uses the native version name unless DebugInfo supplies a non-empty override; unlike
        // GetVersionName, nothing is cached here.
        baseVersion = AndroidPlugins.GetVersionName();
        D.Log("BaseVersionName: " + baseVersion);
        if (!string.IsNullOrEmpty(DebugInfo.Instance.getVersionName()))
            baseVersion = DebugInfo.Instance.getVersionName();

        return baseVersion;
    }

    /// <summary>
    /// 客户端版本信息
    /// 不依赖AppVersion.Ver
    /// </summary>
    /// <returns></returns>
    public static string GetVersionName()
    {
        if (!string.IsNullOrEmpty(versionName))
        {
            D.Log("GetVersionName versionName:" + versionName);
            return versionName;
        }

        // The native name comes first; an empty result falls back to the editor version name from
        // AppVersion.
        versionName = AndroidPlugins.GetVersionName();

        if (string.IsNullOrEmpty(versionName))
        {
            versionName = AppVersion.Get().EditorVersionName;
        }
        else
        {
            string editorName = AppVersion.Get().EditorVersionName;

            AppVersion editorAppVer = AppVersion.Parse(editorName);
            AppVersion nativeAppVer = AppVersion.Parse(versionName);

            if (nativeAppVer < editorAppVer)
                versionName = editorName;
        }

        D.Log("VersionName: " + versionName);
        // The DebugInfo override is cached as well, so later calls keep returning it even if the
        // override later changes.
        if (!string.IsNullOrEmpty(DebugInfo.Instance.getVersionName()))
            versionName = DebugInfo.Instance.getVersionName();

        D.Log("GetVersionName return:" + versionName);
        return versionName;
    }

    /// <summary>
    /// 资源版本信息
    /// </summary>
    /// <returns></returns>
    public static string GetResVersion()
    {
        return AppVersion.Get().ResVersion;
    }

    /// <summary>
    /// 扩展包版本信息
    /// </summary>
    /// <returns></returns>
    public static string GetResExtVersion()
    {
        if (!string.IsNullOrEmpty(DebugInfo.Instance.getResExtVersion()))
            return DebugInfo.Instance.getResExtVersion();

        // The path is only logged and does not affect the result.
        string resVersionPathExt = AssetPath.ResVersionPathExt;

        D.Log("resVersionPath:" + resVersionPathExt);

        return GetVersionName() + ".0";
    }

    /// <summary>
    /// 本地资源版本对比基础包的版本
    /// </summary>
    /// <returns>true-应该删除下载的资源，false-不需要删除下载的资源</returns>
    public static bool LocalResVersionBiggerThanDownResVersion()
    {
        string resVersionPath = AssetPath.ResVersionPath;

        string baseResVersion = string.Empty;
        string remoteResVersion = string.Empty;

        // The bundled version is the text of a ResVersion asset under Resources; the downloaded
        // one is read through AesTool from AssetPath.ResVersionPath.
        TextAsset baseResVersionText = Resources.Load<TextAsset>("ResVersion");
        if (null != baseResVersionText)
        {
            baseResVersion = baseResVersionText.text;
        }

        // This check runs before the bundled version is checked, so a missing downloaded file
        // returns true even without a bundled asset.
        if(!AesTool.Exists(resVersionPath, "wyd"))
        {
            return true;
        }

        if (string.IsNullOrEmpty(baseResVersion))
        {
            D.LogError("loacal ResVersion is not exist!");
            // Without a bundled version there is nothing to compare against, so the downloaded
            // resources are kept.
            return false;
        }

        remoteResVersion = AesTool.ReadAllText(resVersionPath, "wyd");

        if (string.IsNullOrEmpty(remoteResVersion))
        {
            D.LogError("file is exist but the content is empty!");
            // An existing but empty downloaded file is treated like an outdated one.
            return true;
        }

        if (!string.IsNullOrEmpty(baseResVersion) && !string.IsNullOrEmpty(remoteResVersion))
        {
            AppVersion baseResVersionInt = AppVersion.Parse(baseResVersion);
            AppVersion dlresVersionInt = AppVersion.Parse(remoteResVersion);
            // True only when the downloaded version is strictly lower, e.g. downloaded 1.1.5
            // against bundled 1.2.0; equal versions keep the download.
            if (dlresVersionInt < baseResVersionInt)
            {
                return true;
            }
        }

        return false;
    }

    public static string GetIMEI()
    {
        if (!string.IsNullOrEmpty(imei))
        {
            return imei;
        }
        imei = AndroidPlugins.GetIMEI();
        return imei;
    }

    /// <summary>
    /// 设备品牌和型号.
    /// </summary>
    /// <returns></returns>
    public static string GetDevice()
    {
        if (!string.IsNullOrEmpty(device))
        {
            return device;
        }
        device = AndroidPlugins.GetDevice();

        return device;
    }

    /// <summary>
    /// 网络类型
    /// </summary>
    /// <returns></returns>
    public static NetworkType GetNetworkType()
    {
        // A plain int cast, so a value with no matching NetworkType member passes through
        // unchanged.
        return (NetworkType)AndroidPlugins.GetNetworkType();
    }

    /// <summary>
    /// 程序包名.
    /// </summary>
    /// <returns></returns>
    public static string GetPackageName()
    {
        return AndroidPlugins.GetPackageName();
    }

    public static bool InstallApp(string apkUrl)
    {
        if (!apkUrl.StartsWith("file://"))
        {
            apkUrl = "file://" + apkUrl;
        }

        AndroidPlugins.InstallApk(apkUrl);
        return true;
    }

    public static void OpenMarket()
    {
        string packageName = GetPackageName();
        Application.OpenURL(string.Format("market://details?id={0}", packageName));
    }

    /// <summary>
    /// 请求更新
    /// </summary>
    /// <param name="customChannel">自定义的渠道，用于安卓客户端自动更新包下载</param>
    public static void QueryUpdate(string customChannel = null)
    {
        // A null channel is passed to the plugin unchanged.
        AndroidPlugins.QueryUpdate(customChannel);
    }

    public static void RestartApp(int time = 200)
    {
        // The default of 200 is forwarded as it is; its unit is decided by the plugin.
        AndroidPlugins.RestartApp(time);
    }

    public static string GetMacAdress()
    {
        // Returns the fixed string "00000" without querying the device.
        String macAddress = "00000";
        return macAddress;
    }

    public static string GetIDFA()
    {
        // Returns an empty string on every device.
        return string.Empty;
    }

    public static string GetClientType()
    {
        // Reports "Android" whatever platform is actually running.
        return "Android";
    }
}
