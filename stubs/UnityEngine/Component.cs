// Stand-in for Unity's UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject: components
// reach their GameObject; MonoBehaviours get messages by name (private ones too, base classes included),
// coroutines and Invoke timers from the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (this is MonoBehaviour mb && mb.awoken && go.activeInHierarchy && mb)
                {
                    if (value && !mb.enabledActive)
                        mb.Enable();
                    else if (!value && mb.enabledActive)
                        mb.Disable();
                }
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool enabledActive;

        // Awake the first time, then OnEnable when enabled on an active object.
        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
            }
            if (enabled && !enabledActive && go.activeInHierarchy && this)
                Enable();
        }

        internal void Enable()
        {
            enabledActive = true;
            Messages.Send(this, "OnEnable");
        }

        internal void Disable()
        {
            enabledActive = false;
            Messages.Send(this, "OnDisable");
        }

        internal void Forget()
        {
            enabledActive = false;
            Scheduler.StopAll(this);
            Scheduler.CancelInvokes(this, null);
            Engine.behaviours.Remove(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine); }

        /// <summary>
        /// Only a method with no parameters is found; when there is none, this throws
        /// MissingMethodException, whereas Unity logs that the coroutine couldn't be started and
        /// goes on.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, 0);
            if (m == null)
                throw new MissingMethodException(GetType().Name, methodName);
            return Scheduler.Start(this, (IEnumerator)m.Invoke(this, null));
        }

        /// <summary>
        /// Unity also offers StopCoroutine(string) and StopAllCoroutines, which are absent here, so
        /// a coroutine started by name can only be stopped through the Coroutine it returned.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) { Scheduler.Stop(this, routine, null); }
        public void StopCoroutine(Coroutine routine) { Scheduler.Stop(this, null, routine); }

        public void Invoke(string methodName, float time) { Scheduler.AddInvoke(this, methodName, time); }
        /// <summary>
        /// Unity also has a CancelInvoke() without a name that cancels every pending Invoke; only
        /// the named form exists here.
        /// </summary>
        public void CancelInvoke(string methodName) { Scheduler.CancelInvokes(this, methodName); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Cloner.Create(typeof(T));
            Cloner.FillDefaults(so, 0);
            so.name = "";
            Messages.Send(so, "Awake");
            Messages.Send(so, "OnEnable");
            return so;
        }
    }

    // Message dispatch by name: the first method of that name up the class chain, private ones too.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (cache.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            return cache[key] = found;
        }

        internal static void Send(Object target, string name, object arg = null)
        {
            // A component already handed to Destroy is not woken or enabled any more.
            if ((name == "Awake" || name == "OnEnable" || name == "Start") && Engine.pendingDestroy.Contains(target))
                return;
            MethodInfo m = arg == null ? Find(target.GetType(), name, 0) : Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0);
            if (m == null)
                return;
            try
            {
                m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }
    }
}
