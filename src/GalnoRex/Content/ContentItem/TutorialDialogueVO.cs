/*
 * Tutorial content item that groups a tag with an ordered list of dialogue lines, plus the shared
 * item fields.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content.ContentItem {
	public class TutorialDialogueVO : IContentItemVO {
		public string tag {get; set;}
		
		/// <summary>
		/// Each entry pairs a character id with one message.
		/// </summary>
		public List<DialogueVO> dialogues { get; set; }

		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }
	}
}
