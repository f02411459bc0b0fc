/*
 * Defines what a client and the room server send each other: two message ids, a result enum, a
 * serializable room record and two MessageBase messages. Each message's Serialize and Deserialize
 * must handle the same fields in the same order, or every field after the first mismatch is read
 * wrongly.
 */
using UnityEngine.Networking;

//master server messages
public class MasterMsgTypes
{
    public const short RegisterHostId = 150;
    public const short RegisteredHostId = 160;

    public enum NetworkMasterServerEvent
    {
        RegistrationSucceeded,
        Error
    }

    [System.Serializable]
    public class Room
    {
        public string name;
        public string comment;
        public bool passwordProtected;
        public int playerLimit;
        public string hostIp;
        public int hostPort;
        public int connectionId;
    }

    //client -> server : join a game of a topic
    public class RegisterHostMessage : MessageBase
    {
        public string gameTypeName;
        public string playerName;
        public int hostPort;

        /// <summary>
        /// The port goes as a packed uint, which is shorter for small values. A negative port such
        /// as -1 is written as 4294967295, and the int cast in Deserialize turns it back into -1.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(gameTypeName);
            writer.Write(playerName);
            writer.WritePackedUInt32((uint)hostPort);
        }

        public override void Deserialize(NetworkReader reader)
        {
            gameTypeName = reader.ReadString();
            playerName = reader.ReadString();
            hostPort = (int)reader.ReadPackedUInt32();
        }
    }

    //server -> client : answer to RegisterHostMessage
    public class RegisteredHostMessage : MessageBase
    {
        public int resultCode;

        public override void Serialize(NetworkWriter writer)
        {
            writer.WritePackedUInt32((uint)resultCode);
        }

        public override void Deserialize(NetworkReader reader)
        {
            resultCode = (int)reader.ReadPackedUInt32();
        }
    }
}
