/*
 * Zenject signal carrying DailyRewardData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class DailyRewardEventSignal : Signal<EventsResponseVO.Event.DailyRewardData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.DailyRewardData>.TriggerBase
		{
		}
	}
}
