// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box kept as centre and half size.
namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 m_center;
        Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_center = center;
            m_extents = size * 0.5f;
        }

        /// <summary>
        /// These are read-only here, while Unity lets center, size, extents, min and max be set.
        /// </summary>
        public Vector3 center { get { return m_center; } }
        public Vector3 size { get { return m_extents * 2f; } }
        public Vector3 extents { get { return m_extents; } }
        public Vector3 min { get { return m_center - m_extents; } }
        public Vector3 max { get { return m_center + m_extents; } }

        public void Encapsulate(Bounds bounds)
        {
            Vector3 a = min, b = max, c = bounds.min, d = bounds.max;
            Vector3 lo = new Vector3(Mathf.Min(a.x, c.x), Mathf.Min(a.y, c.y), Mathf.Min(a.z, c.z));
            Vector3 hi = new Vector3(Mathf.Max(b.x, d.x), Mathf.Max(b.y, d.y), Mathf.Max(b.z, d.z));
            m_center = (lo + hi) * 0.5f;
            m_extents = (hi - lo) * 0.5f;
        }
    }
}
