using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A trophy the content sync delivered.
	/// </summary>
	public sealed class Trophy
	{
		private readonly TrophyVO _vo;

		public Trophy(TrophyVO vo)
		{
			_vo = vo;
		}
	}
}
