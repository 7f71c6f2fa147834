// Stand-in for the Unity engine's player loop. It keeps the scene's objects and drives the
// messages Unity sends (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy), coroutines, invokes, the 2D physics step and delayed destruction. A frame is a
// simulated 1/60 s times Time.timeScale; nothing waits on the wall clock. An exception thrown by a
// script is logged (and kept in Errors) and the loop goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<(Action action, float at)> laterQueue = new List<(Action, float)>();
        static float fixedAccumulator;
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Exceptions thrown by scripts during the loop, as the engine's console would show them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>While a scene is being built, Awake and OnEnable wait until EndLoading.</summary>
        public static bool Loading { get; private set; }

        internal sealed class Invocation
        {
            public string method;
            public float at;
            public float repeat;
        }

        /// <summary>Empties the scene and resets time: a fresh start of the player.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            laterQueue.Clear();
            Errors.Clear();
            fixedAccumulator = 0;
            Time.Reset();
            Physics2D.Reset();
        }

        public static void BeginLoading() { Loading = true; }

        /// <summary>Ends the scene's loading: every active behaviour gets Awake, then OnEnable.</summary>
        public static void EndLoading()
        {
            Loading = false;
            var active = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in active) if (b.gameObject.activeInHierarchy) AwakeOnce(b);
            foreach (var b in active) if (b.isActiveAndEnabled && !b.onEnabled) Enable(b);
        }

        /// <summary>Keeps an object out of the scene, as a prefab asset: never awake, never updated.</summary>
        public static void MakePrefab(GameObject go)
        {
            foreach (var t in go.transform.SelfAndDescendants())
            {
                t.gameObject.isPrefab = true;
                objects.Remove(t.gameObject);
            }
            go.transform.parent_?.children.Remove(go.transform);
            go.transform.parent_ = null;
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllGameObjects() => objects.Where(g => !g.destroyed).ToList();

        internal static void OnComponentAdded(Component c)
        {
            if (Loading || !(c is MonoBehaviour b) || !c.gameObject.activeInHierarchy) return;
            AwakeOnce(b);
            if (b.isActiveAndEnabled && !b.onEnabled) Enable(b);
        }

        internal static void OnActivationChanged(GameObject go, List<(Behaviour b, bool was)> before)
        {
            if (Loading || go.isPrefab) return;
            foreach (var (b, _) in before)
                if (b is MonoBehaviour mb && b.gameObject.activeInHierarchy) AwakeOnce(mb);
            foreach (var (b, was) in before)
            {
                bool now = b.isActiveAndEnabled;
                if (b is MonoBehaviour mb)
                {
                    if (now && !mb.onEnabled) Enable(mb);
                    else if (!now && mb.onEnabled) Disable(mb);
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b, bool was)
        {
            if (Loading || !(b is MonoBehaviour mb)) return;
            if (b.gameObject.activeInHierarchy) AwakeOnce(mb);
            if (b.isActiveAndEnabled && !mb.onEnabled) Enable(mb);
            else if (!b.isActiveAndEnabled && mb.onEnabled) Disable(mb);
        }

        static void AwakeOnce(MonoBehaviour b)
        {
            if (b.awakened || b.destroyed) return;
            b.awakened = true;
            Send(b, "Awake");
        }
        static void Enable(MonoBehaviour b) { b.onEnabled = true; Send(b, "OnEnable"); }
        /// <summary>
        /// OnEnabledChanged also calls this when only the component is disabled, so disabling a
        /// behaviour stops its coroutines here. Unity keeps a disabled behaviour's coroutines
        /// running and stops them only when the object is deactivated or destroyed.
        /// </summary>
        static void Disable(MonoBehaviour b)
        {
            b.onEnabled = false;
            // coroutines stop when their object is deactivated
            b.StopAllCoroutines();
            Send(b, "OnDisable");
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance();
            var behaviours = LiveBehaviours();
            foreach (var b in behaviours)
                if (b.isActiveAndEnabled && !b.started) { b.started = true; var r = Send(b, "Start"); if (r is IEnumerator e) b.StartCoroutine(e); }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (var b in LiveBehaviours()) if (b.isActiveAndEnabled && b.started) Send(b, "FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }

            foreach (var b in LiveBehaviours()) if (b.isActiveAndEnabled && b.started) Send(b, "Update");

            foreach (var b in LiveBehaviours()) RunInvokes(b);

            foreach (var later in laterQueue.Where(l => l.at <= Time.unscaledTime + 1e-6f).ToList())
            {
                laterQueue.Remove(later);
                try { later.action(); }
                catch (Exception e) { LogException(e); }
            }

            foreach (var b in LiveBehaviours())
                foreach (var co in b.coroutines.ToArray())
                    if (Ready(co)) Step(co);

            foreach (var b in LiveBehaviours()) if (b.isActiveAndEnabled && b.started) Send(b, "LateUpdate");

            foreach (var d in destroyQueue.Where(d => d.at <= Time.time + 1e-6f).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Runs frames for the given simulated seconds (at least one frame).</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        static List<MonoBehaviour> LiveBehaviours()
            => objects.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList();

        static void RunInvokes(MonoBehaviour b)
        {
            foreach (var inv in b.invokes.ToArray())
            {
                if (inv.at > Time.time + 1e-6f || !b.invokes.Contains(inv)) continue;
                if (inv.repeat > 0) inv.at += inv.repeat; else b.invokes.Remove(inv);
                CallMethod(b, inv.method, null);
                if (b.destroyed) return;
            }
        }

        /// <summary>Runs an action on the main loop after a delay in real (unscaled) time, as an SDK's callbacks arrive.</summary>
        public static void RunLater(Action action, float delay)
        {
            laterQueue.Add((action, Time.unscaledTime + Math.Max(0f, delay)));
        }

        internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
        {
            b.invokes.Add(new Invocation { method = method, at = Time.time + Math.Max(0f, time), repeat = repeat });
        }

        static bool Ready(Coroutine co)
        {
            if (co.done) return false;
            if (co.waitFor is Coroutine other) return other.done;
            if (co.waitFor is WWW www) return www.isDone;
            if (co.waitUntil >= 0 && Time.time + 1e-6f < co.waitUntil) return false;
            return true;
        }

        internal static void Step(Coroutine co)
        {
            co.waitFor = null; co.waitUntil = -1f;
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); Finish(co); return; }
                if (!more) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case WaitForSeconds w: co.waitUntil = Time.time + w.seconds; return;
                    case Coroutine c: co.waitFor = c; return;
                    case WWW w: co.waitFor = w; return;
                    case IEnumerator e: co.stack.Push(e); continue;
                    // Any other yielded value, null included, resumes in the next frame's
                    // coroutine pass after Update. WaitForFixedUpdate and WaitForEndOfFrame
                    // therefore get no timing of their own here, unlike in Unity, which resumes
                    // them after the fixed step or at the end of the frame.
                    default: return;
                }
            }
            Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (!destroyQueue.Any(d => ReferenceEquals(d.obj, obj)))
                destroyQueue.Add((obj, Time.time + Math.Max(0f, t)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().ToList();
                foreach (var mb in all.SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().ToList())
                {
                    if (mb.onEnabled) Disable(mb);
                    if (mb.awakened) Send(mb, "OnDestroy");
                }
                go.transform.parent_?.children.Remove(go.transform);
                go.transform.parent_ = null;
                foreach (var t in all)
                {
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    t.gameObject.destroyed = true;
                    objects.Remove(t.gameObject);
                }
                Physics2D.Forget(all.Select(t => t.gameObject));
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled) Disable(mb);
                    if (mb.awakened) Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static object Send(MonoBehaviour b, string message)
        {
            var m = Find(b.GetType(), message);
            if (m == null || m.GetParameters().Length != 0) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        /// <summary>Calls a method by name, as SendMessage, Invoke and inspector events do; missing arguments take their defaults.</summary>
        public static object CallMethod(object target, string methodName, params object[] given)
        {
            var m = Find(target.GetType(), methodName);
            if (m == null) return null;
            var ps = m.GetParameters();
            given ??= new object[] { null };
            var args = ps.Select((p, i) => i < given.Length && given[i] != null ? given[i] : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static MethodInfo Find(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methodCache[(type, name)] = m;
            return m;
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }
    }
}
