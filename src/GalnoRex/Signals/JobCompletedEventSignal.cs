/*
 * Zenject signal carrying JobCompletedData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class JobCompletedEventSignal : Signal<EventsResponseVO.Event.JobCompletedData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.JobCompletedData>.TriggerBase
		{
		}
	}
}
