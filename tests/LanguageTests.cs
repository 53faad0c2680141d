/*
 * Tests of Localizer and the language screens: the device culture, the stored choice and the text
 * lookups. The class saves CurrentUICulture when each test starts, and Dispose puts it back and
 * sets English again, because the culture and Localizer's state are static and would otherwise
 * carry into the next test. NewProcessOnDevice resets Localizer's private fields through
 * reflection, so World.Start loads a language again as a new process would.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanguageTests : IDisposable
{
    private readonly CultureInfo _culture = CultureInfo.CurrentUICulture;

    /// <summary>A new process on a device set to the culture: no language loaded yet.</summary>
    private static void NewProcessOnDevice(string culture)
    {
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        // Both fields are static and private, so they are reset by name; a renamed field makes
        // GetField return null and this line throw.
        typeof(Localizer).GetField("_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(Localizer).GetField("_currentLanguageId", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, "en-US");
    }

    public void Dispose()
    {
        CultureInfo.CurrentUICulture = _culture;
        Localizer.SetLanguage("en-US", false);
    }

    [Fact]
    public void TheSettingsPanelShowsTheLanguageAndTheLanguagePanelSwitchesEveryText()
    {
        NewProcessOnDevice("en-GB");
        World.Start();
        List<string> changes = new List<string>();
        Action<string> onChange = changes.Add;
        Localizer.LanguageChanged += onChange;

        GameObject entry = EngineHost.Prefab("LanguageButton");
        entry.AddComponent<Button>();
        Program.Child<TextMeshProUGUI>(entry);
        GameObject panel = EngineHost.Prefab("LanguagePanel");
        Program.Set(panel.AddComponent<LanguagePanel>(), ("_languageButtonPrefab", entry.GetComponent<Button>()), ("_buttonParent", panel.transform));
        GameObject settings = new GameObject("Settings");
        // Settings stays inactive until its fields are set, so its components start with the
        // language button and panel prefab already in place.
        settings.SetActive(false);
        Button languageButton = Program.Child<Button>(settings);
        Program.Child<TextMeshProUGUI>(languageButton.gameObject);
        Program.Child<SettingsPanel>(settings, ("_languageButton", languageButton),
            ("_languagePanelPrefab", panel.GetComponent<LanguagePanel>()));
        settings.SetActive(true);
        EngineHost.Frame();
        Assert.Equal("English", languageButton.GetComponentInChildren<TMP_Text>().text);

        Program.Press(languageButton);
        EngineHost.Frame();
        // The language panel's entries are found by their label; exactly one must read Deutsch.
        Button german = settings.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<TMP_Text>().text == "Deutsch");
        Program.Press(german);
        // Unsubscribed before the checks so the handler does not keep adding to this list in later
        // tests.
        Localizer.LanguageChanged -= onChange;

        // Switching raises LanguageChanged once with de-DE, stores the choice, reloads every text
        // including item names, and closes the panel.
        Assert.Equal(new[] { "de-DE" }, changes);
        Assert.Equal("de-DE", PlayerPrefs.GetString(Localizer.LanguagePrefKey));
        Assert.Equal("Spiel beenden?", Localizer.Localize("[closegame]"));
        Assert.Equal("Magisword", Localizer.Localize("[magisword]"));
        Assert.Equal("Verband", HealthCollection.Instance.GetAllItems()[0].ItemName);
        Assert.False(settings.GetComponentInChildren<LanguagePanel>(true).gameObject.activeSelf);
    }

    [Fact]
    public void WithNoStoredChoiceTheDeviceLanguagePicksExactlyThenByPrefixElseTheFirst()
    {
        World.NewDevice();

        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        // de-DE matches exactly, de-CH falls back to the language with the same de prefix, and
        // fr-FR has no match and gets en-US; a stored choice wins over the device.
        Assert.Equal("de-DE", Localizer.GetDefaultLanguageId());
        CultureInfo.CurrentUICulture = new CultureInfo("de-CH");
        Assert.Equal("de-DE", Localizer.GetDefaultLanguageId());
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        Assert.Equal("en-US", Localizer.GetDefaultLanguageId());
        PlayerPrefs.SetString(Localizer.LanguagePrefKey, "de-DE");
        Assert.Equal("de-DE", Localizer.GetDefaultLanguageId());
    }

    [Fact]
    public void TagsAreLookedUpBracketedOrNotAndAnUnknownOrEmptyTagGivesNothing()
    {
        NewProcessOnDevice("en-US");
        World.Start();

        // The 5 is put into the tag's text as the number of hours.
        Assert.Equal("You were away for 5 hours.", Localizer.Localize("[recap_time_away]", 5));
        Assert.Equal("Broadsword", SwordCollection.Instance.GetSwordByTag("broadsword").Name);
        // A tag is found with or without brackets; text that is not a tag, an unknown tag and an
        // empty string all give an empty string, and the empty one logs a warning.
        Assert.Equal("Quit the game?", Localizer.Localize("closegame"));
        Assert.Equal("", Localizer.Localize("Plain text"));
        Assert.Equal("", Localizer.Localize("[no_such_tag]"));
        Assert.Equal("", Localizer.Localize(""));
        Assert.Contains("Warning: Can't localize an empty tag", Debug.Lines);
    }
}
