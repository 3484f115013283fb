using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base of the tests that open the game's windows: its UI prefabs put in the package's bundles with their
    /// dependency table, loaded as the start-up loads them.
    /// </summary>
    public abstract class WindowTest : GameTest
    {
        protected WindowTest()
        {
            ForgetBundles();
            ResetSingleton<GlobalDelegate>();
            DownloadAssetUtil.ClearCache();
            AssetPath.VERSION_NAME = "1.0";
        }

        public override void Dispose()
        {
            base.Dispose();
            ForgetBundles();
        }

        // The loaders keep their tables and in-flight marks in statics; a test's player reset stops their coroutines midway.
        internal static void ForgetBundles()
        {
            foreach (var t in new[] { typeof(UIPrefabAssetBundleLoader), typeof(AssetBundleLoader) })
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (f.GetValue(null) is IDictionary d) d.Clear();
                    else if (f.GetValue(null) is IList l) l.Clear();
                    else if (f.FieldType == typeof(quicksdk.SimpleJSON.JSONClass)) f.SetValue(null, null);
        }

        /// <summary>
        /// Bundles each prefab (pairs of its path as the game names it, with "@Atlas" for each shared atlas it uses, and its
        /// JSON) with the UI root, and loads them as the start-up does.
        /// </summary>
        protected static void Prefabs(params string[] pathsAndJson)
        {
            pathsAndJson = pathsAndJson.Concat(new[] { "ResPublicUI/Prefabs/UIRoot", Node("UIRoot", "UIRoot", Node("Camera", "Camera UICamera")) }).ToArray();
            var root = AssetPath.PackageBundlePath + "/UIPrefab/";
            var deps = new string[pathsAndJson.Length / 2];
            var shared = new List<string>();
            for (int i = 0; i < deps.Length; i++)
            {
                var parts = pathsAndJson[2 * i].Split('@');
                var atlases = parts.Skip(1).Select(a => "\"" + a + "\"");
                deps[i] = "\"" + parts[0] + "\":{\"Name\":\"" + parts[0] + "\",\"Atlas\":[" + string.Join(",", atlases) + "],\"TTF\":[],\"image\":[],\"Icon\":[],\"Version\":\"1\",\"CRC\":\"0\"}";
                Bundle(root + "Prefab/" + parts[0], "main.prefab", pathsAndJson[2 * i + 1]);
                foreach (var a in parts.Skip(1))
                {
                    shared.Add("\"" + a + "\":{\"Version\":\"2\",\"CRC\":\"0\"}");
                    Bundle(root + "Atlas/" + a, a + ".txt", a);
                }
            }
            File.WriteAllText(root + "UIPrefabDependencesData.txt", "{" + string.Join(",", deps) + "}");
            File.WriteAllText(root + "BaseAssetsData.txt", "{" + string.Join(",", shared) + "}");
            bool done = false;
            UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => done = true);
            Assert.True(Player.RunUntil(() => done, 10));
            done = false;
            typeof(Utils).GetField("UtilsUIRoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Utils.InitUIRoot(() => done = true);
            Assert.True(Player.RunUntil(() => done, 10));
        }

        // A bundle as the game finds it: no MD5 list is loaded, so its file is named "<name>=.assetbundle".
        static void Bundle(string path, string entry, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var zip = ZipFile.Open(path + "=.assetbundle", ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry(entry).Open()))
                w.Write(content);
        }

        /// <summary>A prefab node: its name, component types, then child nodes.</summary>
        protected static string Node(string name, string components, params string[] children)
        {
            var comps = string.Join(",", components.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(c => "{\"type\":\"" + c + "\"}"));
            return "{\"name\":\"" + name + "\",\"components\":[" + comps + "],\"children\":[" + string.Join(",", children) + "]}";
        }

        protected static T Find<T>(string path) where T : Component
        {
            var slash = path.IndexOf('/');
            var root = GameObject.Find(slash < 0 ? path : path.Substring(0, slash));
            return root == null ? null : (slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1))).GetComponent<T>();
        }
    }
}
