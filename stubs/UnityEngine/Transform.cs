// Stand-in for Unity's UnityEngine.Transform and RectTransform: local position, rotation and scale under
// a parent, world values through the parent chain, children in sibling order, Find by name or path,
// enumeration over the children. A RectTransform adds its anchored position (the local x and y) and
// offsetMin.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 m_localPosition;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;
        // The Euler angles last given, returned as given while the rotation stays unchanged (as Unity does).
        bool m_hasEulerHint;
        Vector3 m_eulerHint;
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        protected internal Transform()
        {
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        /// <summary>
        /// Internal in this stub, while Unity's Transform.localRotation is public; code outside the
        /// stub can only set the rotation through rotation, localEulerAngles or Rotate.
        /// </summary>
        internal Quaternion localRotation
        {
            get { return m_localRotation; }
            set
            {
                m_localRotation = value;
                m_hasEulerHint = false;
            }
        }

        public Vector3 localEulerAngles
        {
            get { return m_hasEulerHint ? m_eulerHint : m_localRotation.eulerAngles; }
            set
            {
                m_localRotation = Quaternion.Euler(value);
                m_eulerHint = value;
                m_hasEulerHint = true;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? m_localPosition : parentTransform.TransformPoint(m_localPosition); }
            set { m_localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? m_localRotation : parentTransform.rotation * m_localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        /// <summary>
        /// Read-only in this stub, unlike Unity, where setting eulerAngles sets the world rotation.
        /// </summary>
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? m_localScale : Vector3.Scale(parentTransform.lossyScale, m_localScale); }
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return parentTransform == null ? p : parentTransform.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
        }

        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                    t = t.parentTransform;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
                return;
            for (Transform t = parent; t != null; t = t.parentTransform)
            {
                if (t == this)
                    return;
            }
            bool was = go.activeInHierarchy;
            Attach(parent, worldPositionStays);
            bool now = go.activeInHierarchy;
            if (was != now)
            {
                if (now)
                    go.Activate();
                else
                    go.Deactivate();
            }
        }

        internal void Attach(Transform parent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
            }
        }

        // AddComponent of a Transform subclass (a RectTransform) takes the place of the plain Transform.
        internal Transform Replace(Transform next)
        {
            next.go = go;
            next.m_localPosition = m_localPosition;
            next.m_localRotation = m_localRotation;
            next.m_localScale = m_localScale;
            next.parentTransform = parentTransform;
            next.children.AddRange(children);
            foreach (Transform c in children)
                c.parentTransform = next;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(this)] = next;
            go.components[go.components.IndexOf(this)] = next;
            destroyed = true;
            return next;
        }

        // A direct child by name, or a path of names separated by '/'.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                    return null;
                t = next;
            }
            return t;
        }

        public void Rotate(Vector3 axis, float angle)
        {
            localRotation = m_localRotation * AngleAxis(angle, axis);
        }

        public void LookAt(Transform target)
        {
            Vector3 f = Normalized(target.position - position);
            if (f.x == 0f && f.y == 0f && f.z == 0f)
                return;
            Vector3 r = Normalized(Cross(Vector3.up, f));
            if (r.x == 0f && r.y == 0f && r.z == 0f)
                r = new Vector3(1f, 0f, 0f);
            Vector3 u = Cross(f, r);
            rotation = FromBasis(r, u, f);
        }

        static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 a = Normalized(axis);
            double h = angle * Math.PI / 360.0;
            float s = (float)Math.Sin(h);
            return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h));
        }

        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        static Vector3 Normalized(Vector3 v)
        {
            float m = v.magnitude;
            return m < 1e-6f ? Vector3.zero : v / m;
        }

        // The rotation whose columns are the right, up and forward axes.
        static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            float trace = r.x + u.y + f.z;
            if (trace > 0f)
            {
                float s = (float)Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
                return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
                return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float s2 = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
            return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, 0.25f * s2, (r.y - u.x) / s2);
        }

        // Index by index, so children added or removed meanwhile do not break the loop (as in Unity).
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++)
                yield return children[i];
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 m_offsetMin;

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>
        /// A stored value only in this stub: setting it moves nothing and anchoredPosition never
        /// changes it. In Unity, offsetMin is derived from anchoredPosition, sizeDelta and pivot,
        /// and setting it changes them.
        /// </summary>
        public Vector2 offsetMin { get { return m_offsetMin; } set { m_offsetMin = value; } }
    }
}
