/*
 * Tutorial content item that holds a name and a video string beside the shared item fields.
 */
using GalnoRex.Content.ContentItem;
using System;using System.Collections.Generic;

namespace GalnoRex.Content.ContentItem {
	public class TutorialVideoVO : IContentItemVO {
		public string name { get; set; }
		/// <summary>
		/// A plain string with no URI parsing. Its format is whatever the source provides.
		/// </summary>
		public string video { get; set; }

		public uint id { get; set; }

		public string description { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public CountryFilter country_filter { get; set; }

		public DateTimeOffset? publish_start { get; set; }
	}
}
