using UnityEngine;

namespace Alrenix.Framework.Stats
{
    /// <summary>
    /// Stat definitions asset; CharacterSettings holds one and nothing reads it.
    /// </summary>
    public class StatsData : ScriptableObject
    {
    }
}
