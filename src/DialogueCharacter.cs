/*
 * Shows a character panel with trimmed description text, an optional button group and an optional
 * SVG graphic. It animates in and out through the Animator's Show and Hide triggers, and the
 * buttons start hidden from Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;

public class DialogueCharacter : MonoBehaviour 
{
	[SerializeField] private Text _description;
	[SerializeField] private SVGImage _character;
	[SerializeField] private GameObject _buttons;

	private Animator _animator;

	void Awake()
	{
		_animator = GetComponent<Animator>();
		HideButtons();
	}

	public void Show(string text, bool showButtons = false, SVGAsset graphic = null)
	{
		_description.text = text.Trim();
		_animator.SetTrigger("Show");
		if (showButtons)
		{
			ShowButtons();
		}
		else
		{
			HideButtons();
		}

		// The graphic is replaced only when one is passed, the image exists and it differs. A null
		// graphic keeps the current picture.
		if(graphic && _character && _character.vectorGraphics != graphic)
		{
			_character.vectorGraphics = graphic;
		}
	}

	public void Hide()
	{
		_animator.SetTrigger("Hide");
	}

	public void ShowButtons()
	{
		if (_buttons)
		{
			_buttons.SetActive(true);
		}
	}

	private void HideButtons()
	{
		if (_buttons)
		{
			_buttons.SetActive(false);
		}
	}
}
