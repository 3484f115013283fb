// Stand-ins for UnityEngine.TextAsset, Resources and AssetBundle. Resources are files under <dataPath>/Resources
// (or UNITY_RESOURCES_PATH): "<path>.prefab" a prefab (see PrefabFile), "<path>.asset" a ScriptableObject,
// "<path>.txt/.bytes/.xml/.json/.csv" or "<path>" a TextAsset. Art (textures, sprites, audio, materials...) is not
// here: asking for such a type gives a blank object of that type. An asset bundle is a zip archive of such files;
// its assets are found by entry path in any case and keep their file names; its main asset is the first entry; an
// asset's object field may name another of its entries.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] content;
		internal TextAsset(byte[] bytes, string name) { content = bytes; this.name = name; }
		public string text { get { using (var r = new StreamReader(new MemoryStream(content), Encoding.UTF8, true)) return r.ReadToEnd(); } }
		public byte[] bytes { get { return content; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string Root
		{
			get { var s = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH"); return string.IsNullOrEmpty(s) ? Path.Combine(Application.dataPath, "Resources") : s; }
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (cache.TryGetValue(path, out var o) && o != null)
			{
				if (systemTypeInstance.IsInstanceOfType(o)) return o;
				if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			}
			// A typed load of an art type such as Texture2D gives a blank object even when no file
			// is there, whereas Unity's Resources.Load gives null for a missing asset.
			o = AssetFile.Load(Path.Combine(Root, path), systemTypeInstance);
			if (o != null && !(o is Component) && (!cache.TryGetValue(path, out var old) || old == null)) cache[path] = o;
			return o;
		}
		/// <summary>
		/// The asset is loaded synchronously before the request is returned, whereas Unity loads it
		/// over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path) { var r = new ResourceRequest { asset = Load(path) }; r.Complete(); return r; }
		/// <summary>
		/// This frees nothing, whereas Unity unloads the assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation().Complete(); }
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var kv in new List<KeyValuePair<string, Object>>(cache)) if (kv.Value == assetToUnload) cache.Remove(kv.Key);
		}
		// Every object of the type, inactive ones and loaded assets included.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var l = new List<Object>();
			foreach (var a in cache.Values) if (a != null && type.IsInstanceOfType(a)) l.Add(a);
			foreach (var go in Engine.GameObjects())
			{
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (var c in go.componentList) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			return l.ToArray();
		}
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, Func<byte[]>> entries = new Dictionary<string, Func<byte[]>>();
		readonly List<string> entryNames = new List<string>();
		readonly Dictionary<string, string> entryFiles = new Dictionary<string, string>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal AssetBundle(string name) { this.name = name; }
		internal static AssetBundle FromZip(byte[] data, string name)
		{
			var b = new AssetBundle(name);
			using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				foreach (var e in zip.Entries)
				{
					if (e.FullName.EndsWith("/")) continue;
					var ms = new MemoryStream();
					using (var s = e.Open()) s.CopyTo(ms);
					var bytes = ms.ToArray();
					b.Add(e.FullName, () => bytes);
				}
			return b;
		}
		void Add(string entry, Func<byte[]> read)
		{
			var n = entry.Replace('\\', '/').ToLowerInvariant();
			entries[n] = read;
			entryFiles[n] = entry;
			entryNames.Add(n);
		}
		string Match(string name)
		{
			var n = name.Replace('\\', '/').ToLowerInvariant();
			foreach (var e in entryNames)
				if (e == n || Path.ChangeExtension(e, null) == n || Path.GetFileName(e) == n || Path.GetFileNameWithoutExtension(e) == n) return e;
			return null;
		}
		Object Get(string entry, Type type)
		{
			if (entry == null) return null;
			var key = entry + "|" + type.FullName;
			if (!loaded.TryGetValue(key, out var o) || o == null) loaded[key] = o = AssetFile.FromBytes(entryFiles[entry], entries[entry](), type, this);
			return o;
		}

		public Object mainAsset { get { return entryNames.Count > 0 ? Get(entryNames[0], typeof(Object)) : null; } }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type) { return Get(Match(name), type); }
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			var r = new AssetBundleRequest { asset = LoadAsset(name, type) };
			r.Complete();
			return r;
		}
		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
		public T[] LoadAllAssets<T>() where T : Object { return Array.ConvertAll(LoadAllAssets(typeof(T)), o => (T)o); }
		public Object[] LoadAllAssets(Type type)
		{
			var l = new List<Object>();
			foreach (var e in entryNames) { var o = Get(e, type); if (o != null && type.IsInstanceOfType(o)) l.Add(o); }
			return l.ToArray();
		}
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var o in loaded.Values) if (o != null) Engine.DestroyNow(o);
			loaded.Clear();
			entries.Clear();
			entryNames.Clear();
		}
		public void Unload() { Unload(false); }

		/// <summary>
		/// This reads a zip archive, not Unity's asset bundle format.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary) { return FromZip(binary, ""); }
	}
}

namespace UnityEngine.StandIn
{
	internal static class AssetFile
	{
		static readonly string[] textExtensions = { ".txt", ".bytes", ".xml", ".json", ".csv", ".html", ".htm", ".yaml", ".fnt", "" };

		// Loads "<basePath>.<ext>" as the asked type.
		internal static Object Load(string basePath, Type type)
		{
			bool any = type == typeof(Object);
			if ((any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && File.Exists(basePath + ".prefab"))
				return FromBytes(basePath + ".prefab", File.ReadAllBytes(basePath + ".prefab"), type);
			if ((any || typeof(ScriptableObject).IsAssignableFrom(type)) && File.Exists(basePath + ".asset"))
				return FromBytes(basePath + ".asset", File.ReadAllBytes(basePath + ".asset"), type);
			if (any || type == typeof(TextAsset))
				foreach (var ext in textExtensions) if (File.Exists(basePath + ext)) return FromBytes(basePath + ext, File.ReadAllBytes(basePath + ext), typeof(TextAsset));
			if (!any) return Blank(type, Path.GetFileName(basePath));
			var dir = Path.GetDirectoryName(basePath);
			if (Directory.Exists(dir))
				foreach (var f in Directory.GetFiles(dir, Path.GetFileName(basePath) + ".*")) if (ArtType(f) != null) return Blank(ArtType(f), Path.GetFileName(basePath));
			return null;
		}

		internal static Object FromBytes(string file, byte[] bytes, Type type, AssetBundle bundle = null)
		{
			var ext = Path.GetExtension(file).ToLowerInvariant();
			var name = Path.GetFileNameWithoutExtension(file);
			if (ext == ".prefab")
			{
				if (!(type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return null;
				var go = PrefabFile.Read(new TextAsset(bytes, name).text, false, name)[0];
				return type == typeof(Object) || type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (ext == ".asset") return PrefabFile.ReadAsset(new TextAsset(bytes, name).text, type == typeof(Object) ? typeof(ScriptableObject) : type, name, bundle);
			var art = ArtType(file);
			if (art == null) return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(bytes, name) : null;
			var o = type.IsAssignableFrom(art) ? Blank(art, name) : Blank(type, name);
			if (o is AudioClip clip) clip.ReadWav(bytes);
			return o;
		}

		static Type ArtType(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": return Engine.FindType("UnityEngine.Texture2D");
				case ".wav": case ".mp3": case ".ogg": return Engine.FindType("UnityEngine.AudioClip");
				case ".mat": return Engine.FindType("UnityEngine.Material");
				case ".shader": return Engine.FindType("UnityEngine.Shader");
				case ".anim": return Engine.FindType("UnityEngine.AnimationClip");
				default: return null;
			}
		}

		// A blank object of an art type that is not here (the nearest concrete UnityEngine type for an abstract one).
		internal static Object Blank(Type type, string name)
		{
			if (type == null || typeof(Component).IsAssignableFrom(type) || typeof(GameObject) == type || typeof(TextAsset) == type || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			if (type.IsAbstract) type = Array.Find(typeof(Object).Assembly.GetTypes(), t => !t.IsAbstract && type.IsAssignableFrom(t) && t.Namespace == "UnityEngine");
			if (type == null || type == typeof(Object)) return null;
			var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Array.Sort(ctors, (a, b) => a.GetParameters().Length - b.GetParameters().Length);
			Object o;
			if (ctors.Length == 0) o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			else o = (Object)ctors[0].Invoke(Array.ConvertAll(ctors[0].GetParameters(), p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null));
			o.name = name;
			return o;
		}
	}
}
