// Stand-in for Easy Save 2 (global ES2): typed values by key, kept as JSON in es2.json in Engine.DataDir,
// written at every Save and read again after each Engine.Reset.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class ES2
{
    static readonly DataFile<JsonElement> file = new DataFile<JsonElement>("es2.json");

    public static bool Exists(string identifier)
    {
        return file.Values.ContainsKey(identifier);
    }

    public static T Load<T>(string identifier)
    {
        if (!file.Values.TryGetValue(identifier, out JsonElement e))
            throw new KeyNotFoundException("ES2: no data saved under " + identifier);
        return e.Deserialize<T>();
    }

    public static void Save<T>(T param, string identifier)
    {
        file.Values[identifier] = JsonSerializer.SerializeToElement(param);
        file.Write();
    }
}
