/*
 * Plays the game through its screen. Each test starts a game, sends presses, keys and waits
 * through Game.Type, and reads the visible text from Game.Screen. It then checks the player, the
 * views, PlayerPrefs and the platform services. In debug mode a test can fix the next adventure or
 * turn adventures off, and the GameplayManager cut-scene fields make those scenes run on later
 * trips. The save and continue tests quit and restart with keepData, so PlayerPrefs and the save
 * file survive. They compare the fingerprint from Run before and after the restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Steamworks;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

/// <summary>
/// Adventures, cut-scenes, endings, saving, the tutorial, the pause menu, services and music, run
/// from the start; then the rules they rest on.
/// </summary>
public class AdventureTests
{
    private static Player P => GameplayManager.Instance.Player;

    /// <summary>
    /// Debug mode is on only for this one start and is switched off at once afterwards. The
    /// five-second wait passes before the test's first press.
    /// </summary>
    private static void QuickGame(bool debugMode = false)
    {
        Scenes.WithDebugMode = debugMode;
        Game.QuickGame();
        Scenes.WithDebugMode = false;
        Game.Type("wait 5");
    }

    /// <summary>
    /// Selects the star, starts the jump and waits four seconds, which the tests below rely on for
    /// the arrival and any adventure or cut scene to show.
    /// </summary>
    private static void Travel(string star) => Game.Type("press " + star, "press Travel", "wait 4");

    /// <summary>
    /// Presses each control in turn, a second apart, as a line or a view takes to show.
    /// </summary>
    private static void Press(params string[] controls)
    {
        // Each press is followed by a one-second wait, so the next control has appeared before it
        // is pressed.
        foreach (string control in controls)
        {
            Game.Type("press " + control, "wait 1");
        }
    }

    /// <summary>
    /// Pages through a cut scene count times, one second per page.
    /// </summary>
    private static void Next(int count) => Press(Enumerable.Repeat("Next", count).ToArray());

    private static int Tons(ResourceType type) => P.SpaceShip.GetResources().Where(r => r.Resource.Type == type).Sum(r => r.Tons);

    [Fact]
    public void AnAdventureOffersTheChoicesItsConditionsAllowAndDrawsTheChosenResults()
    {
        // Debug mode lets the test fix the next adventure to id 20, a trading post. Give iron is
        // offered there, but Give copper is filtered out.
        QuickGame(true);
        DebugMode.Instance.NextAdventureId = 20;
        Travel("Star1");
        // The alien word for DONNER is looked up in the game data, so the expected text follows
        // whatever the dictionary holds.
        string alien = Data.Instance.Words.Find(w => w.Human == "DONNER").Alien;
        Assert.Contains("A trading post. A voice: " + alien + " ", Game.Screen);
        Assert.Contains("] Give iron\n", Game.Screen);
        Assert.DoesNotContain("Give copper", Game.Screen);

        Press("Give iron", "Ok");
        Assert.Contains("Resources lost\nValue: Iron\nOxygen gained\nValue: 20\n", Game.Screen);
        // Giving iron leaves 11 tons of iron, and the 20 oxygen gained brings the gauge to 100.
        Assert.Equal((11, 100), (Tons(ResourceType.Iron), P.Oxygen));

        // Closing the adventure returns to the solar system view and has written the save file.
        Game.Type("press Ok", "wait 2");
        Assert.Same(View.Instance.SolarSystemView.transform, View.Instance.CurrentView);
        Assert.True(System.IO.File.Exists(SaveManager.SaveFilePath));
    }

    [Fact]
    public void AWarpScrollsTheGalaxyToTheDrawnStarThoughThePlayerLeavesOnTheWay()
    {
        QuickGame(true);
        // Adventure 49 warps the ship. Opening the ship and then the galaxy while the galaxy is
        // still scrolling must not stop the warp: the player ends away from star 1 and back in the
        // solar system view.
        DebugMode.Instance.NextAdventureId = 49;
        Travel("Star1");
        Press("Wait", "Ok");
        Game.Type("press Ok", "press SpaceShip", "wait 2", "press Galaxy", "wait 3");
        Assert.NotEqual(1, P.CurrentStar.Index);
        Assert.Same(View.Instance.SolarSystemView.transform, View.Instance.CurrentView);

        // The drawn star's own button then opens its details, and no engine errors were logged
        // along the way.
        Game.Type("press Galaxy", "wait 2", "press Star" + P.CurrentStar.Index);
        Assert.Contains("StarType: ", Game.Screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheFourCutScenesRunToTheirEndWithTheirRewardsLossesAndObjectives()
    {
        QuickGame();
        GameplayManager.Instance.NightBeaconGreen = GameplayManager.Instance.FirstContactBlue = 1;
        int known = P.ListKnownTechnologies.Count;
        Travel("Star1");
        Next(11);
        // Pressing a control that is not shown throws ArgumentException, which proves the night
        // beacon scene has exactly eleven pages.
        Assert.Throws<ArgumentException>(() => Game.Type("press Next"));
        Game.Type("press Ok", "wait 6");
        Assert.Equal(known + 1, P.ListKnownTechnologies.Count);
        // Either SpaceFolderMk2 or SpaceFolderMk3 counts as the reward, so the test accepts both.
        Assert.Contains(P.ListKnownTechnologies, t => t == TechnologyType.SpaceFolderMk2 || t == TechnologyType.SpaceFolderMk3);
        Assert.True(GalaxyView.Instance.ui.GreenArrow.gameObject.activeSelf);

        int cargo = P.SpaceShip.GetResources().Sum(r => r.Tons);
        Travel("Star2");
        Next(12);
        Assert.Contains("PlayerDialogue: They took what they wanted. I am alive.\n", Game.Screen);
        Assert.Contains("Technology forgotten", Game.Screen);
        Game.Type("press Ok", "wait 6");
        Assert.True(P.SpaceShip.GetResources().Sum(r => r.Tons) < cargo);
        // After first contact the cargo is smaller and exactly two technologies are out of order.
        Assert.Equal(2, P.SpaceShip.GetTechnologies().Count(t => !t.IsWorking));
        Assert.True(GalaxyView.Instance.ui.BlueArrow.gameObject.activeSelf);

        // Legacy is reached without a trip: a Legacy space station is made the selection and its
        // view is opened directly.
        P.SelectedSpatialObjectInfo = new SpaceStationInfo { Type = SpatialObjectType.SpaceStationLegacy };
        View.Instance.SpaceStationView.GetComponent<ViewConfiguration>().ChangeView();
        Game.Type("wait 1", "press Deliver", "wait 1");
        Next(16);
        Game.Type("press Ok", "wait 3");
        Assert.True(P.IsLegacyRedViewed);
        Assert.Contains(TechnologyType.WormholeGenerator, P.ListKnownTechnologies);
        Assert.Contains(TechnologyType.DeathSeed, P.ListKnownTechnologies);

        // SOS runs on an Arche derelict placed in orbit at the current star, and its view shows no
        // TakeOver button.
        AbandonnedSpaceShipInfo arche = new AbandonnedSpaceShipInfo { SpaceShipType = SpaceShipType.Arche, ListSlotItem = new List<SlotItem>() };
        P.CurrentStar.AddSpatialObjectInfo(arche);
        P.IndexOrbitSpatialObject = arche.Index;
        P.SelectedSpatialObjectInfo = arche;
        View.Instance.AbandonedSpaceShipView.GetComponent<ViewConfiguration>().ChangeView();
        Game.Type("wait 1");
        Assert.DoesNotContain("[TakeOver]", Game.Screen);
        Next(11);
        Game.Type("wait 2");
        Assert.True(P.IsSOSYellowViewed && GalaxyView.Instance.ui.YellowArrow.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachEndingEndsTheGameWithItsBonus()
    {
        // Each ending starts a fresh game and opens its ending view from the Prefab<colour>Ending
        // field, read by reflection from the rendering data.
        foreach (string ending in new[] { "Green", "Blue", "Red", "Yellow" })
        {
            QuickGame();
            object prefab = typeof(RenderingReferenceData).GetField("Prefab" + ending + "Ending").GetValue(RenderingReference.Instance.RenderingData);
            View.Instance.InstantiateView(((ResourceReferenceViewConfiguration)prefab).Reference);
            // Pages on while a Next button shows, capped at twenty presses so that a scene which
            // never ends fails instead of looping forever.
            for (int i = 0; i < 20 && Game.Screen.Contains("[Next]"); i++)
            {
                Next(1);
            }
            Game.Type("wait 6");
            Assert.Equal(ending + "Ending", P.GameOver.ToString());
            Assert.Contains("Game over", Game.Screen);
            // Every ending must leave a stored score of at least 10000.
            Assert.True(PlayerPrefs.GetInt("CurrentScore") >= 10000);
        }
    }

    [Fact]
    public void RunningOutOfFuelAfterTheLastChanceLeavesTheShipToTheCemeteryOfLaterGames()
    {
        QuickGame(true);
        // With adventures off, the jumps are bare. At fuel 2 the first jump raises the last-chance
        // popup instead of ending the game, and fuel still reads 2.
        DebugMode.Instance.NoAdventure = true;
        GameplayManager.Instance.SetGaugeValues(2, 100, 100);
        Travel("Star1");
        Assert.Contains("Last chance", Game.Screen);
        Assert.Equal((GameOverType.None, 2), (P.GameOver, P.Fuel));

        Game.Type("press Ok");
        // The second jump, with the last chance spent, ends the game out of fuel.
        Travel("Star2");
        Assert.Equal(GameOverType.OutOfFuel, P.GameOver);
        Assert.Contains("Title: Out of fuel", Game.Screen);
        Game.Type("press Ok", "wait 2");
        int score = PlayerPrefs.GetInt("CurrentScore");
        Assert.Contains("Score: " + score, Game.Screen);
        // The leaderboard keeps the best score, which may be higher than this run's, so only a
        // lower bound is checked.
        Assert.True(SteamUserStats.GetStoredScore("Best astronauts") >= score);
        Assert.Contains("<DerivingItem StarIdx=\"2\">", PlayerPrefs.GetString("Cemetery"));

        Game.Type("quit");
        Game.Start(keepData: true);
        // A new game is started with the cemetery option. Building star 2's solar system then
        // places the earlier ship there as a user-generated derelict, still with no fuel.
        Game.Type("press NewGame", "press Cemetery", "press Tutorial", "press Play", "wait 3", "press Skip", "wait 8");
        Star star = GalaxyView.Instance.Stars[2];
        star.CreateSolarSystem();
        Assert.Contains(star.ListSpatialObjectInfos, i => i is AbandonnedSpaceShipInfo ship && ship.IsUserGenerated && ship.Fuel == 0);
    }

    /// <summary>
    /// Fingerprints a game by joining, with semicolons: seed, current star, every star's type, ship
    /// type, each slot's index and label, known technologies, the three gauges, the shown fuel
    /// text, known words and LastChanceUsed.
    /// </summary>
    private static string Run()
    {
        return string.Join(";", P.Seed, P.CurrentStar.Index, string.Concat(GalaxyView.Instance.Stars.Select(s => (int)s.Type)), P.SpaceShip.Type,
            string.Join(",", P.SpaceShip.GetSlotItems().Select(i => i.IndexSlot + Controls.Label(i.gameObject))), string.Join(",", P.ListKnownTechnologies),
            P.Fuel, P.Oxygen, P.Hull, MainView.Instance.ui.FuelValue.text, string.Join(",", P.ListKnownWords), P.LastChanceUsed);
    }

    [Fact]
    public void ContinueRestoresTheGameSavedAfterAnAdventure()
    {
        QuickGame(true);
        DebugMode.Instance.NextAdventureId = 4;
        P.SpaceShip.GetTechnology(TechnologyType.Drill).SetOutOfService();
        GameplayManager.Instance.SetGaugeValues(2, 80, 60);
        Travel("Star1");
        Press("Listen", "Ok", "Ok");
        // With fuel at 2 the jump spends the last chance, and adventure 4 leaves AMI as the last
        // known word. The fingerprint therefore holds AMI;1.
        string saved = Run();
        Assert.Contains("AMI;1", saved);

        Game.Type("quit");
        Game.Start(keepData: true);
        Assert.Contains("[Continue]\n", Game.Screen);
        // The eight-second wait lets the saved game load before the second fingerprint is taken.
        Game.Type("press Continue", "wait 8");
        Assert.Equal(saved, Run());
    }

    /// <summary>
    /// Each step's text, and what the player does on reading it.
    /// </summary>
    private static readonly (string Text, string Commands)[] TutorialByItsTexts =
    {
        ("Welcome aboard", "press Next"), ("Tap the planet", "press {planet}"), ("Go into orbit", "press Orbit"), ("cannot orbit. Press OK", "press Ok"),
        ("open your ship", "press SpaceShip"), ("Tap it", "press Slot5"), ("Repairs cost", "press Next"), ("Repair the reactor", "press Repair"),
        ("works again. Press OK", "press Ok"), ("Drag this hydrogen onto the fuel slot", "down Slot0/ResourceItem(Clone);mouse MaintenanceFuel;wait 0.3;up;wait 3"),
        ("cargo grid", "press Next"), ("can be dragged", "press Next"), ("merges", "press Next"), ("tidy", "press Next"),
        ("go back to the solar system", "press SolarSystem"), ("orbit around the planet again", "press Orbit"), ("In orbit", "press Next"), ("Deeper", "press Next"),
        ("Hydrogen", "press Next"), ("This is the galaxy", "press Next"), ("journey leads there", "wait 4"), ("space station", "press Next"),
        ("space folder. Press OK", "press Ok"), ("built from resources", "press Next"), ("Open your ship", "press SpaceShip"), ("Empty slots", "press Next"),
        ("Tap this empty slot", "press Slot6"), ("needs these resources", "press Next"), ("Close this list", "press Close"), ("dismantled", "press Next"),
        ("cryonics", "press Slot9"), ("Close this window", "press Close"), ("hafnium. Tap it", "press Slot3"), ("tap this empty slot", "press Slot4"),
        ("second space folder", "press Next"), ("Build it, then press Next", "press SpaceFolder/Build;press Next"), ("jump farther", "press Next"),
        ("circles show your range", "press Next"), ("Each jump costs", "press Next"), ("Pick one of these two stars", "press Star1;wait 2"), ("press Travel", "press Travel;wait 4"),
    };

    [Fact]
    public void TheTutorialRunsByItsTextsWithTheMainButtonsLockedUntilItsStepsOpenThem()
    {
        Game.Start();
        Game.Type("press NewGame", "press Play", "wait 3", "press Skip", "wait 8");
        // The planet to tap is the solar system's second spatial object, named by its control so
        // it can fill the {planet} placeholder.
        string planet = Controls.Name(SolarSystemView.Instance.ListSpatialObjects[1].gameObject);
        for (int step = 0; step < TutorialByItsTexts.Length; step++)
        {
            // CurrentStep counts from 1, while the table index counts from 0.
            Assert.Equal(step + 1, TutorialView.Instance.CurrentStep);
            Assert.Contains(TutorialByItsTexts[step].Text, Game.Screen);
            // Each main button must stay locked except on the steps that use it: SolarSystem only
            // at index 14, SpaceShip at 4 and 24, and Galaxy from 37 on. Pressing a locked button
            // throws ArgumentException.
            foreach ((string button, bool open) in new[] { ("Galaxy", step >= 37), ("SolarSystem", step == 14), ("SpaceShip", step == 4 || step == 24) })
            {
                if (!open)
                {
                    Assert.True(Record.Exception(() => Controls.Press(button)) is ArgumentException, "step " + step + ": " + button);
                }
            }
            // One table entry may hold several commands, separated by semicolons.
            Game.Type(TutorialByItsTexts[step].Commands.Replace("{planet}", planet).Split(';'));
            Game.Type("wait 1");
        }
        // The space folder built at index 35 sits in empty slot 4. Passing true lets the lookup
        // find it even when it is inactive.
        Assert.Equal(TechnologyType.SpaceFolder, P.SpaceShip.ui.ListEmptySlot[4].GetComponentInChildren<TechnologyItem>(true).Technology.Type);
        // After the last of the 41 entries, CurrentStep reads 42, the tutorial has ended and the
        // player stands at star 1.
        Assert.Equal((42, false, false, 1), (TutorialView.Instance.CurrentStep, P.IsPlayingTutorial, TutorialView.Instance.gameObject.activeSelf, P.CurrentStar.Index));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePauseMenuOpensTheOptionsAndTheDebugPopup()
    {
        QuickGame(true);
        Game.Type("key Escape", "press Options");
        Assert.Contains("[MusicVolume]", Game.Screen);
        Press("Cancel", "Debug");
        Assert.True(View.Instance.PopupDebug.IsVisible);
        Press("Hide");
        // A second Escape closes the pause menu again.
        Game.Type("key Escape", "wait 1");
        Assert.False(MainView.Instance.ui.PausePanel.IsVisible);
    }

    [Fact]
    public void AchievementsScoreAndAnalyticsReachTheirServices()
    {
        QuickGame();
        // The first analytics event is skipped, and the next two must be GameDuration, then
        // StartGame.
        Assert.Equal(new[] { "GameDuration", "StartGame" }, UnityAnalytics.Events.Select(e => e.Key).Skip(1));
        GameplayManager.Instance.NightBeaconGreen = 1;
        Travel("Star1");
        // The night beacon on the first trip reports its achievement at 100.
        Assert.Contains(new KeyValuePair<string, double>("achievement_cut_scene_night_beacon", 100), Social.ReportedProgress);
        GameplayManager.Instance.Parameters.EasyGame = true;
        Game.Type("press Pause", "press GiveUp", "wait 1");
        // In easy mode, giving up stores the score on the easy leaderboard.
        Assert.Equal(PlayerPrefs.GetInt("CurrentScore"), SteamUserStats.GetStoredScore("Best Astronauts (Easy)"));
    }

    [Fact]
    public void TheMusicFollowsTheGameAndTheOptionsSwitchTheSounds()
    {
        Game.Start();
        Assert.Equal("Music/TitleMusic", Audio.Instance.CurrentAudioSource.clip.name);
        QuickGame(true);
        DebugMode.Instance.NextAdventureId = 1;
        SoundReferenceData sound = SoundReference.Instance.SoundData;
        // Every playlist, garden, cinematic and game-over clip gets a length of 600 seconds, so no
        // track ends and moves on during the test's waits.
        foreach (AudioClip clip in Data.Instance.SolarSystems.SelectMany(s => s.Playlist.Musics).Concat(sound.GardenPlaylist.Musics).Concat(new[] { sound.CinematicMusic, sound.GameOverMusic }))
        {
            clip.length = 600;
        }
        Assert.Equal(sound.AmbienceMusic, Audio.Instance.CurrentAudioSource.clip);
        // With this value the trip to Star1 runs adventure 1, and the cut scene with its cinematic
        // music plays on the trip to Star2.
        GameplayManager.Instance.NightBeaconGreen = 2;
        Travel("Star1");
        Press("Leave", "Ok");
        // After the adventure, the music comes from the playlist of the current star's solar
        // system type.
        Assert.Contains(Audio.Instance.CurrentAudioSource.clip, Data.Instance.SolarSystems.Find(s => s.Type == P.CurrentStar.Type).Playlist.Musics);
        Game.Type("press Galaxy", "wait 1");
        Travel("Star2");
        Assert.Equal(sound.CinematicMusic, Audio.Instance.CurrentAudioSource.clip);
        Next(11);
        Assert.Equal(sound.Reward.Reference, SoundReference.Instance.AudioSource.lastOneShotClip);
        Game.Type("press Ok", "wait 2");
        Assert.Equal(sound.AmbienceMusic, Audio.Instance.CurrentAudioSource.clip);

        // Pressing Sound in the options mutes the effects source.
        Game.Type("press Pause", "press Options", "press Sound");
        Assert.True(SoundReference.Instance.AudioSource.mute);
        Game.Type("set SoundVolume 0.5", "press Apply", "press GiveUp", "wait 1");
        Assert.Equal(sound.GameOverMusic, Audio.Instance.CurrentAudioSource.clip);
        Game.Type("press Back");
        // After Apply and Back, the effects source has played the tab sound, is at volume 0.5 and
        // is no longer muted.
        Assert.Equal((sound.Tab.Reference, 0.5f, false), (SoundReference.Instance.AudioSource.lastOneShotClip, SoundReference.Instance.AudioSource.volume, SoundReference.Instance.AudioSource.mute));
    }
}
