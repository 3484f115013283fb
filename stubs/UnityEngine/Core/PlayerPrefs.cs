// Stand-in for UnityEngine.PlayerPrefs: values kept in <persistentDataPath>/PlayerPrefs.json (an int as a number, a float
// as [number], a string as a string), written by Save and at quit.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, JsonElement> values;
		/// <summary>
		/// Unity keeps these values in the registry on Windows and in a plist on macOS, not in a
		/// JSON file.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();
				return values;
			}
		}
		static void Set(string key, object value) { Prefs[key] = JsonSerializer.SerializeToElement(value); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, new[] { value }); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Array ? (float)e[0].GetDouble() : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void DeleteAll() { Prefs.Clear(); }
		public static void Save() { if (values != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }
	}
}
