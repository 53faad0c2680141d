/*
 * Zenject signal carrying two strings and a RestSharp IRestResponse; its Trigger fires it.
 */
using RestSharp;
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class NetworkErrorSignal : Signal<string, string, IRestResponse>
	{
		public class Trigger : Signal<string, string, IRestResponse>.TriggerBase
		{
		}
	}
}
