/*
 * Only exposes the scene's instance through a static field, set in Awake.
 */
using Alrenix.Module.Character;
using Alrenix.StackJump.Themes;
using UnityEngine;
using Alrenix.StackJump.Gameplay;

namespace Alrenix.StackJump.UI
{
    public class CharacterHolder : MonoBehaviour
    {
        public static CharacterHolder instance;

        void Awake()
        {
            instance = this;
        }
    }
}
