/*
 * Zenject signal carrying TimeGameStartedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class TimeGameStartedEventSignal : Signal<EventsResponseVO.Event.TimeGameStartedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.TimeGameStartedData>.TriggerBase
		{
		}
	}
}
