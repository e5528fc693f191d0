// Stand-in for Tapjoy's Unity plugin internals (TapjoyUnity.Internal): it keeps the scene delegates and the
// scene events it is handed, counts installs and hook registrations, and records the events in Events.
using System;
using System.Collections.Generic;

namespace TapjoyUnity.Internal
{
    public static class ApiBindingAndroid
    {
        public static int InstallCount { get; private set; }

        public static void Install()
        {
            InstallCount++;
        }
    }
}

namespace TapjoyUnity.Internal.UnityCompat
{
    // Keeps the scene's name, which the recorded events show.
    public class SceneCompat
    {
        public readonly string name;

        public SceneCompat(UnityEngine.SceneManagement.Scene scene, bool isValid, int buildIndex, string name, string path)
        {
            this.name = name;
        }
    }

    public static class UnityDependency
    {
        public static Func<int> sceneCount;
        public static Func<SceneCompat> GetActiveScene;
        public static Func<int, SceneCompat> GetSceneAt;
        public static Func<object, string> ToJson;

        // Scene events received, e.g. "loaded Main 0", "activeChanged  -> Main", "unloaded Main".
        public static readonly List<string> Events = new List<string>();

        // How many of the four delegates (sceneCount, GetActiveScene, GetSceneAt, ToJson) have been handed over.
        public static int RegisteredCount
        {
            get { return (sceneCount != null ? 1 : 0) + (GetActiveScene != null ? 1 : 0) + (GetSceneAt != null ? 1 : 0) + (ToJson != null ? 1 : 0); }
        }

        public static void OnActiveSceneChanged(SceneCompat oldScene, SceneCompat newScene)
        {
            Events.Add("activeChanged " + oldScene.name + " -> " + newScene.name);
        }

        public static void OnSceneLoaded(SceneCompat scene, int mode)
        {
            Events.Add("loaded " + scene.name + " " + mode);
        }

        public static void OnSceneUnloaded(SceneCompat scene)
        {
            Events.Add("unloaded " + scene.name);
        }
    }
}
