// The host: what the Unity player does with the boot scene. It lays out the data folder of the package
// (bundle folders zipped, with their MD5 list), keeps the device's saved folder, writes the server
// address where the game reads it, loads the boot scene (NetManager, SceneInit) and runs the frames;
// on the login screen it presses and types what a player would; then it takes the player's commands from the
// console (Commands.cs).
//   Host [--server http://127.0.0.1:PORT] [--zone Z] [--channel C] [--account A] [--password P] [--frames N] [--run DIR] [--port P]
// Without --server it starts the game-server stand-in on loopback (its TCP port P, or a free one).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
	const string BootScene = "Boot";
	const string Cdn = "StreamingAssets/CDN";

	static int Main(string[] args)
	{
		var opt = new Dictionary<string, string> { ["zone"] = "1", ["channel"] = "0", ["account"] = "player1", ["password"] = "123456", ["frames"] = "0" };
		for (int i = 0; i + 1 < args.Length; i += 2) opt[args[i].TrimStart('-')] = args[i + 1];
		GameServer server = null;
		if (!opt.ContainsKey("server"))
		{
			server = new GameServer(0, opt.TryGetValue("port", out var port) ? int.Parse(port) : 0) { Log = Console.WriteLine };
			server.Start();
			opt["server"] = server.HostUrl;
		}
		Prepare(Path.Combine(AppContext.BaseDirectory, "Data"), opt.TryGetValue("run", out var run) ? run : Path.Combine(AppContext.BaseDirectory, "run"));
		Boot(opt["server"], opt["zone"], opt["channel"]);
		var user = new User(opt["account"], opt["password"]);
		var commands = new Commands(Console.In, server);
		int frames = int.Parse(opt["frames"]);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; Player.Quit(); };
		var clock = Stopwatch.StartNew();
		for (int i = 0; (frames <= 0 || i < frames) && !Player.QuitRequested; i++)
		{
			user.Frame();
			commands.Frame();
			var wait = (i + 1) * Player.FrameTime * 1000 - clock.ElapsedMilliseconds;
			if (wait > 0) Thread.Sleep((int)wait);
		}
		Player.Quit();
		server?.Stop();
		return 0;
	}

	/// <summary>
	/// Copies the package's data from source into run/Data, each "name.assetbundle" folder zipped to
	/// "name=md5.assetbundle" and listed in the MD5 list, and points the player's folders into run.
	/// </summary>
	internal static void Prepare(string source, string run)
	{
		run = Path.GetFullPath(run);
		var data = Path.Combine(run, "Data");
		if (Directory.Exists(data)) Directory.Delete(data, true);
		Copy(source, data);
		foreach (var cdn in Directory.GetDirectories(Path.Combine(data, Cdn)))
		{
			var list = new StringBuilder();
			foreach (var dir in Directory.GetDirectories(cdn, "*.assetbundle", SearchOption.AllDirectories))
			{
				var ms = new MemoryStream();
				using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
					foreach (var f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
						using (var e = zip.CreateEntry(Path.GetRelativePath(dir, f).Replace('\\', '/')).Open())
						using (var s = File.OpenRead(f)) s.CopyTo(e);
				var bytes = ms.ToArray();
				var md5 = Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
				Directory.Delete(dir, true);
				File.WriteAllBytes(dir.Substring(0, dir.Length - ".assetbundle".Length) + "=" + md5 + ".assetbundle", bytes);
				list.Append(Path.GetRelativePath(cdn, dir).Replace('\\', '/') + "=" + md5 + "," + bytes.Length + "\n");
			}
			File.WriteAllText(Path.Combine(cdn, "res.md5.txt"), list.ToString());
		}
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(run, "Persistent"));
		Environment.SetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(run, "Cache"));
		Player.Platform = RuntimePlatform.Android;
	}

	static void Copy(string from, string to)
	{
		Directory.CreateDirectory(to);
		foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
		foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
	}

	/// <summary>Writes the server address where the game reads it (host;zone;channel;ambush, the analytics address left empty: none is posted) and loads the boot scene.</summary>
	static void Boot(string hostUrl, string zone, string channel)
	{
		var settings = Path.Combine(Application.persistentDataPath, "Settings");
		Directory.CreateDirectory(settings);
		File.WriteAllText(Path.Combine(settings, "extrazonelist.welveren"), hostUrl + ";" + zone + ";" + channel + ";");
		GC.KeepAlive(typeof(SceneInit)); // loads the game's scripts, where the scene's types are looked up
		Player.LoadScene(BootScene);
	}

	/// <summary>
	/// The player at the screen: on the login screen, a second after each is shown, presses Enter, then types the
	/// account and password and logs in.
	/// </summary>
	sealed class User
	{
		readonly string account, password;
		int step, shown;
		public User(string account, string password) { this.account = account; this.password = password; }

		public void Frame()
		{
			Player.RunFrame();
			var scene = UnityEngine.Object.FindObjectOfType<LoginSceneCtrl>();
			var at = scene == null || step > 1 ? null : scene.transform.Find(step == 0 ? "LoginRoot/Login/EnterGame" : "LoginRoot/RootLogin/RootTween");
			if (at == null || !at.gameObject.activeInHierarchy) { shown = 0; return; }
			if (++shown < 1 / Player.FrameTime) return;
			if (step++ == 0) { UICamera.Click(at.gameObject); return; }
			at.Find("InputName").GetComponent<UIInput>().value = account;
			at.Find("InputPasswd").GetComponent<UIInput>().value = password;
			UICamera.Click(at.Find("BtnEnter").gameObject);
		}
	}
}
