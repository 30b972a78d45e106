/*
 * Runs the orbit screen for a garden planet. LoadView works only when the object is active in the
 * hierarchy. It shows the panel and scan button, applies the selected planet's garden rendering,
 * clouds and lights to the shared planet objects, and switches to the orbital camera. UnloadView
 * switches back to the GUI effects camera. ShowPopupLand goes through the InterplanetaryReactor
 * technology check before it fills in the landing costs and shows the popup.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;

public class OrbitalViewGarden : MonoBehaviour
{
	[Serializable]
	public class UI
	{
		public Panel Panel;

		public Popup PopupLanding;

		public Text FuelText;

		public Text HullText;

		public Transform ButtonScan;
	}

	public UI ui;

	public void ShowPopupLand()
	{
		if (ui.PopupLanding != null)
		{
			// ui.Panel.Show is passed to DoActionWithTechnology as the second callback. In the
			// success action the panel is hidden only after the popup is shown.
			GameplayManager.Instance.DoActionWithTechnology(TechnologyType.InterplanetaryReactor, delegate
			{
				ui.FuelText.text = GameplayManager.Instance.ComputeFuelConsumptionLandOnGarden().ToString();
				ui.HullText.text = GameplayManager.Instance.ComputeDamagesLandOnGarden().ToString();
				ui.PopupLanding.Show();
				ui.Panel.Hide();
			}, ui.Panel.Show);
		}
	}

	public void LoadView()
	{
		if (base.gameObject.activeInHierarchy)
		{
			ui.Panel.Show();
			ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));
			PlanetInfo selectedInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<PlanetInfo>();
			RenderingPlanet3D rendering = PlanetTexture.Instance.GetRendering(PlanetType.Garden, selectedInfo.IndexRendering);
			if (View.Instance.PlanetAtmosphere != null)
			{
				View.Instance.PlanetAtmosphere.GetComponent<Renderer>().material = rendering.Atmosphere;
			}
			View.Instance.PlanetSurface.GetComponent<Renderer>().material = rendering.InSolarSystem;
			View.Instance.PlanetClouds.gameObject.SetActive(value: true);
			View.Instance.PlanetRings.gameObject.SetActive(value: false);
			View.Instance.PlanetTerraformation.gameObject.SetActive(value: false);
			// Surface rotation is reset to the planet's stored initial x and y angles on every
			// load, with no roll.
			View.Instance.PlanetSurface.rotation = Quaternion.Euler(selectedInfo.InitialRotation.x, selectedInfo.InitialRotation.y, 0f);
			// The lights are found by name on the parent, so the sibling objects must be named
			// FrontLight and BackLight. The front light takes the star's colour and the back light
			// takes the rendering's.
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
