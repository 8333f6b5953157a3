// Stand-in for Unity's player loop (engine not available here): the frame loop that Play and the
// tests drive, the main thread's SynchronizationContext, lifecycle calls and deferred destroys.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float at;
            public float repeat;
        }

        /// <summary>
        /// Only Post is routed to the frame loop here, and Send keeps the base behaviour of running
        /// the callback at once on the calling thread, whereas Unity's main-thread context runs it
        /// on the main thread and waits.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                EngineLoop.Post(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly List<(Object target, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double lastFrame;

        public static IEnumerable<GameObject> Roots
        {
            get { return GameObject.sceneObjects.Where(g => !g.destroyed && g.transform.parent is null).ToList(); }
        }

        internal static float RealTime
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        public static void Init()
        {
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
            Time.time = 0f;
            lastFrame = clock.Elapsed.TotalSeconds;
        }

        public static void Post(Action a)
        {
            posted.Enqueue(a);
        }

        public static void RunFor(float seconds)
        {
            double end = clock.Elapsed.TotalSeconds + seconds;
            do
            {
                FrameAndSleep();
            }
            while (clock.Elapsed.TotalSeconds < end);
        }

        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            double end = clock.Elapsed.TotalSeconds + timeoutSeconds;
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds >= end) return false;
                FrameAndSleep();
            }
            return true;
        }

        private static void FrameAndSleep()
        {
            double start = clock.Elapsed.TotalSeconds;
            Frame();
            int rest = (int)((1.0 / 60.0 - (clock.Elapsed.TotalSeconds - start)) * 1000.0);
            if (rest > 0) Thread.Sleep(rest);
        }

        public static void Frame()
        {
            double now = clock.Elapsed.TotalSeconds;
            // Both deltas are capped at 0.1 s here, so a 0.5 s stall at timeScale 1 advances
            // Time.time by only 0.1, whereas Unity leaves unscaledDeltaTime uncapped and caps
            // deltaTime by Time.maximumDeltaTime, one third of a second by default.
            Time.unscaledDeltaTime = (float)Math.Min(now - lastFrame, 0.1);
            lastFrame = now;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action a); n--)
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            foreach (Behaviour b in Lifecycle.live.ToList())
            {
                if (b.onEnabled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    object result = Lifecycle.Call(b, "Start");
                    if (result is System.Collections.IEnumerator routine && b is MonoBehaviour mb) mb.StartCoroutine(routine);
                }
            }
            // Only the Update and LateUpdate phases run here, with no FixedUpdate or physics step
            // as in Unity's player loop.
            RunPhase("Update");

            foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (i.target.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.repeat < 0f) invokes.Remove(i);
                else i.at += Math.Max(i.repeat, 0.001f);
                Lifecycle.Call(i.target, i.method);
            }
            RunCoroutines(false);
            RunPhase("LateUpdate");
            RunCoroutines(true);

            foreach ((Object target, float at) d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        private static void RunPhase(string method)
        {
            foreach (Behaviour b in Lifecycle.live.ToList())
            {
                if (b.onEnabled && b.started && !b.destroyed) Lifecycle.Call(b, method);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed) c.done = true;
                if (c.Ready(endOfFrame)) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            if (target.destroyed) return;
            if (target is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (Component c in tree.SelectMany(g => g.components).ToList())
                {
                    if (c.onEnabled)
                    {
                        c.onEnabled = false;
                        Lifecycle.Call(c, "OnDisable");
                    }
                }
                foreach (Component c in tree.SelectMany(g => g.components).ToList())
                {
                    DestroyComponent(c);
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    GameObject.sceneObjects.Remove(g);
                }
                go.transform.parentTransform?.children.Remove(go.transform);
            }
            else if (target is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component c)
            {
                if (c.onEnabled)
                {
                    c.onEnabled = false;
                    Lifecycle.Call(c, "OnDisable");
                }
                DestroyComponent(c);
                c.owner.components.Remove(c);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.awoken) Lifecycle.Call(c, "OnDestroy");
            c.destroyed = true;
            if (c is Behaviour b) Lifecycle.live.Remove(b);
            foreach (Coroutine co in coroutines.Where(co => co.owner == (object)c))
            {
                co.done = true;
            }
            invokes.RemoveAll(i => i.target == (object)c);
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, into);
            }
        }
    }

    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Behaviour> live = new List<Behaviour>();

        internal static void Refresh(GameObject go)
        {
            if (go.isAsset) return;
            foreach (Component c in go.components.ToList())
            {
                RefreshComponent(c);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (!(c is Behaviour b) || c.destroyed || c.owner.isAsset) return;
            if (!b.awoken && b.owner.activeInHierarchy)
            {
                b.awoken = true;
                live.Add(b);
                Call(b, "Awake");
            }
            bool want = !b.destroyed && b.enabled && b.owner.activeInHierarchy;
            if (want && !b.onEnabled)
            {
                b.onEnabled = true;
                Call(b, "OnEnable");
            }
            else if (!want && b.onEnabled)
            {
                b.onEnabled = false;
                Call(b, "OnDisable");
                if (!b.owner.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
            }
        }

        internal static object Call(Component target, string name)
        {
            return CallOn(target, name);
        }

        internal static object CallOn(object target, string name)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
