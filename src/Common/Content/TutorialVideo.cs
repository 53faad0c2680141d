using GalnoRex.Content.ContentItem;

namespace Common.Content
{
	/// <summary>
	/// A tutorial clip the content sync delivered, found by its name.
	/// </summary>
	public sealed class TutorialVideo
	{
		private readonly TutorialVideoVO _vo;

		public TutorialVideo(TutorialVideoVO vo)
		{
			_vo = vo;
		}

		public string Name
		{
			get { return _vo.name; }
		}
	}
}
