/*
 * Central scene hub holding inspector references to cameras, canvases, views, gauges and popups,
 * reachable through a static Instance. On start outside the main menu it sets which views are
 * active, loads the save, and starts the music and the technology bar. It also tracks the current
 * and previous views, shows a text popup with an optional close callback, and clones ending views
 * under the Endings parent.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Assets.Code.Model;

public class View : MonoBehaviour {

  public Camera CameraSpace;
  public Camera CameraGUI;
  public Camera CameraStars;
  public Camera CameraGUIPostEffect;
  public Camera CameraGUIModal;
  public Camera CameraGUIFx;
  public Camera CameraWarpZone;
  public Camera CameraOrbital;

  public ColorCorrectionCurves CameraGUIFxColorCorrection;
  public ColorCorrectionCurves CameraOrbitalFxColorCorrection;

  public Animator AnimatorCameras;

  public Canvas CanvasModal;
  public Canvas CanvasStars;
  public Canvas Canvas;
  public Canvas CanvasBackground;

  public Transform Landscapes;
  public Animator AnimatorCameraBackground;

  public RectTransform RedObjective;
  public RectTransform BlueObjective;
  public RectTransform GreenObjective;
  public RectTransform YellowObjective;

  public GalaxyView GalaxyView;
  public Transform GalaxyInvertColor;
  public Transform GalaxyMoveable;
  public Transform GalaxyRange;
  public Transform GalaxyStars;
  public Transform GalaxyDots;
  public Transform GalaxyObjectives;
  public Animator SelectedStarAnimator;
  public SpriteRenderer SelectedStarSprite;
  public SpriteRenderer GalaxyStarShip;
  public SpriteRenderer GalaxyStarShipCircle;
  public RectTransform GalaxyInput;

  public WarpZone WarpZone;

  public AdventureView AdventureView;
  public Transform PopupAdventure;

  public SolarSystemView SolarSystemView;
  public Transform SolarSystemSpaceShip;

  public Transform OrbitalView;
  public Transform Planet3D;
  public Transform PlanetAtmosphere;
  public Transform PlanetSurface;
  public Transform PlanetClouds;
  public Transform PlanetTerraformation;
  public Transform PlanetRings;

  public OrbitalViewGas OrbitalGasView;
  public Transform OrbitalRockyView;
  public Transform OrbitalGardenView;
  public ViewConfiguration OrbitalStarView;
  public ViewConfiguration OrbitalBlackHoleView;
  public LandView LandView;
  public DrillView DrillView;
  public ProbeView ProbeView;
  public Transform GardenView;
  public Transform SpaceStationView;
  public Transform AbandonedSpaceShipView;
  public Transform GardenPlanetView;


  public SpaceShipView SpaceShipView;
  public Transform SpaceShipModelsView;
  public Transform SpaceShipPanelView;
  public Transform SpaceShipMovingResourceItemView;
  public Transform SpaceShipPopupsView;
  public Transform SpaceShipSpecsView;
  public Transform ResourceFoundView;

  public Transform MiniSpaceShipView;
  public SpriteRenderer CurrentMiniSpaceShip;

  public MainView MainView;

  public Transform TelescopeRange;
  public Transform SpaceFolderRange;

  public Image Background;
  public Image BackgroundStars;

  public Transform MainButtons;
  public Button GalaxyButton;
  public Button SolarSystemButton;
  public Button SpaceShipButton;

  public Transform Gauges;
  public Transform GaugeFuelTextValues;
  public Transform GaugeOxygenTextValues;
  public Transform GaugeHullTextValues;
  public Gauge GaugeFuel;
  public Gauge GaugeOxygen;
  public Gauge GaugeHull;

  public Popup Popup;
  public Popup PopupLastChance;
  public Panel ModalPanelPopup;
  public PopupTechnology PopupTechnology;
  public PopupTechnologyOptions PopupTechnologyOptions;
  public PopupConfirm PopupConfirm;

  public FadeToBlack FadeToBlack;
  public Transform Endings;
  public Transform TutorialView;


  public ContextualMenu ContextuelResourceMenu;
  public ContextualMenu ContextuelTechnologyMenu;

  public PopupDebug PopupDebug;


  // ###########################################################
  // Page Management
  // ###########################################################
  public Transform PreviousView;
  /// <summary>
  /// Current and previous view slots; only PreviousView is read here, by BackToPreviousView.
  /// </summary>
  public Transform CurrentView;
  public ViewConfiguration CurrentViewConfiguration;
  public ViewConfiguration PreviousViewConfiguration;


  /// <summary>
  /// When true, Start skips InitGame, so the menu scene does not load a save.
  /// </summary>
  public bool IsMainMenu;

  /// <summary>
  /// Set in OnEnable, so the most recently enabled View is the one other code reaches.
  /// </summary>
  public static View Instance;

  /// <summary>
  /// Callback for the next HidePopup, replaced on every ShowPopup.
  /// </summary>
  private Action _popupActionOnClose;


  public void OnEnable() {
    Instance = this;
  }

  private void Start() {
    if (!IsMainMenu) {
      InitGame();
    }
  }

  public void InitGame() {
    float startTime = PlayerPrefs.GetFloat("StartTime");
    // Only the main view, the star canvas, the adventure view and the fade overlay start active;
    // the other views listed here are hidden.
    CameraGUIPostEffect.gameObject.SetActive(false);
    MainView.gameObject.SetActive(true);
    CanvasStars.gameObject.SetActive(true);
    SpaceShipView.gameObject.SetActive(false);
    SolarSystemView.gameObject.SetActive(false);
    SpaceStationView.gameObject.SetActive(false);
    AbandonedSpaceShipView.gameObject.SetActive(false);
    ResourceFoundView.gameObject.SetActive(false);
    AdventureView.gameObject.SetActive(true);
    AbandonedSpaceShipView.gameObject.SetActive(false);
    FadeToBlack.gameObject.SetActive(true);
    FadeToBlack.GetComponent<Image>().enabled = true;
    PopupAdventure.gameObject.SetActive(false);
    LandView.gameObject.SetActive(false);
    // The save loads after the views are set, and gameplay music is then queued as the next track.
    SaveManager.Instance.LoadGame();
    SoundReference.Instance.NextMusicType = SoundReference.MusicType.GamePlay;
    // Makes touches raise mouse events, so mouse-based input also works on touch screens.
    Input.simulateMouseWithTouches = true;
    // The technology bar is built in a coroutine, across frames rather than inside this call.
    StartCoroutine(PopupTechnology.CreateTechnologyBar());
  }


  public void BackToPreviousView() {
    SoundReference.Instance.PlayTouchTab();
    // Needs PreviousView to carry a ViewConfiguration; ChangeView is called with no callback.
    PreviousView.GetComponent<ViewConfiguration>().ChangeView();
  }

  public void ShowPopup(string textKey, Action actionOnClose = null, TextAnchor textAnchor = TextAnchor.UpperCenter) {
    // A key with no interface text is shown as it is, so callers may pass either a dictionary key
    // or literal text.
    string descr = LanguageDictionary.Instance.GetInterfaceDesc(textKey);
    if (string.IsNullOrEmpty(descr)) {
      descr = textKey;
    }
    Popup.Show(descr);
    Popup.Description.alignment = textAnchor;
    // Passing no callback clears any earlier one, so an old callback never runs for a later popup.
    _popupActionOnClose = actionOnClose;
  }

  public void HidePopup() {
    Popup.Hide();
    // The callback is not cleared after it runs, so hiding again without a new ShowPopup runs it
    // again.
    if (_popupActionOnClose != null) {
      _popupActionOnClose();
    }
  }

  public ViewConfiguration InstantiateView(ViewConfiguration view, bool changeView = true) {
    // The clone is deactivated, parented under Endings with its local layout kept, and handed to
    // ChangeView when changeView is true. The caller gets the clone either way.
    ViewConfiguration newView = (ViewConfiguration)Instantiate(view);
    newView.gameObject.SetActive(false);
    newView.transform.SetParent(Endings, false);
    if (changeView) {
      newView.ChangeView();
    }
    return newView;
  }
}
