/*
 * Zenject signal carrying ContentItemUnlockData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class ContentItemUnlockEventSignal : Signal<EventsResponseVO.Event.ContentItemUnlockData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.ContentItemUnlockData>.TriggerBase
		{
		}
	}
}
