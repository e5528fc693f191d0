// Stand-in for Unity's rendering types, headless: Renderer (enabled, materials - per-renderer copies on first
// access to .materials, as Unity makes them - and bounds of a unit box under the transform), its kinds,
// TextMesh, Material (colours by property name), Shader, Sprite, Camera (main is the first enabled
// camera on an active object), RenderSettings (values kept), GL and DynamicGI (nothing to draw here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        [NonSerialized] bool instanced;

        public bool enabled { get; set; } = true;

        // A material given here is the renderer's own, not copied again.
        public Material material
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                m_materials = new[] { value };
                instanced = true;
            }
        }

        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < m_materials.Length; i++)
                    {
                        if (m_materials[i] != null)
                            m_materials[i] = new Material(m_materials[i]) { name = m_materials[i].name + " (Instance)" };
                    }
                    instanced = true;
                }
                return (Material[])m_materials.Clone();
            }
        }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public sealed class TrailRenderer : Renderer
    {
        // The trail points left so far; nothing moves a trail here, so there are none to drop.
        public void Clear()
        {
        }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        // A new material has its main colour, white.
        public Material(Shader shader)
        {
            this.shader = shader;
            colors["_Color"] = new Color(1f, 1f, 1f, 1f);
        }

        public Material(Material source)
        {
            shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors);
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public bool HasProperty(string name) { return colors.ContainsKey(name); }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : default(Color); }
    }

    public sealed class Shader : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; } = 60f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                            return c;
                    }
                }
                return null;
            }
        }
    }

    public static class RenderSettings
    {
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Color fogColor { get; set; }
        public static Material skybox { get; set; }

        internal static void Clear()
        {
            fogStartDistance = 0f;
            fogEndDistance = 300f;
            fogColor = default(Color);
            skybox = null;
        }
    }

    public static class GL
    {
        // No graphics state is cached headless, so there is nothing to invalidate.
        public static void InvalidateState()
        {
        }
    }

    public static class DynamicGI
    {
        // No ambient lighting is computed headless; the skybox and fog values stay in RenderSettings.
        public static void UpdateEnvironment()
        {
        }
    }
}
