/*
 * Reward collection content item with shop fields, a level range and an optional skin id.
 */
using System;

namespace GalnoRex.Content {
	public class RewardCollectionVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public bool ad { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool shop { get; set; }

		public int price { get; set; }

		public CountryFilter country_filter { get; set; }

		/// <summary>
		/// Lower bound of the level range. Nothing here checks that it does not exceed
		/// maximum_level.
		/// </summary>
		public int minimum_level { get; set; }

		public int maximum_level { get; set; }

		/// <summary>
		/// Nullable skin id, so a collection with no skin holds null and not 0.
		/// </summary>
		public uint? skin { get; set; }
	}
}
