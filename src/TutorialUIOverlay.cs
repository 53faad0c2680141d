/*
 * Steps through an inspector-set list of overlay states, each of which can darken the screen
 * around one or two shaped mask holes, show a speech balloon, play a voice line, lock camera
 * panning and point a finger at a target after idle time. Awake enters state 0; NextState and
 * PreviousState move _index and play the current state's exit, and when that finishes OnExitState
 * enters the state at the new index. AnimateMask tweens the first mask's size between the point's
 * size and 4000 by 4000. Update shows the finger after a spell without mouse input and hides it on
 * any press.
 */
using System;
using System.Collections;
using SVGImporter;
using UnityEngine;

public class TutorialUIOverlay : MonoBehaviour
{

	[Header("Tutorial States")]
	[SerializeField] private TutorialOverlayState[] _tutorialOverlayStates;

	[Header("References")]
	[SerializeField] private GameObject _background;
	[SerializeField] private RectTransform _mask1;
	[SerializeField] private RectTransform _mask2;
	[SerializeField] private RectTransform _finger;
	[SerializeField] private RectTransform _canvas;
	[SerializeField] private Camera _mainCamera;
	[SerializeField] private LocalizedAudio _localizedAudio;

	[Header("Animation Curves")]
	[SerializeField] private float _tweenSpeed;
	[SerializeField] private AnimationCurve _tweenIn;
	[SerializeField] private AnimationCurve _tweenOut;

	[Header("Misc")]
	[SerializeField] private float _fingerGuideTime = 3f;

	private SVGAnimator _mask1SVGAnimator;
	private SVGAnimator _mask2SVGAnimator;
	private CameraPanning _cameraMovementScript;

	private int _index;
	private TutorialOverlayState _currentState;

	private DateTime previousInteractionTime;

	private bool _showFingerGuide;

	private bool _canShowFinger;

	public bool CanShowFinger
	{
		set
		{
			// Switching off while on also hides the finger.
			if (_canShowFinger && !value)
				HideFinger();

			_canShowFinger = value;
		}
		get
		{
			return _canShowFinger;
		}
	}

	private void Awake()
	{
		_mask1SVGAnimator = _mask1.GetComponent<SVGAnimator>();
		_mask2SVGAnimator = _mask2.GetComponent<SVGAnimator>();
		_cameraMovementScript = _mainCamera.GetComponent<CameraPanning>();

		var state = _tutorialOverlayStates[0];
		_currentState = state;
		EnterState(state);
	}

	private void Update()
	{
		if (_currentState.FingerGuideLocation == null) return;
		if (!CanShowFinger) return;

		// A held button counts as input on every frame, so the idle time only starts after
		// release.
		if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
		{
			previousInteractionTime = DateTime.Now;
		}

		var now = DateTime.Now;

		// With _fingerGuideTime 3, the finger appears on the first frame more than 3 s after the
		// last press, and a new press hides it in that same frame.
		var showFinger = (now - previousInteractionTime).TotalSeconds > _fingerGuideTime;

		if (!_showFingerGuide && showFinger)
		{
			ShowFinger();
		}

		if (!showFinger)
		{
			HideFinger();
		}
	}

	public void SetState(int state)
	{
		// Jumps straight to a state without running the current state's exit.
		_index = state;
		_currentState = _tutorialOverlayStates[_index];
		EnterState(_currentState);
	}

	public TutorialOverlayState GetState(int index)
	{
		return _tutorialOverlayStates[index];
	}

	public void NextState()
	{
		// The index moves first; OnExitState reads it only once the exit animation is done.
		_index++;
		ExitState(_currentState, OnExitState);
	}

	public void PreviousState()
	{
		_index--;
		ExitState(_currentState, OnExitState);
	}

	private void OnExitState()
	{
		HideFinger();

		// Running before the first or past the last state leaves _currentState on the one just
		// exited, so its finger settings still apply in Update.
		if (_index >= 0 && _index < _tutorialOverlayStates.Length)
		{
			_currentState = _tutorialOverlayStates[_index];
			EnterState(_currentState);
		}
	}

	private void EnterState(TutorialOverlayState state)
	{
		// Resetting the idle clock keeps the finger from appearing the moment a state opens.
		previousInteractionTime = DateTime.Now;

		if (state.FingerGuideLocation != null) CanShowFinger = true;

		// Panning is only turned off here; ExitState turns it back on for every state.
		if (state.CancelCameraMovement && _cameraMovementScript != null) 
			_cameraMovementScript.enabled = false;

		var extraAnimator = state.ExtraAnimator;
		if (extraAnimator != null) extraAnimator.SetActive(true);

		if (state.HasBalloon) ShowBalloon(state);

		if (!string.IsNullOrEmpty(state.VoiceClipName))
		{
			// Without a bundle name the clip comes from the localized audio set, and a missing
			// clip is only logged.
			if (string.IsNullOrEmpty(state.VoiceBundle))
			{
				var clip = _localizedAudio.GetClip(state.VoiceClipName);
				if (clip != null)
					SoundManager.PlayVoice(clip);
				else
					Debug.LogFormat("Clip {0} not found", state.VoiceClipName);
			}
			else
				SoundManager.PlayVoiceFromAssetBundle(state.VoiceBundle, state.VoiceClipName);
		}

		if (!state.HasOverlay)
		{
			_background.SetActive(false);
		}
		else
		{
			_background.SetActive(true);

			var data = state.TutorialUIPoints;
			// HasOverlay guarantees a first point; a missing second point makes ShowMask hide the
			// second mask.
			var mask1Point = data[0];
			var mask2Point = data.Length > 1 ? data[1] : null;
			ShowMask(mask1Point, _mask1, _mask1SVGAnimator);
			ShowMask(mask2Point, _mask2, _mask2SVGAnimator);

			var mask1Scale = mask1Point.Scale;
			var fullSize = new Vector2(4000f, 4000f);

			// Stops a tween still running from the previous exit so two never drive the first
			// mask; when called from that tween's own callback, the coroutine has no work left.
			StopAllCoroutines();
			StartCoroutine(AnimateMask(_mask1, mask1Scale, fullSize, _tweenIn, OnStateEntered));
		}
	}

	private void OnStateEntered()
	{
		previousInteractionTime = DateTime.Now;
	}

	private void ExitState(TutorialOverlayState state, Action onExitStateDone)
	{
		previousInteractionTime = DateTime.Now;

		if (_cameraMovementScript != null) _cameraMovementScript.enabled = true;

		var extraAnimator = state.ExtraAnimator;
		if (extraAnimator != null) extraAnimator.SetActive(false);

		// Set through the field, so the setter's HideFinger is skipped; OnExitState hides the
		// finger after the tween.
		_canShowFinger = false;

		if (state.HasBalloon) HideBalloon(state);

		if (!state.HasOverlay)
		{
			// Without an overlay there is nothing to animate, so the next state is entered at
			// once.
			onExitStateDone();
		}
		else
		{
			var mask1Scale = state.TutorialUIPoints[0].Scale;
			var fullSize = new Vector2(4000f, 4000f);

			StopAllCoroutines();
			StartCoroutine(AnimateMask(_mask1, mask1Scale, fullSize, _tweenOut, onExitStateDone));
		}
	}

	private void ShowMask(TutorialUIPoint tutorialUIPoint, RectTransform mask, SVGAnimator maskAnimator)
	{
		if (tutorialUIPoint == null)
		{
			mask.gameObject.SetActive(false);
			return;
		}

		mask.gameObject.SetActive(true);

		// The shape's enum value is used directly as the mask animator's frame index.
		maskAnimator._frameIndex = (int)tutorialUIPoint.Shape;

		var camera = _mainCamera;
		if (camera == null)
			camera = Camera.main;

		Vector3 overlayPosition;
		// The point's screen position is mapped onto the canvas plane; if that fails the mask
		// keeps its last position.
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvas, tutorialUIPoint.Position(camera), camera, out overlayPosition))
		{
			mask.transform.position = overlayPosition;
		}
		mask.sizeDelta = tutorialUIPoint.Scale;

	}

	private IEnumerator AnimateMask(RectTransform mask, Vector2 startSize, Vector2 endSize, AnimationCurve curve, Action onAnimationDone)
	{
		// Only the size difference is taken, so the mask always grows from startSize; endSize never
		// ends up smaller than startSize.
		var differenceX = Mathf.Abs(endSize.x - startSize.x);
		var differenceY = Mathf.Abs(endSize.y - startSize.y);

		var timer = 0f;

		while (timer < 1f)
		{

			var delta = curve.Evaluate(timer);

			// With start 200 and end 4000 the difference is 3800, so a curve value of 0.5 gives
			// 2100.
			var newX = startSize.x + differenceX * delta;
			var newY = startSize.y + differenceY * delta;

			mask.sizeDelta = new Vector2(newX, newY);

			// The tween lasts 1 / _tweenSpeed seconds, e.g. 0.5 s at speed 2, and ends on the last
			// value reached below 1, with no final step at 1.
			timer += Time.deltaTime * _tweenSpeed;

			yield return null;
		}

		if (onAnimationDone != null) onAnimationDone();
	}

	private void ShowFinger()
	{
		_showFingerGuide = true;
		_finger.gameObject.SetActive(true);

		var camera = _mainCamera;
		if (camera == null)
			camera = Camera.main;

		// The target's world position goes to screen space through the camera and then onto the
		// canvas plane.
		var screenPoint = RectTransformUtility.WorldToScreenPoint(camera, _currentState.FingerGuideLocation.position);

		Vector3 overlayPosition;
		if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_canvas, screenPoint, camera, out overlayPosition))
		{
			_finger.transform.position = overlayPosition;
		}
	}

	private void HideFinger()
	{
		if (!_showFingerGuide) return;
		_finger.gameObject.SetActive(false);
		_showFingerGuide = false;
		// Resets the idle clock, so the finger only returns after another full _fingerGuideTime.
		previousInteractionTime = DateTime.Now;
	}

	private void ShowBalloon(TutorialOverlayState state)
	{
		var balloonData = state.Balloon;
		var balloonGameObject = balloonData.GameObject;
		var script = balloonGameObject.GetComponent<TutorialTextBalloon>();

		balloonGameObject.SetActive(true);
		script.SetText(balloonData.Character, balloonData.LocalizationTag);
	}

	private void HideBalloon(TutorialOverlayState state)
	{
		state.Balloon.GameObject.SetActive(false);
	}

	public void SetNextStateBalloon(BalloonCharacter character, string localisationTag, AudioClip clip)
	{
		// Writes into the following state's entry in place; the change shows when that state is
		// entered.
		var next = _tutorialOverlayStates[_index + 1];
		next.Balloon.Character = character;
		next.Balloon.LocalizationTag = localisationTag;
	}

	public void SetNextStateBalloon(BalloonCharacter character, string localisationTag)
	{
		var next = _tutorialOverlayStates[_index + 1];
		next.Balloon.Character = character;
		next.Balloon.LocalizationTag = localisationTag;
	}
	
}

[System.Serializable]
public class TutorialOverlayState
{
	public TutorialUIPoint[] TutorialUIPoints;
	public Transform FingerGuideLocation;
	public GameObject ExtraAnimator;
	public TutorialOverlayBalloonData Balloon;
	public bool CancelCameraMovement;

	/// <summary>
	/// VoiceBundle is a property, so Unity's serializer does not fill it from the inspector.
	/// </summary>
	public string VoiceBundle { get; set; }
	[Header("Audio")] 
	public string VoiceClipName;

	public bool HasOverlay { get { return TutorialUIPoints.Length > 0; } }
	public bool HasBalloon { get { return Balloon.GameObject != null; } }
}

[System.Serializable]
public class TutorialOverlayBalloonData
{
	public string LocalizationTag;
	public GameObject GameObject;
	public BalloonCharacter Character = BalloonCharacter.None;
}
