/*
 * Plays the configured entry tween on this RectTransform when the sibling PageGroupObserver raises
 * its activated event, and the exit tween on its deactivated event. The listeners exist only while
 * the component is enabled, and Awake caches both components before OnEnable uses them; each tween
 * is tagged with this component as its id.
 */
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CalvaVan.UI
{
	[RequireComponent( typeof( RectTransform ) )]
	[RequireComponent( typeof( PageGroupObserver ) )]
	public class ObservedPageAnimator : MonoBehaviour
	{
		[SerializeField] PageTweenSettings _pageTweenIn;
		[SerializeField] PageTweenSettings _pageTweenOut;

		RectTransform rectTransform;
		PageGroupObserver pageGroupObserver;

		void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			pageGroupObserver = GetComponent<PageGroupObserver>();
		}

		void OnEnable()
		{
			pageGroupObserver.ActivatedEvent.AddListener( In );
			pageGroupObserver.DeactivatedEvent.AddListener( Out );
		}

		void OnDisable()
		{
			pageGroupObserver.ActivatedEvent.RemoveListener( In );
			pageGroupObserver.DeactivatedEvent.RemoveListener( Out );
		}

		void In()
		{
			_pageTweenIn.GetTween( rectTransform ).SetId( this ).Play();
		}

		void Out()
		{
			_pageTweenOut.GetTween( rectTransform ).SetId( this ).Play();
		}
	}
}
