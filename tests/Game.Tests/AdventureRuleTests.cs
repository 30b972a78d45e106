/*
 * Exercises the game's rules by calling the model directly instead of going through the screen.
 * Each test starts its own quick game, because every test shares one global game. The tests then
 * call GameplayManager, SaveManager, CemeteryManager, AdventureView and AdventureReader, and read
 * the outcome back from the player through P. The last test reaches AdventureReader's private Read
 * method by reflection. It checks every adventure, log and trip-report entry in each language
 * against the lookups that Understood accepts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules under the adventures and the end of a game: derelicts and the cemetery, costs, last
/// chance and game over, the adventure results, and the text files.
/// </summary>
public class AdventureRuleTests
{
    /// <summary>
    /// An expression-bodied property, so every use reads the player of the game made by the latest
    /// QuickGame.
    /// </summary>
    private static Player P => GameplayManager.Instance.Player;

    /// <summary>
    /// Adds up the tons of every cargo stack of one type, so stacks spread over several slots count
    /// together; the total is 0 when there are none.
    /// </summary>
    private static int Tons(ResourceType type) => P.SpaceShip.GetResources().Where(r => r.Resource.Type == type).Sum(r => r.Tons);

    /// <summary>
    /// Builds a comparable text from the slot index plus either the resource type and tons or the
    /// technology type and working flag. The null-conditional casts leave the other part empty, so
    /// a BrokenSlotItem reduces to its index.
    /// </summary>
    private static string Describe(SlotItem item) => item.IndexSlot + " " + (item as ResourceItem)?.Resource.Type + (item as ResourceItem)?.Tons + (item as TechnologyItem)?.Technology.Type + (item as TechnologyItem)?.IsWorking;

    [Fact]
    public void ADerelictIsWrittenAndReadBackAndTheCemeteryKeepsOneShipAStarUpToTen()
    {
        Game.QuickGame();
        // The out-of-service drill and the broken slot at index 4 make the round trip cover more
        // than sound items.
        P.SpaceShip.GetTechnology(TechnologyType.Drill).SetOutOfService();
        List<SlotItem> items = P.SpaceShip.GetSlotItems();
        items.Add(new BrokenSlotItem { IndexSlot = 4 });
        XmlElement node = new XmlDocument().CreateElement("SpaceShip");
        // The ship is written with fuel 10, oxygen 20 and hull 30. The next assertion shows that
        // the two flags come back as IsUsed true and IsViewed false, and that the ship is not
        // user-generated.
        SaveManager.SaveGameSpaceship(10, 20, 30, SpaceShipType.Arche, true, false, null, items, node);
        AbandonnedSpaceShipInfo ship = SaveManager.LoadAbandonnedSpaceShip(node);
        Assert.Equal((SpaceShipType.Arche, 10, 20, 30, true, false, false), (ship.SpaceShipType, ship.Fuel, ship.Oxygen, ship.Hull, ship.IsUsed, ship.IsViewed, ship.IsUserGenerated));
        Assert.Equal(items.Select(Describe), ship.ListSlotItem.Select(Describe));

        CemeteryManager cemetery = CemeteryManager.Instance;
        // The loop adds thirteen ships for stars 0 to 12, and one more for star 5 follows. The
        // expected list keeps ten entries: the three oldest (0, 1 and 2) are dropped, and star 5
        // moves to the end, replacing its earlier entry.
        for (int star = 0; star <= 12; star++)
        {
            cemetery.AddShipToCemetery(P.SpaceShip, star);
        }
        cemetery.AddShipToCemetery(P.SpaceShip, 5);
        // Reads the order from the StarIdx attributes of the XML stored under the Cemetery key, so
        // the test checks the saved order and not only the in-memory one.
        Assert.Equal("3 4 6 7 8 9 10 11 12 5", string.Join(" ", Regex.Matches(PlayerPrefs.GetString("Cemetery"), "StarIdx=\"(\\d+)\"").Select(m => m.Groups[1].Value)));
        cemetery.LoadCemetery();
        // The ship loaded for star 5 holds one item fewer than items, because items also carries
        // the broken slot added above.
        Assert.Equal(items.Count - 1, cemetery.GetDerivingSpaceShip(5).ListSlotItem.Count);
        // A stored ship stays out of reach until CemeteryGates is on. Even then star 2 has none,
        // since its entry was dropped as one of the oldest.
        Assert.False(cemetery.HasDerivingSpaceShip(5));
        GameplayManager.Instance.Parameters.CemeteryGates = true;
        Assert.True(cemetery.HasDerivingSpaceShip(5) && cemetery.GetDerivingSpaceShip(5).IsUserGenerated && !cemetery.HasDerivingSpaceShip(2));
    }

    [Fact]
    public void CostsFallInEasyModeTheLastChanceComesOnceAndEachEmptyGaugeEndsTheGame()
    {
        Game.QuickGame();
        GameplayManager g = GameplayManager.Instance;
        // Collects the fuel and oxygen cost of a trip to star 10 and the orbit damage, so the
        // normal and easy values can be compared pairwise.
        Func<int[]> costs = () => new[] { g.ComputeFuelConsumptionTravelToStar(10), g.ComputeOxygenConsumptionTravelToStar(10), g.ComputeDamagesOrbitStar() };
        int[] normal = costs();
        g.Parameters.EasyGame = true;
        // Every easy cost must be strictly lower than its normal pair, so a cost that easy mode
        // leaves unchanged fails the test.
        Assert.All(costs().Zip(normal), c => Assert.True(c.First < c.Second));

        List<bool> consumed = new List<bool>();
        // The callback receives false on the first offer and true on the second, and
        // LastChanceUsed ends at 1.
        g.ShowPopupLastChance(consumed.Add);
        g.ShowPopupLastChance(consumed.Add);
        Assert.Equal((false, true, 1), (consumed[0], consumed[1], P.LastChanceUsed));

        // Hull is 0 in every round, so the cases show the order of the checks. Empty fuel and
        // oxygen together report fuel. With fuel at 1, empty oxygen wins over the empty hull. Only
        // with both at 1 does the hull end the game.
        foreach ((int fuel, int oxygen, GameOverType cause, string title) in new[] { (0, 0, GameOverType.OutOfFuel, "Out of fuel"), (1, 0, GameOverType.OutOfOxygen, "Out of oxygen"), (1, 1, GameOverType.OutOfHull, "Hull destroyed") })
        {
            g.SetGaugeValues(fuel, oxygen, 0);
            Assert.True(g.ShowGameOver());
            Assert.Equal((cause, title), (P.GameOver, MainView.Instance.ui.EndOfAdventureTitle.text));
        }
        g.SetGaugeValues(1, 1, 1);
        Assert.False(g.ShowGameOver());
    }

    /// <summary>
    /// Splits each "action key [value]" string into a Result. The value is empty when only two
    /// words are given, and a one-word string would throw at r[1].
    /// </summary>
    private static List<Result> Results(params string[] results)
    {
        return results.Select(r => r.Split(' ')).Select(r => new Result(r[0], r[1], r.Length > 2 ? r[2] : string.Empty)).ToList();
    }

    [Fact]
    public void EachResultActionReachesThePlayerAndDrawsItsBar()
    {
        Game.QuickGame();
        int start = P.CurrentStar.Index;
        GameplayManager.Instance.SetGaugeValues(50, 50, 50);
        // Every gauge starts at 50, so hit fuel 10 leaves fuel at 40 and heal hull 5 raises hull
        // to 55, as asserted next.
        AdventureView.Instance.ShowResultValues(Results("get fe 3", "lose h 2", "hit fuel 10", "heal hull 5", "learn word AMI", "learn ansible", "learn rand",
            "break drill", "forget reactor", "destroy telescope", "warp rand 3"));
        Assert.Equal((15, 13, 7, 40, 55), (Tons(ResourceType.Iron), Tons(ResourceType.Hydrogen), Tons(ResourceType.Silicon), P.Fuel, P.Hull));
        Assert.Equal(LanguageDictionary.Instance.GetWord("AMI") + "!", AlienDictionnary.Instance.TranslateGamePhrase("[AMI]!"));
        // forget reactor must remove InterplanetaryReactor, while the Ansible from learn ansible
        // stays among the seven known technologies.
        Assert.Equal((7, true, false), (P.ListKnownTechnologies.Count, P.ListKnownTechnologies.Contains(TechnologyType.Ansible), P.ListKnownTechnologies.Contains(TechnologyType.InterplanetaryReactor)));
        // break leaves the drill fitted but not working, while destroy removes the telescope, so
        // its lookup gives null.
        Assert.Equal((false, null), (P.SpaceShip.GetTechnology(TechnologyType.Drill).IsWorking, P.SpaceShip.GetTechnology(TechnologyType.Telescope)));
        // warp rand 3 lands one to three star indices away from the starting star.
        Assert.InRange(Math.Abs(P.CurrentStar.Index - start), 1, 3);
        Assert.Equal(12, AdventureView.Instance.ui.PopupResultValuePanel.childCount);

        // Closes the first result popup before the second batch is shown.
        Game.Type("wait 1", "press Ok", "wait 1");
        AdventureView.Instance.ShowResultValues(Results("forget word", "forget all"));
        Assert.Empty(P.ListKnownWords);
        Assert.Empty(P.ListKnownTechnologies);
    }

    /// <summary>
    /// A condition or a result that Player's lookups understand, with the number it needs.
    /// </summary>
    private static bool Understood(string action, string key, string value)
    {
        bool technology = P.GetTechnologyType(key) != TechnologyType.None;
        // Conditions arrive with their key as action and their value as key, as the call below
        // shows, so equipment and resource are condition kinds. The default branch takes the
        // remaining result actions, such as break, forget and destroy, and accepts rand, all, word
        // or a technology name as their key.
        switch (action)
        {
            case "equipment": return technology;
            case "resource": return P.GetResourceType(key) != ResourceType.undef;
            case "get":
            case "lose": return P.GetResourceType(key) != ResourceType.undef && int.TryParse(value, out _);
            case "hit":
            // For hit and heal only the value is checked, as a whole number; their key is never
            // looked up.
            case "heal": return int.TryParse(value, out _);
            case "learn": return key == "word" || key == "rand" || technology;
            case "warp": return true;
            default: return key == "rand" || key == "all" || key == "word" || technology;
        }
    }

    [Fact]
    public void EveryEntryOfEveryTextFileReadsInEachLanguage()
    {
        Game.QuickGame();
        // Read is private, so it is fetched by reflection. It takes the adventure type, the file
        // name, a list holding the single wanted id, and the file's entry count.
        MethodInfo read = typeof(AdventureReader).GetMethod("Read", BindingFlags.NonPublic | BindingFlags.Static);
        foreach (Language language in Enum.GetValues(typeof(Language)))
        {
            // The language is switched before anything is read, so each pass loads that language's
            // text.
            GameplayManager.Instance.Parameters.Language = language;
            Assert.NotEmpty(AdventureReader.ReadRandAdventure().Text);
            foreach ((AdventureType type, string file, int count) in new[] { (AdventureType.Adventure, "adventures", 126), (AdventureType.Log, "log", 100), (AdventureType.TripReport, "tripReport", 51) })
            {
                for (int id = 1; id <= count; id++)
                {
                    Adventure adventure = (Adventure)read.Invoke(null, new object[] { type, file, new List<int> { id }, count });
                    Assert.False(string.IsNullOrEmpty(adventure.Text), language + " " + file + id);
                    foreach (Choice choice in adventure.ListChoices)
                    {
                        // Trip reports may have choices without button text; adventures and logs
                        // may not.
                        Assert.True(type == AdventureType.TripReport || !string.IsNullOrEmpty(choice.ButtonText), file + id);
                        Assert.True(choice.ConditionKey == null || Understood(choice.ConditionKey, choice.ConditionValue, null), file + id);
                        Assert.All(choice.ListResults, r => Assert.True(Understood(r.Action, r.Key, r.Value), file + id + " " + r.Action));
                    }
                }
            }
            // Each cut scene has a public Read method named after it, which takes a zero-based
            // page index. The count is the number of pages that must read non-empty.
            foreach ((string text, int count) in new[] { ("NightBeacon", 10), ("FirstContact", 12), ("QuestBegins", 10), ("Legacy", 15), ("BackHome", 11), ("StarKing", 12), ("SOS", 10), ("NewEarth", 15), ("Tutorial", 42), ("Artifact", 5) })
            {
                for (int i = 0; i < count; i++)
                {
                    Assert.False(string.IsNullOrEmpty((string)typeof(AdventureReader).GetMethod("Read" + text).Invoke(null, new object[] { i })), language + text + i);
                }
            }
        }
    }
}
