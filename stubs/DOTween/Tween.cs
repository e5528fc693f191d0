// Stand-in for DOTween's DG.Tweening core (Ease, Tween, Tweener, the static DOTween class): tweens run over
// scaled time in the frame loop (Engine.OnTweens) and are all dropped on Engine.OnReset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only three eases exist here, whereas DOTween's Ease has many more (InQuad, OutBack and
    /// others); EaseValue treats every value other than Linear and INTERNAL_Custom as OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        INTERNAL_Custom
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float delayLeft;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool autoKill = true;
        internal bool playing = true;
        internal bool backwards;
        internal bool prepared = true;
        internal bool started;
        internal bool killed;
        internal float position;

        internal virtual object Id { get { return null; } }
        internal bool IsComplete { get { return backwards ? position <= 0f : position >= duration; } }

        // Reads its settings again (a DOTweenAnimation's fields may have changed).
        internal virtual void Refresh()
        {
        }

        // Captures the start value from the target.
        internal abstract void Startup();

        // Writes the value at eased progress t.
        internal abstract void Apply(float t);

        internal bool Matches(object targetOrId)
        {
            return Equals(Id, targetOrId) || ReferenceEquals(target, targetOrId);
        }

        internal void Prepare()
        {
            if (prepared)
                return;
            Refresh();
            delayLeft = delay;
            prepared = true;
        }

        internal void Goto(float pos)
        {
            if (!started)
            {
                Startup();
                started = true;
            }
            position = Mathf.Clamp(pos, 0f, duration);
            float t = duration > 0f ? position / duration : (pos > 0f ? 1f : 0f);
            Apply(DOTween.EaseValue(ease, curve, t));
        }

        internal void Advance(float dt)
        {
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f)
                    return;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            if (!started && backwards)
            {
                playing = false;
                return;
            }
            Goto(backwards ? position - dt : (duration > 0f ? position + dt : 1f));
            if (IsComplete)
            {
                playing = false;
                if (autoKill && !backwards)
                    Kill();
            }
        }

        internal void Restart(bool includeDelay, bool fromHere)
        {
            Refresh();
            prepared = true;
            killed = false;
            if (fromHere)
                started = false;
            backwards = false;
            Goto(0f);
            playing = true;
            delayLeft = includeDelay ? delay : 0f;
            DOTween.Add(this);
        }

        internal void PlayDirection(bool back)
        {
            Prepare();
            if (back)
                delayLeft = 0f;
            backwards = back;
            playing = true;
        }

        internal void Rewind()
        {
            if (started)
                Goto(0f);
            backwards = false;
            playing = false;
            delayLeft = delay;
        }

        internal void Complete()
        {
            Prepare();
            backwards = false;
            delayLeft = 0f;
            Goto(duration + 1f);
            playing = false;
            if (autoKill)
                Kill();
        }

        internal void Kill()
        {
            killed = true;
            playing = false;
        }
    }

    public abstract class Tweener : Tween
    {
    }

    // A tween of a Vector3 value reached through a getter and a setter.
    internal class Vector3Tweener : Tweener
    {
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Vector3 startValue;
        internal Vector3 endValue;

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float t)
        {
            setter(startValue + (endValue - startValue) * t);
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.OnTweens += Update;
            Engine.OnReset += tweens.Clear;
        }

        internal static void Add(Tween t)
        {
            if (!tweens.Contains(t))
                tweens.Add(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed)
                    continue;
                if (t.target is UnityEngine.Object o && o == null)
                    t.Kill();
                else if (t.playing)
                    t.Advance(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Each(object targetOrId, Action<Tween> action)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && t.Matches(targetOrId))
                    action(t);
            }
        }

        internal static float EaseValue(Ease ease, AnimationCurve curve, float t)
        {
            switch (ease)
            {
                case Ease.INTERNAL_Custom:
                    return curve != null ? curve.Evaluate(t) : t;
                case Ease.Linear:
                    return t;
                default:
                    return t * (2f - t);
            }
        }

        /// <summary>
        /// These four return nothing, whereas DOTween's versions return how many tweens they
        /// affected; Restart here also takes no changeDelayTo, and Rewind takes no includeDelay.
        /// </summary>
        public static void Restart(object targetOrId, bool includeDelay = true)
        {
            Each(targetOrId, t => t.Restart(includeDelay, false));
        }

        public static void PlayBackwards(object targetOrId)
        {
            Each(targetOrId, t => t.PlayDirection(true));
        }

        public static void Pause(object targetOrId)
        {
            Each(targetOrId, t => t.playing = false);
        }

        public static void Rewind(object targetOrId)
        {
            Each(targetOrId, t => t.Rewind());
        }
    }
}
