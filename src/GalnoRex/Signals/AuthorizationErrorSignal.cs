/*
 * Zenject signal carrying an ErrorResponseVO, with a nested Trigger that fires it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class AuthorizationErrorSignal : Signal<ErrorResponseVO>
	{
		public class Trigger : Signal<ErrorResponseVO>.TriggerBase
		{
		}
	}
}
