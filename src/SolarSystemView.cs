/*
 * Builds and tears down the solar-system screen for the player's current star, and runs the steps
 * for entering orbit around a selected object. LoadView puts the star or black hole in its fixed
 * slot and spawns planets, stations and wrecks under numbered placeholders. It then places the
 * player's ship and applies the system's color grading. UnloadView undoes this so LoadView can run
 * again. Orbiting goes OrbitToSpatialObject, then ConsumeResourcesForOrbit,
 * ApplyConsumeResourcesForOrbit and ChooseOrbitSpatialObject, all reading and writing the shared
 * player state on GameplayManager.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;

public class SolarSystemView : MonoBehaviour {

	#region | VARIABLES |

	/// <summary>
	/// Serializable so these scene references are set in the Unity inspector, not found at runtime.
	/// </summary>
	[System.Serializable]
	public class UI {
		public SOJAStation JAStation;
		public SOStar Star;
		public SpatialObject BlackHole;
		/// <summary>
		/// Placeholder k holds the object whose info index is k + 1, because info 0 is always the
		/// star or black hole and has its own slot.
		/// </summary>
		public GameObject[] SpatialObjectsPlaceHolder;
		public PopupSpatialObject PopupSpatialObject;
		public RectTransform RectPopupSpatialObject;
		public HorizontalLayoutGroup Layout;
	}
	public UI ui;

	/// <summary>
	/// Set in OnEnable, so it points at whichever instance was enabled last.
	/// </summary>
	public static SolarSystemView Instance;
	/// <summary>
	/// Rebuilt by LoadView with the star or black hole first, then objects in the order of the
	/// current star's infos. HideSelection looks entries up by info Index and relies on this order.
	/// </summary>
	public List<SpatialObject> ListSpatialObjects;

	#endregion

	#region | METHODS |
	
	// OnEnable.
	public void OnEnable() {
		SolarSystemView.Instance = this;
	}

	// Show popup.
	public void ShowPopup() {
		this.ui.PopupSpatialObject.Show();
	}

	// Hide selection.
	public void HideSelection() {
		// Uses the selected info's Index as a position in ListSpatialObjects, so LoadView must
		// have filled the list for the current star first.
		this.ListSpatialObjects[GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Index].HideSelection(true);
	}

	// Orbit to spatial object.
	public void OrbitToSpatialObject() {
		// ConsumeResourcesForOrbit runs only through this callback, so orbiting waits on the
		// InterplanetaryReactor technology check in GameplayManager.
		GameplayManager.Instance.DoActionWithTechnology(TechnologyType.InterplanetaryReactor, () => { this.ConsumeResourcesForOrbit(); }, null);
	}

	// Consume resources for orbit.
	public void ConsumeResourcesForOrbit() {
		// Check fuel and oxygen consumption.
		int fuelConsumption = GameplayManager.Instance.ComputeFuelConsumptionTravelToSpatialObject();
		int oxygenConsumption = GameplayManager.Instance.ComputeOxygenConsumptionTravelToSpatialObject();
		// Either shortfall alone asks the player. For example, fuel cost 3 with 2 fuel raises the
		// popup even if oxygen is plentiful.
		if (fuelConsumption > GameplayManager.Instance.Player.Fuel || oxygenConsumption > GameplayManager.Instance.Player.Oxygen) {
			// The popup's answer is passed straight on. With false, fuel and oxygen are not
			// deducted, but hull damage and the orbit itself still happen.
			GameplayManager.Instance.ShowPopupLastChance((confirm) => ApplyConsumeResourcesForOrbit(confirm));
		} else {
			ApplyConsumeResourcesForOrbit(true);
		}
	}

	// Apply consume resources for orbit.
	private void ApplyConsumeResourcesForOrbit(bool consumeResources) {
		if (consumeResources) {
			// Costs are computed again here rather than passed in, so both paths into this method
			// use the same formulas.
			int fuelConsumption = GameplayManager.Instance.ComputeFuelConsumptionTravelToSpatialObject();
			int oxygenConsumption = GameplayManager.Instance.ComputeOxygenConsumptionTravelToSpatialObject();
			// Costs are positive, so they are negated to become deductions.
			GameplayManager.Instance.ChangeFuel(fuelConsumption * -1, true);
			GameplayManager.Instance.ChangeOxygen(oxygenConsumption * -1, true);
		}

		// Check hull consumption.
		int hullConsumption = 0;
		// The generic Star branch must stay last: placed earlier, it would catch blue giants,
		// neutron stars, red dwarfs and black holes. Object types not listed here cause no hull
		// damage.
		if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GasPlanet) {
			hullConsumption = GameplayManager.Instance.ComputeDamagesOrbitGasPlanet();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star && GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.BlueGiant) {
			hullConsumption = GameplayManager.Instance.ComputeDamagesOrbitBlueGiant();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star && GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.NeutronStar) {
			hullConsumption = GameplayManager.Instance.ComputeDamagesOrbitNeutronStar();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star && GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.RedDwarf) {
			hullConsumption = GameplayManager.Instance.ComputeDamagesOrbitRedDwarf();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star && GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.BlackHole) {
			hullConsumption = GameplayManager.Instance.ComputeDamagesOrbitBlackHole();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star) {
			hullConsumption = GameplayManager.Instance.ComputeDamagesOrbitStar();
		}
		// A zero result skips ChangeHull entirely.
		if (hullConsumption > 0) {
			GameplayManager.Instance.ChangeHull(hullConsumption * -1, true);
		}

		// Runs whatever the resource and hull outcome was.
		this.ChooseOrbitSpatialObject();
	}

	// Choose orbit spatial object.
	public void ChooseOrbitSpatialObject() {
		// Play sound orbit.
		SoundReference.Instance.PlayOrbit();

		// Set selected spatial object.
		GameplayManager.Instance.Player.IndexOrbitSpatialObject = GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Index;
		// IndexOrbitSpatialObject is stored before the view switch, and LoadView later uses it to
		// place the ship. The gas, rocky and garden branches each activate only their own orbital
		// sub-view.
		if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GasPlanet) {
			View.Instance.OrbitalView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
			View.Instance.OrbitalRockyView.gameObject.SetActive(false);
			View.Instance.OrbitalGasView.gameObject.SetActive(true);
			View.Instance.OrbitalGardenView.gameObject.SetActive(false);
			OrbitalViewGas orbitalViewGas = View.Instance.OrbitalGasView.GetComponent<OrbitalViewGas>();
			// Called after ChangeView and after its panel is activated, so the gas view loads into
			// a visible object.
			orbitalViewGas.LoadView();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet) {
			View.Instance.OrbitalView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
			View.Instance.OrbitalRockyView.gameObject.SetActive(true);
			View.Instance.OrbitalGasView.gameObject.SetActive(false);
			View.Instance.OrbitalGardenView.gameObject.SetActive(false);
			OrbitalViewRocky orbitalViewRocky = View.Instance.OrbitalRockyView.GetComponent<OrbitalViewRocky>();
			orbitalViewRocky.LoadView();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GardenPlanet) {
			OrbitalViewGarden orbitalViewGarden = View.Instance.OrbitalGardenView.GetComponent<OrbitalViewGarden>();
			// Unlike gas and rocky, the garden view's LoadView is handed to ChangeView as a
			// callback rather than called directly.
			View.Instance.OrbitalView.gameObject.GetComponent<ViewConfiguration>().ChangeView(orbitalViewGarden.LoadView);
			View.Instance.OrbitalRockyView.gameObject.SetActive(false);
			View.Instance.OrbitalGasView.gameObject.SetActive(false);
			View.Instance.OrbitalGardenView.gameObject.SetActive(true);
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.SpaceStation) {
			View.Instance.SpaceStationView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.AbandonedSpaceShip) {
			View.Instance.AbandonedSpaceShipView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.JAStation) {
			// Instantiate green ending.
			View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabGreenEnding.Reference, true);
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.SpaceStationLegacy) {
			// Legacy stations reuse the ordinary space station view.
			View.Instance.SpaceStationView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
		}
		else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star) {
			// A black hole system has its own orbital view; every other star type shares
			// OrbitalStarView.
			if (GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.BlackHole) {
				View.Instance.OrbitalBlackHoleView.ChangeView();
			}
			else {
				View.Instance.OrbitalStarView.ChangeView();
			}
		}
	}

	// Load view.
	public void LoadView() {
		// The visit counter goes up only on the first load of each star; later loads leave it
		// unchanged.
		if (!GameplayManager.Instance.Player.CurrentStar.IsVisited) {
			GameplayManager.Instance.Player.CurrentStar.IsVisited = true;
			GameplayManager.Instance.Player.CountVisitedStars++;

		}

		// Disable anomalies.
		this.ui.JAStation.transform.parent.gameObject.SetActive(false);

		// Instantiate entities.
		this.ListSpatialObjects = new List<SpatialObject>();
		// Looks up the system's visual settings by star type; used here for the star's colors and
		// ramp.
		SolarSystem ss = Data.Instance.SolarSystems.Find(ss2 => ss2.Type == GameplayManager.Instance.Player.CurrentStar.Type);
		if (GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.BlackHole) {
			this.ui.BlackHole.gameObject.SetActive(true);
			this.ui.Star.gameObject.SetActive(false);
			// Info 0 of every star is its central body.
			this.ui.BlackHole.Info = GameplayManager.Instance.Player.CurrentStar.ListSpatialObjectInfos[0];
			this.ListSpatialObjects.Add(this.ui.BlackHole);

			// Set background.
			View.Instance.Background.gameObject.SetActive(true);
			// Only the black hole branch sets this background sprite.
			View.Instance.Background.sprite = RenderingReference.Instance.RenderingData.BlackHoleBackground.Reference;

			// Unlock achievement.
			AchievementManager.Instance.UnlockAchievement(AchievementType.EnterBlackHoleSystem);
		}
		else {
			this.ui.BlackHole.gameObject.SetActive(false);
			this.ui.Star.gameObject.SetActive(true);
			this.ui.Star.Info = GameplayManager.Instance.Player.CurrentStar.ListSpatialObjectInfos[0];
			this.ListSpatialObjects.Add(this.ui.Star);
			// Turned on only for normal stars; UnloadView turns it off again.
			View.Instance.CameraGUIPostEffect.gameObject.SetActive(true);

			// Setup star.
			this.ui.Star.uiStar.Renderer.material.color = ss.MainColor;
			// 30% of the way from black to the star's main color, giving a dim halo of the same
			// hue.
			this.ui.Star.uiStar.Halo.color = Color.Lerp(Color.black, ss.MainColor, 0.3f);
			this.ui.Star.uiStar.Renderer.material.SetTexture("_Ramp", ss.Ramp);
			// PercentStarLighting sets how far the light is tinted from white toward the star
			// color: 0 is white, 1 is the full star color.
			this.ui.Star.uiStar.Light.color = Color.Lerp(Color.white, ss.MainColor, this.ui.Star.uiStar.PercentStarLighting);
			this.ui.Star.uiStar.Particles.enableEmission = true;
			this.ui.Star.uiStar.Particles.GetComponent<Renderer>().material.SetTexture("_Ramp", ss.Ramp);

			// Set star scale according solar system.
			float starSizeBaseMultiplier = 150f;
			// For example, a StarSize of 300 gives a uniform scale of 2, and 75 gives 0.5.
			this.ui.Star.transform.localScale = Vector3.one * GameplayManager.Instance.Player.CurrentStar.StarSize / starSizeBaseMultiplier;
		}

		// Deactivate popup spatial object.
		this.ui.PopupSpatialObject.Deactivate();

		// Set anomaly if it does exists.
		int index = 1;
		// Info i goes into placeholder i - 1. With 4 infos, infos 1 to 3 fill placeholders 0 to 2
		// and the loop exits with index 4.
		for (; index < GameplayManager.Instance.Player.CurrentStar.ListSpatialObjectInfos.Count; index++) {
			Transform placeHolder = this.ui.SpatialObjectsPlaceHolder[index - 1].transform;
			placeHolder.gameObject.SetActive(true);
			SpatialObjectInfo soInfo = GameplayManager.Instance.Player.CurrentStar.ListSpatialObjectInfos[index];
			SpatialObject so = null;
			switch (soInfo.Type) {
				case SpatialObjectType.GasPlanet:
				case SpatialObjectType.TerrestrialPlanet:
				case SpatialObjectType.GardenPlanet:
					// Gas, terrestrial and garden planets share one prefab; SetRendering gives
					// each its own look from its PlanetInfo.
					so = (Instantiate(RenderingReference.Instance.RenderingData.PrefabPlanet.Reference, placeHolder.transform.position, Quaternion.identity) as Transform).GetComponent<SpatialObject>();
					(so as SOPlanet).SetRendering(soInfo as PlanetInfo);
					break;
				case SpatialObjectType.SpaceStation:
				case SpatialObjectType.SpaceStationLegacy:
					so = (Instantiate(RenderingReference.Instance.RenderingData.PrefabSpaceStation.Reference, placeHolder.transform.position, Quaternion.identity) as Transform).GetComponent<SpatialObject>();
					break;
				case SpatialObjectType.AbandonedSpaceShip:
					so = (Instantiate(RenderingReference.Instance.RenderingData.PrefabAdadonnedShip.Reference, placeHolder.transform.position, Quaternion.identity) as Transform).GetComponent<SpatialObject>();
					break;
				// The JAStation is not spawned. The fixed scene object is shown and added, and so
				// stays null, which skips the block below.
				case SpatialObjectType.JAStation:
					this.ui.JAStation.transform.parent.gameObject.SetActive(true);
					this.ui.JAStation.Info = soInfo;
					this.ListSpatialObjects.Add(this.ui.JAStation);
					break;
			}
			if (so != null) {
				this.ListSpatialObjects.Add(so);
				so.Info = soInfo;
				so.transform.SetParent(placeHolder.transform);
				so.Show();
				// Gives the spawned object its placeholder's rect, which the popup can be laid out
				// against.
				so.ui.Rect = placeHolder.GetComponent<RectTransform>();
			}
		}
		// Raising index to 5 means the first four placeholders are never hidden here. Only
		// placeholder 4 and up are switched off.
		if (index < 5) {
			index = 5;
		}
		// Loop runs from 1-based slot index up to Length and converts back to a 0-based index with
		// i - 1.
		for (int i = index; i <= this.ui.SpatialObjectsPlaceHolder.Length; i++) {
			this.ui.SpatialObjectsPlaceHolder[i-1].gameObject.SetActive(false);
		}

		// Put ship next to the selected spatial object.
		if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo != null && GameplayManager.Instance.Player.IndexOrbitSpatialObject == 0) {
			View.Instance.SolarSystemSpaceShip.gameObject.SetActive(false);
		}
		else {
			int indexSpatialObject = 0;
			if (GameplayManager.Instance.Player.CurrentStar.IsGreenObjective) {
				// A green-objective system always puts the ship at placeholder 3.
				indexSpatialObject = 3;
			}
			else {
				if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo == null || GameplayManager.Instance.Player.IndexOrbitSpatialObject == -1) {
					// With no orbit yet, the ship goes one slot past the last object. For example,
					// with 4 infos the objects use placeholders 0 to 2 and the ship goes to 3.
					indexSpatialObject = GameplayManager.Instance.Player.CurrentStar.ListSpatialObjectInfos.Count - 1;
				}
				else {
					// Maps the orbited info index back to its placeholder, the same i - 1 rule as
					// the spawn loop.
					indexSpatialObject = GameplayManager.Instance.Player.IndexOrbitSpatialObject - 1;
				}
			}
			View.Instance.SolarSystemSpaceShip.gameObject.SetActive(true);
			// The placeholder is activated explicitly because the ship's slot may hold no object.
			this.ui.SpatialObjectsPlaceHolder[indexSpatialObject].gameObject.SetActive(true);
			// worldPositionStays is false, so the next line's offset is relative to the
			// placeholder: 120 units up on y.
			View.Instance.SolarSystemSpaceShip.transform.SetParent(this.ui.SpatialObjectsPlaceHolder[indexSpatialObject].transform, false);
			View.Instance.SolarSystemSpaceShip.transform.localPosition = new Vector3(0f, 120f, 0f);
		}

		// Apply color correction.
		this.ApplyColorCorrection();
	}

	// Apply color correction.
	public void ApplyColorCorrection() {
		// Apply GUI.
		if (View.Instance.CameraGUIFxColorCorrection != null) {
			// The system's saturation and channel curves drive the GUI camera's color correction.
			SolarSystem ss = Data.Instance.SolarSystems.Find(ss2 => ss2.Type == GameplayManager.Instance.Player.CurrentStar.Type);
			View.Instance.CameraGUIFxColorCorrection.saturation = ss.Saturation;
			View.Instance.CameraGUIFxColorCorrection.redChannel = ss.Red;
			View.Instance.CameraGUIFxColorCorrection.greenChannel = ss.Green;
			View.Instance.CameraGUIFxColorCorrection.blueChannel = ss.Blue;
			View.Instance.CameraGUIFxColorCorrection.UpdateParameters();
		}

		// Apply orbital.
		if (View.Instance.CameraOrbitalFxColorCorrection != null) {
			// The orbital camera copies the GUI camera's settings rather than reading the system
			// data again, so the GUI block must run first.
			View.Instance.CameraOrbitalFxColorCorrection.saturation = View.Instance.CameraGUIFxColorCorrection.saturation;
			View.Instance.CameraOrbitalFxColorCorrection.redChannel = View.Instance.CameraGUIFxColorCorrection.redChannel;
			View.Instance.CameraOrbitalFxColorCorrection.greenChannel = View.Instance.CameraGUIFxColorCorrection.greenChannel;
			View.Instance.CameraOrbitalFxColorCorrection.blueChannel = View.Instance.CameraGUIFxColorCorrection.blueChannel;
			View.Instance.CameraOrbitalFxColorCorrection.UpdateParameters();
		}
	}

	// Unload view.
	public void UnloadView() {
		// The ship was parented to a placeholder in LoadView. Moving it back first keeps it from
		// being destroyed with the placeholder contents.
		View.Instance.SolarSystemSpaceShip.transform.SetParent(this.transform);
		for (int i = 0; i < this.ui.SpatialObjectsPlaceHolder.Length; i++) {
			Transform placeHolder = this.ui.SpatialObjectsPlaceHolder[i].transform;
			for (int j = 0; j < placeHolder.childCount; j++) {
				// Only active children are destroyed.
				if (placeHolder.GetChild(j).gameObject.activeSelf) {
					Transform child = placeHolder.GetChild(j);
					Destroy(child.gameObject);
				}
			}
			// Destroy takes effect at the end of the frame, so children are detached at once to
			// leave the placeholders empty for an immediate LoadView.
			placeHolder.DetachChildren();
		}

		// Hide selection.
		this.ui.JAStation.HideSelection(false);
		this.ui.Star.HideSelection(false);
		this.ui.BlackHole.HideSelection(false);

		// Disable particles and fx postprocess.
		this.ui.Star.uiStar.Particles.enableEmission = false;
		// Pairs with LoadView, which enables the post effect for normal stars.
		View.Instance.CameraGUIPostEffect.gameObject.SetActive(false);
	}

	#endregion
}
