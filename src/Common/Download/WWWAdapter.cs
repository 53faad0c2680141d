/*
 * Fetches a URL with Unity's WWW inside a coroutine and settles a promise with the result. The
 * promise is rejected with the error text when WWW reports one, and resolved with a DownloadResult
 * otherwise. When signalOnError is true, a failure also fires the network error signal with the
 * error and the URL. The Uri overload passes AbsoluteUri on to the string overload.
 */
using System;
using System.Collections;

using RestSharp;

using RSG;

using UnityEngine;
using UnityEngine.Networking;

using Zenject;

using GalnoRex.Signals;

namespace Common.Download
{
    public class WWWAdapter : IFileDownloader
    {
        #region Fields

        private readonly ICoroutineProvider _coroutineProvider;

        private readonly NetworkErrorSignal.Trigger _networkErrorTrigger;

        #endregion

        #region Constructors

        [Inject]
        public WWWAdapter(ICoroutineProvider coroutineProvider, NetworkErrorSignal.Trigger networkErrorTrigger)
        {
            _coroutineProvider = coroutineProvider;
            _networkErrorTrigger = networkErrorTrigger;
        }

        #endregion

        #region IFileDownloader

        public IPromise<DownloadResult> Fetch(string uri, bool signalOnError = true)
        {
            var promise = new Promise<DownloadResult>();
            _coroutineProvider.StartCoroutine(WWWRoutine(uri, promise, signalOnError));
            return promise;
        }

        public IPromise<DownloadResult> Fetch(Uri uri, bool signalOnError = true)
        {
            return Fetch(uri.AbsoluteUri, signalOnError);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// All fields of www are read inside the using block, before it is disposed.
        /// </summary>
        private IEnumerator WWWRoutine(string url, Promise<DownloadResult> promise, bool signalOnError = true)
        {
            using (var www = new WWW(url))
            {
                // Yielding the WWW suspends the coroutine until the request finishes.
                yield return www;

                if (!string.IsNullOrEmpty(www.error))
                {
                    promise.Reject(new Exception(www.error));

                    if (signalOnError)
                    {
                        _networkErrorTrigger.Fire(www.error, www.error + "\n" + url, null);
                    }
                }
                else
                {
                    promise.Resolve(new DownloadResult(www));
                }
            }
        }

        #endregion
    }
}
