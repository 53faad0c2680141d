using RSG;

using System.Collections;

using UnityEngine;

using Zenject;

namespace Common.Download
{
    /// <summary>
    /// An <see cref="IInternetReachabilityChecker" /> that uses <see cref="Ping" /> requests
    /// to determine whether the Internet is reachable or not.
    /// </summary>
    public class PingInternetReachabilityChecker : IInternetReachabilityChecker
    {
        #region Fields

        /// <summary>
        /// At most 5 pings per address, each waiting up to 1.5 s with a 1.5 s pause after each
        /// failure.
        /// </summary>
        private const int _maxRetries = 5;

        private readonly ICoroutineProvider _coroutineProvider;
        private readonly ReachabilitySettings _settings;
        private readonly WaitForSeconds _retryInterval = new WaitForSeconds(1.5f);

        #endregion

        #region Constructors

        [Inject]
        public PingInternetReachabilityChecker(ICoroutineProvider coroutineProvider, ReachabilitySettings settings)
        {
            _coroutineProvider = coroutineProvider;
            _settings = settings;
        }

        #endregion

        #region IInternetReachabilityChecker

        /// <summary>
        /// Checks whether the Internet is reachable by pinging the settings' IPv4 and IPv6
        /// addresses at the same time; the first result wins.
        /// </summary>
        /// <returns>The status as a promise.</returns>
        public IPromise<bool> CheckReachability()
        {
            // Race settles on whichever address finishes first, even if that result is false. An
            // IPv4-only network can therefore report false when the IPv6 ping ends first.
            return Promise<bool>.Race(CheckReachabilityPing(_settings.PingAddressIpv4), CheckReachabilityPing(_settings.PingAddressIpv6));
        }
        #endregion

        #region Private Methods

        private IPromise<bool> CheckReachabilityPing(string ip)
        {
            if (string.IsNullOrEmpty(ip))
            {
                return Promise<bool>.Resolved(false);
            }

            var promise = new Promise<bool>();
            _coroutineProvider.StartCoroutine(ReachabilityPingRoutine(ip, promise));
            return promise;
        }

        private IEnumerator ReachabilityPingRoutine(string ip, IPendingPromise<bool> promise)
        {
            bool success = false;
            for (int i = 0; i < _maxRetries; i++)
            {
                // A ping that has not finished by the deadline is treated as failed.
                Ping ping = new Ping(ip);
                float endTime = Time.realtimeSinceStartup + 1.5f;
                while (!ping.isDone && Time.realtimeSinceStartup < endTime)
                    yield return null;

                // Unity reports a negative time for a ping that failed or has not completed.
                success = ping.time >= 0;
                // The ping is released on every attempt, not only on success.
                ping.DestroyPing();
                
                if (success)
                    break;

                yield return _retryInterval;
            }

            promise.Resolve(success);
        }
        #endregion
    }
}
