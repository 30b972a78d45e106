/*
 * Runs the landing screen for a rocky planet. LoadView shows the cost of leaving, may reveal one
 * artifact, tints the ship and builds the landscape, and UnloadView undoes the tint and the
 * landscape. Take-off checks the stock first and then pays, using the rocky consumption values.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;

public class LandView : MonoBehaviour
{
  [Serializable]
  public class UI
  {
    public Panel PanelButtons;
    public Popup PopupArtifact;
    public Popup PopupTakeOff;
    public Animator AnimatorPanel;

    public Text FuelText;
    public Text OxygenText;

    public Text ArtifactText;
    public Image ArtifactImage;
  }

  public UI ui;

  public bool IsPanelVisible = true;

  private Transform _landScape;

  public void TakeOff()
  {
    // The popup is hidden before the cost check, so it closes whichever branch follows.
    HidePopupTakeOff();

    int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionLeaveRocky();
    int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionLeaveRocky();

    if (consumptionFuel > GameplayManager.Instance.Player.Fuel ||
        consumptionOxygen > GameplayManager.Instance.Player.Oxygen)
    {
      GameplayManager.Instance.ShowPopupLastChance(ApplyTakeOff);
    }
    else
    {
      ApplyTakeOff(true);
    }
  }

  /// <summary>
  /// Charges the recomputed rocky costs only when consumeResources is true, then calls
  /// ChooseOrbitSpatialObject.
  /// </summary>
  private void ApplyTakeOff(bool consumeResources)
  {
    if (consumeResources)
    {
      int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionLeaveRocky();
      int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionLeaveRocky();
      GameplayManager.Instance.ChangeFuel(-consumptionFuel, true);
      GameplayManager.Instance.ChangeOxygen(-consumptionOxygen, true);
    }

    SolarSystemView.Instance.ChooseOrbitSpatialObject();
  }

  public void ShowPopupDrill()
  {
    View.Instance.DrillView.ShowPopupDrill(ui.PanelButtons);
  }

  public void ShowPopupTakeOff()
  {
    if (ui.PopupTakeOff != null)
      GameplayManager.Instance.DoActionWithTechnology(TechnologyType.InterplanetaryReactor, delegate
      {
        ui.PopupTakeOff.Show();
        ui.PanelButtons.Hide();
      }, ui.PanelButtons.Show);
  }

  public void HidePopupTakeOff()
  {
    if (ui.PopupTakeOff != null)
      ui.PopupTakeOff.Hide();
  }

  public void LoadView()
  {
    ui.PanelButtons.Show();

    int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionLeaveRocky();
    int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionLeaveRocky();

    ui.FuelText.text = consumptionFuel.ToString();
    ui.OxygenText.text = consumptionOxygen.ToString();

    PlanetInfo currentInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<PlanetInfo>();
    // The debug flag forces the artifact check on every rocky planet.
    if (currentInfo.HasArtifact ||
        (DebugMode.Instance != null && DebugMode.Instance.ArtifactOnAllRocky))
    {
      // Artifacts are drawn from the player's unknown list and removed from it, so the same one is
      // not drawn again from this list.
      if (GameplayManager.Instance.Player.ListUnknownArtifacts.Count > 0)
      {
        int rndId = Dice.Range(0, GameplayManager.Instance.Player.ListUnknownArtifacts.Count);
        int idArtifact = GameplayManager.Instance.Player.ListUnknownArtifacts[rndId];
        GameplayManager.Instance.Player.ListUnknownArtifacts.RemoveAt(rndId);

        var artifact = Data.Instance.Artifacts.Find(a => a.Id == idArtifact);
        // The reader is indexed one below the artifact Id; Id 1 reads entry 0.
        ui.ArtifactText.text = AdventureReader.ReadArtifact(idArtifact - 1);
        ui.ArtifactImage.sprite = artifact.Image.Reference;

        ui.PopupArtifact.Show();
        AchievementManager.Instance.UnlockAchievement(AchievementType.FoundArtefeact);
      }
    }
    // Cleared even when no unknown artifact remained, so landing here again never retries.
    currentInfo.HasArtifact = false;

    if (View.Instance.CurrentMiniSpaceShip != null)
    {
      var rendering = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, currentInfo.IndexRendering);
      View.Instance.CurrentMiniSpaceShip.color = rendering.Surfaces[currentInfo.IndexBackground].ColorStarShip;
    }

    ChangeBackgroundState(true);
  }

  public void GetArtifact() {
    List<Result> results = new List<Result>();
    results.Add(new Result("learn", "rand"));

    // Rewards a single random learn result. CloseRewardPopup is the close callback and does
    // nothing.
    AdventureView.Instance.ShowResultValues(results, CloseRewardPopup);
  }

  public void CloseRewardPopup() {
  }

  public void UnloadView()
  {
    ChangeBackgroundState(false);

    if (View.Instance.CurrentMiniSpaceShip != null)
      View.Instance.CurrentMiniSpaceShip.color = Color.white;
  }

  /// <summary>
  /// Picks the surface from the Rocky rendering of the selected planet. Both directions are skipped
  /// when the previous view was ResourceFoundView. Hiding also clears the stored reference.
  /// </summary>
  private void ChangeBackgroundState(bool isVisible)
  {
    // Do not change if it's the ResourceFoundView.
    if (View.Instance.PreviousView == View.Instance.ResourceFoundView)
      return;

    if (isVisible)
    {
      var currentStar = GameplayManager.Instance.Player.CurrentStar;
      var planet = currentStar.GetSelectedInfo<PlanetInfo>();
      var rendering = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, planet.IndexRendering);
      _landScape = Instantiate(rendering.Surfaces[planet.IndexBackground].BackgroundPrefab.Reference) as Transform;
      _landScape.SetParent(View.Instance.Landscapes, false);
    }
    else
    {
      _landScape.gameObject.SetActive(false);
      Destroy(_landScape.gameObject);
      _landScape = null;
    }
  }
}
