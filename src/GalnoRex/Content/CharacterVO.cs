/*
 * Character content item. Beyond the shared fields it holds display texts, alignment, unlock hint,
 * several image URLs, a list of polaroid images and links to related content.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content {
    public class CharacterVO : IContentItemVO
    {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool locked { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool featured { get; set; }

		/// <summary>
		/// A flag kept apart from locked and featured. Nothing here reads it.
		/// </summary>
		public bool only_for_dialogues { get; set; }

		public string full_description { get; set; }

		public string alignment { get; set; }

		public string quote { get; set; }

		public string unlock_hint { get; set; }

		public string keywords { get; set; }

		public string alignment_image { get; set; }

		public string vlog_image { get; set; }

		public string locked_icon { get; set; }

		public string unlocked_icon { get; set; }

		/// <summary>
		/// Wraps a single image URL, so polaroids deserialize from a list of objects and not from
		/// plain strings.
		/// </summary>
		public class Polaroid {
		    public string url { get; set; }
		}
		public List<Polaroid> polaroids { get; set; }

		/// <summary>
		/// Each entry pairs an id with a free-text type string, not a ContentType value.
		/// </summary>
		public List<RelatedVO> related { get; set; }
    }
}
