/*
 * Serializable theme record: a name, a number and lists of filler and chunk prefabs, set through
 * the public fields and read through getter-only properties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.StackJump.Level{
    [System.Serializable]
    public class LevelTheme
    {   
        public string name;
        public int identifier;
        public List<GameObject> fillers;
        public List<GameObject> chunks;

        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by a caller show up in the theme.
        /// </summary>
        public List<GameObject> Fillers
        {
            get
            {
                return fillers;
            }
        }

        public List<GameObject> Chunks
        {
            get
            {
                return chunks;
            }
        }

        public int Identifier
        {
            get
            {
                return identifier;
            }
        }
    }
}
