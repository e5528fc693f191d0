using UnityEngine;

namespace Alrenix.Framework.Utility
{
    /// <summary>
    /// MonoBehaviour singleton. Awake records the instance and calls AwakeSingleton; before that,
    /// Instance finds the live object of the type, so callers may reach it before its Awake.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = FindObjectOfType<T>();
                return instance;
            }
        }

        public static bool InstanceExists()
        {
            return Instance != null;
        }

        void Awake()
        {
            instance = this as T;
            AwakeSingleton();
        }

        protected virtual void AwakeSingleton()
        {
        }
    }
}
