// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkClient. Connect reaches
// the in-process NetworkServer when it listens on that port (the host is not dialled); otherwise the
// client stays unconnected.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();
        static bool s_IsActive;

        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        NetworkConnection m_Connection;

        public static List<NetworkClient> allClients => s_Clients;
        public static bool active => s_IsActive;

        public string serverIp { get; private set; } = "";
        public int serverPort { get; private set; }
        public NetworkConnection connection => m_Connection;
        public bool isConnected => m_Connection != null && m_Connection.isConnected;

        public NetworkClient()
        {
            NetHost.Ensure();
            s_Clients.Add(this);
        }

        public void Connect(string serverIp, int serverPort)
        {
            this.serverIp = serverIp;
            this.serverPort = serverPort;
            s_IsActive = true;
            if (m_Connection != null && m_Connection.isConnected) m_Connection.Disconnect();
            m_Connection = NetworkServer.Accept(this, serverIp, serverPort);
        }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            if (m_Connection == null)
            {
                Debug.LogError("NetworkClient Send with no connection");
                return false;
            }
            if (!m_Connection.isConnected)
            {
                Debug.LogError("NetworkClient Send when not connected to a server");
                return false;
            }
            return m_Connection.Send(msgType, msg);
        }

        public void Disconnect()
        {
            if (m_Connection != null) m_Connection.Disconnect();
        }

        public void Shutdown()
        {
            Disconnect();
            s_Clients.Remove(this);
            if (s_Clients.Count == 0) s_IsActive = false;
        }

        internal static void ResetState()
        {
            s_Clients.Clear();
            s_IsActive = false;
        }
    }
}
