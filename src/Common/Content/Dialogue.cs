/*
 * Wraps a DialogueVO as a dialogue line with speaker id, text and an optional tag, left null by
 * the one-argument constructor.
 */
using GalnoRex.Content;

namespace Common.Content
{
	public sealed class Dialogue
	{
		private readonly DialogueVO _vo;

		public Dialogue(DialogueVO dialogueVO, string tag)
		{
			_vo = dialogueVO;
			Tag = tag;
		}

		public Dialogue(DialogueVO dialogueVO)
		{
			_vo = dialogueVO;
		}

		public uint CharacterId
		{
			get { return _vo.characterId; }
		}

		public string Text
		{
			get { return _vo.message; }
		}

		public readonly string Tag;

		public bool Equals(Dialogue d)
		{
			// A null d throws here; two untagged lines can still be equal.
			return d.CharacterId == CharacterId && d.Tag == Tag && d.Text == Text;
		}
	}
}
