using System;
using System.Collections;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Panelmanager with assetbundle support
/// </summary>
public class PanelManager
{
    /// <summary>
    /// Starts the create panel.
    /// </summary>
    /// <param name='assetName'>
    /// Asset name.
    /// </param>
    /// <param name='loadedCallback'>
    /// Loaded callback.
    /// </param>
    public static void StartCreatePanel(string assetName, BundleType type, Action<UnityEngine.Object, object> loadedCallback)
    {
        BundleManagerBehaiour.getInstance().StartCoroutine(CreatePanel(assetName, type, loadedCallback));
    }

    /// <summary>
    /// Creates the panel.
    /// </summary>
    /// <returns>
    /// The panel.
    /// </returns>
    /// <param name='assetName'>
    /// Asset name.
    /// </param>
    /// <param name='loadedCallback'>
    /// Loaded callback.
    /// </param>
    static IEnumerator CreatePanel(string assetName, BundleType type, Action<UnityEngine.Object, object> loadedCallback)
    {
        string prefixStr = BundleParam.getBundlePathFromType(type);
        // The bundle file is the asset name with the ".data" extension, placed inside the folder
        // for its type.
        string relativeToStreamingPath = PathExtensions.Combine(prefixStr, assetName + ".data");
        string bundlePath = PathExtensions.Combine(GlobalConfig.RealStreamingAssetsPath, relativeToStreamingPath);
        GameObject prefab = null;
        // When no bundle file exists, the prefab is loaded from Resources using the bare asset
        // name instead.
        if (File.Exists(bundlePath))
        {
            yield return BundleManagerBehaiour.getInstance().StartCoroutine(AssetManager.getInstance().loadAssetFromAssetBundle(bundlePath));
            prefab = AssetManager.getInstance().tryGetAsset(bundlePath) as GameObject;
        }
        else
        {
            prefab = Resources.Load(assetName) as GameObject;
            // Yields once so both paths finish asynchronously for the caller.
            yield return prefab; // Make it same as async operation
        }

        // The prefab is not checked for null before it is instantiated.
        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
        if (loadedCallback != null)
        {
            // The second callback argument is always null.
            loadedCallback(obj,null);
        }
    }
}
