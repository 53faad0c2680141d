/*
 * Registers event signals with the Zenject container from a ScriptableObject asset. Each signal is
 * bound together with its nested Trigger, so code can both subscribe to the signal and fire it.
 * Every signal bound here carries one of the nested EventsResponseVO.Event data classes; the
 * login, logout and error signals are not bound in this installer.
 */
using GalnoRex.Signals;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "EventResponseSignalsInstaller", menuName = "Installers/EventResponseSignalsInstaller")]
public class EventResponseSignalsInstaller : ScriptableObjectInstaller
{
	/// <summary>
	/// Bindings come in pairs of BindSignal and BindTrigger, so a new event signal needs both
	/// lines; a class that injects an unbound signal or trigger cannot be resolved by the
	/// container. Both signal classes declared in RewardCollectionSignal.cs are bound here, each
	/// with its own Trigger.
	/// </summary>
	public override void InstallBindings()
	{
		Container.BindSignal<CreditsEventSignal>();
		Container.BindTrigger<CreditsEventSignal.Trigger>();
		
		Container.BindSignal<RewardCollectionUpgradeSignal>();
		Container.BindTrigger<RewardCollectionUpgradeSignal.Trigger>();
		
		Container.BindSignal<RewardCollectionSignal>();
		Container.BindTrigger<RewardCollectionSignal.Trigger>();
		
		Container.BindSignal<CommunityGameCompletedEventSignal>();
		Container.BindTrigger<CommunityGameCompletedEventSignal.Trigger>();
		
		Container.BindSignal<CommunityGameShortenedEventSignal>();
		Container.BindTrigger<CommunityGameShortenedEventSignal.Trigger>();
		
		Container.BindSignal<CommunityGameStartedEventSignal>();
		Container.BindTrigger<CommunityGameStartedEventSignal.Trigger>();
		
		Container.BindSignal<ContentItemUnlockEventSignal>();
		Container.BindTrigger<ContentItemUnlockEventSignal.Trigger>();
		
		Container.BindSignal<SwordUnlockEventSignal>();
		Container.BindTrigger<SwordUnlockEventSignal.Trigger>();
		
		Container.BindSignal<DailyRewardEventSignal>();
		Container.BindTrigger<DailyRewardEventSignal.Trigger>();
		
		Container.BindSignal<BigDailyRewardEventSignal>();
		Container.BindTrigger<BigDailyRewardEventSignal.Trigger>();
		
		Container.BindSignal<JobCompletedEventSignal>();
		Container.BindTrigger<JobCompletedEventSignal.Trigger>();
		
		Container.BindSignal<JobCompletedTaskEventSignal>();
		Container.BindTrigger<JobCompletedTaskEventSignal.Trigger>();
		
		Container.BindSignal<JobStartedEventSignal>();
		Container.BindTrigger<JobStartedEventSignal.Trigger>();
		
		Container.BindSignal<JobStoppedEventSignal>();
		Container.BindTrigger<JobStoppedEventSignal.Trigger>();
		
		Container.BindSignal<TimeGameCompletedEventSignal>();
		Container.BindTrigger<TimeGameCompletedEventSignal.Trigger>();
		
		Container.BindSignal<TimeGameShortenedEventSignal>();
		Container.BindTrigger<TimeGameShortenedEventSignal.Trigger>();
		
		Container.BindSignal<TimeGameStartedEventSignal>();
		Container.BindTrigger<TimeGameStartedEventSignal.Trigger>();
		
		Container.BindSignal<TimeGameStoppedEventSignal>();
		Container.BindTrigger<TimeGameStoppedEventSignal.Trigger>();

		Container.BindSignal<TrophyEventSignal>();
		Container.BindTrigger<TrophyEventSignal.Trigger>();

		Container.BindSignal<AchievementEventSignal>();
		Container.BindTrigger<AchievementEventSignal.Trigger>();

		// StoryCreatedEventSignal carries StoryCombinationData, the one pairing whose payload name
		// differs from its signal name.
		Container.BindSignal<StoryCreatedEventSignal>();
		Container.BindTrigger<StoryCreatedEventSignal.Trigger>();
	}
}
