using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the selected stack before the player drops it, splits it or keeps it.
/// </summary>
public class PopupResourceItem : Popup
{
    [System.Serializable]
    public class UI { public Image Icon; public Text Name; public Text Tons; public RectTransform SplitButton; };

    public UI ui;

    /// <summary>
    /// As in ContextualMenu, splitting needs more than one ton and a free slot on the same ship.
    /// </summary>
    public override void Show()
    {
        ResourceItem resourceItem = GameplayManager.Instance.SelectedResourceItem;
        ui.Icon.sprite = resourceItem.Resource.Icon;
        ui.Name.text = LanguageDictionary.Instance.GetResourceName(resourceItem.Resource.Type.ToString());
        ui.Tons.text = resourceItem.Tons.ToString();
        ui.SplitButton.gameObject.SetActive(resourceItem.Tons > 1 && resourceItem.ParentSlot.SpaceShip != null && resourceItem.ParentSlot.SpaceShip.GetEmptySlot() != null);
        base.Show();
    }
}
