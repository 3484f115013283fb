/*
 * Runs the host program's Main inside a new AssemblyLoadContext for each test, with scripted
 * console input as the player's commands, and captures all of its output. The tests then check the
 * log for the ordered start steps and console replies. They also read the current scene back by
 * reflection from the same context. Run must come before CurrentScene, which uses the context that
 * Run created.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start as the host runs it (boot scene, data folder, the game-server stand-in on loopback, the player at the
    /// login screen), in a load context of its own: the game and the stand-ins begin from the statics of a new process
    /// and leave none behind for the other tests.
    /// </summary>
    public class StartTests : GameTest
    {
        /// <summary>
        /// Resolves each requested assembly by simple name from the test's base directory.
        /// Returning null when no such file exists hands resolution to the default context, so
        /// those assemblies are shared, not loaded again.
        /// </summary>
        sealed class Fresh : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }

        /// <summary>
        /// Set by each Run and read by CurrentScene afterwards, so it always refers to the latest
        /// run.
        /// </summary>
        Fresh fresh;

        /// <summary>Runs the host for a number of frames, with the player's commands on its console, and returns what it printed.</summary>
        string Run(string commands, params string[] args)
        {
            fresh = new Fresh();
            var log = new StringWriter();
            var stdout = Console.Out;
            var stdin = Console.In;
            var stderr = Console.Error;
            // The synchronized wrapper serializes writes into the one log. Error output goes to
            // the same writer, so both streams land in order.
            Console.SetOut(TextWriter.Synchronized(log));
            Console.SetError(Console.Out);
            Console.SetIn(new StringReader(commands));
            try
            {
                // Main is found as a non-public static method on Program and given the arguments.
                // The finally block puts the console back even when Main throws.
                fresh.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Program")
                    .GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
                Console.SetIn(stdin);
            }
            return log.ToString();
        }

        string CurrentScene()
        {
            // Game is resolved through the same fresh context, so the SceneManager singleton read
            // here is the one the host ran.
            var game = fresh.LoadFromAssemblyName(new AssemblyName("Game"));
            var sm = game.GetType("Singleton`1").MakeGenericType(game.GetType("SceneManager")).GetProperty("Instance").GetValue(null);
            var scene = sm.GetType().GetProperty("CurrentScene").GetValue(sm);
            // Returns null when no scene is current, otherwise the text of its Id field, such as
            // "Main" or "Login".
            return scene == null ? null : scene.GetType().GetField("Id").GetValue(scene).ToString();
        }

        [Fact]
        public void TheStartLogsInAndEntersTheMainHallThenKeepsTheHeartbeat()
        {
            string log = Run("", "--frames", "300", "--run", Dir);
            int at = 0;
            foreach (var step in new[] { "=========LoadFile=========", "=========LoadAssetBundleMD5File=========", "=========LoadPreConfig=========",
                "=========LoadUIDependenciesData=========", "=========DoLoadAllShaders=========", "=========InitObjLoading=========",
                "LoadUIPrefab :ResPublicUI/Prefabs/UIRoot", "LoadUIPrefab :ResPublicUI/Prefabs/Loading", "LoadUIPrefab :ResUIPrefabs/Login/LoginUpdate",
                "<- GET /serverlist/", "CoBuildConfig end" + Environment.NewLine, "场景跳转到登录界面Login", "<- 10/9", "-> 110/2", "<- 10/22", "-> 80/1", "<- 80/4", "Go to MainScene" })
            {
                // Each search starts from the previous match, so a step that is missing or comes
                // earlier fails with its own text.
                at = log.IndexOf(step, at, StringComparison.Ordinal);
                Assert.True(at >= 0, "missing or out of order: " + step);
            }
            Assert.Equal("Main", CurrentScene());
        }

        [Fact]
        public void AnEmptyAccountIsNotSentAndTheLoginScreenStays()
        {
            // With an empty account the login request 10/9 must never be logged, and the scene
            // stays at Login.
            string log = Run("", "--frames", "200", "--run", Dir, "--account", "");
            Assert.Contains("场景跳转到登录界面Login", log);
            Assert.DoesNotContain("<- 10/9", log);
            Assert.Equal("Login", CurrentScene());
        }

        [Fact]
        public void ThePlayerTapsAndReadsTheMainHallFromTheConsole()
        {
            // The script waits, prints the screen, taps a missing object, sends an unknown
            // command, pushes 80/4, taps EnGarage and prints the screen again.
            string log = Run("wait 200\nscreen\ntap NoSuchButton\njump\npush 80 4 {}\ntap EnGarage\nwait 20\nscreen\n", "--frames", "260", "--run", Dir);
            Assert.Contains("[MainScene(Clone)/EnGarage]", log);
            Assert.Contains("MainScene(Clone)/LblPlayerName/NameWithPrivileges/LabelPlayerName: player1", log);
            Assert.Contains("> no active object NoSuchButton", log);
            Assert.Contains("> unknown command: jump", log);
            // The 80/4 push must appear after the unknown-command line, which shows that the
            // script keeps running past a bad command.
            Assert.True(log.IndexOf("-> 80/4", log.IndexOf("> unknown command: jump")) > 0);
            Assert.Contains("[GarageScene(Clone)/tranCenter/ButtonNextCar]", log);
        }
    }
}
