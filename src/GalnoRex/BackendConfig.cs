/*
 * Wraps a backend configuration value object and derives what callers read from it: a parsed app
 * version, a language list and per-country backend settings. The constructor runs in a fixed
 * order. It parses the version, turns an older market-only config into a single fallback country
 * entry, and then builds the language list. Country lookups go through a code-to-index map into
 * the config list, and unknown codes resolve to the "fallback" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalnoRex
{
    public sealed class BackendConfig
    {
        /// <summary>
        /// Key under which SetBackwardsCompatibleConfig registers the converted market config, and
        /// which GetCountryConfig uses for any code not listed.
        /// </summary>
        const string _fallbackCountryCode = "fallback";
        readonly BackendConfigVO _vo;
        private IEnumerable<LanguageOptionVO> _allLanguageOptions;

        public BackendConfig(BackendConfigVO vo)
        {
            _vo = vo;
            SetAppVersion();
            SetBackwardsCompatibleConfig();

            // When a default language is set, it is put in front of the app languages, so it comes
            // first when AppLanguages is enumerated. Without one, the app languages are used as
            // they are.
            _allLanguageOptions = _vo.default_app_language == null ? _vo.app_languages : new[] { _vo.default_app_language }.Concat(_vo.app_languages);
        }

        public Version AppVersion { get; private set; }
        public BackendConfigVO.Urls Urls { get { return _vo.url; } }
        public LanguageOptionVO DefaultLanguage { get { return _vo.default_app_language; } }
        public IEnumerable<LanguageOptionVO> AppLanguages { get { return _allLanguageOptions; } }

        void SetBackwardsCompatibleConfig()
        {
            // Converts only when markets exist and both the country map and the config list are
            // empty, so a config that already has countries is left alone. Only the first market
            // is used.
            if (_vo.markets != null && _vo.markets.Count > 0 && _vo.countries.Count == 0 && _vo.configs.Count == 0)
            {
                var market = _vo.markets[0];
                var countryConfig = new BackendConfigVO.CountryConfig
                {
                    host = market.host
                   ,access_key = market.access_key
                   ,access_secret = market.access_secret
                };

                // Index 0 points at the config just added, which is the only one in the list.
                _vo.countries.Add(_fallbackCountryCode, 0);
                _vo.configs.Add(countryConfig);
            }
        }

        void SetAppVersion()
        {
            // Starts from 1.0.0 so a missing or malformed app_version still leaves a usable value.
            // For example, "2.3.1" parses, while null or "abc" throws in the constructor and the
            // default stays.
            AppVersion = new Version(1, 0, 0);

            try
            {
                AppVersion = new Version(_vo.app_version);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarningFormat("AppVersion not found in remote backendconfig: {0} ", e.Message);
                // use default
            }
        }

        /// <summary>
        /// Get config for specific country code. Will use fallback country if no predefined config is found 
        /// </summary>
        public BackendConfigVO.CountryConfig GetCountryConfig(string countryCode)
        {
            if (!_vo.countries.ContainsKey(countryCode))
            {
                countryCode = _fallbackCountryCode;
            }

            // countries maps a code to a position in configs. For example, with "de" -> 1 and
            // "fallback" -> 0, a request for "fr" returns configs[0]. This needs a "fallback"
            // entry whenever a code is not listed.
            var countryConfigIndex = _vo.countries[countryCode];
            return _vo.configs[countryConfigIndex];
        }
    }
}
