/*
 * Community game content item with an amount, completed count, optional start and end dates, and
 * two reward tables keyed by thresholds.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content {
	public class CommunityGameVO : IContentItemVO {
		public uint id {get; set;}

		public string name {get; set;}

		public string description {get; set;}

		/// <summary>
		/// Typed as object rather than string, so callers must check the runtime type before use.
		/// </summary>
		public object image {get; set;}

		public int? cool_down {get; set;}

		public DateTimeOffset? publish_start {get; set;}

		public bool locked {get; set;}

		public object unlock_hint {get; set;}

		public CountryFilter country_filter {get; set;}

		public int amount { get; set; }

		public DateTimeOffset? startDate { get; set; }

		public DateTimeOffset? endDate { get; set; }

		public int completed { get; set; }

		/// <summary>
		/// One reward tier: the threshold value paired with the rewards listed for it.
		/// </summary>
		public class RewardsInfo {
			public int threshold { get; set; }

			public List<Reward> rewards { get; set; }
		}
		/// <summary>
		/// Points and plays use the same tier shape and are held in separate lists.
		/// </summary>
		public List<RewardsInfo> rewardsPoints {get; set;}

		public List<RewardsInfo> rewardsPlays {get; set;}

		/// <summary>
		/// Its type is a string here, unlike RewardVO, which uses ContentType.
		/// </summary>
		public class Reward
		{
			public string type { get; set; }

			public int amount { get; set; }

			public uint id { get; set; }

			public int level { get; set; }

			public int upgrade_level { get; set; }
		}
	}
}
