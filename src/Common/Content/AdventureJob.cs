using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A timed game the content sync delivered.
	/// </summary>
	public sealed class AdventureJob
	{
		private readonly TimeGameVO _vo;

		public AdventureJob(TimeGameVO vo, int index)
		{
			_vo = vo;
			Index = index;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		/// <summary>
		/// Its zero-based position in the downloaded list.
		/// </summary>
		public readonly int Index;
	}
}
