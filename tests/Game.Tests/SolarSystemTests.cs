/*
 * Plays solar-system jobs through the host's typed commands: orbiting bodies, landing, scanning,
 * drilling, probing, seeding, trading with aliens, stations and derelicts. Each test starts a
 * quick game and finds a body of the wanted kind with Body, which also makes that body's star the
 * current one the way a trip would. Give then sets up the cargo and technologies a job needs.
 * Expected gauges are taken from the GameplayManager's own Compute methods before the commands
 * run, so the checks do not hard-code costs. Localised messages are found through Text, so they
 * match whatever the dictionary returns.
 */
using System;
using System.Linq;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Solar systems, planets, stations and derelicts, typed into the host; what a job needs (a body
/// of some kind, Omega, a technology) is given through the game's own objects.
/// </summary>
public class SolarSystemTests
{
    /// <summary>
    /// Short handles read fresh on each use, because every test replaces the game through
    /// Game.QuickGame.
    /// </summary>
    private static Player P => GameplayManager.Instance.Player;
    private static GameplayManager G => GameplayManager.Instance;
    private static View V => View.Instance;

    /// <summary>
    /// A quick game whose current star is the first plain one holding such a body.
    /// </summary>
    private static T Body<T>(SpatialObjectType type, Func<T, Star, bool> match = null) where T : SpatialObjectInfo
    {
        // Starts a new game before searching, so a body may come from a galaxy different from one
        // already running.
        Start();
        // Objective stars are skipped: they are reached on purpose by tests that need them.
        foreach (Star star in GalaxyView.Instance.Stars.Where(s => !s.IsObjective))
        {
            // Builds the star's bodies so its info list can be searched. Stars are tried in galaxy
            // order until one holds a match, and null is returned if none does.
            star.CreateSolarSystem();
            T info = star.ListSpatialObjectInfos.Find(i => i.Type == type && (match == null || match((T)i, star))) as T;
            if (info != null)
            {
                Move(star);
                return info;
            }
        }
        return null;
    }

    private static void Start()
    {
        Game.QuickGame();
        Game.Type("wait 5");
    }

    /// <summary>
    /// As a travel there would.
    /// </summary>
    private static void Move(Star star)
    {
        // The system is built here too, so Move also works for a star Body never visited.
        star.CreateSolarSystem();
        P.CurrentStar = star;
        // Clears the selection and sets the orbit index to -1, so the player starts outside any
        // orbit in the new system.
        P.SelectedSpatialObjectInfo = null;
        P.IndexOrbitSpatialObject = -1;
    }

    /// <summary>
    /// Empties the cargo, then gives Omega and technologies.
    /// </summary>
    private static void Give(int omega, params TechnologyType[] technologies)
    {
        // Every resource item is destroyed first, so the counts checked later start from only what
        // is given here.
        P.SpaceShip.GetResources().ForEach(item => item.Destroy());
        // Lets the destroyed items go before new tons are added, since Unity removes destroyed
        // objects only at the end of a frame.
        Game.Type("wait 0.1");
        P.SpaceShip.AddResource(ResourceType.Omega, omega);
        Array.ForEach(technologies, t => P.SpaceShip.CreateTechnologyItem(t));
    }

    /// <summary>
    /// Command string for opening the system map, choosing the body by its type and index button
    /// name, and orbiting it. The steps are separated by semicolons, which Type splits apart.
    /// </summary>
    private static string Orbit(SpatialObjectInfo info) => "press SolarSystem;wait 2;press " + info.Type + info.Index + ";press Orbit;wait 2";

    private static void Type(string commands) => Game.Type(commands.Split(';'));

    private static string Text(string key) => LanguageDictionary.Instance.GetInterfaceDesc(key);

    [Fact]
    public void ASystemShowsItsBodiesAndOrbitingAGasPlanetCostsHull()
    {
        PlanetInfo gas = Body<PlanetInfo>(SpatialObjectType.GasPlanet);
        Type("press SolarSystem;wait 2");
        // Every body in the current system has a button named by its type and index.
        Assert.All(P.CurrentStar.ListSpatialObjectInfos, i => Assert.Contains("[" + i.Type + i.Index + "]", Game.Screen));

        Type("press GasPlanet" + gas.Index);
        Assert.Contains("[Orbit]", Game.Screen);
        // Taken before the orbit: travel costs fuel and oxygen, and a gas planet also costs hull.
        int[] expected = { P.Fuel - G.ComputeFuelConsumptionTravelToSpatialObject(), P.Oxygen - G.ComputeOxygenConsumptionTravelToSpatialObject(), P.Hull - G.ComputeDamagesOrbitGasPlanet() };
        Type("press Orbit;wait 2");
        Assert.Equal(expected, new[] { P.Fuel, P.Oxygen, P.Hull });
        // Once in orbit the Orbit button goes and the Probe action appears.
        Assert.DoesNotContain("[Orbit]", Game.Screen);
        Assert.Contains("[Probe]", Game.Screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OrbitNeedsTheReactorAndWithoutFuelTakesTheLastChance()
    {
        PlanetInfo rocky = Body<PlanetInfo>(SpatialObjectType.TerrestrialPlanet);
        TechnologyItem reactor = P.SpaceShip.GetTechnology(TechnologyType.InterplanetaryReactor);
        // Without a working reactor the orbit is refused with a message, and the view stays on the
        // solar system.
        reactor.SetOutOfService();
        Type(Orbit(rocky));
        Assert.Contains(Text("technologyRequired"), Game.Screen);
        Assert.Same(V.SolarSystemView.transform, V.CurrentView);

        reactor.SetWorking();
        // With no fuel left, the orbit still goes ahead as a last chance and oxygen is left at 50.
        G.SetGaugeValues(0, 50, 100);
        Type("press Ok;press Orbit;wait 2");
        Assert.Contains(Text("lastChance"), Game.Screen);
        Assert.Equal(50, P.Oxygen);
        Assert.True(V.OrbitalRockyView.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ARockyPlanetIsScannedLandedOnForItsArtifactLeftAndSeeded()
    {
        // Needs an artifact to land on and resources for the scan to show.
        PlanetInfo rocky = Body<PlanetInfo>(SpatialObjectType.TerrestrialPlanet, (p, s) => p.HasArtifact && p.HasResources());
        Give(1, TechnologyType.LifeSeed, TechnologyType.GeoScan);
        int artifacts = P.ListUnknownArtifacts.Count, technologies = P.ListKnownTechnologies.Count;
        Type(Orbit(rocky) + ";press Scan");
        var deposits = rocky.ListResourceQuantity.Where(r => r.Tons > 0).ToList();
        PopupGeoScan scan = Object.FindObjectOfType<PopupGeoScan>();
        // Each deposit with tons shows "-" below 11 tons and "+" from 11 up, in list order. The
        // icon after the last deposit is hidden.
        Assert.Equal(deposits.Select(r => r.Tons < 11 ? "-" : "+"), scan.ui.ResourceValue.Take(deposits.Count).Select(t => t.text));
        Assert.False(scan.ui.ResourceIcon[deposits.Count].gameObject.activeSelf);
        Assert.Contains("Anomaly: Artifact", Game.Screen);

        Type("press Close;press Land");
        int fuel = P.Fuel - G.ComputeFuelConsumptionLandOnRocky();
        // The landing takes the rocky landing's fuel and turns one unknown artifact into a learned
        // technology once confirmed.
        Type("press PopupLanding/Land;wait 2");
        Assert.Equal(fuel, P.Fuel);
        Assert.Same(V.LandView.transform, V.CurrentView);
        Assert.Equal(artifacts - 1, P.ListUnknownArtifacts.Count);

        Type("press Ok;wait 1");
        Assert.Contains(Text("technologyLearned"), Game.Screen);
        Assert.Equal(technologies + 1, P.ListKnownTechnologies.Count);
        // Taking off costs the computed fuel and oxygen, and the ship returns to rocky orbit.
        int[] expected = { P.Fuel - G.ComputeFuelConsumptionLeaveRocky(), P.Oxygen - G.ComputeOxygenConsumptionLeaveRocky() };
        Type("press Ok;press TakeOff;press PopupTakeOff/TakeOff;wait 2");
        Assert.Equal(expected, new[] { P.Fuel, P.Oxygen });
        Assert.True(V.OrbitalRockyView.gameObject.activeInHierarchy);

        // LifeSeed uses the single Omega given, turns the rocky planet into a garden and adds one
        // to the terraformed count.
        Type("press LifeSeed;press Yes;wait 3");
        Assert.Equal(SpatialObjectType.GardenPlanet, rocky.Type);
        Assert.False(P.HasResource(ResourceType.Omega));
        Assert.Equal(1, P.CountPlanetsTerraformed);
        Assert.True(V.OrbitalGardenView.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GardenAliensTradeOmegaForTheResourceTheyWant()
    {
        PlanetInfo garden = Body<PlanetInfo>(SpatialObjectType.GardenPlanet);
        // Fixes the aliens' wish and approval, so the encounter always runs the omega trade.
        garden.DiplomacyType = AlienDiplomacyType.GiveOmega;
        garden.IsAlienApproving = 0;
        G.ChangeOxygen(-30, false);
        Type(Orbit(garden) + ";press Land");
        // The landing popup shows the garden landing's hull cost. Landing refills oxygen, from 70
        // back to 100.
        Assert.Contains("Hull: " + G.ComputeDamagesLandOnGarden(), Game.Screen);
        Type("press PopupLanding/Land;wait 2;press Ok;press Encounter;wait 1");
        Assert.Equal(100, P.Oxygen);
        Assert.Equal(new[] { garden.AlienId }, P.AlienRacesIdDiscovered);

        int iron = P.SpaceShip.GetResourceCount(ResourceType.Iron);
        // Giving hands over one ton of iron and gets Omega back. After that only take-off is left,
        // not a second encounter.
        Type("press Approve;wait 1;press Give;wait 1;press Ok;wait 1");
        Assert.Equal(iron - 1, P.SpaceShip.GetResourceCount(ResourceType.Iron));
        Assert.True(P.HasResource(ResourceType.Omega));

        Type("press Ok;wait 1");
        Assert.Contains("[TakeOff]", Game.Screen);
        Assert.DoesNotContain("[Encounter]", Game.Screen);

        Type("press SpaceShip;wait 2");
        // While landed, the ship view offers Back instead of the Galaxy and SolarSystem buttons.
        // Back returns to the garden. After take-off the two buttons come back.
        Assert.Contains("[Back]", Game.Screen);
        Assert.DoesNotContain("[Galaxy]", Game.Screen);
        Assert.DoesNotContain("[SolarSystem]", Game.Screen);
        Type("press Back;wait 2");
        Assert.Same(V.GardenView, V.CurrentView);
        Type("press TakeOff;press PopupTakeOff/TakeOff;wait 2;press SpaceShip;wait 2");
        Assert.Contains("[Galaxy]", Game.Screen);
        Assert.Contains("[SolarSystem]", Game.Screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheDrillBringsUpWhatTheFuelAllowsIntoTheCargo()
    {
        // A deposit over 15 tons will not run dry at the depth drilled below.
        PlanetInfo rocky = Body<PlanetInfo>(SpatialObjectType.TerrestrialPlanet, (p, s) => !p.HasArtifact && p.ListResourceQuantity.Exists(r => r.Tons > 15));
        Type(Orbit(rocky) + ";press Land;press PopupLanding/Land;wait 2");
        // With 6 fuel the depth slider tops out at 6, and depth 0 is refused with an error.
        G.SetGaugeValues(6, 100, 100);
        Type("press Drill");
        Assert.Equal(6, V.DrillView.ui.PopupDrill.ui.Slider.maxValue);
        Type("set Depth 0;press PopupDrill/Drill;wait 1");
        Assert.Contains(Text("mineErrorDepth0"), Game.Screen);

        // Drilling 3 deep spends 3 fuel (6 to 3) and sets the mine level to 3.
        Type("press Ok;press Drill;set Depth 3;press PopupDrill/Drill;wait 2");
        Assert.Equal(3, P.Fuel);
        Assert.Equal(3, G.LevelMine);
        ResourceQuantity found = G.ListResourceFound[0];
        int tons = P.SpaceShip.GetResourceCount(found.ResourceType);
        // Sending the first found stack to the cargo adds exactly its tons to that resource's
        // count.
        Type("down FoundSlot0/ResourceItem(Clone) right;up;press SendToCargo;wait 1");
        Assert.Equal(tons + found.Tons, P.SpaceShip.GetResourceCount(found.ResourceType));

        // Again reopens the depth popup. Leave goes back to the land view.
        Type("press Again");
        Assert.Contains("[Depth]", Game.Screen);
        Type("press Cancel;press Leave;wait 2");
        Assert.Same(V.LandView.transform, V.CurrentView);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheProbeSearchesGasPlanetsAndStarsButNotADryOne()
    {
        // Both the gas planet and its star, the first info of the system, must hold resources, so
        // both probes find something.
        PlanetInfo gas = Body<PlanetInfo>(SpatialObjectType.GasPlanet, (p, s) => p.HasResources() && ((StarInfo)s.ListSpatialObjectInfos[0]).HasResources());
        Give(0, TechnologyType.Ultraprobe);
        Type(Orbit(gas) + ";press Probe;set Depth 2;press PopupProbe/Probe;wait 2");
        Assert.Contains("Action: " + Text("probe"), Game.Screen);
        Type("press Leave;wait 2");
        Assert.Same(V.OrbitalView, V.CurrentView);
        // Emptying the planet's list makes the next probe refused as dry.
        gas.ListResourceQuantity.Clear();
        Type("press Probe");
        Assert.Contains(Text("planetDry"), Game.Screen);

        // Star0 is the system's star, and probing it fills the found slots.
        Type("press Ok;press SolarSystem;wait 2;press Star0;press Orbit;wait 2;press Probe;press PopupProbe/Probe;wait 2");
        Assert.Contains("[FoundSlot0/ResourceItem(Clone)]", Game.Screen);
        Type("press Leave;wait 2");
        Assert.Same(V.OrbitalStarView.transform, V.CurrentView);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheShipButtonLeavesTheFoundResourcesForTheShip()
    {
        PlanetInfo gas = Body<PlanetInfo>(SpatialObjectType.GasPlanet, (p, s) => p.HasResources());
        // The ship button pressed from the probe results shows the ship view with its cargo and
        // maintenance slots.
        Type(Orbit(gas) + ";press Probe;press PopupProbe/Probe;wait 2;press SpaceShip;wait 3");
        Assert.Contains("[Slot0", Game.Screen);
        Assert.Contains("[MaintenanceFuel]", Game.Screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADeathSeedMakesABlackHoleOrTheBlueEnding()
    {
        PlanetInfo garden = Body<PlanetInfo>(SpatialObjectType.GardenPlanet);
        // An occupied garden, so the seed can be seen clearing the enemies too.
        garden.IsOccupiedByEnemy = true;
        // Two Omega: one for each death seed used here.
        Give(2, TechnologyType.DeathSeed);
        // The death seed sets off at the star and turns the system into a black hole. The garden
        // turns back into a terrestrial planet and the enemies are gone.
        Type("press SolarSystem;wait 2;press Star0;press Orbit;wait 2;press DeathSeed;press Yes;wait 2");
        Assert.Equal(SolarSystemType.BlackHole, P.CurrentStar.Type);
        Assert.Equal(SpatialObjectType.TerrestrialPlanet, garden.Type);
        Assert.False(P.CurrentStar.HasEnemies());
        Assert.Same(V.OrbitalBlackHoleView.transform, V.CurrentView);

        Move(GalaxyView.Instance.Stars.Find(s => s.IsBlueObjective));
        // At the blue objective the same action opens the blue ending instead, and the second
        // Omega is spent too.
        Type("press SolarSystem;wait 2;press Star0;press Orbit;wait 2;press DeathSeed;press Yes;wait 2");
        Assert.NotNull(Object.FindObjectOfType<BlueEndingView>());
        Assert.False(P.HasResource(ResourceType.Omega));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWormholeAtTheGreenObjectiveLeadsToTheRedEnding()
    {
        const string wormhole = "press SolarSystem;wait 2;press Star0;press Orbit;wait 2;press DeathSeed;press Yes;wait 2;press Wormhole;wait 3";
        Start();
        Give(2, TechnologyType.DeathSeed, TechnologyType.WormholeGenerator);
        // Marks the red legacy as already seen.
        P.IsLegacyRedViewed = true;
        Move(GalaxyView.Instance.Stars.Find(s => s.IsGreenObjective));
        // At the green objective the death seed, then the wormhole, bring the red ending and use
        // up the Omega.
        Type(wormhole);
        Assert.True(P.IsRedEnding);
        Assert.NotNull(Object.FindObjectOfType<RedEndingView>());
        Assert.False(P.HasResource(ResourceType.Omega));
    }

    [Fact]
    public void AStationFillsItsGaugeAndTheLegacyOneTalksOnce()
    {
        SpaceStationInfo station = Body<SpaceStationInfo>(SpatialObjectType.SpaceStation);
        // Sets the station to serve hull, so Deliver fills the hull from 40 to 100.
        station.TypeJauge = SpaceShipResourceType.Hull;
        G.ChangeHull(-60, false);
        Type(Orbit(station) + ";press Deliver;wait 1");
        Assert.Equal(100, P.Hull);
        Assert.Contains(Text("gainHull"), Game.Screen);

        Move(GalaxyView.Instance.Stars.Find(s => s.IsRedObjective));
        // The last body of the red objective's system is orbited and Deliver is pressed twice, yet
        // only one LegacyRedView is ever made.
        Type("press Ok;" + Orbit(P.CurrentStar.ListSpatialObjectInfos.Last()) + ";press Deliver;wait 2;press Deliver;wait 2");
        Assert.Single(Object.FindObjectsOfType<LegacyRedView>());
        Assert.Contains("[Ok]", Game.Screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADerelictSharesItsCargoAndIsTakenOverWithItsSlotsAndTechnologies()
    {
        // Searches for a derelict that is not an Arche, carries cargo and has a working reactor,
        // so the ship taken over can orbit on its own.
        AbandonnedSpaceShipInfo derelict = Body<AbandonnedSpaceShipInfo>(SpatialObjectType.AbandonedSpaceShip, (d, s) => d.SpaceShipType != SpaceShipType.Arche && d.ListSlotItem.Exists(i => i is ResourceItem)
            && d.ListSlotItem.Exists(i => i is TechnologyItem t && t.IsWorking && t.Technology.Type == TechnologyType.InterplanetaryReactor));
        // With an empty own cargo, the sum after the transfer equals the derelict's tons exactly.
        Give(0);
        SpaceShipType type = derelict.SpaceShipType;
        int fuel = derelict.Fuel, tons = derelict.ListSlotItem.OfType<ResourceItem>().Sum(r => r.Tons);
        Type(Orbit(derelict) + ";press ShowCargo;wait 1");
        Assert.Contains("[OtherSlot", Game.Screen);
        Type("press TransferAllOtherToPlayer;press Yes;wait 1");
        Assert.Equal(tons, P.SpaceShip.GetResources().Sum(r => r.Tons));
        // Taking over swaps the ships. The player gets the derelict's type and fuel. The derelict
        // becomes the old Cube and holds the cargo left in the old ship, which is the same tonnage
        // just moved.
        Type("press HideCargo;press TakeOver;press Board;wait 2");
        Assert.Equal(tons, derelict.ListSlotItem.OfType<ResourceItem>().Sum(r => r.Tons));
        Assert.Equal(type, P.SpaceShip.Type);
        Assert.Equal(fuel, P.Fuel);
        Assert.Equal(SpaceShipType.Cube, derelict.SpaceShipType);

        Type("press ShowCargo;wait 1");
        Assert.Contains("] Drill", Game.Screen);
        // Dismantling a technology on the other ship removes it from the shown cargo.
        Type("press DismantleOtherSpaceShip;press Yes;wait 1");
        Assert.DoesNotContain("] Drill", Game.Screen);
        Type("press TransferAllOtherToPlayer;press Yes;press HideCargo;press SpaceShip;wait 2");
        Assert.Contains("[Slot0]", Game.Screen);
        Assert.Contains("/ResourceItem(Clone)] ", Game.Screen);
        Assert.Contains("] InterplanetaryReactor\n", Game.Screen);
        // Orbiting a planet now works, because the ship taken over has a working reactor.
        Type(Orbit(P.CurrentStar.ListSpatialObjectInfos.Find(i => i is PlanetInfo)));
        Assert.NotSame(V.SolarSystemView.transform, V.CurrentView);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SearchResourceTakesUpToTheDepthFromEachResource()
    {
        Game.QuickGame();
        // A planet built directly, with no view, to test SearchResource on fixed numbers.
        PlanetInfo planet = new PlanetInfo(SpatialObjectType.TerrestrialPlanet);
        planet.ListResourceQuantity.Add(new ResourceQuantity { ResourceType = ResourceType.Iron, Tons = 20 });
        planet.ListResourceQuantity.Add(new ResourceQuantity { ResourceType = ResourceType.Gold, Tons = 1 });
        planet.ListResourceQuantity.Add(new ResourceQuantity { ResourceType = ResourceType.Carbon, Tons = 0 });
        P.SelectedSpatialObjectInfo = planet;
        // Capacity 1, so how much comes up depends on depth and the tons left.
        P.DrillCapacity = 1;
        // Depth 3: iron gives 3 × TonsPerLevel out of its 20, gold gives all of its 1, and carbon
        // with 0 tons gives nothing and is left out of the found list. The tons found are taken
        // off the planet.
        G.SearchResource(3);
        Assert.Equal(new[] { (ResourceType.Iron, 3 * G.TonsPerLevel), (ResourceType.Gold, 1) }, G.ListResourceFound.Select(r => (r.ResourceType, r.Tons)));
        Assert.Equal(new[] { 20 - 3 * G.TonsPerLevel, 0, 0 }, planet.ListResourceQuantity.Select(r => r.Tons));
    }

    [Fact]
    public void OrbitDamageDependsOnTheBodyAndTheKindOfStar()
    {
        PlanetInfo gas = Body<PlanetInfo>(SpatialObjectType.GasPlanet);
        SpatialObjectInfo star = P.CurrentStar.ListSpatialObjectInfos[0];
        int[] stars = { G.ComputeDamagesOrbitRedDwarf(), G.ComputeDamagesOrbitStar(), G.ComputeDamagesOrbitBlueGiant(), G.ComputeDamagesOrbitNeutronStar(), G.ComputeDamagesOrbitBlackHole() };
        // Equal to its own positive, distinct, sorted form, so star damage rises strictly from red
        // dwarf to black hole and is never zero.
        Assert.Equal(stars.Where(d => d > 0).Distinct().OrderBy(d => d), stars);
        // Each case pairs a body with a star type and the hull loss expected when orbiting it. The
        // gas planet takes its own damage under any star, and a station takes none.
        var cases = new (SpatialObjectInfo, SolarSystemType, int)[]
        {
            (gas, SolarSystemType.BlueGiant, G.ComputeDamagesOrbitGasPlanet()), (new SpaceStationInfo(), SolarSystemType.BlueGiant, 0),
            (star, SolarSystemType.RedDwarf, stars[0]), (star, SolarSystemType.YellowDwarf, stars[1]), (star, SolarSystemType.BlueGiant, stars[2]),
            (star, SolarSystemType.NeutronStar, stars[3]), (star, SolarSystemType.BlackHole, stars[4]),
        };
        foreach (var (body, type, damages) in cases)
        {
            P.CurrentStar.Type = type;
            P.SelectedSpatialObjectInfo = body;
            // The hull is reset before each case, so the loss is read as 100 minus the hull.
            P.Hull = 100;
            V.SolarSystemView.ConsumeResourcesForOrbit();
            Assert.Equal(100 - damages, P.Hull);
        }
    }
}
