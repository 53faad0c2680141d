using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// An external game the content sync delivered.
	/// </summary>
	public sealed class Game
	{
		private readonly GameVO _vo;

		public Game(GameVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		public string Slug
		{
			get { return _vo.slug; }
		}
	}
}
