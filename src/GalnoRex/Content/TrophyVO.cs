/*
 * Trophy content item with a type, count and level, and id lists of swords, characters and map
 * locations, plus tags.
 */
using System;
using System.Collections.Generic;
using GalnoRex.Content.ContentItem;

namespace GalnoRex.Content {
	public class TrophyVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string unlock_hint { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public string image { get; set; }

		public TrophyType type { get; set; }

		public int count { get; set; }

		public int level { get; set; }

		/// <summary>
		/// Sword ids as uint. The character and map location lists below follow the same pattern.
		/// </summary>
		public List<uint> swords { get; set; }

		public List<uint> characters { get; set; }
		
		public List<uint> mapLocations { get; set; }
		
		public List<string> tags { get; set; }
	    
	}
}
