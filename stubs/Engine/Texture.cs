// Stand-in for the game engine (UnityEngine): Texture, Texture2D (keeps the image bytes, size from the PNG header),
// Sprite and Resources (blank placeholder textures).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public bool LoadImage(byte[] bytes)
        {
            // Only PNG is recognised, and only its header size is read; Unity's LoadImage also
            // decodes the pixels and reads JPG.
            if (bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = BigEndian(bytes, 16);
                height = BigEndian(bytes, 20);
                data = bytes;
                return true;
            }
            width = height = 8;
            data = null;
            return false;
        }

        /// <summary>
        /// Returns the loaded bytes, or a transparent image of this size, where Unity encodes the
        /// current pixels.
        /// </summary>
        public byte[] EncodeToPNG() => data ?? BlankPng(width, height);

        static int BigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];

        static byte[] BlankPng(int w, int h)
        {
            var raw = new byte[(w * 4 + 1) * h];
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            Put(ihdr, 0, w); Put(ihdr, 4, h);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] body)
        {
            var buf = new byte[body.Length + 12];
            Put(buf, 0, body.Length);
            for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
            body.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            Put(buf, 8 + body.Length, (int)~crc);
            s.Write(buf, 0, buf.Length);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot);
    }

    public static class Resources
    {
        /// <summary>
        /// Any path gives a new 2x2 texture, where Unity loads the asset at that path or gives
        /// null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance) =>
            systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) ? new Texture2D(2, 2) { name = path } : null;
    }
}
