/*
 * Fills the disk cache with remote files without decoding them. Every promise it returns resolves
 * to null, whether the file was already cached, fetched and stored, or failed. Relative names are
 * joined onto the backend config's uploads base URL the same way TextureDownloader does it, so the
 * same input maps to the same cache file. Fetches pass signalOnError false, so a failure raises no
 * network error signal.
 */
using System;

using CalvaVan.Utils;

using RSG;

using UnityEngine;
using UnityEngine.Networking;

namespace Common.Download
{
    public sealed class PreCacheDownloader : IAssetDownloader<Texture2D>
    {
        private readonly IFileDownloader _fileDownloader;
        private readonly DiskCache _diskCache;
        private readonly GalnoRex.BackendService _backendService;

        public PreCacheDownloader(IFileDownloader fileDownloader,
                                  DiskCache diskCache,
                                  GalnoRex.BackendService backendService)
        {
            _fileDownloader = fileDownloader;
            _diskCache = diskCache;
            _backendService = backendService;
        }

        public IPromise<Texture2D> Download(string fileOrUrl)
        {
            // Null or empty input resolves at once, without asking for the backend config.
            if (string.IsNullOrEmpty(fileOrUrl))
                return Promise<Texture2D>.Resolved(null);

            return _backendService.GetBackendConfig()
                                  .Then(cfg =>
                                  {
                                      // Plain concatenation with no separator added. Example:
                                      // "img/a.png" is not an absolute URI, so it becomes
                                      // base_url_uploads + "img/a.png".
                                      var url = Uri.IsWellFormedUriString(fileOrUrl, UriKind.Absolute) ?
                                          fileOrUrl :
                                          (cfg.Urls.base_url_uploads + fileOrUrl);

                                      var uri = new Uri(url);
                                      return Download(uri);
                                  });
        }

        public IPromise<Texture2D> Download(Uri uri)
        {
            if (uri == null)
                return Promise<Texture2D>.Resolved(null);

            var promise = new Promise<Texture2D>();

            // A file already on disk resolves immediately and starts no fetch.
            if (_diskCache.HasItem(uri))
            {
                promise.Resolve(null);
            }
            else
            {
                GetTextureFromWeb(uri, promise);
            }

            return promise;
        }

        private void GetTextureFromWeb(Uri uri, IPendingPromise<Texture2D> promise)
        {
            // A failed fetch skips Then and only Catch resolves the promise. Resolve on an
            // already-resolved promise throws in RSG.Promise, so the ordering here matters.
            _fileDownloader.Fetch(uri, false)
                .Then(result =>
                {
                    // The write is only queued, so the promise can resolve before the file exists
                    // on disk.
                    _diskCache.AddItem(uri, result.Bytes);
                    promise.Resolve(null);
                })
                .Catch(ex =>
                {
                    promise.Resolve(null);
                })
                .Finally(() => { });
        }
    }
}
