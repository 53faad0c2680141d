/*
 * Zenject signal carrying an ErrorResponseVO, a string and a RestSharp IRestResponse; its Trigger
 * fires it.
 */
using RestSharp;
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class BackendErrorSignal : Signal<ErrorResponseVO, string, IRestResponse>
	{
		public class Trigger : Signal<ErrorResponseVO, string, IRestResponse>.TriggerBase
		{
		}
	}
}
