/*
 * Zenject signal carrying TimeGameStoppedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class TimeGameStoppedEventSignal : Signal<EventsResponseVO.Event.TimeGameStoppedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.TimeGameStoppedData>.TriggerBase
		{
		}
	}
}
