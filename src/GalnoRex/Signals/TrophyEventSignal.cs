/*
 * Zenject signal carrying TrophyData, with a nested Trigger that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class TrophyEventSignal : Signal<EventsResponseVO.Event.TrophyData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.TrophyData>.TriggerBase
		{
		}
	}
}
