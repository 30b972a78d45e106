/*
 * Runs the orbit screen for a gas planet. LoadView dresses the shared planet objects with the gas
 * rendering, optional rings and lights, then switches to the orbital camera; UnloadView switches
 * back. Probing is handed to the shared ProbeView together with this panel, so ProbeView can work
 * with it.
 */
using UnityEngine;
using System;
using Assets.Code.Model.SolarSystem;

public class OrbitalViewGas : MonoBehaviour
{
	[Serializable]
	public class UI
	{
		public Panel Panel;

		public Transform ButtonScan;
	}

	public UI ui;

	public void ShowPopupProbe()
	{
		View.Instance.ProbeView.ShowPopupProbe(ui.Panel);
	}

	public void LoadView()
	{
		if (base.gameObject.activeInHierarchy)
		{
			ui.Panel.Show();
			ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));
			PlanetInfo selectedInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<PlanetInfo>();
			RenderingPlanet3D rendering = PlanetTexture.Instance.GetRendering(PlanetType.Gas, selectedInfo.IndexRendering);
			if (View.Instance.PlanetAtmosphere != null)
			{
				View.Instance.PlanetAtmosphere.GetComponent<Renderer>().material = rendering.Atmosphere;
			}
			View.Instance.PlanetSurface.GetComponent<Renderer>().material = rendering.InSolarSystem;
			View.Instance.PlanetClouds.gameObject.SetActive(value: false);
			View.Instance.PlanetTerraformation.gameObject.SetActive(value: false);
			// A ring id of 0 or less means no rings. Any other id n uses RingsTextures[n - 1], so
			// id 1 picks the first texture, which is then tinted with the star's light colour.
			int ringId = selectedInfo.GetRingId();
			if (ringId > 0)
			{
				View.Instance.PlanetRings.gameObject.SetActive(value: true);
				View.Instance.PlanetRings.renderer.material.SetTexture("_MainTex", RenderingReference.Instance.RenderingData.RingsTextures[ringId - 1]);
				View.Instance.PlanetRings.renderer.material.SetColor("_Color", SolarSystemView.Instance.ui.Star.uiStar.Light.color);
			}
			else
			{
				View.Instance.PlanetRings.gameObject.SetActive(value: false);
			}
			// Rotation is kept when the previous view was the resource-found view. It is reset in
			// every other case, including when no ResourceFoundView instance exists.
			if (ResourceFoundView.Instance == null || View.Instance.PreviousView != ResourceFoundView.Instance.transform)
			{
				View.Instance.PlanetSurface.rotation = Quaternion.Euler(selectedInfo.InitialRotation.x, selectedInfo.InitialRotation.y, 0f);
			}
			// The lights are looked up by name on the parent; the front light follows the star's
			// colour and the back light follows the rendering's.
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
