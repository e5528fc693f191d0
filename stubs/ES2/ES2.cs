// Stand-in for Easy Save 2 (global ES2): typed values by key, kept as JSON in es2.json in Engine.DataDir,
// written at every Save and read again when Engine.DataDir changes or the engine is reset.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
	const string FileName = "es2.json";
	static readonly Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
	static string loadedDir;
	static bool loaded;

	static ES2()
	{
		Engine.OnReset += () => loaded = false;
	}

	public static bool Exists(string identifier)
	{
		return Values().ContainsKey(identifier);
	}

	public static T Load<T>(string identifier)
	{
		if (!Values().TryGetValue(identifier, out JsonElement e))
			throw new KeyNotFoundException("ES2: no data saved under " + identifier);
		return e.Deserialize<T>();
	}

	public static void Save<T>(T param, string identifier)
	{
		Values()[identifier] = JsonSerializer.SerializeToElement(param);
		if (!string.IsNullOrEmpty(loadedDir))
		{
			Directory.CreateDirectory(loadedDir);
			File.WriteAllText(Path.Combine(loadedDir, FileName), JsonSerializer.Serialize(values));
		}
	}

	static Dictionary<string, JsonElement> Values()
	{
		if (loaded && loadedDir == Engine.DataDir)
			return values;
		loaded = true;
		loadedDir = Engine.DataDir;
		values.Clear();
		string path = string.IsNullOrEmpty(loadedDir) ? null : Path.Combine(loadedDir, FileName);
		if (path != null && File.Exists(path))
		{
			foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
				values[kv.Key] = kv.Value.Clone();
		}
		return values;
	}
}
