/*
 * Reference to other content as an id and a free-text type string.
 */
namespace GalnoRex.Content {
	public class RelatedVO {
		public uint id { get; set; }

		public string type { get; set; }
	}
}
