/*
 * Fills one row of the build popup from a Technology and the ship's cargo: Init shows the icon and
 * the localized name, then walks the cost slots, marks each cost green or red by whether the ship
 * holds it, and enables the build button only when every cost is met. Build and ShowDescription
 * forward the row's technology to View, so Init must run before either is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One known technology in the build popup: its costs, green when the cargo holds them, red
/// otherwise.
/// </summary>
public class TechnologyBar : MonoBehaviour
{
    [System.Serializable]
    public class UI { public Image Icon; public Text Name; public Image[] ResourceIcons; public Text[] ResourceQuantities; public Button BuildButton; public Button DescriptionButton; };

    public UI ui;

    public TechnologyType TechnologyType;

    /// <summary>
    /// Kept by Init only for ShowDescription.
    /// </summary>
    private Technology _technology;

    public void Init(Technology technology, SpaceShip spaceShip)
    {
        _technology = technology;
        TechnologyType = technology.Type;
        gameObject.SetActive(true);
        ui.Icon.sprite = technology.Icon;
        ui.Name.text = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);

        bool canBuild = true;
        for (int i = 0; i < ui.ResourceQuantities.Length; i++)
        {
            // Slots past the technology's cost count are hidden: with 4 slots and 2 costs, slots 0
            // and 1 show and slots 2 and 3 are hidden.
            bool isCost = i < technology.ToBuild.Count;
            ui.ResourceIcons[i].gameObject.SetActive(isCost);
            ui.ResourceQuantities[i].gameObject.SetActive(isCost);
            if (isCost)
            {
                ResourceComposition cost = technology.ToBuild[i];
                bool hasCost = spaceShip.HasResourceQuantity(cost.ResourceType, cost.Quantity);
                // A single missing cost turns canBuild false; with no costs at all it stays true
                // and the button is enabled.
                canBuild &= hasCost;
                // The icon comes from the Data resource entry whose Type matches this cost.
                ui.ResourceIcons[i].sprite = Data.Instance.Resources.Find(r => r.Type == cost.ResourceType).IconBuild;
                ui.ResourceQuantities[i].text = cost.Quantity.ToString();
                ui.ResourceQuantities[i].color = hasCost ? RenderingReference.Instance.RenderingData.Green : RenderingReference.Instance.RenderingData.Red;
            }
        }
        ui.BuildButton.interactable = canBuild;
    }

    public void Build()
    {
        // Only the type is passed; the popup does the building.
        View.Instance.PopupTechnology.Build(TechnologyType);
    }

    /// <summary>
    /// The description's key is the technology's abbreviation followed by "Desc".
    /// </summary>
    public void ShowDescription()
    {
        View.Instance.ShowPopup(_technology.abbreviation + "Desc");
    }
}
