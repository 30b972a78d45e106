/*
 * Drives the in-game overlay that other views reach through MainView.Instance, which is set when
 * the component is enabled. It shows and hides the three navigation buttons through animator
 * flags, switches their input on and off, and opens the game-over, end-of-demo, options, debug and
 * pause popups. The navigation methods ask the shared View to change to a target view only when
 * that view is not already current, then make the matching button non-interactable. The pause
 * panel opens from Escape, from the application being paused, or from other callers. During the
 * tutorial, opening and closing it also moves the modal popup container between sibling indexes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.Code.Model;
using UnityEngine.EventSystems;

public class MainView : MonoBehaviour
{
	/// <summary>
	/// Scene references assigned in the Inspector and grouped under one serialized field; none of
	/// them are looked up at runtime.
	/// </summary>
	[Serializable]
	public class UI
	{
		public Transform WarningIcon;

		public Popup PopupEnd;

		public Popup PopupEndOfDemo;

		public PopupOptions PopupOptions;

		public Text EndOfAdventureTitle;

		public Text EndOfAdventureText;

		public Text FuelText;

		public Image FuelIcon;

		public Image FuelPercentageBackground;

		public Text FuelValue;

		public Text OxygenText;

		public Image OxygenIcon;

		public Image OxygenPercentageBackground;

		public Text OxygenValue;

		public Text HullText;

		public Image HullIcon;

		public Image HullPercentageBackground;

		public Text HullValue;

		public Popup PausePanel;

		public Button PauseGiveUpButton;

		public Text NumeroBuild;

		public Animator GalaxyButtonAnimator;

		public Animator SolarStemButtonAnimator;

		public Animator SpaceShipButtonAnimator;

		public CanvasGroup CanvasGroup;

		public Animator ProgressSaved;

		public PressButton DebugButton;

		public Transform PauseButton;
	}

	public UI ui;

	/// <summary>
	/// Assigned in OnEnable, so it points at whichever instance was enabled last; the orbital views
	/// call it to refresh the gauges.
	/// </summary>
	public static MainView Instance;

	/// <summary>
	/// These three flags hold the last value sent to the matching animator's IsShowed parameter,
	/// and only the Change...Visibility methods write them.
	/// </summary>
	public bool GalaxyButtonVisibility;

	public bool SolarSystemButtonVisibility;

	public bool SpaceShipButtonVisibility;

	public void OnEnable()
	{
		Instance = this;
	}

	private void Start()
	{
		// The debug popup button exists only in development builds.
		ui.DebugButton.gameObject.SetActive(Debug.isDebugBuild);
		// Reveals all three navigation buttons at start only when a DebugMode instance exists, its
		// ShowTravellingObjective is off and the tutorial is not running; otherwise they keep
		// their authored state.
		if (DebugMode.Instance != null && !DebugMode.Instance.ShowTravellingObjective && !GameplayManager.Instance.Player.IsPlayingTutorial)
		{
			ChangeGalaxyButtonVisibility(isVisible: true);
			ChangeSolarSystemButtonVisibility(isVisible: true);
			ChangeSpaceShipButtonVisibility(isVisible: true);
		}
		GameplayManager.Instance.ChangeFont();
	}

	private void Update()
	{
		// Escape toggles the pause panel only when the modal popup container has exactly one child
		// or the panel is already open, and GalaxyView.StartTimeScrollingToStar is -1.
		if (Input.GetKeyDown(KeyCode.Escape) && ((View.Instance.ModalPanelPopup.transform.childCount == 1 || ui.PausePanel.IsVisible) && View.Instance.GalaxyView.StartTimeScrollingToStar == -1f))
		{
			if (!ui.PausePanel.IsVisible)
			{
				ShowPausePanel();
			}
			else
			{
				HidePausePanel();
			}
		}
	}

	public void ShowProgressSaved()
	{
		ui.ProgressSaved.Play("ProgressSaved");
	}

	/// <summary>
	/// The three game-over methods show the same popup and differ only in the localized title and
	/// body keys.
	/// </summary>
	public void ShowEndOutOfFuel()
	{
		ui.PopupEnd.Show();
		ui.EndOfAdventureTitle.text = LanguageDictionary.Instance.GetInterfaceDesc("noFuel");
		ui.EndOfAdventureText.text = LanguageDictionary.Instance.GetInterfaceDesc("gameOverFuel");
	}

	public void ShowEndOutOfOxygen()
	{
		ui.PopupEnd.Show();
		ui.EndOfAdventureTitle.text = LanguageDictionary.Instance.GetInterfaceDesc("noVital");
		ui.EndOfAdventureText.text = LanguageDictionary.Instance.GetInterfaceDesc("gameOverVital");
	}

	public void ShowEndOutOfHull()
	{
		ui.PopupEnd.Show();
		ui.EndOfAdventureTitle.text = LanguageDictionary.Instance.GetInterfaceDesc("noHull");
		ui.EndOfAdventureText.text = LanguageDictionary.Instance.GetInterfaceDesc("gameOverHull");
	}

	public void ShowEndOfDemo()
	{
		ui.PopupEndOfDemo.Show();
	}

	/// <summary>
	/// Every main navigation button becomes interactable except the one passed in; null, or a
	/// button that is none of the three, leaves all three interactable.
	/// </summary>
	public void DisableMainButton(Button button)
	{
		View.Instance.GalaxyButton.interactable = View.Instance.GalaxyButton != button;
		View.Instance.SolarSystemButton.interactable = View.Instance.SolarSystemButton != button;
		View.Instance.SpaceShipButton.interactable = View.Instance.SpaceShipButton != button;
	}

	public void ShowSpaceshipBreakedIcon()
	{
		ui.WarningIcon.gameObject.SetActive(value: true);
	}

	public void HideSpaceshipBreakedIcon()
	{
		ui.WarningIcon.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// ShowButtons and HideButtons do nothing during the tutorial, so the current visibility stays
	/// unchanged.
	/// </summary>
	public void ShowButtons()
	{
		if (!GameplayManager.Instance.Player.IsPlayingTutorial)
		{
			ChangeGalaxyButtonVisibility(isVisible: true);
			ChangeSolarSystemButtonVisibility(isVisible: true);
			ChangeSpaceShipButtonVisibility(isVisible: true);
		}
	}

	public void HideButtons()
	{
		if (!GameplayManager.Instance.Player.IsPlayingTutorial)
		{
			ChangeGalaxyButtonVisibility(isVisible: false);
			ChangeSolarSystemButtonVisibility(isVisible: false);
			ChangeSpaceShipButtonVisibility(isVisible: false);
		}
	}

	/// <summary>
	/// Switches input on the three navigation buttons and the spaceship view's back button without
	/// touching their show or hide animation.
	/// </summary>
	public void EnableButtons()
	{
		ChangeButtonState(ui.GalaxyButtonAnimator.transform, enabled: true);
		ChangeButtonState(ui.SolarStemButtonAnimator.transform, enabled: true);
		ChangeButtonState(ui.SpaceShipButtonAnimator.transform, enabled: true);
		ChangeButtonState(View.Instance.SpaceShipView.ui.BackButton, enabled: true);
	}

	public void DisableButtons()
	{
		ChangeButtonState(ui.GalaxyButtonAnimator.transform, enabled: false);
		ChangeButtonState(ui.SolarStemButtonAnimator.transform, enabled: false);
		ChangeButtonState(ui.SpaceShipButtonAnimator.transform, enabled: false);
		ChangeButtonState(View.Instance.SpaceShipView.ui.BackButton, enabled: false);
	}

	/// <summary>
	/// When the object has an EventTrigger, only that is toggled and the Button is left as is.
	/// Otherwise the Button component is toggled, and the call throws if there is none.
	/// </summary>
	public void ChangeButtonState(Transform button, bool enabled)
	{
		EventTrigger eventTrigger = button.GetComponent<EventTrigger>();
		if (eventTrigger != null)
		{
			eventTrigger.enabled = enabled;
			return;
		}
		button.GetComponent<Button>().enabled = enabled;
	}

	/// <summary>
	/// The button appears or hides through its animator reacting to IsShowed; the field only
	/// records the requested state.
	/// </summary>
	public void ChangeGalaxyButtonVisibility(bool isVisible)
	{
		GalaxyButtonVisibility = isVisible;
		ui.GalaxyButtonAnimator.SetBool("IsShowed", isVisible);
	}

	public void ChangeSolarSystemButtonVisibility(bool isVisible)
	{
		SolarSystemButtonVisibility = isVisible;
		ui.SolarStemButtonAnimator.SetBool("IsShowed", isVisible);
	}

	public void ChangeSpaceShipButtonVisibility(bool isVisible)
	{
		SpaceShipButtonVisibility = isVisible;
		ui.SpaceShipButtonAnimator.SetBool("IsShowed", isVisible);
	}

	/// <summary>
	/// The current-view check stops a repeated click from reloading the view, and the button is
	/// disabled only when a change is actually requested.
	/// </summary>
	public void ShowGalaxyView()
	{
		if (View.Instance.CurrentView != View.Instance.GalaxyView.transform)
		{
			View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView();
			DisableMainButton(ui.GalaxyButtonAnimator.GetComponent<Button>());
		}
	}

	public void ShowSolarSystemView()
	{
		if (View.Instance.CurrentView != View.Instance.SolarSystemView.transform)
		{
			View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
			DisableMainButton(ui.SolarStemButtonAnimator.GetComponent<Button>());
		}
	}

	public void ShowSpaceShipView()
	{
		ShowSpaceShipView(null);
	}

	/// <summary>
	/// If the spaceship view is already current, nothing happens and actionAfterLoading never runs.
	/// Unlike the other two views, this one also gets an explicit Show call.
	/// </summary>
	public void ShowSpaceShipView(Action actionAfterLoading)
	{
		if (View.Instance.CurrentView != View.Instance.SpaceShipView.transform)
		{
			View.Instance.SpaceShipView.GetComponent<ViewConfiguration>().ChangeView(actionAfterLoading);
			View.Instance.SpaceShipView.Show();
			DisableMainButton(ui.SpaceShipButtonAnimator.GetComponent<Button>());
		}
	}

	/// <summary>
	/// The defaults describe normal mode: no material override, white labels and black values. In
	/// black hole mode the icons and percentage backgrounds get the invert-colour material, and the
	/// label and value colours swap.
	/// </summary>
	public void UpdateBlackHoleRendering()
	{
		Material material = null;
		Color labelColor = Color.white;
		Color valueColor = Color.black;
		if (GameplayManager.Instance.IsInBlackHoleMode)
		{
			material = RenderingReference.Instance.RenderingData.InvertCurrentImageColor;
			labelColor = Color.black;
			valueColor = Color.white;
		}
		ui.FuelIcon.material = material;
		ui.OxygenIcon.material = material;
		ui.HullIcon.material = material;
		ui.FuelText.color = labelColor;
		ui.OxygenText.color = labelColor;
		ui.HullText.color = labelColor;
		ui.FuelPercentageBackground.material = material;
		ui.OxygenPercentageBackground.material = material;
		ui.HullPercentageBackground.material = material;
		ui.FuelValue.color = valueColor;
		ui.OxygenValue.color = valueColor;
		ui.HullValue.color = valueColor;
	}

	public void ShowPausePanel()
	{
		// During the tutorial the modal popup container moves to sibling index 2 while the panel
		// is open and back to 1 on hide, so show and hide calls must come in pairs to restore the
		// order.
		if (GameplayManager.Instance.Player.IsPlayingTutorial)
		{
			View.Instance.ModalPanelPopup.GetComponent<RectTransform>().SetSiblingIndex(2);
		}
		// Giving up is offered only outside the tutorial and while GameOver is still None.
		ui.PauseGiveUpButton.interactable = !GameplayManager.Instance.Player.IsPlayingTutorial && GameplayManager.Instance.Player.GameOver == GameOverType.None;
		// The version gets a "v" prefix, so a Version of 1.2 displays as "v1.2".
		ui.NumeroBuild.text = $"v{GameplayManager.Instance.Parameters.Version}";
		ui.PausePanel.Show();
	}

	public void HidePausePanel()
	{
		if (GameplayManager.Instance.Player.IsPlayingTutorial)
		{
			View.Instance.ModalPanelPopup.GetComponent<RectTransform>().SetSiblingIndex(1);
		}
		ui.PausePanel.Hide();
	}

	public void ShowSteamForum()
	{
		Application.OpenURL("http://community.example/f14-beta");
	}

	public void ShowOptions()
	{
		ui.PopupOptions.Show();
	}

	public void ShowDebugPopup()
	{
		View.Instance.PopupDebug.Show();
	}

	/// <summary>
	/// Opens the pause panel when the application is paused, but only if the panel is not already
	/// open and the pause button object is active, so screens without a pause button are left
	/// alone.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && !ui.PausePanel.IsVisible && ui.PauseButton.gameObject.activeSelf)
		{
			ShowPausePanel();
		}
	}
}
