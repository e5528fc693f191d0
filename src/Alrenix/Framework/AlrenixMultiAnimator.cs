using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Framework
{
    /// <summary>
    /// A reusable animation (an asset) applied to any number of targets: each target gets its own
    /// copy of the animation wrapper, played by an AlrenixAnimator that lives on the
    /// AlrenixAnimationHandler's object, so the targets carry no extra component.
    /// </summary>
    public class AlrenixMultiAnimator : ScriptableObject
    {
        [Tooltip("The animation; its objectToLerp is replaced by each target.")]
        public AlrenixAnimationWrapper animation = new AlrenixAnimationWrapper();

        readonly Dictionary<GameObject, AlrenixAnimator> players = new Dictionary<GameObject, AlrenixAnimator>();

        /// <summary>
        /// The target's wrapper (made on first use, then kept, so listeners on its events stay),
        /// with the given curve offset, delay and duration in place of the animation's own where
        /// they are not zero.
        /// </summary>
        public AlrenixAnimationWrapper CreateAnimation(GameObject target, float curveOffset, float delay, float duration)
        {
            AlrenixAnimationWrapper wrapper = Player(target).animationWrapper;
            wrapper.curveOffset = curveOffset != 0f ? curveOffset : animation.curveOffset;
            wrapper.delay = delay > 0f ? delay : animation.delay;
            wrapper.duration = duration > 0f ? duration : animation.duration;
            return wrapper;
        }

        public void Animate(GameObject target)
        {
            Player(target).DoAnimate();
        }

        public void AnimateBackwards(GameObject target)
        {
            Player(target).DoAnimateBackwards();
        }

        public void AnimateWithoutDelay(GameObject target)
        {
            Player(target).DoAnimateWithoutDelay();
        }

        public void AnimateBackwardsWithoutDelay(GameObject target)
        {
            Player(target).DoAnimateBackwardsWithoutDelay();
        }

        public void AnimateBackwardsWithNewDelay(GameObject target, float delay)
        {
            Player(target).DoAnimateBackwardsWithNewDelay(delay);
        }

        /// <summary>
        /// Stops the target's animation where it is.
        /// </summary>
        public void Disable(GameObject target)
        {
            AlrenixAnimator player;
            if (players.TryGetValue(target, out player) && player != null)
                player.StopAnimation();
        }

        AlrenixAnimator Player(GameObject target)
        {
            AlrenixAnimator player;
            if (players.TryGetValue(target, out player) && player != null)
                return player;
            player = AlrenixAnimationHandler.Instance.gameObject.AddComponent<AlrenixAnimator>();
            player.animationWrapper = animation.Copy();
            player.animationWrapper.objectToLerp = target;
            players[target] = player;
            return player;
        }
    }
}
