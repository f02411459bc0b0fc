// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkIdentity, the networked
// object's id and sides. Its network state lives in the stand-in (NetHost), not in fields, so that
// Instantiate of a spawned object gives an unspawned copy as the engine does.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        NetState State => NetHost.State(this);

        public NetworkInstanceId netId => State?.netId ?? NetworkInstanceId.Zero;
        public bool isLocalPlayer => State?.isLocalPlayer ?? false;
        public NetworkConnection connectionToServer => State?.connectionToServer;
        public ReadOnlyCollection<NetworkConnection> observers => (State?.observers ?? new List<NetworkConnection>()).AsReadOnly();

        // True while server code runs (handlers, commands, NetworkServer.RunAsServer; not the body of a
        // [ClientRpc] it calls) and, outside any side's code, for objects the server spawned without a
        // client (bots).
        public bool isServer
        {
            get
            {
                if (!NetworkServer.active) return false;
                if (NetHost.context == NetHost.Server) return NetHost.ServerSide();
                if (NetHost.context == NetHost.Client) return false;
                var s = State;
                return s != null && s.serverOnly;
            }
        }

        // Asks each NetworkBehaviour (NetworkProximityChecker) on the object which connections observe
        // it; with none answering, an initial rebuild gives every connection. The owner always observes.
        public void RebuildObservers(bool initialize)
        {
            var s = State;
            if (s == null) return;
            var newObservers = new HashSet<NetworkConnection>();
            bool changed = false;
            foreach (var nb in GetComponents<NetworkBehaviour>())
                changed |= nb.OnRebuildObservers(newObservers, initialize);
            if (!changed)
            {
                if (initialize)
                {
                    s.observers.Clear();
                    s.observers.AddRange(NetworkServer.connections);
                }
                return;
            }
            if (s.connectionToClient != null) newObservers.Add(s.connectionToClient);
            s.observers.Clear();
            foreach (var conn in newObservers) if (conn.isConnected) s.observers.Add(conn);
        }
    }
}
