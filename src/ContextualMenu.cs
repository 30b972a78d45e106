/*
 * Popup menu for a selected resource or technology item. The Show methods activate it, play the
 * Show animation and enable raycasts on the matching CanvasGroup. They then switch each action
 * button on or off according to the item's state. Resource actions work on
 * GameplayManager.SelectedResourceItem, and technology actions work on the stored _technologyItem.
 * A press outside the menu, or a call to HideContextualMenu, plays Hide and sets
 * SpaceShipView.CanMoveResourceItem. The separate Hide method deactivates the object.
 */
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

public class ContextualMenu : MonoBehaviour
{
    public Animator Animator;
    public UIResource uiResource;
    public UITechnology uiTechnology;

    /// <summary>
    /// Set by ShowContextualMenuTechnology and read by the repair, dismantle and information
    /// actions, so those actions need the technology menu to have been shown first.
    /// </summary>
    private TechnologyItem _technologyItem;

    private void Update()
    {
        // Read each frame, as a button down holds for one frame only. Any touch counts, but the
        // hit test uses Input.mousePosition, which Unity also sets from the first touch.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.touchCount > 0)
        {
            RectTransform t = this.GetComponent<RectTransform>();
            if (RectTransformUtility.RectangleContainsScreenPoint(t, Input.mousePosition, View.Instance.CameraGUI) == false)
            {
                // Passing true lets items move again and clears the selected resource item.
                HideContextualMenu(true);
            }
        }
    }

    [System.Serializable]
    public class UIResource
    {
        public RectTransform UseFuelButton;
        public RectTransform UseOxygenButton;
        public RectTransform UseHullButton;
        public RectTransform SendToCargoButton;
        public RectTransform SplitButton;
        public CanvasGroup CanvasGroup;
    }

    [System.Serializable]
    public class UITechnology
    {
        public RectTransform RepairButton;
        public RectTransform RepairOmegaButton;
        public Image[] ResourceRepairIcon;
        public Text[] ResourceRepairText;
        public Image[] ResourceDismantleIcon;
        public Text[] ResourceDismantleText;
        public CanvasGroup CanvasGroup;
    }

    /// <summary>
    /// Item dragging is blocked while the menu is open. The item becomes the selection that the Use
    /// and SendToCargo actions read.
    /// </summary>
    public void ShowContextualMenuResource(ResourceItem resourceItem)
    {
        this.gameObject.SetActive(true);
        Animator.Play("Show");
        uiResource.CanvasGroup.blocksRaycasts = true;
        View.Instance.SpaceShipView.CanMoveResourceItem = false;
        GameplayManager.Instance.SelectedResourceItem = resourceItem;

        Resource resource = resourceItem.Resource;
        // Use buttons appear only in the spaceship view. Each one appears when the ship's
        // ListResourceMaintenance pairs this resource type with that maintenance kind.
        if (View.Instance.CurrentView == View.Instance.SpaceShipView.transform)
        {
            uiResource.UseFuelButton.gameObject.SetActive(GameplayManager.Instance.Player.SpaceShip.ListResourceMaintenance.Exists(rm => rm.Resource == resource.Type && rm.Maintenance == SpaceShipResourceType.Fuel));
            uiResource.UseOxygenButton.gameObject.SetActive(GameplayManager.Instance.Player.SpaceShip.ListResourceMaintenance.Exists(rm => rm.Resource == resource.Type && rm.Maintenance == SpaceShipResourceType.Oxygen));
            uiResource.UseHullButton.gameObject.SetActive(GameplayManager.Instance.Player.SpaceShip.ListResourceMaintenance.Exists(rm => rm.Resource == resource.Type && rm.Maintenance == SpaceShipResourceType.Hull));
        }
        else
        {
            uiResource.UseFuelButton.gameObject.SetActive(false);
            uiResource.UseOxygenButton.gameObject.SetActive(false);
            uiResource.UseHullButton.gameObject.SetActive(false);
        }

        // An item whose slot has no SpaceShip can be sent to cargo; an item already in a ship slot
        // cannot.
        if (resourceItem.ParentSlot.SpaceShip == null)
        {
            uiResource.SendToCargoButton.gameObject.SetActive(true);
        }
        else
        {
            uiResource.SendToCargoButton.gameObject.SetActive(false);
        }

        bool hasEmptyResourceItem = false;
        // Splitting needs more than 1 ton and a free slot in the same ship. For example, 3 tons
        // with GetEmptySlot returning null hides the button.
        if (resourceItem.Tons > 1 && resourceItem.ParentSlot.SpaceShip != null)
        {
            EmptySlot emptySlot = resourceItem.ParentSlot.SpaceShip.GetEmptySlot();
            if (emptySlot != null)
            {
                hasEmptyResourceItem = true;
            }
        }
        this.uiResource.SplitButton.gameObject.SetActive(hasEmptyResourceItem);
    }

    public void ShowContextualMenuTechnology(TechnologyItem technologyItem)
    {
        this.gameObject.SetActive(true);
        Animator.Play("Show");
        uiTechnology.CanvasGroup.blocksRaycasts = true;
        _technologyItem = technologyItem;

        Technology technology = technologyItem.Technology;
        // Repair options apply only to a non-working item. A working item hides both repair
        // buttons.
        if (!technologyItem.IsWorking)
        {
            // Only icons 0 and 1 are reset, and icons are indexed by each repair entry's position
            // in ToRepair.
            uiTechnology.ResourceRepairIcon[0].gameObject.SetActive(false);
            uiTechnology.ResourceRepairIcon[1].gameObject.SetActive(false);

            int affordableCount = 0;

            // An entry shows its icon and quantity only when HasResourceQuantity passes for it.
            // For example, if only the second of two entries passes, icon 1 alone shows and the
            // repair button still appears.
            for (int j = 0; j < technology.ToRepair.Count; j++)
            {
                Resource res = Data.Instance.Resources.Find(r => r.Type == technology.ToRepair[j].ResourceType);

                if (_technologyItem.ParentSlot.SpaceShip.HasResourceQuantity(technology.ToRepair[j].ResourceType, technology.ToRepair[j].Quantity))
                {
                    affordableCount++;
                    uiTechnology.RepairButton.gameObject.SetActive(true);
                    uiTechnology.ResourceRepairIcon[j].sprite = res.IconBuild;
                    uiTechnology.ResourceRepairText[j].text = technology.ToRepair[j].Quantity.ToString();
                    uiTechnology.ResourceRepairIcon[j].gameObject.SetActive(true);
                }
            }

            if (affordableCount > 0) uiTechnology.RepairButton.gameObject.SetActive(true);
            else uiTechnology.RepairButton.gameObject.SetActive(false);

            // The Omega repair is offered when HasResourceQuantity(Omega, 1) is true, and the
            // button's SizeFitter is updated after it is activated.
            if (_technologyItem.ParentSlot.SpaceShip.HasResourceQuantity(ResourceType.Omega, 1))
            {
                uiTechnology.RepairOmegaButton.gameObject.SetActive(true);
                uiTechnology.RepairOmegaButton.GetComponent<SizeFitter>().UpdateSize();
            }
            else uiTechnology.RepairOmegaButton.gameObject.SetActive(false);
        }
        else
        {
            uiTechnology.RepairButton.gameObject.SetActive(false);
            uiTechnology.RepairOmegaButton.gameObject.SetActive(false);
        }

        uiTechnology.ResourceDismantleIcon[0].gameObject.SetActive(false);
        uiTechnology.ResourceDismantleIcon[1].gameObject.SetActive(false);

        // Dismantle yields show whether or not the item works. Entry i fills icon and text slot i.
        for (int i = 0; i < technology.ToScavenge.Count; i++)
        {
            Resource res = Data.Instance.Resources.Find(r => r.Type == technology.ToScavenge[i].ResourceType);
            uiTechnology.ResourceDismantleIcon[i].gameObject.SetActive(true);
            uiTechnology.ResourceDismantleIcon[i].sprite = res.IconBuild;
            uiTechnology.ResourceDismantleText[i].text = technology.ToScavenge[i].Quantity.ToString();
        }
    }

    /// <summary>
    /// The default of false keeps items locked and the selection kept. The CanvasGroup null checks
    /// let either variant's group be unassigned.
    /// </summary>
    public void HideContextualMenu(bool canMoveResourceItem = false)
    {
        if (uiTechnology.CanvasGroup != null) uiTechnology.CanvasGroup.blocksRaycasts = false;
        if (uiResource.CanvasGroup != null) uiResource.CanvasGroup.blocksRaycasts = false;
        View.Instance.SpaceShipView.CanMoveResourceItem = canMoveResourceItem;
        if (canMoveResourceItem) GameplayManager.Instance.SelectedResourceItem = null;
        Animator.Play("Hide");
    }

    /// <summary>
    /// Unlike HideContextualMenu, this method skips the animation and leaves CanMoveResourceItem
    /// and the selection unchanged.
    /// </summary>
    public void Hide()
    {
        if (uiTechnology.CanvasGroup != null) uiTechnology.CanvasGroup.blocksRaycasts = false;
        if (uiResource.CanvasGroup != null) uiResource.CanvasGroup.blocksRaycasts = false;
        this.gameObject.SetActive(false);
    }

    public void UseForFuel()
    {
        // The three Use methods differ only in the maintenance slot index: 0 for fuel, 1 for
        // oxygen and 2 for hull. CurrentEmptySlot is set before StartMaintenance is called. Unlike
        // the other actions, these methods do not set CanMoveResourceItem back to true.
        GameplayManager.Instance.SelectedResourceItem.transform.SetParent(View.Instance.SpaceShipMovingResourceItemView);
        GameplayManager.Instance.CurrentEmptySlot = View.Instance.SpaceShipView.ui.ListMaintenanceSlot[0];
        GameplayManager.Instance.SelectedResourceItem.StartMaintenance();
        GameplayManager.Instance.SelectedResourceItem = null;
    }

    public void UseForOxygen()
    {
        GameplayManager.Instance.SelectedResourceItem.transform.SetParent(View.Instance.SpaceShipMovingResourceItemView);
        GameplayManager.Instance.CurrentEmptySlot = View.Instance.SpaceShipView.ui.ListMaintenanceSlot[1];
        GameplayManager.Instance.SelectedResourceItem.StartMaintenance();
        GameplayManager.Instance.SelectedResourceItem = null;
    }

    public void UseForHull()
    {
        GameplayManager.Instance.SelectedResourceItem.transform.SetParent(View.Instance.SpaceShipMovingResourceItemView);
        GameplayManager.Instance.CurrentEmptySlot = View.Instance.SpaceShipView.ui.ListMaintenanceSlot[2];
        GameplayManager.Instance.SelectedResourceItem.StartMaintenance();
        GameplayManager.Instance.SelectedResourceItem = null;
    }

    public void SendToCargo()
    {
        // Dragging is re-enabled before the null check, so it comes back even when nothing is
        // selected.
        View.Instance.SpaceShipView.CanMoveResourceItem = true;

        if (GameplayManager.Instance.SelectedResourceItem == null) return;
        EmptySlot emptyResourceSlot = GameplayManager.Instance.Player.SpaceShip.GetResourceItemForNewResource(GameplayManager.Instance.SelectedResourceItem.Resource.Type);

        // If no slot accepts the type, the item stays where it is but the selection is still
        // cleared. Otherwise the old slot is kept in EmptySlotTool, then ChangeParent and
        // MoveToParent send the item to the new slot.
        if (emptyResourceSlot != null)
        {
            GameplayManager.Instance.SelectedResourceItem.EmptySlotTool = GameplayManager.Instance.SelectedResourceItem.ParentSlot;
            GameplayManager.Instance.SelectedResourceItem.transform.SetParent(View.Instance.SpaceShipMovingResourceItemView);
            GameplayManager.Instance.SelectedResourceItem.ChangeParent(emptyResourceSlot, true);
            GameplayManager.Instance.SelectedResourceItem.MoveToParent();
        }
        GameplayManager.Instance.SelectedResourceItem = null;
    }

    public void RepareTechnology()
    {
        View.Instance.SpaceShipView.CanMoveResourceItem = true;
        _technologyItem.ParentSlot.SpaceShip.RepareTechnology(_technologyItem);
        // Both repair actions show the same "repairCompleted" popup at the top centre.
        View.Instance.ShowPopup("repairCompleted", null, TextAnchor.UpperCenter);
    }

    public void RepareTechnologyWithOmega()
    {
        View.Instance.SpaceShipView.CanMoveResourceItem = true;
        _technologyItem.ParentSlot.SpaceShip.RepareTechnologyWithOmega(_technologyItem);
        View.Instance.ShowPopup("repairCompleted", null, TextAnchor.UpperCenter);
    }

    public void DismantleTechnology()
    {
        // Dismantling a SpaceFolder also unlocks its achievement before the item is destroyed.
        if (_technologyItem.Technology.Type == TechnologyType.SpaceFolder)
        {
            AchievementManager.Instance.UnlockAchievement(AchievementType.DismantleSpaceFolder);
        }

        View.Instance.SpaceShipView.CanMoveResourceItem = true;
        SoundReference.Instance.PlayDismontle();
        _technologyItem.Destroy(false);
    }

    public void ShowTechnologyInformations()
    {
        View.Instance.SpaceShipView.CanMoveResourceItem = true;
        // The stored technology item is handed to the options popup.
        View.Instance.PopupTechnologyOptions.Show(_technologyItem);
    }
}
