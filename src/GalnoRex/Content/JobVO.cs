/*
 * Job content item made of typed tasks, map location items, a quest giver id, rewards and a
 * minimum duration. Tasks refer to content, map locations and dialogues by id.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content {
	public class JobVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public string image { get; set; }

		public CountryFilter country_filter { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

		/// <summary>
		/// The task type parses from these lowercase member names. A value outside this list cannot
		/// map to a member.
		/// </summary>
		public enum JobTaskType {
			view_sword,
			read_character_bio,
			visit_map_location,
			explore_map_location,
			find_map_location_item,
			watch_vlog,
			watch_cyoa
		}
		/// <summary>
		/// One step of a job. Which id fields matter depends on type, and the task carries its own
		/// dialogue lines and position.
		/// </summary>
		public class Task {
			public JobTaskType type { get; set; }
			public string name { get; set; }
			public string hint { get; set; }
			public bool static_item { get; set; }
			public uint job_id { get; set; }
			public string job_task_icon { get; set; }
			public uint content_item_id { get; set; }
			/// <summary>
			/// This is a uint id, while JobMapLocationItem below stores its ids as int.
			/// </summary>
			public uint map_location_item { get; set; }
			public uint map_location_id { get; set; }
			public int position_x { get; set; }
			public int position_y { get; set; }
			public List<DialogueVO> dialogues { get; set; }
		}
		public List<Task> tasks { get; set; }

		public int minimumDuration { get; set; }

		/// <summary>
		/// Links a map location id to one of its item ids, both stored as int.
		/// </summary>
		public class JobMapLocationItem {
			public int map_location_id { get; set; }
			public int map_location_item_id { get; set; }
		}
		
		public List<JobMapLocationItem> jobMapLocationItems { get; set; }

		/// <summary>
		/// A character id, typed uint to match other content ids.
		/// </summary>
		public uint questGiver { get; set; }

		public List<RewardVO> rewards { get; set; }

		/// <summary>
		/// A flag kept apart from locked. Nothing here reads it.
		/// </summary>
		public bool available_in_tutorial { get; set; }
	}
}
