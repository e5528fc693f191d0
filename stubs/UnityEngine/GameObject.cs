// Stand-in for Unity's UnityEngine.GameObject: a named node with a Transform and components; SetActive
// runs Awake (first time), OnEnable and OnDisable down the tree, as activeInHierarchy changes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        // A prefab asset (Engine.MarkPrefab): outside the scene, so it and its children are never active in it.
        [NonSerialized] internal bool prefab;
        [NonSerialized] Transform tr;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform();
            tr.go = this;
            this.components.Add(tr);
            Engine.objects.Add(this);
            foreach (Type t in components)
                AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTransform)
                {
                    if (!t.go.active || t.go.prefab)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy)
            {
                if (value)
                    Activate();
                else
                    Deactivate();
            }
        }

        internal void Activate()
        {
            foreach (Component c in components.ToArray())
            {
                if (destroyed || !activeInHierarchy)
                    return;
                if (c is MonoBehaviour mb && mb)
                    mb.Wake();
            }
            foreach (Transform child in tr.children.ToArray())
            {
                if (child.go.active && !destroyed && activeInHierarchy)
                    child.go.Activate();
            }
        }

        internal void Deactivate()
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.enabledActive)
                        mb.Disable();
                    Scheduler.StopAll(mb);
                }
            }
            foreach (Transform child in tr.children.ToArray())
            {
                if (child.go.active)
                    child.go.Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType != tr.GetType())
                    tr = tr.Replace((Transform)Cloner.Create(componentType));
                return tr;
            }
            for (Type t = componentType; t != null; t = t.BaseType)
            {
                foreach (CustomAttributeData a in t.GetCustomAttributesData())
                {
                    // Only the first type given to RequireComponent is added in this stub; Unity
                    // also adds the second and third types when they are given.
                    if (a.AttributeType == typeof(RequireComponent) && a.ConstructorArguments[0].Value is Type need && GetComponent(need) == null)
                        AddComponent(need);
                }
            }
            var c = (Component)Cloner.Create(componentType);
            c.go = this;
            Cloner.FillDefaults(c, 0);
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy)
                    mb.Wake();
            }
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                    list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (Component c in go.components)
            {
                if (c is T t)
                    list.Add(t);
            }
            foreach (Transform child in go.tr.children)
                Collect(child.go, includeInactive, list);
        }
    }
}
