using System.Collections.Generic;
using GalnoRex.Content;
using GalnoRex.Content.ContentItem;

namespace Common.Content
{
	/// <summary>
	/// A tutorial dialogue set the content sync delivered, chosen by its tag.
	/// </summary>
	public sealed class TutorialDialogue
	{
		private readonly TutorialDialogueVO _vo;

		public TutorialDialogue(TutorialDialogueVO vo)
		{
			_vo = vo;
		}

		public string Tag
		{
			get { return _vo.tag; }
		}

		public IEnumerable<DialogueVO> Dialogues
		{
			get { return _vo.dialogues; }
		}
	}
}
