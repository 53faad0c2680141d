/*
 * Holds one last_updated int as a public field, not a property.
 */
namespace GalnoRex.Content {
	public class SyncVO {
		public int last_updated;
	}
}
