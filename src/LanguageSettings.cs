/*
 * Holds the language list and asset bundle settings that are edited on the asset. Maps the
 * localizer's current language code to its display name, and exposes every code and bundle name to
 * callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using LanguageOption = LanguageSettings.LanguageOption;

public class LanguageSettings : ScriptableObject
{
    #region Fields

    [SerializeField]
    private string _assetBundleUrl;

    [SerializeField]
    private LanguageOption[] _languages;

    [SerializeField]
    private string[] _assetBundles;

    [SerializeField]
    private string[] _assetBundleVariants;

    #endregion

    #region Functions

    public IEnumerable<string> GetAllLanguageCodes()
    {
        return _languages.Select(option => option.LanguageCode);
    }

    #endregion

    #region Properties

    public LanguageOption[] AllLanguages
	{
		get { return _languages; }
	}

    public string[] AssetBundleNames
    {
        get { return _assetBundles; }
    }

	public string AssetBundleUrl
	{
		get { return _assetBundleUrl; }
	}

    #endregion

    #region Functions

    public string GetCurrentLanguageName()
    {
        // Matches on LanguageCode; when no option matches, FirstOrDefault gives null and the name
        // falls back to an empty string.
        LanguageOption currentLanguage = _languages.FirstOrDefault(option => option.LanguageCode == Localizer.CurrentLanguageId);

        return currentLanguage != null ? currentLanguage.Language : string.Empty;
    }

    #endregion

    /// <summary>
    /// Serializable so that Unity can show and store the options in the asset's array.
    /// </summary>
    [Serializable]
    public class LanguageOption
    {
        public string Language;
        public string LanguageCode;
    }
}
