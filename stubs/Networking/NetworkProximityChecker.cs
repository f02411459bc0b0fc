// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkProximityChecker. With no
// positions to compare here, a connection observes the object when OnCheckObserver accepts it.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkProximityChecker : NetworkBehaviour
    {
        public override bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize)
        {
            foreach (var conn in NetworkServer.connections)
                if (conn != null && OnCheckObserver(conn)) observers.Add(conn);
            return true;
        }
    }
}
