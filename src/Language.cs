/// <summary>
/// The names are the language keys of the text files. PopupOptions casts an index of its Languages
/// array to this type, so the order follows that array.
/// </summary>
public enum Language
{
    fr,
    en,
    ru,
    de,
    es
}
