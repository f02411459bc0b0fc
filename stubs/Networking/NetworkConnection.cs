// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkConnection, one end of
// an in-process link between a NetworkClient and the NetworkServer, and PlayerController.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class PlayerController
    {
        public short playerControllerId;
        public NetworkIdentity unetView;
        public GameObject gameObject;

        public PlayerController(GameObject go, short playerControllerId)
        {
            gameObject = go;
            unetView = go.GetComponent<NetworkIdentity>();
            this.playerControllerId = playerControllerId;
        }
    }

    public class NetworkConnection
    {
        public int connectionId;
        public string address;
        public bool isReady = true;
        public List<PlayerController> playerControllers = new List<PlayerController>();

        internal bool connected;
        internal NetworkConnection peer;   // the other end of the link
        internal NetworkClient client;     // set on the client's end

        public bool isConnected => connected;

        // Serialises the message now; the other end's handler reads it back at the end of the frame.
        public virtual bool Send(short msgType, MessageBase msg)
        {
            if (!connected)
            {
                Debug.LogError("NetworkConnection Send when not connected [connectionId=" + connectionId + "]");
                return false;
            }
            var writer = new NetworkWriter();
            msg.Serialize(writer);
            byte[] bytes = writer.ToArray();
            var target = peer;
            NetHost.Post(() => target.Receive(msgType, bytes));
            return true;
        }

        internal void Receive(short msgType, byte[] bytes)
        {
            if (!connected && msgType != MsgType.Disconnect) return;
            var netMsg = new NetworkMessage { msgType = msgType, conn = this, reader = new NetworkReader(bytes), channelId = 0 };
            NetworkMessageDelegate handler;
            if (client != null)
            {
                if (!client.handlers.TryGetValue(msgType, out handler)) handler = null;
                if (handler != null) NetHost.Run(NetHost.Client, () => handler(netMsg));
            }
            else
            {
                if (!NetworkServer.handlers.TryGetValue(msgType, out handler)) handler = null;
                if (handler != null) NetHost.Run(NetHost.Server, () => handler(netMsg));
            }
            if (handler == null && msgType != MsgType.Connect && msgType != MsgType.Disconnect)
                Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
        }

        // Closes both ends; the server destroys the player objects of the connection, and each end's
        // Disconnect handler runs at the end of the frame.
        public void Disconnect()
        {
            if (!connected) return;
            connected = false;
            if (peer != null) peer.connected = false;
            NetworkConnection serverEnd = client != null ? peer : this;
            if (serverEnd != null) NetworkServer.DropConnection(serverEnd);
            var a = this;
            var b = peer;
            NetHost.Post(() => a.Receive(MsgType.Disconnect, new byte[0]));
            if (b != null) NetHost.Post(() => b.Receive(MsgType.Disconnect, new byte[0]));
        }

        public override string ToString()
        {
            return string.Format("hostId: 0 connectionId: {0} isReady: {1} channel count: 2", connectionId, isReady);
        }
    }
}
