// Stand-in for the Unity player loop: the host drives frames at a fixed step, and Time, Input and
// Application give the game what Unity's would. Frame order: input, OnFrameStart, Start, fixed steps
// (FixedUpdate, WaitForFixedUpdate, contacts), Update, coroutines, Invoke timers, LateUpdate,
// OnTweens, end of frame (WaitForEndOfFrame, deferred Destroy), one-frame input cleared.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Anything a coroutine may yield that stays pending while KeepWaiting is true.
    public interface IEngineYield
    {
        bool KeepWaiting { get; }
    }

    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, unlike Unity, where deltaTime follows
        /// the real time between frames.
        /// </summary>
        public const float FrameStep = 1f / 60f;

        public static string DataDir { get; private set; }
        public static bool QuitRequested { get; internal set; }

        public static event Action OnReset;
        public static event Action OnFrameStart;
        public static event Action OnTweens;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<KeyValuePair<Object, double>> timedDestroy = new List<KeyValuePair<Object, double>>();

        internal static int frame;
        internal static int fixedCount;
        internal static bool inEndOfFrame;
        static double fixedAccum;

        public static void Reset(string dataDir, int seed)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go && go.transform.parent == null)
                    Object.DestroyNow(go);
            }
            foreach (GameObject go in objects.ToArray())
                Object.DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            timedDestroy.Clear();
            Scheduler.Clear();
            Physics.Clear();
            RenderSettings.Clear();
            Time.Clear();
            Input.Clear();
            frame = 0;
            fixedCount = 0;
            fixedAccum = 0;
            inEndOfFrame = false;
            QuitRequested = false;
            DataDir = dataDir;
            Random.InitState(seed);
            Raise(OnReset);
        }

        public static void Step()
        {
            frame++;
            Time.BeginFrame(FrameStep);
            Input.BeginFrame();
            Raise(OnFrameStart);
            RunStarts();
            fixedAccum += Time.deltaTime;
            while (fixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccum -= Time.fixedDeltaTime;
                FixedStep();
            }
            Broadcast("Update");
            Scheduler.Tick(Scheduler.Phase.Update);
            Scheduler.TickInvokes();
            Broadcast("LateUpdate");
            Raise(OnTweens);
            EndOfFrame();
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameStep);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Step();
        }

        // Makes the object a prefab asset: its activeSelf is kept, but it and its children stay out of the scene
        // (no messages, contacts or finds) while Instantiate makes scene copies of it.
        public static void MarkPrefab(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.prefab = true;
            if (was)
                go.Deactivate();
        }

        public static void Tap() { Input.Queue(-1); }

        public static void PressKey(KeyCode k) { Input.Queue((int)k); }

        static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.started || !mb || !mb.awoken || !mb.isActiveAndEnabled)
                        continue;
                    mb.started = true;
                    any = true;
                    Messages.Send(mb, "Start");
                }
                if (!any)
                    return;
            }
        }

        static void FixedStep()
        {
            fixedCount++;
            Time.inFixedStep = true;
            Broadcast("FixedUpdate");
            Scheduler.Tick(Scheduler.Phase.Fixed);
            Physics.Contacts();
            Time.inFixedStep = false;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb && mb.isActiveAndEnabled)
                    Messages.Send(mb, message);
            }
        }

        static void EndOfFrame()
        {
            inEndOfFrame = true;
            Scheduler.Tick(Scheduler.Phase.EndOfFrame);
            for (int i = 0; i < timedDestroy.Count; i++)
            {
                if (timedDestroy[i].Value <= Time.timeD + 1e-6)
                {
                    pendingDestroy.Add(timedDestroy[i].Key);
                    timedDestroy.RemoveAt(i--);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                    Object.DestroyNow(o);
            }
            inEndOfFrame = false;
        }

        // Each handler on its own: one that throws is logged and the others still run.
        static void Raise(Action handlers)
        {
            if (handlers == null)
                return;
            foreach (Action a in handlers.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        internal static void LogException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Console.Error.WriteLine("Exception: " + e);
        }
    }

    public static class Time
    {
        internal static double timeD, unscaledTimeD;
        /// <summary>
        /// Fixed at 0.02 with no setter, while Unity lets Time.fixedDeltaTime be set.
        /// </summary>
        const float fixedDelta = 0.02f;
        static float delta, unscaledDelta, scale = 1f;
        internal static bool inFixedStep;

        /// <summary>
        /// Inside FixedUpdate, Unity's Time.time gives fixedTime; this stub still gives the frame's
        /// scaled time there, because timeD moves only in BeginFrame.
        /// </summary>
        public static float time { get { return (float)timeD; } }
        public static float deltaTime { get { return inFixedStep ? fixedDelta : delta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float fixedDeltaTime { get { return fixedDelta; } }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void BeginFrame(float step)
        {
            unscaledDelta = step;
            delta = step * scale;
            timeD += delta;
            unscaledTimeD += step;
        }

        internal static void Clear()
        {
            timeD = unscaledTimeD = 0;
            delta = unscaledDelta = 0f;
            scale = 1f;
            inFixedStep = false;
        }
    }

    public static class Input
    {
        // -1 stands for mouse button 0 (a tap), other values are KeyCodes.
        static readonly HashSet<int> queued = new HashSet<int>();
        static readonly HashSet<int> down = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains((int)key); }

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always give false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down.Contains(-1); }

        internal static void Queue(int code) { queued.Add(code); }

        internal static void BeginFrame()
        {
            down.UnionWith(queued);
            queued.Clear();
        }

        internal static void EndFrame() { down.Clear(); }

        internal static void Clear()
        {
            queued.Clear();
            down.Clear();
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only sets the flag that makes Engine.Run stop early, while Unity's Quit shuts the player
        /// down.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }
}
