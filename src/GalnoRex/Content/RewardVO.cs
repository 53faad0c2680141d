/*
 * One reward entry: a ContentType, the content id, two levels and an amount.
 */
namespace GalnoRex.Content {
	public sealed class RewardVO {
		public ContentType type { get; set; }

		public uint id { get; set; }

		public int level { get; set; }

		public int upgrade_level { get; set; }

		public int amount { get; set; }
	}
}
