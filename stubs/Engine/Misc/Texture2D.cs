// Stand-in for UnityEngine.Texture2D, TextureFormat and Sprite (Unity engine): pixels kept in memory; there is no
// screen image, so ReadPixels gives black; EncodeToPNG writes a real PNG of the texture's size.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public class Sprite : Object { }

    public class Texture2D : Object
    {
        private Color[] pixels;

        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }

        /// <summary>
        /// Unlike Unity, the mipChain argument is ignored: the texture holds one level, and
        /// GetPixels and SetPixels below ignore miplevel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color[width * height];
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = new Color(0f, 0f, 0f, 1f);
        }

        /// <summary>
        /// Unity uploads the pixels to the GPU here; the stub keeps no GPU copy, so this does
        /// nothing.
        /// </summary>
        public void Apply() { }

        public Color[] GetPixels(int miplevel) { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors, int miplevel) { pixels = (Color[])colors.Clone(); }

        // Bilinear sample at u, v in 0..1, clamped at the edges.
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = Math.Max(0f, Math.Min(width - 1f, u * width - 0.5f)), fy = Math.Max(0f, Math.Min(height - 1f, v * height - 0.5f));
            int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, width - 1), y1 = Math.Min(y0 + 1, height - 1);
            float tx = fx - x0, ty = fy - y0;
            Color a = Mix(pixels[y0 * width + x0], pixels[y0 * width + x1], tx), b = Mix(pixels[y1 * width + x0], pixels[y1 * width + x1], tx);
            return Mix(a, b, ty);
        }

        private static Color Mix(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // An 8-bit RGB PNG, top row first (row 0 of the texture is its bottom).
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (width * 3 + 1)];
            int i = 0;
            for (int y = height - 1; y >= 0; y--)
            {
                raw[i++] = 0;
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    raw[i++] = Byte(c.r); raw[i++] = Byte(c.g); raw[i++] = Byte(c.b);
                }
            }
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78); zlib.WriteByte(0x9C);
            using (var deflate = new DeflateStream(zlib, CompressionMode.Compress, true)) deflate.Write(raw, 0, raw.Length);
            uint s1 = 1, s2 = 0;
            foreach (byte b in raw) { s1 = (s1 + b) % 65521; s2 = (s2 + s1) % 65521; }
            WriteUInt(zlib, (s2 << 16) | s1);

            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var header = new MemoryStream();
            WriteUInt(header, (uint)width); WriteUInt(header, (uint)height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", zlib.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte Byte(float f) { return (byte)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255f); }

        private static void WriteUInt(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        private static void Chunk(Stream s, string type, byte[] data)
        {
            WriteUInt(s, (uint)data.Length);
            byte[] body = new byte[4 + data.Length];
            for (int k = 0; k < 4; k++) body[k] = (byte)type[k];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteUInt(s, ~crc);
        }
    }
}
