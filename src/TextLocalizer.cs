using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the localized text of its tag on the Text beside it, or a text set from code, and shows it
/// again whenever the language changes.
/// </summary>
[RequireComponent(typeof(Text))]
public class TextLocalizer : MonoBehaviour
{
    [SerializeField]
    private string _tag;

    private object[] _args = new object[0];
    private string _dynamicText;

    /// <summary>
    /// Text shown as given instead of the tag's.
    /// </summary>
    public string DynamicText
    {
        get { return _dynamicText; }
        set
        {
            _dynamicText = value;
            UpdateText();
        }
    }

    /// <summary>
    /// Shows the tag's text again, formatted with the arguments.
    /// </summary>
    public void Localize(params object[] args)
    {
        _dynamicText = null;
        _args = args;
        UpdateText();
    }

    private void Awake()
    {
        Localizer.LanguageChanged += OnLanguageChanged;
    }

    private void Start()
    {
        UpdateText();
    }

    private void OnDestroy()
    {
        Localizer.LanguageChanged -= OnLanguageChanged;
    }

    private void OnLanguageChanged(string languageId)
    {
        UpdateText();
    }

    private void UpdateText()
    {
        if (_dynamicText == null && string.IsNullOrEmpty(_tag))
        {
            return;
        }
        GetComponent<Text>().text = _dynamicText ?? Localizer.Localize(_tag, _args);
    }
}
