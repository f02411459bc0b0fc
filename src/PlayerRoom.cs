/*
 * Tracks the room a networked player belongs to and its seat in that room, replicating room id,
 * room type and seat index to clients. On the server, InitNewRoom copies id and type from a
 * GameRoomsNormal, takes the room's playerName count as limitPlayer and finds this object's seat
 * by matching net ids, while RoomFail removes the room from NetworkMasterServer and resets
 * everything. The Network* properties mark dirty bits 1, 2 and 4, which OnSerialize and
 * OnDeserialize use to send only changed fields.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.InteropServices;

//manager room        
public class PlayerRoom : NetworkBehaviour
{
    #region playerRoom

    /// <summary>
    /// Not a SyncVar, so each side holds its own reference and the clients receive only the id,
    /// type and seat.
    /// </summary>
    public GameRoomsNormal playerRoom;

    [HideInInspector]
    public int roomIndex = -1;

    [SyncVar]
    public string roomId = string.Empty;
    [SyncVar]
    public string roomType = string.Empty;

    /// <summary>
    /// Plain field, not replicated; the server sets it to the number of playerName entries.
    /// </summary>
    [HideInInspector]
    public int limitPlayer;

    /// <summary>
    /// -1 means no seat; RoomFail and InitNewRoom(null) both restore it.
    /// </summary>
    [SyncVar]
    public int playerPosition = -1;

    PlayerScore playerSocre;
    bool isBot;

    [ServerCallback]
    public void RoomFail()
    {
        if (!NetworkServer.active) { return; }
        // Must run before roomId is cleared below, because it passes the current id.
        NetworkMasterServer.instance.RemoveRoom(roomId);
        playerRoom = null;
        NetworkroomId = string.Empty;
        NetworkroomType = string.Empty;
        limitPlayer = 0;
        NetworkplayerPosition = -1;
    }

    [ServerCallback]
    public void InitNewRoom(GameRoomsNormal _playerRoom)
    {
        if (!NetworkServer.active)  return;
        // A null room resets the same fields as RoomFail but leaves NetworkMasterServer untouched.
        if (_playerRoom == null)
        {
            playerRoom = null;
            playerRoom = null;
            NetworkroomId = string.Empty;
            NetworkroomType = string.Empty;
            limitPlayer = 0;
            NetworkplayerPosition = -1;
            return;
        }

        playerRoom = _playerRoom;
        NetworkroomId = playerRoom.roomID;
        NetworkroomType = playerRoom.roomType;

        limitPlayer = _playerRoom.playerName.Count;

        // The seat is the index of the entry whose net id matches this object, so the third entry
        // gives 2; with no match, playerPosition keeps its previous value.
        for (int i = 0; i < _playerRoom.playerName.Count; i++)
        {
            if (_playerRoom.playerName[i].GetComponent<NetworkIdentity>().netId == gameObject.GetComponent<NetworkIdentity>().netId)
            {
                Debug.Log("NetworkIdentity netId :" + gameObject.GetComponent<NetworkIdentity>().netId);
                print("playerPosition" + i);
                NetworkplayerPosition = i;
                break;
            }
        }
    }

    [Client]
    public void ResetInitNewRoom()
    {
        if (!NetworkClient.active)
        {
            Debug.LogWarning("[Client] function 'System.Void PlayerRoom::ResetInitNewRoom()' called on server");
            return;
        }

        // Acts only on the local player and leaves roomType and playerPosition as they were.
        if (!isLocalPlayer) { return; }
        playerRoom = null;
        playerRoom = null;
        NetworkroomId = null;
        limitPlayer = 0;
    }

    void UNetVersion()
    {

    }

    public string NetworkroomId
    {
        get { return roomId; }
        [param: In]
        set { SetSyncVar(value, ref roomId, 1u); }
    }

    public string NetworkroomType
    {
        get { return roomType; }
        [param: In]
        set { SetSyncVar(value, ref roomType, 2u); }
    }

    public int NetworkplayerPosition
    {
        get { return playerPosition; }
        [param: In]
        set { SetSyncVar(value, ref playerPosition, 4u); }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(roomId);
            writer.Write(roomType);
            // The seat is packed as an unsigned value, so -1 is written as 4294967295 and becomes
            // -1 again after the int cast on read.
            writer.WritePackedUInt32((uint)playerPosition);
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
            writer.Write(roomId);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(roomType);
        }
        if ((syncVarDirtyBits & 4u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)playerPosition);
        }

        // The mask is written even when nothing changed, so OnDeserialize always has one to read.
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
            roomId = reader.ReadString();
            roomType = reader.ReadString();
            playerPosition = (int)reader.ReadPackedUInt32();
            return;
        }
        // Fields are read in bit order 1, 2, 4, which must match the write order in OnSerialize.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            roomId = reader.ReadString();
        }
        if ((num & 2) != 0)
        {
            roomType = reader.ReadString();
        }
        if ((num & 4) != 0)
        {
            playerPosition = (int)reader.ReadPackedUInt32();
        }
    }


    #endregion
}
