/*
 * Sword content item with display, shop, sponsorship, origin and tagging data, plus related
 * content links.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content {
	public class SwordVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool common { get; set; }

		public bool locked { get; set; }

		public bool ad { get; set; }

		public string unlock_hint { get; set; }

		public bool shop { get; set; }

		public int price { get; set; }

		public List<RelatedVO> related { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool sponsored { get; set; }

		public List<string> tags { get; set; }

		public string shieldColor { get; set; }

		public string backgroundColor { get; set; }

		public string slug { get; set; }

		public string billboard_image { get; set; }

		/// <summary>
		/// Describes the sword's origin with a name, description and image.
		/// </summary>
		public class Origin
		{
			public string name { get; set; }
			public string description { get; set; }
			public string image { get; set; }
		}

		public Origin origin { get; set; }

		public string sponsor_name { get; set; }
		public string sponsor_description { get; set; }

		/// <summary>
		/// Both ends are nullable, and nothing here checks that the start comes before the end.
		/// </summary>
		public DateTimeOffset? sponsored_start { get; set; }
		public DateTimeOffset? sponsored_end { get; set; }
	}
}
