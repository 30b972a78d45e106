using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A module in a ship slot. Created with new it is only a holder of Technology, IsWorking and
/// IndexSlot, as saves and derelicts keep their items.
/// </summary>
public class TechnologyItem : SlotItem
{
    [System.Serializable]
    public class UI { public Image Icon; public Image OutOfService; public Image SynergyIcon; public Transform Synergy; };

    public UI ui;

    public Technology Technology;
    public bool IsWorking = true;

    public void Init(Technology technology, EmptySlot parentSlot)
    {
        transform.SetParent(parentSlot.transform);
        ParentSlot = parentSlot;
        ParentSlot.Item = this;
        IndexSlot = ParentSlot.Index;
        transform.localScale = Vector3.one;
        Technology = technology;
        ui.Icon.sprite = technology.Icon;
        ui.OutOfService.gameObject.SetActive(!IsWorking);
    }

    public void SetWorking()
    {
        IsWorking = true;
        ui.OutOfService.gameObject.SetActive(false);
        RefreshSpaceShip(ParentSlot.SpaceShip);
    }

    /// <summary>
    /// A broken module is skipped by SpaceShip.ComputeBonus, so its own synergy icon is removed
    /// here.
    /// </summary>
    public void SetOutOfService()
    {
        IsWorking = false;
        ui.OutOfService.gameObject.SetActive(true);
        DestroySynergy();
        RefreshSpaceShip(ParentSlot.SpaceShip);
    }

    /// <summary>
    /// Dismantles the module (false) or destroys it in an adventure (true). Either way what it
    /// yields (ToScavenge) goes into its ship's cargo as far as there is room, and the bonuses are
    /// recomputed without it. For an adventure the tons gained come back as "get" results
    /// ("Type;tons"), already applied, for the result screen; otherwise null.
    /// </summary>
    public List<Result> Destroy(bool isDestroyedByAdventure)
    {
        SpaceShip spaceShip = ParentSlot.SpaceShip;
        DestroySynergy();
        // Frees the slot at once, so the scavenged resources can use it.
        Destroy();

        List<Result> results = new List<Result>();
        foreach (ResourceComposition resource in Technology.ToScavenge)
        {
            int tons = resource.Quantity - spaceShip.AddResource(resource.ResourceType, resource.Quantity);
            if (tons > 0)
            {
                results.Add(new Result("get", resource.ResourceType + ";" + tons, tons.ToString()));
            }
        }
        RefreshSpaceShip(spaceShip);
        return isDestroyedByAdventure ? results : null;
    }

    /// <summary>
    /// Lights this module as the partner of an adjacent module's synergy.
    /// </summary>
    public void ShowSynergyIcon()
    {
        ui.SynergyIcon.gameObject.SetActive(true);
    }

    public void HideSynergyIcon()
    {
        ui.SynergyIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Removes the synergy icon that SpaceShip.ComputeBonus placed on this module's slot.
    /// </summary>
    public void DestroySynergy()
    {
        if (ui.Synergy != null)
        {
            // Object's, as Destroy(bool) would take the object as a bool.
            Object.Destroy(ui.Synergy.gameObject);
            ui.Synergy = null;
        }
    }

    /// <summary>
    /// The warning icon tells of the player's ship only, so other ships leave it alone.
    /// </summary>
    private void RefreshSpaceShip(SpaceShip spaceShip)
    {
        spaceShip.ComputeBonus();
        if (spaceShip == GameplayManager.Instance.Player.SpaceShip)
        {
            spaceShip.RefreshWarningIcon();
        }
    }
}
