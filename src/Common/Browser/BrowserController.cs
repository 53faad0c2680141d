using System;
using Common.Download;
using UnityEngine;
using Zenject;

namespace Common.Browser
{
    /// <summary>
    /// Opens web pages, such as the terms and the privacy policy, in the device's browser. Each page is fetched
    /// first and kept in the disk cache, so that without a connection the copy last fetched opens instead.
    /// </summary>
    public class BrowserController
    {
        #region Settings

        /// <summary>
        /// Settings an installer may override; this code reads none of them.
        /// </summary>
        [Serializable]
        public class Settings
        {
        }

        #endregion

        #region Fields

        private readonly IFileDownloader _fileDownloader;
        private readonly DiskCache _diskCache;

        #endregion

        #region Constructors

        [Inject]
        public BrowserController(IFileDownloader fileDownloader, DiskCache diskCache)
        {
            _fileDownloader = fileDownloader;
            _diskCache = diskCache;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the page once it has been fetched and cached. When the fetch fails, the cached copy opens if there
        /// is one, else the address itself, for the browser to show its own error. A failed fetch raises no network
        /// error, since a page still opens.
        /// </summary>
        public void OpenWithCachedFallback(string url)
        {
            var uri = new Uri(url);
            _fileDownloader.Fetch(uri, false).Done(result =>
            {
                _diskCache.AddItem(uri, result.Bytes);
                Application.OpenURL(url);
            }, exception =>
            {
                Debug.LogWarningFormat("Could not fetch {0}: {1}", url, exception.Message);
                Application.OpenURL(_diskCache.HasItem(uri) ? new Uri(_diskCache.GetPathFromItem(uri)).AbsoluteUri : url);
            });
        }

        #endregion
    }
}
