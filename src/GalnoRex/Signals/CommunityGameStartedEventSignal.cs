/*
 * Zenject signal carrying CommunityGameStartedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class CommunityGameStartedEventSignal : Signal<EventsResponseVO.Event.CommunityGameStartedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.CommunityGameStartedData>.TriggerBase
		{
		}
	}
}
