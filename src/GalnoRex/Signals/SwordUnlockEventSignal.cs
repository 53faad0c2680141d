/*
 * Zenject signal carrying SwordUnlockData, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class SwordUnlockEventSignal : Signal<EventsResponseVO.Event.SwordUnlockData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.SwordUnlockData>.TriggerBase
		{
		}
	}
}
