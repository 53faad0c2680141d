using System;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A community game the content sync delivered; it runs between its start and end dates.
	/// </summary>
	public sealed class CommunityGame
	{
		private readonly CommunityGameVO _vo;

		public CommunityGame(CommunityGameVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		public DateTimeOffset? StartDate
		{
			get { return _vo.startDate; }
		}

		public DateTimeOffset? EndDate
		{
			get { return _vo.endDate; }
		}
	}
}
