using System.Collections.Generic;
using Zenject;
using UnityEngine;

namespace Miteza.Analytics
{
	#region Interaction Signal
	// A user interaction with the app. Afformentions : Clicking a button, clicking an item, entering text in a field, submitting a form, etc.
	public class InteractionSignal : Signal<string, AnalyticsSection, Dictionary<string, object>> 
	{
		/// <summary>
		/// Each trigger lets a caller fire its signal; the installer binds them in pairs.
		/// </summary>
		public class Trigger : TriggerBase {}
	}
	#endregion

	#region App Page Signal
	/// <summary>
	/// Parameters are the state name, the section and the subsection; there is no extra data.
	/// </summary>
	public class AppPageSignal : Signal<string, AnalyticsSection, AnalyticsSubSection>
	{
		public class Trigger : TriggerBase {}
	}
	#endregion

	#region App Dictionary Signal
	/// <summary>
	/// The same as AppPageSignal, plus a dictionary merged into the context data.
	/// </summary>
	public class AppDictSignal : Signal<string, AnalyticsSection, AnalyticsSubSection, Dictionary<string, object>> 
	{
		public class Trigger : TriggerBase {}
	}
	#endregion

	#region Sword Detail Signal
	/// <summary>
	/// Takes a SyradexSword.Sword, unlike the upgrade and collect signals, which take a
	/// Common.Content.Sword.
	/// </summary>
	public class SwordDetailSignal : Signal<SyradexSword.Sword, string> 
	{
		public class Trigger : TriggerBase {}
	}
	#endregion

	#region Sword Upgrade Signal
	public class SwordUpgradeSignal : Signal<Common.Content.Sword, string> 
	{
		public class Trigger : TriggerBase {}
	}
	#endregion

	#region Sword Collected Signal
	public class SwordCollectSignal : Signal<Common.Content.Sword, string> 
	{
		public class Trigger : TriggerBase {}
	}
	#endregion

	#region Dialogue Signal
	// This signal is sent once a dialogoue has been resolved
	public class QuestDialogueSignal : Signal
	{
		public class Trigger : TriggerBase {}
	}
	#endregion
}
