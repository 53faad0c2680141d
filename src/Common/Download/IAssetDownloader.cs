using System;
using RSG;

namespace Common.Download
{
    /// <summary>
    /// Downloads a file, or reads a cached one, and turns it into an asset of type T.
    /// </summary>
    public interface IAssetDownloader<T>
    {
        IPromise<T> Download(string fileOrUrl);

        IPromise<T> Download(Uri uri);
    }
}
