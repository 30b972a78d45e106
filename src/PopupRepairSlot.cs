using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Repairing a broken slot costs one ton of its ship's ResourceBrokenSlot (SpaceShip.RepairSlot);
/// the repair is offered when that ship holds it.
/// </summary>
public class PopupRepairSlot : Popup
{
    [System.Serializable]
    public class UI { public Image ResourceIcon; public RectTransform RepairButton; };

    public UI ui;

    public override void Show()
    {
        SpaceShip spaceShip = GameplayManager.Instance.CurrentEmptySlot.SpaceShip;
        ui.ResourceIcon.sprite = Data.Instance.Resources.Find(r => r.Type == spaceShip.ResourceBrokenSlot).IconBuild;
        ui.RepairButton.gameObject.SetActive(spaceShip.HasResourceQuantity(spaceShip.ResourceBrokenSlot, 1));
        base.Show();
    }
}
