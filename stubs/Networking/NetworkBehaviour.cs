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

        static readonly Dictionary<int, (Type type, CmdDelegate run)> commands = new Dictionary<int, (Type, CmdDelegate)>();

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
        public bool isLocalPlayer => Identity?.isLocalPlayer ?? false;

        protected uint syncVarDirtyBits { get; private set; }

        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }

        // The game's scripts override these; nothing here serialises objects.
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        public virtual bool OnRebuildObservers(HashSet<NetworkConnection> observers, bool initialize) { return false; }
        public virtual bool OnCheckObserver(NetworkConnection conn) { return true; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            bool changed = value == null ? fieldValue != null : !value.Equals(fieldValue);
            if (!changed) return;
            syncVarDirtyBits |= dirtyBit;
            fieldValue = value;
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func)
        {
            commands[cmdHash] = (invokeClass, func);
        }

        // Reads back the command the local player wrote (size and message type shorts, the command
        // hash, the object's netId, then the arguments) and runs its delegate on the server side.
        // The game's scripts call it on the client side only (isServer false).
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            if (!isLocalPlayer)
            {
                Debug.LogWarning("Command " + cmdName + " not sent: not the local player.");
                return;
            }
            if (!Identity.connectionToServer.isConnected)
            {
                Debug.LogError("Command " + cmdName + " not sent: no connection to a server.");
                return;
            }
            var reader = new NetworkReader(writer.ToArray());
            reader.ReadInt16();
            reader.ReadInt16();
            var (type, run) = commands[(int)reader.ReadPackedUInt32()];
            NetworkInstanceId target = reader.ReadNetworkId();
            if (!NetworkServer.objects.TryGetValue(target, out var id) || id == null)
            {
                Debug.LogWarning("Command " + cmdName + " not run: no object " + target + ".");
                return;
            }
            foreach (var nb in id.GetComponents<NetworkBehaviour>())
            {
                if (!type.IsInstanceOfType(nb)) continue;
                NetworkServer.RunAsServer(() => run(nb, reader));
                return;
            }
        }
    }
}
