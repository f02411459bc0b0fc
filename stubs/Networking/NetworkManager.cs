// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkManager. StartClient
// connects to networkAddress:networkPort; the server then creates playerPrefab for that connection,
// which is the client's local player. StopClient undoes it.
namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public GameObject playerPrefab;
        public NetworkClient client;

        void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        public NetworkClient StartClient()
        {
            client = new NetworkClient();
            client.RegisterHandler(MsgType.Disconnect, OnDisconnected);
            client.Connect(networkAddress, networkPort);
            if (playerPrefab != null) ClientScene.AddLocalPlayer(client, playerPrefab);
            return client;
        }

        public void StopClient()
        {
            if (client != null)
            {
                client.Shutdown();
                client = null;
            }
            ClientScene.DestroyAllClientObjects();
        }

        // The server went away: the client stops, as the engine's manager does by default.
        void OnDisconnected(NetworkMessage netMsg)
        {
            if (client != null && ReferenceEquals(netMsg.conn, client.connection)) StopClient();
        }
    }
}
