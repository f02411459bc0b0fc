// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkBehaviour. The object
// serves both sides at once: a SyncVar or a command that sets a field is seen by both. Commands sent
// through SendCommandInternal run at once on the server side through the delegate registered for them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);

        struct Invoker
        {
            public Type invokeClass;
            public CmdDelegate invokeFunction;
        }

        static readonly Dictionary<int, Invoker> s_CmdHandlerDelegates = new Dictionary<int, Invoker>();

        uint m_SyncVarDirtyBits;

        static NetworkBehaviour() { NetHost.Ensure(); }

        NetworkIdentity Identity => gameObject == null ? null : GetComponent<NetworkIdentity>();

        public bool isServer
        {
            get
            {
                var id = Identity;
                if (id != null) return id.isServer;
                return NetworkServer.active && NetHost.ServerSide();
            }
        }
        public bool isClient => Identity?.isClient ?? false;
        public bool isLocalPlayer => Identity?.isLocalPlayer ?? false;
        public bool hasAuthority => Identity?.hasAuthority ?? false;
        public NetworkInstanceId netId => Identity?.netId ?? NetworkInstanceId.Zero;
        public NetworkConnection connectionToClient => Identity?.connectionToClient;
        public NetworkConnection connectionToServer => Identity?.connectionToServer;

        protected uint syncVarDirtyBits => m_SyncVarDirtyBits;

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState) writer.WritePackedUInt32(0);
            return false;
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (!initialState) reader.ReadPackedUInt32();
        }

        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize) { return false; }
        public virtual bool OnCheckObserver(NetworkConnection conn) { return true; }

        public void SetDirtyBit(uint dirtyBit) { m_SyncVarDirtyBits |= dirtyBit; }
        public void ClearAllDirtyBits() { m_SyncVarDirtyBits = 0; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
            if (!changed) return;
            SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            s_CmdHandlerDelegates[cmdHash] = new Invoker { invokeClass = invokeClass, invokeFunction = func };
        }

        // Reads back the command the caller wrote (size and message type shorts, the command hash, the
        // object's netId, then the arguments) and runs its registered delegate on the server side.
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer && !hasAuthority)
            {
                Debug.LogWarning("Trying to send command for object without authority.");
                return;
            }
            var conn = connectionToServer;
            if (conn == null || !conn.isConnected)
            {
                Debug.LogError("Send command attempted with no client running [client=" + conn + "].");
                return;
            }
            var reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            reader.ReadInt16();
            int cmdHash = (int)reader.ReadPackedUInt32();
            NetworkInstanceId target = reader.ReadNetworkId();
            if (!NetworkServer.objects.TryGetValue(target, out var id) || id == null)
            {
                Debug.LogWarning("Instance not found when handling Command message [netId=" + target + "]");
                return;
            }
            if (!s_CmdHandlerDelegates.TryGetValue(cmdHash, out var invoker))
            {
                Debug.LogError("Found no receiver for incoming command [" + cmdName + "] on " + id.gameObject + ",  the server and client should have the same NetworkBehaviour instances [netId=" + target + "].");
                return;
            }
            foreach (var nb in id.GetComponents<NetworkBehaviour>())
            {
                if (!invoker.invokeClass.IsInstanceOfType(nb)) continue;
                NetworkServer.RunAsServer(() => invoker.invokeFunction(nb, reader));
                return;
            }
        }
    }
}
