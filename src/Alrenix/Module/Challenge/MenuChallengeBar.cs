using UnityEngine;
using UnityEngine.UI;
using Alrenix.StackJump.Themes;

namespace Alrenix.Module.Challenge
{
    /// <summary>
    /// The main menu's challenge bar. Its fill takes the theme's complete colour and its
    /// background the incomplete colour, each graphic keeping its own alpha. It repaints when
    /// shown, since a theme may change while the menu is hidden.
    /// </summary>
    public class MenuChallengeBar : MonoBehaviour
    {
        public Graphic[] fillGraphics = new Graphic[0];
        public Graphic[] backgroundGraphics = new Graphic[0];

        void OnEnable()
        {
            UpdateColors();
        }

        public void UpdateColors()
        {
            if (ThemeBuilder.instance == null || ThemeBuilder.instance.getActiveTheme() == null)
                return;
            Theme theme = ThemeBuilder.instance.getActiveTheme();
            Paint(fillGraphics, theme.levelCompleteColor);
            Paint(backgroundGraphics, theme.levelIncompleteColor);
        }

        static void Paint(Graphic[] graphics, Color color)
        {
            foreach (Graphic graphic in graphics)
            {
                color.a = graphic.color.a;
                graphic.color = color;
            }
        }
    }
}
