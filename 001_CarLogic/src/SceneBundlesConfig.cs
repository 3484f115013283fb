/*
 * Keeps a static table from each scene map name to three things: the prefab asset paths it depends
 * on, the asset bundle paths built from those prefabs, and the group of scene names that share one
 * bundle. setup fills all three dictionaries exactly once by running _setupPaths, which registers
 * each group through _SD. setup must run before any getter, because the dictionaries stay null
 * until then and TryGetValue on them would throw NullReferenceException. getSceneBundleName maps a
 * scene to the first name of its group. That is the only name under which _SD stores dependencies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System.IO;
/// <summary>
/// 配置场景名字和依赖关系
/// </summary>
public static class SceneBundlesConfig
{
    /// <summary>
    /// Prefix for every derived bundle path. The file name of each prefab, without its extension,
    /// is appended, followed by ".assetbundle".
    /// </summary>
    static string depandentsPath = "pathDepandents/";
    static Dictionary<string, List<string>> _dicScenePrefabDepandents; //地图名字――对应地图prefab的全路径
    static Dictionary<string, List<string>> _dicSceneBundleDepandents;//地图名字――对应地图引用bundle包的全路径
    static Dictionary<string, List<string>> _dicSceneBrothers;        //地图名字――兄弟地图（有些场景同属一个bundle）
    /// <summary>
    /// Guards setup so that repeated calls do not rebuild the dictionaries or rerun _setupPaths.
    /// </summary>
    static bool _isSetup = false;
    public static void setup()
    {
        if (!_isSetup)
        {
            _dicSceneBundleDepandents = new Dictionary<string, List<string>>();
            _dicScenePrefabDepandents = new Dictionary<string, List<string>>();
            _dicSceneBrothers = new Dictionary<string, List<string>>();
            _setupPaths();
            _isSetup = true;
        }
    }
    
    public static List<string> getScenePrefabDepandents(string name)
    {
        List<string> depandents = null;
        // Returns null for a name with no entry. Dependencies are stored only under the first name
        // of a group, so look up a brother scene through getSceneBundleName first.
        _dicScenePrefabDepandents.TryGetValue(name, out depandents);
        return depandents;
    }

    public static List<string> getSceneBundleDepandents(string name)
    {
        List<string> depandents = null;
        _dicSceneBundleDepandents.TryGetValue(name, out depandents);
        return depandents;
    }

    public static List<string> getSceneBrothers(string name)
    {
        List<string> brothers = null;
        _dicSceneBrothers.TryGetValue(name, out brothers);
        return brothers;
    }

    public static string getSceneBundleName(string name)
    {
        string _name = name;
        List<string> brothers = getSceneBrothers(name);
        // A scene with no group entry, or an empty group, keeps its own name. Otherwise it returns
        // the first name passed to _SD for its group.
        if(brothers!=null && brothers.Count>0)
        {
            _name = brothers[0];
        }
        return _name;
    }

    /// <summary>
    /// Registers one group of scene names that share a bundle, together with the prefabs that group
    /// needs. Later calls overwrite earlier entries for the same names, because they assign through
    /// the indexer rather than Add. names must hold at least one element, since names[0] is read.
    /// </summary>
    static void _SD(string[] names, string[] prefabs)
    {
        string[] bundlePaths = new string[prefabs.Length];
        int j = 0;
        foreach(var n in prefabs)
        {
            // For example, "Assets/Resources/Effects/Sence/ItemBox.prefab" becomes
            // "pathDepandents/ItemBox.assetbundle". Two prefabs with the same file name in
            // different folders would map to the same bundle path.
            string path = depandentsPath + Path.GetFileNameWithoutExtension(n) + ".assetbundle";
            bundlePaths[j] = path;
            j++;
        }
        foreach (var n in names)
        {
            // Every scene in the group gets its own copy of the full name list, which includes
            // itself. So brothers[0] is the same first name for each of them.
            _dicSceneBrothers[n] = new List<string>(names);
        }
        // Bundle and prefab lists are stored only under names[0]. The other names in the group
        // reach them through their brother list.
        _dicSceneBundleDepandents[names[0]] = new List<string>(bundlePaths);
        _dicScenePrefabDepandents[names[0]] = new List<string>(prefabs);
    }

    static void _setupPaths()
    {
       // Each map is registered as a group of one, with the same two prefabs. So every scene's
       // bundle name is its own name, and each scene depends on two bundle paths.
       _SD(new string[]{"Map_SCC"}, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_JZ1" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });

        _SD(new string[] { "Map_JZ2" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });

        _SD(new string[] { "Map_JZ3" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_JZ4" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_F1SCC" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_THWG" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_QMS" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_WTYS" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_BXBY" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_MZMJ" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_TKCS" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_QFHD" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_BXQY" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_YTLDS" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_KLHS" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_D8Q" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_YSXZ" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_FLYJ" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_MTXZ" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_SMJZT" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_FCXZ" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
        _SD(new string[] { "Map_YYMJ" }, new string[]{
            "Assets/Resources/Effects/Sence/ItemBox.prefab",
            "Assets/Resources/Effects/Sence/zhongdian.prefab",
            });
    }
}
