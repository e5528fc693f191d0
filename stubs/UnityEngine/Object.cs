// Stand-in for Unity's UnityEngine.Object: names, a destroyed object that equals null and is false,
// Destroy at the end of the frame, Instantiate (a copy of the whole hierarchy whose inner references
// point at the copies, as Unity's serializer does) and FindObject(s)OfType over live active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string objectName;

        public string name
        {
            get { return this is Component c ? c.go.name : objectName; }
            set
            {
                if (this is Component c)
                    c.go.name = value;
                else
                    objectName = value;
            }
        }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static implicit operator bool(Object exists) { return Alive(exists); }

        public static bool operator ==(Object a, Object b)
        {
            bool aa = Alive(a), ba = Alive(b);
            return aa && ba ? ReferenceEquals(a, b) : aa == ba;
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !Alive(this);
        }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !Engine.pendingDestroy.Contains(obj))
                Engine.pendingDestroy.Add(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            if (Alive(obj))
                Engine.timedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }

        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

        // Every object stays until Engine.Reset; loading another scene does not happen here.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        // Every caller instantiates a GameObject.
        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity also accepts a component, clones its whole GameObject and returns the copy's
            // matching component; here a component original casts to null, so Clone throws.
            var source = original as GameObject;
            GameObject copy = Cloner.Clone(source);
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            return Cloner.Activate<T>(copy);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject copy = Cloner.Clone(original as GameObject);
            copy.transform.Attach(parent, false);
            return Cloner.Activate<T>(copy);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject copy = Cloner.Clone(original as GameObject);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            return Cloner.Activate<T>(copy);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            // Only components are matched, so asking for GameObject itself finds nothing, whereas
            // Unity returns the active GameObjects.
            foreach (GameObject go in Engine.objects)
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is T t)
                        found.Add(t);
                }
            }
            return found.ToArray();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Alive(obj))
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    go.Deactivate();
                DestroyTree(go);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            else
            {
                var c = (Component)obj;
                End(c);
                c.go.components.Remove(c);
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray())
                End(c);
            go.destroyed = true;
            Engine.objects.Remove(go);
        }

        // OnDisable if still enabled, OnDestroy if it was awoken; its coroutines and timers stop.
        static void End(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledActive)
                    mb.Disable();
                if (mb.awoken)
                    Messages.Send(mb, "OnDestroy");
                mb.Forget();
            }
            c.destroyed = true;
        }
    }

    // Unity's serializer as Instantiate and component creation see it. Fields of the game's classes are
    // copied when Unity would serialize them (public or [SerializeField], not [NonSerialized], of a
    // serializable type); stand-in classes (this assembly) copy every field but [NonSerialized] ones.
    // Lists, arrays and [Serializable] classes are copied by value, Objects by reference, remapped
    // to their copies when they lie inside the copied hierarchy.
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static GameObject Clone(GameObject root)
        {
            if (ReferenceEquals(root, null))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject rootCopy = Build(root, map, pairs);
            rootCopy.name = root.name + "(Clone)";
            foreach (var p in pairs)
                CopyFields(p.Key, p.Value, map);
            foreach (var p in pairs)
            {
                FillDefaults(p.Value, 0);
                if (p.Value is MonoBehaviour mb)
                    Engine.behaviours.Add(mb);
            }
            return rootCopy;
        }

        static GameObject Build(GameObject o, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var c = new GameObject(o.name, o.transform.GetType());
            c.active = o.active;
            map[o] = c;
            foreach (Component comp in o.components)
            {
                Component nc = comp is Transform ? c.transform : (Component)Create(comp.GetType());
                if (!(comp is Transform))
                {
                    nc.go = c;
                    c.components.Add(nc);
                }
                map[comp] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(comp, nc));
            }
            foreach (Transform child in o.transform.children)
            {
                GameObject cc = Build(child.gameObject, map, pairs);
                cc.transform.parentTransform = c.transform;
                c.transform.children.Add(cc.transform);
            }
            return c;
        }

        // Awake and OnEnable run on the copy when it is active.
        internal static T Activate<T>(GameObject copy) where T : Object
        {
            if (copy.activeInHierarchy)
                copy.Activate();
            return (T)(Object)copy;
        }

        // Through the parameterless constructor (or one taking only optional or params arguments) so field initializers run.
        internal static object Create(Type t)
        {
            foreach (ConstructorInfo c in t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                ParameterInfo[] ps = c.GetParameters();
                if (Array.TrueForAll(ps, p => p.IsOptional || p.IsDefined(typeof(ParamArrayAttribute))))
                    return c.Invoke(Array.ConvertAll(ps, p => p.IsOptional ? p.DefaultValue : Array.CreateInstance(p.ParameterType.GetElementType(), 0)));
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached))
                return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)))
                        continue;
                    if (f.DeclaringType.Assembly == stubs
                        || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serializable(f.FieldType)))
                        list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Unity does not serialize a list or array whose elements are themselves lists or
            // arrays; this check accepts them through the recursion, so such fields are copied
            // here.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return ByValue(t);
        }

        // Plain data copied member by member: [Serializable] types and this assembly's data classes.
        static bool ByValue(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t))
                return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.Assembly != typeof(object).Assembly || t.Assembly == stubs;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), map));
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v is Delegate)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum)
                return v;
            // Unity's serializer copies each reference to a plain [Serializable] object, list or
            // array separately, so two fields that shared one object get two copies; the map here
            // keeps them sharing a single copy, and it also stops at cycles.
            if (!t.IsValueType && map.TryGetValue(v, out object done))
                return done;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++)
                    na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v)
                    nl.Add(Copy(e, map));
                return nl;
            }
            if (!ByValue(t))
                return v;
            object copy = t.IsValueType ? v : Create(t);
            if (!t.IsValueType)
                map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }

        // Unity never leaves a serialized string, list, array or [Serializable] field of the game's classes null.
        internal static void FillDefaults(object target, int depth)
        {
            if (depth > 6)
                return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == stubs)
                    continue;
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string))
                        v = "";
                    else if (t.IsArray)
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || ByValue(t) && !t.IsValueType)
                        v = Create(t);
                    else
                        continue;
                    if (!t.IsArray && !(v is string) && !(v is IList))
                        FillDefaults(v, depth + 1);
                    f.SetValue(target, v);
                }
                else if (ByValue(t) && t.Assembly != stubs)
                {
                    FillDefaults(v, depth + 1);
                    if (t.IsValueType)
                        f.SetValue(target, v);
                }
            }
        }
    }
}
