using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The translation table, read from Resources/Translations (one object per language code, each
/// mapping keys to texts). A key missing from the current language falls back to English, then
/// to the key itself. Kept across scenes.
/// </summary>
public class TranslationBase : MonoBehaviour
{
    private const string TableResource = "Translations";

    private const string DefaultLanguage = "en";

    public static TranslationBase Instance;

    private Dictionary<string, Dictionary<string, string>> _languages = new Dictionary<string, Dictionary<string, string>>();

    private string _language = DefaultLanguage;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        TextAsset table = Resources.Load<TextAsset>(TableResource);
        if (table != null)
        {
            _languages = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(table.text);
        }
        else
        {
            Debug.LogWarning("No translation table at Resources/" + TableResource);
        }

        I18n.LoadLanguagePref();
        ChangeLangage(I18n.LanguageCode());
    }

    /// <summary>
    /// Takes a code as I18n.LanguageCode gives it ("en", "fr"...).
    /// </summary>
    public void ChangeLangage(string languageCode)
    {
        _language = languageCode;
    }

    /// <summary>
    /// With arguments, the text is a format string for them ({0}, {1}...).
    /// </summary>
    public string GetTranslationFor(string key, params object[] args)
    {
        if (key == null)
        {
            return null;
        }

        string text;
        if (!TryGet(_language, key, out text) && !TryGet(DefaultLanguage, key, out text))
        {
            text = key;
        }

        return args != null && args.Length > 0 ? string.Format(text, args) : text;
    }

    private bool TryGet(string language, string key, out string text)
    {
        Dictionary<string, string> table;
        text = null;
        return _languages.TryGetValue(language, out table) && table.TryGetValue(key, out text);
    }
}
