using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A character video (vlog) the content sync delivered.
	/// </summary>
	public sealed class VlogVideo
	{
		private readonly CharacterVideoVO _vo;

		public VlogVideo(CharacterVideoVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}
	}
}
