using UnityEngine;

namespace Alrenix.StackJump.LevelManager
{
    /// <summary>
    /// One preset level: its blocks in order, each with its side, property, speed and the interval
    /// after the block before it.
    /// </summary>
    [CreateAssetMenu(fileName = "LevelData", menuName = "Alrenix Template/LevelData")]
    public class LevelData : ScriptableObject
    {
        public enum Direction
        {
            Left,
            Right
        }

        public enum PlatformProperty
        {
            Normal,
            Fireball
        }

        [System.Serializable]
        public class PlatformData
        {
            public Direction direction;
            public PlatformProperty property;
            public float speed;
            public float interval;
        }

        public PlatformData[] platforms;
    }
}
