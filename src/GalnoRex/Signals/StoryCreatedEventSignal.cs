/*
 * Zenject signal carrying StoryCombinationData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class StoryCreatedEventSignal : Signal<EventsResponseVO.Event.StoryCombinationData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.StoryCombinationData>.TriggerBase
		{
		}
	}
}
