/*
 * Holds one editor-created asset of regional settings: whether parental permission is required, a
 * set of legal and help URLs, and the country and language codes these settings cover. Callers
 * test a player's codes with AppliesForCountry or AppliesForLanguage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Melvevia
{
    [CreateAssetMenu]
    public class MelveviaCountrySettings : ScriptableObject
    {
        [SerializeField]
        private bool _requiresParentalPermission = false;

        #region Legal Doc URLs

        [Header("Legal")]
        [SerializeField, UrlField]
        private string _termsOfUseUrl;
        [SerializeField, UrlField]
        private string _privacyUrl;
        [SerializeField, UrlField]
        private string _faqUrl;
        [SerializeField, UrlField]
        private string _analyticsUrl;
        [SerializeField, UrlField]
        private string _adsUrl;
        #endregion

        #region Properties
        public string TermsOfUseUrl { get { return _termsOfUseUrl; } }
        public string PrivacyUrl { get { return _privacyUrl; } }
        public string FaqUrl { get { return _faqUrl; } }
        public string AnalyticsUrl { get { return _analyticsUrl; } }
        public string AdsUrl { get { return _adsUrl; } }
        #endregion

        /// <summary>
        /// This list stays serialized but is hidden in the inspector. Country matching is exact and
        /// case-sensitive, so "us" does not match a stored "US".
        /// </summary>
        [Header("Countries"), SerializeField, HideInInspector]
        private List<string> _countryCodes = new List<string>();

        [Header("Languages"), SerializeField]
        private List<string> _languageCodes = new List<string>();

        public bool AppliesForCountry(string countryCode)
        {
            return _countryCodes.Contains(countryCode);
        }

        public bool AppliesForLanguage(string languageCode)
        {
            // Language matching ignores case, so "EN-us" matches a stored "en-US". A matching
            // entry that is empty or null still returns false.
            var matchingCode = _languageCodes.FirstOrDefault(s => string.Equals(s, languageCode, System.StringComparison.OrdinalIgnoreCase));
            return !string.IsNullOrEmpty(matchingCode);
        }

        #region Properties

        public bool RequiresParentalPermission { get { return _requiresParentalPermission; } }

        #endregion

    }
}
