using System;

/// <summary>
/// Asks the player to confirm; the action runs only on Confirm.
/// </summary>
public class PopupConfirm : Popup
{
    private Action _onConfirm;

    public void Show(Action onConfirm)
    {
        Show(LanguageDictionary.Instance.GetInterfaceDesc("areYouSure"), onConfirm);
    }

    public void Show(string description, Action onConfirm)
    {
        _onConfirm = onConfirm;
        Show(description);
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
