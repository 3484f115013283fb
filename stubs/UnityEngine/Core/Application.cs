// Stand-in for UnityEngine.Application: platform, folders (from UNITY_DATA_PATH, UNITY_STREAMING_ASSETS_PATH,
// UNITY_PERSISTENT_DATA_PATH, UNITY_TEMPORARY_CACHE_PATH, else folders under the working directory), log callbacks, level loads, Quit.
using System;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;

		public static RuntimePlatform platform { get { return Player.Platform; } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { var p = Player.Platform; return p == RuntimePlatform.OSXEditor || p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.LinuxEditor; } }
		public static bool isMobilePlatform { get { return Player.Platform == RuntimePlatform.Android || Player.Platform == RuntimePlatform.IPhonePlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get { return Player.InternetReachability; } }

		public static string dataPath { get { return Folder("UNITY_DATA_PATH", "Data", false); } }
		public static string streamingAssetsPath { get { return Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH") is string s && s.Length > 0 ? Norm(s) : dataPath + "/StreamingAssets"; } }
		public static string persistentDataPath { get { return Folder("UNITY_PERSISTENT_DATA_PATH", "PersistentData", true); } }
		public static string temporaryCachePath { get { return Folder("UNITY_TEMPORARY_CACHE_PATH", "TemporaryCache", true); } }
		static string Folder(string variable, string fallback, bool create)
		{
			var s = Environment.GetEnvironmentVariable(variable);
			var path = Norm(string.IsNullOrEmpty(s) ? Path.Combine(Directory.GetCurrentDirectory(), fallback) : s);
			if (create) Directory.CreateDirectory(path);
			return path;
		}
		static string Norm(string p) { return Path.GetFullPath(p).Replace('\\', '/').TrimEnd('/'); }

		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		internal static void Raise(string condition, string stackTrace, LogType type) { logCallback?.Invoke(condition, stackTrace, type); }

		public static void Quit() { Player.Quit(); }
		/// <summary>
		/// This stub only logs the address, whereas Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static string loadedLevelName { get { return Engine.sceneName; } }
		public static int loadedLevel { get { return Player.Scenes.IndexOf(Engine.sceneName); } }
		public static bool isLoadingLevel { get { return Engine.pendingScene != null; } }
		public static void LoadLevel(string name) { Engine.QueueScene(name); }
		public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index)); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueScene(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneName(index)); }
	}
}
