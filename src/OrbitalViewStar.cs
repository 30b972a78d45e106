/*
 * Handles the player's actions while orbiting a star: opening the probe popup, planting a death
 * seed, and setting up or tearing down the view. LoadView and UnloadView act as a pair. LoadView
 * tints the mini spaceship and raises its sorting layer. UnloadView puts both back. PlantDeathSeed
 * does nothing until the player confirms. The confirm callback then rewrites the current star and
 * its planets in place and hands control to another view.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;

public class OrbitalViewStar : MonoBehaviour
{
    /// <summary>
    /// Serialized so the panel and the three action buttons can be assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public class UI
    {
        public Panel Panel;
        
        public Transform ButtonScan;
        public Transform ButtonProbe;
        public Transform ButtonDeathSeed;
    }

    public UI ui;

    /// <summary>
    /// Passes this view's panel along so ProbeView can hide it while the popup is open and show it
    /// again afterwards.
    /// </summary>
    public void ShowPopupProbe()
    {
        View.Instance.ProbeView.ShowPopupProbe(ui.Panel);
    }

    /// <summary>
    /// Needs at least one Omega before asking for confirmation; otherwise it only shows the
    /// "omegaNeeded" message.
    /// </summary>
    public void PlantDeathSeed()
    {
        if (GameplayManager.Instance.Player.HasResource(ResourceType.Omega))
        {
            View.Instance.PopupConfirm.Show(() =>
            {
                // Everything below runs only after the player confirms, and it costs exactly one
                // Omega.
                GameplayManager.Instance.Player.SpaceShip.LoseResource(ResourceType.Omega, 1);

                GameplayManager.Instance.Player.CountStarsDestroyed++;
                // Changing the star's type in place is what later makes LoadView pick the black
                // hole's background.
                GameplayManager.Instance.Player.CurrentStar.Type = SolarSystemType.BlackHole;
                GameplayManager.Instance.Player.CurrentStar.ShowStarSprite();

                // This check runs before the loop below clears the planets' enemy-occupied flags.
                if(GameplayManager.Instance.Player.CurrentStar.HasEnemies())
                {
                    AchievementManager.Instance.UnlockAchievement(AchievementType.CleanEnemySystem);
                }

                foreach (var spatialObjectInfo in GameplayManager.Instance.Player.CurrentStar.ListSpatialObjectInfos)
                {
                    var planetInfo = spatialObjectInfo as PlanetInfo;
                    // Garden planets survive as barren rocky worlds: iron becomes their main
                    // resource and they get a random rocky texture.
                    if (planetInfo != null && planetInfo.Type == SpatialObjectType.GardenPlanet)
                    {
                        planetInfo.Type = SpatialObjectType.TerrestrialPlanet;
                        planetInfo.MainResource =
                            Data.Instance.Resources.Find(r => r.Type == ResourceType.Iron);
                        planetInfo.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Rocky);
                    }

                    if (planetInfo != null && planetInfo.IsOccupiedByEnemy)
                    {
                        planetInfo.IsOccupiedByEnemy = false;
                    }
                }

                // A star flagged as the blue objective ends the game with the blue ending prefab;
                // any other star switches to the black hole orbit view.
                if(GameplayManager.Instance.Player.CurrentStar.IsBlueObjective)
                {
                    View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabBlueEnding.Reference, true);
                }
                else
                {
                    View.Instance.OrbitalBlackHoleView.ChangeView();
                }
                
            });
        }
        else
        {
            View.Instance.ShowPopup(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"));
        }
    }

    public void LoadView()
    {
        // Nothing is set up, and no achievement is unlocked, while this object is inactive.
        if (gameObject.activeSelf)
        {
            ui.Panel.Show();
            // Each button is visible only when the matching technology is present and working.
            ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));
            ui.ButtonProbe.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.Ultraprobe));
            ui.ButtonDeathSeed.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.DeathSeed));

            // The solar system data entry is chosen by matching the current star's type. It
            // supplies both the orbit background and the ship tint.
            SolarSystem solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == GameplayManager.Instance.Player.CurrentStar.Type);
            View.Instance.Background.sprite = solarSystem.Orbit.Reference;

            if (View.Instance.CurrentMiniSpaceShip != null)
            {
                View.Instance.CurrentMiniSpaceShip.color = solarSystem.ColorStartShip;
                View.Instance.CurrentMiniSpaceShip.sortingLayerID = 1; // layer above background
            }

            AchievementManager.Instance.UnlockAchievement(AchievementType.OrbitAStar);
        }
    }

    public void UnloadView()
    {
        // Undoes the colour and sorting layer that LoadView applied.
        if (View.Instance.CurrentMiniSpaceShip != null)
        {
            View.Instance.CurrentMiniSpaceShip.color = Color.white;
            View.Instance.CurrentMiniSpaceShip.sortingLayerID = 0; // return to normal layer
        }

    }
}
