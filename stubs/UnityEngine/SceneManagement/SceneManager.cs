// Stand-in for Unity's UnityEngine.SceneManagement: the one scene the host builds in code. The host
// names it with SceneManager.LoadScene once its objects exist, which makes it the active scene and
// raises sceneLoaded and activeSceneChanged as Unity does when a scene has loaded.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        readonly int handle;
        readonly string sceneName;

        internal Scene(int handle, string sceneName)
        {
            this.handle = handle;
            this.sceneName = sceneName;
        }

        public string name { get { return sceneName; } }
        public string path { get { return handle == 0 ? null : "Assets/Scenes/" + sceneName + ".unity"; } }
        public int buildIndex { get { return handle == 0 ? -1 : 0; } }

        public bool IsValid() { return handle != 0; }
    }

    public static class SceneManager
    {
        static Scene active;
        static int handles;

        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        static SceneManager()
        {
            Engine.OnReset += () => active = default(Scene);
        }

        public static int sceneCount { get { return active.IsValid() ? 1 : 0; } }

        public static Scene GetActiveScene() { return active; }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= sceneCount)
                throw new ArgumentException("Invalid scene index " + index);
            return active;
        }

        // Replaces the active scene by one of that name; the objects are the host's to build.
        public static void LoadScene(string sceneName)
        {
            Scene old = active;
            active = new Scene(++handles, sceneName);
            if (old.IsValid())
                sceneUnloaded?.Invoke(old);
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(old, active);
        }
    }
}
