using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The build options of an empty slot: one TechnologyBar per known technology, in the order of
/// Player.ListKnownTechnologies.
/// </summary>
public class PopupTechnology : Popup
{
    [System.Serializable]
    public class UI { public Transform Panel; public List<TechnologyBar> TechnologyBar = new List<TechnologyBar>(); };

    public UI ui;

    private EmptySlot _emptySlot;

    /// <summary>
    /// Builds one bar a frame until every known technology has its own.
    /// </summary>
    public IEnumerator CreateTechnologyBar()
    {
        List<TechnologyType> technologies = GameplayManager.Instance.Player.ListKnownTechnologies;
        while (ui.TechnologyBar.Count < technologies.Count)
        {
            AddTechnologyBar(technologies[ui.TechnologyBar.Count]);
            yield return null;
        }
    }

    /// <summary>
    /// Bars follow the known technologies as they are now: one is added for a technology learned
    /// since, and those beyond a forgotten one are hidden.
    /// </summary>
    public void ShowPopupBuildOptions(EmptySlot emptySlot)
    {
        _emptySlot = emptySlot;
        List<TechnologyType> technologies = GameplayManager.Instance.Player.ListKnownTechnologies;
        for (int i = 0; i < technologies.Count || i < ui.TechnologyBar.Count; i++)
        {
            if (i == ui.TechnologyBar.Count)
            {
                AddTechnologyBar(technologies[i]);
            }
            if (i < technologies.Count)
            {
                TechnologyType type = technologies[i];
                ui.TechnologyBar[i].Init(Data.Instance.Technologies.Find(t => t.Type == type), emptySlot.SpaceShip);
            }
            else
            {
                ui.TechnologyBar[i].gameObject.SetActive(false);
            }
        }
        Show();
    }

    /// <summary>
    /// Builds in the slot given to ShowPopupBuildOptions, only when the cargo holds every cost.
    /// </summary>
    public void Build(TechnologyType technologyType)
    {
        SpaceShip spaceShip = _emptySlot.SpaceShip;
        Technology technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
        if (technology.ToBuild.TrueForAll(r => spaceShip.HasResourceQuantity(r.ResourceType, r.Quantity)))
        {
            SoundReference.Instance.PlayCraft();
            spaceShip.CreateTechnologyItemWithResourceConsumption(technologyType, _emptySlot);
            Hide();
        }
    }

    private void AddTechnologyBar(TechnologyType technologyType)
    {
        Transform bar = Instantiate(RenderingReference.Instance.RenderingData.PrefabTechnologyBar.Reference) as Transform;
        bar.SetParent(ui.Panel, false);
        TechnologyBar technologyBar = bar.GetComponent<TechnologyBar>();
        technologyBar.TechnologyType = technologyType;
        ui.TechnologyBar.Add(technologyBar);
    }
}
