// Stand-in for ClockStone's SingletonMonoBehaviour<T>: Instance is the live instance, set in Awake or found
// among the live objects on first use.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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

    void Awake()
    {
        if (instance == null)
            instance = this as T;
    }
}
