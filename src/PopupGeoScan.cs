/*
 * Fills the scan popup from the player's selected object, which must implement IHasResources or
 * the cast throws. Each resource with tons above zero takes the next icon slot in order, showing a
 * red "-" under 11 tons and a green "+" from 11 up; unused icon slots are hidden. The anomaly
 * panel shows only for a planet that has an artifact, and every opening unlocks the scan
 * achievement.
 */
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PopupGeoScan : Popup
{
    #region > Inspector

    public UI ui;

    [Serializable]
    public class UI { public List<Image> ResourceIcon; public List<Text> ResourceValue; public RectTransform PanelAnomaly; };

    #endregion

    #region < Public methods >

    public override void Show()
    {
        base.Show();
        IHasResources planetInfo = (IHasResources)GameplayManager.Instance.Player.SelectedSpatialObjectInfo;

        int it = 0;
        // The icon and value lists need at least as many entries as there are resources with tons,
        // because they are indexed directly.
        for (int i = 0; i < planetInfo.ListResourceQuantity.Count; i++)
        {
            var resourceQuantity = planetInfo.ListResourceQuantity[i];
            if (resourceQuantity.Tons > 0)
            {
                var resource = Data.Instance.Resources.Find((r) => r.Type == resourceQuantity.ResourceType);
                ui.ResourceIcon[it].gameObject.SetActive(true);
                ui.ResourceIcon[it].sprite = resource.IconBuild;
                // Example: 10 tons shows a red "-", while 11 tons shows a green "+".
                if (resourceQuantity.Tons < 11)
                {
                    ui.ResourceValue[it].text = "-";
                    ui.ResourceValue[it].color = RenderingReference.Instance.RenderingData.Red;
                }
                else
                {
                    ui.ResourceValue[it].text = "+";
                    ui.ResourceValue[it].color = RenderingReference.Instance.RenderingData.Green;
                }
                it++;
            }
        }

        for (; it < ui.ResourceIcon.Count; it++)
        {
            ui.ResourceIcon[it].gameObject.SetActive(false);
        }

        PlanetInfo planet = GameplayManager.Instance.Player.SelectedSpatialObjectInfo as PlanetInfo;
        if (planet != null)
        {
            ui.PanelAnomaly.gameObject.SetActive(planet.HasArtifact);
        }
        else
        {
            ui.PanelAnomaly.gameObject.SetActive(false);
        }

        AchievementManager.Instance.UnlockAchievement(AchievementType.ScanAPlanet);
    }

    #endregion
}
