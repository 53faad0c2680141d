/*
 * Editor-created settings asset holding the service URL, a default language code and per-country
 * settings. Its lookups pick a country entry by country code or by language identifier, and fall
 * back to the default country settings when none matches.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Melvevia
{
    [CreateAssetMenu]
    public class MelveviaSettings : ScriptableObject
    {
        [UrlField]
        [SerializeField]
        private string _melveviaUrl;

        [SerializeField]
        private MelveviaCountrySettings _defaultCountrySettings;
        [SerializeField]
        private MelveviaCountrySettings[] _countrySettings;

        [SerializeField]
        private string _defaultLanguageCode = "en";

        public string MelveviaUrl { get { return _melveviaUrl; } }
        public string DefaultLanguageCode { get { return _defaultLanguageCode; } }

        /// <summary>
        /// The legal and FAQ links always come from the default country settings, never from a
        /// country-specific entry.
        /// </summary>
        public string TermsOfUseUrl { get { return _defaultCountrySettings.TermsOfUseUrl; } }
        public string PrivacyUrl { get { return _defaultCountrySettings.PrivacyUrl; } }
        public string FaqUrl { get { return _defaultCountrySettings.FaqUrl; } }

        public MelveviaCountrySettings GetSettingsForCountry(string countryCode)
        {
            Debug.Log(countryCode);

            MelveviaCountrySettings result = _countrySettings.FirstOrDefault(s => s.AppliesForCountry(countryCode));

            return result == null ? _defaultCountrySettings : result;
        }

        public MelveviaCountrySettings GetSettingsForLanguage(string preferredLanguageIdentifier)
        {
            // Hyphens become underscores, so "de-AT" is matched as "de_AT". If no entry applies,
            // the first two characters, "de", are tried next, and then the default is used. An
            // identifier shorter than two characters throws from Substring when the exact match
            // fails.
            preferredLanguageIdentifier = preferredLanguageIdentifier.Replace("-", "_");

            Debug.Log(preferredLanguageIdentifier);

            MelveviaCountrySettings result = _countrySettings.FirstOrDefault(s => s.AppliesForLanguage(preferredLanguageIdentifier));

            if (result == null)
            {
                var language = preferredLanguageIdentifier.Substring(0, 2);
                result = _countrySettings.FirstOrDefault(s => s.AppliesForLanguage(language));
            }

            return result == null ? _defaultCountrySettings : result;
        }
    }
}
