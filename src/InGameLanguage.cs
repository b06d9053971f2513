/*
 * Keeps the current language code as a static value. On first read it is resolved from the saved
 * "Language" PlayerPref, or else from the system language, falling back to "En". ChangeLanguage
 * updates the value, notifies LangChangeEvent subscribers and persists the choice.
 */
using UnityEngine;

public class InGameLanguage
{
    static bool initialized = false;
    static string _lang;

    public static System.Action<string> LangChangeEvent;

    /// <summary>
    /// Lazily resolves the language on first access, so no setup call is needed before reading it.
    /// </summary>
    public static string lang
    {
        get
        {
            if (!initialized)
            {
                _lang = GetDefaultLanguage();
                initialized = true;
            }
            return _lang;
        }
    }

    /// <summary>
    /// Maps Steam's language names to the game's codes; any other name is ignored and the language
    /// stays unchanged.
    /// </summary>
    public static void SteamChangeLangauge(string newLanguage)
    {
        switch (newLanguage)
        {
            case "english":
                ChangeLanguage("En");
                break;
            case "koreana":
                ChangeLanguage("Ko_KR");
                break;
        }
    }
    /// <summary>
    /// Leaves initialized untouched; if lang has not been read yet, its first read loads this same
    /// value back from PlayerPrefs.
    /// </summary>
    public static void ChangeLanguage(string newLanguage)
    {
        _lang = newLanguage;
        if(LangChangeEvent != null)
        {
            LangChangeEvent(_lang);
        }
        PlayerPrefs.SetString("Language", newLanguage);
        PlayerPrefs.Save();
    }

    static string GetDefaultLanguage()
    {
        if(PlayerPrefs.HasKey("Language"))
        {
            return PlayerPrefs.GetString("Language");
        }
        string defaultLang = "";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                defaultLang = "Ko_KR";
                break;
            case SystemLanguage.English:
            default:
                defaultLang = "En";
                break;
        }
        // The fallback is stored without an explicit PlayerPrefs.Save, unlike the one in
        // ChangeLanguage.
        PlayerPrefs.SetString("Language", defaultLang);
        return defaultLang;
    }
}
