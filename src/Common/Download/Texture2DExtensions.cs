/*
 * Decodes image bytes into a clamped ARGB32 texture without mipmaps; LoadImage replaces the 2x2
 * placeholder size, and nonReadable drops the CPU-side copy.
 */
using UnityEngine;

namespace Common.Download
{
    public static class Texture2DExtensions
    {
        public static Texture2D ToTexture2D(this byte[] bytes, bool nonReadable = true)
        {
            var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture.LoadImage(bytes, nonReadable);
            texture.wrapMode = TextureWrapMode.Clamp;
            return texture;
        }
    }
}
