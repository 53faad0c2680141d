using System;
using System.Linq;

namespace GalnoRex.Content {
	/// <summary>
	/// Country rule of a content item, read as a whitelist or blacklist of country codes.
	/// </summary>
	public sealed class CountryFilter {
		public CountryFilterType filter_type;
		public string[] filter_countries;

		public CountryFilter() {
			// Starts empty so Contains never sees a null array, unless deserialization sets the
			// field to null.
			filter_countries = new string[0];
		}

		public bool IsAvailableForCountry(string countryCode) {
			if (filter_type == CountryFilterType.none) { // No filter, always available.
				return true;
			}

			// Codes are compared ordinally and ignoring case, so "de" matches "DE".
			var containsCountry = filter_countries
									.Contains(countryCode, StringComparer.OrdinalIgnoreCase);

			var whitelisted = (filter_type == CountryFilterType.whitelist);

			// If whitelist and contains country -> Valid
			// If whitelist and doesn't contain country -> Invalid
			// If not whitelist (blacklist) and contains country -> Invalid
			// If not whitelist (blacklist) and doesn't contain country -> Valid
			return containsCountry == whitelisted;
		}
	}
}
