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
        static readonly HashSet<int> ports = new HashSet<int>();
        static readonly List<NetworkConnection> connectionList = new List<NetworkConnection>();
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        static int nextConnectionId = 1;
        static uint nextNetId = 1;

        public static bool active { get; private set; }
        public static ReadOnlyCollection<NetworkConnection> connections => connectionList.AsReadOnly();
        public static Dictionary<NetworkInstanceId, NetworkIdentity> objects { get; } = new Dictionary<NetworkInstanceId, NetworkIdentity>();

        public static bool Listen(int serverPort)
        {
            NetHost.Ensure();
            // Unlike UNET, which opens a socket and can return false, this only records the port
            // for Accept and always returns true.
            ports.Add(serverPort);
            active = true;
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

        // Spawns an object the server owns (no client owns it): its code runs as server code.
        public static void Spawn(GameObject obj)
        {
            // Unlike UNET, no OnStartServer callback runs and no spawn message is sent; client
            // start callbacks run at once, in this process, when a client is connected.
            var id = obj.GetComponent<NetworkIdentity>();
            var state = NetHost.MakeState(id);
            state.netId = new NetworkInstanceId(nextNetId++);
            state.serverOnly = true;
            objects[state.netId] = id;
            if (NetHost.AnyClientConnected()) NetHost.StartClientSide(obj, false);
        }

        // Creates the player of a client's connection: that object is the client's local player.
        public static void AddPlayerForConnection(NetworkConnection conn, GameObject player)
        {
            var id = player.GetComponent<NetworkIdentity>();
            var state = NetHost.MakeState(id);
            state.connectionToClient = conn;
            state.connectionToServer = conn.peer;
            state.isLocalPlayer = true;
            state.netId = new NetworkInstanceId(nextNetId++);
            objects[state.netId] = id;
            conn.playerControllers.Add(new PlayerController(player));
            conn.peer.playerControllers.Add(new PlayerController(player));
            NetHost.StartClientSide(player, true);
        }

        public static void Destroy(GameObject obj)
        {
            // Unlike UNET, no destroy message goes to clients and no OnNetworkDestroy runs; the
            // identity only leaves objects, the connections' player lists and ClientScene before
            // the object is destroyed.
            Forget(obj.GetComponent<NetworkIdentity>());
            Object.Destroy(obj);
        }

        internal static NetworkConnection Accept(NetworkClient client, int port)
        {
            var clientEnd = new NetworkConnection { client = client };
            if (!active || !ports.Contains(port)) return clientEnd;
            var serverEnd = new NetworkConnection { connectionId = nextConnectionId++ };
            clientEnd.connectionId = serverEnd.connectionId;
            clientEnd.peer = serverEnd;
            serverEnd.peer = clientEnd;
            clientEnd.connected = serverEnd.connected = true;
            connectionList.Add(serverEnd);
            NetHost.Post(() => serverEnd.Receive(MsgType.Connect, new byte[0]));
            NetHost.Post(() => clientEnd.Receive(MsgType.Connect, new byte[0]));
            return clientEnd;
        }

        internal static void DropConnection(NetworkConnection serverEnd)
        {
            connectionList.Remove(serverEnd);
            foreach (var pc in serverEnd.playerControllers.ToArray())
                if (pc.gameObject != null) Destroy(pc.gameObject);
            serverEnd.playerControllers.Clear();
            serverEnd.peer.playerControllers.Clear();
        }

        internal static void Forget(NetworkIdentity id)
        {
            var state = NetHost.State(id);
            if (state == null) return;
            if (!state.netId.IsEmpty() && objects.TryGetValue(state.netId, out var known) && ReferenceEquals(known, id))
                objects.Remove(state.netId);
            foreach (var conn in new[] { state.connectionToClient, state.connectionToServer })
                if (conn != null) conn.playerControllers.RemoveAll(pc => ReferenceEquals(pc.gameObject, id.gameObject));
            ClientScene.Forget(id);
            NetHost.states.Remove(id);
        }

        internal static void ResetState()
        {
            active = false;
            ports.Clear();
            connectionList.Clear();
            objects.Clear();
            handlers.Clear();
            nextConnectionId = 1;
            nextNetId = 1;
        }
    }
}
