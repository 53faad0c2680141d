using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A reward collection skin the content sync delivered.
	/// </summary>
	public sealed class RewardCollectionSkin
	{
		private readonly RewardCollectionSkinVO _vo;

		public RewardCollectionSkin(RewardCollectionSkinVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}
	}
}
