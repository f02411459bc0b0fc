// Stand-in for the game engine (UnityEngine): coroutines (Coroutine, WaitForSeconds) and
// Invoke/InvokeRepeating, run on the simulated clock by EngineHost.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal object wait;
        internal int waitFrame;
        internal double waitUntil;
    }

    internal static class Scheduler
    {
        sealed class Invocation
        {
            public MonoBehaviour owner; public string method; public MethodInfo info;
            public double at; public float repeat; public bool cancelled;
        }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static void Clear() { running.Clear(); invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.go == null || owner.isDestroyed || !owner.go.activeInHierarchy || owner.go.isPrefab)
            {
                Debug.LogError("No coroutine started: '" + owner.go?.name + "' is inactive.");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void StopAll(MonoBehaviour owner, bool andInvokes)
        {
            foreach (var r in running) if (ReferenceEquals(r.owner, owner)) r.done = true;
            if (andInvokes) CancelInvoke(owner, null);
        }

        // The game yields null, WaitForSeconds, a Coroutine or a WWW (done at once): each waits at least a frame.
        static void Step(Coroutine c)
        {
            var it = c.routine;
            bool moved;
            // An exception in a coroutine is printed through EngineHost.Report instead of Unity's
            // error log, and it ends only that coroutine, as in Unity.
            try { moved = it.MoveNext(); }
            catch (Exception e)
            {
                EngineHost.Report(e, Where(it));
                Finish(c);
                return;
            }
            if (c.done) return;
            if (!moved) { Finish(c); return; }
            var y = it.Current;
            c.wait = y;
            c.waitFrame = EngineHost.InFrame ? Time.frameCount : Time.frameCount - 1;
            // The wait counts on the simulated clock (Time.now), so it passes only as frames run,
            // never with real time.
            if (y is WaitForSeconds w) c.waitUntil = Time.now + w.seconds;
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (var r in running.ToArray())
                if (!r.done && r.wait == c) { r.wait = null; Step(r); }
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount <= c.waitFrame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.now >= c.waitUntil - 1e-5;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        internal static void RunCoroutines()
        {
            for (int i = 0; i < running.Count; i++)
            {
                var c = running[i];
                if (!c.done && Ready(c)) Step(c);
            }
            running.RemoveAll(c => c.done);
        }

        static string Where(IEnumerator it)
        {
            var t = it.GetType();
            var name = t.Name;
            int a = name.IndexOf('<'), b = name.IndexOf('>');
            return (t.DeclaringType?.Name ?? "") + "." + (a >= 0 && b > a ? name.Substring(a + 1, b - a - 1) : name);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            var type = owner.GetType();
            if (!methodCache.TryGetValue((type, method), out var info))
                methodCache[(type, method)] = info = EngineHost.FindMethod(type, method);
            if (info == null)
            {
                Debug.LogError("No method " + type.Name + "." + method + " to invoke.");
                return;
            }
            invokes.Add(new Invocation { owner = owner, method = method, info = info, at = Time.now + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var i in invokes)
                if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) i.cancelled = true;
        }

        internal static void RunInvokes()
        {
            int n = invokes.Count;
            for (int k = 0; k < n; k++)
            {
                var i = invokes[k];
                // As in Unity, a deactivated owner keeps its invokes, because Sleep stops only
                // coroutines; only StopAll with invokes or CancelInvoke removes them.
                if (i.cancelled || Time.now < i.at - 1e-5) continue;
                if (i.repeat > 0) i.at += i.repeat; else i.cancelled = true;
                EngineHost.Call(i.owner, i.info, i.method);
            }
            invokes.RemoveAll(i => i.cancelled);
        }
    }
}
