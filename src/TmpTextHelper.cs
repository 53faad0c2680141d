using TMPro;

/// <summary>
/// Puts already localized text on TextMesh Pro fields.
/// </summary>
public static class TmpTextHelper
{
    public static void SetLocalizedText(this TMP_Text textField, string text)
    {
        textField.text = text;
    }
}
