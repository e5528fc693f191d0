using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Alrenix.Framework
{
    /// <summary>
    /// One animation: what it moves (objectToLerp, defaulting to the animator's object), how
    /// (animationType and its sub-type), the curve sampled over duration after delay, the start and
    /// end values, and the events raised when it starts and finishes.
    /// </summary>
    [System.Serializable]
    public class AlrenixAnimationWrapper
    {
        public UnityEvent OnStarted = new UnityEvent();
        public UnityEvent OnFinished = new UnityEvent();

        [Header("Target")]
        public GameObject objectToLerp;
        public RectTransform rectTransform;
        public Text text;

        [Header("Timing")]
        public AnimationCurve curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        public float delay;
        public float duration = 1f;
        public float curveOffset;

        [Header("Type")]
        public AnimationType animationType;
        public AnimationColorType animationColorType;
        public AnimationColorShiftType animationColorShiftType;
        public AnimationPositionType animationPositionType;
        public AnimationMaterialType animationMaterialType;

        [Header("Colour")]
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public Color startHueColor = Color.white;
        public Material normalMaterial;
        public string materialId = "_Color";

        [Header("Position")]
        public Vector3 startPos;
        public Vector3 endPos;
        public Vector2 UI_StartPosition;
        public Vector2 UI_EndPosition;

        [Header("Rotation and scale")]
        public Vector3 startRotation;
        public Vector3 endRotation;
        public Vector3 startScale = Vector3.one;
        public Vector3 endScale = Vector3.one;

        [Header("Fade")]
        public float startAlpha;
        public float endAlpha = 1f;
        public bool applyToChildren;
        public List<Text> lerpChildTexts = new List<Text>();
        public List<Image> lerpChildImages = new List<Image>();
        public List<RawImage> lerpChildRawImages = new List<RawImage>();
        public List<Material> lerpChildMaterials = new List<Material>();
        public List<GameObject> lerpChilds = new List<GameObject>();

        /// <summary>
        /// A copy with its own events, for another target (the lists are only read, so shared).
        /// </summary>
        public AlrenixAnimationWrapper Copy()
        {
            AlrenixAnimationWrapper copy = (AlrenixAnimationWrapper)MemberwiseClone();
            copy.OnStarted = new UnityEvent();
            copy.OnFinished = new UnityEvent();
            return copy;
        }
    }
}
