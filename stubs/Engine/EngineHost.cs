// Stand-in for the game engine (UnityEngine): the host side of the engine, which the start program and tests drive:
// the frame loop, message calls (Awake, OnEnable, Start, Update...), scene loading and object destruction.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 0.02f;

        internal static int suspend;
        static bool inFrame;
        internal static bool InFrame => inFrame;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> toDestroy = new List<GameObject>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int pendingLoad = -1;
        static double fixedAccum;
        static string dataPath;

        public static event Action FrameEnd;
        public static event Action ResetEvent;
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool QuitRequested { get; internal set; }
        public static IEnumerable<GameObject> Objects => LiveObjects().ToList();

        public static string PersistentDataPath
        {
            get
            {
                // A new temporary folder is made for each run (and again after nothing), unlike
                // Unity's fixed folder per application, so saved files do not outlast the process.
                dataPath ??= Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N").Substring(0, 12));
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
        }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;
        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void PressMouse(int button) => Input.PressMouse(button);

        public static void LoadScene(int index)
        {
            if (inFrame) pendingLoad = index;
            else DoLoad(index);
        }

        public static void Prefab(GameObject go)
        {
            go.isPrefab = true;
            foreach (var c in go.components)
                if (c is MonoBehaviour b)
                {
                    Scheduler.StopAll(b, true);
                    b.onEnabled = false;
                    behaviours.Remove(b);
                }
            foreach (var child in go.transform.children) Prefab(child.go);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds / FrameTime - 1e-4); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            if (inFrame) return;
            inFrame = true;
            try
            {
                ProcessDestroys();
                Input.BeginFrame();
                for (int i = 0; i < behaviours.Count; i++)
                {
                    var b = behaviours[i];
                    if (b.started || !b.onEnabled || b.dead) continue;
                    b.started = true;
                    Call(b, b.messages.Start, "Start");
                }
                fixedAccum += Time.deltaTime;
                while (fixedAccum >= FrameTime - 1e-6)
                {
                    fixedAccum -= FrameTime;
                    RunPhase(true);
                }
                RunPhase(false);
                Scheduler.RunInvokes();
                Scheduler.RunCoroutines();
                FrameEnd?.Invoke();
                ProcessDestroys();
                if (pendingLoad >= 0) { int i = pendingLoad; pendingLoad = -1; DoLoad(i); }
                Time.Advance();
                Input.EndFrame();
            }
            finally { inFrame = false; }
        }

        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.isDestroyed = true;
                foreach (var c in go.components) c.isDestroyed = true;
            }
            objects.Clear(); behaviours.Clear(); toDestroy.Clear(); scenes.Clear();
            pendingLoad = -1; fixedAccum = 0; suspend = 0; inFrame = false;
            Scheduler.Clear(); Time.Reset(); PlayerPrefs.DeleteAll(); Input.Clear();
            OpenedUrls.Clear(); QuitRequested = false;
            ResetEvent?.Invoke();
        }

        // ---- internals used by the other engine files ----

        internal sealed class Messages
        {
            public MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy;
        }
        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        static Action Bind(MonoBehaviour b, MethodInfo m) => m != null && m.ReturnType == typeof(void) ? (Action)m.CreateDelegate(typeof(Action), b) : null;

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                var go = objects[i];
                if (!go.isPrefab && !go.isDestroyed) yield return go;
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(MonoBehaviour b)
        {
            var type = b.GetType();
            if (!messageCache.TryGetValue(type, out var m))
                messageCache[type] = m = new Messages
                {
                    Awake = FindMethod(type, "Awake"), OnEnable = FindMethod(type, "OnEnable"), Start = FindMethod(type, "Start"),
                    Update = FindMethod(type, "Update"), FixedUpdate = FindMethod(type, "FixedUpdate"),
                    OnDisable = FindMethod(type, "OnDisable"), OnDestroy = FindMethod(type, "OnDestroy"),
                };
            b.messages = m;
            b.awoken = b.onEnabled = b.started = b.dead = false;
            b.update = Bind(b, m.Update);
            b.fixedUpdate = Bind(b, m.FixedUpdate);
            if (!b.go.isPrefab) behaviours.Add(b);
        }

        internal static void Report(Exception e, string where)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Console.Out.WriteLine("Error: " + e.GetType().Name + ": " + e.Message + " (in " + where + ")");
        }

        internal static void Call(MonoBehaviour b, MethodInfo m, string name)
        {
            if (m == null) return;
            try
            {
                // Any message that returns an IEnumerator is started as a coroutine, Awake
                // included, although Unity does not run Awake as a coroutine.
                var r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (r is System.Collections.IEnumerator e) b.StartCoroutine(e);
            }
            catch (Exception e) { Report(e, b.GetType().Name + "." + name); }
        }

        static void RunPhase(bool fixedStep)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n && i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (!b.started || !b.onEnabled || b.dead) continue;
                var a = fixedStep ? b.fixedUpdate : b.update;
                if (a == null) continue;
                try { a(); }
                catch (Exception e) { Report(e, b.GetType().Name + (fixedStep ? ".FixedUpdate" : ".Update")); }
            }
        }

        internal static void Wake(GameObject go)
        {
            // While DoLoad builds a scene, suspend is above zero, so no Awake or OnEnable runs
            // until the whole scene exists; DoLoad then wakes every root at once.
            if (suspend > 0 || go.isPrefab || go.isDestroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour b && !b.isDestroyed) WakeBehaviour(b);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.go.selfActive) Wake(child.go);
        }

        internal static void WakeBehaviour(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, b.messages.Awake, "Awake"); }
            if (!b.onEnabled && !b.isDestroyed && b.go.activeInHierarchy)
            {
                b.onEnabled = true;
                Call(b, b.messages.OnEnable, "OnEnable");
            }
        }

        internal static void Sleep(GameObject go)
        {
            if (go.isPrefab) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b)
                {
                    Scheduler.StopAll(b, false);
                    if (b.onEnabled) { b.onEnabled = false; Call(b, b.messages.OnDisable, "OnDisable"); }
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.go.selfActive) Sleep(child.go);
        }

        internal static void MarkDestroy(GameObject go)
        {
            if (!go.isDestroyed && !toDestroy.Contains(go)) toDestroy.Add(go);
        }

        static void ProcessDestroys()
        {
            if (toDestroy.Count == 0) return;
            for (int i = 0; i < toDestroy.Count; i++) DestroyNow(toDestroy[i]);
            toDestroy.Clear();
            behaviours.RemoveAll(b => b.dead);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.isDestroyed) return;
            if (go.activeInHierarchy) Sleep(go);
            DestroyTree(go);
            go.transform.parentT?.children.RemoveAll(t => ReferenceEquals(t, go.transform));
            go.transform.parentT = null;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b) KillBehaviour(b);
                c.isDestroyed = true;
            }
            objects.RemoveAll(x => ReferenceEquals(x, go));
            go.isDestroyed = true;
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.go);
        }

        static void KillBehaviour(MonoBehaviour b)
        {
            Scheduler.StopAll(b, true);
            b.onEnabled = false;
            if (b.awoken) Call(b, b.messages.OnDestroy, "OnDestroy");
            Scheduler.StopAll(b, true);
            b.dead = true;
        }

        static void DoLoad(int index)
        {
            if (!scenes.TryGetValue(index, out var build))
            {
                Debug.LogError("No scene " + index + " was registered.");
                return;
            }
            foreach (var go in objects.ToArray())
                if (!go.isDestroyed && !go.isPrefab && go.transform.parentT == null && !go.keepOnLoad) DestroyNow(go);
            behaviours.RemoveAll(b => b.dead);
            suspend++;
            try { build(); }
            finally { suspend--; }
            if (suspend == 0)
                foreach (var go in objects.ToArray())
                    if (go.transform.parentT == null) Wake(go);
            ProcessDestroys();
        }
    }
}
