// Stand-in for Unity's UnityEngine.PlayerPrefs: typed values by key, kept in memory and written to
// playerprefs.json in Engine.DataDir at every change; read again after each Engine.Reset.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class PlayerPrefs
	{
		const string FileName = "playerprefs.json";
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_loadedDir;
		static bool s_loaded;

		static PlayerPrefs()
		{
			Engine.OnReset += () => s_loaded = false;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Values().TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		}

		public static string GetString(string key)
		{
			return Values().TryGetValue(key, out object v) && v is string s ? s : "";
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static void DeleteAll()
		{
			Values().Clear();
			Write();
		}

		static void Set(string key, object value)
		{
			Values()[key] = value;
			Write();
		}

		static Dictionary<string, object> Values()
		{
			string dir = Engine.DataDir;
			if (s_loaded && dir == s_loadedDir)
				return s_values;
			s_loaded = true;
			s_loadedDir = dir;
			s_values.Clear();
			string path = dir == null ? null : Path.Combine(dir, FileName);
			if (path == null || !File.Exists(path))
				return s_values;
			// Each entry is [type, text]: "i" int, "f" float, "s" string.
			var entries = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
			foreach (var e in entries)
			{
				string text = e.Value[1];
				if (e.Value[0] == "i")
					s_values[e.Key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (e.Value[0] == "f")
					s_values[e.Key] = float.Parse(text, CultureInfo.InvariantCulture);
				else
					s_values[e.Key] = text;
			}
			return s_values;
		}

		static void Write()
		{
			if (s_loadedDir == null)
				return;
			var entries = new SortedDictionary<string, string[]>(System.StringComparer.Ordinal);
			foreach (var e in s_values)
			{
				if (e.Value is int i)
					entries[e.Key] = new[] { "i", i.ToString(CultureInfo.InvariantCulture) };
				else if (e.Value is float f)
					entries[e.Key] = new[] { "f", f.ToString("R", CultureInfo.InvariantCulture) };
				else
					entries[e.Key] = new[] { "s", (string)e.Value };
			}
			Directory.CreateDirectory(s_loadedDir);
			string path = Path.Combine(s_loadedDir, FileName);
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(entries, new JsonSerializerOptions { WriteIndented = true }));
			File.Move(path + ".tmp", path, true);
		}
	}
}
