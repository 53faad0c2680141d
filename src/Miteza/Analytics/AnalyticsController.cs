/*
 * Turns app signals into ADBMobile state and action calls. The constructor subscribes one handler
 * to each signal. Each handler builds a new context dictionary, usually through
 * GetSectionDictionary starting from a copy of _defaultDictionary, merges in the caller's data and
 * passes the result to TrackState for page views or TrackAction for interactions. Those two
 * methods add orientation and event flags and skip the SDK call when running in the editor. Sword
 * signals go through HandleSwordSignal, which leaves out the hierarchy entry and the interaction
 * flag.
 */
using System.Collections.Generic;
using UnityEngine;
using CalvaVan.Utils;
using Zenject;
using Miteza.Analytics;

namespace Miteza.Analytics
{
    public sealed class AnalyticsController
    {

		#region Fields

		private readonly Common.User.PlayerController _playerController;
		private readonly Common.Signals.AppDidInitializeSignal _appDidInitializeSignal;
		private readonly InteractionSignal _interactionSignal;
		private readonly AppPageSignal _appPageSignal;
		private readonly AppDictSignal _appDictSignal;
		private readonly SwordDetailSignal _swordDetailSignal;
		private readonly SwordUpgradeSignal _swordUpgradeSignal;
		private readonly SwordCollectSignal _swordCollectSignal;
		private readonly Common.Repositories.SwordRepository _swordRepository;
		private readonly QuestDialogueSignal _dialogueSignal;
		

		private const string ADOBE_SDK_VERSION = "4.10.0";

		/// <summary>
		/// Holds the state name from the latest TrackState call; it is written there and read back
		/// as that call's page value.
		/// </summary>
		private string _currentPage;
		/// <summary>
		/// These are the base keys for every event. Each event copies them into a new dictionary,
		/// so adding keys to the copy never changes this shared one. The version and device values
		/// are read once, when the controller is created.
		/// </summary>
		private Dictionary<string, object> _defaultDictionary = new Dictionary<string, object>()
		{
			{ "app_name", "app:surely_you_quest" },
			{ "sdkversion", ADOBE_SDK_VERSION + ":" + Application.version },
			{ "device_id", SystemInfo.deviceUniqueIdentifier },
			{ "business_unit", "ctn" },
			{ "broadcast_franchise", "mighty magiswords" },
			{ "content_type", "adbp:none" }
		};

		#endregion

		#region Constructors

		[Inject]
		public AnalyticsController(
			Common.User.PlayerController playerController,
			Common.Signals.AppDidInitializeSignal appDidInitializeSignal,
			InteractionSignal interactionSignal,
			AppPageSignal appPageSignal,
			AppDictSignal appDictSignal,
			SwordDetailSignal swordDetailSignal,
			SwordUpgradeSignal swordUpgradeSignal,
			SwordCollectSignal swordCollectSignal,
			Common.Repositories.SwordRepository swordRepository,
			QuestDialogueSignal dialogueSignal)
		{
			_playerController = playerController;
			_appDidInitializeSignal = appDidInitializeSignal;
			_interactionSignal = interactionSignal;
			_appPageSignal = appPageSignal;
			_appDictSignal = appDictSignal;
			_swordDetailSignal = swordDetailSignal;
			_swordUpgradeSignal = swordUpgradeSignal;
			_swordCollectSignal = swordCollectSignal;
			_swordRepository = swordRepository;
			_dialogueSignal = dialogueSignal;

			// Handlers are attached in the constructor, so signals fired before the controller
			// exists reach no handler.
			_interactionSignal.Event += HandleInteractionSignal;
			_appPageSignal.Event += HandleAppPageSignal;
			_appDictSignal.Event += HandleDictionaryPageSignal;
			_swordDetailSignal.Event += HandleSwordDetailSignal;
			_swordUpgradeSignal.Event += HandleSwordUpgradedSignal;
			_swordCollectSignal.Event += HandleSwordCollectSignal;
			_dialogueSignal.Event += HandleDialogueSignal;
		}

		#endregion

		#region Event handling

		void HandleDialogueSignal ()
		{

			// The dialogue signal carries no arguments, so the page is fixed and content_type is
			// the label of none, which is "adbp:none".
			var defaultDictionary = new Dictionary<string, object>()
			{
				{"page", "ctn:surely_you_quest:game"},
				{"content_type", AnalyticsContentType.none.ToLabel()}
			};

			var contextDataVariable = GetSectionDictionary(AnalyticsSection.quest);
			contextDataVariable.Merge(defaultDictionary);
			TrackAction("ctn:surely_you_quest:game", contextDataVariable, true);
		}

		void HandleInteractionSignal(string action, AnalyticsSection section, Dictionary<string, object> extraInfo)
		{
			var contextDataVariable = GetSectionDictionary(section);
			contextDataVariable.Merge(extraInfo);
			// Add throws if the dictionary already holds an "interaction" key, which could happen
			// if extraInfo brought one in. TrackAction then adds "orientation" and
			// "event_interaction" the same way.
			contextDataVariable.Add("interaction", action);

			TrackAction (action, contextDataVariable, true);
		}

		void HandleAppPageSignal(string state, AnalyticsSection section, AnalyticsSubSection subsection)
		{
			// TrackState adds "event_pageview", "page" and "orientation" with Add, so none of
			// these keys may already be in the dictionary.
			var contextDataVariable = GetSectionDictionary (section, subsection);
			TrackState(state, contextDataVariable);
		}

		void HandleDictionaryPageSignal(string state, AnalyticsSection section, AnalyticsSubSection subsection, Dictionary<string, object> extraInfo)
		{
			var contextDataVariable = GetSectionDictionary (section, subsection);
			// If the merged extraInfo brings in any of the keys TrackState adds, the later Add
			// throws.
			contextDataVariable.Merge (extraInfo);

			TrackState(state, contextDataVariable);
		}

		void HandleSwordDetailSignal(SyradexSword.Sword sword, string page)
		{
			// A null sword or player controller drops the event without tracking it.
			if(sword == null || _playerController == null)
				return;

			// The name is read from the repository by slug, because the signal carries a
			// SyradexSword.Sword and not the content sword.
			var data = _swordRepository.GetSwordBySlug(sword.Slug);

			// A slug that is not in the repository sends no event.
			if (data != null)
			{
				var defaultDictionary = new Dictionary<string, object>(_defaultDictionary);
				defaultDictionary.Add ("page", page);
				defaultDictionary.Add ("sword_name", data.Name);
				defaultDictionary.Add ("event_pageview", "1");
				HandleSwordSignal ("ctn:surely_you_quest:sword detail", AnalyticsSection.swords, defaultDictionary);
			}
		}

		void HandleSwordUpgradedSignal(Common.Content.Sword sword, string page)
		{
			if(sword == null || _playerController == null)
				return;

			var defaultDictionary = new Dictionary<string, object >(_defaultDictionary);
			defaultDictionary.Add ("page", page);
			defaultDictionary.Add ("sword_name", sword.Name);
			defaultDictionary.Add ("event_sword_upgraded", "1");
			// Formats the level with two decimals, so level 3 becomes "3.00".
			defaultDictionary.Add ("sword_level", _playerController.GetLevelOfSword(sword.Id).ToString("F2"));

			HandleSwordSignal ("surely_you_quest:click:sword:upgrade", AnalyticsSection.swords, defaultDictionary);
		}

		void HandleSwordCollectSignal(Common.Content.Sword sword, string page)
		{
			if(sword == null || _playerController == null)
				return;

			var defaultDictionary = new Dictionary<string, object >(_defaultDictionary);
			defaultDictionary.Add ("page", page);
			defaultDictionary.Add ("sword_name", sword.Name);
			defaultDictionary.Add ("sword_level", _playerController.GetLevelOfSword(sword.Id).ToString("F2"));
			defaultDictionary.Add ("event_sword_collected", "1");

			HandleSwordSignal ("surely_you_quest:click:sword:collect", AnalyticsSection.swords, defaultDictionary);
		}

		void HandleSwordSignal(string action, AnalyticsSection section, Dictionary<string, object> extraInfo)
		{
			// With hierachy false there is no "hierachy" key, and with the flag false there is no
			// "event_interaction". Sword events mark themselves with their own event key instead.
			var contextDataVariable = GetSectionDictionary(section, hierachy: false);
			contextDataVariable.Merge(extraInfo);
			TrackAction(action, contextDataVariable, false);
		}

		Dictionary<string, object> GetSwordDict (Common.Content.Sword sword)
		{
			var dict = new Dictionary<string, object>()
			{
				{"sword_name", sword.Name}
			};

			return dict;
		}

		Dictionary<string, object> GetSectionDictionary(
			AnalyticsSection section,
			AnalyticsSubSection subsection = AnalyticsSubSection.none,
			bool hierachy = true)
		{
			// Copies the defaults, so each call returns its own dictionary that the caller may add
			// to.
			var contextDataVariable = new Dictionary<string, object>(_defaultDictionary);
			
			/*
             * As per documentation: ADBMobile.TrackState pageName contains the hier1 information for aggregate reporting. 
             * ContextData should contain the hier2 and hier3 information to further break down the hier1 data. 
             * For example, if hier1 value is Game Screen then hier2 should be Stage 1. 
             * */

			if (section != AnalyticsSection.none) 
			{
				// The section key is left out when the section is none.
				contextDataVariable.Add("section", section.ToString ());
			}

			if (subsection != AnalyticsSubSection.none) 
			{
				// ToLabel turns underscores in the subsection name into spaces.
				contextDataVariable.Add("subsection", subsection.ToLabel());
			}
				
			// Every section except account, including none, is reported as requiring
			// authentication.
			var authReq = (section != AnalyticsSection.account) ? "requires authentication" : "does not require authentication";
			contextDataVariable.Add("auth_requirement", authReq);
			if (hierachy) 
			{
				// The last two parts are the section name and the subsection label. With no
				// subsection the label is "none", so the quest section ends in "|quest|none".
				contextDataVariable.Add("hierachy", string.Format("ayakm|sample broadcaster|sample broadcaster|surely_you_quest|{0}|{1}", section.ToString(), subsection.ToLabel()));
			}

			return contextDataVariable;
		}

		void TrackState(string state, Dictionary<string, object> contextDataVariable)
		{
			_currentPage = state;

			contextDataVariable.Add("event_pageview", "1");
			contextDataVariable.Add("page", _currentPage);
			contextDataVariable.Add("orientation", GetScreenOrientation());

			// In the editor the dictionary is still built, but the SDK is not called.
			if (Application.isEditor == false)
				com.adobe.mobile.ADBMobile.TrackState (state, contextDataVariable);
		}

		void TrackAction(string action, Dictionary<string, object> contextDataVariable, bool interactionEvent = true)
		{
			// Orientation is always added, while "event_interaction" is added only when
			// interactionEvent is true.
			contextDataVariable.Add("orientation", GetScreenOrientation());
			if(interactionEvent)
			{
				contextDataVariable.Add("event_interaction", "1");
			}	

			if (Application.isEditor == false) 
				com.adobe.mobile.ADBMobile.TrackAction (action, contextDataVariable);
		}

		void TrackEvent (string action, Dictionary<string, object> contextDataVariable)
		{
			contextDataVariable.Add("orientation", GetScreenOrientation());

			if (Application.isEditor == false)
				com.adobe.mobile.ADBMobile.TrackAction (action, contextDataVariable);
		}

		string GetScreenOrientation()
		{
			// Only the three landscape values give "Landscape"; portrait, upside-down,
			// auto-rotation and unknown orientations all report "Portrait".
			if ((Screen.orientation == ScreenOrientation.Landscape) ||
			    (Screen.orientation == ScreenOrientation.LandscapeLeft) ||
			    (Screen.orientation == ScreenOrientation.LandscapeRight))
			{
				return "Landscape";
			}
			else
			{
				return "Portrait";
			}
		}

		#endregion


		private static void AttributionCallback(string data)
		{
			Debug.Log("kochava Attribution Data " + data);
		}



	}
}
