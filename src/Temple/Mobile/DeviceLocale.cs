using System.Globalization;

namespace Temple.Mobile
{
    /// <summary>
    /// The device's language and region settings, read from the machine's culture; a machine with no
    /// culture set reads as en-US, as a device does out of the box.
    /// </summary>
    public static class DeviceLocale
    {
        private static CultureInfo Culture
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                return string.IsNullOrEmpty(culture.Name) ? new CultureInfo("en-US") : culture;
            }
        }

        /// <summary>
        /// The preferred language with its region, e.g. "pt-BR".
        /// </summary>
        public static string GetPreferredLanguageIdentifier()
        {
            return Culture.Name;
        }

        /// <summary>
        /// The two-letter language code, e.g. "pt".
        /// </summary>
        public static string GetLanguageCode()
        {
            return Culture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// The locale of the device's region settings, e.g. "en-AU".
        /// </summary>
        public static string GetLocaleIdentifier()
        {
            return Culture.Name;
        }

        /// <summary>
        /// The two-letter region code, e.g. "BR".
        /// </summary>
        public static string GetCountryCode()
        {
            return new RegionInfo(Culture.Name).TwoLetterISORegionName;
        }
    }
}
