// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkWriter and NetworkReader,
// a plain little-endian encoding that the reader reads back (strings as a ushort byte count then
// UTF-8, bool as one byte).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        static readonly UTF8Encoding encoding = new UTF8Encoding();
        byte[] buffer = new byte[64];
        int position;

        public int Position => position;

        public byte[] ToArray()
        {
            var copy = new byte[position];
            Array.Copy(buffer, copy, position);
            return copy;
        }

        void WriteByte(byte value)
        {
            if (position == buffer.Length) Array.Resize(ref buffer, buffer.Length * 2);
            buffer[position++] = value;
        }

        public void Write(short value) { Write((ushort)value); }

        public void Write(ushort value)
        {
            WriteByte((byte)value);
            WriteByte((byte)(value >> 8));
        }

        public void Write(bool value) { WriteByte((byte)(value ? 1 : 0)); }

        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] bytes = encoding.GetBytes(value);
            Write((ushort)bytes.Length);
            foreach (byte b in bytes) WriteByte(b);
        }

        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        /// <summary>
        /// In this stub the packed form is always four little-endian bytes, unlike UNET's
        /// WritePackedUInt32, which writes one to five bytes depending on the value's size;
        /// ReadPackedUInt32 and NetworkInstanceId here use the same fixed four bytes.
        /// </summary>
        public void WritePackedUInt32(uint value)
        {
            for (int i = 0; i < 32; i += 8) WriteByte((byte)(value >> i));
        }
    }

    public class NetworkReader
    {
        static readonly UTF8Encoding encoding = new UTF8Encoding();
        readonly byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer) { this.buffer = buffer; }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public int Position => position;

        public byte ReadByte() { return buffer[position++]; }

        public short ReadInt16() { return (short)ReadUInt16(); }

        public ushort ReadUInt16()
        {
            ushort value = ReadByte();
            value |= (ushort)(ReadByte() << 8);
            return value;
        }

        public bool ReadBoolean() { return ReadByte() == 1; }

        public string ReadString()
        {
            ushort count = ReadUInt16();
            string s = encoding.GetString(buffer, position, count);
            position += count;
            return s;
        }

        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(this);
            return msg;
        }

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int i = 0; i < 32; i += 8) value |= (uint)ReadByte() << i;
            return value;
        }
    }
}
