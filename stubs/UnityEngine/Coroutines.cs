// Stand-in for Unity's coroutines and Invoke: Coroutine, the yield instructions (WaitForSeconds in scaled
// time, WaitForSecondsRealtime, WaitForFixedUpdate, WaitForEndOfFrame, WaitUntil, WaitWhile, any
// CustomYieldInstruction or IEngineYield), nested IEnumerators and Coroutines, and the scheduler the
// frame loop ticks. A coroutine stops with its owner's destruction or deactivation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame, waitFixed;
        internal bool waitInEnd, done;
        internal double until;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// In Unity this class derives from CustomYieldInstruction; here it is a plain class that
    /// Advance and Ready recognise by its type instead of running it as a nested routine.
    /// </summary>
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Yielded as a nested routine: it holds the coroutine while keepWaiting is true, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }

        public override bool keepWaiting { get { return !predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }

        public override bool keepWaiting { get { return predicate(); } }
    }

    internal static class Scheduler
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        sealed class Timer
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal bool dead;
        }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Timer> timers = new List<Timer>();

        internal static void Clear()
        {
            running.Clear();
            timers.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
                throw new ArgumentNullException(nameof(routine));
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine };
            c.stack.Push(routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine up to its next pending yield.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                    return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                        c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                if (y is IEngineYield ey && !ey.KeepWaiting || y is Coroutine other && other.done)
                    continue;
                c.wait = y;
                c.waitFrame = Engine.frame;
                c.waitFixed = Engine.fixedCount;
                c.waitInEnd = Engine.inEndOfFrame;
                if (y is WaitForSeconds ws)
                    c.until = Time.timeD + ws.seconds;
                else if (y is WaitForSecondsRealtime wr)
                    c.until = Time.unscaledTimeD + wr.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.wait)
            {
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed && Engine.fixedCount > c.waitFixed;
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame && (Engine.frame > c.waitFrame || !c.waitInEnd);
            }
            if (phase != Phase.Update)
                return false;
            switch (c.wait)
            {
                case WaitForSeconds _:
                    return Engine.frame > c.waitFrame && Time.timeD >= c.until - 1e-6;
                case WaitForSecondsRealtime _:
                    return Engine.frame > c.waitFrame && Time.unscaledTimeD >= c.until - 1e-6;
                case Coroutine other:
                    return other.done;
                case IEngineYield ey:
                    return !ey.KeepWaiting;
                default:
                    return Engine.frame > c.waitFrame;
            }
        }

        internal static void Tick(Phase phase)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                    continue;
                if (!c.owner)
                    c.done = true;
                else if (Ready(c, phase))
                    Advance(c);
            }
            running.RemoveAll(c => c.done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner) && (routine != null && ReferenceEquals(c.root, routine) || ReferenceEquals(c, coroutine)))
                    c.done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running)
            {
                if (ReferenceEquals(c.owner, owner))
                    c.done = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.timeD + time });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            foreach (Timer t in timers)
            {
                if (ReferenceEquals(t.owner, owner) && (method == null || t.method == method))
                    t.dead = true;
            }
        }

        internal static void TickInvokes()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (t.dead || t.owner && Time.timeD < t.due - 1e-6)
                    continue;
                t.dead = true;
                if (!t.owner)
                    continue;
                MethodInfo m = Messages.Find(t.owner.GetType(), t.method, 0);
                if (m == null)
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
                else
                    Messages.Send(t.owner, t.method);
            }
            timers.RemoveAll(t => t.dead);
        }
    }
}
