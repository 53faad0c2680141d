/*
 * Zenject signal carrying a uint and an int, with a nested Trigger that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class CooldownErrorSignal : Signal<uint, int>
	{
		public class Trigger : Signal<uint, int>.TriggerBase
		{
		}
	}
}
