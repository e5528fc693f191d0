// Stand-in for Unity's uGUI graphics (UnityEngine.UI.Graphic, Text, Image, RawImage, Shadow, Outline)
// and UnityEngine.CanvasRenderer: they keep what the game sets (colour, material, text, sprite, fill,
// effect colour); CrossFadeAlpha fades the canvas renderer's alpha over the frames of the fade.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class CanvasRenderer
    {
        float alpha = 1f;

        public float GetAlpha() { return alpha; }

        public void SetAlpha(float alpha) { this.alpha = alpha; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        /// <summary>
        /// A plain object stands in for the renderer here, created together with the graphic. In
        /// Unity the CanvasRenderer is a separate component on the same GameObject, and the graphic
        /// looks it up there.
        /// </summary>
        CanvasRenderer m_CanvasRenderer = new CanvasRenderer();
        [NonSerialized] Coroutine fade;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Material material { get { return m_Material; } set { m_Material = value; } }
        public CanvasRenderer canvasRenderer { get { return m_CanvasRenderer; } }

        // Like Unity's tween runner: an inactive graphic takes the target alpha at once.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (fade != null)
                StopCoroutine(fade);
            fade = null;
            if (duration <= 0f || !isActiveAndEnabled)
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            fade = StartCoroutine(Fade(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
        }

        IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                yield return null;
            }
            fade = null;
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic
    {
    }

    public class Shadow : MonoBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
    }

    public class Outline : Shadow
    {
    }
}
