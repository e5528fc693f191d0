/*
 * Runs one-time setup that installs the Android API binding and connects Unity's scene manager to
 * the UnityDependency delegates. Scene events and scene queries are forwarded as SceneCompat
 * values. A static flag limits this setup to the first Awake of any instance, so the handlers are
 * never subscribed twice.
 */
using TapjoyUnity.Internal;
using TapjoyUnity.Internal.UnityCompat;
using UnityEngine;

namespace TapjoyUnity.Internal
{
    /// <summary>
    /// A <c>MonoBehaviour</c> that is used to ensure initialization is performed on the
    /// execution thread.
    /// </summary>
    public sealed class TapjoyUnityInit : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every instance and survives scene loads.
        /// </summary>
        private static bool initialized;

        void Awake()
        {
            if (!initialized)
            {
                initialized = true;
                ApiBindingAndroid.Install();

                UnityEngine.SceneManagement.SceneManager.activeSceneChanged += (oldScene, newScene) =>
                    UnityDependency.OnActiveSceneChanged(Wrap(oldScene), Wrap(newScene));
                // The load mode is passed on as its integer value.
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
                    UnityDependency.OnSceneLoaded(Wrap(scene), (int)mode);
                UnityEngine.SceneManagement.SceneManager.sceneUnloaded += scene =>
                    UnityDependency.OnSceneUnloaded(Wrap(scene));
                UnityDependency.sceneCount = () => UnityEngine.SceneManagement.SceneManager.sceneCount;
                UnityDependency.GetActiveScene = () => Wrap(UnityEngine.SceneManagement.SceneManager.GetActiveScene());
                UnityDependency.GetSceneAt = (int index) => Wrap(UnityEngine.SceneManagement.SceneManager.GetSceneAt(index));
                UnityDependency.ToJson = UnityEngine.JsonUtility.ToJson;
            }
        }

        /// <summary>
        /// Copies validity, build index, name and path from the scene at the moment of the call.
        /// </summary>
        private static SceneCompat Wrap(UnityEngine.SceneManagement.Scene scene)
        {
            return new SceneCompat(scene, scene.IsValid(), scene.buildIndex, scene.name, scene.path);
        }
    }
}
