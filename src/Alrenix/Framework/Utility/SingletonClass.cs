using UnityEngine;

namespace Alrenix.Framework.Utility
{
    /// <summary>
    /// Plain singleton, created on first use. An engine reset drops it, as a restart of the game
    /// would, so subscriptions of destroyed objects do not outlive their scene.
    /// </summary>
    public class SingletonClass<T> where T : class, new()
    {
        static T instance;

        static SingletonClass()
        {
            Engine.OnReset += () => instance = null;
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = new T();
                return instance;
            }
        }

        public static bool InstanceExists()
        {
            return instance != null;
        }
    }
}
