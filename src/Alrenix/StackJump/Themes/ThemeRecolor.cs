/*
 * On Start, tints the sprite with the active theme's Color1 while keeping the sprite's alpha.
 */
using UnityEngine;

namespace Alrenix.StackJump.Themes
{
    public class ThemeRecolor : MonoBehaviour
    {
        public SpriteRenderer sr;

        void Start()
        {
            Color c = ThemeBuilder.instance.getActiveTheme().Color1;
            c.a = sr.color.a;
            sr.color = c;
        }
    }
}
