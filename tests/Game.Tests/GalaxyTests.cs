/*
 * Drives a quick game through the scripted Game harness and checks the galaxy map: how stars and
 * objectives are generated, how far keyboard, mouse, wheel and touch can move the camera, what the
 * star popup shows and what travel costs, how arrivals save or open adventures and solar systems,
 * black hole mode, cut scenes, seeded generation and the geometry helpers. Each test begins with
 * OnTheMap, which leaves the galaxy view current. It then types commands such as press, wait, axis
 * and wheel, and reads the results back through the static shortcut properties. Many tests first
 * edit live state, such as star types, ranges or technologies, and then type commands, so that
 * edit must come before the presses it is meant to affect.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GalaxyTests
{
    /// <summary>
    /// Expression-bodied properties read the singletons again on every access, so after a new
    /// QuickGame they return the new game's objects and not the earlier ones.
    /// </summary>
    private static GameplayManager Manager => GameplayManager.Instance;
    private static Player Player => Manager.Player;
    private static Transform Current => View.Instance.CurrentView;
    private static List<Star> Stars => GalaxyView.Instance.Stars;
    /// <summary>
    /// The tests treat z as the zoom: a wheel step of -1 takes z below -400 and brings more star
    /// labels on screen, so a more negative z is a wider view.
    /// </summary>
    private static Vector3 CameraAt => View.Instance.CameraStars.transform.position;

    // A quick game, once the flyover from the red objective is over.
    private static void OnTheMap(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        Game.QuickGame(platform);
        // Camera assertions rely on this wait, because CameraAt is read as a resting position.
        Game.Type("wait 5");
    }

    [Fact]
    public void ANewGalaxyMarksTheObjectivesTheStartingStarAndTheRanges()
    {
        OnTheMap();

        GameplayManager m = Manager;
        View v = View.Instance;
        // Index 0 is the starting star, and it is already explored.
        Assert.Same(Stars[0], Player.CurrentStar);
        Assert.True(Stars[0].IsExplored);
        Assert.Equal(SolarSystemType.RedDwarf, Stars[0].Type);
        // The star just before the yellow objective in the list must be a black hole.
        Assert.Equal(SolarSystemType.BlackHole, Stars[m.PositionYellowObjective - 1].Type);
        // Each tuple pairs an objective's list position with its expected type and UI marker.
        // Index must equal the list position, and the marker must sit exactly on the star's world
        // position.
        foreach ((int position, SolarSystemType type, RectTransform marker) in new[] { (m.PositionRedObjective, SolarSystemType.RedDwarf, v.RedObjective), (m.PositionBlueObjective, SolarSystemType.NeutronStar, v.BlueObjective), (m.PositionGreenObjective, SolarSystemType.YellowDwarf, v.GreenObjective), (m.PositionYellowObjective, SolarSystemType.YellowDwarf, v.YellowObjective) })
        {
            Assert.Equal(position, Stars[position].Index);
            Assert.True(Stars[position].IsObjective);
            Assert.Equal(type, Stars[position].Type);
            Assert.Equal(Stars[position].transform.position, marker.position);
        }
        // Only non-objective stars are checked: each size must fall between StarSizeMin and
        // StarSizeMax of the first Data entry of the same type.
        Assert.All(Stars.Where(s => !s.IsObjective), s =>
        {
            SolarSystem data = Data.Instance.SolarSystems.Find(ss => ss.Type == s.Type);
            Assert.InRange(s.StarSize, data.StarSizeMin, data.StarSizeMax);
        });
        Assert.True(Player.TelescopeRange > 0 && Player.SpaceFolderRange > 0);
        // The range circle's scale is the range divided by 960 (a range of 480 gives 0.5),
        // compared to four decimals. The space folder range divides by 320 instead.
        Assert.Equal(Player.TelescopeRange / 960f, v.TelescopeRange.localScale.x, 4);
        Assert.Equal(Player.SpaceFolderRange / 320f, v.SpaceFolderRange.localScale.x, 4);
        // Game.Screen lists visible labelled objects as "[Name]", so Star1 is on screen at the
        // start and Star60 is not.
        Assert.Contains("[Star1]", Game.Screen);
        Assert.DoesNotContain("[Star60]", Game.Screen);
    }

    [Fact]
    public void TheMapMovesWithKeyboardDragAndWheelInsideTheTelescopeReachOnlyWithOne()
    {
        OnTheMap();

        // Held to the right, the view stops where its edge meets the reach around the current star.
        Game.Type("axis Horizontal 1", "wait 3", "axis Horizontal 0");
        // The reach is the larger of the two ranges, raised to at least MinimumRange, plus Marge.
        // The camera's x stops at the reach minus half the width between the first two
        // LittleTrapezium points, within 1 unit. For example, a reach of 500 with a width of 400
        // stops x near 300.
        float reach = Mathf.Max(Mathf.Max(Player.TelescopeRange, Player.SpaceFolderRange), CameraStars.Instance.MinimumRange) + CameraStars.Instance.Marge;
        List<Vector2> view = CameraStars.Instance.LittleTrapezium;
        Assert.InRange(CameraAt.x, reach - (view[1].x - view[0].x) / 2 - 1, reach - (view[1].x - view[0].x) / 2 + 1);

        // After pressing CurrentStar and waiting, the drag starts from a known camera place. A
        // pointer move of -100 in x and +50 in y must leave the camera at (100, -50, -200), which
        // is the opposite of the move.
        Game.Type("press CurrentStar", "wait 5", "down GalaxyInput");
        Vector3 press = Input.mousePosition;
        int x = (int)press.x - 100, y = (int)press.y + 50;
        Game.Type("mouse " + x + " " + y, "up");
        Assert.Equal(new Vector3(press.x - x, press.y - y, -200), CameraAt);

        // Lines starting with "[Star" are counted as visible stars, before and after zooming out
        // for 90 waits.
        int stars = Game.Screen.Split('\n').Count(line => line.StartsWith("[Star"));
        Game.Type("wheel GalaxyInput -1", "wait 90");
        Assert.True(CameraAt.z < -400);
        Assert.True(Game.Screen.Split('\n').Count(line => line.StartsWith("[Star")) > stars);

        // Without a working telescope or space folder nothing moves the map.
        foreach (TechnologyItem item in Player.SpaceShip.GetTechnologies().Where(t => t.Technology.Type == TechnologyType.Telescope || t.Technology.Type == TechnologyType.SpaceFolder))
        {
            item.SetOutOfService();
        }
        Vector3 before = CameraAt;
        Game.Type("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wheel GalaxyInput 1", "wait 2", "down GalaxyInput", "mouse 0 0", "up");
        Assert.Equal(before, CameraAt);
    }

    [Fact]
    public void OnATouchScreenADoubleTapAndAPinchZoom()
    {
        OnTheMap(RuntimePlatform.Android);

        // Two quick presses on Android act as a double tap that zooms out past -400.
        Game.Type("press GalaxyInput", "press GalaxyInput", "wait 15");
        Assert.True(CameraAt.z < -400);

        // The host has one finger; the second one is put down by hand. Closing them zooms in.
        PointerEventData one = new PointerEventData(null) { pointerId = 0, position = new Vector2(700, 500) };
        PointerEventData two = new PointerEventData(null) { pointerId = 1, position = new Vector2(1200, 500) };
        GalaxyView galaxy = GalaxyView.Instance;
        galaxy.OnPointerDown(one);
        galaxy.OnPointerDown(two);
        two.position = new Vector2(800, 500);
        galaxy.OnDrag(two);
        galaxy.OnPointerUp(two);
        galaxy.OnPointerUp(one);
        Game.Type("wait 40");
        Assert.True(CameraAt.z > -250);
    }

    [Fact]
    public void AStarShowsWhatTheWorkingTechnologiesRevealAndOutOfRangeItCannotBeReached()
    {
        OnTheMap();
        // These items are added so the popup gets its interferometer and ansible lines.
        Player.SpaceShip.CreateTechnologyItem(TechnologyType.Interferometer);
        Player.SpaceShip.CreateTechnologyItem(TechnologyType.Ansible);

        Game.Type("press Star1", "wait 1");
        PopupStar popup = GalaxyView.Instance.ui.PopupStar;
        string screen = Game.Screen;
        Assert.Contains("StarType: Yellow dwarf", screen);
        Assert.Contains("InterferometerText: Planets", screen);
        // The ansible line uses the dictionary text for "isEnemies" or "noEnemies", whichever
        // matches Star1.
        Assert.Contains("TextAnsible: " + LanguageDictionary.Instance.GetInterfaceDesc(Stars[1].HasEnemies() ? "isEnemies" : "noEnemies"), screen);
        Assert.Contains("[Travel]", screen);
        // The fuel cost must start with a nonzero digit, so travel is never free here.
        Assert.Matches("TextFuel: [1-9]", screen);
        // Kinds is split on spaces, so the anomaly row counts two object types. The asserts hold
        // when icon 0 marks an empty row and icons 1 to count stand for objects. For example, two
        // gas planets light icons 1 and 2 and hide icon 0, while no gas planets light only icon 0.
        foreach ((List<RectTransform> icons, string kinds) in new[] { (popup.IconInterferometerGas, "GasPlanet"), (popup.IconInterferometerRocky, "TerrestrialPlanet"), (popup.IconInterferometerGarden, "GardenPlanet"), (popup.IconInterferometerAnomaly, "AbandonedSpaceShip SpaceStation") })
        {
            int count = Stars[1].ListSpatialObjectInfos.Count(info => kinds.Split(' ').Contains(info.Type.ToString()));
            Assert.Equal(count == 0 ? 1 : count, icons.Count(icon => icon.gameObject.activeSelf));
            Assert.True(icons[count].gameObject.activeSelf);
        }

        // onClick is called directly because the red objective is beyond reach. The popup must
        // then hide the interferometer line and the Travel button.
        Stars[Manager.PositionRedObjective].onClick();
        Game.Type("wait 1");
        Assert.Contains("StarType: Out of range", Game.Screen);
        Assert.DoesNotContain("InterferometerText", Game.Screen);
        Assert.DoesNotContain("[Travel]", Game.Screen);
    }

    [Fact]
    public void ATravelChargesTheCostShownAndANewStarOpensAnAdventure()
    {
        OnTheMap();
        Game.Type("press Star1");
        // The costs are read from the popup before travelling. Fuel and oxygen start at 100 here,
        // so a shown fuel cost of 7 must leave 93.
        int fuel = int.Parse(GalaxyView.Instance.ui.PopupStar.TextFuel.text);
        int oxygen = int.Parse(GalaxyView.Instance.ui.PopupStar.TextOxygen.text);

        Game.Type("press Travel");
        // The Travel button must be gone right after the press, before the arrival wait.
        Assert.DoesNotContain("[Travel]", Game.Screen);
        Game.Type("wait 3");

        Assert.Equal(100 - fuel, Player.Fuel);
        Assert.Equal(100 - oxygen, Player.Oxygen);
        Assert.Same(Stars[1], Player.CurrentStar);
        // Star1 is unexplored, so arriving there opens the adventure view.
        Assert.Same(View.Instance.AdventureView.transform, Current);
    }

    [Fact]
    public void ArrivalsSaveAndAnObjectiveOpensItsSolarSystemWithTheStarCountAchievements()
    {
        OnTheMap();
        // Marking Star1 explored skips the adventure, so this arrival returns to the galaxy view.
        Stars[1].IsExplored = true;
        // A save that cannot be written does not tell the player it is saved.
        Directory.CreateDirectory(SaveManager.SaveFilePath);
        Game.Type("press Star1", "press Travel", "wait 3");
        Assert.Null(MainView.Instance.ui.ProgressSaved.LastState);
        Assert.Same(GalaxyView.Instance.transform, Current);
        Directory.Delete(SaveManager.SaveFilePath);

        // A huge space folder range brings the red objective within reach for this travel.
        Player.SpaceFolderRange = 10000;
        Stars[Manager.PositionRedObjective].onClick();
        Game.Type("wait 1", "press Travel", "wait 15");

        Assert.True(File.Exists(SaveManager.SaveFilePath));
        Assert.Equal("ProgressSaved", MainView.Instance.ui.ProgressSaved.LastState);
        Assert.Same(View.Instance.SolarSystemView.transform, Current);
        // Reaching the red objective must report ReachStar30 and must not report ReachStar80.
        List<string> reported = Social.ReportedProgress.Select(p => p.Key).ToList();
        Assert.Contains(Data.Instance.Achievements.Find(a => a.Type == AchievementType.ReachStar30).GoogleID, reported);
        Assert.DoesNotContain(Data.Instance.Achievements.Find(a => a.Type == AchievementType.ReachStar80).GoogleID, reported);
    }

    [Fact]
    public void WithTravelAnimationsTheWarpZoneLeadsToTheStarAfterItsTimeOrWhenSkipped()
    {
        OnTheMap();
        Stars[1].IsExplored = true;
        // This sequence toggles SkipTravel away from the quick game's setting, so travel goes
        // through the warp zone.
        Game.Type("press Pause", "press Options", "press SkipTravel", "press Apply", "press Resume");

        Game.Type("press Star1", "press Travel", "wait 1");
        Assert.Same(View.Instance.WarpZone.transform, Current);
        // One second into the warp no fuel has been taken; the charge comes with the arrival after
        // the longer wait.
        Assert.Equal(100, Player.Fuel);
        Game.Type("wait 6");
        Assert.Same(GalaxyView.Instance.transform, Current);
        Assert.Same(Stars[1], Player.CurrentStar);
        Assert.True(Player.Fuel < 100);

        // Skip ends the warp early, and two waits are enough to reach Star0.
        Game.Type("press Star0", "press Travel", "wait 1", "press Skip", "wait 2");
        Assert.Same(GalaxyView.Instance.transform, Current);
        Assert.Same(Stars[0], Player.CurrentStar);
    }

    [Fact]
    public void InBlackHoleModeOnlyBlackHolesShowTravelIsFreeAndCancelReturns()
    {
        OnTheMap();
        // Star1 and Star2 become black holes; the wormhole generator and 2 Omega let the ship open
        // a wormhole from Star1.
        Stars[1].Type = SolarSystemType.BlackHole;
        Stars[2].Type = SolarSystemType.BlackHole;
        Player.SpaceShip.CreateTechnologyItem(TechnologyType.WormholeGenerator);
        Player.SpaceShip.AddResource(ResourceType.Omega, 2);
        Game.Type("press Star1", "press Travel", "wait 3");
        Assert.Same(View.Instance.SolarSystemView.transform, Current);

        // The wheel zooms out so Star2 can be on screen while black hole mode is on.
        Game.Type("press Star0", "press Orbit", "wait 3", "press Wormhole", "wait 3", "wheel GalaxyInput -1", "wait 10");
        Assert.True(Manager.IsInBlackHoleMode);
        Assert.Equal(1, Player.CountWormholeJumps);
        Assert.True(View.Instance.GalaxyInvertColor.gameObject.activeSelf);
        string screen = Game.Screen;
        // In this mode the other black hole is listed and the red dwarf at index 0 is not.
        Assert.Contains("[Star2]", screen);
        Assert.DoesNotContain("[Star0]", screen);
        // Cancel ends black hole mode and returns to the orbital view without travelling.
        Game.Type("press Cancel", "wait 3");
        Assert.False(Manager.IsInBlackHoleMode);
        Assert.Equal("OrbitalBlackHoleView", Current.name);

        Game.Type("press Wormhole", "wait 3");
        int fuel = Player.Fuel;
        // The wormhole trip must cost no fuel and must end black hole mode on arrival.
        Game.Type("press Star2", "press Travel", "wait 3");
        Assert.Equal(fuel, Player.Fuel);
        Assert.Same(Stars[2], Player.CurrentStar);
        Assert.False(Manager.IsInBlackHoleMode);
    }

    [Fact]
    public void TheCutScenesAndTheTutorialShowTheObjectiveMarkers()
    {
        OnTheMap();
        // Setting the visited count one below NightBeaconGreen makes this arrival start that cut
        // scene, which runs as a cloned prefab.
        Player.CountVisitedStars = Manager.NightBeaconGreen - 1;
        Game.Type("press Star1", "press Travel", "wait 3");
        Assert.Equal("NightBeaconGreen(Clone)", Current.name);
        // Next is pressed until Ok appears, at most 20 times, so the loop ends even if Ok never
        // shows.
        for (int i = 0; i < 20 && !Game.Screen.Contains("[Ok]"); i++)
        {
            Game.Type("press Next", "wait 1");
        }
        Game.Type("press Ok", "wait 1");

        GalaxyView galaxy = GalaxyView.Instance;
        Image arrow = galaxy.ui.GreenArrow.GetComponent<Image>();
        // Right after Ok the camera is over the green marker with its Show animation and the arrow
        // hidden. After 10 waits the camera is back over Star1 and the arrow is on.
        Assert.Equal("GreenObjective_Show", galaxy.ui.Animator.LastState);
        Assert.False(arrow.enabled);
        Assert.Equal(View.Instance.GreenObjective.position.x, CameraAt.x, 1);
        Game.Type("wait 10");
        Assert.Equal(Stars[1].transform.position.x, CameraAt.x, 1);
        Assert.True(arrow.enabled);

        // The red tutorial runs in two calls: the first moves the camera to the hidden marker, and
        // the second shows it and plays its animation.
        galaxy.ShowRedObjectiveTutorial();
        Assert.False(View.Instance.RedObjective.gameObject.activeSelf);
        Assert.Equal(View.Instance.RedObjective.position.x, CameraAt.x, 1);
        galaxy.AnimateRedObjectiveTutorial();
        Assert.True(View.Instance.RedObjective.gameObject.activeSelf);
        Assert.Equal("RedObjective_Show", galaxy.ui.Animator.LastState);
        Game.Type("wait 10");
        Assert.Equal(Stars[0].transform.position.x, CameraAt.x, 1);
    }

    [Fact]
    public void TheSameSeedGivesTheSameGalaxyAndTheSameSolarSystems()
    {
        OnTheMap();
        // Replay resets UnityEngine.Random to the player's seed, rebuilds the galaxy and the first
        // 20 solar systems, and returns a string signature. Each object's resources are summed as
        // tons times the resource type number. Two calls must give equal strings, so generation
        // may depend only on the seed.
        string Replay()
        {
            Random.seed = Player.Seed;
            Stars.Clear();
            GalaxyView.Instance.CreateGalaxy();
            Stars.Take(20).ToList().ForEach(s => s.CreateSolarSystem());
            return string.Join(";", Stars.Select(s => s.transform.position + " " + s.Type + s.StarSize + string.Join(",", s.ListSpatialObjectInfos.Select(i => i.Type + " " + (i as IHasResources)?.ListResourceQuantity.Sum(r => r.Tons * (int)r.ResourceType)))));
        }

        Assert.Equal(Replay(), Replay());
    }

    [Fact]
    public void ANewStarsSolarSystemHoldsItsCentralBodyFirstAndWhatTheViewCanPlace()
    {
        OnTheMap();
        // This is the number of placeholders in the solar system view, the most objects a system
        // may hold.
        int places = View.Instance.SolarSystemView.ui.SpatialObjectsPlaceHolder.Length;

        Assert.All(Stars, star =>
        {
            star.CreateSolarSystem();
            List<SpatialObjectInfo> infos = star.ListSpatialObjectInfos;
            // The central StarInfo comes first and no Star follows it. Indexes run 0, 1, 2 and so
            // on with no gaps. A system has exactly one entry only when its star is a black hole.
            Assert.IsType<StarInfo>(infos[0]);
            Assert.InRange(infos.Count, 1, places);
            Assert.All(infos.Skip(1), info => Assert.DoesNotContain(info.Type, new[] { SpatialObjectType.Star }));
            Assert.Equal(Enumerable.Range(0, infos.Count), infos.Select(i => i.Index));
            Assert.Equal(star.Type == SolarSystemType.BlackHole, infos.Count == 1);
        });
    }

    [Fact]
    public void CemeteryShipsAppearOnlyWithTheOption()
    {
        OnTheMap();
        CemeteryManager.Instance.AddShipToCemetery(Player.SpaceShip, 5);
        bool HasLostShip()
        {
            // IsInitialized is cleared before each CreateSolarSystem, so every check rebuilds the
            // list under the current CemeteryGates value.
            Stars[5].IsInitialized = false;
            Stars[5].CreateSolarSystem();
            return Stars[5].ListSpatialObjectInfos.Exists(i => i is AbandonnedSpaceShipInfo && ((AbandonnedSpaceShipInfo)i).IsUserGenerated);
        }

        // With the option off no user-generated abandoned ship appears at Stars[5]; with it on,
        // one does.
        Manager.Parameters.CemeteryGates = false;
        Assert.False(HasLostShip());
        Manager.Parameters.CemeteryGates = true;
        Assert.True(HasLostShip());
    }

    [Fact]
    public void LinesMeetAndATrapeziumHoldsItsPointsAsTheClampNeedsThem()
    {
        Line rising = new Line(Vector2.zero, new Vector2(2, 2));
        // The rising line y = x meets y = 2 - x at (1, 1).
        Assert.Equal(new Vector2(1, 1), rising.Intersection(new Line(new Vector2(0, 2), new Vector2(2, 0))));
        // The line through (0, 4) parallel to rising is y = x + 4, and the vertical x = 3 meets it
        // at (3, 7).
        Assert.Equal(new Vector2(3, 7), new Line(new Vector2(3, -5), new Vector2(3, 5)).Intersection(new Line(new Vector2(0, 4), rising)));
        // The perpendicular to rising at (1, 1) is y = 2 - x, which crosses the x axis at (2, 0).
        Assert.Equal(new Vector2(2, 0), rising.GetPerpendicularLine(Vector2.one).Intersection(new Line(Vector2.zero, new Vector2(1, 0))));

        // The corners run in order around the shape: bottom left, bottom right, top right, top
        // left. (1.8, 1.5) lies outside because at y 1.5 the right edge is at x 1.25.
        List<Vector2> trapezium = new List<Vector2> { new Vector2(-2, 0), new Vector2(2, 0), new Vector2(1, 2), new Vector2(-1, 2) };
        Assert.True(MathOutThere.PointInPolygon(new Vector2(0, 1), trapezium));
        Assert.False(MathOutThere.PointInPolygon(new Vector2(1.8f, 1.5f), trapezium));
    }
}
