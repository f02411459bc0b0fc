/*
 * Serializes MasterMsgTypes.Room records, singly and as arrays, to a UnityEngine.Networking
 * NetworkWriter and rebuilds them from a NetworkReader. The stream carries no field tags, so each
 * read method must take fields in exactly the order its write method put them. An array is sent as
 * a ushort count followed by that many rooms. A null array is written as count 0 and so reads back
 * as an empty array, not null.
 */
using System.Runtime.InteropServices;
using UnityEngine.Networking;
using UnityEngine;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Facebook.Unity;



namespace Unity
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GeneratedNetworkCode
    {
        public static void _WriteRoom_MasterMsgTypes(NetworkWriter writer, MasterMsgTypes.Room value)
        {

            // The field order here must match _ReadRoom_MasterMsgTypes, because the reader assigns
            // fields by position alone.
            writer.Write(value.name);
            writer.Write(value.comment);
            writer.Write(value.passwordProtected);
            // Int fields are cast to uint for the packed variable-length encoding, and the read
            // side casts them back to int.
            writer.WritePackedUInt32((uint)value.playerLimit);
            writer.Write(value.hostIp);
            writer.WritePackedUInt32((uint)value.hostPort);
            writer.WritePackedUInt32((uint)value.connectionId);
        }

        public static void _WriteArrayRoom_None(NetworkWriter writer, MasterMsgTypes.Room[] value)
        {
            if (value == null)
            {
                // A null array gets only a zero count and no elements, so _ReadArrayRoom_None
                // returns a new empty array for it.
                writer.Write((ushort)0);
                return;
            }

            // This count prefix is what _ReadArrayRoom_None reads first to size its array.
            ushort arraySize = (ushort)value.Length;
            writer.Write(arraySize);
            for (ushort i = 0; i < value.Length; i++)
            {
                _WriteRoom_MasterMsgTypes(writer, value[i]);
            }
        }


        public static MasterMsgTypes.Room _ReadRoom_MasterMsgTypes(NetworkReader reader)
        {
            MasterMsgTypes.Room value = new MasterMsgTypes.Room();

            value.name = reader.ReadString();
            value.comment = reader.ReadString();
            value.passwordProtected = reader.ReadBoolean();
            value.playerLimit = (int)reader.ReadPackedUInt32();
            value.hostIp = reader.ReadString();
            value.hostPort = (int)reader.ReadPackedUInt32();
            value.connectionId = (int)reader.ReadPackedUInt32();
            return value;
        }

        public static MasterMsgTypes.Room[] _ReadArrayRoom_None(NetworkReader reader)
        {
            ushort arraySize = reader.ReadUInt16();
            if (arraySize == 0)
            {
                return new MasterMsgTypes.Room[0];
            }

            MasterMsgTypes.Room[] array = new MasterMsgTypes.Room[arraySize];
            for (ushort i = 0; i < arraySize; i++)
            {
                array[i] = _ReadRoom_MasterMsgTypes(reader);
            }
            return array;
        }
    }
}
