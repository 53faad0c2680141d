/*
 * Zenject signal carrying AchievementData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class AchievementEventSignal : Signal<EventsResponseVO.Event.AchievementData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.AchievementData>.TriggerBase
		{
		}
	}
}
