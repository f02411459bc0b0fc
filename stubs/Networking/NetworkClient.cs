// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkClient. Connect reaches
// the in-process NetworkServer when it listens on that port (the host is not dialled); otherwise the
// client stays unconnected.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        internal static readonly List<NetworkClient> allClients = new List<NetworkClient>();

        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();

        public static bool active { get; private set; }
        public NetworkConnection connection { get; private set; }
        public bool isConnected => connection != null && connection.isConnected;

        public NetworkClient()
        {
            NetHost.Ensure();
            allClients.Add(this);
        }

        public void Connect(string serverIp, int serverPort)
        {
            active = true;
            if (isConnected) connection.Disconnect();
            // Unlike UNET, where Connect only starts an asynchronous connect, isConnected is
            // already true on return when the port listens; serverIp is ignored.
            connection = NetworkServer.Accept(this, serverPort);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public bool Send(short msgType, MessageBase msg) => connection.Send(msgType, msg);

        public void Shutdown()
        {
            connection.Disconnect();
            allClients.Remove(this);
            if (allClients.Count == 0) active = false;
        }

        internal static void ResetState()
        {
            allClients.Clear();
            active = false;
        }
    }
}
