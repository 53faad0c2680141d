/*
 * Zenject signal carrying JobStoppedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class JobStoppedEventSignal : Signal<EventsResponseVO.Event.JobStoppedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.JobStoppedData>.TriggerBase
		{
		}
	}
}
