/*
 * Runs the orbit screen around a black hole. LoadView sets up its panel, wormhole button, gauge
 * colours and mini-ship tint, and UnloadView resets the tint. EnterBlackHole spends one Omega and
 * counts a wormhole jump, then takes one of two paths. At the green objective star, once the red
 * legacy has been viewed, it starts the red ending through the orbital rocky view. Otherwise it
 * turns on black hole mode and returns to the galaxy view.
 */
using UnityEngine;
using Assets.Code.Model;
using System;

public class OrbitalViewBlackHole : MonoBehaviour
{
	[Serializable]
	public class UI
	{
		public Panel Panel;

		public Transform ButtonWormhole;
	}

	public UI ui;

	public void EnterBlackHole()
	{
		if (GameplayManager.Instance.Player.HasResource(ResourceType.Omega))
		{
			GameplayManager.Instance.Player.SpaceShip.LoseResource(ResourceType.Omega, 1);
			AchievementManager.Instance.UnlockAchievement(AchievementType.TravelThroughWormhole);
			GameplayManager.Instance.Player.CountWormholeJumps++;
			if (GameplayManager.Instance.Player.CurrentStar.Index == GameplayManager.Instance.PositionGreenObjective && GameplayManager.Instance.Player.IsLegacyRedViewed)
			{
				GameplayManager.Instance.Player.IsRedEnding = true;
				// The ending view is created here, and its ChangeView is passed as the callback
				// that runs after the orbital view change.
				ViewConfiguration redEndingView = View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabRedEnding.Reference, false);
				// The rocky sub-view is the only orbital sub-view left active and is loaded before
				// the change; its LoadView sees IsRedEnding and shows the Earth rendering.
				View.Instance.OrbitalRockyView.gameObject.SetActive(value: true);
				View.Instance.OrbitalGasView.gameObject.SetActive(value: false);
				View.Instance.OrbitalGardenView.gameObject.SetActive(value: false);
				View.Instance.OrbitalRockyView.GetComponent<OrbitalViewRocky>().LoadView();
				View.Instance.OrbitalView.gameObject.GetComponent<ViewConfiguration>().ChangeView(redEndingView.ChangeView);
			}
			else
			{
				GameplayManager.Instance.IsInBlackHoleMode = true;
				View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView();
			}
		}
		else
		{
			View.Instance.ShowPopup(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"), null, TextAnchor.UpperCenter);
		}
	}

	public void LoadView()
	{
		if (base.gameObject.activeSelf)
		{
			ui.Panel.Show();
			ui.ButtonWormhole.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.WormholeGenerator));
			MainView.Instance.UpdateBlackHoleRendering();
			// The mini spaceship takes the start-ship colour of the solar system whose type
			// matches the current star, and UnloadView sets it back to white.
			SolarSystem solarSystem = Data.Instance.SolarSystems.Find((SolarSystem ss) => ss.Type == GameplayManager.Instance.Player.CurrentStar.Type);
			if (View.Instance.CurrentMiniSpaceShip != null)
			{
				View.Instance.CurrentMiniSpaceShip.color = solarSystem.ColorStartShip;
			}
			AchievementManager.Instance.UnlockAchievement(AchievementType.OrbitABlackHole);
		}
	}

	public void UnloadView()
	{
		if (View.Instance.CurrentMiniSpaceShip != null)
		{
			View.Instance.CurrentMiniSpaceShip.color = Color.white;
		}
	}
}
