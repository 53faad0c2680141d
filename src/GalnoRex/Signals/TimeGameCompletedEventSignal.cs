/*
 * Zenject signal carrying TimeGameCompletedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class TimeGameCompletedEventSignal : Signal<EventsResponseVO.Event.TimeGameCompletedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.TimeGameCompletedData>.TriggerBase
		{
		}
	}
}
