/*
 * Game content item with a slug, plus Android and iOS download links and a country list.
 */
using System;

namespace GalnoRex.Content {
	public class GameVO : IContentItemVO {
		public uint id { get; set; }

		public string slug { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public string downloadLinkAndroid { get; set; }

		public string downloadLinkIos { get; set; }

		/// <summary>
		/// Kept apart from country_filter. IsAvailableForCountry reads only country_filter, not
		/// this array.
		/// </summary>
		public string[] availableInCountries { get; set; }
	}
}
