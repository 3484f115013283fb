using System;
using System.Collections;
using System.IO;
using System.Reflection;
using CarRaceGlobal;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The data that ships in Host/Data, laid out in a test's folders as the host lays it out, and loaded as the start
    /// loads it: the bundle list, the scene list and texts (preConfigs), the UI prefab table, the UI root and, if asked,
    /// the config tables.
    /// </summary>
    public static class Shipped
    {
        sealed class Runner : MonoBehaviour { }

        public static void Load(string dir, bool configs = false)
        {
            Program.Prepare(Path.Combine(AppContext.BaseDirectory, "Data"), dir);
            GameSetting.Clean(); // the settings are read again from the shipped Resources/Settings.txt
            if (!File.Exists(ZoneConfig.ExtraZoneListFilePath)) // the zone setting the host writes, no analytics address
                AssetTests.Write(ZoneConfig.ExtraZoneListFilePath, ";1;0;");
            AssetPath.VERSION_NAME = SystemInfoUtil.GetVersionName();
            FileTool.initLocalFileMd5List();
            var runner = new GameObject("Shipped").AddComponent<Runner>();
            var boot = new GameObject("Boot");
            boot.SetActive(false);
            var preConfig = (IEnumerator)typeof(SceneInit).GetMethod("LoadPreConfig", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(boot.AddComponent<SceneInit>(), new object[] { (Action)(() =>
                {
                    LanguageLoader.ClearLangTexts(); // the texts an earlier test read, kept as a new process would not
                    UIPrefabAssetBundleLoader.LoadUIDependenciesDataEx(Root);
                }) });
            bool done = false;
            runner.StartCoroutine(FileConfig.LoadFile(() => runner.StartCoroutine(FileConfig.LoadAssetBundleMD5File(() => runner.StartCoroutine(preConfig)))));
            void Root()
            {
                typeof(Utils).GetField("UtilsUIRoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                Utils.InitUIRoot(() =>
                {
                    if (!configs) { done = true; return; }
                    ConfigLoader.ConfigState = DataState.NONE;
                    TableReader.ReleaseAll(); // the tables an earlier test read, read again as a new process would
                    ConfigLoader.Load("", size => done = true);
                });
            }
            Assert.True(Player.RunUntil(() => done, 300), "the shipped data did not load");
            // The record folder a test on another platform fixed first, taken again as a new process on the phone would.
            GlobalDefines.c_PvpRecordPath = PathExtensions.Combine(AssetUrl.PackageBundleUrl, "AI");
            UnityEngine.Object.Destroy(runner.gameObject);
            UnityEngine.Object.Destroy(boot);
        }
    }
}
