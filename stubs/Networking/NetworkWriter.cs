// Stand-in for the engine's networking layer (UnityEngine.Networking): NetworkWriter and NetworkReader,
// byte for byte as the engine encodes them (little-endian shorts, packed uint32, strings as a ushort
// byte count then UTF-8, bool as one byte).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        const int MaxStringLength = 1024 * 32;
        static readonly UTF8Encoding encoding = new UTF8Encoding();
        byte[] buffer = new byte[64];
        int position;

        public NetworkWriter() { }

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

        public void Write(byte value) { WriteByte(value); }

        public void Write(short value)
        {
            WriteByte((byte)(value & 0xff));
            WriteByte((byte)((value >> 8) & 0xff));
        }

        public void Write(ushort value)
        {
            WriteByte((byte)(value & 0xff));
            WriteByte((byte)((value >> 8) & 0xff));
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
            if (bytes.Length >= MaxStringLength)
                throw new IndexOutOfRangeException("Serialize(string) too long: " + value.Length);
            Write((ushort)bytes.Length);
            foreach (byte b in bytes) WriteByte(b);
        }

        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }

        public void Write(MessageBase msg) { msg.Serialize(this); }

        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                WriteByte((byte)value);
                return;
            }
            if (value <= 2287)
            {
                WriteByte((byte)((value - 240) / 256 + 241));
                WriteByte((byte)((value - 240) % 256));
                return;
            }
            if (value <= 67823)
            {
                WriteByte(249);
                WriteByte((byte)((value - 2288) / 256));
                WriteByte((byte)((value - 2288) % 256));
                return;
            }
            if (value <= 16777215)
            {
                WriteByte(250);
                WriteByte((byte)(value & 0xff));
                WriteByte((byte)((value >> 8) & 0xff));
                WriteByte((byte)((value >> 16) & 0xff));
                return;
            }
            WriteByte(251);
            WriteByte((byte)(value & 0xff));
            WriteByte((byte)((value >> 8) & 0xff));
            WriteByte((byte)((value >> 16) & 0xff));
            WriteByte((byte)((value >> 24) & 0xff));
        }
    }

    public class NetworkReader
    {
        const int MaxStringLength = 1024 * 32;
        static readonly UTF8Encoding encoding = new UTF8Encoding();
        readonly byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer) { this.buffer = buffer ?? new byte[0]; }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public int Position => position;
        public int Length => buffer.Length;

        public byte ReadByte()
        {
            if (position >= buffer.Length)
                throw new IndexOutOfRangeException("NetworkReader:ReadByte out of range:" + ToString());
            return buffer[position++];
        }

        public short ReadInt16()
        {
            ushort value = ReadByte();
            value |= (ushort)(ReadByte() << 8);
            return (short)value;
        }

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
            if (count == 0) return "";
            if (count >= MaxStringLength)
                throw new IndexOutOfRangeException("ReadString() too long: " + count);
            if (position + count > buffer.Length)
                throw new IndexOutOfRangeException("NetworkReader:ReadString out of range:" + ToString());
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
            byte a0 = ReadByte();
            if (a0 < 241) return a0;
            byte a1 = ReadByte();
            if (a0 <= 248) return (uint)(240 + 256 * (a0 - 241) + a1);
            byte a2 = ReadByte();
            if (a0 == 249) return (uint)(2288 + 256 * a1 + a2);
            byte a3 = ReadByte();
            if (a0 == 250) return a1 + ((uint)a2 << 8) + ((uint)a3 << 16);
            byte a4 = ReadByte();
            if (a0 >= 251) return a1 + ((uint)a2 << 8) + ((uint)a3 << 16) + ((uint)a4 << 24);
            throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
        }

        public override string ToString() { return "NetBuf sz:" + buffer.Length + " pos:" + position; }
    }
}
