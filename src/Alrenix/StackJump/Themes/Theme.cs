using UnityEngine;

namespace Alrenix.StackJump.Themes
{
    /// <summary>
    /// One look of the game: its block prefabs, scenery for the ground and the camera, palette,
    /// skybox and materials, and the preview shown in the theme menu.
    /// </summary>
    [CreateAssetMenu(fileName = "Theme", menuName = "Alrenix Template/Theme")]
    public class Theme : ScriptableObject
    {
        public int ID;
        public Sprite preview;

        [Header("Blocks")]
        public GameObject[] stackObjects;
        public GameObject[] leftStackObjects;
        public GameObject[] rightStackObjects;

        [Header("Scenery")]
        public GameObject[] environmentObjects;
        public GameObject[] cameraObjects;

        [Header("Colours")]
        public Color Color1;
        public Color Color2;
        public Color Color3;
        public Color fogColor;
        public Color PlatformColor1;
        public Color PlatformColor2;
        public Color scoreCounterColor;
        public Color scoreCounterShadowColor;
        public Color levelCompleteColor;
        public Color levelIncompleteColor;

        [Header("Materials")]
        public Material skybox;
        public Material spriteGradientMaterial;
        public Material platformMaterial;
    }
}
