// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkConnection, one end of
// an in-process link between a NetworkClient and the NetworkServer, and PlayerController.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class PlayerController
    {
        public GameObject gameObject;

        public PlayerController(GameObject go) { gameObject = go; }
    }

    public class NetworkConnection
    {
        public int connectionId;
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
                Debug.LogError("Send on a closed connection");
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
            var netMsg = new NetworkMessage { conn = this, reader = new NetworkReader(bytes) };
            var handlers = client != null ? client.handlers : NetworkServer.handlers;
            if (handlers.TryGetValue(msgType, out var handler))
                NetHost.Run(client != null ? NetHost.Client : NetHost.Server, () => handler(netMsg));
            else if (msgType != MsgType.Connect && msgType != MsgType.Disconnect)
                Debug.LogError("Unknown message ID " + msgType + " on connection " + connectionId);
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
    }
}
