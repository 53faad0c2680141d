/*
 * Map location item content item carrying the shared fields plus ad and common flags.
 */
using System;

namespace GalnoRex.Content {
	public class MapLocationItemVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public bool ad { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool common { get; set; }

		public bool locked { get; set; }

		public CountryFilter country_filter { get; set; }
	}
}
