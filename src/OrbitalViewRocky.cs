/*
 * Runs the orbit screen for a rocky planet and its actions: landing, the landing popup, and
 * planting a life seed that turns the planet into a garden. LoadView has two paths. In the red
 * ending it hides the panel and shows an Earth rendering on a newly built PlanetInfo, with colour
 * correction off. Otherwise it shows the panel, the scan and life seed buttons, and the selected
 * planet's rocky rendering. Both paths then share the planet, light and camera setup, and
 * UnloadView restores the GUI effects camera.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;

public class OrbitalViewRocky : MonoBehaviour
{
	[Serializable]
	public class UI
	{
		public Panel Panel;

		public Popup PopupLanding;

		public Text FuelText;

		public Transform ButtonScan;

		public Transform ButtonLifeSeed;

		public Animator PlanetAnimator;
	}

	public UI ui;

	/// <summary>
	/// Fuel is charged only when the cost fits the current fuel. With too little fuel the
	/// last-chance popup is shown and nothing is deducted. For example, a cost of 5 with 3 fuel
	/// shows the popup, while a cost of 3 with 5 fuel calls ChangeFuel(-3).
	/// </summary>
	public void Land()
	{
		int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionLandOnRocky();
		if (consumptionFuel > GameplayManager.Instance.Player.Fuel)
		{
			GameplayManager.Instance.ShowPopupLastChance(null);
		}
		else
		{
			GameplayManager.Instance.ChangeFuel(-consumptionFuel, notification: true);
		}
	}

	public void ShowPopupLand()
	{
		if (ui.PopupLanding != null)
		{
			// ui.Panel.Show is the second callback, and the success action fills in the fuel cost,
			// then shows the popup and hides the panel.
			GameplayManager.Instance.DoActionWithTechnology(TechnologyType.InterplanetaryReactor, delegate
			{
				ui.FuelText.text = GameplayManager.Instance.ComputeFuelConsumptionLandOnRocky().ToString();
				ui.PopupLanding.Show();
				ui.Panel.Hide();
			}, ui.Panel.Show);
		}
	}

	public void PlantLifeSeed()
	{
		// Omega is checked before the confirm popup, and everything in the delegate runs only
		// after the player confirms.
		if (GameplayManager.Instance.Player.HasResource(ResourceType.Omega))
		{
			View.Instance.PopupConfirm.Show(delegate
			{
				SoundReference.Instance.PlayLifeSeed();
				GameplayManager.Instance.Player.SpaceShip.LoseResource(ResourceType.Omega, 1);
				GameplayManager.Instance.Player.CountPlanetsTerraformed++;
				ui.PlanetAnimator.Play("Planet_Terraformation");
				// Invoke finds AfterTerraformation by name, two seconds after the animation
				// starts, so renaming that method breaks the re-selection.
				Invoke("AfterTerraformation", 2f);
				PlanetInfo planetInfo = GameplayManager.Instance.Player.SelectedSpatialObjectInfo as PlanetInfo;
				// The selected planet is changed into a garden planet in place, so later reads of
				// the same PlanetInfo see the new type and rendering.
				planetInfo.Type = SpatialObjectType.GardenPlanet;
				// At the yellow objective star the planet gets fixed rendering 1 and background 0.
				// Elsewhere it gets a random garden rendering, and a background index from
				// Dice.Range between 0 and that rendering's surface count.
				if (GameplayManager.Instance.Player.CurrentStar.Index == GameplayManager.Instance.PositionYellowObjective)
				{
					planetInfo.IndexRendering = 1;
					planetInfo.IndexBackground = 0;
				}
				else
				{
					planetInfo.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Garden);
					RenderingPlanet3D rendering = PlanetTexture.Instance.GetRendering(PlanetType.Garden, planetInfo.IndexRendering);
					planetInfo.IndexBackground = Dice.Range(0, rendering.Surfaces.Count);
				}
				AchievementManager.Instance.UnlockAchievement(AchievementType.UseLifeSeed);
			});
		}
		else
		{
			View.Instance.ShowPopup(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"), null, TextAnchor.UpperCenter);
		}
	}

	private void AfterTerraformation()
	{
		SolarSystemView.Instance.ChooseOrbitSpatialObject();
	}

	public void LoadView()
	{
		if (base.gameObject.activeInHierarchy)
		{
			// The camera switch is made here and again at the end of the method.
			View.Instance.CameraOrbital.gameObject.SetActive(value: true);
			View.Instance.CameraGUIFx.gameObject.SetActive(value: false);
			PlanetInfo planetInfo = null;
			RenderingPlanet3D rendering = null;
			if (GameplayManager.Instance.Player.IsRedEnding)
			{
				ui.Panel.gameObject.SetActive(value: false);
				// This PlanetInfo is built fresh rather than read from the current star; it is
				// tilted -90 degrees on x and paired with the Earth rendering.
				planetInfo = new PlanetInfo(SpatialObjectType.TerrestrialPlanet);
				planetInfo.InitialRotation = new Vector2(-90f, 0f);
				rendering = RenderingReference.Instance.RenderingData.RenderingEarth;
				// Either colour correction component may be missing, so each is checked before it
				// is turned off.
				if (View.Instance.CameraGUIFxColorCorrection != null)
				{
					View.Instance.CameraGUIFxColorCorrection.enabled = false;
				}
				if (View.Instance.CameraOrbitalFxColorCorrection != null)
				{
					View.Instance.CameraOrbitalFxColorCorrection.enabled = false;
				}
			}
			else
			{
				ui.Panel.Show();
				ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));
				ui.ButtonLifeSeed.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.LifeSeed));
				planetInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<PlanetInfo>();
				rendering = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, planetInfo.IndexRendering);
			}
			if (View.Instance.PlanetAtmosphere != null)
			{
				View.Instance.PlanetAtmosphere.GetComponent<Renderer>().material = rendering.Atmosphere;
			}
			View.Instance.PlanetSurface.GetComponent<Renderer>().material = rendering.InSolarSystem;
			View.Instance.PlanetClouds.gameObject.SetActive(value: false);
			View.Instance.PlanetRings.gameObject.SetActive(value: false);
			View.Instance.PlanetTerraformation.gameObject.SetActive(value: false);
			// Both paths reach here with planetInfo and rendering set, so the shared setup below
			// does not depend on which branch ran.
			View.Instance.PlanetSurface.rotation = Quaternion.Euler(planetInfo.InitialRotation.x, planetInfo.InitialRotation.y, 0f);
			Light frontLight = base.transform.parent.Find("FrontLight").GetComponent<Light>();
			Light backLight = base.transform.parent.Find("BackLight").GetComponent<Light>();
			frontLight.color = SolarSystemView.Instance.ui.Star.uiStar.Light.color;
			backLight.color = rendering.BackLight;
			View.Instance.CameraOrbital.gameObject.SetActive(value: true);
			View.Instance.CameraGUIFx.gameObject.SetActive(value: false);
		}
	}

	public void UnloadView()
	{
		View.Instance.CameraOrbital.gameObject.SetActive(value: false);
		View.Instance.CameraGUIFx.gameObject.SetActive(value: true);
	}
}
