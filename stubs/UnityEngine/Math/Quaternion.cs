// Stand-in for Unity's UnityEngine.Quaternion: unit quaternions with Unity's Euler convention (Z, then X, then Y, in degrees).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Rotation about Z, then X, then Y (each about the fixed world axes): q = qy * qx * qz.
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        // Angles in [0, 360) that Euler turns back into this rotation. From q = qy * qx * qz with half angles:
        // (w + x, y - z) = (cos + sin of x/2) * (cos, sin) of (y - z)/2 and (w - x, y + z) = (cos - sin of x/2) * (cos, sin) of (y + z)/2.
        public Vector3 eulerAngles
        {
            get
            {
                double p = Math.Sqrt((double)(w + x) * (w + x) + (double)(y - z) * (y - z));
                double m = Math.Sqrt((double)(w - x) * (w - x) + (double)(y + z) * (y + z));
                double ax = 2.0 * Math.Atan2(p - m, p + m);
                double diff = 2.0 * Math.Atan2(y - z, w + x), sum = 2.0 * Math.Atan2(y + z, w - x);
                double ay, az;
                // At x = +-90 only y - z (or y + z) is known; z is taken as 0 there.
                if (m < 1e-5)
                {
                    ay = diff;
                    az = 0.0;
                }
                else if (p < 1e-5)
                {
                    ay = sum;
                    az = 0.0;
                }
                else
                {
                    ay = (sum + diff) * 0.5;
                    az = (sum - diff) * 0.5;
                }
                return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
            }
        }

        static float Wrap(double radians)
        {
            double d = radians * 180.0 / Math.PI % 360.0;
            if (d < 0.0) d += 360.0;
            // -0 becomes 0.
            d += 0.0;
            if (d >= 359.99995) d = 0.0;
            return (float)d;
        }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float s = Dot(a, b) < 0f ? -1f : 1f;
            Quaternion r = new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t);
            return Normalize(r);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            double cos = Dot(a, b);
            float s = 1f;
            if (cos < 0.0)
            {
                cos = -cos;
                s = -1f;
            }
            if (cos > 0.9995)
                return Lerp(a, new Quaternion(s * b.x, s * b.y, s * b.z, s * b.w), t);
            double angle = Math.Acos(cos), sin = Math.Sin(angle);
            float wa = (float)(Math.Sin((1.0 - t) * angle) / sin), wb = s * (float)(Math.Sin(t * angle) / sin);
            return new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
        }

        static Quaternion Normalize(Quaternion q)
        {
            float m = (float)Math.Sqrt(Dot(q, q));
            return m < 1e-12f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        // Rotates the point: v + 2w(q x v) + 2 q x (q x v).
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + q.y * tz - q.z * ty,
                v.y + q.w * ty + q.z * tx - q.x * tz,
                v.z + q.w * tz + q.x * ty - q.y * tx);
        }
    }
}
