// Stand-in for the Unity engine's PlayerPrefs (not the real engine): a key-value store saved as JSON in
// $GAME_PREFS_DIR/prefs.json (default <LocalApplicationData>/runner-game/prefs.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

// The HSPlayerPrefs stand-in (stubs/Plugins) loads through PlayerPrefs.Load.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Plugins")]

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		internal static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
				if (string.IsNullOrEmpty(dir))
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "runner-game");
				return Path.Combine(dir, "prefs.json");
			}
		}

		/// Reads the file unless already loaded; values set since the load are kept.
		internal static void Load() { _ = S; }

		/// Drops what is in memory; the next use reads the file again.
		internal static void Reload() { store = null; }

		static Store S
		{
			get
			{
				if (store != null) return store;
				string path = FilePath;
				try
				{
					store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : null;
				}
				catch (Exception e)
				{
					Debug.LogError("PlayerPrefs: cannot read " + path + ": " + e.Message);
				}
				return store ??= new Store();
			}
		}

		static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; }

		public static int GetInt(string key) { return S.ints.TryGetValue(key, out int v) ? v : 0; }
		public static float GetFloat(string key) { return S.floats.TryGetValue(key, out float v) ? v : 0f; }
		public static string GetString(string key) { return S.strings.TryGetValue(key, out string v) ? v : ""; }

		public static bool HasKey(string key) { return S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); }

		public static void Save()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
