using System.Collections.Generic;

/// <summary>
/// 记录用到的AssetBundle, each url once, in the order first used
/// </summary>
public static class TestRecordAssetBundleList
{
    public static readonly List<string> AssetBundles = new List<string>();

    public static void AddAssetBundle(string url)
    {
        lock (AssetBundles)
        {
            if (!AssetBundles.Contains(url))
                AssetBundles.Add(url);
        }
    }
}
