/*
 * Zenject signal carrying CommunityGameShortenedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class CommunityGameShortenedEventSignal : Signal<EventsResponseVO.Event.CommunityGameShortenedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.CommunityGameShortenedData>.TriggerBase
		{
		}
	}
}
