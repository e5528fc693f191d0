/*
 * Lazily creates one shared instance of T per type argument on first Instance access.
 */
namespace Alrenix.Framework.Utility
{
    /// <summary>
    /// Plain singleton, created on first use.
    /// </summary>
    public class SingletonClass<T> where T : class, new()
    {
        static T instance;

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
            // Checks the field directly, so unlike Instance it never creates one.
            return instance != null;
        }
    }
}
