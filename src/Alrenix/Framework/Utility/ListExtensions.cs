using System.Collections.Generic;

namespace Alrenix.Framework.Utility
{
    public static class ListExtensions
    {
        /// <summary>
        /// Shuffles the list in place (Fisher-Yates) with the engine's seeded random.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
        }
    }
}
