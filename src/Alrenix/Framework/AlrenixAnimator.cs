using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Framework
{
    /// <summary>
    /// Plays its animationWrapper: the object is put at the animation's first frame at once
    /// (AlrenixAnimationHandler.SetupLerp), and after the wrapper's delay the handler's coroutine
    /// for the animation's type runs it; it calls FinishAnimation at the end, which raises the
    /// wrapper's OnFinished. The coroutines run on the handler, so they are stopped here when this
    /// object is disabled.
    /// </summary>
    public class AlrenixAnimator : AlrenixAnimation
    {
        public string animationId;
        public AlrenixAnimationWrapper animationWrapper = new AlrenixAnimationWrapper();

        readonly List<Coroutine> running = new List<Coroutine>();

        public override void DoAnimate()
        {
            Play(false, animationWrapper.delay);
        }

        public override void DoAnimateBackwards()
        {
            Play(true, animationWrapper.delay);
        }

        public override void DoAnimateWithoutDelay()
        {
            Play(false, 0f);
        }

        public override void DoAnimateBackwardsWithoutDelay()
        {
            Play(true, 0f);
        }

        public override void DoAnimateBackwardsWithNewDelay(float delay)
        {
            Play(true, delay);
        }

        /// <summary>
        /// Seconds the animation takes, with or without its delay.
        /// </summary>
        public float TotalDuration(bool withDelay)
        {
            return animationWrapper.duration + (withDelay ? animationWrapper.delay : 0f);
        }

        public void FinishAnimation(AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            wrapper.OnFinished.Invoke();
        }

        public void StopAnimation()
        {
            AlrenixAnimationHandler handler = AlrenixAnimationHandler.Instance;
            if (handler != null)
            {
                foreach (Coroutine routine in running)
                    handler.StopCoroutine(routine);
            }
            running.Clear();
        }

        /// <summary>
        /// Puts the wrapper's object back at its first frame.
        /// </summary>
        public void ResetAnimation(AlrenixAnimationWrapper wrapper)
        {
            SetUp(wrapper, false);
        }

        /// <summary>
        /// Stops the animation and puts the object at its first frame, or at its last one when
        /// backwards.
        /// </summary>
        public void Reset(bool backwards)
        {
            StopAnimation();
            SetUp(animationWrapper, backwards);
        }

        void OnDisable()
        {
            StopAnimation();
        }

        void Play(bool backwards, float delay)
        {
            StopAnimation();
            SetUp(animationWrapper, backwards);
            if (delay > 0f)
                running.Add(AlrenixAnimationHandler.Instance.StartCoroutine(StartAfter(backwards, delay)));
            else
                Begin(backwards);
        }

        IEnumerator StartAfter(bool backwards, float delay)
        {
            yield return new WaitForSeconds(delay);
            Begin(backwards);
        }

        /// <summary>
        /// Fills in the wrapper's targets from its object (this one by default) and puts it at its
        /// first frame, or its last one when backwards.
        /// </summary>
        void SetUp(AlrenixAnimationWrapper wrapper, bool backwards)
        {
            if (wrapper.objectToLerp == null)
                wrapper.objectToLerp = gameObject;
            if (wrapper.rectTransform == null)
                wrapper.rectTransform = wrapper.objectToLerp.transform as RectTransform;
            if (wrapper.text == null)
                wrapper.text = wrapper.objectToLerp.GetComponent<Text>();
            AlrenixAnimationHandler.Instance.SetupLerp(wrapper, backwards);
        }

        void Begin(bool backwards)
        {
            AlrenixAnimationHandler handler = AlrenixAnimationHandler.Instance;
            animationWrapper.OnStarted.Invoke();
            foreach (IEnumerator routine in Routines(handler, animationWrapper, backwards))
                running.Add(handler.StartCoroutine(routine));
        }

        /// <summary>
        /// The handler coroutines for the wrapper's type; the first one is the main one and
        /// finishes the animation, the others fade the child lists alongside it.
        /// </summary>
        IEnumerable<IEnumerator> Routines(AlrenixAnimationHandler h, AlrenixAnimationWrapper w, bool b)
        {
            switch (w.animationType)
            {
                case AnimationType.Position:
                    switch (w.animationPositionType)
                    {
                        case AnimationPositionType.Point: yield return h.LerpPositionFromObjectTo(this, w, b); break;
                        case AnimationPositionType.PointToPoint: yield return h.LerpPositionPointToPoint(this, w, b); break;
                        case AnimationPositionType.ObjectWithOffset: yield return h.LerpPositionToTargetWithOffset(this, w, b); break;
                        case AnimationPositionType.Force: yield return h.LerpPositionWithForce(this, w, b); break;
                        case AnimationPositionType.ForceCurve: yield return h.LerpPositionWithForceCurve(this, w, b); break;
                        default: yield return h.LerpUIPositionPointToPoint(this, w, b); break;
                    }
                    break;
                case AnimationType.Rotation:
                    yield return h.LerpRotationVectorTo(this, w, b);
                    break;
                case AnimationType.Scale:
                    yield return h.Scale(this, w, b);
                    break;
                case AnimationType.Color:
                    if (w.animationColorType == AnimationColorType.HueShift)
                    {
                        if (w.animationColorShiftType == AnimationColorShiftType.Text) yield return h.HueShiftText(this, w, b);
                        else if (w.animationColorShiftType == AnimationColorShiftType.Image) yield return h.HueShiftImage(this, w, b);
                        else yield return h.HueShift(this, w, b);
                    }
                    else if (w.animationColorType == AnimationColorType.ColorShift)
                    {
                        if (w.animationColorShiftType == AnimationColorShiftType.Text) yield return h.ColorShiftText(this, w, b);
                        else if (w.animationColorShiftType == AnimationColorShiftType.Image) yield return h.ColorShiftImage(this, w, b);
                        else yield return h.ColorShift(this, w, b);
                    }
                    else
                    {
                        foreach (IEnumerator fade in Fades(h, w, b))
                            yield return fade;
                    }
                    break;
            }
        }

        /// <summary>
        /// The same parts SetupLerp puts at their first frame: the target of the fade's type, the
        /// child texts (Text type or applyToChildren), images (Image type or applyToChildren) and
        /// every child material.
        /// </summary>
        IEnumerable<IEnumerator> Fades(AlrenixAnimationHandler h, AlrenixAnimationWrapper w, bool b)
        {
            switch (w.animationMaterialType)
            {
                case AnimationMaterialType.Text:
                    yield return h.FadeText(this, w, b, true, null);
                    break;
                case AnimationMaterialType.Image:
                    if (w.objectToLerp.GetComponentInChildren<Image>() == null && w.objectToLerp.GetComponentInChildren<RawImage>() != null)
                        yield return h.FadeImage(this, w, b, true, (RawImage)null);
                    else
                        yield return h.FadeImage(this, w, b, true, (Image)null);
                    break;
                case AnimationMaterialType.Mesh:
                    yield return h.FadeMeshMaterial(this, w, b, true);
                    break;
                default:
                    yield return h.FadeOtherMaterial(this, w, b, true);
                    break;
            }
            if (w.animationMaterialType == AnimationMaterialType.Text || w.applyToChildren)
            {
                foreach (Text childText in w.lerpChildTexts)
                    yield return h.FadeText(this, w, b, false, childText);
            }
            if (w.animationMaterialType == AnimationMaterialType.Image || w.applyToChildren)
            {
                foreach (Image childImage in w.lerpChildImages)
                    yield return h.FadeImage(this, w, b, false, childImage);
                foreach (RawImage childRawImage in w.lerpChildRawImages)
                    yield return h.FadeImage(this, w, b, false, childRawImage);
            }
            for (int i = 0; i < w.lerpChildMaterials.Count; i++)
            {
                GameObject child = i < w.lerpChilds.Count ? w.lerpChilds[i] : null;
                if (w.lerpChildMaterials[i] == null && (w.animationMaterialType == AnimationMaterialType.Mesh || w.applyToChildren))
                    yield return h.FadeMeshMaterial(this, w, b, false, null, child);
                else
                    yield return h.FadeOtherMaterial(this, w, b, false, w.lerpChildMaterials[i], child);
            }
        }
    }
}
