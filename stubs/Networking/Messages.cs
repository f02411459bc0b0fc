// Stand-in for the engine's networking layer (UnityEngine.Networking): messages (MessageBase,
// NetworkMessage, MsgType), NetworkInstanceId, NetworkCRC and the attributes the game's scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader) { }
        public virtual void Serialize(NetworkWriter writer) { }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    public class MsgType
    {
        public const short Command = 5;
        public const short Connect = 32;
        public const short Disconnect = 33;
    }

    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        readonly uint m_Value;

        public NetworkInstanceId(uint value) { m_Value = value; }

        public uint Value => m_Value;
        public bool IsEmpty() { return m_Value == 0; }

        public static NetworkInstanceId Zero => new NetworkInstanceId(0);
        public static NetworkInstanceId Invalid => new NetworkInstanceId(uint.MaxValue);

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value == b.m_Value; }
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) { return a.m_Value != b.m_Value; }
        public bool Equals(NetworkInstanceId other) { return m_Value == other.m_Value; }
        public override bool Equals(object obj) { return obj is NetworkInstanceId other && other.m_Value == m_Value; }
        public override int GetHashCode() { return (int)m_Value; }
        public override string ToString() { return m_Value.ToString(); }
    }

    public class NetworkCRC
    {
        static readonly Dictionary<string, int> scripts = new Dictionary<string, int>();

        public static void RegisterBehaviour(string name, int channel) { scripts[name] = channel; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute { public string hook; }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute { public int channel = 0; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute { public int channel = 0; }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ServerCallbackAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientCallbackAttribute : Attribute { }
}

namespace UnityEngine.Networking.NetworkSystem
{
    // The game imports this namespace; the engine's ready-made messages live here.
    public class EmptyMessage : MessageBase { }
}

namespace UnityEngine.Networking.Types
{
    // The game imports this namespace; the engine's network ids live here.
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
}

namespace UnityEngine.Networking.Match
{
    // The game imports this namespace; the engine's matchmaking types live here.
    public class MatchInfo { }
}
