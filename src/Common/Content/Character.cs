using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A character the content sync delivered.
	/// </summary>
	public sealed class Character
	{
		private readonly CharacterVO _vo;

		public Character(CharacterVO vo)
		{
			_vo = vo;
		}
	}
}
