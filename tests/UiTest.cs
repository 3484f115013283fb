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
    public abstract class UiTest : GameTest
    {
        protected UiTest()
        {
            ResetSingleton<GlobalDelegate>();
            DownloadAssetUtil.ClearCache();
            AssetPath.VERSION_NAME = "1.0";
        }

        /// <summary>Bundles each prefab (pairs of its path as the game names it and its JSON) with the UI root, and loads them as the start-up does.</summary>
        protected static void Prefabs(params string[] pathsAndJson)
        {
            pathsAndJson = pathsAndJson.Concat(new[] { "ResPublicUI/Prefabs/UIRoot", Node("UIRoot", "UIRoot", Node("Camera", "Camera UICamera")) }).ToArray();
            var root = AssetPath.PackageBundlePath + "/UIPrefab/";
            Directory.CreateDirectory(root + "Prefab");
            var deps = new string[pathsAndJson.Length / 2];
            for (int i = 0; i < deps.Length; i++)
            {
                var name = "ui" + i;
                deps[i] = "\"" + pathsAndJson[2 * i] + "\":{\"Name\":\"" + name + "\",\"Atlas\":[],\"TTF\":[],\"image\":[],\"Icon\":[],\"Version\":\"1\",\"CRC\":\"0\"}";
                using (var zip = ZipFile.Open(root + "Prefab/" + name + "=.assetbundle", ZipArchiveMode.Create))
                using (var w = new StreamWriter(zip.CreateEntry(name + ".prefab").Open()))
                    w.Write(pathsAndJson[2 * i + 1]);
            }
            File.WriteAllText(root + "UIPrefabDependencesData.txt", "{" + string.Join(",", deps) + "}");
            File.WriteAllText(root + "BaseAssetsData.txt", "{}");
            bool done = false;
            UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(() => done = true);
            Assert.True(Player.RunUntil(() => done, 10));
            done = false;
            typeof(Utils).GetField("UtilsUIRoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Utils.InitUIRoot(() => done = true);
            Assert.True(Player.RunUntil(() => done, 10));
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
