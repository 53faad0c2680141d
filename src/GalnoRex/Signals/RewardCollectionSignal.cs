/*
 * Declares two Zenject signals, one carrying RewardCollectionUpgradeData and one carrying
 * RewardCollectionData, each with its own nested Trigger for firing it.
 */
using Zenject;

namespace GalnoRex.Signals
{
	public sealed class RewardCollectionUpgradeSignal : Signal<EventsResponseVO.Event.RewardCollectionUpgradeData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.RewardCollectionUpgradeData>.TriggerBase
		{
		}
	}
	
	public sealed class RewardCollectionSignal : Signal<EventsResponseVO.Event.RewardCollectionData>
	{
		public class Trigger : Signal<EventsResponseVO.Event.RewardCollectionData>.TriggerBase
		{
		}
	}
}
