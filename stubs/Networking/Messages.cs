// Stand-in for the engine's networking layer (UnityEngine.Networking): messages (MessageBase,
// NetworkMessage, MsgType), NetworkInstanceId, NetworkCRC, the attributes the game's scripts carry
// and the sub-namespaces the game imports without using their types.
using System;

namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    /// <summary>
    /// Unlike UNET's NetworkMessage, this one carries no msgType or channelId field, only the
    /// connection and a reader over the message bytes.
    /// </summary>
    public class NetworkMessage
    {
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    public class MsgType
    {
        /// <summary>
        /// Only the Connect and Disconnect ids of UNET's MsgType exist here.
        /// </summary>
        public const short Connect = 32;
        public const short Disconnect = 33;
    }

    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value) { Value = value; }

        public uint Value { get; }
        public bool IsEmpty() { return Value == 0; }

        public static NetworkInstanceId Zero => new NetworkInstanceId(0);

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.Value == b.Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.Value != b.Value; }
        public override string ToString() { return Value.ToString(); }
    }

    // Registers a script for the engine's checks; nothing is checked here.
    public class NetworkCRC
    {
        public static void RegisterBehaviour(string name, int channel) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerCallbackAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }
}

namespace UnityEngine.Networking.NetworkSystem
{
    internal static class NetworkSystemNamespace { }
}

namespace UnityEngine.Networking.Types
{
    internal static class TypesNamespace { }
}

namespace UnityEngine.Networking.Match
{
    internal static class MatchNamespace { }
}
