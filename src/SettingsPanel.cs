/*
 * Wires the settings screen buttons. The language button opens a language panel and is labelled
 * with the current language name. The clear progress button shows a localized modal whose callback
 * resets the player's base and restarts the app.
 */
using UnityEngine;
using UnityEngine.UI;
using SyradexSword;
using TMPro;

public class SettingsPanel : MonoBehaviour {

	[SerializeField] private LanguagePanel _languagePanelPrefab;
	[SerializeField] private Button _languageButton;
	[SerializeField] private Button _clearProgressButton;

	private LanguagePanel _panel;

	void Awake()
	{
		if (_clearProgressButton != null)
		{
			_clearProgressButton.onClick.AddListener(ClearProgress);
		}
	}

	void Start()
	{
		if (_languageButton != null)
		{
			_languageButton.onClick.AddListener(OnLanguageButtonClicked);

			var btnText = _languageButton.GetComponentInChildren<TMP_Text>();
			btnText.SetLocalizedText(Localizer.LanguageSettings.GetCurrentLanguageName());
		}
	}

	private void OnLanguageButtonClicked ()
	{
		// The panel is built once from the prefab. Later clicks call Show on that same instance
		// instead of creating another.
		if (_panel == null)
		{
			_panel = Instantiate(_languagePanelPrefab);
			// Passing false keeps the prefab's local layout values rather than its world position.
			// Making it the last sibling draws it above the other children.
			_panel.transform.SetParent(transform, false);
			_panel.transform.SetAsLastSibling();
		}
		else
		{
			_panel.Show();
		}
	}

	private void ClearProgress()
	{
		ModalWindow.Show(Localizer.Localize("[check_reset]"), OnClearPorgress);
	}

	private void OnClearPorgress()
	{
		Player.Instance.ResetBase(true);
		AppController.Instance.Restart();
	}
}
