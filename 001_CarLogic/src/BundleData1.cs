/*
 * A per-bundle record read from the dependency JSON; guid and bundlePath are the lookup keys, and
 * bundlePath is made absolute on load.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 资源打包必备数据
/// </summary>
public class BundleData1
{
    public string guid = string.Empty;

    public string name = string.Empty;
    
    public BundleType type;

    //使用WWW加载AB时的相对全路径，如"AssetBundle/Assets.ab/models/test1/test2.x"
    public string bundlePath = string.Empty;
    /// <summary>
    /// Guids of the bundles this one depends on; they are loaded before it.
    /// </summary>
    public List<string> parents = new List<string>();
}
