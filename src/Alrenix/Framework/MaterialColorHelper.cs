using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Alrenix.Framework
{
    /// <summary>
    /// Materials an animation may recolour without touching the shared asset, and colours by
    /// property name (materialId).
    /// </summary>
    public static class MaterialColorHelper
    {
        static readonly ConditionalWeakTable<AlrenixAnimationWrapper, Dictionary<GameObject, Material>> temps = new ConditionalWeakTable<AlrenixAnimationWrapper, Dictionary<GameObject, Material>>();

        /// <summary>
        /// The wrapper's own material for the object (forceGameObject, or the wrapper's
        /// objectToLerp when null), made once: when the object's renderer shows the shared
        /// material, it is the renderer's own instance of it (so the change is seen); otherwise a
        /// copy of the shared material.
        /// </summary>
        public static Material GetTempMaterial(AlrenixAnimationWrapper wrapper, Material sharedMaterial, GameObject forceGameObject)
        {
            if (sharedMaterial == null)
                return null;
            GameObject target = forceGameObject != null ? forceGameObject : wrapper.objectToLerp;
            Dictionary<GameObject, Material> materials = temps.GetOrCreateValue(wrapper);
            Material temp;
            if (materials.TryGetValue(target, out temp) && temp != null)
                return temp;
            temp = null;
            Renderer renderer = target.GetComponentInChildren<Renderer>();
            if (renderer != null)
            {
                foreach (Material shown in renderer.materials)
                {
                    if (shown != null && (shown == sharedMaterial || shown.name == sharedMaterial.name || shown.name == sharedMaterial.name + " (Instance)"))
                    {
                        temp = shown;
                        break;
                    }
                }
            }
            if (temp == null)
                temp = new Material(sharedMaterial);
            materials[target] = temp;
            return temp;
        }

        public static Color GetColor(Material material, string materialId)
        {
            return material == null ? Color.white : material.GetColor(materialId);
        }

        public static void SetColor(Material material, Color color, string materialId)
        {
            if (material != null)
                material.SetColor(materialId, color);
        }
    }
}
