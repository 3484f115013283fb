using UnityEngine;

/// <summary>
/// NetFirst is 0, so a default LoadMode is the network-first path.
/// </summary>
public enum LoadMode
{
    /// <summary>
    /// 使用流程：检测是否为主资源 -> 检测是否为依赖包 -> 检测是否存在内存压缩包 -> 检测是否存在本地硬盘资源 -> 远程请求下载
    /// 
    /// 下载成功调用：LoadManager.Instance.SetAssetCache 缓存硬盘 和 CacheMgr.Instance.RefreshCache 仅维护内存脏数据
    /// 硬盘实际操作：用户发起请求 Assets/Editor/Script/ExBundleTask.cs
    /// </summary>
    NetFirst,

    /// <summary>
    /// 使用流程：检测是否为主资源 -> 检测是否为依赖包 -> 检测是否存在本地硬盘资源(编辑器使用)
    /// </summary>
    LocalWhenEditor,
}
