/*
 * Keeps four replicated name strings for a networked player (unique name, real name, nickname and
 * id) and carries values from FacebookManager on the owning client up to the server. On the local
 * player, OnStartLocalPlayer sends the unique identity at once and starts a coroutine that waits
 * for FacebookManager data, or uses the guest name and "0". Each CallCmd method runs its Cmd
 * method in-process when this instance is also the server, and otherwise writes a message that
 * carries a command key, the net id and the argument. The static constructor maps those keys to
 * InvokeCmd handlers, which read the argument back and call the Cmd method on the server. The Cmd
 * methods assign through the Network* properties, and each property marks its own dirty bit, so
 * OnSerialize and OnDeserialize exchange only the strings that changed.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
//<summary>
//player
//</summary>
public class PlayerID : NetworkBehaviour
{
    #region gamePlayer
    /// <summary>
    /// Dirty bit 1. Filled either by a client command with "Player" plus the net id, or on the
    /// server from the object's name in FixedUpdate.
    /// </summary>
    [SyncVar]
    public string playerUniqueName;
    /// <summary>
    /// Dirty bit 2. Set from the FacebookManager first name, or from the guest name for guests.
    /// </summary>
    [SyncVar]
    public string playerRealName;
    /// <summary>
    /// Dirty bit 4. Bots get a fixed literal in Start; local players send the FacebookManager
    /// nickname when it differs.
    /// </summary>
    [SyncVar]
    public string PlayerNickName;
    /// <summary>
    /// Dirty bit 8. Guests send "0" instead of an id.
    /// </summary>
    [SyncVar]
    public string playerFbID;
    /// <summary>
    /// Cached from NetworkIdentity and read by MakeUniqueIdentity; Start assigns it before the
    /// first FixedUpdate uses it to rename the object.
    /// </summary>
    public NetworkInstanceId playerNetID;
    public MasterMsgTypes.Room rooms;

    //network master server
    public GameObject netMasterClient;

    bool isIntoPlayerNameToClient = true;
    /// <summary>
    /// Loop flag for GuestLogInFacebook only; GetFaceBookNameAndId declares its own local of the
    /// same name and leaves this field alone.
    /// </summary>
    bool doloop = true;
    /// <summary>
    /// Read only in Start on the server, so it must be set before Start runs for the bot nickname
    /// to apply.
    /// </summary>
    public bool isBot { get; set; }

    //is onlocal player
    public bool localPlayer { get; set; }

    //initialize
    public void Awake()
    {
        // Starts false so that only OnStartLocalPlayer can turn it on.
        localPlayer = false;
    }

    //onstartlocalplayer
    public override void OnStartLocalPlayer()
    {
        playerNetID = GetComponent<NetworkIdentity>().netId;

        if (isLocalPlayer == true)
        {
            localPlayer = true;
            doloop = true;
            // The coroutine may finish frames later, while the identity command on the next line
            // is sent right away without waiting for it.
            StartCoroutine(GetFaceBookNameAndId());
            CallCmdTellServerMyIdentity(MakeUniqueIdentity());

            // Skips the command when the synced nickname already equals the local one.
            if (PlayerNickName != FacebookManager.Instance.faceBookPlayerNickName)
            {
                CallCmdGetPlayerNickName(FacebookManager.Instance.faceBookPlayerNickName);
            }
        }
    }

    /// <summary>
    /// Same polling as the non-guest branch of GetFaceBookNameAndId, but with no guest shortcut; on
    /// non-local instances it only caches the id and ends. Callers must start it with
    /// StartCoroutine.
    /// </summary>
    public IEnumerator GuestLogInFacebook()
    {
        print("GuestLogInFacebook");
        playerNetID = GetComponent<NetworkIdentity>().netId;
        doloop = true;

        if (isLocalPlayer)
        {
            // Checks once per frame via yield return null with no timeout, so it runs until both
            // first name and id are non-empty or the coroutine is stopped.
            while (doloop)
            {
                if (!string.IsNullOrEmpty(FacebookManager.Instance.faceBookFirstName) && !string.IsNullOrEmpty(FacebookManager.Instance.faceBookId))
                {
                    print("FacebookManager.Instance.faceBookFirstName" + " : " + FacebookManager.Instance.faceBookFirstName);
                    // Name and id travel as two separate commands, so the server may briefly hold
                    // the name without the id.
                    CallCmdGetFaceBookname(FacebookManager.Instance.faceBookFirstName);
                    CallCmdGetPlayerFbID(FacebookManager.Instance.faceBookId);
                    doloop = false;
                    break;
                }
                yield return null;
            }
        }
    }

    //start
    public void Start()
    {
        playerNetID = GetComponent<NetworkIdentity>().netId;

        // Assigned only on the server because the property setter marks dirty bit 4, which then
        // replicates the nickname to clients.
        if (isServer == true)
        {
            if (isBot == true)
            {
                string faceBookGuest = "มือใหม่";
                NetworkPlayerNickName = faceBookGuest;
            }
        }
    }
    /// <summary>
    /// Runs on the server; assigning through the property rather than the field is what flags the
    /// value for sending.
    /// </summary>
    [Command]
    void CmdGetFaceBookname(string fbname)
    {
        NetworkplayerRealName = fbname;
    }

    [Command]
    public void CmdGetPlayerNickName(string _nickName)
    {
        print("CmdGetPlayerNickName ...................." + _nickName);
        NetworkPlayerNickName = _nickName;
    }

    [Command]
    void CmdGetPlayerFbID(string fbname)
    {
        NetworkplayerFbID = fbname;
    }

    /// <summary>
    /// Guest path sends the guest name and id "0" in the first frame without yielding; otherwise it
    /// waits frame by frame like GuestLogInFacebook.
    /// </summary>
    IEnumerator GetFaceBookNameAndId()
    {
        //if is guest
        if (FacebookManager.Instance.isGuest == true)
        {
            CallCmdGetFaceBookname(FacebookManager.Instance.guestName);
            CallCmdGetPlayerFbID("0");
        }
        else
        {
            // Local variable shadowing the field, so this loop cannot be stopped from outside by
            // clearing the field.
            bool doloop = true;
            while (doloop)
            {
                if (!string.IsNullOrEmpty(FacebookManager.Instance.faceBookFirstName) && !string.IsNullOrEmpty(FacebookManager.Instance.faceBookId))
                {
                    CallCmdGetFaceBookname(FacebookManager.Instance.faceBookFirstName);
                    CallCmdGetPlayerFbID(FacebookManager.Instance.faceBookId);
                    doloop = false;
                    break;
                }
                yield return null;
            }
        }
    }

    //fixedupdate
    void FixedUpdate()
    {
        // Renames only while the object has an empty name or one of the two default clone names;
        // after renaming to, say, "Player5" the test fails and renaming stops.
        if (transform.name == string.Empty || transform.name == "Player(Clone)" || transform.name == "Player(bot)(Clone)")
        {
            SetIdentity();
        }

        //if can update
        if (isServer && string.IsNullOrEmpty(playerUniqueName))
        {
            // Copies the object name only while the unique name is still empty, so a value already
            // set by a command is kept here.
            NetworkplayerUniqueName = transform.name;
        }
    }

    //set name dynamic
    [Client]
    void SetUniqueName()
    {
        // Returns with a warning when no client is active, before any command is sent.
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void PlayerID::SetUniqueName()' called on server");
            return;
        }

        CallCmdTellServerMyIdentity(MakeUniqueIdentity());
    }

    //is netid
    void SetIdentity()
    {
        if (!isLocalPlayer)
        {
            transform.name = MakeUniqueIdentity();
        }
        else
        {
            transform.name = MakeUniqueIdentity();
        }
    }

    //is unique name
    string MakeUniqueIdentity()
    {
        // A net id of 12 gives "Player12", so the name is unique only as far as net ids are.
        return "Player" + playerNetID.ToString();
    }

    //get name
    [Command]
    void CmdTellServerMyIdentity(string name)
    {
        // Server side of the identity command; the setter marks bit 1 so clients receive the new
        // name.
        NetworkplayerUniqueName = name;
    }

    [Command]
    void CmdTellServerConnectID(int _num)
    {
    }

    [Command]
    void CmdTellServerNetIdy(string name)
    {
        NetworkplayerUniqueName = name;
    }

    void UNetVersion()
    {

    }

    //get player name
    public string NetworkplayerUniqueName
    {
        // Each setter passes SetSyncVar its own bit (1, 2, 4, 8); OnSerialize and OnDeserialize
        // test those same bits in the same order.
        get { return playerUniqueName; }
        [param: In]
        set { SetSyncVar(value, ref playerUniqueName, 1u); }
    }

    //player real name
    public string NetworkplayerRealName
    {
        get { return playerRealName; }
        [param: In]
        set { SetSyncVar(value, ref playerRealName, 2u); }
    }

    //player nick name
    public string NetworkPlayerNickName
    {
        get { return PlayerNickName; }
        [param: In]
        set { SetSyncVar(value, ref PlayerNickName, 4u); }
    }

    //fb id
    public string NetworkplayerFbID
    {
        get { return playerFbID; }
        [param: In]
        set { SetSyncVar(value, ref playerFbID, 8u); }
    }

    /// <summary>
    /// Runs where the command arrives; it refuses when no server is active and reads the single
    /// string argument written by CallCmdGetFaceBookname.
    /// </summary>
    static protected void InvokeCmdCmdGetFaceBookname(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdGetFaceBookname called on client.");
            return;
        }
        ((PlayerID)obj).CmdGetFaceBookname(reader.ReadString());
    }

    static protected void InvokeCmdCmdGetPlayerNickName(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdGetPlayerNickName called on client.");
            return;
        }
        ((PlayerID)obj).CmdGetPlayerNickName(reader.ReadString());
    }

    static protected void InvokeCmdCmdGetPlayerFbID(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdGetPlayerFbID called on client.");
            return;
        }
        ((PlayerID)obj).CmdGetPlayerFbID(reader.ReadString());
    }

    static protected void InvokeCmdCmdTellServerMyIdentity(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTellServerMyIdentity called on client.");
            return;
        }
        ((PlayerID)obj).CmdTellServerMyIdentity(reader.ReadString());
    }

    static protected void InvokeCmdCmdTellServerConnectID(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTellServerConnectID called on client.");
            return;
        }
        ((PlayerID)obj).CmdTellServerConnectID((int)reader.ReadPackedUInt32());
    }

    static protected void InvokeCmdCmdTellServerNetIdy(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdTellServerNetIdy called on client.");
            return;
        }
        ((PlayerID)obj).CmdTellServerNetIdy(reader.ReadString());
    }

    /// <summary>
    /// Logs an error and sends nothing when no client is active; on a host (isServer) the command
    /// runs directly, with no message.
    /// </summary>
    public void CallCmdGetFaceBookname(string fbname)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdGetFaceBookname called on server.");
            return;
        }

        if (isServer)
        {
            CmdGetFaceBookname(fbname);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        // The two short values precede the command key, net id and argument; the InvokeCmd handler
        // reads only the argument, so this layout must stay in step with the receiving side.
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdGetFaceBookname);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(fbname);
        SendCommandInternal(networkWriter, 0, "CmdGetFaceBookname");
    }

    public void CallCmdGetPlayerNickName(string _nickName)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdGetPlayerNickName called on server.");
            return;
        }

        if (isServer)
        {
            CmdGetPlayerNickName(_nickName);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdGetPlayerNickName);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(_nickName);
        SendCommandInternal(networkWriter, 0, "CmdGetPlayerNickName");
    }

    public void CallCmdGetPlayerFbID(string fbname)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdGetPlayerFbID called on server.");
            return;
        }

        if (isServer)
        {
            CmdGetPlayerFbID(fbname);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdGetPlayerFbID);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(fbname);
        SendCommandInternal(networkWriter, 0, "CmdGetPlayerFbID");
    }

    public void CallCmdTellServerMyIdentity(string name)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdTellServerMyIdentity called on server.");
            return;
        }

        if (isServer)
        {
            CmdTellServerMyIdentity(name);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerMyIdentity);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(name);
        SendCommandInternal(networkWriter, 0, "CmdTellServerMyIdentity");
    }

    public void CallCmdTellServerConnectID(int _num)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdTellServerConnectID called on server.");
            return;
        }

        if (isServer)
        {
            CmdTellServerConnectID(_num);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerConnectID);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        // The int argument is packed as an unsigned value, matching the ReadPackedUInt32 in
        // InvokeCmdCmdTellServerConnectID.
        networkWriter.WritePackedUInt32((uint)_num);
        SendCommandInternal(networkWriter, 0, "CmdTellServerConnectID");
    }

    public void CallCmdTellServerNetIdy(string name)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdTellServerNetIdy called on server.");
            return;
        }

        if (isServer)
        {
            CmdTellServerNetIdy(name);
            return;
        }

        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)5);
        networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerNetIdy);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(name);
        SendCommandInternal(networkWriter, 0, "CmdTellServerNetIdy");
    }

    /// <summary>
    /// Each key is written by its CallCmd method and registered below; if the two differ, an
    /// arriving command finds no handler.
    /// </summary>
    static int kCmdCmdGetFaceBookname = -838541269;
    static int kCmdCmdGetPlayerNickName = 1204903369;
    static int kCmdCmdGetPlayerFbID = -1744245358;
    static int kCmdCmdTellServerMyIdentity = 1493685050;
    static int kCmdCmdTellServerConnectID = 1813789909;
    static int kCmdCmdTellServerNetIdy = 1630234769;
    /// <summary>
    /// Runs once before the type is first used, registering one handler per command key and the
    /// class name with NetworkCRC.
    /// </summary>
    static PlayerID()
    {
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerID), kCmdCmdGetFaceBookname, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdGetFaceBookname));
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerID), kCmdCmdGetPlayerNickName, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdGetPlayerNickName));
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerID), kCmdCmdGetPlayerFbID, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdGetPlayerFbID));
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerID), kCmdCmdTellServerMyIdentity, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerMyIdentity));
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerID), kCmdCmdTellServerConnectID, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerConnectID));
        NetworkBehaviour.RegisterCommandDelegate(typeof(PlayerID), kCmdCmdTellServerNetIdy, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerNetIdy));
        NetworkCRC.RegisterBehaviour("PlayerID", 0);
    }

    /// <summary>
    /// With forceAll, all four strings are written without a mask, matching the initialState branch
    /// of OnDeserialize. Otherwise the dirty mask is written once, before the first changed field,
    /// followed by each changed field in bit order. For example, mask 5 writes 5, then the unique
    /// name, then the nickname.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(playerUniqueName);
            writer.Write(playerRealName);
            writer.Write(PlayerNickName);
            writer.Write(playerFbID);
            return true;
        }
        bool flag = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(playerUniqueName);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(playerRealName);
        }
        if ((syncVarDirtyBits & 4u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(PlayerNickName);
        }
        if ((syncVarDirtyBits & 8u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(playerFbID);
        }
        // The mask is still written when nothing changed, so the reader always finds one; the
        // false result reports that no field was sent.
        if (!flag)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            playerUniqueName = reader.ReadString();
            playerRealName = reader.ReadString();
            PlayerNickName = reader.ReadString();
            playerFbID = reader.ReadString();
            return;
        }
        // Fields must be read in the same bit order OnSerialize writes them, or later strings
        // would be read into the wrong fields.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            playerUniqueName = reader.ReadString();
        }
        if ((num & 2) != 0)
        {
            playerRealName = reader.ReadString();
        }
        if ((num & 4) != 0)
        {
            PlayerNickName = reader.ReadString();
        }
        if ((num & 8) != 0)
        {
            playerFbID = reader.ReadString();
        }
    }
    #endregion
}
