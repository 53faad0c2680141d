using System;
using RSG;

namespace Common.Download
{
    /// <summary>
    /// Fetches a file by its address; signalOnError decides whether a failure is also reported as
    /// a network error.
    /// </summary>
    public interface IFileDownloader
    {
        IPromise<DownloadResult> Fetch(string uri, bool signalOnError = true);

        IPromise<DownloadResult> Fetch(Uri uri, bool signalOnError = true);
    }
}
