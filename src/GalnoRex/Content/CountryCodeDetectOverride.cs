/*
 * Wraps a CountryDetector so that a manually set country code wins. While an override is set,
 * DetectCountry resolves it at once and LastDetectedCountryCode returns it; otherwise both defer
 * to the inner detector. Setting an override upper-cases it and passes it to the backend service,
 * while removing it only clears the field and leaves the backend with the code it was last given.
 */
using Melvevia;
using RSG;
using Zenject;
 
namespace GalnoRex.Content
{
    public class CountryCodeDetectOverride : ICountryDetector
    {
        private readonly BackendService _backendService;
        private readonly CountryDetector _countryDetector;
 
        [Inject]
        public CountryCodeDetectOverride(BackendService backendService, MelveviaSettings melveviaSettings)
        {
            _backendService = backendService;
            _melveviaSettings = melveviaSettings;
            // A private detector instance, so its 900-second cache is separate from any other
            // CountryDetector.
            _countryDetector = new CountryDetector(backendService);
        }
 
        public string LastDetectedCountryCode
        {
            get { return _countryCodeOverride ?? _countryDetector.LastDetectedCountryCode; }
        }
 
        public void SetCountryCodeOverride(string countryCode)
        {
            _countryCodeOverride = countryCode.ToUpperInvariant();
            _backendService.SetCountryCode(_countryCodeOverride);
        }
 
        public void RemoveCountryCodeOverride()
        {
            _countryCodeOverride = null;
        }
 
        private string _countryCodeOverride;
        private MelveviaSettings _melveviaSettings;
 
        public IPromise<string> DetectCountry()
        {
            return _countryCodeOverride != null
                ? Promise<string>.Resolved(_countryCodeOverride)
                : _countryDetector.DetectCountry();
        }
    }
}
