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

		public uint Id
		{
			get { return _vo.id; }
		}

		public string Name
		{
			get { return _vo.name; }
		}

		public string FullImage
		{
			get { return _vo.image; }
		}

		/// <summary>
		/// A character that only speaks in dialogues is not one to show on its own.
		/// </summary>
		public bool IsValid
		{
			get { return !_vo.only_for_dialogues; }
		}
	}
}
