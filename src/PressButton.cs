using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button with its label (localized through LanguageDictionaryItem, which sits on the Text's
/// object) and an optional icon.
/// </summary>
public class PressButton : MonoBehaviour
{
    public Button Button;
    public Text Text;
    public Image Icon;
    public LanguageDictionaryItem LanguageDictionaryItem;
}
