/*
 * Upgrade content item with shop and price fields and a level number.
 */
using System;

namespace GalnoRex.Content {
	public class RewardCollectionUpgradeVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public bool ad { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool common { get; set; }

		public bool locked { get; set; }

		public bool shop { get; set; }

		public int price { get; set; }

		public CountryFilter country_filter { get; set; }

		/// <summary>
		/// A plain int with no range enforced here.
		/// </summary>
		public int level { get; set; }
	}
}
