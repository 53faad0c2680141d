// Stand-in for the game's content host (the CDN under base_url_uploads): the content files of content-api/ and their sync stamps, from ServerFiles/content/, and blank placeholder art for the uploads.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;

namespace Server
{
    /// <summary>
    /// content-api/&lt;type&gt; answers ServerFiles/content/&lt;type&gt;.json, the list of that content type's items; the
    /// folder holds one language, so a language's name (&lt;type&gt;_&lt;lang&gt;) gets the same file. &lt;name&gt;_sync answers
    /// {"last_updated": stamp}, the file's last write time in Unix seconds, so a changed file has a newer stamp. An
    /// unknown type is 404. Any other path under the host that ends in ".png" is an upload and answers a blank PNG.
    /// </summary>
    public sealed class ContentHost
    {
        private const string ContentApi = "/cdn/content-api/";
        private const string SyncSuffix = "_sync";
        private const int PlaceholderSize = 64;

        private readonly string _folder = Path.Combine(AppContext.BaseDirectory, "ServerFiles", "content");
        private readonly byte[] _placeholder = BlankPng(PlaceholderSize, PlaceholderSize);

        /// <summary>GET content-api/&lt;name&gt;: a content file or its sync stamp.</summary>
        public Answer Content(Request request)
        {
            string name = request.Path.Substring(ContentApi.Length);
            bool sync = name.EndsWith(SyncSuffix);
            string file = FileFor(sync ? name.Substring(0, name.Length - SyncSuffix.Length) : name);
            if (file == null)
            {
                return new Answer(HttpStatusCode.NotFound, null);
            }
            if (sync)
            {
                long stamp = new DateTimeOffset(File.GetLastWriteTimeUtc(file)).ToUnixTimeSeconds();
                return new Answer(HttpStatusCode.OK, "{\"last_updated\":" + stamp + "}");
            }
            return new Answer(HttpStatusCode.OK, File.ReadAllText(file));
        }

        /// <summary>GET an upload: a blank PNG for an image path, else 404.</summary>
        public Answer Upload(Request request)
        {
            if (!request.Path.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                return new Answer(HttpStatusCode.NotFound, null);
            }
            return new Answer(HttpStatusCode.OK, _placeholder, "image/png");
        }

        /// <summary>The file of the longest type name that is the name, or that the name starts with before "_&lt;lang&gt;".</summary>
        private string FileFor(string name)
        {
            return Directory.GetFiles(_folder, "*.json")
                .Where(file =>
                {
                    string type = Path.GetFileNameWithoutExtension(file);
                    return name == type || name.StartsWith(type + "_");
                })
                .OrderByDescending(file => file.Length)
                .FirstOrDefault();
        }

        #region Placeholder art

        /// <summary>A transparent PNG of the size: 8-bit RGBA rows of zeros, each after its filter byte.</summary>
        private static byte[] BlankPng(int width, int height)
        {
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            byte[] pixels;
            using (MemoryStream packed = new MemoryStream())
            {
                using (ZLibStream zlib = new ZLibStream(packed, CompressionLevel.Optimal))
                {
                    zlib.Write(new byte[(width * 4 + 1) * height]);
                }
                pixels = packed.ToArray();
            }
            using (MemoryStream png = new MemoryStream())
            {
                png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
                WriteChunk(png, "IHDR", header);
                WriteChunk(png, "IDAT", pixels);
                WriteChunk(png, "IEND", new byte[0]);
                return png.ToArray();
            }
        }

        private static void WriteChunk(Stream png, string type, byte[] data)
        {
            byte[] typeAndData = type.Select(c => (byte)c).Concat(data).ToArray();
            byte[] number = new byte[4];
            WriteBigEndian(number, 0, data.Length);
            png.Write(number);
            png.Write(typeAndData);
            WriteBigEndian(number, 0, (int)Crc32(typeAndData));
            png.Write(number);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        #endregion
    }
}
