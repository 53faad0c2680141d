/*
 * Video content item whose video is a list of parts, each a plain video or a set of choices keyed
 * by sword id, plus season and episode numbers and reward combinations.
 */
using System;
using System.Collections.Generic;
using GalnoRex.Content.ContentItem;

namespace GalnoRex.Content {
	public class VideoVO : IContentItemVO {
		/// <summary>
		/// none is the zero value, so a part with no type set reads as none.
		/// </summary>
		public enum VideoType {
			none,
			video,
			choice
		}

		/// <summary>
		/// Maps a sword id to the video URL for that choice.
		/// </summary>
		public class Choice {
			public uint sword_id { get; set; }
			public string videoUrl { get; set; }
		}

		/// <summary>
		/// A part uses videoUrl or choices depending on its type. Both are plain properties, and
		/// neither is checked against the type.
		/// </summary>
		public class Part {
			public VideoType type { get; set; }

			public string videoUrl { get; set; }

			public List<Choice> choices { get; set; }
		}

		/// <summary>
		/// Pairs a combination string with the rewards listed for it. The string's format is not
		/// defined here.
		/// </summary>
		public class RewardCombination {
			public string combination { get; set; }
			public List<RewardVO> rewards { get; set; }
		}

		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public bool ad { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool locked { get; set; }

		public string unlock_hint { get; set; }

		public CountryFilter country_filter { get; set; }

		public List<Part> parts { get; set; }

		public int season { get; set; }

		public int episode { get; set; }

		public List<RewardCombination> rewards_combinations { get; set; }
	}
}
