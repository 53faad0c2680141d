/*
 * Zenject signal carrying JobStartedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class JobStartedEventSignal : Signal<EventsResponseVO.Event.JobStartedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.JobStartedData>.TriggerBase
		{
		}
	}
}
