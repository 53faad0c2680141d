/*
 * Zenject signal carrying BigDailyRewardData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class BigDailyRewardEventSignal : Signal<EventsResponseVO.Event.BigDailyRewardData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.BigDailyRewardData>.TriggerBase
		{
		}
	}
}
