/*
 * Content item for an episode that carries a code, acr_code, and any number of alternative codes
 * beside the shared item fields.
 */
using System;

namespace GalnoRex.Content {
	public sealed class AcrEpisodeVO : IContentItemVO {

		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool common { get; set; }

		public bool locked { get; set; }

		public CountryFilter country_filter { get; set; }

		public string acr_code { get; set; }

		/// <summary>
		/// May be null if the source omits it, so check before enumerating.
		/// </summary>
		public string[] alternative_codes { get; set; }
	}
}
