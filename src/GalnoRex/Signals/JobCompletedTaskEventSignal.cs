/*
 * Zenject signal carrying JobCompletedTaskData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class JobCompletedTaskEventSignal : Signal<EventsResponseVO.Event.JobCompletedTaskData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.JobCompletedTaskData>.TriggerBase
		{
		}
	}
}
