using System;

/// <summary>
/// Asks the player to confirm; the action runs only on Confirm.
/// </summary>
public class PopupConfirm : Popup
{
    private Action _onConfirm;

    public void Show(Action onConfirm)
    {
        Show("areYouSure", onConfirm);
    }

    /// <summary>
    /// The text is an interface key, or shown as it is when no such key exists.
    /// </summary>
    public void Show(string descriptionKeyOrText, Action onConfirm)
    {
        string description = LanguageDictionary.Instance.GetInterfaceDesc(descriptionKeyOrText);
        _onConfirm = onConfirm;
        Show(string.IsNullOrEmpty(description) ? descriptionKeyOrText : description);
    }

    /// <summary>
    /// The popup hides before the action runs, so the action may open another popup.
    /// </summary>
    public void Confirm()
    {
        Action onConfirm = _onConfirm;
        _onConfirm = null;
        Hide();
        if (onConfirm != null)
        {
            onConfirm();
        }
    }

    public void Cancel()
    {
        _onConfirm = null;
        Hide();
    }
}
