/*
 * Looks up display strings by key for SelectedLanguage, in a table that TranslationFile fills
 * once, when the class is first used.
 */
using System.Collections.Generic;

public static class Localization
{
    public enum LanguageEnum
    {
        ENG,
    }

    /// <summary>
    /// Left unassigned, this holds ENG, the enum's first and only value.
    /// </summary>
    public static LanguageEnum SelectedLanguage;

    private static Dictionary<LanguageEnum, Dictionary<string, string>> LocalizationData;

    static Localization()
    {
        LocalizationData = new Dictionary<LanguageEnum, Dictionary<string, string>>();
        LoadData();
    }

    private static void LoadData()
    {
        TranslationFile.FillTranslationData(LocalizationData);
    }

    public static string ExpandString(string key, string fallback="")
    {
        if (!LocalizationData.ContainsKey(SelectedLanguage)) return fallback;

        var selectedLanguageDictionary = LocalizationData[SelectedLanguage];
        // A missing key logs a warning and returns the fallback; a missing language returns the
        // fallback without logging.
        if (!selectedLanguageDictionary.ContainsKey(key))
        {
            UnityEngine.Debug.Log("Warning! Missing translation line for: "+key+":"+fallback);
            return fallback;
        }
        return selectedLanguageDictionary[key];
    }
}
