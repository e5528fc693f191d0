// Stand-in for Unity's physics: Rigidbody (MovePosition moves it; velocity, forces and settings are kept,
// nothing is simulated), Collider/BoxCollider (a box of size and center in the transform's scale), and
// contacts: every fixed step, colliders on active objects whose world boxes overlap raise
// OnCollisionEnter(Collision) on both sides when one has a Rigidbody, or OnTriggerEnter(Collider) on both
// when either is a trigger, once per new overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        // The forces given, with the point each was applied at.
        public List<KeyValuePair<Vector3, Vector3>> forces { get; } = new List<KeyValuePair<Vector3, Vector3>>();

        public Vector3 position { get { return transform.position; } }

        public void MovePosition(Vector3 position) { transform.position = position; }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            forces.Add(new KeyValuePair<Vector3, Vector3>(force, position));
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Bounds(transform.TransformPoint(center), Vector3.Scale(abs, size));
            }
        }

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
    }

    public struct ContactPoint
    {
        internal Vector3 m_point;

        public Vector3 point { get { return m_point; } }
    }

    public class Collision
    {
        readonly Collider other;
        readonly ContactPoint[] points;

        internal Collision(Collider other, Vector3 point)
        {
            this.other = other;
            points = new[] { new ContactPoint { m_point = point } };
        }

        public GameObject gameObject { get { return other.gameObject; } }
        // The body hit: its Rigidbody's transform when it has one.
        public Transform transform { get { return other.attachedRigidbody != null ? other.attachedRigidbody.transform : other.transform; } }
        public ContactPoint[] contacts { get { return points; } }
    }

    internal static class Physics
    {
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() { touching.Clear(); }

        internal static void Contacts()
        {
            var live = new List<Collider>();
            var boxes = new List<Bounds>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider col)
                    {
                        live.Add(col);
                        boxes.Add(col.bounds);
                    }
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            var fresh = new List<(Collider, Collider, Bounds, Bounds)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || !Overlap(boxes[i], boxes[j]))
                        continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == null && rb == null || ra != null && ra == rb)
                        continue;
                    // As in Unity, a collision needs a body that is not kinematic; a trigger does not.
                    bool dynamic = ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
                    if (!dynamic && !a.isTrigger && !b.isTrigger)
                        continue;
                    var key = (a, b);
                    now.Add(key);
                    if (!touching.Contains(key))
                        fresh.Add((a, b, boxes[i], boxes[j]));
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (var (a, b, ba, bb) in fresh)
            {
                if (!a || !b)
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    SendAll(a, "OnTriggerEnter", b);
                    SendAll(b, "OnTriggerEnter", a);
                }
                else
                {
                    Vector3 lo = new Vector3(Math.Max(ba.min.x, bb.min.x), Math.Max(ba.min.y, bb.min.y), Math.Max(ba.min.z, bb.min.z));
                    Vector3 hi = new Vector3(Math.Min(ba.max.x, bb.max.x), Math.Min(ba.max.y, bb.max.y), Math.Min(ba.max.z, bb.max.z));
                    Vector3 point = (lo + hi) * 0.5f;
                    Separate(a, b, ba, bb, hi - lo);
                    SendAll(a, "OnCollisionEnter", new Collision(b, point));
                    SendAll(b, "OnCollisionEnter", new Collision(a, point));
                }
            }
        }

        // As the solver does, a moving body that runs into another collider is pushed back out along
        // the axis it went in least, to rest against it (a hair inside, so the two stay in contact).
        static void Separate(Collider a, Collider b, Bounds ba, Bounds bb, Vector3 depth)
        {
            bool movesA = a.attachedRigidbody != null && !a.attachedRigidbody.isKinematic;
            bool movesB = b.attachedRigidbody != null && !b.attachedRigidbody.isKinematic;
            if (movesA == movesB)
                return;
            Transform body = (movesA ? a : b).attachedRigidbody.transform;
            Vector3 away = movesA ? ba.center - bb.center : bb.center - ba.center;
            const float rest = 0.001f;
            Vector3 push = Vector3.zero;
            if (depth.y <= depth.x && depth.y <= depth.z)
                push.y = Math.Sign(away.y) * Math.Max(0, depth.y - rest);
            else if (depth.x <= depth.z)
                push.x = Math.Sign(away.x) * Math.Max(0, depth.x - rest);
            else
                push.z = Math.Sign(away.z) * Math.Max(0, depth.z - rest);
            body.position = body.position + push;
        }

        // Strictly overlapping boxes; boxes that only touch do not meet.
        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && amax.x > bmin.x && amin.y < bmax.y && amax.y > bmin.y && amin.z < bmax.z && amax.z > bmin.z;
        }

        // To the collider's object and its Rigidbody's, disabled scripts included (as Unity does).
        static void SendAll(Collider self, string message, object arg)
        {
            Rigidbody rb = self.attachedRigidbody;
            foreach (GameObject go in new[] { self.gameObject, rb != null && rb.gameObject != self.gameObject ? rb.gameObject : null })
            {
                if (!go || !go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb && mb)
                        Messages.Send(mb, message, arg);
                }
            }
        }
    }
}
