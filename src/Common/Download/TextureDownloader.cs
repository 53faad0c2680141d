/*
 * Turns a file name or URL into a texture, reading it from the disk cache when present and
 * otherwise fetching it and storing the bytes on disk. Concurrent requests for the same URI share
 * one promise held in the UriAssetCache. That entry is removed in Finally once loading ends, so
 * the in-memory cache only deduplicates loads in flight, and a later call decodes again. Failures,
 * and null or empty input, resolve to the fallback texture from Settings instead of rejecting.
 */
using System;

using CalvaVan.Utils;

using RSG;

using UnityEngine;

namespace Common.Download
{
    public sealed class TextureDownloader : IAssetDownloader<Texture2D>
    {
        public const string FallbackTextureId = "FallbackTextureId";

        #region Fields

        private readonly UriAssetCache<Promise<Texture2D>> _promiseCache;
        private readonly IFileDownloader _fileDownloader;
        private readonly DiskCache _diskCache;
        private readonly GalnoRex.BackendService _backendService;

        private readonly Texture2D _fallbackTexture;

        #endregion

        #region Constructors

        public TextureDownloader(UriAssetCache<Promise<Texture2D>> promiseCache,
                                 IFileDownloader fileDownloader,
                                 DiskCache diskCache,
                                 GalnoRex.BackendService backendService,
                                 Settings settings)
        {
            _promiseCache = promiseCache;
            _fileDownloader = fileDownloader;
            _diskCache = diskCache;
            _backendService = backendService;

            _fallbackTexture = settings.FallbackTexture;
        }

        #endregion

        #region IAssetDownloader

        public IPromise<Texture2D> Download(string fileOrUrl)
        {
            if (string.IsNullOrEmpty(fileOrUrl))
                return Promise<Texture2D>.Resolved(_fallbackTexture);

            return _backendService.GetBackendConfig()
                                  .Then(cfg =>
                                  {
                                      // Relative names are appended directly to the uploads base
                                      // URL with no separator added.
                                      var url = Uri.IsWellFormedUriString(fileOrUrl, UriKind.Absolute) ?
                                          fileOrUrl :
                                              (cfg.Urls.base_url_uploads + fileOrUrl);

                                      var uri = new Uri(url);
                                      return Download(uri);
                                  })
                                  .WithName("Download " + fileOrUrl);
        }

        public IPromise<Texture2D> Download(Uri uri)
        {
            if (uri == null)
                return Promise<Texture2D>.Resolved(_fallbackTexture);

            // A load already in flight for this URI hands back the same promise, so only one fetch
            // or disk read runs.
            if (_promiseCache.HasAsset(uri))
                return _promiseCache.GetAsset(uri);

            var promise = new Promise<Texture2D>();

            // The entry must be added before loading starts. The disk path resolves synchronously
            // and its Finally removes the entry; adding it afterwards would leave a settled
            // promise cached for good.
            _promiseCache.AddAsset(promise, uri);

            if (_diskCache.HasItem(uri))
            {
                GetTextureFromDisk(uri, promise);
            }
            else
            {
                GetTextureFromWeb(uri, promise);
            }

            return promise;
        }

        #endregion

        #region Private Methods

        private void GetTextureFromWeb(Uri uri, IPendingPromise<Texture2D> promise)
        {
            _fileDownloader.Fetch(uri, false)
                .Then(www =>
                {
                    // The write is queued, so a call made right after may not find the file yet
                    // and will fetch again.
                    _diskCache.AddItem(uri, www.Bytes);
                    var texture = www.Bytes.ToTexture2D();
                    promise.Resolve(texture);
                })
                .Catch(ex =>
                {
                    // Failures resolve to the fallback texture, so callers of this path never see
                    // a rejection.
                    promise.Resolve(_fallbackTexture);
                })
                .Finally(() =>
                {
                    // Runs after either branch, which clears the shared entry so the next request
                    // starts a fresh load.
                    _promiseCache.Invalidate(uri);
                });
        }

        private void GetTextureFromDisk(Uri uri, IPendingPromise<Texture2D> promise)
        {
            _diskCache.GetItem(uri)
                .Then(bytes =>
                {
                    var texture = bytes.ToTexture2D();
                    promise.Resolve(texture);
                })
                .Catch(ex =>
                {
                    promise.Resolve(_fallbackTexture);
                })
                .Finally(() =>
                {
                    _promiseCache.Invalidate(uri);
                });
        }
        #endregion

        #region Settings

        /// <summary>
        /// Serializable so the fallback texture can be assigned in the Unity inspector.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public Texture2D FallbackTexture;
        }

        #endregion
    }
}
