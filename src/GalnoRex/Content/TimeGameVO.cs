/*
 * Timed game content item with a duration and a list of rewards.
 */
using System;
using System.Collections.Generic;

namespace GalnoRex.Content {
    public class TimeGameVO : IContentItemVO
    {
        public uint id { get; set; }

        public string name { get; set; }

        public string description { get; set; }

        public string image { get; set; }

		public bool locked { get; set; }

		public int? cool_down { get; set; }

		public DateTimeOffset? publish_start { get; set; }

        public CountryFilter country_filter { get; set; }

        public int duration { get; set; }

        public List<RewardVO> rewards { get; set; }
    }
}
