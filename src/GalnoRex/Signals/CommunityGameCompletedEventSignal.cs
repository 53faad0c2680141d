/*
 * Zenject signal carrying CommunityGameCompletedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class CommunityGameCompletedEventSignal : Signal<EventsResponseVO.Event.CommunityGameCompletedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.CommunityGameCompletedData>.TriggerBase
		{
		}
	}
}
