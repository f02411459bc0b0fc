// Stand-in for the engine's networking layer (UnityEngine.Networking): ClientScene, the client's view
// of the networked objects. Here the client shares the server's objects, so its own objects are the
// local players created for its connections.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public static class ClientScene
    {
        static readonly List<NetworkIdentity> localPlayers = new List<NetworkIdentity>();

        // Creates the local player of a client: the server creates it for the client's connection; a
        // client that reached no server still gets its local player object, unconnected, so the game's
        // own "not connected" paths run.
        internal static GameObject AddLocalPlayer(NetworkClient client, GameObject prefab)
        {
            GameObject player = Object.Instantiate(prefab);
            var id = player.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("The player prefab has no NetworkIdentity.");
                return player;
            }
            localPlayers.Add(id);
            if (client.isConnected)
            {
                NetworkServer.RunAsServer(() => NetworkServer.AddPlayerForConnection(client.connection.peer, player));
                return player;
            }
            var state = NetHost.MakeState(id);
            state.isLocalPlayer = true;
            state.connectionToServer = client.connection;
            client.connection.playerControllers.Add(new PlayerController(player));
            NetHost.StartClientSide(player, true);
            return player;
        }

        public static void DestroyAllClientObjects()
        {
            foreach (var id in localPlayers.ToArray())
            {
                if (!(id is null) && id.gameObject != null) NetworkServer.Destroy(id.gameObject);
            }
            localPlayers.Clear();
        }

        internal static void Forget(NetworkIdentity id)
        {
            localPlayers.RemoveAll(x => ReferenceEquals(x, id));
        }

        internal static void ResetState()
        {
            localPlayers.Clear();
        }
    }
}
