using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;

/// <summary>
/// A star of the galaxy map. Its solar system is built the first time the star is selected, with
/// every draw made through Dice, so a seed replays the same systems in the same order of creation.
/// </summary>
public class Star : MonoBehaviour
{
    public int Index;
    public SolarSystemType Type;
    public float StarSize;
    public RectTransform RectTransform;
    public SpriteRenderer Sprite;

    public bool IsVisited;
    public bool IsExplored;
    public bool IsInitialized;
    public bool IsInitializationFinished;

    public bool IsBlueObjective;
    public bool IsGreenObjective;
    public bool IsRedObjective;
    public bool IsYellowObjective;

    public List<SpatialObjectInfo> ListSpatialObjectInfos = new List<SpatialObjectInfo>();

    [Header("Solar system")]
    public int MinPlanets = 1;
    public int MaxPlanets = 4;
    /// <summary>
    /// PopupStar has icons for up to 3 bodies of a kind. Rocky and garden planets count together,
    /// since the life and death seeds turn one into the other.
    /// </summary>
    public int MaxPlanetsOfOneKind = 3;
    public float GasPlanetChance = 0.4f;
    public float GardenPlanetChance = 0.15f;
    public float PlanetSizeMin = 0.6f;
    public float PlanetSizeMax = 1f;
    public float GasPlanetSizeRatio = 1.5f;
    public float RingChance = 0.3f;
    public float ArtifactChance = 0.2f;
    public float EnemyChance = 0.1f;
    public float SpaceStationChance = 0.15f;
    public float AbandonedSpaceShipChance = 0.1f;
    public int AbandonedSpaceShipGaugeMin = 10;
    public int AbandonedSpaceShipGaugeMax = 60;
    public int AbandonedSpaceShipMaxStacks = 3;
    public int AbandonedSpaceShipMaxTechnologies = 3;
    public float AbandonedSpaceShipOutOfServiceChance = 0.5f;

    public bool IsObjective
    {
        get { return IsBlueObjective || IsGreenObjective || IsRedObjective || IsYellowObjective; }
    }

    public void AddSpatialObjectInfo(SpatialObjectInfo spatialObjectInfo)
    {
        spatialObjectInfo.Index = ListSpatialObjectInfos.Count;
        ListSpatialObjectInfos.Add(spatialObjectInfo);
    }

    /// <summary>
    /// The object the player orbits; SolarSystemView.ChooseOrbitSpatialObject sets its index from
    /// the selected object.
    /// </summary>
    public T GetSelectedInfo<T>() where T : SpatialObjectInfo
    {
        return ListSpatialObjectInfos[GameplayManager.Instance.Player.IndexOrbitSpatialObject] as T;
    }

    public bool HasEnemies()
    {
        return ListSpatialObjectInfos.Exists(so => so is PlanetInfo && ((PlanetInfo)so).IsOccupiedByEnemy);
    }

    public void ShowStarSprite()
    {
        RenderingReferenceData data = RenderingReference.Instance.RenderingData;
        switch (Type)
        {
            case SolarSystemType.RedDwarf: Sprite.sprite = data.RedStarIcon; break;
            case SolarSystemType.YellowDwarf: Sprite.sprite = data.YellowStarIcon; break;
            case SolarSystemType.BlueGiant: Sprite.sprite = data.BlueStarIcon; break;
            case SolarSystemType.NeutronStar: Sprite.sprite = data.WhiteStarIcon; break;
            case SolarSystemType.BlackHole: Sprite.sprite = data.BlackHoleIcon; break;
        }
        Sprite.transform.localScale = Vector3.one * StarSize * View.Instance.GalaxyView.RatioStarSizeDiscovered;
    }

    /// <summary>
    /// Called every frame of a travel too, since the galaxy moves under the ring.
    /// </summary>
    public void SetPositionSelectStarRing()
    {
        View.Instance.SelectedStarAnimator.transform.position = transform.position;
    }

    public void onClick()
    {
        Player player = GameplayManager.Instance.Player;
        // While the map scrolls with no other star selected (a travel, which has already made the
        // destination current and reads SelectedStar on arrival, or an objective flyover), a click
        // would restart the scroll toward this star.
        if (GalaxyView.Instance.StartTimeScrollingToStar != -1 && (player.SelectedStar == null || player.SelectedStar == player.CurrentStar))
        {
            return;
        }

        SoundReference.Instance.PlayTouchStar();
        // PopupStar counts the bodies, and a travel opens the system, so it is built on selection.
        CreateSolarSystem();
        player.SelectedStar = this;
        SetPositionSelectStarRing();
        View.Instance.SelectedStarAnimator.SetBool("Selected", true);
        GalaxyView.Instance.ScrollToStarStart(this);

        // Ranges are in the units of GalaxyView.ShowStars: 1.1275 times the distance between the
        // anchored positions.
        float distance = 1.1275f * Vector2.Distance(RectTransform.anchoredPosition, player.CurrentStar.RectTransform.anchoredPosition);
        GalaxyView.Instance.ShowPopupStar(this != player.CurrentStar && distance <= player.SpaceFolderRange, distance <= player.TelescopeRange);
    }

    /// <summary>
    /// Entry 0 is the central body; entry i goes to SolarSystemView's placeholder i - 1, and the
    /// idle ship to placeholder Count - 1, so Count stays within the placeholders.
    /// </summary>
    public void CreateSolarSystem()
    {
        if (IsInitialized)
        {
            return;
        }
        IsInitialized = true;
        ListSpatialObjectInfos = new List<SpatialObjectInfo>();

        StarInfo starInfo = new StarInfo();
        AddResources(starInfo, r => r.Star);
        AddSpatialObjectInfo(starInfo);

        if (IsGreenObjective)
        {
            // The JA station is a fixed object of SolarSystemView, which parks the ship at
            // placeholder 3 here, so the system holds nothing else.
            AddSpatialObjectInfo(new JAStationInfo());
        }
        else if (Type != SolarSystemType.BlackHole)
        {
            // The red objective keeps the last place for the legacy station.
            int places = View.Instance.SolarSystemView.ui.SpatialObjectsPlaceHolder.Length - (IsRedObjective ? 1 : 0);
            int countPlanets = Dice.Range(MinPlanets, MaxPlanets + 1);
            for (int i = 0; i < countPlanets; i++)
            {
                // The yellow objective holds rocky planets only, for the life seed of its ending.
                float roll = Dice.Range(0f, 1f);
                SpatialObjectType type = SpatialObjectType.TerrestrialPlanet;
                if (!IsYellowObjective && roll < GasPlanetChance)
                {
                    type = SpatialObjectType.GasPlanet;
                }
                else if (!IsYellowObjective && roll < GasPlanetChance + GardenPlanetChance)
                {
                    type = SpatialObjectType.GardenPlanet;
                }

                bool isGas = type == SpatialObjectType.GasPlanet;
                int countOfKind = ListSpatialObjectInfos.FindAll(so => so is PlanetInfo && (so.Type == SpatialObjectType.GasPlanet) == isGas).Count;
                if (countOfKind < MaxPlanetsOfOneKind && ListSpatialObjectInfos.Count < places)
                {
                    AddSpatialObjectInfo(CreatePlanet(type));
                }
            }

            if (Dice.Range(0f, 1f) < SpaceStationChance && ListSpatialObjectInfos.Count < places)
            {
                AddSpatialObjectInfo(new SpaceStationInfo { TypeJauge = (SpaceShipResourceType)Dice.Range(0, 3) });
            }

            // A ship lost here in an earlier game takes the place of the drawn one, so the draws
            // do not depend on the cemetery.
            AbandonnedSpaceShipInfo spaceShip = Dice.Range(0f, 1f) < AbandonedSpaceShipChance ? CreateAbandonnedSpaceShip() : null;
            if (CemeteryManager.Instance.HasDerivingSpaceShip(Index))
            {
                spaceShip = CemeteryManager.Instance.GetDerivingSpaceShip(Index);
                spaceShip.IsUserGenerated = true;
            }
            if (spaceShip != null && ListSpatialObjectInfos.Count < places)
            {
                AddSpatialObjectInfo(spaceShip);
            }

            if (IsRedObjective)
            {
                AddSpatialObjectInfo(new SpaceStationInfo { Type = SpatialObjectType.SpaceStationLegacy, TypeJauge = (SpaceShipResourceType)Dice.Range(0, 3) });
            }
        }

        IsInitializationFinished = true;
    }

    private PlanetInfo CreatePlanet(SpatialObjectType type)
    {
        PlanetType planetType = SOPlanet.GetPlanetType(type);
        PlanetInfo planet = new PlanetInfo(type);
        planet.Size = Dice.Range(PlanetSizeMin, PlanetSizeMax) * (planetType == PlanetType.Gas ? GasPlanetSizeRatio : 1f);
        planet.IndexRendering = PlanetTexture.Instance.GetRandomIndex(planetType);
        planet.IndexBackground = Dice.Range(0, PlanetTexture.Instance.GetRendering(planetType, planet.IndexRendering).Surfaces.Count);
        planet.InitialRotation = new Vector2(Dice.Range(-30f, 30f), Dice.Range(0f, 360f));
        planet.MainResource = AddResources(planet, r => planetType == PlanetType.Gas ? r.Gas : planetType == PlanetType.Garden ? r.Garden : r.Rocky);
        if (planetType == PlanetType.Gas && Dice.Range(0f, 1f) < RingChance)
        {
            planet.RingId = Dice.Range(1, RenderingReference.Instance.RenderingData.RingsTextures.Length + 1);
        }
        // The artifact is drawn whatever the player's state, so the seed replays the same draws.
        planet.HasArtifact = planetType == PlanetType.Rocky &&
            (Dice.Range(0f, 1f) < ArtifactChance && GameplayManager.Instance.Player.ListUnknownArtifacts.Count > 0 ||
             DebugMode.Instance != null && DebugMode.Instance.ArtifactOnAllRocky);
        planet.CanEncounterLife = planetType == PlanetType.Garden;
        planet.IsOccupiedByEnemy = Dice.Range(0f, 1f) < EnemyChance;
        return planet;
    }

    /// <summary>
    /// A resource is there with its Rarity as chance in percent, with up to the tons given by its
    /// byte for the body's kind (0: never). Returns the resource with the most tons.
    /// </summary>
    private Resource AddResources(IHasResources body, System.Func<Resource, byte> maxTons)
    {
        Resource mainResource = null;
        int mainTons = 0;
        foreach (Resource resource in Data.Instance.Resources)
        {
            int tons = Dice.Range(0, 100) < resource.Rarity ? Dice.Range(0, maxTons(resource) + 1) : 0;
            if (tons > 0)
            {
                body.ListResourceQuantity.Add(new ResourceQuantity { ResourceType = resource.Type, Tons = tons, InitialTons = tons });
                if (tons > mainTons)
                {
                    mainResource = resource;
                    mainTons = tons;
                }
            }
        }
        return mainResource;
    }

    /// <summary>
    /// Items go to distinct slots of the ship's prefab; IndexSlot is a slot's place in its list
    /// (SpaceShip.Init). A stack holds at most 20 tons.
    /// </summary>
    private AbandonnedSpaceShipInfo CreateAbandonnedSpaceShip()
    {
        Datas.SpaceShipData data = Data.Instance.SpaceShips[Dice.Range(0, Data.Instance.SpaceShips.Count)];
        SpaceShip template = data.PrefabSpaceShip.Reference.GetComponent<SpaceShip>();
        AbandonnedSpaceShipInfo spaceShip = new AbandonnedSpaceShipInfo();
        spaceShip.SpaceShipType = data.Type;
        spaceShip.Fuel = Dice.Range(AbandonedSpaceShipGaugeMin, AbandonedSpaceShipGaugeMax + 1);
        spaceShip.Oxygen = Dice.Range(AbandonedSpaceShipGaugeMin, AbandonedSpaceShipGaugeMax + 1);
        spaceShip.Hull = Dice.Range(AbandonedSpaceShipGaugeMin, AbandonedSpaceShipGaugeMax + 1);

        List<int> freeSlots = new List<int>();
        for (int i = 0; i < template.ui.ListEmptySlot.Count; i++)
        {
            freeSlots.Add(i);
        }

        int countBroken = Dice.Range(template.CountBrokenSlotMin, template.CountBrokenSlotMax + 1);
        for (int i = 0; i < countBroken && freeSlots.Count > 0; i++)
        {
            spaceShip.ListSlotItem.Add(new BrokenSlotItem { IndexSlot = TakeSlot(freeSlots) });
        }

        // Distinct technologies, each out of service by chance.
        List<Technology> technologies = new List<Technology>(Data.Instance.Technologies);
        int countTechnologies = Dice.Range(1, AbandonedSpaceShipMaxTechnologies + 1);
        for (int i = 0; i < countTechnologies && freeSlots.Count > 0; i++)
        {
            Technology technology = technologies[Dice.Range(0, technologies.Count)];
            technologies.Remove(technology);
            spaceShip.ListSlotItem.Add(new TechnologyItem { IndexSlot = TakeSlot(freeSlots), Technology = technology, IsWorking = Dice.Range(0f, 1f) >= AbandonedSpaceShipOutOfServiceChance });
        }

        List<Resource> cargo = Data.Instance.Resources.FindAll(r => !r.IsRare);
        int countStacks = Dice.Range(0, AbandonedSpaceShipMaxStacks + 1);
        for (int i = 0; i < countStacks && freeSlots.Count > 0; i++)
        {
            spaceShip.ListSlotItem.Add(new ResourceItem { IndexSlot = TakeSlot(freeSlots), Resource = cargo[Dice.Range(0, cargo.Count)], Tons = Dice.Range(1, 21) });
        }

        // The Arche carries the humans that the yellow ending brings to a garden (GardenView).
        if (data.Type == SpaceShipType.Arche && freeSlots.Count > 0)
        {
            spaceShip.ListSlotItem.Add(new ResourceItem { IndexSlot = TakeSlot(freeSlots), Resource = Data.Instance.Resources.Find(r => r.Type == ResourceType.Human), Tons = Dice.Range(1, 21) });
        }
        return spaceShip;
    }

    private static int TakeSlot(List<int> freeSlots)
    {
        int i = Dice.Range(0, freeSlots.Count);
        int slot = freeSlots[i];
        freeSlots.RemoveAt(i);
        return slot;
    }
}
