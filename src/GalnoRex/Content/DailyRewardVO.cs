/*
 * Daily reward content item whose slots each pair a slot number with one reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Assertions;

namespace GalnoRex.Content {
	public class DailyRewardVO : IContentItemVO {
		public uint id { get; set; }

		public string name { get; set; }

		public string description { get; set; }

		public object image { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }
		
		public DateTimeOffset? publish_start { get; set; }

		public CountryFilter country_filter { get; set; }

		/// <summary>
		/// The slot number is carried explicitly and is not implied by the slot's position in the
		/// list.
		/// </summary>
		public class Slot {
			public int slotNumber { get; set; }

			public RewardVO reward { get; set; }
		}
		public List<Slot> slots { get; set; }
	}
}
