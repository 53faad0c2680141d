/*
 * Zenject signal carrying CreditsData, with a nested Trigger that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class CreditsEventSignal : Signal<EventsResponseVO.Event.CreditsData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.CreditsData>.TriggerBase
		{
		}
	}
}
