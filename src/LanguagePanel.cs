using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the languages of the language settings, one button each; a button switches to its language
/// and closes the panel.
/// </summary>
public class LanguagePanel : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Button _languageButtonPrefab;

    [SerializeField]
    private Transform _buttonParent;

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        foreach (LanguageSettings.LanguageOption option in Localizer.LanguageSettings.AllLanguages)
        {
            Button button = Instantiate(_languageButtonPrefab, _buttonParent);
            button.GetComponentInChildren<TMP_Text>().SetLocalizedText(option.Language);
            string languageId = option.LanguageCode;
            button.onClick.AddListener(() => SelectLanguage(languageId));
        }
    }

    #endregion

    #region Functions

    public void Show()
    {
        gameObject.SetActive(true);
    }

    private void SelectLanguage(string languageId)
    {
        Localizer.SetLanguage(languageId);
        gameObject.SetActive(false);
    }

    #endregion
}
