/*
 * Shows a speech balloon with text and a speaker name on the left or right side, driving its
 * Animator with Show, Wobble and Hide triggers. Show always stores the text and side. The first
 * call fills the balloon and plays Show. A later call with the same speaker refreshes at once,
 * while a new speaker only plays Wobble and records the name, so the content stays stale until
 * UpdateBalloon is called.
 */
using UnityEngine;
using UnityEngine.UI;
using SyradexSword;
using SVGImporter;
using TMPro;

public class DialogueBalloon : MonoBehaviour
{
	[SerializeField] private TMP_Text _text;
	[SerializeField] private Animator _animator;
	[SerializeField] private GameObject _leftPointer;
	[SerializeField] private GameObject _rightPointer;
	[SerializeField] private TMP_Text _leftName;
	[SerializeField] private TMP_Text _rightName;

	private bool _isShown;

	private string _characterName;
	private string _balloonText;
	private bool _isLeftPointer;

	public void Show(DialogueInfo info)
	{
		Show(info.Text, info.Character, info.IsLeft);
	}

	public void UpdateBalloon()
	{
		_text.SetLocalizedText(_balloonText);
		
		if(_isLeftPointer)
		{
			// The name is wrapped in brackets to form a localization key. Only the active side's
			// label is written; the other keeps its old text.
			_leftName.SetLocalizedText(Localizer.Localize("[" + _characterName + "]"));
		}
		else
		{
			_rightName.SetLocalizedText(Localizer.Localize("[" + _characterName + "]"));
		}
		// Exactly one pointer is active, matching the side chosen in Show.
		_rightPointer.SetActive(!_isLeftPointer);
		_leftPointer.SetActive(_isLeftPointer);
	}

	public void Show(string text, string characterName, bool leftPointer = true)
	{
		_balloonText = text;
		_isLeftPointer = leftPointer;

		if (!_isShown)
		{
			_characterName = characterName;
			UpdateBalloon();

			_isShown = true;
			_animator.SetTrigger("Show");
		}
		else
		{
			if (_characterName != characterName)
			{
				_animator.SetTrigger("Wobble");
				_characterName = characterName;
			}
			else
			{
				UpdateBalloon();
			}
		}
	}

	public void Hide()
	{
		// Guarding on the flag keeps repeated Hide calls from firing the trigger again.
		if (_isShown)
		{
			_isShown = false;
			_animator.SetTrigger("Hide");
		}
	}
}
