/*
 * Builds the ship side of the game scene, called by GameScene after Galaxy, SolarSystem, Surfaces
 * and Orbits. It covers the ship view with its cargo zones, maintenance slots and popups, the
 * found-resource view, two context menus, and the main view with gauges, pause menu and end
 * popups. Positions are in the GUI camera's pixel space, and each drop zone is a trigger collider
 * with a ResourceItemInteractionZone. Many buttons carry two listeners, the action first and the
 * popup's Hide second, which run in the order they were added. Slot and Specs add their components
 * directly rather than through Build.Add, so those components get no inspector values and
 * Build.End never fills them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The ship view with its cargo, maintenance slots and popups, the found-resource view, the context
/// menus, and the main view's gauges, buttons and pause menu.
/// </summary>
public static partial class Scenes
{
    private static void Ship(View view, Canvas canvas)
    {
        // The ship view is a full view with its own ViewConfiguration.
        SpaceShipView ship = View<SpaceShipView>(canvas, "SpaceShipView");
        view.SpaceShipView = ship;
        ship.ui = new SpaceShipView.UI();
        // The Models transform is shared by the ship's UI and the View.
        ship.ui.Models = view.SpaceShipModelsView = Build.Child(ship, "Models").transform;
        view.SpaceShipPanelView = Build.Child(ship, "Panel").transform;
        view.SpaceShipSpecsView = Build.Child(view.SpaceShipPanelView, "Specs").transform;
        ship.ui.Specs = Specs(view.SpaceShipSpecsView);
        ship.ui.Maintenance = Build.Child(view.SpaceShipPanelView, "Maintenance").transform;
        ship.ui.ListMaintenanceSlot = new List<MaintenanceSlot>();
        // There is one slot per maintenance resource, each set to its type. All sit at y 200, and
        // each slot's x steps 120 per unit of its type's integer value.
        foreach (SpaceShipResourceType type in new[] { SpaceShipResourceType.Fuel, SpaceShipResourceType.Oxygen, SpaceShipResourceType.Hull })
        {
            MaintenanceSlot slot = Slot<MaintenanceSlot>(ship.ui.Maintenance, "Maintenance" + type, 1500 + 120 * (int)type, 200);
            slot.SpaceShipResource = type;
            // The arrow and full animators sit on their own children of the slot.
            slot.ui = new MaintenanceSlot.UI { ArrowAnimator = Build.Make<Animator>(slot, "Arrow"), FullAnimator = Build.Make<Animator>(slot, "Full") };
            slot.ui.ResourceIcons = new[] { Build.Make<Image>(slot, "Icon0"), Build.Make<Image>(slot, "Icon1") };
            ship.ui.ListMaintenanceSlot.Add(slot);
        }
        ship.ui.ButtonTechnology = Build.Child(view.SpaceShipPanelView, "ButtonTechnology").transform;
        // Back calls the View rather than the ship view, and starts hidden.
        ship.ui.BackButton = (RectTransform)Build.Button(ship, view, "BackToPreviousView", "Back").transform;
        ship.ui.BackButton.gameObject.SetActive(false);
        ship.ui.AnimatorSpaceShip = Build.Add<Animator>(ship.gameObject);
        // The garden leaves the player only the ship to open after an encounter, and expects
        // the player back to take off.
        ship.ListViewBackButton = new List<Transform> { view.GardenView };
        // The score panel starts inactive, and the title is a sibling of the score label in the
        // same panel.
        ship.ui.Score = Build.Label(Build.Child(ship, "ScorePanel", false).transform, "Score");
        ship.ui.ScoreTitle = Build.Label(ship.ui.Score.transform.parent, "ScoreTitle");
        // A held or flying stack sits here: only then does a body carry its collider into the zones.
        // It is beside the views, so that the derelict view's two cargos use it too.
        view.SpaceShipMovingResourceItemView = Build.Child(canvas, "MovingResourceItem").transform;
        // The body is added directly, not through Build, so it takes no inspector values.
        view.SpaceShipMovingResourceItemView.gameObject.AddComponent<Rigidbody2D>();
        view.SpaceShipPopupsView = Build.Child(ship, "Popups").transform;
        view.MiniSpaceShipView = Build.Child(view.CanvasStars, "MiniSpaceShip").transform;

        // Dropping a stack outside these zones jettisons it.
        Zone(ship, "CargoZone", new Vector2(900, 550), new Vector2(900, 700));
        // Offset is a zone's centre and size its full width and height, both relative to the zone
        // object. The cargo zone spans x 450 to 1350 and y 200 to 900; the maintenance zone spans
        // x 1370 to 1870 and y 100 to 300.
        Zone(ship, "MaintenanceZone", new Vector2(1620, 200), new Vector2(500, 200));

        // Drop offers only Drop and Cancel. SplitOrDrop adds a Split button, which is kept in its
        // UI.
        ship.ui.PopupDrop = ResourcePopup(view, "PopupDrop");
        Build.Button(ship.ui.PopupDrop, ship, "DropResource", "Drop");
        Build.Button(ship.ui.PopupDrop, ship, "DeselectResourceItem", "Cancel");
        ship.ui.PopupSplitOrDrop = ResourcePopup(view, "PopupSplitOrDrop");
        ship.ui.PopupSplitOrDrop.ui.SplitButton = (RectTransform)Build.Button(ship.ui.PopupSplitOrDrop, ship, "ShowPopupSplit", "Split").transform;
        Build.Button(ship.ui.PopupSplitOrDrop, ship, "DropResource", "Drop");
        Build.Button(ship.ui.PopupSplitOrDrop, ship, "DeselectResourceItem", "Cancel");
        // Every button in both popups, inactive ones included, also hides its popup after its own
        // action.
        foreach (PopupResourceItem popup in new[] { ship.ui.PopupDrop, ship.ui.PopupSplitOrDrop })
        {
            foreach (Button button in popup.GetComponentsInChildren<Button>(true))
            {
                Build.Wire(button.onClick, popup, "Hide");
            }
        }
        PopupSplit split = ship.ui.PopupSplit = Build.Make<PopupSplit>(view.SpaceShipPopupsView, "PopupSplit", false);
        Popup(split);
        split.ui = new PopupSplit.UI { Slider = Build.Make<Slider>(split, "Parts"), LeftText = Build.Label(split, "Left"), RightText = Build.Label(split, "Right") };
        // The slider moves in whole steps, and the popup's change handler is bound straight to it
        // as a persistent listener.
        split.ui.Slider.wholeNumbers = true;
        split.ui.Slider.onValueChanged.AddPersistentListener(split.Slider_ValueChanged);
        // Split and Cancel both call the ship view first, then hide the split popup.
        Build.Wire(Build.Button(split, ship, "SplitResource", "Split").onClick, split, "Hide");
        Build.Wire(Build.Button(split, ship, "DeselectResourceItem", "Cancel").onClick, split, "Hide");
        PopupRepairSlot repair = ship.ui.PopupRepairSlot = Build.Make<PopupRepairSlot>(view.SpaceShipPopupsView, "PopupRepairSlot", false);
        Popup(repair);
        repair.ui = new PopupRepairSlot.UI { RepairButton = (RectTransform)Build.Button(repair, ship, "RepairBrokenSlot", "Repair").transform };
        // Repair calls the ship view's RepairBrokenSlot and then hides the popup; Cancel only
        // hides it.
        Build.Wire(repair.ui.RepairButton.GetComponent<Button>().onClick, repair, "Hide");
        Build.Button(repair, repair, "Hide", "Cancel");

        view.PopupTechnology = Build.Make<PopupTechnology>(view.SpaceShipPopupsView, "PopupTechnology", false);
        Popup(view.PopupTechnology);
        view.PopupTechnology.ui = new PopupTechnology.UI { Panel = Build.Child(view.PopupTechnology, "Panel").transform };
        Build.Button(view.PopupTechnology, view.PopupTechnology, "Hide", "Close");
        view.PopupTechnologyOptions = Build.Make<PopupTechnologyOptions>(view.SpaceShipPopupsView, "PopupTechnologyOptions", false);
        Popup(view.PopupTechnologyOptions);
        view.PopupTechnologyOptions.ui = new PopupTechnologyOptions.UI();
        // Costs fills the UI's text array through out, alongside the icon array it returns.
        view.PopupTechnologyOptions.ui.ResourceRepairIcon = Costs(view.PopupTechnologyOptions, "Repair", out view.PopupTechnologyOptions.ui.ResourceRepairText);
        view.PopupTechnologyOptions.ui.ResourceDismantleIcon = Costs(view.PopupTechnologyOptions, "Dismantle", out view.PopupTechnologyOptions.ui.ResourceDismantleText);
        // Both repair buttons are kept in the UI; Dismantle and Close are not.
        view.PopupTechnologyOptions.ui.RepareButton = Build.Button(view.PopupTechnologyOptions, view.PopupTechnologyOptions, "RepareTechnology", "Repair");
        view.PopupTechnologyOptions.ui.RepareOmegaButton = Build.Button(view.PopupTechnologyOptions, view.PopupTechnologyOptions, "RepareTechnologyWithOmega", "RepairOmega");
        Build.Button(view.PopupTechnologyOptions, view.PopupTechnologyOptions, "DismantleTechnology", "Dismantle");
        Build.Button(view.PopupTechnologyOptions, view.PopupTechnologyOptions, "Hide", "Close");

        ResourceFoundView found = View<ResourceFoundView>(canvas, "ResourceFoundView", false);
        view.ResourceFoundView = found.transform;
        found.GetComponent<ViewConfiguration>().KeepPreviousView = true;
        found.ui = new ResourceFoundView.UI { Animator = Build.Add<Animator>(found.gameObject), EmptySlots = Build.Child(found, "EmptySlots").transform };
        for (int i = 0; i < 6; i++)
        {
            // Six found slots form three columns and two rows, 110 pixels apart, with row 0 at y
            // 800. For example, i = 4 gives IndexX 1 and IndexY 1 at (1510, 690).
            EmptySlot slot = Slot<EmptySlot>(found.ui.EmptySlots, "FoundSlot" + i, 1400 + 110 * (i % 3), 800 - 110 * (i / 3));
            slot.IndexX = i % 3;
            slot.IndexY = i / 3;
        }
        // The found zone, 400 by 300 around (1510, 745), spans x 1310 to 1710 and y 595 to 895. It
        // covers all six slot centres, which run from x 1400 to 1620 and y 690 to 800.
        Zone(found, "FoundZone", new Vector2(1510, 745), new Vector2(400, 300));
        found.ui.PanelButton = Build.Make<Panel>(found, "PanelButton");
        // The Action label is a second label on the Again button, next to the Text child that
        // Build.Button gives every button. It is kept as the action text.
        found.ui.TextActionButton = Build.Label(Build.Button(found.ui.PanelButton, found, "SecondAction", "Again"), "Action");
        Build.Button(found.ui.PanelButton, found, "HideResourceFoundView", "Leave");
        // AnimationEvents ties the ResourceFound_Hide clip to the view's ChangeViewExtern.
        AnimationEvents.On(found, "ResourceFound_Hide", 0.5f, found, "ChangeViewExtern");

        view.ContextuelResourceMenu = Build.Make<ContextualMenu>(view.CanvasModal, "ContextuelResourceMenu", false);
        ContextualMenu resourceMenu = view.ContextuelResourceMenu;
        resourceMenu.Animator = Build.Add<Animator>(resourceMenu.gameObject);
        // The resource menu's buttons act on the menu itself, except Split, which opens the ship
        // view's split popup.
        resourceMenu.uiResource = new ContextualMenu.UIResource
        {
            UseFuelButton = (RectTransform)MenuButton(resourceMenu, resourceMenu, "UseForFuel").transform,
            UseOxygenButton = (RectTransform)MenuButton(resourceMenu, resourceMenu, "UseForOxygen").transform,
            UseHullButton = (RectTransform)MenuButton(resourceMenu, resourceMenu, "UseForHull").transform,
            SendToCargoButton = (RectTransform)MenuButton(resourceMenu, resourceMenu, "SendToCargo").transform,
            SplitButton = (RectTransform)MenuButton(resourceMenu, ship, "ShowPopupSplit", "Split").transform,
            CanvasGroup = Build.Add<CanvasGroup>(resourceMenu.gameObject)
        };
        view.ContextuelTechnologyMenu = Build.Make<ContextualMenu>(view.CanvasModal, "ContextuelTechnologyMenu", false);
        ContextualMenu technologyMenu = view.ContextuelTechnologyMenu;
        technologyMenu.Animator = Build.Add<Animator>(technologyMenu.gameObject);
        technologyMenu.uiTechnology = new ContextualMenu.UITechnology
        {
            RepairButton = (RectTransform)MenuButton(technologyMenu, technologyMenu, "RepareTechnology", "Repair").transform,
            RepairOmegaButton = (RectTransform)MenuButton(technologyMenu, technologyMenu, "RepareTechnologyWithOmega", "RepairOmega").transform,
            CanvasGroup = Build.Add<CanvasGroup>(technologyMenu.gameObject)
        };
        technologyMenu.uiTechnology.ResourceRepairIcon = Costs(technologyMenu, "Repair", out technologyMenu.uiTechnology.ResourceRepairText);
        technologyMenu.uiTechnology.ResourceDismantleIcon = Costs(technologyMenu, "Dismantle", out technologyMenu.uiTechnology.ResourceDismantleText);
        // Only the omega repair button gets a SizeFitter.
        Build.Add<SizeFitter>(technologyMenu.uiTechnology.RepairOmegaButton.gameObject);
        // The Dismantle and Information buttons are not kept in the UI.
        MenuButton(technologyMenu, technologyMenu, "DismantleTechnology", "Dismantle");
        MenuButton(technologyMenu, technologyMenu, "ShowTechnologyInformations", "Information");
        foreach (ContextualMenu menu in new[] { resourceMenu, technologyMenu })
        {
            // Each menu's Hide clip calls that menu's Hide.
            AnimationEvents.On(menu, "Hide", 0.25f, menu, "Hide");
        }
    }

    /// <summary>
    /// Two cost icons, each holding its quantity, so that a hidden icon hides its quantity too.
    /// </summary>
    private static Image[] Costs(Component parent, string name, out Text[] quantities)
    {
        // Both quantity labels share the name "<name>Tons". They are told apart by their parent
        // icon, index 0 or 1.
        Image[] icons = { Build.Make<Image>(parent, name + "Cost0"), Build.Make<Image>(parent, name + "Cost1") };
        quantities = new[] { Build.Label(icons[0], name + "Tons"), Build.Label(icons[1], name + "Tons") };
        return icons;
    }

    /// <summary>
    /// A context menu's button: the menu hides, keeping the selection, before the action runs; the
    /// hide animation's end deactivates it.
    /// </summary>
    private static Button MenuButton(ContextualMenu menu, Component target, string method, string name = null)
    {
        // "HideContextualMenu:false" passes false to the menu's one-parameter overload. The button
        // is named after name, or after method when no name is given, and that name also sets its
        // label key.
        Button button = Build.Button(menu, menu, "HideContextualMenu:false", name ?? method);
        Build.Wire(button.onClick, target, method);
        return button;
    }

    /// <summary>
    /// A cargo slot: a button with a 2D collider that drops land on, and a click that opens the
    /// slot's technology popups.
    /// </summary>
    public static T Slot<T>(Transform parent, string name, float x, float y) where T : EmptySlot
    {
        // The slot is placed by local position within its parent, in pixels.
        GameObject go = Build.Child(parent.gameObject, name);
        go.transform.localPosition = new Vector3(x, y, 0);
        // The slot is added directly rather than through Build.Add, so it is not recorded for
        // Build.End.
        T slot = go.AddComponent<T>();
        slot.Button = go.AddComponent<Button>();
        go.AddComponent<Image>();
        // The Image is the button's target graphic, which the button's colour transitions tint.
        slot.Button.targetGraphic = go.GetComponent<Image>();
        // The collider is 100 by 100, which leaves 10 pixels between found slots spaced 110 apart.
        go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
        // The slot gets its own EventTrigger instead of Build.Trigger, with the slot's
        // ShowPopupTechnology bound directly.
        EventTrigger trigger = go.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick, callback = new EventTrigger.TriggerEvent() };
        entry.callback.AddPersistentListener(slot.ShowPopupTechnology);
        trigger.triggers.Add(entry);
        return slot;
    }

    /// <summary>
    /// The specs: three bars of ten segments after a label child, found by name.
    /// </summary>
    public static Specs Specs(Transform parent)
    {
        Specs specs = parent.gameObject.AddComponent<Specs>();
        foreach (string bar in new[] { "Power", "Ecosystem", "Resistance" })
        {
            GameObject barObject = Build.Child(parent.gameObject, bar);
            Build.Child(barObject, "Label");
            // Label is child 0 and the segments follow it, so each segment's child index equals
            // its number, from Segment1 at 1 to Segment10 at 10.
            for (int i = 1; i <= 10; i++)
            {
                Build.Child(barObject, "Segment" + i).AddComponent<Image>();
            }
        }
        return specs;
    }

    private static PopupResourceItem ResourcePopup(View view, string name)
    {
        // Resource popups start inactive under the ship's Popups child.
        PopupResourceItem popup = Build.Make<PopupResourceItem>(view.SpaceShipPopupsView, name, false);
        Popup(popup);
        popup.ui = new PopupResourceItem.UI { Icon = Build.Make<Image>(popup, "Icon"), Name = Build.Label(popup, "Name"), Tons = Build.Label(popup, "Tons") };
        return popup;
    }

    private static void Zone(Component parent, string name, Vector2 center, Vector2 size)
    {
        GameObject zone = Build.Child(parent, name);
        BoxCollider2D area = zone.AddComponent<BoxCollider2D>();
        // The collider is a trigger, so stacks pass through it and only raise trigger events.
        area.isTrigger = true;
        // Child leaves the zone object at its parent's origin, so the offset is measured from
        // there.
        area.offset = center;
        area.size = size;
        zone.AddComponent<ResourceItemInteractionZone>();
    }

    private static void Hud(View view, Canvas canvas)
    {
        // MainView is made with Make rather than View, so it has no ViewConfiguration.
        MainView main = Build.Make<MainView>(canvas, "MainView");
        view.MainView = main;
        main.ui = new MainView.UI();
        view.MainButtons = Build.Child(main, "MainButtons").transform;
        // Each of the three main buttons opens a view through MainView, and each gets its own
        // Animator.
        view.GalaxyButton = Build.Button(view.MainButtons, main, "ShowGalaxyView", "Galaxy");
        view.SolarSystemButton = Build.Button(view.MainButtons, main, "ShowSolarSystemView", "SolarSystem");
        view.SpaceShipButton = Build.Button(view.MainButtons, main, "ShowSpaceShipView", "SpaceShip");
        main.ui.GalaxyButtonAnimator = Build.Add<Animator>(view.GalaxyButton.gameObject);
        main.ui.SolarStemButtonAnimator = Build.Add<Animator>(view.SolarSystemButton.gameObject);
        main.ui.SpaceShipButtonAnimator = Build.Add<Animator>(view.SpaceShipButton.gameObject);
        // The buttons' clips start hidden, until ShowButtons or a tutorial step's clip shows them.
        foreach (Animator animator in new[] { main.ui.GalaxyButtonAnimator, main.ui.SolarStemButtonAnimator, main.ui.SpaceShipButtonAnimator })
        {
            animator.SetBool("IsShowed", false);
        }
        main.ui.PauseButton = Build.Button(main, main, "ShowPausePanel", "Pause").transform;
        // The ship view's Back returns to the garden as it was left, with its lone ship button.
        Build.Wire(view.SpaceShipView.ui.BackButton.GetComponent<Button>().onClick, main, "ChangeSpaceShipButtonVisibility", "true");

        view.Gauges = Build.Child(main, "Gauges").transform;
        foreach (string name in new[] { "Fuel", "Oxygen", "Hull" })
        {
            // "Fuel" sets View's GaugeFuel and GaugeFuelTextValues and MainView.UI's FuelText and
            // FuelValue, so every one of those names must exist as a field.
            GameObject gauge = Build.Child(view.Gauges, name);
            typeof(View).GetField("Gauge" + name).SetValue(view, Build.Add<Gauge>(gauge));
            typeof(View).GetField("Gauge" + name + "TextValues").SetValue(view, Build.Child(gauge, "TextValues").transform);
            // The label key is the lower-case name, except for Oxygen, whose key is "vital";
            // "Hull" gives "hull".
            typeof(MainView.UI).GetField(name + "Text").SetValue(main.ui, Build.Label(gauge.transform, "Label", name == "Oxygen" ? "vital" : name.ToLower()));
            typeof(MainView.UI).GetField(name + "Value").SetValue(main.ui, Build.Label(gauge.transform, "Value"));
        }

        main.ui.PausePanel = Build.Make<Popup>(view.CanvasModal, "PausePanel", false);
        Popup(main.ui.PausePanel).text = "Pause";
        // Give Up targets GameplayManager.Instance as it stands when the scene is built.
        main.ui.PauseGiveUpButton = Build.Button(main.ui.PausePanel, GameplayManager.Instance, "GiveUp");
        Build.Button(main.ui.PausePanel, main, "ShowOptions", "Options");
        // The debug button is built by hand, like the warp zone's skip button: a PressButton with
        // a Button beside it and a label keyed "Debug".
        main.ui.DebugButton = Build.Make<PressButton>(main.ui.PausePanel, "Debug");
        main.ui.DebugButton.Button = Build.Add<Button>(main.ui.DebugButton.gameObject);
        Build.Label(main.ui.DebugButton, "Text", "Debug");
        Build.Wire(main.ui.DebugButton.Button.onClick, main, "ShowDebugPopup");
        Build.Button(main.ui.PausePanel, main, "HidePausePanel", "Resume");
        main.ui.PopupOptions = Options(view.CanvasModal);
        main.ui.PopupEnd = Build.Make<Popup>(view.CanvasModal, "PopupEnd", false);
        Popup(main.ui.PopupEnd);
        main.ui.EndOfAdventureTitle = Build.Label(main.ui.PopupEnd, "Title");
        main.ui.EndOfAdventureText = main.ui.PopupEnd.Description;
        // Ok hides the end popup, then shows the ship view.
        Build.Wire(Build.Button(main.ui.PopupEnd, main.ui.PopupEnd, "Hide", "Ok").onClick, main, "ShowSpaceShipView");
        main.ui.PopupEndOfDemo = Build.Make<Popup>(view.CanvasModal, "PopupEndOfDemo", false);
        Popup(main.ui.PopupEndOfDemo).text = "End of demo";
        // The version label sits in the pause panel.
        main.ui.NumeroBuild = Build.Label(main.ui.PausePanel, "Version");
        // The warning icon is a Text showing "!", and it starts inactive.
        Text warning = Build.Make<Text>(main, "WarningIcon", false);
        warning.text = "!";
        main.ui.WarningIcon = warning.transform;
        // ProgressSaved is an Animator on its own child of the main view.
        main.ui.ProgressSaved = Build.Make<Animator>(main, "ProgressSaved");
    }
}
