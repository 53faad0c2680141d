/*
 * Adapts Localizer to ICurrentLanguage; en-US gives an empty code-or-empty, and "fr-FR" gives
 * preferred code "FR".
 */
using Common.Content;

public class SyradexLocalizer : ICurrentLanguage
{
    public string CurrentLanguageCode => Localizer.CurrentLanguageId;

    public string CurrentLanguageCodeOrEmpty => Localizer.CurrentLanguageId == "en-US" ? string.Empty : CurrentLanguageCode;

    public string PreferredLanguageCode => CurrentLanguageCode.Substring(0, 2).ToUpper();
}
