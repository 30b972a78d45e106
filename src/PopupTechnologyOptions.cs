using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A module's details and choices: repair, repair with one Omega, dismantle. The same choices as
/// the module's ContextualMenu.
/// </summary>
public class PopupTechnologyOptions : Popup
{
    [System.Serializable]
    public class UI
    {
        public Image Icon;
        public Text Name;
        public Button RepareButton;
        public Button RepareOmegaButton;
        public Image[] ResourceRepairIcon;
        public Text[] ResourceRepairText;
        public Image[] ResourceDismantleIcon;
        public Text[] ResourceDismantleText;
    }

    public UI ui;

    private TechnologyItem _technologyItem;

    /// <summary>
    /// Repair is offered for a module that is not working when the cargo holds every repair cost,
    /// the Omega repair when it holds one Omega. The description's key is the technology's
    /// abbreviation followed by "Desc".
    /// </summary>
    public void Show(TechnologyItem technologyItem)
    {
        _technologyItem = technologyItem;
        Technology technology = technologyItem.Technology;
        SpaceShip spaceShip = technologyItem.ParentSlot.SpaceShip;
        ui.Icon.sprite = technology.Icon;
        ui.Name.text = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);

        ShowResources(technology.ToRepair, ui.ResourceRepairIcon, ui.ResourceRepairText, !technologyItem.IsWorking);
        bool canRepair = !technologyItem.IsWorking;
        foreach (ResourceComposition cost in technology.ToRepair)
        {
            canRepair &= spaceShip.HasResourceQuantity(cost.ResourceType, cost.Quantity);
        }
        ui.RepareButton.gameObject.SetActive(canRepair);
        ui.RepareOmegaButton.gameObject.SetActive(!technologyItem.IsWorking && spaceShip.HasResourceQuantity(ResourceType.Omega, 1));
        ShowResources(technology.ToScavenge, ui.ResourceDismantleIcon, ui.ResourceDismantleText, true);

        Show(LanguageDictionary.Instance.GetInterfaceDesc(technology.abbreviation + "Desc"));
    }

    public void RepareTechnology()
    {
        _technologyItem.ParentSlot.SpaceShip.RepareTechnology(_technologyItem);
        View.Instance.ShowPopup("repairCompleted", null, TextAnchor.UpperCenter);
        Hide();
    }

    /// <summary>
    /// SpaceShip.RepareTechnologyWithOmega shows the completion message itself.
    /// </summary>
    public void RepareTechnologyWithOmega()
    {
        _technologyItem.ParentSlot.SpaceShip.RepareTechnologyWithOmega(_technologyItem);
        Hide();
    }

    /// <summary>
    /// As in ContextualMenu.DismantleTechnology, dismantling a space folder unlocks an achievement.
    /// </summary>
    public void DismantleTechnology()
    {
        if (_technologyItem.Technology.Type == TechnologyType.SpaceFolder)
        {
            AchievementManager.Instance.UnlockAchievement(AchievementType.DismantleSpaceFolder);
        }
        SoundReference.Instance.PlayDismontle();
        _technologyItem.Destroy(false);
        Hide();
    }

    private void ShowResources(List<ResourceComposition> resources, Image[] icons, Text[] texts, bool show)
    {
        for (int i = 0; i < icons.Length; i++)
        {
            bool isShown = show && i < resources.Count;
            icons[i].gameObject.SetActive(isShown);
            if (isShown)
            {
                icons[i].sprite = Data.Instance.Resources.Find(r => r.Type == resources[i].ResourceType).IconBuild;
                texts[i].text = resources[i].Quantity.ToString();
            }
        }
    }
}
