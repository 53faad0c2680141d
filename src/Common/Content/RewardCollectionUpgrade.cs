using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A reward collection upgrade the content sync delivered.
	/// </summary>
	public sealed class RewardCollectionUpgrade
	{
		private readonly RewardCollectionUpgradeVO _vo;

		public RewardCollectionUpgrade(RewardCollectionUpgradeVO vo)
		{
			_vo = vo;
		}
	}
}
