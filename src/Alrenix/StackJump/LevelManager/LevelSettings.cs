using Alrenix.StackJump.Themes;
using UnityEngine;

namespace Alrenix.StackJump.LevelManager
{
    /// <summary>
    /// The preset levels: their categories (title term, theme, levels) and the fireball prefab and
    /// fire particles of fireball mode.
    /// </summary>
    [CreateAssetMenu(fileName = "LevelSettings", menuName = "Alrenix Template/LevelSettings")]
    public class LevelSettings : ScriptableObject
    {
        /// <summary>
        /// Endless stays first. Normal is a preset level with no special rule.
        /// </summary>
        public enum GameMode
        {
            Endless,
            Normal,
            PerfectJumps,
            Fireball
        }

        [System.Serializable]
        public class LevelCategory
        {
            public string Name;
            public GameMode gameMode;
            public Theme Theme;
            public LevelData[] Levels;
        }

        public LevelCategory[] LevelCategories;
        public GameObject fireball;
        public GameObject fireParticles;
    }
}
