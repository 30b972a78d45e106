using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's texts in the current language (en without a GameplayManager), read once from
/// Resources/Localization.json: sections "interface", "resources" (by ResourceType name),
/// "technologies" (by abbreviation) and "words" (by alien word token), each key holding one text
/// per language. An unknown key gives an empty string.
/// </summary>
public class LanguageDictionary
{
    private static LanguageDictionary _instance;

    public static LanguageDictionary Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LanguageDictionary();
            }
            return _instance;
        }
    }

    private readonly JSONNode _node;

    private LanguageDictionary()
    {
        _node = JSON.Parse(Resources.Load<TextAsset>("Localization").text);
    }

    public string GetInterfaceDesc(string key)
    {
        return GetText("interface", key);
    }

    /// <summary>
    /// The text with the value in place of {0}.
    /// </summary>
    public string GetInterfaceDesc(string key, int value)
    {
        return string.Format(GetInterfaceDesc(key), value);
    }

    public string GetResourceName(string resourceTypeName)
    {
        return GetText("resources", resourceTypeName);
    }

    public string GetTechnologyName(string abbreviation)
    {
        return GetText("technologies", abbreviation);
    }

    public string GetWord(string token)
    {
        return GetText("words", token);
    }

    private string GetText(string section, string key)
    {
        Language language = GameplayManager.Instance != null ? GameplayManager.Instance.Parameters.Language : Language.en;
        return _node[section][key][language.ToString()].Value;
    }
}
