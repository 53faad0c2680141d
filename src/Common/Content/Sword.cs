using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A sword the content sync delivered.
	/// </summary>
	public sealed class Sword : IContentItem
	{
		private readonly SwordVO _vo;

		public Sword(SwordVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		public bool Locked
		{
			get { return _vo.locked; }
		}
	}
}
