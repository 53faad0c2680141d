using RSG;

using System.Collections;

using UnityEngine;

using Zenject;

using GalnoRex;

namespace Common.Download
{
    /// <summary>
    /// An <see cref="IInternetReachabilityChecker" /> that uses <see cref="WWW" /> downloads
    /// to determine whether the Internet is reachable or not.
    /// </summary>
    public class DownloadInternetReachabilityChecker : IInternetReachabilityChecker
    {
        #region Fields

        /// <summary>
        /// At most 5 attempts. Each waits up to 1.5 s, and each failure is followed by a 1.5 s
        /// pause, so a failing check takes about 15 s before resolving false.
        /// </summary>
        private const int _maxRetries = 5;

        private readonly ICoroutineProvider _coroutineProvider;
        private readonly WaitForSeconds _retryInterval = new WaitForSeconds(1.5f);

        private string _url;

        #endregion

        #region Constructors

        [Inject]
        public DownloadInternetReachabilityChecker(ICoroutineProvider coroutineProvider, BackendSettings settings, ReachabilitySettings reachabilitySettings)
        {
            _coroutineProvider = coroutineProvider;
            // The BackendSettings parameter is not read; every check downloads the settings' URL.
            _url = reachabilitySettings.DownloadUrl;
        }

        #endregion

        #region IInternetReachabilityChecker

        /// <summary>
        /// Checks whether the Internet is reachable by trying to download a known file,
        /// retrying a few times before giving up.
        /// </summary>
        /// <returns>The status as a promise.</returns>
        public IPromise<bool> CheckReachability()
        {
            return CheckReachability(_url);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A null or empty URL resolves false at once without starting a coroutine.
        /// </summary>
        private IPromise<bool> CheckReachability(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return Promise<bool>.Resolved(false);
            }

            var promise = new Promise<bool>();
            _coroutineProvider.StartCoroutine(ReachabilityRoutine(url, promise));
            return promise;
        }

        /// <summary>
        /// The promise always resolves and never rejects. Any received byte counts as reachable,
        /// even if the download is incomplete or returned an error.
        /// </summary>
        private IEnumerator ReachabilityRoutine(string url, IPendingPromise<bool> promise)
        {
            bool success = false;
            for (int i = 0; i < _maxRetries; i++)
            {
                float endTime = Time.realtimeSinceStartup + 1.5f;
                using (WWW www = new WWW(url))
                {
                    // This stops at the first byte, at the 1.5 s deadline, or when the request
                    // finishes. Disposing the WWW afterwards abandons the rest of the download.
                    while (www.bytesDownloaded <= 0 && Time.realtimeSinceStartup < endTime && !www.isDone)
                        yield return null;

                    success = www.bytesDownloaded > 0;
                }

                if (success)
                    break;

                yield return _retryInterval;
            }

            promise.Resolve(success);
        }
        #endregion
    }
}
