/*
 * Resolves "[name]" tags to text for the active language, using one Resources text asset per
 * language whose lines read "tag|text". Every text lookup goes through GetTag, which on first use
 * picks a language and calls SetLanguage: the saved preference first, else a match for the device
 * locale, else the first configured code. SetLanguage saves the choice, rebuilds the shared table
 * with the en-US entries underneath the chosen language's, and raises LanguageChanged when the id
 * actually changed. All state is static and shared by every caller.
 */
using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Object = UnityEngine.Object;

public class Localizer
{
    public const string LanguagePrefKey = "Language";

    private static LanguageSettings _languageSettings;

    /// <summary>
    /// ParseTags assigns a new dictionary here on each language change, so this object is replaced,
    /// not only refilled, by SetLanguage.
    /// </summary>
    private static Dictionary<string, string> Strings = new Dictionary<string, string>();

    private static string _currentLanguageId = "en-US";
    /// <summary>
    /// Language whose entries sit underneath every other language; ParseTags loads it again on each
    /// language change.
    /// </summary>
    private static string _fallbackLanguageId = "en-US";

    /// <summary>
    /// Set by the first SetLanguage; until then CurrentLanguageId and GetTag initialize lazily.
    /// </summary>
    private static bool _initialized = false;

    /// <summary>
    /// Receives the new language id. It is not raised when the id equals the previous one, so a
    /// first initialization to en-US fires nothing, because the field starts as en-US.
    /// </summary>
    public static event Action<string> LanguageChanged;

    /// <summary>
    /// Loaded from Resources once and then cached; when the asset is missing the error is logged,
    /// null is returned, and the load is tried again on the next access.
    /// </summary>
    public static LanguageSettings LanguageSettings
    {
        get
        {
            if (_languageSettings == null)
            {
                _languageSettings = Resources.Load<LanguageSettings>("Languages/LanguageSettings");

                if (_languageSettings == null)
                {
                    Debug.LogError("Failed to find LanguageSettings");
                }
            }

            return _languageSettings;
        }
    }

    public static string CurrentLanguageId
    {
        get
        {
            if (!_initialized)
            {
                // set language to default
                SetLanguage(GetDefaultLanguageId());
            }

            return _currentLanguageId;
        }
    }

    /// <summary>
    /// Strips the brackets and looks up the name, e.g. "[play]" becomes key "play". Text without
    /// brackets is used as the key unchanged, and an unknown key gives an empty string, not the
    /// tag.
    /// </summary>
    public static string Localize(string tag)
    {
        if (string.IsNullOrEmpty(tag))
        {
            Debug.LogWarning("Can't localize an empty tag");
            return string.Empty;
        }

        return GetString(GetTag(tag));
    }

    public static string Localize(string tag, params object[] args)
    {
        return string.Format(Localize(tag), args);
    }

    /// <summary>
    /// Loads a whole text asset rather than a table entry: with language fr-FR, "[intro]" loads
    /// Languages/fr-FR.intro. GetTag runs first so the language id is set; no en-US file is tried,
    /// and a missing file returns the tag as given.
    /// </summary>
    public static string LocalizeFile(string fileTag)
    {
        var path = GetTag(fileTag);

        var file = Resources.Load<TextAsset>($"Languages/{_currentLanguageId}.{path}");

        if (file == null)
        {
            Debug.LogError($"<color=red>Localizer.LocalizeFile(): can't find lcid '{_currentLanguageId}.{path}'.</color>");

            return fileTag;
        }

        return file.text;
    }

    /// <summary>
    /// The id is stored before the table is rebuilt because ParseTags compares it with the fallback
    /// id. Calling again with the same id still reloads the assets but raises no event.
    /// </summary>
    public static void SetLanguage(string languageId, bool triggerEvent = true)
    {
        var previousLanguageId = _currentLanguageId;

        _currentLanguageId = languageId;

        PlayerPrefs.SetString(LanguagePrefKey, languageId);
        PlayerPrefs.Save();

        var tagsText = LoadText(_currentLanguageId);

        ParseTags(tagsText);

        _initialized = true;

        if (triggerEvent && _currentLanguageId != previousLanguageId)
        {
            OnLanguageChanged();
        }
    }

    private static string LoadText(string languageId)
    {
        var textAsset = Resources.Load<TextAsset>($"Languages/{languageId}");
        if (textAsset == null)
        {
            Debug.LogError($"<color=red>Localizer.SetLanguage(): can't find lcid '{languageId}'.</color>");
        }

        return textAsset != null ? textAsset.text : string.Empty;
    }

    /// <summary>
    /// Order: saved preference; exact device locale after "_" becomes "-", e.g. "pt_BR" becomes
    /// "pt-BR"; first configured code containing its first two letters anywhere; first configured
    /// code, or null when none are configured.
    /// </summary>
    public static string GetDefaultLanguageId()
    {
        if (PlayerPrefs.HasKey(LanguagePrefKey))
        {
            return PlayerPrefs.GetString(LanguagePrefKey);
        }

        string localeCode = Temple.Mobile.DeviceLocale.GetPreferredLanguageIdentifier();
        localeCode = localeCode.Replace("_", "-");
        var languages = LanguageSettings.GetAllLanguageCodes();
        if (languages.Contains(localeCode)) return localeCode;
        string shortCode = localeCode.Substring(0, 2);
        string matchLocale = languages.FirstOrDefault(s => s.Contains(shortCode));
        if (!string.IsNullOrEmpty(matchLocale))
        {
            Debug.LogFormat("No match found for {0}, chose {1}", localeCode, matchLocale);
            return matchLocale;
        }

        return LanguageSettings.GetAllLanguageCodes().FirstOrDefault();
    }

    /// <summary>
    /// Checks the name inside the brackets; with log set, text lacking brackets is reported but
    /// still checked as a key.
    /// </summary>
    public static bool HasTag(string tag, bool log=false)
    {
        return Strings.ContainsKey(GetTag(tag, log));
    }

    private static string GetString(string tag)
    {
        if (!Strings.ContainsKey(tag))
        {
            return string.Empty;
        }

        return Strings[tag];
    }

    /// <summary>
    /// Also performs lazy initialization, so any lookup may load assets. "[]" yields an empty key.
    /// </summary>
    private static string GetTag(string tag, bool log=false)
    {
        if (!_initialized)
        {
            // set language to default
            SetLanguage(GetDefaultLanguageId());
        }

        if (!tag.StartsWith("[") || !tag.EndsWith("]"))
        {
            if (log)
            {
                Debug.LogError($"<color=red>Localizer: not a tag '{tag}'.</color>");
            }

            return tag;
        }

        return tag.Substring(1, tag.Length - 2);
    }

    private static void OnLanguageChanged()
    {
        if (LanguageChanged != null) LanguageChanged(_currentLanguageId);
    }

    /// <summary>
    /// Example: en-US has "a|Hi" and "b|Bye", the current file has "a|Salut" and "b|". Then a
    /// becomes Salut and b keeps Bye; a key found only in the current file, with empty text, maps
    /// to an empty string.
    /// </summary>
    private static void ParseTags(string tagsText)
    {
        Strings.Clear();

        var fallbackText = LoadText(_fallbackLanguageId);

        if (_currentLanguageId == _fallbackLanguageId)
        {
            Strings = CreateDictonaryFromText(fallbackText);
            return;
        }

        var fallbackStrings = CreateDictonaryFromText(fallbackText);

        var stringsFromTags = CreateDictonaryFromText(tagsText);

        // Keys only in the fallback keep the fallback text.
        Strings = fallbackStrings;
        foreach (var keyValuePair in stringsFromTags)
        {
            var localizedValue = stringsFromTags[keyValuePair.Key];

            if (string.IsNullOrEmpty(localizedValue))
            {
                // If we didn't load a localized string that exists for the tag, then we use
                // the default language value already in Strings, or empty text where it has none.
                if (!Strings.ContainsKey(keyValuePair.Key))
                {
                    Strings[keyValuePair.Key] = localizedValue;
                }
            }
            else
            {
                Strings[keyValuePair.Key] = localizedValue;
            }
        }
    }

    /// <summary>
    /// Skips blank lines and lines starting with "//". Every other line must contain '|': the text
    /// before the first '|' is the tag and the next piece is the text, so anything after a second
    /// '|' is dropped.
    /// </summary>
    private static Dictionary<string, string> CreateDictonaryFromText(string file)
    {
        var strings = new Dictionary<string, string>();

        // Splits on "\r\n" as well as '\n', so files with Windows line endings read the same.
        var lines = file.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        foreach (var line in lines)
        {
            if (line.StartsWith("//") || line.Trim() == String.Empty) continue;

            var splittedLine = line.Split('|');
            string tag = splittedLine[0];
            string localizedText = splittedLine[1];

            // A duplicate keeps the first value and logs an error.
            if (strings.ContainsKey(tag))
            {
                Debug.LogErrorFormat("Trying to add tag '{0}', but tag was already added!", tag);
            }
            else
            {
                // Turns the two characters backslash and n into a real line break.
                strings.Add(tag, localizedText.Replace("\\n", "\n"));
            }
        }

        return strings;
    }
}
