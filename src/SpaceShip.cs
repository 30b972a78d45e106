/*
 * Models a ship's cargo grid as a list of slot components. A slot's content is whatever
 * ResourceItem, TechnologyItem or BrokenSlotItem sits on its first child transform, so every query
 * walks the slots in list order and inspects child 0. Resource stacks hold at most 20 tons: adding
 * fills partial stacks of the same type before opening empty slots, and removing drains the first
 * matching stacks found. Placing a technology calls ComputeBonus, which rebuilds the bonus
 * multipliers, the player's range and drill values and the synergy icons, then redraws the Specs
 * bars. Init must run first, since it sorts the slots and numbers their Index values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Assets.Code.Model;
using System.Linq;

/// <summary>
/// Base specs and maintenance and broken-slot settings come from the Inspector, while the bonus
/// fields are overwritten on every ComputeBonus call.
/// </summary>
public class SpaceShip : MonoBehaviour
{
    /// <summary>
    /// Scene references for the ship view: Cargo is the parent that synergy icons are attached to,
    /// Slots is the object ShowCargo and HideCargo toggle, and ListEmptySlot is the cargo grid
    /// every lookup iterates.
    /// </summary>
    [Serializable]
    public class UI
    {
        public Transform Cargo;
        public Transform Slots;
        public Transform SpaceShipImage;
        public List<EmptySlot> ListEmptySlot;
        /// <summary>
        /// Bar display refreshed at the end of ComputeBonus; Init replaces it with the Specs passed
        /// in.
        /// </summary>
        public Specs Specs;
        /// <summary>
        /// Rescaled by UpdateParticleSize; when the array is null, that method does nothing.
        /// </summary>
        [Header("MiniSpaceShip")]
        public ParticleSystemScaler[] ParticleSystemsScaler;
    }

    public UI ui;
    public SpaceShipType Type;

    /// <summary>
    /// Base values, read through GetPower, GetEcosystem and GetResistance, which adjust them in
    /// easy mode before Specs turns them into bar counts.
    /// </summary>
    [Header("Spec")]
    [Tooltip("tcc")]
    public float Power;
    [Tooltip("trv")]
    public float Ecosystem;
    [Tooltip("res")]
    public float Resistance;

    /// <summary>
    /// Multipliers reset to 1 and rebuilt by ComputeBonus; Specs multiplies each base spec by its
    /// bonus to get the full bar count.
    /// </summary>
    [Tooltip("tcc")]
    [Header("Bonus")]
    public float BonusPower;
    [Tooltip("trv")]
    public float BonusEcosystem;
    [Tooltip("res")]
    public float BonusResistance;

    [Header("Maintenance")]
    public List<ResourceMaintenance> ListResourceMaintenance;

    /// <summary>
    /// RepairSlot consumes one unit of this type, read from the broken slot's own ship.
    /// </summary>
    [Header("Slots cassés")]
    public Assets.Code.Model.ResourceType ResourceBrokenSlot;
    public int CountBrokenSlotMin;
    public int CountBrokenSlotMax;

    [Header("Dimensions vue SpaceShip")]
    public float CargoScaleMobile = 0.9f;
    public float CargoScaleProbeMobile = 0.9f;
    public float CargoScalePC = 1;

    /// <summary>
    /// Easy mode scales Power by 0.8: a Power of 3 shows 1 bar in Specs, while the easy value 2.4
    /// shows 2 bars (1.52 rounded).
    /// </summary>
    public float GetPower()
    {
        return GameplayManager.Instance.Parameters.EasyGame ? Power * 0.8f : Power;
    }
    /// <summary>
    /// Easy mode adds 3.2, which under Specs' resistance formula is about 2.3 extra bars before
    /// rounding (3.2 × 100 / 14 / 10).
    /// </summary>
    public float GetResistance()
    {
        return GameplayManager.Instance.Parameters.EasyGame ? Resistance + 3.2F : Resistance;
    }
    /// <summary>
    /// Easy mode subtracts 0.8; because ComputeEcosystemValue falls as its input rises, this adds
    /// about 1.44 bars before rounding (0.8 × 18 / 10).
    /// </summary>
    public float GetEcosystem()
    {
        return GameplayManager.Instance.Parameters.EasyGame ? Ecosystem - 0.8F : Ecosystem;
    }


    /// <summary>
    /// Initialises each slot with this ship, then sorts the slots with EmptySlotComparer and
    /// numbers them 0, 1, 2 in the sorted order. The CreateTechnologyItem overload that takes an
    /// index looks slots up by this Index, so indices follow the comparer's order.
    /// </summary>
    public void Init(Specs spec)
    {
        ui.Specs = spec;

        for (int i = 0; i < ui.ListEmptySlot.Count; i++)
        {
            ui.ListEmptySlot[i].Init(this);
        }
        ui.ListEmptySlot.Sort(new EmptySlotComparer());

        int index = 0;
        ui.ListEmptySlot.ForEach((slot) => slot.Index = index++);
    }

    /// <summary>
    /// Both toggles skip silently when no Slots object is assigned.
    /// </summary>
    public void ShowCargo()
    {
        if (ui.Slots != null)
        {
            ui.Slots.gameObject.SetActive(true);
        }
    }

    public void HideCargo()
    {
        if (ui.Slots != null)
        {
            ui.Slots.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the first slot in list order that has no child, skipping the slot reported as
    /// ParentSlot of the player's SelectedResourceItem. Returns null when no slot qualifies. The
    /// loop keeps running after a match, but the null check keeps the first one.
    /// </summary>
    public EmptySlot GetEmptySlot()
    {
        EmptySlot emptySlotReturn = null;
        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlotReturn == null && emptySlot.transform.childCount == 0)
            {
                if (GameplayManager.Instance.SelectedResourceItem == null || emptySlot != GameplayManager.Instance.SelectedResourceItem.ParentSlot)
                {
                    emptySlotReturn = emptySlot;
                }
            }
        }

        return emptySlotReturn;
    }

    /// <summary>
    /// Retourne un emplacement où pourrait être stocké la ressource (soit avec emplacement identique et avec des places disponibles, soit un emplacement vide)
    /// </summary>
    public EmptySlot GetResourceItemForNewResource(Assets.Code.Model.ResourceType resourceType)
    {
        // First pass: a non-destroyed stack of the same type under 20 tons wins, even when an
        // empty slot comes earlier in the list; a stack at exactly 20 counts as full.
        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlot.transform.childCount > 0)
            {
                ResourceItem resourceItem = emptySlot.transform.GetChild(0).GetComponent<ResourceItem>();
                if (resourceItem != null && resourceItem.Resource.Type == resourceType && resourceItem.Tons < 20 && !resourceItem.IsDestroyed)
                {
                    return resourceItem.ParentSlot;
                }
            }
        }

        // Second pass runs only when no stack can take more, and returns the first slot with no
        // child. Unlike GetEmptySlot, it does not skip the selected item's slot. Null means the
        // cargo has no room.
        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlot.transform.childCount == 0)
            {
                return emptySlot;
            }
        }

        return null;
    }

    /// <summary>
    /// Retourne la première ressource du type donné trouvée dans la cargaison
    /// </summary>
    public ResourceItem GetResourceItemForLosingResource(Assets.Code.Model.ResourceType resourceType)
    {
        ResourceItem result = null;

        // Takes the first matching non-destroyed stack in slot order, so losses drain stacks from
        // the front of the list; null when none is found.
        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlot.transform.childCount > 0)
            {
                ResourceItem resourceItem = emptySlot.transform.GetChild(0).GetComponent<ResourceItem>();

                if (resourceItem != null && resourceItem.Resource.Type == resourceType && !resourceItem.IsDestroyed)
                {
                    return resourceItem;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Includes broken and destroyed technologies alike; callers filter on IsWorking or IsDestroyed
    /// themselves.
    /// </summary>
    public List<TechnologyItem> GetTechnologies()
    {
        List<TechnologyItem> result = new List<TechnologyItem>();

        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlot.transform.childCount > 0)
            {
                TechnologyItem technologyItem = emptySlot.transform.GetChild(0).GetComponent<TechnologyItem>();
                if (technologyItem != null)
                {
                    result.Add(technologyItem);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Checks the first child of each slot for all three item kinds; a child carrying more than one
    /// of these components is added once per component.
    /// </summary>
    public List<SlotItem> GetSlotItems()
    {
        List<SlotItem> result = new List<SlotItem>();

        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlot.transform.childCount > 0)
            {
                TechnologyItem technologyItem = emptySlot.transform.GetChild(0).GetComponent<TechnologyItem>();
                ResourceItem resourceItem = emptySlot.transform.GetChild(0).GetComponent<ResourceItem>();
                BrokenSlotItem brokenSlotItem = emptySlot.transform.GetChild(0).GetComponent<BrokenSlotItem>();

                if (technologyItem != null)
                {   
                    result.Add(technologyItem);
                }

                if (resourceItem != null)
                {
                    result.Add(resourceItem);
                }

                if (brokenSlotItem != null)
                {
                    result.Add(brokenSlotItem);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Retourne la Liste des types des technologies présentes dans la cargaison
    /// </summary>
    public List<TechnologyType> GetTechnologieTypeInCargo()
    {
        List<TechnologyType> result = new List<TechnologyType>();

        List<TechnologyItem> technologyItems = this.GetTechnologies();

        foreach (TechnologyItem technologyItem in technologyItems)
        {
            // Only working technologies count, and each type appears once however many items share
            // it.
            if (!result.Contains(technologyItem.Technology.Type) && technologyItem.IsWorking)
            {
                result.Add(technologyItem.Technology.Type);

            }
        }

        return result;
    }

    /// <summary>
    /// Retourne la dernière technologie du type donné présente dans la cargaison
    /// </summary>
    public TechnologyItem GetTechnology(TechnologyType technologyType)
    {
        TechnologyItem result = null;

        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlot.transform.childCount > 0)
            {
                TechnologyItem technologyItem = emptySlot.transform.GetChild(0).GetComponent<TechnologyItem>();

                // No break, so a later match overwrites an earlier one, and the result is the last
                // item of that type in slot order, whether working or not.
                if (technologyItem != null && technologyItem.Technology.Type == technologyType)
                {
                    result = technologyItem;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Non-destroyed stacks in slot order; the counting and type queries below build on this list,
    /// so destroyed stacks never add to totals.
    /// </summary>
    public List<ResourceItem> GetResources()
    {
        List<ResourceItem> result = new List<ResourceItem>();

        foreach (EmptySlot emptySlot in this.ui.ListEmptySlot)
        {
            if (emptySlot.transform.childCount > 0)
            {
                ResourceItem resourceItem = emptySlot.transform.GetChild(0).GetComponent<ResourceItem>();
                if (resourceItem != null && !resourceItem.IsDestroyed)
                {
                    result.Add(resourceItem);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Retourne la Liste des types de ressources présentes dans la cargaison
    /// </summary>
    public List<Assets.Code.Model.ResourceType> GetResourceTypeInCargo()
    {
        List<Assets.Code.Model.ResourceType> result = new List<Assets.Code.Model.ResourceType>();

        List<ResourceItem> resourceItems = this.GetResources();

        foreach (ResourceItem resourceItem in resourceItems)
        {
            if (!result.Contains(resourceItem.Resource.Type))
            {
                result.Add(resourceItem.Resource.Type);
            }
        }

        return result;
    }

    /// <summary>
    /// Retourne vrai s'il y a au moins quantity tonnes de la ressource dans la cargaison
    /// </summary>
    public bool HasResourceQuantity(Assets.Code.Model.ResourceType resourceType, int quantity)
    {
        // Subtracts every matching stack from the request. With stacks of 12 and 9 tons and a
        // request of 20, quantity ends at -1 and the result is true. A request of zero or less is
        // always true.
        List<ResourceItem> resourceItems = this.GetResources();
        foreach (ResourceItem resourceItem in resourceItems)
        {
            if (resourceItem.Resource.Type == resourceType)
            {
                quantity -= resourceItem.Tons;
            }
        }

        return quantity <= 0;
    }

    /// <summary>
    /// Pays each ToBuild entry by draining matching stacks from the cargo of parentSlot's
    /// SpaceShip, then places the technology in parentSlot. If the cargo runs short, the loop for
    /// that entry stops, but the item is still created; no sufficiency check happens here.
    /// </summary>
    public TechnologyItem CreateTechnologyItemWithResourceConsumption(TechnologyType technologyType, EmptySlot parentSlot)
    {
        Technology technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
        foreach (var resourceComposition in technology.ToBuild)
        {
            int quantity = resourceComposition.Quantity;

            while (quantity > 0)
            {
                ResourceItem resourceItem = parentSlot.SpaceShip.GetResourceItemForLosingResource(resourceComposition.ResourceType);
                if (resourceItem)
                {
                    // Example: a cost of 15 against stacks of 12 and 8 destroys the 12-ton stack
                    // (3 left), then leaves the 8-ton stack at 5. A stack equal to the remaining
                    // cost is destroyed, not left at 0.
                    if ((resourceItem.Tons - quantity) > 0)
                    {
                        resourceItem.NewQuantity(resourceItem.Tons - quantity);
                        quantity = 0;
                    }
                    else
                    {
                        quantity -= resourceItem.Tons;
                        resourceItem.Destroy();
                    }
                }
                else
                {
                    break;
                }
            }
        }

        return this.CreateTechnologyItem(technology, parentSlot);
    }

    /// <summary>
    /// Places a technology in the slot whose Index equals indexSlot (see Init), without consuming
    /// resources. Returns null if no slot has that index or the slot's Item is already set.
    /// </summary>
    public TechnologyItem CreateTechnologyItem(TechnologyType technologyType, int indexSlot)
    {
        Technology technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
        EmptySlot emptySlot = this.ui.ListEmptySlot.Find(es => es.Index == indexSlot);

        if (emptySlot != null && emptySlot.Item == null)
        {
            return this.CreateTechnologyItem(technology, emptySlot);
        }

        return null;
    }

    /// <summary>
    /// Places a technology in the first free slot from GetEmptySlot, without consuming resources;
    /// returns null when the cargo is full.
    /// </summary>
    public TechnologyItem CreateTechnologyItem(TechnologyType technologyType)
    {
        Technology technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);

        EmptySlot emptySlot = this.GetEmptySlot();
        if (emptySlot != null)
        {
            return this.CreateTechnologyItem(technology, emptySlot);
        }

        return null;
    }

    /// <summary>
    /// Common end of the creation overloads: instantiates the technology prefab at the slot
    /// position and passes it the slot through Init. It then clears CurrentEmptySlot and recomputes
    /// bonuses, so the new item's effects and synergies show at once.
    /// </summary>
    public TechnologyItem CreateTechnologyItem(Technology technology, EmptySlot parentSlot)
    {
        Transform newTechnologyItemTransform = Instantiate(RenderingReference.Instance.RenderingData.PrefabTechnologyItem.Reference, parentSlot.transform.position, Quaternion.identity) as Transform;
        TechnologyItem technologyItem = newTechnologyItemTransform.GetComponent<TechnologyItem>();
        technologyItem.Init(technology, parentSlot);
        GameplayManager.Instance.CurrentEmptySlot = null;

        this.ComputeBonus();

        return technologyItem;
    }

    /// <summary>
    /// True only if some technology of this type in cargo has IsWorking set.
    /// </summary>
    public bool HasWorkingTechnology(TechnologyType technologyType)
    {
        return GetTechnologieTypeInCargo().Contains(technologyType);
    }

    /// <summary>
    /// Looks only at the first technology of that type in slot order: if that one works, the result
    /// is false even when a later one of the same type is broken.
    /// </summary>
    public bool IsTechnologyBroken(TechnologyType technologyType)
    {
        List<TechnologyItem> technologyItems = GetTechnologies();
        TechnologyItem technologyItem = technologyItems.Find(t => t.Technology.Type == technologyType);
        return technologyItem != null && !technologyItem.IsWorking;
    }

    /// <summary>
    /// The icon is hidden when every technology works, including when the cargo holds none.
    /// </summary>
    public void RefreshWarningIcon()
    {
        List<TechnologyItem> technologyItems = GetTechnologies();
        bool isThereATechnologyBroken = technologyItems.Exists(t => !t.IsWorking);
        if (isThereATechnologyBroken)
        {
            MainView.Instance.ShowSpaceshipBreakedIcon();
        }
        else
        {
            MainView.Instance.HideSpaceshipBreakedIcon();
        }
    }

    /// <summary>
    /// Rebuilds every derived value from scratch. Multipliers start at 1 and the player's ranges at
    /// 0; then each working, non-destroyed technology adds its own factors and any synergies with
    /// orthogonally adjacent partners. Player fields and the galaxy range displays change only when
    /// this is the player's current ship; the bonus fields and the Specs bars are updated for any
    /// ship.
    /// </summary>
    public void ComputeBonus()
    {
        List<TechnologyItem> technologyItems = GetTechnologies();

        // Each flag gates one family of contributions below: a factor applies only while the ship
        // has a working technology of the matching type.
        bool hasTelescope = this.HasWorkingTechnology(TechnologyType.Telescope);
        bool hasSpaceFolder = this.HasWorkingTechnology(TechnologyType.SpaceFolder);
        bool hasInterplanetaryReactor = this.HasWorkingTechnology(TechnologyType.InterplanetaryReactor);
        bool hasDrill = this.HasWorkingTechnology(TechnologyType.Drill);

        bool hasShieldGenerator = this.HasWorkingTechnology(TechnologyType.ShieldGenerator);
        bool hasCryonics = this.HasWorkingTechnology(TechnologyType.Cryonics);

        // Reset on every call, so repeated calls do not compound the multipliers.
        BonusResistance = 1;
        BonusEcosystem = 1;
        BonusPower = 1;

        bool isCurrentSpaceShip = this == GameplayManager.Instance.Player.SpaceShip;
        if (isCurrentSpaceShip) {
            GameplayManager.Instance.Player.TelescopeRange = 0f;
            GameplayManager.Instance.Player.SpaceFolderRange = 0f;
            GameplayManager.Instance.Player.InterplanetaryRange = 0f;
            // Drill capacity starts at 1 only with a working drill, so the later multiplications
            // keep it at 0 otherwise.
            GameplayManager.Instance.Player.DrillCapacity = hasDrill ? 1 : 0;
        }

        // All synergy icons are hidden first; the loop below shows the icon again on each partner
        // found adjacent.
        foreach (TechnologyItem technologyItem in technologyItems)
        {
            technologyItem.HideSynergyIcon();
        }
        foreach (TechnologyItem technologyItem in technologyItems)
        {
            if (technologyItem.IsWorking && !technologyItem.IsDestroyed)
            {
                // Res, Trv and Tcc multiply: two working items with Res 1.1 and 1.2 give
                // BonusResistance 1.32 while a shield generator works. Tcc is gated by the space
                // folder flag.
                if (technologyItem.Technology.Res != 0 && hasShieldGenerator)
                {
                    BonusResistance *= technologyItem.Technology.Res;
                }

                if (technologyItem.Technology.Trv != 0 && hasCryonics)
                {
                    BonusEcosystem *= technologyItem.Technology.Trv;
                }

                if (technologyItem.Technology.Tcc != 0 && hasSpaceFolder)
                {
                    BonusPower *= technologyItem.Technology.Tcc;
                }

                // Range contributions add up and are scaled by 64, so a TelescopeRange of 2 adds
                // 128.
                if (technologyItem.Technology.TelescopeRange != 0 && hasTelescope && isCurrentSpaceShip)
                {
                    GameplayManager.Instance.Player.TelescopeRange += technologyItem.Technology.TelescopeRange * 64;
                }

                if (technologyItem.Technology.SpaceFolderRange != 0 && hasSpaceFolder && isCurrentSpaceShip)
                {
                    GameplayManager.Instance.Player.SpaceFolderRange += technologyItem.Technology.SpaceFolderRange * 64;
                }

                // Drill values multiply onto the starting capacity of 1.
                if (technologyItem.Technology.Drill != 0 && hasDrill && isCurrentSpaceShip)
                {
                    GameplayManager.Instance.Player.DrillCapacity *= technologyItem.Technology.Drill;
                }

                // Partners are measured against this slot, and synergy icons for this item are
                // placed at it.
                EmptySlot technologyParentSlot = technologyItem.ParentSlot;
                // Runs before the synergy loop below, which may assign a new icon to ui.Synergy.
                technologyItem.DestroySynergy();

                for (int i = 0; i < technologyItem.Technology.Synergies.Count; i++)
                {
                    Synergy synergy = technologyItem.Technology.Synergies[i];

                    // Each synergy is tested against every working, non-destroyed item of the
                    // target type. Two adjacent partners of that type therefore apply the bonus
                    // twice, and two items whose synergies name each other are counted once from
                    // each side.
                    foreach (TechnologyItem secondTechnologyItem in technologyItems)
                    {
                        if (secondTechnologyItem.IsWorking && !secondTechnologyItem.IsDestroyed && secondTechnologyItem.Technology.Type == synergy.Technology)
                        {
                            // -1 marks no adjacency. Only the four orthogonal neighbours give an
                            // angle, used to rotate the icon: 180 for IndexX − 1, 0 for IndexX +
                            // 1, 90 for IndexY − 1 and -90 for IndexY + 1. Diagonal neighbours
                            // give no synergy.
                            int angle = -1;
                            if ((secondTechnologyItem.ParentSlot.IndexX == technologyParentSlot.IndexX - 1) && (secondTechnologyItem.ParentSlot.IndexY == technologyParentSlot.IndexY))
                            {
                                angle = 180;
                            }
                            else if ((secondTechnologyItem.ParentSlot.IndexX == technologyParentSlot.IndexX + 1) && (secondTechnologyItem.ParentSlot.IndexY == technologyParentSlot.IndexY))
                            {
                                angle = 0;
                            }
                            else if ((secondTechnologyItem.ParentSlot.IndexY == technologyParentSlot.IndexY - 1) && (secondTechnologyItem.ParentSlot.IndexX == technologyParentSlot.IndexX))
                            {
                                angle = 90;
                            }
                            else if ((secondTechnologyItem.ParentSlot.IndexY == technologyParentSlot.IndexY + 1) && (secondTechnologyItem.ParentSlot.IndexX == technologyParentSlot.IndexX))
                            {
                                angle = -90;
                            }

                            if (angle != -1)
                            {
                                // Fuel, Oxygen and Hull multiply the power, ecosystem and
                                // resistance bonuses for any ship. The range and drill cases need
                                // the matching working technology and the player's ship. The
                                // interplanetary bonus is added without the 64 scale.
                                switch (synergy.Competence)
                                {
                                    case TechnologyCompetenceType.Fuel:
                                        BonusPower *= synergy.Bonus;
                                        break;

                                    case TechnologyCompetenceType.Oxygen:
                                        BonusEcosystem *= synergy.Bonus;
                                        break;

                                    case TechnologyCompetenceType.Hull:
                                        BonusResistance *= synergy.Bonus;
                                        break;

                                    case TechnologyCompetenceType.TelescopRange:
                                        if (hasTelescope && isCurrentSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.TelescopeRange += synergy.Bonus * 64f;
                                        }
                                        break;

                                    case TechnologyCompetenceType.CosmicFolderRange:
                                        if (hasSpaceFolder && isCurrentSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.SpaceFolderRange += synergy.Bonus * 64f;
                                        }
                                        break;

                                    case TechnologyCompetenceType.InterplanetaryReactor:
                                        if (hasInterplanetaryReactor && isCurrentSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.InterplanetaryRange += synergy.Bonus;
                                        }
                                        break;

                                    case TechnologyCompetenceType.Drill:
                                        if (hasDrill && isCurrentSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.DrillCapacity *= synergy.Bonus;
                                        }
                                        break;  
                                    default:
                                        break;


                                }

                                // One icon per matched pair, rotated by the angle and reparented
                                // under Cargo with worldPositionStays false. It is then pinned to
                                // the slot's anchoredPosition and made the last sibling, so it
                                // renders after the earlier children of Cargo.
                                Transform synergyTransform = Instantiate(RenderingReference.Instance.RenderingData.PrefabSynergyIcon.Reference, technologyParentSlot.transform.position, Quaternion.Euler(0, 0, angle)) as Transform;

                                // When an item has several matched synergies, ui.Synergy keeps
                                // only the most recent icon.
                                technologyItem.ui.Synergy = synergyTransform;
                                synergyTransform.SetParent(this.ui.Cargo, false);
                                RectTransform rect = synergyTransform.GetComponent<RectTransform>();
                                rect.SetAsLastSibling();
                                rect.anchoredPosition = technologyParentSlot.GetComponent<RectTransform>().anchoredPosition;

                                secondTechnologyItem.ShowSynergyIcon();

                                // Achievement unlocks only for synergies on the player's current
                                // ship.
                                if (isCurrentSpaceShip)
                                {
                                    AchievementManager.Instance.UnlockAchievement(AchievementType.Synergie);
                                }
                            }
                        }
                    }
                }
            }
        }

        // The range displays refresh once, after all additions are done.
        if (isCurrentSpaceShip)
        {
            View.Instance.GalaxyView.UpdateTelescopeRange();
            View.Instance.GalaxyView.UpdateSpaceFolderRange();
        }

        // Specs reads the three bonus fields, so it must run after they are final.
        this.ui.Specs.InitSpecs(this);
    }

    /// <summary>
    /// Ajouter la ressource resourceType à unn emplacement dont le stockage n'est pas plein. Retourne la quantité non ajoutable.
    /// </summary>
    public int AddResource(Assets.Code.Model.ResourceType resourceType, int totalQuantity, bool onlyEmptySlot = false)
    {
        bool iterate = true;
        // Each pass fills one slot. The loop stops when everything is stored or no slot is left,
        // and the leftover is returned. Example: 12 tons onto a 15-ton stack caps it at 20 and
        // leaves 7; the next pass finds that stack full and opens an empty slot with 7.
        while (totalQuantity > 0 && iterate)
        {
            // With onlyEmptySlot, partial stacks are ignored and each pass opens a new stack in
            // the next free slot.
            EmptySlot emptySlot = onlyEmptySlot ? this.GetEmptySlot() : this.GetResourceItemForNewResource(resourceType);
            if (emptySlot != null)
            {
                // An empty slot yields null here and takes the branch that creates a new stack.
                ResourceItem takenResourceItem = emptySlot.Item as ResourceItem;
                if (takenResourceItem != null && !onlyEmptySlot)
                {
                    if (takenResourceItem.Tons + totalQuantity > 20)
                    {
                        totalQuantity -= 20 - takenResourceItem.Tons;
                        takenResourceItem.NewQuantity(20);
                    }
                    else
                    {
                        takenResourceItem.NewQuantity(takenResourceItem.Tons + totalQuantity);
                        totalQuantity = 0;
                    }
                }
                else
                {
                    Transform newResourceItemTransform = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference, emptySlot.transform.position, Quaternion.identity) as Transform;
                    ResourceItem resourceItem = newResourceItemTransform.GetComponent<ResourceItem>();

                    // Parenting makes the slot non-empty at once, so the next pass's lookups move
                    // past it; the scale is reset after reparenting.
                    newResourceItemTransform.SetParent(emptySlot.transform);
                    resourceItem.transform.localScale = Vector3.one;

                    // New stacks hold at most 20 tons, so 45 tons into empty cargo makes stacks of
                    // 20, 20 and 5.
                    int newQuantity = Math.Min(totalQuantity, 20);
                    totalQuantity -= newQuantity;

                    resourceItem.Init(emptySlot, resourceType, newQuantity);
                }
            }
            else
            {
                iterate = false;
            }
        }

        return totalQuantity;
    }

    /// <summary>
    /// Takes each ToRepair cost through LoseResource, which removes whatever is available without
    /// failing, then marks the item working; sufficiency is not checked here.
    /// </summary>
    public void RepareTechnology(TechnologyItem technologyItem)
    {
        for (int i = 0; i < technologyItem.Technology.ToRepair.Count; i++)
        {
            ResourceComposition res = technologyItem.Technology.ToRepair[i];
            LoseResource(res.ResourceType, res.Quantity);
        }

        SoundReference.Instance.PlayRepair();
        technologyItem.SetWorking();
    }
    /// <summary>
    /// Costs one Omega unit instead of the ToRepair list, and also unlocks the Omega repair
    /// achievement and shows the repairCompleted popup.
    /// </summary>
    public void RepareTechnologyWithOmega(TechnologyItem technologyItem)
    {
        LoseResource(Assets.Code.Model.ResourceType.Omega, 1);

        SoundReference.Instance.PlayRepair();
        technologyItem.SetWorking();

        AchievementManager.Instance.UnlockAchievement(AchievementType.RepairWithOmega);

        View.Instance.ShowPopup("repairCompleted", null, TextAnchor.UpperCenter);
    }

    /// <summary>
    /// Détruit les unité de resourceType en quantité quantity puis return la quantité de resource effectivement utilisé
    /// </summary>
    public int LoseResource(Assets.Code.Model.ResourceType resourceType, int quantity)
    {
        // Returns 0 when the cargo holds no resources of any type; if only this type is absent,
        // the loop below also ends with 0.
        if (GetResources().Count == 0)
        {
            return 0;
        }

        int realQuantity = 0;

        bool iterate = true;
        // Example: stacks of 8 and 20 tons and a quantity of 10. The 8-ton stack is destroyed (8
        // counted, 2 left), then the 20-ton stack drops to 18, and the result is 10. A stack equal
        // to the remainder is destroyed rather than left at 0.
        while (quantity > 0 && iterate)
        {
            // Progress relies on the next lookup not returning the stack just destroyed; the
            // lookup skips stacks whose IsDestroyed is set.
            ResourceItem resourceItem = this.GetResourceItemForLosingResource(resourceType);

            if (resourceItem != null)
            {
                if ((resourceItem.Tons - quantity) <= 0)
                {
                    realQuantity += resourceItem.Tons;
                    quantity -= resourceItem.Tons;
                    resourceItem.Destroy();
                }
                else
                {
                    realQuantity += quantity;
                    resourceItem.NewQuantity(resourceItem.Tons - quantity);
                    quantity = 0;
                }
            }
            else
            {
                iterate = false;
            }
        }
        return realQuantity;
    }

    /// <summary>
    /// Repairs GameplayManager's CurrentEmptySlot. The cost type comes from that slot's ship, but
    /// the unit is taken from this ship's cargo. The repair goes ahead even when LoseResource
    /// removes nothing.
    /// </summary>
    public void RepairSlot()
    {
        EmptySlot currentEmptySlot = GameplayManager.Instance.CurrentEmptySlot;
        this.LoseResource(currentEmptySlot.SpaceShip.ResourceBrokenSlot, 1);
        currentEmptySlot.IsBroken = false;

        BrokenSlotItem brokenSlotItem = currentEmptySlot.GetComponentInChildren<BrokenSlotItem>();
        brokenSlotItem.Destroy();
        SoundReference.Instance.PlayRepair();
    }

    /// <summary>
    /// Sum of tons over non-destroyed stacks of the type; HasResourceQuantity makes the same walk
    /// to answer a threshold question.
    /// </summary>
    public int GetResourceCount(Assets.Code.Model.ResourceType resourceType)
    {
        int resourceCount = 0;

        List<ResourceItem> resourceItems = this.GetResources();
        foreach (ResourceItem resourceItem in resourceItems)
        {
            if (resourceItem.Resource.Type == resourceType)
            {
                resourceCount += resourceItem.Tons;
            }
        }

        return resourceCount;
    }

    /// <summary>
    /// Forwards to each ParticleSystemScaler; a null array is skipped.
    /// </summary>
    public void UpdateParticleSize()
    {
        if (this.ui.ParticleSystemsScaler != null)
        {
            for (int i = 0; i < this.ui.ParticleSystemsScaler.Length; i++)
            {
                this.ui.ParticleSystemsScaler[i].UpdateParticleSize();
            }
        }
    }
}
