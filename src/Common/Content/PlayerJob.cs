using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A quest the content sync delivered.
	/// </summary>
	public sealed class PlayerJob
	{
		private readonly JobVO _vo;

		public PlayerJob(JobVO vo, int order)
		{
			_vo = vo;
			Order = order;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		/// <summary>
		/// Its zero-based position in the downloaded list.
		/// </summary>
		public readonly int Order;

		/// <summary>
		/// The quest offered during the tutorial.
		/// </summary>
		public bool IsTutorialJob
		{
			get { return _vo.available_in_tutorial; }
		}
	}
}
