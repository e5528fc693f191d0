// Stand-in for Unity's UnityEngine.Random: one seeded generator; the host seeds it through Engine.Reset.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_rng = new System.Random(0);

        public static void InitState(int seed) { s_rng = new System.Random(seed); }

        public static float value { get { return (float)s_rng.NextDouble(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        // Max is excluded; an empty range gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : s_rng.Next(minInclusive, maxExclusive);
        }
    }
}
