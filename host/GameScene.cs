/*
 * Builds the game scene through Build. Managers come first, then the View root with its cameras
 * and canvases, then each view, popup and helper. The calls run in an order where each step reads
 * only View fields that earlier steps have set. Views get a ViewConfiguration beside their own
 * component, and popups sit inactive on the modal canvas, with their buttons wired by method name.
 * Several View fields are set by reflection from lists of names, so each name must match a public
 * field exactly. References still unset afterwards are left for Build.End to create.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game scene: View and every view, popup, menu and manager it references. Views are siblings
/// under the canvas, so that the LoadView and UnloadView broadcasts reach one view each. The GUI
/// camera maps screen pixels to world units, so the cargo's drag and drop works in pixels.
/// </summary>
public static partial class Scenes
{
    private static void GameScene()
    {
        GameObject managers = Managers(typeof(PopupManager), typeof(SaveManager), typeof(CemeteryManager), typeof(AlienDictionnary), typeof(AchievementManager),
            typeof(Android_GooglePlayGamesManager), typeof(StatsManager), typeof(AnalyticsManager));
        // Data and PlanetTexture each get their own child of the managers object. The two
        // reference components get data assets loaded from Resources.
        Build.Add<Data>(Build.Child(managers, "Data"));
        Build.Add<PlanetTexture>(Build.Child(managers, "PlanetTexture"));
        Build.Add<RenderingReference>(managers).RenderingData = Resources.Load<RenderingReferenceData>("RenderingReferenceData");
        SoundReference sound = Build.Add<SoundReference>(managers);
        sound.SoundData = Resources.Load<SoundReferenceData>("SoundReferenceData");
        sound.AudioSource = Build.Add<AudioSource>(managers);
        // A development build: it holds DebugMode and shows the pause menu's debug button.
        Debug.isDebugBuild = WithDebugMode;
        if (WithDebugMode)
        {
            Build.Add<DebugMode>(managers);
        }

        // The View root starts inactive like every root, and wakes in Build.End once all its
        // references are set.
        View view = Build.Add<View>(Build.Root("View"));
        // Cameras runs first because Galaxy later reads view.CameraStars for its arrows.
        Cameras(view);
        Modal(view);
        Canvas canvas = view.Canvas = Build.Add<Canvas>(Build.Root("Canvas"));
        view.CanvasBackground = Build.Add<Canvas>(Build.Root("CanvasBackground"));
        view.CanvasStars = Build.Add<Canvas>(Build.Root("CanvasStars"));
        Transform layers = Build.Child(view.CanvasStars, "Layers").transform;
        Build.Child(layers, "Layer1");
        Build.Child(layers, "Layer2");

        // Hud wires the ship view's Back button, and the Twitter wiring below reads the ship's
        // score panel, so Ship must run before both.
        Galaxy(view);
        SolarSystem(view, canvas);
        Surfaces(view, canvas);
        Orbits(view, canvas);
        Ship(view, canvas);
        Hud(view, canvas);

        AdventureView adventure = View<AdventureView>(canvas, "AdventureView");
        view.AdventureView = adventure;
        // The UI holder is a plain object, assigned first so that each popup below is stored
        // straight into it.
        adventure.ui = new AdventureView.UI();
        adventure.ui.PopupAdventure = Adventure(adventure, "PopupAdventure", true);
        adventure.ui.PopupResultText = Adventure(adventure, "PopupResultText", false);
        // The result text's Ok moves on to the values popup, whose own Ok hides it again.
        Build.Button(adventure.ui.PopupResultText, adventure, "ShowResultValues", "Ok");
        adventure.ui.PopupResultValues = Build.Make<Popup>(adventure, "PopupResultValues", false);
        Popup(adventure.ui.PopupResultValues);
        // The result values go in a plain Panel child of the values popup.
        adventure.ui.PopupResultValuePanel = Build.Child(adventure.ui.PopupResultValues, "Panel").GetComponent<RectTransform>();
        Build.Button(adventure.ui.PopupResultValues, adventure, "HideResultValues", "Ok");
        // The text popup's Description doubles as the result text, so both fields point at the
        // same component.
        adventure.ui.PopupResultTextText = adventure.ui.PopupResultText.Description;
        view.PopupAdventure = adventure.ui.PopupAdventure.transform;

        WarpZone warp = View<WarpZone>(canvas, "WarpZone", false);
        view.WarpZone = warp;
        warp.SkipButton = Build.Make<PressButton>(warp, "Skip");
        // The skip control is a PressButton with a Button beside it, whose click calls SkipTravel
        // with true.
        warp.SkipButton.Button = Build.Add<Button>(warp.SkipButton.gameObject);
        Build.Wire(warp.SkipButton.Button.onClick, warp, "SkipTravel", "true");
        warp.ParticleSystem = Build.Make<ParticleSystem>(warp, "ParticleSystem");

        // Every popup here sits on the modal canvas and starts inactive; Popup gives each one its
        // common parts.
        view.Popup = Build.Make<Popup>(view.CanvasModal, "Popup", false);
        Popup(view.Popup);
        Build.Button(view.Popup, view, "HidePopup", "Ok");
        view.PopupLastChance = Build.Make<Popup>(view.CanvasModal, "PopupLastChance", false);
        Popup(view.PopupLastChance);
        // The last-chance popup's Ok hides the popup itself rather than calling the view.
        Build.Button(view.PopupLastChance, view.PopupLastChance, "Hide", "Ok");
        view.PopupConfirm = Confirm(view.CanvasModal);
        view.FadeToBlack = Fade(view.CanvasModal);
        view.Endings = Build.Child(canvas, "Endings").transform;
        view.PopupDebug = Build.Make<PopupDebug>(view.CanvasModal, "PopupDebug", false);
        Popup(view.PopupDebug);
        // The debug popup's button is given no name, so it is named and labelled after Hide.
        Build.Button(view.PopupDebug, view.PopupDebug, "Hide");

        // After the popups that its steps wait on.
        TutorialView tutorial = Build.Make<TutorialView>(view.CanvasModal, "TutorialView");
        // The View keeps only the tutorial's transform, while Tutorial receives both the component
        // and the view.
        view.TutorialView = tutorial.transform;
        Tutorial(tutorial, view);

        // The score is tweeted from the score panel of the game over.
        TwitterHandler twitter = Build.Add<TwitterHandler>(Build.Child(managers, "TwitterHandler"));
        // The handler has its own AudioSource beside it.
        Build.Add<AudioSource>(twitter.gameObject);
        // The Twitter background starts inactive on the modal canvas. Its Sending child is active
        // inside it, while the result popup starts inactive.
        twitter.twitterBg = Build.Child(view.CanvasModal, "TwitterBg", false);
        twitter.twitterSending = Build.Child(twitter.twitterBg, "Sending");
        twitter.twitterPopup = Build.Child(twitter.twitterBg, "TwitterPopup", false);
        Build.Label(twitter.twitterPopup.transform, "Description");
        Build.Button(twitter.twitterPopup.transform, twitter, "onTwitterPopupOk", "Ok");
        // The Tweet button goes into the score label's parent, the ship view's score panel.
        Build.Button(view.SpaceShipView.ui.Score.transform.parent, twitter, "UploadScreenshotAfterLogin", "Tweet");
    }

    /// <summary>
    /// A view: its object holds a ViewConfiguration beside the view's own component.
    /// </summary>
    private static T View<T>(Component parent, string name, bool active = true) where T : Component
    {
        T component = Build.Make<T>(parent, name, active);
        // The configuration sits beside the view component, and Galaxy and the found-resource view
        // read it back with GetComponent.
        Build.Add<ViewConfiguration>(component.gameObject);
        return component;
    }

    private static void Cameras(View view)
    {
        view.CameraGUI = Build.Add<Camera>(Build.Root("CameraGUI"));
        // Tagged MainCamera, this is the camera that Camera.main returns.
        view.CameraGUI.tag = "MainCamera";
        view.CameraGUI.orthographic = true;
        // Using half the screen height as orthographic size, centred on the middle of the screen,
        // makes one world unit one pixel, with the origin at the bottom-left corner. On 1920 by
        // 1080 that is size 540 at (960, 540), showing x from 0 to 1920 and y from 0 to 1080. The
        // screen size is read once, at build time.
        view.CameraGUI.orthographicSize = Screen.height / 2f;
        view.CameraGUI.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, -100);
        // The stars camera is a perspective camera placed 200 units back from the origin.
        view.CameraStars = Build.Add<Camera>(Build.Root("CameraStars"));
        view.CameraStars.fieldOfView = 40;
        view.CameraStars.transform.position = new Vector3(0, 0, -200);
        Build.Add<CameraStars>(view.CameraStars.gameObject);
        // Each name is also the name of a public View field, set by reflection. A misspelt name
        // makes GetField return null, and SetValue then throws.
        foreach (string name in new[] { "CameraSpace", "CameraGUIPostEffect", "CameraGUIModal", "CameraGUIFx", "CameraWarpZone", "CameraOrbital" })
        {
            // These cameras are children of the View object rather than roots, so they wake with
            // it.
            Camera camera = Build.Add<Camera>(Build.Child(view, name));
            typeof(View).GetField(name).SetValue(view, camera);
        }
        view.CameraGUIFxColorCorrection = Build.Add<ColorCorrectionCurves>(view.CameraGUIFx.gameObject);
        view.CameraOrbitalFxColorCorrection = Build.Add<ColorCorrectionCurves>(view.CameraOrbital.gameObject);
        Build.Add<TiltShiftHdr>(view.CameraWarpZone.gameObject);
        // The warp zone camera is switched off on its own, after its components are set up.
        view.CameraWarpZone.gameObject.SetActive(false);
    }

    private static void Galaxy(View view)
    {
        GalaxyView galaxy = View<GalaxyView>(view.CanvasStars, "GalaxyView");
        view.GalaxyView = galaxy;
        // The ship's marker moves over the map while travelling; the stars stay in place.
        view.GalaxyMoveable = Build.Child(galaxy, "GalaxyMoveable").transform;
        view.GalaxyStars = Build.Child(galaxy, "GalaxyStars").transform;
        view.GalaxyDots = Build.Child(galaxy, "GalaxyDots").transform;
        view.GalaxyObjectives = Build.Child(galaxy, "GalaxyObjectives").transform;
        // Each objective is a child of GalaxyObjectives named like its View field, which is how
        // the arrows below find it.
        foreach (string name in new[] { "RedObjective", "BlueObjective", "GreenObjective", "YellowObjective" })
        {
            typeof(View).GetField(name).SetValue(view, Build.Child(view.GalaxyObjectives, name).GetComponent<RectTransform>());
        }
        view.GalaxyRange = Build.Child(galaxy, "GalaxyRange").transform;
        view.TelescopeRange = Build.Child(view.GalaxyRange, "TelescopeRange").transform;
        view.SpaceFolderRange = Build.Child(view.GalaxyRange, "SpaceFolderRange").transform;
        view.GalaxyInvertColor = Build.Child(galaxy, "GalaxyInvertColor").transform;
        GameObject selected = Build.Child(galaxy, "SelectedStar");
        view.SelectedStarAnimator = Build.Add<Animator>(selected);
        view.SelectedStarSprite = Build.Add<SpriteRenderer>(selected);
        view.GalaxyStarShip = Build.Make<SpriteRenderer>(view.GalaxyRange, "StarShip");
        view.GalaxyStarShipCircle = Build.Make<SpriteRenderer>(view.GalaxyRange, "StarShipCircle");
        GameObject input = Build.Child(galaxy, "GalaxyInput");
        view.GalaxyInput = input.GetComponent<RectTransform>();
        // The four entries on the input object share one EventTrigger, and each calls the galaxy
        // method named after its event.
        Build.Trigger(input, EventTriggerType.PointerDown, galaxy, "PointerDown");
        Build.Trigger(input, EventTriggerType.PointerUp, galaxy, "PointerUp");
        Build.Trigger(input, EventTriggerType.Drag, galaxy, "Drag");
        Build.Trigger(input, EventTriggerType.Scroll, galaxy, "Scroll");

        galaxy.ui = new GalaxyView.UI();
        galaxy.ui.ViewConfiguration = galaxy.GetComponent<ViewConfiguration>();
        // Two default transitions replace whatever list the inspector values gave.
        galaxy.ui.ViewConfiguration.ScreenTransitions = new List<ViewConfiguration.ScreenTransition> { new ViewConfiguration.ScreenTransition(), new ViewConfiguration.ScreenTransition() };
        galaxy.ui.Animator = Build.Add<Animator>(galaxy.gameObject);
        galaxy.ui.CancelButton = Build.Button(galaxy, galaxy, "ReturnToBlackHole", "Cancel").transform;
        // The cancel button starts hidden.
        galaxy.ui.CancelButton.gameObject.SetActive(false);
        Build.Button(galaxy, galaxy, "ClickToCurrentStar", "CurrentStar");
        foreach (string name in new[] { "GreenArrow", "BlueArrow", "YellowArrow" })
        {
            Arrow arrow = Build.Make<Arrow>(galaxy, name, false);
            Build.Add<Image>(arrow.gameObject);
            arrow.ObjectCenter = view.CameraStars.transform;
            // "GreenArrow" becomes "GreenObjective", and Transform.Find looks it up among the
            // direct children. Each arrow points from the stars camera to the objective of its
            // colour; there is no red arrow.
            arrow.ObjectToPoint = view.GalaxyObjectives.Find(name.Replace("Arrow", "Objective"));
            // The arrow's transform goes into the UI field of the same name.
            typeof(GalaxyView.UI).GetField(name).SetValue(galaxy.ui, arrow.transform);
        }

        PopupStar popup = Build.Make<PopupStar>(view.CanvasModal, "PopupStar", false);
        // The popup's common text starts empty, because the star's details go in the labels and
        // panels below.
        Popup(popup).text = string.Empty;
        popup.IsModal = false;
        galaxy.ui.PopupStar = popup;
        popup.TextStarType = Build.Label(popup, "StarType");
        // What a technology reveals and the cost of the travel sit in the panels that the popup hides.
        popup.InterferometerPanel = Build.Child(popup, "InterferometerPanel").GetComponent<RectTransform>();
        popup.InterferometerText = Build.Label(popup.InterferometerPanel, "InterferometerText");
        popup.AnsiblePanel = Build.Child(popup, "AnsiblePanel").GetComponent<RectTransform>();
        popup.TextAnsible = Build.Label(popup.AnsiblePanel, "TextAnsible");
        popup.InfosTravel = Build.Child(popup, "InfosTravel").transform;
        popup.TextFuel = Build.Label(popup.InfosTravel, "TextFuel");
        popup.TextOxygen = Build.Label(popup.InfosTravel, "TextOxygen");
        popup.TravelButtonPanel = Build.Child(popup, "TravelButtonPanel").GetComponent<RectTransform>();
        // The button goes once the travel starts, so it cannot be pressed again on the way.
        Button travel = Build.Button(popup.TravelButtonPanel, galaxy, "AbstractTravelToSelectesStar", "Travel");
        // Clicking calls the galaxy first and the popup second, in the order the listeners were
        // added.
        Build.Wire(travel.onClick, popup, "HideTravelButton");
        Build.Button(popup, popup, "Close");
        foreach (string name in new[] { "IconInterferometerGas", "IconInterferometerRocky", "IconInterferometerGarden", "IconInterferometerAnomaly" })
        {
            List<RectTransform> icons = new List<RectTransform>();
            // Each kind gets four icons named with 0 to 3, such as IconInterferometerGas0. Each
            // list goes into the PopupStar field named after its kind.
            for (int i = 0; i < 4; i++)
            {
                icons.Add(Build.Child(popup, name + i).GetComponent<RectTransform>());
            }
            typeof(PopupStar).GetField(name).SetValue(popup, icons);
        }
        // The galaxy is the view in front when the scene starts.
        view.CurrentView = galaxy.transform;
        view.CurrentViewConfiguration = galaxy.ui.ViewConfiguration;
    }

    private static void SolarSystem(View view, Canvas canvas)
    {
        SolarSystemView solar = View<SolarSystemView>(canvas, "SolarSystemView");
        view.SolarSystemView = solar;
        view.SolarSystemSpaceShip = Build.Child(solar, "SpaceShip").transform;
        solar.ui = new SolarSystemView.UI();
        // The star's particles sit in a UIStar holder, and the particle object also gets a
        // MeshRenderer.
        solar.ui.Star = Build.Make<SOStar>(solar, "Star");
        solar.ui.Star.uiStar = new SOStar.UIStar { Particles = Build.Make<ParticleSystem>(solar.ui.Star, "Particles") };
        Build.Add<MeshRenderer>(solar.ui.Star.uiStar.Particles.gameObject);
        solar.ui.BlackHole = Build.Make<SpatialObject>(solar, "BlackHole");
        solar.ui.JAStation = Build.Make<SOJAStation>(Build.Child(solar, "Anomalies").transform, "JAStation");
        // Each spatial object gets a Button on its own object, and the click calls that object's
        // Select.
        foreach (SpatialObject spatialObject in new[] { solar.ui.Star, solar.ui.BlackHole, solar.ui.JAStation })
        {
            Build.Wire(Build.Add<Button>(spatialObject.gameObject).onClick, spatialObject, "Select");
        }
        // Seven placeholders sit in a row at y 540, spaced 250 apart from x 300, so index 6 is at
        // 1800.
        solar.ui.SpatialObjectsPlaceHolder = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            solar.ui.SpatialObjectsPlaceHolder[i] = Build.Child(solar, "PlaceHolder" + i);
            solar.ui.SpatialObjectsPlaceHolder[i].transform.localPosition = new Vector3(300 + 250 * i, 540, 0);
        }
        PopupSpatialObject popup = Build.Make<PopupSpatialObject>(solar, "PopupSpatialObject", false);
        Popup(popup);
        // The popup is not modal. Orbit calls the solar view, and Close hides the popup.
        popup.IsModal = false;
        Build.Button(popup, solar, "OrbitToSpatialObject", "Orbit");
        Build.Button(popup, popup, "Hide", "Close");
        solar.ui.PopupSpatialObject = popup;
    }
}
