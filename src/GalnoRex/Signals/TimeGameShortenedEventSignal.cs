/*
 * Zenject signal carrying TimeGameShortenedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class TimeGameShortenedEventSignal : Signal<EventsResponseVO.Event.TimeGameShortenedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.TimeGameShortenedData>.TriggerBase
		{
		}
	}
}
