/*
 * Fires an InteractionSignal when its object is clicked, but only if the object has an
 * interactable Button and both the page and the interaction name are set. The payload holds the
 * page, the content-type label, inspector key/value pairs and, optionally, event_pageview, and
 * AnalyticsController turns it into a tracked action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using Zenject;
using UnityEngine.UI;

namespace Miteza.Analytics
{
	public class InteractionTracker : MonoBehaviour, IPointerClickHandler
	{
		#region Locals

		[SerializeField]
		private string _interaction;
		[SerializeField]
		private string _page;
		[SerializeField]
		private bool _pageViewEvent;
		[SerializeField]
		private AnalyticsSection _section;
		[SerializeField]
		private AnalyticsContentType _contentType;
		[SerializeField]
		private TrackingContent[] _content;

		private Button _button;
		private InteractionSignal.Trigger _interactionTrigger;

		[Serializable]
		public class TrackingContent
		{
			public string Key;
			public string Value;
		}
		#endregion


		[Inject]
		private void Construct(InteractionSignal.Trigger interactionTrigger)
		{
			_interactionTrigger = interactionTrigger;
		}

		private void Start()
		{
			// Cached in Start. Without a Button component, or for clicks before Start runs,
			// nothing is sent.
			_button = GetComponent<Button>();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (_button && _button.IsInteractable())
			{
				// A click with no page or no interaction set is dropped.
				if (string.IsNullOrEmpty(_page) || string.IsNullOrEmpty(_interaction))
					return;

				var dict = new System.Collections.Generic.Dictionary<string, object>()
				{
					{"page", _page},
					{"content_type", _contentType.ToLabel()}
				};

				// A key already in the dictionary keeps its first value, so page and content_type
				// cannot be overridden, and a repeated inspector key keeps its first entry.
				for (int i = 0; i < _content.Length; ++i)
				{
					if (dict.ContainsKey(_content[i].Key) == false)
					{
						dict.Add(_content[i].Key, _content[i].Value);
					}
				}
				
				// Add throws if an inspector entry already supplied "event_pageview".
				if(_pageViewEvent)
					dict.Add("event_pageview", "1");

				// Fire the Interaction signal.
				_interactionTrigger.Fire(_interaction, _section, dict);
			}	
		}
	}
}
