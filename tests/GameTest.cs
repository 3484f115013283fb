using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The Unity stand-in and the game's singletons are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Base of the tests: a fresh player and folders of its own for the game's data and saved files.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string Dir;
        readonly RuntimePlatform platform = Player.Platform;

        protected GameTest()
        {
            Dir = Path.Combine(Path.GetTempPath(), "cartest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Path.Combine(Dir, "Data"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Dir, "Persistent"));
            Environment.SetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(Dir, "Cache"));
            Player.Reset();
        }

        public virtual void Dispose()
        {
            Player.Reset();
            Player.Platform = platform;
            try { Directory.Delete(Dir, true); } catch (IOException) { }
            // The garage's model keeps its guide state and the show cache its driver and car, with a load that a test may leave running: later tests get new ones.
            typeof(GarageViewModel).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(RefitAction).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(PersonalShowCache).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Drops Singleton&lt;T&gt;'s instance, so the next Instance makes and initialises a new one.</summary>
        protected static void ResetSingleton<T>() where T : class, IInit, new()
        {
            typeof(Singleton<T>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }
}
