using UnityEngine;
using Zenject;

namespace Miteza.Analytics
{
	[CreateAssetMenu(fileName = "AnalyticsSignalsInstaller", menuName = "Installers/AnalyticsSignalsInstaller")]
	public class AnalyticsSignalsInstaller : ScriptableObjectInstaller
	{	

		/// <summary>
		/// Every signal must be bound together with its trigger, or injecting that trigger fails.
		/// </summary>
		public override void InstallBindings()
		{	
			// Interaction tracking - SP-17
			// This signal is sent when a user interacts with the application.
			Container.BindSignal<InteractionSignal>();
		 	Container.BindTrigger<InteractionSignal.Trigger>();
			
			// Game State tracking - This signal is sent when the application changes visual modes. 
			Container.BindSignal<AppPageSignal>();
			Container.BindTrigger<AppPageSignal.Trigger>();

			// Overarting dictionary page tracking 
			// I am assuming that this signal is used when the user has extra info.
			// Client wants to map the dictionary items to its game dictionary key names
			Container.BindSignal<AppDictSignal>();
			Container.BindTrigger<AppDictSignal.Trigger>();

			// SwordDetailsSignal
			Container.BindSignal<SwordDetailSignal>();
			Container.BindTrigger<SwordDetailSignal.Trigger>();

			// SwordUpgraded
			Container.BindSignal<SwordUpgradeSignal>();
			Container.BindTrigger<SwordUpgradeSignal.Trigger>();

			// SwordCollect 
			Container.BindSignal<SwordCollectSignal>();
			Container.BindTrigger<SwordCollectSignal.Trigger>();

			// Quest Dialogue
			Container.BindSignal<QuestDialogueSignal>();
			Container.BindTrigger<QuestDialogueSignal.Trigger>();
		}
	}
}
