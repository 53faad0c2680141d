/*
 * Wraps a DailyRewardVO as a content item, exposing its id, locked flag and slot list straight
 * from the stored object.
 */
using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
	public class DailyReward : IContentItem
	{
		private readonly DailyRewardVO _vo;

		public DailyReward(DailyRewardVO vo)
		{
			_vo = vo;
		}

		public uint Id
		{
			get { return _vo.id; }
		}

		public bool Locked
		{
			get { return _vo.locked; }
		}

		public List<DailyRewardVO.Slot> Slots
		{
			get { return _vo.slots; }
		}
	}
}
