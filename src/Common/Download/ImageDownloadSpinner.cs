/*
 * Shows a spinner prefab inside a RawImage while a texture downloads, then puts the texture into
 * the image and removes the spinner. The image stays disabled until the download resolves. The
 * null checks in the callback cover an image or spinner destroyed in the meantime, because Unity's
 * null check is true for destroyed objects.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using RSG;

using Zenject;
using Temple;

namespace Common.Download
{
    public sealed class ImageDownloadSpinner
    {
        [Serializable]
        public class Settings
        {
            public Spinner SpinnerPrefab;
        }

        private readonly IAssetDownloader<Texture2D> _textureDownloader;

        private Settings _settings;

        public ImageDownloadSpinner(IAssetDownloader<Texture2D> textureDownloader,
                                    Settings settings)
        {
            _settings = settings;
            _textureDownloader = textureDownloader;
        }

        public void DownloadTo(string fileOrUrl, RawImage image)
        {
            if (image == null || string.IsNullOrEmpty(fileOrUrl))
                return;

            image.enabled = false;

            var spinner = UnityEngine.Object.Instantiate<Spinner>(_settings.SpinnerPrefab);
            // Passing false keeps the prefab's local position and scale under the image instead of
            // its world placement.
            spinner.transform.SetParent(image.transform, false);

            _textureDownloader.Download(fileOrUrl)
                .Done(tex =>
                {
					if(image != null)
					{
						image.SetNativeTexture(tex);
						image.enabled = true;
					}
					if (spinner != null)
						UnityEngine.Object.Destroy(spinner.gameObject);
                });
        }
    }
}
