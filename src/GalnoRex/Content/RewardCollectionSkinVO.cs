/*
 * Skin content item for reward collections that holds a list of image sets.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content {
	public class RewardCollectionSkinVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		/// <summary>
		/// One image set: open and closed top images, a bottom image and a lock image.
		/// </summary>
		public class SkinImages {
		    public string top_closed_image { get; set; }
		    public string top_open_image { get; set; }
		    public string bottom_image { get; set; }
		    public string lock_image { get; set; }
		}
		public List<SkinImages> images { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		/// <summary>
		/// Starts images as an empty list so it is not null by default. A deserializer or caller
		/// can still assign null.
		/// </summary>
		public RewardCollectionSkinVO() {
			images = new List<SkinImages>();
		}
	}
}
