/*
 * Builds prefabs in code on demand. Get takes a resource path, creates a prefab named by the
 * path's last segment and fills it in. An exact path in the table wins first. Otherwise a path
 * under Prefabs/Views/ goes to Views.Build, a path under Prefabs/SpaceShips/ goes to SpaceShip,
 * and a Prefabs/Landscape path keeps the bare prefab. Any other path returns null. Every builder
 * adds components and named children to the one GameObject, and Build.End(false) closes each build
 * that succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The prefabs that the asset files name, built on first use and handed out through
/// Resources.Load. A prefab's inspector values, where it has its own, ship as
/// Resources/{path}.json.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Keys are matched as whole paths. The planet gets SOPlanet, while the two other spatial
    /// prefabs get a plain SpatialObject.
    /// </summary>
    private static readonly Dictionary<string, Action<GameObject>> _builders = new Dictionary<string, Action<GameObject>>
    {
        { "Prefabs/Star", Star },
        { "Prefabs/Dot", Dot },
        { "Prefabs/Planet", go => SpatialObject<SOPlanet>(go) },
        { "Prefabs/SpaceStation", go => SpatialObject<SpatialObject>(go) },
        { "Prefabs/AdadonnedShip", go => SpatialObject<SpatialObject>(go) },
        { "Prefabs/Button", Button },
        { "Prefabs/TextValue", go => Build.Make<Text>(go.transform, "Text") },
        { "Prefabs/ResourceItem", ResourceItem },
        { "Prefabs/TechnologyItem", TechnologyItem },
        { "Prefabs/SynergyIcon", go => { go.tag = "Synergy"; go.AddComponent<Image>(); } },
        { "Prefabs/TechnologyBar", TechnologyBar },
        { "Prefabs/BrokenSlotItem", go => { go.AddComponent<BrokenSlotItem>(); go.AddComponent<Image>(); } },
        { "Prefabs/AdventureResultValueBar", ResultBar },
        { "Prefabs/ResourceQuantity", go => { go.AddComponent<Image>(); Build.Make<Text>(go.transform, "Quantity"); } },
    };

    public static GameObject Get(string path)
    {
        // The name is the text after the last slash, so Prefabs/Views/Map gives Map. With no
        // slash, LastIndexOf returns -1, the start becomes 0, and the whole path is the name.
        string name = path.Substring(path.LastIndexOf('/') + 1);
        GameObject prefab = Engine.CreatePrefab(name);
        Action<GameObject> builder;
        // A table entry is checked before any prefix, so an exact path always keeps its own
        // builder.
        if (_builders.TryGetValue(path, out builder))
        {
            builder(prefab);
        }
        else if (path.StartsWith("Prefabs/Views/"))
        {
            Views.Build(prefab, name);
        }
        else if (path.StartsWith("Prefabs/SpaceShips/"))
        {
            SpaceShip(prefab, path);
        }
        else if (!path.StartsWith("Prefabs/Landscape"))
        {
            // Other unmatched paths return before Build.End.
            return null;
        }
        Build.End(false);
        return prefab;
    }

    private static void Star(GameObject go)
    {
        Star star = go.AddComponent<Star>();
        star.RectTransform = go.GetComponent<RectTransform>();
        // The star is 40 by 40, and its Button calls the star's onClick.
        star.RectTransform.sizeDelta = new Vector2(40, 40);
        star.Sprite = Build.Make<SpriteRenderer>(go.transform, "Sprite");
        UnityEngine.UI.Button button = go.AddComponent<UnityEngine.UI.Button>();
        Build.Wire(button.onClick, star, "onClick");
    }

    private static void Dot(GameObject go)
    {
        Dot dot = go.AddComponent<Dot>();
        dot.Animator = go.AddComponent<Animator>();
        // Hide calls SetInvisible at FadingDuration. The value read is the one the Dot holds
        // straight after AddComponent.
        AnimationEvents.On(dot, "Hide", dot.FadingDuration, dot, "SetInvisible");
    }

    private static void SpatialObject<T>(GameObject go) where T : SpatialObject
    {
        T spatialObject = Build.Add<T>(go);
        // A click calls Select on the added component, whatever its type T is.
        Build.Wire(go.AddComponent<UnityEngine.UI.Button>().onClick, spatialObject, "Select");
    }

    private static void Button(GameObject go)
    {
        PressButton button = go.AddComponent<PressButton>();
        button.Button = go.AddComponent<UnityEngine.UI.Button>();
        go.AddComponent<Image>();
        // The label defaults to ok. LanguageDictionaryItem is fetched from the label's object, so
        // it is null if Build.Label adds none there.
        button.Text = Build.Label(go.transform, "Text", "ok");
        button.LanguageDictionaryItem = button.Text.GetComponent<LanguageDictionaryItem>();
        // The icon starts inactive.
        button.Icon = Build.Make<Image>(go.transform, "Icon", false);
    }

    /// <summary>
    /// A cargo stack: pressed and released through its event trigger, dragged with a 2D circle that
    /// the interaction zones feel while the moving layer's Rigidbody2D carries it.
    /// </summary>
    private static void ResourceItem(GameObject go)
    {
        ResourceItem item = go.AddComponent<ResourceItem>();
        item.ui = new ResourceItem.UI { ResourceItemIcon = go.AddComponent<Image>(), Text = Build.Make<Text>(go.transform, "Text"), DropIcon = Build.Make<Image>(go.transform, "DropIcon", false) };
        // The circle's radius is 30.
        go.AddComponent<CircleCollider2D>().radius = 30;
        Build.Trigger(go, EventTriggerType.PointerDown, item, "PointerDown");
        Build.Trigger(go, EventTriggerType.PointerUp, item, "PointerUp");
    }

    private static void TechnologyItem(GameObject go)
    {
        TechnologyItem item = go.AddComponent<TechnologyItem>();
        item.ui = new TechnologyItem.UI { Icon = go.AddComponent<Image>(), OutOfService = Build.Make<Image>(go.transform, "OutOfService", false), SynergyIcon = Build.Make<Image>(go.transform, "SynergyIcon", false) };
    }

    private static void TechnologyBar(GameObject go)
    {
        TechnologyBar bar = go.AddComponent<TechnologyBar>();
        bar.ui = new TechnologyBar.UI { Icon = go.AddComponent<Image>(), Name = Build.Make<Text>(go.transform, "Name") };
        // There are two cost slots, and each quantity label is made under its own icon, so
        // ResourceIcons[i] and ResourceQuantities[i] match.
        bar.ui.ResourceIcons = new[] { Build.Make<Image>(go.transform, "Cost0"), Build.Make<Image>(go.transform, "Cost1") };
        bar.ui.ResourceQuantities = new[] { Build.Label(bar.ui.ResourceIcons[0], "Quantity"), Build.Label(bar.ui.ResourceIcons[1], "Quantity") };
        bar.ui.BuildButton = Build.Button(go.transform, bar, "Build");
        // Build calls Build, and Description calls ShowDescription.
        bar.ui.DescriptionButton = Build.Button(go.transform, bar, "ShowDescription", "Description");
    }

    private static void ResultBar(GameObject go)
    {
        go.AddComponent<AdventureResultValueBar>();
        Image image = Build.Make<Image>(go.transform, "Image");
        Build.Make<Text>(image, "Text");
        Build.Make<Image>(image, "WarningIcon");
        Build.Make<Text>(go.transform, "Description");
        Build.Make<Text>(go.transform, "Value");
    }

    /// <summary>
    /// A ship, or its mini model on the map (path ending in Mini). The full ship's slots, stats
    /// and maintenance come from its inspector values; its slots sit in its cargo, which the
    /// derelict view moves beside the other ship, laid out by their grid indexes. Slots is the
    /// grid's art, which the derelict view hides and shows.
    /// </summary>
    private static void SpaceShip(GameObject go, string path)
    {
        SpaceShip ship = go.AddComponent<SpaceShip>();
        ship.ui = new SpaceShip.UI();
        // A mini ship gets only an Animator and a sprite, and returns before any inspector values
        // are read.
        if (path.EndsWith("Mini"))
        {
            go.AddComponent<Animator>();
            ship.ui.SpaceShipImage = Build.Make<SpriteRenderer>(go.transform, "SpaceShipImage").transform;
            return;
        }
        ship.ui.SpaceShipImage = Build.Make<Image>(go.transform, "SpaceShipImage").transform;
        ship.ui.Cargo = Build.Child(go, "Cargo").transform;
        ship.ui.Slots = Build.Child(ship.ui.Cargo, "Slots").transform;
        // FromJsonOverwrite fills the ship from Resources/{path}.json, including ui.ListEmptySlot.
        // Resources.Load takes the path without an extension.
        JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(path).text, ship);
        for (int i = 0; i < ship.ui.ListEmptySlot.Count; i++)
        {
            EmptySlot data = ship.ui.ListEmptySlot[i];
            // The slot is placed at x = 600 + 110 × IndexX and y = 800 − 110 × IndexY, so IndexX 2
            // and IndexY 1 give (820, 690). Rows therefore step downward.
            EmptySlot slot = Scenes.Slot<EmptySlot>(ship.ui.Cargo, "Slot" + i, 600 + 110 * data.IndexX, 800 - 110 * data.IndexY);
            slot.IndexX = data.IndexX;
            slot.IndexY = data.IndexY;
            // The indexes are copied before the loaded entry's object is destroyed. The new slot
            // then takes that entry's place in the list.
            UnityEngine.Object.DestroyImmediate(data.gameObject);
            ship.ui.ListEmptySlot[i] = slot;
        }
    }
}
