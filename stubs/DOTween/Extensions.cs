// Stand-in for DOTween's extension classes (ShortcutExtensions, TweenSettingsExtensions, TweenExtensions):
// DOScale on a Transform, DOKill, ease/delay/auto-kill settings, Play and WaitForCompletion.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3Tweener t = new Vector3Tweener();
            t.target = target;
            t.duration = duration;
            t.endValue = endValue;
            t.getter = () => target.localScale;
            t.setter = v => target.localScale = v;
            DOTween.Add(t);
            return t;
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Takes no complete flag and returns nothing, whereas DOTween's DOKill can complete the
        /// tweens first and returns how many it killed.
        /// </summary>
        public static void DOKill(this Component target)
        {
            DOTween.Each(target, t => t.Kill());
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.ease = Ease.INTERNAL_Custom;
            t.curve = animCurve;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            if (!t.started)
                t.delayLeft = delay;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.Prepare();
            t.playing = true;
            return t;
        }

        // Yielded from a coroutine: it resumes once the tween has completed or been killed.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenCompletion(t);
        }
    }

    internal sealed class TweenCompletion : YieldInstruction, IEngineYield
    {
        readonly Tween tween;

        internal TweenCompletion(Tween t)
        {
            tween = t;
        }

        public bool KeepWaiting { get { return !tween.killed && !(tween.started && tween.IsComplete); } }
    }
}
