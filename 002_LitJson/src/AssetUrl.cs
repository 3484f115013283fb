using UnityEngine;

public static class AssetUrl
{

    #region 下载路径

    /// <summary>
    /// 下载资源路径
    /// </summary>
    public static string DownloadBundleUrl
    {
        get
        {
            // Reads AssetPath.DownloadBundlePath, so it throws until AssetPath.VERSION_NAME is
            // set.
            return PathExtensions.Combine("file:///" + AssetPath.DownloadBundlePath);
        }
    }


    public static string CacheUrl
    {
        get
        {
            return PathExtensions.Combine("file:///" + AssetPath.temporaryCachePath);
        }
    }
    /// <summary>
    /// 下载资源路径
    /// </summary>
    public static string DownloadBundleUrlExt
    {
        get
        {
            return Application.platform == RuntimePlatform.WebGLPlayer 
                ? PathExtensions.Combine(AssetPath.DownloadBundlePathExt)
                : PathExtensions.Combine("file:///" + AssetPath.DownloadBundlePathExt);
        }
    }


    /// <summary>
    /// 得到安装包转过来的路径
    /// </summary>
    /// <returns></returns>
    public static string PackageBundleUrl
    {
        get
        {
            // On iPhone, Android and Windows players, PackageBundlePath is already the CDN URL, so
            // it is returned without adding a scheme.
            if (Application.platform == RuntimePlatform.IPhonePlayer)  // iPhone平台
            {
                return AssetPath.PackageBundlePath;
            }
            if (Application.platform == RuntimePlatform.Android)      // Android平台
            {
                return AssetPath.PackageBundlePath;
            }
            if (Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.OSXEditor) // OSX平台            
            {
                // The OSX editor also takes this branch, but AssetPath.PackageBundlePath gives it
                // the fallback GameAssets folder rather than the OSX player path.
                return PathExtensions.Combine("file://" + AssetPath.PackageBundlePath);
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer) // Windows平台
            {
                return AssetPath.PackageBundlePath;
            }

            if (Application.platform == RuntimePlatform.WebGLPlayer) {
                return PathExtensions.Combine(AssetPath.PackageBundlePath);
            }
            return PathExtensions.Combine("file:///" + AssetPath.PackageBundlePath);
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
                return PathExtensions.Combine("file://" + AssetPath.StreamingAssetsUrl);
            }
            if (Application.platform == RuntimePlatform.Android)      // Android平台
            {
                return  PathExtensions.Combine("jar:file://" + AssetPath.StreamingAssetsUrl);
            }
            if (Application.platform == RuntimePlatform.OSXPlayer) // OSX平台            
            {
                return PathExtensions.Combine("file://" + AssetPath.StreamingAssetsUrl);
            }
            if (Application.platform == RuntimePlatform.WebGLPlayer) {
                return AssetPath.StreamingAssetsUrl;
            }
            if (Application.platform == RuntimePlatform.WindowsPlayer) // Windows平台
            {
                return PathExtensions.Combine("file://" + AssetPath.StreamingAssetsUrl);
            }
            return PathExtensions.Combine("file:///" + AssetPath.StreamingAssetsUrl);
        }
    }



    /// <summary>
    /// 主包bundlemd5
    /// </summary>
    public static string PackageBundleMd5Url
    {
        get
        {
            // Appends res.md5 to whichever bundle URL the platform uses, CDN or local.
            return PathExtensions.Combine( PackageBundleUrl, AssetPath.BUNDLE_MD5_NAME);   
        }
    }

    #endregion
}
