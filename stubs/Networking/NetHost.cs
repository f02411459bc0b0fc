// Stand-in for the engine's networking layer (UnityEngine.Networking): the in-process plumbing behind
// NetworkServer and NetworkClient. One process holds the server and the client, so every networked
// object exists once and serves both sides. Messages are delivered at the end of the frame they were
// sent in; SyncVar hooks run then too, on the client side.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Networking
{
    // What the engine keeps inside a spawned NetworkIdentity. Kept outside the component so that
    // Instantiate, which copies every field, never copies one object's network identity to another.
    internal class NetState
    {
        public NetworkInstanceId netId;
        public NetworkConnection connectionToClient;   // the server's connection to the owning client
        public NetworkConnection connectionToServer;   // the owning client's connection
        public bool isLocalPlayer;
        public bool serverOnly;                         // spawned by the server without a client (bots)
        public readonly List<NetworkConnection> observers = new List<NetworkConnection>();
    }

    internal static class NetHost
    {
        public const int None = 0, Server = 1, Client = 2;
        public static int context = None;

        public static readonly Dictionary<NetworkIdentity, NetState> states =
            new Dictionary<NetworkIdentity, NetState>(ReferenceEqualityComparer.Instance);
        static readonly List<Action> queue = new List<Action>();
        static readonly Dictionary<NetworkBehaviour, Dictionary<FieldInfo, object>> lastSeen =
            new Dictionary<NetworkBehaviour, Dictionary<FieldInfo, object>>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Type, List<(FieldInfo field, MethodInfo hook)>> hooks =
            new Dictionary<Type, List<(FieldInfo, MethodInfo)>>();
        static bool subscribed;

        public static void Ensure()
        {
            if (subscribed) return;
            subscribed = true;
            EngineHost.FrameEnd += FrameEnd;
            EngineHost.ResetEvent += Reset;
        }

        public static void Run(int mode, Action action)
        {
            int old = context;
            context = mode;
            try { action(); }
            finally { context = old; }
        }

        // The engine sends a [ClientRpc] call to the clients, so its body runs on the client side even
        // when server code calls it: in server context, a [ClientRpc] method on the stack above the
        // latest Run means the client side.
        public static bool ServerSide()
        {
            if (context != Server) return false;
            foreach (var frame in new System.Diagnostics.StackTrace().GetFrames())
            {
                var m = frame.GetMethod();
                if (m == null) continue;
                if (m.DeclaringType == typeof(NetHost) && m.Name == nameof(Run)) return true;
                if (m.IsDefined(typeof(ClientRpcAttribute), false)) return false;
            }
            return true;
        }

        public static NetState State(NetworkIdentity id)
        {
            if (id is null) return null;
            states.TryGetValue(id, out var s);
            return s;
        }

        public static NetState MakeState(NetworkIdentity id)
        {
            var s = State(id);
            if (s == null) states[id] = s = new NetState();
            return s;
        }

        public static void Post(Action action)
        {
            Ensure();
            queue.Add(action);
        }

        // Runs the engine's client start callbacks of a newly spawned object on the client side.
        public static void StartClientSide(GameObject go, bool localPlayer)
        {
            foreach (var nb in go.GetComponents<NetworkBehaviour>())
                Run(Client, nb.OnStartClient);
            if (localPlayer)
                foreach (var nb in go.GetComponents<NetworkBehaviour>())
                    Run(Client, nb.OnStartLocalPlayer);
        }

        public static bool AnyClientConnected()
        {
            foreach (var c in NetworkClient.allClients) if (c.isConnected) return true;
            return false;
        }

        static void FrameEnd()
        {
            for (int rounds = 0; queue.Count > 0 && rounds < 100; rounds++)
            {
                var batch = queue.ToArray();
                queue.Clear();
                foreach (var action in batch)
                {
                    try { action(); }
                    catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + " (in a network message handler)"); }
                }
            }
            RunHooks();
        }

        static List<(FieldInfo field, MethodInfo hook)> HooksOf(Type type)
        {
            if (hooks.TryGetValue(type, out var list)) return list;
            list = new List<(FieldInfo, MethodInfo)>();
            for (var t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attr = f.GetCustomAttribute<SyncVarAttribute>();
                    if (attr == null || string.IsNullOrEmpty(attr.hook)) continue;
                    MethodInfo m = null;
                    for (var h = type; h != null && m == null; h = h.BaseType)
                        foreach (var candidate in h.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (candidate.Name == attr.hook && candidate.GetParameters().Length == 1) { m = candidate; break; }
                    if (m != null) list.Add((f, m));
                }
            hooks[type] = list;
            return list;
        }

        // SyncVar hooks: on the client side, once a frame, for each spawned object's hooked field whose
        // value changed since it was last seen. The first sight of a field only records its value.
        static void RunHooks()
        {
            var ids = new List<NetworkIdentity>(NetworkServer.objects.Values);
            foreach (var id in ids)
                if (id == null) NetworkServer.Forget(id);
            var dead = new List<NetworkBehaviour>();
            foreach (var nb in lastSeen.Keys) if (nb == null) dead.Add(nb);
            foreach (var nb in dead) lastSeen.Remove(nb);
            if (!AnyClientConnected()) return;
            foreach (var id in ids)
            {
                if (id == null) continue;
                foreach (var nb in id.GetComponents<NetworkBehaviour>())
                {
                    var list = HooksOf(nb.GetType());
                    if (list.Count == 0) continue;
                    if (!lastSeen.TryGetValue(nb, out var seen))
                    {
                        lastSeen[nb] = seen = new Dictionary<FieldInfo, object>();
                        foreach (var (field, _) in list) seen[field] = field.GetValue(nb);
                        continue;
                    }
                    foreach (var (field, hook) in list)
                    {
                        object value = field.GetValue(nb);
                        if (Equals(seen[field], value)) continue;
                        seen[field] = value;
                        if (nb == null) continue;
                        try { Run(Client, () => hook.Invoke(nb, new[] { value })); }
                        catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (in " + nb.GetType().Name + "." + hook.Name + ")"); }
                    }
                }
            }
        }

        static void Reset()
        {
            context = None;
            queue.Clear();
            lastSeen.Clear();
            states.Clear();
            NetworkServer.ResetState();
            NetworkClient.ResetState();
            ClientScene.ResetState();
            NetworkManager.singleton = null;
        }
    }
}
