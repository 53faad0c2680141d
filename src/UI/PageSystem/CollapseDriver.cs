/*
 * Turns a ScrollRect's vertical scrolling into header offsets. Each value change sends the
 * content's distance from a stick position to the CollapsingHeader, which clamps that distance and
 * shapes it with its curve. Events at or past either end of the scroll are ignored.
 */
using DG.Tweening;
using CalvaVan.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.PageSystem
{
	[RequireComponent( typeof( ScrollRect ) )]
	public class CollapseDriver : MonoBehaviour
	{
		ScrollRect scrollRect;
		[SerializeField] CollapsingHeader _header;
		Vector2 scrollRectStickPosition;
		int currentScrollDirection;
		bool stickTo_scrollRect;

		void Awake()
		{
			scrollRect = GetComponent<ScrollRect>();
		}

		void Start()
		{
			scrollRectStickPosition = scrollRect.content.anchoredPosition;
		}

		void OnEnable()
		{
			scrollRect.onValueChanged.AddListener( HandleScroll );
		}

		void OnDisable()
		{
			scrollRect.onValueChanged.RemoveListener( HandleScroll );
		}

		void HandleScroll( Vector2 normalizedPosition )
		{
			if( scrollRect.verticalNormalizedPosition <= 0f || scrollRect.verticalNormalizedPosition >= 1f )
			{
				//clamped by scrollRect movementType
				return;
			}
			float scrollSpeed = scrollRect.velocity.y;
			int newScrollDirection = scrollSpeed == 0f ? 0 : (int)Mathf.Sign( scrollSpeed );
			if( newScrollDirection != currentScrollDirection )
			{
				if( newScrollDirection != 0 )
				{
					// On a change to a nonzero direction, the stick point is reset to the current
					// content position minus the header's offset, so the header resumes from where
					// it is. For example, offset 50 at content y 300 gives stick y 250, and moving
					// to 320 then sends 70.
					scrollRectStickPosition = scrollRect.content.anchoredPosition - new Vector2( 0f, _header.CurrentDelta );
				}
				currentScrollDirection = newScrollDirection;
			}

			var delta = scrollRect.content.anchoredPosition - scrollRectStickPosition;

			if( Mathf.Abs( delta.y ) < 0.0001f )
			{
				return;
			}

			_header.Scroll( delta );
		}
	}
}
