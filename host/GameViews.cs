/*
 * Builds the orbital and surface views of the game scene in code, putting components on named
 * objects and storing each in a field of the shared View so other code can reach it. Orbits builds
 * one geo scan popup first, so that every orbital panel's Scan button can point at it. It then
 * builds each orbital view with its panel, buttons and, where there is one, a landing popup from
 * Landing. Landing reads view.LandView and view.GardenView, and Surfaces is what assigns them, so
 * Surfaces must run before Orbits. view.CanvasModal and view.CanvasBackground must already be set
 * before either method runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The views of the game scene beside the galaxy and the solar system.
/// </summary>
public static partial class Scenes
{
    private static void Orbits(View view, Canvas canvas)
    {
        ViewConfiguration orbital = View<ViewConfiguration>(canvas, "OrbitalView", false);
        view.OrbitalView = orbital.transform;
        Build.Make<Light>(orbital, "FrontLight");
        Build.Make<Light>(orbital, "BackLight");
        // Each name must match a public field of View, because GetField with only a name finds
        // public fields. A name with no such field makes GetField return null, and SetValue then
        // throws.
        foreach (string name in new[] { "Planet3D", "PlanetAtmosphere", "PlanetSurface", "PlanetClouds", "PlanetTerraformation", "PlanetRings" })
        {
            typeof(View).GetField(name).SetValue(view, Build.Make<MeshRenderer>(orbital, name).transform);
        }
        // The scan popup sits on the modal canvas rather than under one orbital view. The gas,
        // rocky, garden and star panels each add a Scan button that targets this same object with
        // Show.
        PopupGeoScan scan = Build.Make<PopupGeoScan>(view.CanvasModal, "PopupGeoScan", false);
        Popup(scan);
        Build.Button(scan, scan, "Hide", "Close");
        scan.ui = new PopupGeoScan.UI { ResourceIcon = new List<Image>(), ResourceValue = new List<Text>() };
        Text anomaly = Build.Label(scan, "Anomaly");
        anomaly.text = "Artifact";
        scan.ui.PanelAnomaly = anomaly.rectTransform;
        // Every ResourceValue[i] is a label made under ResourceIcon[i], so the two lists always
        // keep the same order. After the loop each list holds 14 entries, indexes 0 to 13.
        for (int i = 0; i < 14; i++)
        {
            scan.ui.ResourceIcon.Add(Build.Make<Image>(scan, "Resource" + i));
            scan.ui.ResourceValue.Add(Build.Label(scan.ui.ResourceIcon[i], "Value"));
        }

        // Gas, rocky and garden are made under the orbital view object. Star and black hole go
        // through View on the canvas and get their own view.
        OrbitalViewGas gas = Build.Make<OrbitalViewGas>(orbital, "OrbitalGasView", false);
        // Unlike the other orbital views, the gas view is stored as the component itself, not as
        // its transform.
        view.OrbitalGasView = gas;
        gas.ui = new OrbitalViewGas.UI { Panel = Build.Make<Panel>(gas, "Panel") };
        Build.Button(gas.ui.Panel, gas, "ShowPopupProbe", "Probe");
        gas.ui.ButtonScan = Build.Button(gas.ui.Panel, scan, "Show", "Scan").transform;

        OrbitalViewRocky rocky = Build.Make<OrbitalViewRocky>(orbital, "OrbitalRockyView", false);
        view.OrbitalRockyView = rocky.transform;
        rocky.ui = new OrbitalViewRocky.UI { Panel = Build.Make<Panel>(rocky, "Panel") };
        Build.Button(rocky.ui.Panel, rocky, "ShowPopupLand", "Land");
        rocky.ui.ButtonScan = Build.Button(rocky.ui.Panel, scan, "Show", "Scan").transform;
        // Of the orbital panels, only rocky gets a LifeSeed button.
        rocky.ui.ButtonLifeSeed = Build.Button(rocky.ui.Panel, rocky, "PlantLifeSeed", "LifeSeed").transform;
        // The landing popup takes this panel as its Cancel target and the land view as its
        // surface. view.LandView must therefore already be set.
        rocky.ui.PopupLanding = Landing(rocky, rocky.ui.Panel, view.LandView);
        // FuelText and the landing popup's Description are one and the same Text, so writing
        // either one changes the other.
        rocky.ui.FuelText = rocky.ui.PopupLanding.Description;

        OrbitalViewGarden garden = Build.Make<OrbitalViewGarden>(orbital, "OrbitalGardenView", false);
        view.OrbitalGardenView = garden.transform;
        garden.ui = new OrbitalViewGarden.UI { Panel = Build.Make<Panel>(garden, "Panel") };
        Build.Button(garden.ui.Panel, garden, "ShowPopupLand", "Land");
        garden.ui.ButtonScan = Build.Button(garden.ui.Panel, scan, "Show", "Scan").transform;
        garden.ui.PopupLanding = Landing(garden, garden.ui.Panel, view.GardenView);
        garden.ui.FuelText = garden.ui.PopupLanding.Description;
        // The garden's landing popup gets one extra Hull label that the rocky one lacks.
        garden.ui.HullText = Build.Label(garden.ui.PopupLanding, "Hull");

        OrbitalViewStar star = View<OrbitalViewStar>(canvas, "OrbitalStarView", false);
        // The ViewConfiguration component is taken from the star's object, not the OrbitalViewStar
        // itself. GetComponent gives null if that object carries none.
        view.OrbitalStarView = star.GetComponent<ViewConfiguration>();
        star.ui = new OrbitalViewStar.UI { Panel = Build.Make<Panel>(star, "Panel") };
        star.ui.ButtonProbe = Build.Button(star.ui.Panel, star, "ShowPopupProbe", "Probe").transform;
        star.ui.ButtonScan = Build.Button(star.ui.Panel, scan, "Show", "Scan").transform;
        star.ui.ButtonDeathSeed = Build.Button(star.ui.Panel, star, "PlantDeathSeed", "DeathSeed").transform;

        OrbitalViewBlackHole blackHole = View<OrbitalViewBlackHole>(canvas, "OrbitalBlackHoleView", false);
        view.OrbitalBlackHoleView = blackHole.GetComponent<ViewConfiguration>();
        blackHole.ui = new OrbitalViewBlackHole.UI { Panel = Build.Make<Panel>(blackHole, "Panel") };
        // The black hole panel has only the Wormhole button, with no Scan.
        blackHole.ui.ButtonWormhole = Build.Button(blackHole.ui.Panel, blackHole, "EnterBlackHole", "Wormhole").transform;
    }

    /// <summary>
    /// The landing popup of an orbit: its Land button lands as the orbit says, then goes down to
    /// the land or garden view.
    /// </summary>
    private static Popup Landing(Component orbit, Panel panel, Component surface)
    {
        // The popup is made under the orbit view, while the Cancel target is the panel passed in.
        Popup landing = Build.Make<Popup>(orbit, "PopupLanding", false);
        Popup(landing);
        // Land first gets the popup's own Hide. The listeners below are then added after it, in
        // this order.
        Button land = Build.Button(landing, landing, "Hide", "Land");
        // Only a rocky orbit also gets the orbit's Land call. For a garden orbit, the Land button
        // just hides the popup and changes the view.
        if (orbit is OrbitalViewRocky)
        {
            Build.Wire(land.onClick, orbit, "Land");
        }
        // surface must not be null, or this line throws. If surface has no ViewConfiguration,
        // GetComponent returns null and that null is what gets wired.
        Build.Wire(land.onClick, surface.GetComponent<ViewConfiguration>(), "ChangeView");
        // Cancel hides the popup and then shows the orbit's panel again.
        Build.Wire(Build.Button(landing, landing, "Hide", "Cancel").onClick, panel, "Show");
        return landing;
    }

    private static void Surfaces(View view, Canvas canvas)
    {
        // The drill and probe views go on the modal canvas. Land, garden, station and derelict
        // views go through View on the main canvas.
        DrillView drill = Build.Make<DrillView>(view.CanvasModal, "DrillView");
        view.DrillView = drill;
        drill.ui = new DrillView.UI { PopupDrill = Depth<PopupDrill>(drill, "PopupDrill") };
        // Drill is wired to both Drill and HidePopupDrill on the drill view, in that order.
        Build.Wire(Build.Button(drill.ui.PopupDrill, drill, "Drill").onClick, drill, "HidePopupDrill");
        // Cancel calls HidePopupDrill and then ShowPanel.
        Build.Wire(Build.Button(drill.ui.PopupDrill, drill, "HidePopupDrill", "Cancel").onClick, drill, "ShowPanel");
        ProbeView probe = Build.Make<ProbeView>(view.CanvasModal, "ProbeView");
        view.ProbeView = probe;
        // The probe stores its popup directly on PopupProbe, while the drill keeps its popup
        // inside its ui.
        probe.PopupProbe = Depth<PopupProbe>(probe, "PopupProbe");
        Build.Wire(Build.Button(probe.PopupProbe, probe, "LaunchProbe", "Probe").onClick, probe, "HidePopupProbe");
        Build.Wire(Build.Button(probe.PopupProbe, probe, "HidePopupProbe", "Cancel").onClick, probe, "ShowPanel");

        LandView land = View<LandView>(canvas, "LandView", false);
        view.LandView = land;
        // Landscapes hangs under the background canvas, not under the land view.
        view.Landscapes = Build.Child(view.CanvasBackground, "Landscapes").transform;
        land.ui = new LandView.UI { PanelButtons = Build.Make<Panel>(land, "PanelButtons") };
        Build.Button(land.ui.PanelButtons, land, "ShowPopupTakeOff", "TakeOff");
        Build.Button(land.ui.PanelButtons, land, "ShowPopupDrill", "Drill");
        land.ui.PopupTakeOff = Build.Make<Popup>(land, "PopupTakeOff", false);
        Popup(land.ui.PopupTakeOff);
        Build.Button(land.ui.PopupTakeOff, land, "TakeOff");
        // Cancel hides the take-off popup through the land view and shows the button panel again.
        Build.Wire(Build.Button(land.ui.PopupTakeOff, land, "HidePopupTakeOff", "Cancel").onClick, land.ui.PanelButtons, "Show");
        land.ui.FuelText = Build.Label(land.ui.PopupTakeOff, "Fuel");
        land.ui.OxygenText = Build.Label(land.ui.PopupTakeOff, "Oxygen");
        land.ui.PopupArtifact = Build.Make<Popup>(land, "PopupArtifact", false);
        // Popup returns a Text of the popup, which is kept here as the artifact message.
        land.ui.ArtifactText = Popup(land.ui.PopupArtifact);
        // Ok first calls GetArtifact on the land view, then hides the artifact popup.
        Build.Wire(Build.Button(land.ui.PopupArtifact, land, "GetArtifact", "Ok").onClick, land.ui.PopupArtifact, "Hide");

        GardenView garden = View<GardenView>(canvas, "GardenView", false);
        view.GardenView = garden.transform;
        // GardenView and GardenPlanetView always point at the same transform.
        view.GardenPlanetView = garden.transform;
        garden.ui = new GardenView.UI { PanelButtons = Build.Make<Panel>(garden, "PanelButtons") };
        garden.ui.EncounterLifeButton = (RectTransform)Build.Button(garden.ui.PanelButtons, garden, "ShowDiplomacy", "Encounter").transform;
        garden.ui.DrillButon = (RectTransform)Build.Button(garden.ui.PanelButtons, garden, "ShowPopupDrill", "Drill").transform;
        garden.ui.TakeOffButton = (RectTransform)Build.Button(garden.ui.PanelButtons, garden, "ShowPopupTakeOff", "TakeOff").transform;
        garden.ui.PopupTakeOff = Build.Make<Popup>(garden, "PopupTakeOff", false);
        Popup(garden.ui.PopupTakeOff);
        Build.Button(garden.ui.PopupTakeOff, garden, "TakeOff");
        // Unlike the land view, the garden's Cancel hides the popup through its own Hide, then
        // shows the garden's button panel.
        Build.Wire(Build.Button(garden.ui.PopupTakeOff, garden.ui.PopupTakeOff, "Hide", "Cancel").onClick, garden.ui.PanelButtons, "Show");
        garden.ui.FuelText = Build.Label(garden.ui.PopupTakeOff, "Fuel");
        garden.ui.OxygenText = Build.Label(garden.ui.PopupTakeOff, "Oxygen");
        garden.ui.PopupGainOxygen = Build.Make<Popup>(garden, "PopupGainOxygen", false);
        // The Text that Popup returns is set to +100 once, at build time.
        Popup(garden.ui.PopupGainOxygen).text = "+100";
        Build.Button(garden.ui.PopupGainOxygen, garden.ui.PopupGainOxygen, "Hide", "Ok");
        garden.ui.AlienDialogue = Build.Child(garden, "AlienDialogue", false).transform;
        garden.ui.AlienText = Build.Label(garden.ui.AlienDialogue, "AlienText");
        garden.ui.DiplomacyDialogue = Build.Child(garden, "DiplomacyDialogue", false).transform;
        Build.Buttons(garden.ui.DiplomacyDialogue, garden, "Approve", "Disapprove");
        garden.ui.AlienAfraidDialogue = Build.Child(garden, "AlienAfraidDialogue", false).transform;
        Build.Button(garden.ui.AlienAfraidDialogue, garden, "RewardAfraid", "Ok");
        garden.ui.DiplomacyFailedDialogue = Build.Child(garden, "DiplomacyFailedDialogue", false).transform;
        Build.Button(garden.ui.DiplomacyFailedDialogue, garden, "RewardHostile", "Ok");
        garden.ui.NothingToTradeDialogue = Build.Child(garden, "NothingToTradeDialogue", false).transform;
        Build.Button(garden.ui.NothingToTradeDialogue, garden, "RewardTradeCancelled", "Ok");
        garden.ui.GiveResourceDialogue = Build.Child(garden, "GiveResourceDialogue", false).transform;
        // There are 12 resource slots here, against 14 in the geo scan popup.
        garden.ui.ResourceIcons = new Image[12];
        for (int i = 0; i < 12; i++)
        {
            // The slot index travels inside the method string, so Resource3's button is given
            // SelectResource:3. The Image is added to the button's own object, and that Image is
            // what goes into ResourceIcons.
            garden.ui.ResourceIcons[i] = Build.Add<Image>(Build.Button(garden.ui.GiveResourceDialogue, garden, "SelectResource:" + i, "Resource" + i).gameObject);
            garden.ui.ResourceIcons[i].color = Color.gray;
            // All 12 icons start gray and inactive.
            garden.ui.ResourceIcons[i].gameObject.SetActive(false);
        }
        Build.Button(garden.ui.GiveResourceDialogue, garden, "GiveResource", "Give");
        Build.Button(garden.ui.GiveResourceDialogue, garden, "RewardTradeCancelled", "Cancel");
        garden.ui.TradeSuccessDialogue = Build.Child(garden, "TradeSuccessDialogue", false).transform;
        Build.Button(garden.ui.TradeSuccessDialogue, garden, "RewardTradeSuccess", "Ok");
        garden.ui.TradeFailedDialogue = Build.Child(garden, "TradeFailedDialogue", false).transform;
        Build.Button(garden.ui.TradeFailedDialogue, garden, "RewardTradeFailed", "Ok");
        garden.ui.Animator = Build.Add<Animator>(garden.gameObject);
        // Each of the three garden clips gets a garden method bound at 0.3. The methods are
        // ResolveDiplomacy, EndPlayerDialogueShow and EndHideDialogues.
        AnimationEvents.On(garden, "GardenPlanet_DialogueReload", 0.3f, garden, "ResolveDiplomacy");
        AnimationEvents.On(garden, "GardenPlanet_PlayerDialogueShow", 0.3f, garden, "EndPlayerDialogueShow");
        AnimationEvents.On(garden, "GardenPlanet_DialogueHide", 0.3f, garden, "EndHideDialogues");

        SpaceStationView station = View<SpaceStationView>(canvas, "SpaceStationView", false);
        view.SpaceStationView = station.transform;
        // StationButton is the view's only control, wired to DeliverRessource.
        station.ui = new SpaceStationView.UI { StationButton = Build.Button(station, station, "DeliverRessource", "Deliver") };

        AbandonedSpaceShipView derelict = View<AbandonedSpaceShipView>(canvas, "AbandonedSpaceShipView", false);
        view.AbandonedSpaceShipView = derelict.transform;
        derelict.ui = new AbandonedSpaceShipView.UI { Animator = Build.Add<Animator>(derelict.gameObject) };
        derelict.ui.OtherSpaceShipPlaceHolder = Build.Child(derelict, "Derelict").transform;
        // The derelict placeholder sits at local (100, 50) and the player's cargo at (730, 50).
        // This places the two cargoes side by side.
        derelict.ui.OtherSpaceShipPlaceHolder.localPosition = new Vector3(100, 50, 0);
        derelict.ui.OtherSpaceShipPlaceHolderPosition = Build.Make<SpriteRenderer>(derelict, "DerelictImage").transform;
        derelict.ui.SpaceShipCargoPlaceHolder = Build.Child(derelict, "PlayerCargo").transform;
        derelict.ui.SpaceShipCargoPlaceHolder.localPosition = new Vector3(730, 50, 0);
        Zone(derelict, "CargoZone", new Vector2(915, 465), new Vector2(1100, 350));
        // PlayerSpecs and DerelictSpecs are built by the same Specs helper.
        derelict.ui.SpecsSpaceShip = Specs(Build.Child(derelict, "PlayerSpecs").transform);
        derelict.ui.SpecsOtherSpaceShip = Specs(Build.Child(derelict, "DerelictSpecs").transform);
        derelict.ui.PanelButtons = Build.Make<Panel>(derelict, "PanelButtons");
        // PanelButtons is shown at build time. PanelCargoButtons and PopupBoard get no such call
        // here.
        derelict.ui.PanelButtons.Show();
        derelict.ui.ButtonShowCargo = Build.Button(derelict.ui.PanelButtons, derelict, "ShowCargo").transform;
        derelict.ui.ButtonTakeOver = Build.Button(derelict.ui.PanelButtons, derelict, "ShowPopupBoard", "TakeOver").transform;
        derelict.ui.PanelCargoButtons = Build.Make<Panel>(derelict, "PanelCargoButtons");
        // Five buttons go on the cargo panel, each calling the derelict method of the same name.
        Build.Buttons(derelict.ui.PanelCargoButtons, derelict, "TransferAllOtherToPlayer", "TransferAllPlayerToOther", "DismantleOtherSpaceShip", "DismantlePlayerSpaceShip", "HideCargo");
        derelict.ui.PopupBoard = Build.Make<Popup>(derelict, "PopupBoard", false);
        Popup(derelict.ui.PopupBoard);
        // Board calls TakeOverTheShip, and Cancel calls HidePopupBoard.
        Build.Button(derelict.ui.PopupBoard, derelict, "TakeOverTheShip", "Board");
        Build.Button(derelict.ui.PopupBoard, derelict, "HidePopupBoard", "Cancel");
    }

    /// <summary>
    /// The depth popup of the drill and the probe: a slider from 0 to 10 with + and - buttons.
    /// </summary>
    private static T Depth<T>(Component parent, string name) where T : PopupProbe
    {
        // The constraint means T is PopupProbe or derives from it, which is why both PopupDrill
        // and PopupProbe can come from here.
        T popup = Build.Make<T>(parent, name, false);
        Popup(popup);
        // ui is always the base PopupProbe.UI, whatever T is.
        popup.ui = new PopupProbe.UI();
        popup.ui.Slider = Build.Make<Slider>(popup, "Depth");
        // With whole numbers, a maximum of 10 and the default minimum of 0, the slider holds
        // integers from 0 to 10 and starts in the middle at 5.
        popup.ui.Slider.wholeNumbers = true;
        popup.ui.Slider.maxValue = 10;
        popup.ui.Slider.value = 5;
        popup.ui.Slider.onValueChanged.AddPersistentListener(popup.Slider_ValueChanged);
        // ui.Description reuses the Description the popup already has, rather than making a new
        // label.
        popup.ui.Description = popup.Description;
        popup.ui.FuelText = Build.Label(popup, "Fuel");
        popup.ui.SlideBar = Build.Make<Image>(popup, "SlideBar");
        Build.Buttons(popup, popup, "Add", "Subtract");
        return popup;
    }

    /// <summary>
    /// Builds an adventure popup. withChoices is stored as IsPopupWithChoices, and a Buttons child
    /// is kept in ui.ButtonsPanel.
    /// </summary>
    private static PopupAdventure Adventure(Component parent, string name, bool withChoices)
    {
        PopupAdventure popup = Build.Make<PopupAdventure>(parent, name, false);
        Popup(popup);
        popup.IsPopupWithChoices = withChoices;
        popup.ui = new PopupAdventure.UI { ButtonsPanel = Build.Child(popup, "Buttons").transform };
        return popup;
    }
}
