/*
 * Parameterless Zenject signal, with a nested Trigger type that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class LoggedInSignal : Signal
	{
		public class Trigger : Signal.TriggerBase
		{
		}
	}
}
