using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// An achievement the content sync delivered.
	/// </summary>
	public sealed class Achievement
	{
		private readonly AchievementVO _vo;

		public Achievement(AchievementVO vo)
		{
			_vo = vo;
		}
	}
}
