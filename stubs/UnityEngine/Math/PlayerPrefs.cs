// Stand-in for Unity's UnityEngine.PlayerPrefs: typed values by key, kept in memory and written to
// playerprefs.json in Engine.DataDir at every change; read again after each Engine.Reset. DataFile, the
// file of values by key, serves PlayerPrefs and ES2 alike.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each entry is [type, text]: "i" int, "f" float, "s" string.
        static readonly DataFile<string[]> file = new DataFile<string[]>("playerprefs.json");

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string text = Get(key, "i");
            return text != null ? int.Parse(text, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string text = Get(key, "f");
            return text != null ? float.Parse(text, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key) { return Get(key, "s") ?? ""; }

        public static bool HasKey(string key) { return file.Values.ContainsKey(key); }

        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }

        public static void DeleteAll()
        {
            file.Values.Clear();
            file.Write();
        }

        // The key's text when its value has that type, else null.
        static string Get(string key, string type)
        {
            return file.Values.TryGetValue(key, out string[] e) && e[0] == type ? e[1] : null;
        }

        static void Set(string key, string type, string text)
        {
            file.Values[key] = new[] { type, text };
            file.Write();
        }
    }

    // A JSON file of values by key in Engine.DataDir: read on first use after each Engine.Reset, written whole
    // (keys in order) at every change; with no data folder the values live in memory only.
    internal sealed class DataFile<T>
    {
        readonly string fileName;
        readonly Dictionary<string, T> values = new Dictionary<string, T>();
        bool loaded;

        internal DataFile(string fileName)
        {
            this.fileName = fileName;
            Engine.OnReset += () => loaded = false;
        }

        internal Dictionary<string, T> Values
        {
            get
            {
                if (loaded)
                    return values;
                loaded = true;
                values.Clear();
                string path = FilePath();
                if (path != null && File.Exists(path))
                {
                    foreach (var e in JsonSerializer.Deserialize<Dictionary<string, T>>(File.ReadAllText(path)))
                        values[e.Key] = e.Value;
                }
                return values;
            }
        }

        internal void Write()
        {
            string path = FilePath();
            if (path == null)
                return;
            Directory.CreateDirectory(Engine.DataDir);
            var sorted = new SortedDictionary<string, T>(values, StringComparer.Ordinal);
            File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(sorted, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(path + ".tmp", path, true);
        }

        string FilePath()
        {
            return string.IsNullOrEmpty(Engine.DataDir) ? null : Path.Combine(Engine.DataDir, fileName);
        }
    }
}
