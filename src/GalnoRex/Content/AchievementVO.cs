/*
 * Achievement content item carrying the shared IContentItemVO fields plus a sword id, an earn
 * method and separate locked and unlocked images.
 */
using System;

namespace GalnoRex.Content {
	public sealed class AchievementVO : IContentItemVO {

		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public uint sword_id { get; set; }

		/// <summary>
		/// Groups the earn type string with the game and episode ids it refers to.
		/// </summary>
		public class EarnMethod
		{
			public string type { get; set; }
			public uint game_id { get; set; }
			public uint episode_id { get; set; }
		}
		public EarnMethod earn_method { get; set; }

		public string image { get; set; }

		public string lockedImage { get; set; }
	}
}
