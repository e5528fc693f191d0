// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: keys joined by straight lines, held flat past the ends.
using System;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_keys = (Keyframe[])keys.Clone();
            Array.Sort(m_keys, (p, q) => p.time.CompareTo(q.time));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (m_keys.Length == 0)
                return 0f;
            if (time <= m_keys[0].time)
                return m_keys[0].value;
            for (int i = 1; i < m_keys.Length; i++)
            {
                Keyframe a = m_keys[i - 1], b = m_keys[i];
                if (time <= b.time)
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
            }
            return m_keys[m_keys.Length - 1].value;
        }
    }
}
