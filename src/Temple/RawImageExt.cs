using UnityEngine;
using UnityEngine.UI;

namespace Temple
{
    /// <summary>
    /// RawImage helpers.
    /// </summary>
    public static class RawImageExt
    {
        /// <summary>
        /// Shows the texture on the image.
        /// </summary>
        public static void SetNativeTexture(this RawImage image, Texture2D texture)
        {
            image.texture = texture;
        }
    }
}
