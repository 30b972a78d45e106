using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the interface text of Key in the Text on the same object; disabled, it leaves the text
/// alone.
/// </summary>
public class LanguageDictionaryItem : MonoBehaviour
{
    public string Key;

    private void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Again at Start, for a Key set just after the object was created.
    /// </summary>
    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        if (!enabled || string.IsNullOrEmpty(Key))
        {
            return;
        }
        string text = LanguageDictionary.Instance.GetInterfaceDesc(Key);
        GetComponent<Text>().text = string.IsNullOrEmpty(text) ? Key : text;
    }
}
