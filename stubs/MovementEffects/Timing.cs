// Stand-in for More Effective Coroutines (MovementEffects.Timing): tagged IEnumerator<float> coroutines. Each
// yielded float is the local time (scaled seconds, advanced at Engine.OnFrameStart) to resume at, so
// WaitForSeconds(t) returns now + t and yielding 0 resumes on the next frame. The first step runs at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects
{
    /// <summary>
    /// Tick advances local time each frame and resumes any routine whose yielded time has come;
    /// RunCoroutine ignores its segment argument, which in More Effective Coroutines chooses the
    /// loop a routine runs in.
    /// </summary>
    public enum Segment
    {
        Update
    }

    public class Timing
    {
        sealed class Routine
        {
            public IEnumerator<float> body;
            public string tag;
            public float resumeAt;
            public bool done;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static float localTime;

        static Timing()
        {
            Engine.OnFrameStart += Tick;
            Engine.OnReset += () =>
            {
                routines.Clear();
                localTime = 0f;
            };
        }

        public static void RunCoroutine(IEnumerator<float> coroutine, Segment segment, string tag)
        {
            Routine r = new Routine { body = coroutine, tag = tag };
            routines.Add(r);
            Step(r);
        }

        public static void KillCoroutines(string tag)
        {
            foreach (Routine r in routines)
            {
                if (r.tag == tag)
                    r.done = true;
            }
            routines.RemoveAll(r => r.done);
        }

        public static float WaitForSeconds(float waitTime)
        {
            return localTime + waitTime;
        }

        static void Tick()
        {
            localTime += Time.deltaTime;
            foreach (Routine r in routines.ToArray())
            {
                if (!r.done && r.resumeAt <= localTime)
                    Step(r);
            }
            routines.RemoveAll(r => r.done);
        }

        static void Step(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (more)
                r.resumeAt = r.body.Current;
            else
                r.done = true;
        }
    }
}
