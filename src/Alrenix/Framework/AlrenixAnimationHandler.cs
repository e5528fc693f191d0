/*
 * Drives the animations described by an AlrenixAnimationWrapper. SetupLerp puts the target into
 * its first-sample state. Each coroutine then advances a timer by Time.deltaTime and maps
 * elapsed/duration, or one minus it when isBackwards is true, through wrapper.curve. It writes the
 * result to a transform, a Rigidbody velocity, a UI color or a material color. When the timer
 * passes duration, most coroutines call lerper.FinishAnimation with the same wrapper and
 * direction: the fades do so only when isMainLerp is true, and FillCircle never does. Material
 * colors go through MaterialColorHelper, which gets a working material via GetTempMaterial and
 * writes the property selected by wrapper.materialId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alrenix.Framework.Utility;

namespace Alrenix.Framework
{
    public class AlrenixAnimationHandler : Singleton<AlrenixAnimationHandler>
    {
        /// <summary>
        /// One cached yield instruction is shared by every coroutine, so no wait object is
        /// allocated per step. Each step resumes on the next frame, so adding that frame's
        /// Time.deltaTime counts every frame's time once, at any frame rate.
        /// </summary>
        WaitForSeconds waitForSeconds = new WaitForSeconds(0f);

        #region Setup
        /// <summary>
        /// Applies the state each coroutine's curve gives at normalized time zero, so the target
        /// already shows it before the coroutine's first step. Color, Position, Rotation and Scale
        /// each have a case; any other animationType leaves the target untouched.
        /// </summary>
        public void SetupLerp(AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float curveValue = 0;

            AnimationCurve curve = wrapper.curve;
            // Forward playback samples the curve at 0 + curveOffset, and backward playback at 1 +
            // curveOffset, the same sampling Scale uses at timer zero. For example, a curveOffset
            // of 0.2 samples at 0.2 forward and 1.2 backward.
            curveValue = isBackwards ? curve.Evaluate(1 - (0 / wrapper.duration) + wrapper.curveOffset) : curve.Evaluate(0 / wrapper.duration + wrapper.curveOffset);
            float posX = 0;
            float posY = 0;
            float posZ = 0;
            Material usedMaterial = null;

            switch (wrapper.animationType)
            {
                case AnimationType.Color:
                    // Fade reuses the shared curveValue. The hue branch below samples without
                    // curveOffset, matching the HueShift coroutines.
                    if (wrapper.animationColorType.Equals(AnimationColorType.Fade))
                    {
                        SetupLerpStartfade(wrapper, posX, posY, posZ, curveValue);
                    }
                    else if (wrapper.animationColorType.Equals(AnimationColorType.HueShift))
                    {
                        HSBColor hsbColor = new HSBColor();
                        Color tempColor = new Color();

                        hsbColor = HSBColor.FromColor(wrapper.startHueColor);
                        // The curve value itself becomes the hue, and saturation and brightness
                        // are forced to 1. This is the same per-frame mapping HueShift,
                        // HueShiftText and HueShiftImage use.
                        hsbColor.h = isBackwards ? curve.Evaluate(1 - (0 / wrapper.duration)) : curve.Evaluate(0 / wrapper.duration);
                        hsbColor.s = 1;
                        hsbColor.b = 1;
                        tempColor = HSBColor.ToColor(hsbColor);
                        // Text and Image targets get their UI color set directly; any other shift
                        // type writes into the working material from MaterialColorHelper.
                        if(wrapper.animationColorShiftType.Equals(AnimationColorShiftType.Text))
                        {
                            wrapper.text.color = tempColor;
                        }
                        else if (wrapper.animationColorShiftType.Equals(AnimationColorShiftType.Image))
                        {
                            wrapper.objectToLerp.GetComponent<Image>().color = tempColor;
                        }
                        else
                        {
                            usedMaterial = MaterialColorHelper.GetTempMaterial(wrapper, wrapper.normalMaterial, null);
                            MaterialColorHelper.SetColor(usedMaterial, tempColor, wrapper.materialId);
                        }
                    }
                    else if (wrapper.animationColorType.Equals(AnimationColorType.ColorShift))
                    {
                        Color tempStartColor = wrapper.startColor;
                        Color tempEndColor = wrapper.endColor;
                        Color temp = new Color();

                        // Color.Lerp clamps its factor to 0..1, so curve values outside that range
                        // give exactly startColor or endColor.
                        temp = Color.Lerp(tempStartColor, tempEndColor, curveValue);
                        if (wrapper.animationColorShiftType.Equals(AnimationColorShiftType.Text))
                        {
                            wrapper.text.color = temp;
                        }
                        else if (wrapper.animationColorShiftType.Equals(AnimationColorShiftType.Image))
                        {
                            wrapper.objectToLerp.GetComponent<Image>().color = temp;
                        }
                        else
                        {
                            usedMaterial = MaterialColorHelper.GetTempMaterial(wrapper, wrapper.normalMaterial, null);
                            // The interpolated color is written after startColor to the same
                            // materialId, so it is what the material holds when setup returns.
                            MaterialColorHelper.SetColor(usedMaterial, wrapper.startColor, wrapper.materialId);
                            MaterialColorHelper.SetColor(usedMaterial, temp, wrapper.materialId);
                        }
                    }
                    break;
                case AnimationType.Position:
                    // Position setup ignores curveValue and snaps to the configured endpoint
                    // instead.
                    SetupLerpStartPosition(wrapper, isBackwards);
                    break;
                case AnimationType.Rotation:
                    SetupLerpStartRotation(wrapper, posX, posY, posZ, curveValue);
                    break;
                case AnimationType.Scale:
                    // Each axis moves curveValue of the way from startScale to endScale. For
                    // example, with start 1, end 3 and curveValue 0.25, the axis becomes 0.25 * 2
                    // + 1 = 1.5.
                    posX = curveValue * (wrapper.endScale.x - wrapper.startScale.x);
                    posY = curveValue * (wrapper.endScale.y - wrapper.startScale.y);
                    posZ = curveValue * (wrapper.endScale.z - wrapper.startScale.z);
                    wrapper.objectToLerp.transform.localScale = new Vector3(posX, posY, posZ) + wrapper.startScale;
                    break;
            }
        }

        /// <summary>
        /// Snaps the target to the endpoint its position coroutine starts from: endPos or
        /// UI_EndPosition when playing backwards, and the start values otherwise. World-space types
        /// write transform.position and UI types write rectTransform.anchoredPosition. Any other
        /// position type leaves the object where it is.
        /// </summary>
        private void SetupLerpStartPosition(AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            if(wrapper.animationPositionType.Equals(AnimationPositionType.Point)
                || wrapper.animationPositionType.Equals(AnimationPositionType.PointToPoint)
                || wrapper.animationPositionType.Equals(AnimationPositionType.ObjectWithOffset))
            {
                if (isBackwards)
                {
                    wrapper.objectToLerp.transform.position = wrapper.endPos;
                }
                else
                {
                    wrapper.objectToLerp.transform.position = wrapper.startPos;
                }
            }
            else if (wrapper.animationPositionType.Equals(AnimationPositionType.UI_Point)
                || wrapper.animationPositionType.Equals(AnimationPositionType.UI_PointToPoint))
            {
                if (isBackwards)
                {
                    wrapper.rectTransform.anchoredPosition = wrapper.UI_EndPosition;
                }
                else
                {
                    wrapper.rectTransform.anchoredPosition = wrapper.UI_StartPosition;
                }
            }
        }

        /// <summary>
        /// The x, y and z arguments are overwritten before use. The rotation is interpolated per
        /// Euler axis in local space, the same way LerpRotationVectorTo does it.
        /// </summary>
        private void SetupLerpStartRotation(AlrenixAnimationWrapper wrapper, float x, float y, float z, float curveValue)
        {
            x = curveValue * (wrapper.endRotation.x - wrapper.startRotation.x);
            y = curveValue * (wrapper.endRotation.y - wrapper.startRotation.y);
            z = curveValue * (wrapper.endRotation.z - wrapper.startRotation.z);

            wrapper.objectToLerp.transform.localEulerAngles = new Vector3(x, y, z) + wrapper.startRotation;
        }

        /// <summary>
        /// Sets alpha to startAlpha + curveValue * (endAlpha - startAlpha) on the child Texts,
        /// Images, RawImages and materials, keeping each one's RGB. For example, with startAlpha 0,
        /// endAlpha 1 and curveValue 0.25, every target gets alpha 0.25.
        /// </summary>
        private void SetupLerpStartfade(AlrenixAnimationWrapper wrapper, float x, float y, float z, float curveValue)
        {
            float alpha = 0.0f;
            float alphaDif = 0.0f;
            Material sharedMaterial = null;
            Material tempMaterial = null;
            Color materialColor = new Color();
            Color tempMaterialColor = new Color();

            // The Text and Image blocks are separate ifs, so with applyToChildren set both run.
            // The material loop after them runs for every type and does nothing only when
            // lerpChildMaterials is empty.
            if (wrapper.animationMaterialType.Equals(AnimationMaterialType.Text) || wrapper.applyToChildren)
            {
                Text lerpChildText = null;
                for (int i = 0; i < wrapper.lerpChildTexts.Count; i++)
                {
                    lerpChildText = wrapper.lerpChildTexts[i];
                    alphaDif = wrapper.endAlpha - wrapper.startAlpha;
                    alpha = curveValue * alphaDif;
                    lerpChildText.color = new Color(lerpChildText.color.r, lerpChildText.color.g, lerpChildText.color.b, alpha + wrapper.startAlpha);
                }
            }

            if (wrapper.animationMaterialType.Equals(AnimationMaterialType.Image) || wrapper.applyToChildren)
            {
                Image lerpChildImage = null;
                for (int i = 0; i < wrapper.lerpChildImages.Count; i++)
                {
                    lerpChildImage = wrapper.lerpChildImages[i];
                    alphaDif = wrapper.endAlpha - wrapper.startAlpha;
                    alpha = curveValue * alphaDif;
                    lerpChildImage.color = new Color(lerpChildImage.color.r, lerpChildImage.color.g, lerpChildImage.color.b, alpha + wrapper.startAlpha);
                }

                RawImage lerpChildRawImage = null;
                for (int i = 0; i < wrapper.lerpChildRawImages.Count; i++)
                {
                    lerpChildRawImage = wrapper.lerpChildRawImages[i];
                    alphaDif = wrapper.endAlpha - wrapper.startAlpha;
                    alpha = curveValue * alphaDif;
                    lerpChildRawImage.color = new Color(lerpChildRawImage.color.r, lerpChildRawImage.color.g, lerpChildRawImage.color.b, alpha + wrapper.startAlpha);
                }
            }

            // lerpChilds is read with the same index, so it needs at least as many entries as
            // lerpChildMaterials.
            for (int i = 0; i < wrapper.lerpChildMaterials.Count; i++)
            {
                // The default source is normalMaterial, unless the type is Mesh or applyToChildren
                // is set. In that case the default is the first material of the first MeshRenderer
                // under objectToLerp. A non-null per-child entry replaces either default.
                sharedMaterial = (!wrapper.animationMaterialType.Equals(AnimationMaterialType.Mesh) && !wrapper.applyToChildren) ? wrapper.normalMaterial : wrapper.objectToLerp.GetComponentInChildren<MeshRenderer>().materials[0];
                if (wrapper.lerpChildMaterials[i] != null)
                {
                    sharedMaterial = wrapper.lerpChildMaterials[i];
                }

                // The base color comes from the source material rather than the working copy, and
                // only its alpha is replaced before writing to the working copy.
                tempMaterial = MaterialColorHelper.GetTempMaterial(wrapper, sharedMaterial, wrapper.lerpChilds[i]);
                materialColor = MaterialColorHelper.GetColor(sharedMaterial, wrapper.materialId);
                alphaDif = wrapper.endAlpha - wrapper.startAlpha;
                alpha = curveValue * alphaDif;
                tempMaterialColor = new Color(materialColor.r, materialColor.g, materialColor.b, alpha + wrapper.startAlpha);
                MaterialColorHelper.SetColor(tempMaterial, tempMaterialColor, wrapper.materialId);
            }
        }
        #endregion

        #region Coroutines
        /// <summary>
        /// Moves objectToLerp in world space by adding curveValue times (endPos - startPos) to
        /// startPos. That is an unclamped lerp, so curve values above 1 or below 0 overshoot past
        /// the endpoints.
        /// </summary>
        public IEnumerator LerpPositionFromObjectTo(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper,bool isBackwards)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            // The timer advances before sampling, so the first sample lies one frame past zero
            // (SetupLerp covers zero). The loop ends on the first step where the timer exceeds
            // duration. With duration 0.5 and steady 0.02 s frames, the body runs about 26 times,
            // and the last sample is near 0.52 / 0.5 = 1.04.
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float posX = curveValue  * (wrapper.endPos.x - wrapper.startPos.x);
                float posY = curveValue  * (wrapper.endPos.y - wrapper.startPos.y);
                float posZ = curveValue  * (wrapper.endPos.z - wrapper.startPos.z);
                wrapper.objectToLerp.transform.position = new Vector3(posX, posY, posZ) + wrapper.startPos;
                yield return waitForSeconds;
            }
            // Completion is reported once, after the last sample has been applied and one more
            // frame has passed.
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Interpolates between startPos and endPos in world space. Curve values outside 0..1
        /// extrapolate along the line through the two points.
        /// </summary>
        public IEnumerator LerpPositionPointToPoint(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                // LerpUnclamped, unlike Color.Lerp, keeps overshooting curves such as elastic or
                // back easing beyond the endpoints.
                wrapper.objectToLerp.transform.position = Vector3.LerpUnclamped(wrapper.startPos, wrapper.endPos, curveValue);
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Same timing and curve sampling as LerpPositionPointToPoint. It writes the
        /// RectTransform's anchoredPosition instead of a world position, so the motion is relative
        /// to the element's anchors.
        /// </summary>
        public IEnumerator LerpUIPositionPointToPoint(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                wrapper.rectTransform.anchoredPosition = Vector3.LerpUnclamped(wrapper.UI_StartPosition, wrapper.UI_EndPosition, curveValue);
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// The body is identical to LerpPositionPointToPoint: the offset has to be already
        /// contained in startPos and endPos.
        /// </summary>
        public IEnumerator LerpPositionToTargetWithOffset(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                wrapper.objectToLerp.transform.position = Vector3.LerpUnclamped(wrapper.startPos, wrapper.endPos, curveValue);
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Each Euler axis is interpolated on its own, with no wrap-around. For example,
        /// startRotation.y 350 to endRotation.y 10 at curveValue 0.5 gives 350 + 0.5 * (10 - 350) =
        /// 180, which turns the long way round.
        /// </summary>
        public IEnumerator LerpRotationVectorTo(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float rotationX = curveValue  * (wrapper.endRotation.x - wrapper.startRotation.x);
                float rotationY = curveValue  * (wrapper.endRotation.y - wrapper.startRotation.y);
                float rotationZ = curveValue  * (wrapper.endRotation.z - wrapper.startRotation.z);
                wrapper.objectToLerp.transform.localEulerAngles = new Vector3(rotationX, rotationY, rotationZ) + wrapper.startRotation ;
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Treats endPos as a displacement to cover in duration seconds and sets a constant
        /// Rigidbody velocity of endPos / duration every frame; the curve is not used. For example,
        /// endPos.x 6 over 2 seconds gives 3 units per second. Backwards playback negates the
        /// velocity.
        /// </summary>
        public IEnumerator LerpPositionWithForce(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            Rigidbody rigidBody = wrapper.objectToLerp.GetComponent<Rigidbody>();
            float timerCur = 0;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                // Axes with a zero component stay at zero even when duration is zero, where 0 / 0
                // would otherwise give NaN.
                float velX = wrapper.endPos.x == 0 ? 0 : wrapper.endPos.x / wrapper.duration;
                float velY = wrapper.endPos.y == 0 ? 0 : wrapper.endPos.y / wrapper.duration;
                float velZ = wrapper.endPos.z == 0 ? 0 : wrapper.endPos.z / wrapper.duration;

                if (isBackwards)
                {
                    rigidBody.velocity = new Vector3(-velX, -velY, -velZ);
                }
                else
                {
                    rigidBody.velocity = new Vector3(velX, velY, velZ);
                }

                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Sets the velocity to the curve value times endPos, so the curve shapes speed rather than
        /// position. For example, curve 0.5 and endPos (4, 0, 0) give a velocity of (2, 0, 0).
        /// Backwards playback reverses the curve sampling but does not negate the velocity.
        /// </summary>
        public IEnumerator LerpPositionWithForceCurve(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            Rigidbody rigidBody = wrapper.objectToLerp.GetComponent<Rigidbody>();
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float velX = curveValue * wrapper.endPos.x;
                float velY = curveValue * wrapper.endPos.y;
                float velZ = curveValue * wrapper.endPos.z;
                rigidBody.velocity = new Vector3(velX, velY, velZ);
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }
        #endregion

        #region FADE
        /// <summary>
        /// Fades the first Image under objectToLerp, or forceUseImage when given. Alpha follows
        /// startAlpha + curveValue * (endAlpha - startAlpha), and the Image's current RGB is kept
        /// each frame.
        /// </summary>
        public IEnumerator FadeImage(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards, bool isMainLerp, Image forceUseImage = null)
        {
            float timerCur = 0;
            Image image = wrapper.objectToLerp.GetComponentInChildren<Image>();
            if(forceUseImage != null)
            {
                image = forceUseImage;
            }

            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float alpha = curveValue * (wrapper.endAlpha - wrapper.startAlpha);

                image.color = new Color(image.color.r, image.color.g, image.color.b, wrapper.startAlpha + alpha);
                yield return waitForSeconds;
            }

            // After the loop, alpha is set to exactly startAlpha when backwards and endAlpha
            // otherwise, so the result does not depend on where the final sample landed.
            image.color = new Color(image.color.r, image.color.g, image.color.b, isBackwards ? wrapper.startAlpha : wrapper.endAlpha);
            // Only the coroutine flagged as main reports completion, so callers can run several
            // fades for one wrapper and still have FinishAnimation called once for it.
            if (isMainLerp)
            {
                lerper.FinishAnimation(wrapper, isBackwards);
            }
        }

        /// <summary>
        /// RawImage counterpart of the Image fade, with the same alpha formula, final snap and
        /// isMainLerp rule.
        /// </summary>
        public IEnumerator FadeImage(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards, bool isMainLerp, RawImage forceUseImage = null)
        {
            float timerCur = 0;
            RawImage rawImage = wrapper.objectToLerp.GetComponentInChildren<RawImage>();
            if (forceUseImage != null)
            {
                rawImage = forceUseImage;
            }

            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float alpha = curveValue * (wrapper.endAlpha - wrapper.startAlpha);

                rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, wrapper.startAlpha + alpha);
                yield return waitForSeconds;
            }

            rawImage.color = new Color(rawImage.color.r, rawImage.color.g, rawImage.color.b, isBackwards ? wrapper.startAlpha : wrapper.endAlpha);
            if (isMainLerp)
            {
                lerper.FinishAnimation(wrapper, isBackwards);
            }
        }

        /// <summary>
        /// Text counterpart of the Image fade. It targets the first Text under objectToLerp unless
        /// forceUseText is given.
        /// </summary>
        public IEnumerator FadeText(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards, bool isMainLerp, Text forceUseText = null)
        {
            float timerCur = 0;
            Text text = wrapper.objectToLerp.GetComponentInChildren<Text>();
            if (forceUseText != null)
            {
                text = forceUseText;
            }

            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float alpha = curveValue * (wrapper.endAlpha - wrapper.startAlpha);

                text.color = new Color(text.color.r, text.color.g, text.color.b, wrapper.startAlpha + alpha);
                yield return waitForSeconds;
            }

            text.color = new Color(text.color.r, text.color.g, text.color.b, isBackwards ? wrapper.startAlpha : wrapper.endAlpha);
            if (isMainLerp)
            {
                lerper.FinishAnimation(wrapper, isBackwards);
            }
        }

        /// <summary>
        /// Fades the working material derived from the first material of the first MeshRenderer
        /// under objectToLerp, or from forceMaterial. forceGameObject is passed on to
        /// GetTempMaterial.
        /// </summary>
        public IEnumerator FadeMeshMaterial(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards, bool isMainLerp, Material forceMaterial = null, GameObject forceGameObject = null)
        {
            float timerCur = 0;
            Material sharedMaterial = wrapper.objectToLerp.GetComponentInChildren<MeshRenderer>().materials[0];
            if (forceMaterial != null)
            {
                sharedMaterial = forceMaterial;
            }

            Material tempMaterial = MaterialColorHelper.GetTempMaterial(wrapper, sharedMaterial, forceGameObject);
            AnimationCurve curve = wrapper.curve;
            // RGB is read once from the source material before the loop, so every frame writes the
            // same RGB with only alpha changing.
            Color usedColor = MaterialColorHelper.GetColor(sharedMaterial, wrapper.materialId);
            float alphaDif = wrapper.endAlpha - wrapper.startAlpha;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float alpha =  curveValue * alphaDif;

                Color colorTemp = new Color(usedColor.r, usedColor.g, usedColor.b, wrapper.startAlpha + alpha);
                MaterialColorHelper.SetColor(tempMaterial, colorTemp, wrapper.materialId);

                yield return waitForSeconds;
            }

            Color color = new Color(usedColor.r, usedColor.g, usedColor.b, isBackwards ? wrapper.startAlpha : wrapper.endAlpha);
            MaterialColorHelper.SetColor(tempMaterial, color, wrapper.materialId);
            if (isMainLerp)
            {
                lerper.FinishAnimation(wrapper, isBackwards);
            }
        }

        /// <summary>
        /// Same as FadeMeshMaterial, except that the default source is wrapper.normalMaterial
        /// instead of a renderer's material.
        /// </summary>
        public IEnumerator FadeOtherMaterial(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards, bool isMainLerp, Material forceMaterial = null, GameObject forceGameObject = null)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            Material sharedMaterial = wrapper.normalMaterial;
            if(forceMaterial != null)
            {
                sharedMaterial = forceMaterial;
            }

            Material tempMaterial = MaterialColorHelper.GetTempMaterial(wrapper, sharedMaterial, forceGameObject);
            Color startColor = MaterialColorHelper.GetColor(sharedMaterial, wrapper.materialId);
            float alphaDif = wrapper.endAlpha - wrapper.startAlpha;

            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);

                float alpha = curveValue * alphaDif;

                Color color = new Color(startColor.r, startColor.g, startColor.b, wrapper.startAlpha + alpha);
                MaterialColorHelper.SetColor(tempMaterial, color, wrapper.materialId);
                yield return waitForSeconds;
            }

            Color finalColor = new Color(startColor.r, startColor.g, startColor.b, isBackwards ? wrapper.startAlpha : wrapper.endAlpha);
            MaterialColorHelper.SetColor(tempMaterial, finalColor, wrapper.materialId);
            if (isMainLerp)
            {
                lerper.FinishAnimation(wrapper, isBackwards);
            }
        }
        #endregion

        #region SCALE
        /// <summary>
        /// This is the only coroutine that adds curveOffset to its sample time. For example, with
        /// offset 0.2 at the halfway point, forward playback samples 0.7 and backward playback
        /// samples 0.5 + 0.2 = 0.7 as well.
        /// </summary>
        public IEnumerator Scale(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration) + wrapper.curveOffset) : curve.Evaluate(timerCur / wrapper.duration + wrapper.curveOffset);

                float scaleX = curveValue  * (wrapper.endScale.x - wrapper.startScale.x);
                float scaleY = curveValue * (wrapper.endScale.y - wrapper.startScale.y);
                float scaleZ = curveValue * (wrapper.endScale.z - wrapper.startScale.z);
                wrapper.objectToLerp.transform.localScale = new Vector3(scaleX, scaleY, scaleZ) + wrapper.startScale;
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }
        #endregion

        #region HUE
        /// <summary>
        /// Cycles the working material's hue using the curve value as hue, with full saturation and
        /// brightness. When the loop ends, the material is set back to startHueColor whatever the
        /// direction.
        /// </summary>
        public IEnumerator HueShift(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            AnimationCurve curve = wrapper.curve;
            HSBColor hsbColor = new HSBColor();

            Material tempMaterial = MaterialColorHelper.GetTempMaterial(wrapper, wrapper.normalMaterial, null);

            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                
                // The HSB value is rebuilt from the same source color every frame, and h, s and b
                // are all overwritten afterwards.
                hsbColor = HSBColor.FromColor(wrapper.startHueColor);
                hsbColor.h = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);
                hsbColor.s = 1;
                hsbColor.b = 1;
                Color tempColor = HSBColor.ToColor(hsbColor);
                MaterialColorHelper.SetColor(tempMaterial, tempColor, wrapper.materialId);
                yield return waitForSeconds;
            }

            MaterialColorHelper.SetColor(tempMaterial, wrapper.startHueColor, wrapper.materialId);
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Same hue cycle applied to wrapper.text. The text's color is captured on entry and
        /// restored at the end, so the hue shift leaves no lasting change.
        /// </summary>
        public IEnumerator HueShiftText(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            Color usedColor = wrapper.text.color;
            AnimationCurve curve = wrapper.curve;
            HSBColor hsbColor = new HSBColor();
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                
                hsbColor = HSBColor.FromColor(usedColor);
                hsbColor.h = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);
                hsbColor.s = 1;
                hsbColor.b = 1;
                Color tempColor = HSBColor.ToColor(hsbColor);
                wrapper.text.color = tempColor;
                yield return waitForSeconds;
            }

            wrapper.text.color = usedColor;
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Same hue cycle on the Image component of objectToLerp itself rather than a child. Its
        /// starting color is restored at the end.
        /// </summary>
        public IEnumerator HueShiftImage(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            Image image = wrapper.objectToLerp.GetComponent<Image>();
            Color usedColor = image.color;
            AnimationCurve curve = wrapper.curve;
            HSBColor hsbColor = new HSBColor();
            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                
                hsbColor = HSBColor.FromColor(usedColor);
                hsbColor.h = isBackwards ? curve.Evaluate(1 - (timerCur / wrapper.duration)) : curve.Evaluate(timerCur / wrapper.duration);
                hsbColor.s = 1;
                hsbColor.b = 1;
                Color tempColor = HSBColor.ToColor(hsbColor);
                image.color = tempColor;
                yield return waitForSeconds;
            }

            image.color = usedColor;
            lerper.FinishAnimation(wrapper, isBackwards);
        }
        #endregion

        #region FILL CIRCLE
        /// <summary>
        /// Fills a radial Image toward targetFillAmount along the curve and mirrors the fill in the
        /// text as a percentage. It takes explicit arguments rather than a wrapper and calls no
        /// completion callback.
        /// </summary>
        public IEnumerator FillCircle(float targetFillAmount, AnimationCurve curve, float duration, Image image, Text text)
        {
            float timerCur = 0;
            while (timerCur <= duration)
            {
                timerCur += Time.deltaTime;
                float curveValue = curve.Evaluate(timerCur / duration) * targetFillAmount;

                image.fillAmount = curveValue;
                // For example, target 0.8 with curve 0.945 gives a fill of 0.756. The "0" format
                // rounds that to whole percent, so the text shows "76%".
                text.text = (curveValue * 100).ToString("0") + "%";
                yield return waitForSeconds;
            }
        }
        #endregion

        #region COLOR SHIFT
        /// <summary>
        /// Writes startColor to the working material before the first frame, then interpolates to
        /// endColor. Color.Lerp clamps the factor, so overshooting curves hold at the end colors.
        /// </summary>
        public IEnumerator ColorShift(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            Material tempMaterial = MaterialColorHelper.GetTempMaterial(wrapper, wrapper.normalMaterial, null);

            MaterialColorHelper.SetColor(tempMaterial, wrapper.startColor, wrapper.materialId);
            Color startColor = wrapper.startColor;
            Color endColor = wrapper.endColor;

            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float time = isBackwards ? wrapper.curve.Evaluate(1 - (timerCur / wrapper.duration)) : wrapper.curve.Evaluate(timerCur / wrapper.duration);

                Color color = Color.Lerp(startColor, endColor, time);
                MaterialColorHelper.SetColor(tempMaterial, color, wrapper.materialId);
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Text version of ColorShift: the color is written straight to wrapper.text, with no
        /// material and no initial write of startColor.
        /// </summary>
        public IEnumerator ColorShiftText(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            Color startColor = wrapper.startColor;
            Color endColor = wrapper.endColor;

            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float time = isBackwards ? wrapper.curve.Evaluate(1 - (timerCur / wrapper.duration)) : wrapper.curve.Evaluate(timerCur / wrapper.duration);

                Color color = Color.Lerp(startColor, endColor, time);
                wrapper.text.color = color;
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }

        /// <summary>
        /// Image version of ColorShift, targeting the Image on objectToLerp itself. It is looked up
        /// once before the loop.
        /// </summary>
        public IEnumerator ColorShiftImage(AlrenixAnimator lerper, AlrenixAnimationWrapper wrapper, bool isBackwards)
        {
            float timerCur = 0;
            Image image = wrapper.objectToLerp.GetComponent<Image>();
            Color startColor = wrapper.startColor;
            Color endColor = wrapper.endColor;

            while (timerCur <= wrapper.duration)
            {
                timerCur += Time.deltaTime;
                float time = isBackwards ? wrapper.curve.Evaluate(1 - (timerCur / wrapper.duration)) : wrapper.curve.Evaluate(timerCur / wrapper.duration);

                Color color = Color.Lerp(startColor, endColor, time);
                image.color = color;
                yield return waitForSeconds;
            }
            lerper.FinishAnimation(wrapper, isBackwards);
        }
        #endregion
    }
}
