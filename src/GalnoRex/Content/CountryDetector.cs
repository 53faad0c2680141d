/*
 * Gets the country code from the backend, based on the device locale's country, and caches it for
 * 900 seconds. Within that window a non-null cached code is returned without a request. After a
 * successful lookup, the time and code are stored and the code is passed to the backend service.
 */
using System;
using RSG;
using Temple.Mobile;
using Zenject;
 
namespace GalnoRex.Content
{
    public sealed class CountryDetector : ICountryDetector
    {
#region Public methods and properties
 
        [Inject]
        public CountryDetector(BackendService backendService)
        {
            _backendService = backendService;
        }
 
        /// <returns>
        /// IPromise that resolves null if no country code could be detected.
        /// </returns>
        public IPromise<string> DetectCountry()
        {
            var timeSinceLastDetect = DateTimeOffset.UtcNow - _lastDetect;
            // _lastDetect starts at MinValue, so the first call always queries. A call 600 s after
            // a detection reuses the code, and one 960 s after queries again; a null cached code
            // always queries.
            if (LastDetectedCountryCode != null && timeSinceLastDetect.TotalSeconds < TIMEOUT_BETWEEN_DETECT_S)
            {
                return Promise<string>.Resolved(LastDetectedCountryCode);
            }
 
            var promise = _backendService.GetCountryCode(DeviceLocale.GetCountryCode());
            promise.Done(code =>
            {
                _lastDetect = DateTimeOffset.UtcNow;
                LastDetectedCountryCode = code;
                _backendService.SetCountryCode(code);
            });
            return promise;
        }
 
        public string LastDetectedCountryCode { get; private set; }
 
#endregion
 
#region Internal implementation
 
        private const double TIMEOUT_BETWEEN_DETECT_S = 900d;
        private readonly BackendService _backendService;
        private DateTimeOffset _lastDetect = DateTimeOffset.MinValue;
 
#endregion
    }
}
