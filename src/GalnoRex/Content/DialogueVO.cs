/*
 * Single dialogue line: a speaker character id and its message.
 */
namespace GalnoRex.Content {
	public class DialogueVO {
		public uint characterId { get; set; }
		public string message { get; set; }
	}
}
