// Stand-in for PlayerPrefs: in memory; Save() writes them as JSON to the host's PlayerPrefsFile, read back when the host names it.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}
		static Store s_oStore = new Store();

		internal static void Load(string sFile) { s_oStore = sFile != null && File.Exists(sFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(sFile)) : new Store(); }
		/// <summary>
		/// Writes nothing when the host names no file, and nothing is written on quit; Unity stores
		/// the prefs on disk and also writes them when the application quits.
		/// </summary>
		public static void Save() { if (UnityHost.PlayerPrefsFile != null) File.WriteAllText(UnityHost.PlayerPrefsFile, JsonSerializer.Serialize(s_oStore)); }

		static T Get<T>(Dictionary<string, T> d, string key, T defaultValue) { T v; return d.TryGetValue(key, out v) ? v : defaultValue; }
		static void Set<T>(Dictionary<string, T> d, string key, T value) { DeleteKey(key); d[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Get(s_oStore.Ints, key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(s_oStore.Floats, key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(s_oStore.Strings, key, defaultValue); }
		public static void SetInt(string key, int value) { Set(s_oStore.Ints, key, value); }
		public static void SetFloat(string key, float value) { Set(s_oStore.Floats, key, value); }
		public static void SetString(string key, string value) { Set(s_oStore.Strings, key, value); }
		public static bool HasKey(string key) { return s_oStore.Ints.ContainsKey(key) || s_oStore.Floats.ContainsKey(key) || s_oStore.Strings.ContainsKey(key); }
		public static void DeleteKey(string key) { s_oStore.Ints.Remove(key); s_oStore.Floats.Remove(key); s_oStore.Strings.Remove(key); }
	}
}
