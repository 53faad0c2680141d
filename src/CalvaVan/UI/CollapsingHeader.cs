/*
 * Offsets a RectTransform upward from its starting anchored position in one of three ways.
 * ShowHeader tweens it back to that position, HideHeader tweens it up by range, and Scroll sets it
 * directly from a scroll offset shaped by _stickCurve. Tweens are tagged with this component, so
 * Scroll can kill them before it moves the header.
 */
using UnityEngine;
using DG.Tweening;

namespace CalvaVan.UI
{
	public class CollapsingHeader : MonoBehaviour
	{
		public float CurrentDelta
		{
			get;
			private set;
		}

		public float Range
		{
			get { return range; }
		}

		[SerializeField] AnimationCurve _stickCurve;

		RectTransform rectTransform;
		Vector2 defaultPosition;
		float range;

		void Reset()
		{
			_stickCurve = new AnimationCurve
			(
				new Keyframe( 0f, 0f, 0f, 1f ),
				new Keyframe( 200f, 200f, 1f, 0f )
			);
		}

		void Awake()
		{
			rectTransform = GetComponent<RectTransform>();
			defaultPosition = rectTransform.anchoredPosition;
			// Range is the time of the curve's last keyframe; with the Reset curve it is 200, so
			// Scroll clamps offsets to 0..200.
			range = _stickCurve.keys[_stickCurve.length-1].time;
		}

		public void ShowHeader()
		{
			CurrentDelta = 0f;
			rectTransform
				.DOAnchorPos( defaultPosition, 0.7f )
				.SetEase( Ease.OutBounce )
				.SetId( this );
		}

		public void HideHeader()
		{
			rectTransform
				.DOAnchorPos( defaultPosition + new Vector2( 0f, range ), 0.3f )
				.SetEase( Ease.InBack )
				.SetId( this );
		}

		public void Scroll( Vector2 scrollDelta )
		{
			DOTween.Kill( this, false );
			CurrentDelta = Mathf.Clamp( scrollDelta.y, 0f, range );
			scrollDelta.y = _stickCurve.Evaluate( CurrentDelta );
			// Moves up from defaultPosition only, as the show and hide tweens do.
			rectTransform.anchoredPosition = defaultPosition + new Vector2( 0f, scrollDelta.y );
		}
	}
}
