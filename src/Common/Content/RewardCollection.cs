using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A reward collection (chest) the content sync delivered.
	/// </summary>
	public sealed class RewardCollection
	{
		private readonly RewardCollectionVO _vo;

		public RewardCollection(RewardCollectionVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}
	}
}
