/*
 * Video content item with ad and localization flags, a translation uuid, a video URL and an
 * optional featured character id.
 */
using GalnoRex.Content.ContentItem;
using System;

namespace GalnoRex.Content {
    public class CharacterVideoVO : IContentItemVO
    {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public bool ad { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		public bool locked { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool localized { get; set; }

		public string translation_uuid { get; set; }

		public string url { get; set; }

		/// <summary>
		/// Nullable, so a video with no featured character holds null and not 0.
		/// </summary>
		public uint? featuredCharacter { get; set; }
    }
}
