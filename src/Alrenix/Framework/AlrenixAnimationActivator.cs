/*
 * Drives several AlrenixMultiAnimator entries for this GameObject as one animation. On enable it
 * asks each animator for a wrapper built from this component's curveOffset, delay and duration,
 * and can start them forward or backward at once. On disable it tells each animator to disable for
 * this object. Start hooks every wrapper's start and finish events to this component's OnStarted
 * and OnFinished. The DoAnimate overrides fetch the wrappers again and call the matching animator
 * method, so the same entries can be replayed in either direction.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Alrenix.Framework
{
    /// <summary>
    /// Runs several AlrenixMultiAnimator entries on this object together. It passes their start
    /// and finish events on through its own OnStarted and OnFinished.
    /// </summary>
    public class AlrenixAnimationActivator : AlrenixAnimation
    {
        /// <summary>
        /// Parameterless event type for OnStarted and OnFinished, marked serializable so both can
        /// be wired in the inspector.
        /// </summary>
        [System.Serializable]
        public class customEvent : UnityEvent { }

        [Tooltip("The multiplied animations you want to use for this gameObject.")]
        [SerializeField]
        public AlrenixMultiAnimator[] multiAnimations;
        [Tooltip("The curve offset you want to use for this game object's animation, when using this it will override the curve offset of the base animation.")]
        [SerializeField]
        public float curveOffset;
        [Tooltip("The delay you want to use for this game object's animation, when using this it will override the delay of the base animation.")]
        [SerializeField]
        public float delay;
        [Tooltip("The duration you want to use for this game object's animation, when using this it will override the duration of the base animation.")]
        [SerializeField]
        public float duration;
        [Tooltip("Whether to start the animation when this gameObject is activated")]
        [SerializeField]
        public bool OnEnabledForward;
        [Tooltip("Whether to start the animation backwards when this gameObject is activated")]
        [SerializeField]
        public bool OnEnabledBackwards;

        [SerializeField]
        public customEvent OnStarted;
        [SerializeField]
        public customEvent OnFinished;

        AlrenixAnimationWrapper tempLerp;
        /// <summary>
        /// Wrappers from the last OnEnable or DoAnimate call, indexed like multiAnimations, so
        /// tempLerps[i] belongs to multiAnimations[i].
        /// </summary>
        AlrenixAnimationWrapper[] tempLerps;

        /// <summary>
        /// Start runs once, so listeners go only on the wrappers held at that moment, and a null
        /// wrapper or a wrapper with a null event is skipped.
        /// </summary>
        void Start()
        {
            // Binding is skipped when this component's own event is null, because LerpStarted
            // would have nothing to invoke.
            if (OnStarted != null)
            {
                for (int i = 0; i < tempLerps.Length; i++)
                {
                    if (tempLerps[i] != null)
                        if (tempLerps[i].OnStarted != null)
                            tempLerps[i].OnStarted.AddListener(LerpStarted);
                }
            }
            if (OnFinished != null)
            {
                for (int i = 0; i < tempLerps.Length; i++)
                {
                    if (tempLerps[i] != null)
                        if (tempLerps[i].OnFinished != null)
                            tempLerps[i].OnFinished.AddListener(LerpFinished);
                }
            }
        }

        void OnEnable()
        {
            // OnEnable runs before Start, so tempLerps holds each animator's wrapper for this
            // object when Start adds the listeners. The animators keep these wrappers, so the
            // listeners stay on the ones the DoAnimate methods fetch again.
            tempLerps = new AlrenixAnimationWrapper[multiAnimations.Length];
            // With both OnEnabled flags set, each animator gets Animate and then AnimateBackwards,
            // so the backwards call is the later one.
            for (int i = 0; i < multiAnimations.Length; i++)
            {
                tempLerps[i] = multiAnimations[i].CreateAnimation(gameObject, curveOffset, delay, duration);
                if (OnEnabledForward)
                {
                    multiAnimations[i].Animate(gameObject);
                }
                if (OnEnabledBackwards)
                {
                    multiAnimations[i].AnimateBackwards(gameObject);
                }
            }
        }

        /// <summary>
        /// Only the animators are told to disable, and the listeners added in Start stay on the
        /// wrappers.
        /// </summary>
        void OnDisable()
        {
            for (int i = 0; i < multiAnimations.Length; i++)
            {
                multiAnimations[i].Disable(gameObject);
            }
        }

        /// <summary>
        /// Each wrapper that starts invokes this, so three animators that all start raise OnStarted
        /// three times. LerpFinished below counts the same way.
        /// </summary>
        void LerpStarted()
        {
            OnStarted.Invoke();
        }

        void LerpFinished()
        {
            OnFinished.Invoke();
        }

        public override void DoAnimate()
        {
            // Each DoAnimate variant refills tempLerps with the animators' wrappers. The wrappers
            // take this component's curveOffset, delay and duration, which override the base
            // animation's values. The matching animator call then starts.
            tempLerps = new AlrenixAnimationWrapper[multiAnimations.Length];
            for (int i = 0; i < multiAnimations.Length; i++)
            {
                tempLerps[i] = multiAnimations[i].CreateAnimation(gameObject, curveOffset, delay, duration);
                multiAnimations[i].Animate(gameObject);
            }
        }

        public override void DoAnimateBackwards()
        {
            tempLerps = new AlrenixAnimationWrapper[multiAnimations.Length];
            for (int i = 0; i < multiAnimations.Length; i++)
            {
                tempLerps[i] = multiAnimations[i].CreateAnimation(gameObject, curveOffset, delay, duration);
                multiAnimations[i].AnimateBackwards(gameObject);
            }
        }

        /// <summary>
        /// The WithoutDelay variants still build wrappers with this component's delay, and skipping
        /// the delay is left to the animator call.
        /// </summary>
        public override void DoAnimateWithoutDelay()
        {
            tempLerps = new AlrenixAnimationWrapper[multiAnimations.Length];
            for (int i = 0; i < multiAnimations.Length; i++)
            {
                tempLerps[i] = multiAnimations[i].CreateAnimation(gameObject, curveOffset, delay, duration);
                multiAnimations[i].AnimateWithoutDelay(gameObject);
            }
        }

        public override void DoAnimateBackwardsWithoutDelay()
        {
            tempLerps = new AlrenixAnimationWrapper[multiAnimations.Length];
            for (int i = 0; i < multiAnimations.Length; i++)
            {
                tempLerps[i] = multiAnimations[i].CreateAnimation(gameObject, curveOffset, delay, duration);
                multiAnimations[i].AnimateBackwardsWithoutDelay(gameObject);
            }
        }

        /// <summary>
        /// The parameter hides the field, so the wrapper keeps the configured this.delay while the
        /// new delay goes only to the backwards call.
        /// </summary>
        public override void DoAnimateBackwardsWithNewDelay(float delay)
        {
            tempLerps = new AlrenixAnimationWrapper[multiAnimations.Length];
            for (int i = 0; i < multiAnimations.Length; i++)
            {
                tempLerps[i] = multiAnimations[i].CreateAnimation(gameObject, curveOffset, this.delay, duration);
                multiAnimations[i].AnimateBackwardsWithNewDelay(gameObject, delay);
            }
        }
    }
}
