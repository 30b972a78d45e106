/*
 * Lets the player refill one ship gauge at the selected space station and reports the result.
 * LoadView unlocks an achievement once the view has finished appearing, and OnEnable re-enables
 * the station button each time the view is shown. DeliverRessource runs on a click: it reads the
 * selected spatial object as a SpaceStationInfo, passes that station's gauge type to
 * GameplayManager, and then either opens the LegacyRed view or shows a result popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;

/// <summary>
/// The view of the space station.
/// </summary>
public class SpaceStationView : MonoBehaviour
{
    /// <summary>
    /// This structure can be used to make new nameGroups : each functionality of the view must end inside a nameGroup
    /// </summary>
    [System.Serializable]
    public class UI
    {
        // there is no UI.ViewConfiguration anymore (nor condition), as the buttons are present on the interface even if the station can only deiliver the right type of resource.
        public Button StationButton;
    }

    public UI ui;

    /// <summary>
    /// LoadView is called right after a view is fully loaded (i.e. the animation of view change is complete)
    /// </summary>
    public void LoadView()
    {
        AchievementManager.Instance.UnlockAchievement(AchievementType.EnterSpaceStation);
    }

    /// <summary>
    /// Reactivates the Station for each refreshing of space station view load, allowing the player to interact with it
    /// </summary>
    public void OnEnable()
    {
        if (ui.StationButton)
        {
            ui.StationButton.enabled = true;
        }
    }

    /// <summary>
    /// This is the implementation who initiates the transfert and manage the player gague values via GameplayManager, it is called when the player click on the space station
    /// </summary>
    public void DeliverRessource()
    {
        // Only one branch below runs, so a station restores a single gauge. If TypeJauge matches
        // none of the three types, no gauge changes and the results list stays empty.
        SoundReference.Instance.PlayTouchCube();
        List<Result> a_results = new List<Result>();

        // The cast assumes the selection is a SpaceStationInfo; any other info type throws
        // InvalidCastException here.
        if (((SpaceStationInfo)GameplayManager.Instance.Player.SelectedSpatialObjectInfo).TypeJauge == SpaceShipResourceType.Fuel)
        {
            GameplayManager.Instance.ChangeFuel(100, true);
            a_results.Add(new Result("heal", "fuel", "100"));
        }

        else if (((SpaceStationInfo)GameplayManager.Instance.Player.SelectedSpatialObjectInfo).TypeJauge == SpaceShipResourceType.Oxygen)
        {
            GameplayManager.Instance.ChangeOxygen(100, true);
            a_results.Add(new Result("heal", "vital", "100"));
        }
        else if (((SpaceStationInfo)GameplayManager.Instance.Player.SelectedSpatialObjectInfo).TypeJauge == SpaceShipResourceType.Hull)
        {
            GameplayManager.Instance.ChangeHull(100, true);
            a_results.Add(new Result("heal", "hull", "100"));
        }

        // IsLegacyRedTalking is set before the view is instantiated, so another click cannot open
        // a second LegacyRed view. The result popup is skipped on this path and also while the
        // tutorial is playing.
        if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.SpaceStationLegacy &&
            !GameplayManager.Instance.Player.IsLegacyRedViewed &&
            !GameplayManager.Instance.Player.IsLegacyRedTalking)
        {
            GameplayManager.Instance.Player.IsLegacyRedTalking = true;
            View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabLegacyRed.Reference, true);
        }
        else if (!GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            AdventureView.Instance.ShowResultValues(a_results, () => { });
        }
    }
}
