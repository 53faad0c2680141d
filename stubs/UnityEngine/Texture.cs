// Stand-in for UnityEngine.Texture, Texture2D and Sprite: sizes and settings only; LoadImage reads a PNG or JPEG's size from its header.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
        Mirror = 2,
        MirrorOnce = 3
    }

    public class Texture : Object
    {
        public int width { get; internal set; }

        public int height { get; internal set; }

        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        /// <summary>
        /// Ignores textureFormat and mipChain and stores no pixels; Unity allocates pixel data in
        /// that format, with a mip chain when asked.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            name = string.Empty;
        }

        /// <summary>
        /// Takes the size of the PNG or JPEG in data; bytes that are neither leave an 8x8 texture (Unity's
        /// question-mark image) and return false.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w;
            int h;
            if (data == null || !(ReadPngSize(data, out w, out h) || ReadJpegSize(data, out w, out h)))
            {
                width = 8;
                height = 8;
                return false;
            }
            // Only the size is taken here: no pixels are decoded and markNonReadable is ignored,
            // whereas Unity fills the texture with the decoded image and, when asked, drops its
            // readable copy.
            width = w;
            height = h;
            return true;
        }

        private static bool ReadPngSize(byte[] data, out int width, out int height)
        {
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            width = height = 0;
            if (data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }
            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                return false;
            }
            width = BigEndian(data, 16, 4);
            height = BigEndian(data, 20, 4);
            return width > 0 && height > 0;
        }

        /// <summary>Walks the JPEG's segments to its start-of-frame marker, which holds the size.</summary>
        private static bool ReadJpegSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int pos = 2;
            while (pos + 4 <= data.Length)
            {
                if (data[pos] != 0xFF)
                {
                    return false;
                }
                byte marker = data[pos + 1];
                if (marker == 0xFF)
                {
                    pos++;
                    continue;
                }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    pos += 2;
                    continue;
                }
                if (marker == 0xD9 || marker == 0xDA)
                {
                    return false;
                }
                int length = BigEndian(data, pos + 2, 2);
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    if (pos + 9 > data.Length)
                    {
                        return false;
                    }
                    height = BigEndian(data, pos + 5, 2);
                    width = BigEndian(data, pos + 7, 2);
                    return width > 0 && height > 0;
                }
                pos += 2 + length;
            }
            return false;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null)
            {
                throw new ArgumentNullException("texture");
            }
            // The rect and pivot are dropped; Unity's sprite keeps them as its rect and pivot.
            return new Sprite
            {
                name = string.Empty,
                texture = texture
            };
        }
    }
}
