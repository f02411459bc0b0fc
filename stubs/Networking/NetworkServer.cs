// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkServer, in process.
// Listen opens ports that NetworkClient.Connect can reach; handlers run in server context, where
// NetworkBehaviour.isServer is true. RunAsServer is this stand-in's own door into that context (the
// room server's calls into objects).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        static bool s_Active;
        static readonly HashSet<int> ports = new HashSet<int>();
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        static int nextConnectionId = 1;
        static uint nextNetId = 1;

        public static bool active => s_Active;
        public static ReadOnlyCollection<NetworkConnection> connections => s_Connections.AsReadOnly();
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects => s_Objects;

        public static bool Listen(int serverPort)
        {
            NetHost.Ensure();
            ports.Add(serverPort);
            s_Active = true;
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        // Runs action in server context: isServer is true for every object while it runs.
        public static void RunAsServer(Action action)
        {
            NetHost.Run(NetHost.Server, action);
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            return s_Objects.TryGetValue(netId, out var id) && id != null ? id.gameObject : null;
        }

        // Spawns an object the server owns (no client owns it): its callbacks run as server code.
        public static void Spawn(GameObject obj)
        {
            if (!s_Active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            var id = obj.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            var state = NetHost.MakeState(id);
            if (!state.netId.IsEmpty()) return;
            state.netId = new NetworkInstanceId(nextNetId++);
            state.serverOnly = state.connectionToClient == null;
            s_Objects[state.netId] = id;
            NetHost.StartServerSide(obj);
            if (NetHost.AnyClientConnected()) NetHost.StartClientSide(obj, false);
        }

        // Creates the player of a client's connection: that object is the client's local player.
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            var id = player.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            var state = NetHost.MakeState(id);
            state.connectionToClient = conn;
            state.connectionToServer = conn.peer;
            state.isLocalPlayer = true;
            state.serverOnly = false;
            state.netId = new NetworkInstanceId(nextNetId++);
            s_Objects[state.netId] = id;
            conn.playerControllers.Add(new PlayerController(player, playerControllerId));
            if (conn.peer != null) conn.peer.playerControllers.Add(new PlayerController(player, playerControllerId));
            NetHost.StartServerSide(player);
            NetHost.StartClientSide(player, true);
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            if (obj is null) return;
            var id = obj.GetComponent<NetworkIdentity>();
            if (!(id is null)) Forget(id);
            Object.Destroy(obj);
        }

        public static void Shutdown()
        {
            foreach (var conn in s_Connections.ToArray()) conn.Disconnect();
            ports.Clear();
            handlers.Clear();
            s_Active = false;
        }

        internal static NetworkConnection Accept(NetworkClient client, string host, int port)
        {
            var clientEnd = new NetworkConnection { address = host, client = client };
            if (!s_Active || !ports.Contains(port)) return clientEnd;
            var serverEnd = new NetworkConnection { connectionId = nextConnectionId++, address = "127.0.0.1" };
            clientEnd.connectionId = serverEnd.connectionId;
            clientEnd.peer = serverEnd;
            serverEnd.peer = clientEnd;
            clientEnd.connected = serverEnd.connected = true;
            s_Connections.Add(serverEnd);
            NetHost.Post(() => serverEnd.Receive(MsgType.Connect, new byte[0]));
            NetHost.Post(() => clientEnd.Receive(MsgType.Connect, new byte[0]));
            return clientEnd;
        }

        internal static void DropConnection(NetworkConnection serverEnd)
        {
            s_Connections.Remove(serverEnd);
            foreach (var pc in serverEnd.playerControllers.ToArray())
                if (pc.gameObject != null) Destroy(pc.gameObject);
            serverEnd.playerControllers.Clear();
            if (serverEnd.peer != null) serverEnd.peer.playerControllers.Clear();
        }

        internal static void Forget(NetworkIdentity id)
        {
            var state = NetHost.State(id);
            if (state == null) return;
            if (!state.netId.IsEmpty() && s_Objects.TryGetValue(state.netId, out var known) && ReferenceEquals(known, id))
                s_Objects.Remove(state.netId);
            foreach (var conn in new[] { state.connectionToClient, state.connectionToServer })
                if (conn != null) conn.playerControllers.RemoveAll(pc => ReferenceEquals(pc.gameObject, id.gameObject));
            ClientScene.Forget(id);
            NetHost.states.Remove(id);
        }

        internal static void ResetState()
        {
            s_Active = false;
            ports.Clear();
            s_Connections.Clear();
            s_Objects.Clear();
            handlers.Clear();
            nextConnectionId = 1;
            nextNetId = 1;
        }
    }
}
