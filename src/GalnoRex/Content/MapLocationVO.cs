/*
 * Map location content item with a landmark image placed by x,y coordinates and a list of tile
 * strings.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content {
	public class MapLocationVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool locked { get; set; }

		/// <summary>
		/// Typed as object here, while several other items use string, so check the runtime type
		/// before use.
		/// </summary>
		public object unlock_hint { get; set; }

		/// <summary>
		/// The image is positioned by integer x and y. Their unit and origin are not defined here.
		/// </summary>
		public class Landmark {
			public string image { get; set; }
			public int x { get; set; }
			public int y { get; set; }
		}

		public Landmark landmark { get; set; }

		public List<string> tiles { get; set; }

		public CountryFilter country_filter { get; set; }
	}
}
