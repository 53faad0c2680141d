using System;
using System.Linq;

using RSG;

using UnityEngine;

namespace Common.Download
{
    /// <summary>
    /// Downloads sprites and shares one promise per URI. Entries of loaded sprites are never
    /// removed, so every sprite stays referenced; a failed download is dropped to be tried again.
    /// </summary>
    public sealed class SpriteDownloader : IAssetDownloader<Sprite>
    {
        UriAssetCache<Promise<Sprite>> _promiseCache;
        IFileDownloader _fileDownloader;

        public SpriteDownloader(UriAssetCache<Promise<Sprite>> promiseCache, IFileDownloader fileDownloader)
        {
            _promiseCache = promiseCache;
            _fileDownloader = fileDownloader;
        }

        public IPromise<Sprite> Download(string fileOrUrl)
        {
            // Throws UriFormatException on a relative or malformed string. There is no base-URL
            // fallback here.
            return Download(new Uri(fileOrUrl));
        }

        public IPromise<Sprite> Download(Uri uri)
        {
            if(_promiseCache.HasAsset(uri))
                return _promiseCache.GetAsset(uri);

            var promise = new Promise<Sprite>();
            // The promise is stored before fetching, so concurrent callers for the same URI reuse
            // one request.
            _promiseCache.AddAsset(promise, uri);

            // signalOnError is true, so a failure also fires the network error signal. The stored
            // promise is rejected and dropped, so the next call fetches again.
            _fileDownloader.Fetch(uri, true)
                .Then(www =>
                {
                    var texture2d = www.Bytes.ToTexture2D();
                    var sprite = Sprite.Create(texture2d, new Rect(0.0f, 0.0f, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f));
                    // The sprite is named after the last URI segment, usually the file name.
                    sprite.name = uri.Segments.Last();
                    promise.Resolve(sprite);
                })
                .Catch(ex =>
                {
                    _promiseCache.Invalidate(uri);
                    promise.Reject(ex);
                }).Done();

            return promise;
        }
    }
}
