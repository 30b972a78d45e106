/*
 * Drives a quick game's ship view with typed commands (press, drag, wait) and reads back
 * Game.Screen lines such as "[Slot1] Iron 20" to check cargo stacking, splitting, jettisoning,
 * maintenance gauges, and building, repairing and pairing technologies. Every test starts with
 * OpenShip, so the numbers rest on the quick game's starting cargo: Hydrogen 15 in Slot0, Iron 12
 * in Slot1 and Silicon 6 in Slot2. An empty Engine.Errors means nothing was logged as an error
 * along the way.
 */
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The ship view's jobs, typed into a quick game's ship view, and the cargo and technology rules
/// they rest on.
/// </summary>
public class ShipTests
{
    /// <summary>
    /// Read fresh on every use, so it follows whatever ship the player holds after a new quick
    /// game.
    /// </summary>
    private static SpaceShip Ship => GameplayManager.Instance.Player.SpaceShip;

    private static void OpenShip()
    {
        // A new quick game on every call, so each test starts from the same cargo and gauges
        // whatever an earlier test changed.
        Game.QuickGame();
        Game.Type("wait 5", "press SpaceShip", "wait 2");
    }

    private static void Drag(string stack, string to)
    {
        // Presses on the stack's item in the given slot, moves the pointer to the target, and
        // releases after a short hover. The final wait leaves time for the item's flight to its
        // slot to finish.
        Game.Type("down " + stack + "/ResourceItem(Clone)", "mouse " + to, "wait 0.3", "up", "wait 2");
    }

    [Fact]
    public void ADraggedStackMovesSwapsMergesUpToTwentyOrFliesBack()
    {
        OpenShip();
        // 12 starting tons plus 16 make 28: Slot1 fills to the stack limit of 20, and the other 8
        // open a new stack in the first free slot, Slot4.
        Ship.AddResource(ResourceType.Iron, 16);
        Assert.Contains("[Slot1] Iron 20\n", Game.Screen);
        Assert.Contains("[Slot4] Iron 8\n", Game.Screen);

        // Iron 8 dropped on Hydrogen 15 swaps the two stacks. Iron 20 dragged into the empty Slot6
        // simply moves and leaves Slot1 empty.
        Drag("Slot4", "Slot0");
        Drag("Slot1", "Slot6");
        Assert.Contains("[Slot0] Iron 8\n", Game.Screen);
        Assert.Contains("[Slot4] Hydrogen 15\n", Game.Screen);
        Assert.Contains("[Slot1]\n", Game.Screen);

        // 20 onto 8: the stack fills to 20 and the rest goes to the first free slot.
        Drag("Slot6", "Slot0");
        Assert.Contains("[Slot0] Iron 20\n", Game.Screen);
        Assert.Contains("[Slot1] Iron 8\n", Game.Screen);
        Assert.Contains("[Slot6]\n", Game.Screen);

        // A module's slot takes no stack.
        Drag("Slot2", "Slot5");
        // The silicon flies back to its own slot unchanged.
        Assert.Contains("[Slot2] Silicon 6\n", Game.Screen);
        Assert.Contains("[Galaxy]\n", Game.Screen);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATapOrTheContextMenuSplitsAStackAndADropOutsideTheShipJettisonsIt()
    {
        OpenShip();
        // A press and release with no movement counts as a tap and opens the split popup, which
        // shows the whole stack of 12.
        Game.Type("down Slot1/ResourceItem(Clone)", "up");
        Assert.Contains("Tons: 12", Game.Screen);
        // Splitting off 5 leaves 7 in Slot1 and puts 5 in the first free slot, Slot4.
        Game.Type("press Split", "set Parts 5", "press Split", "wait 2");
        Assert.Contains("[Slot1] Iron 7\n", Game.Screen);
        Assert.Contains("[Slot4] Iron 5\n", Game.Screen);

        Drag("Slot4", "Slot1");
        Assert.Contains("[Slot1] Iron 12\n", Game.Screen);
        Assert.Contains("[Slot4]\n", Game.Screen);

        // The right press opens the context menu on the Hydrogen 15 stack, and its Split entry
        // leads to the same popup: 4 parts leave 11.
        Game.Type("down Slot0/ResourceItem(Clone) right", "up", "press Split", "wait 0.5", "set Parts 4", "press Split", "wait 2");
        Assert.Contains("[Slot0] Hydrogen 11\n", Game.Screen);
        Assert.Contains("[Slot4] Hydrogen 4\n", Game.Screen);

        // A click outside the context menu closes it, also on frames with no physics step.
        Game.Type("down Slot0/ResourceItem(Clone) right", "up");
        // A fixed step of one second leaves the press and release frames without a physics update.
        // The menu must still close, so it cannot rely on a physics step for this. The usual 0.02
        // is restored right after.
        Time.fixedDeltaTime = 1;
        Game.Type("down Galaxy", "up");
        Time.fixedDeltaTime = 0.02f;
        Game.Type("wait 0.5");
        Assert.False(View.Instance.ContextuelResourceMenu.gameObject.activeSelf);

        // Screen point 1800,900 lies off the ship's slots, so hovering there shows the drop icon
        // on the held stack.
        Game.Type("down Slot4/ResourceItem(Clone)", "mouse 1800 900", "wait 0.3");
        Assert.True(GameplayManager.Instance.SelectedResourceItem.ui.DropIcon.gameObject.activeSelf);
        // Dropping the 4 tons jettisons them: Slot4 empties, and the ship's hydrogen falls from 15
        // to the 11 left in Slot0.
        Game.Type("up", "press Drop", "wait 1");
        Assert.Contains("[Slot4]\n", Game.Screen);
        Assert.Equal(11, Ship.GetResourceCount(ResourceType.Hydrogen));
    }

    /// <summary>
    /// The merge on arrival (a stack sent into a slot holding the same type) leaves the slot
    /// holding the merged stack, so that new tons go onto it.
    /// </summary>
    [Fact]
    public void AStackFlownOntoAnotherMergesAndTheSlotKeepsTheMergedStack()
    {
        OpenShip();
        // Leaves Iron 7 in Slot1 and Iron 5 in Slot4.
        Game.Type("down Slot1/ResourceItem(Clone)", "up", "press Split", "set Parts 5", "press Split", "wait 2");
        ResourceItem five = Ship.ui.ListEmptySlot[4].Item as ResourceItem;
        // Re-parents the 5 onto the iron slot and starts its flight there, as a drag drop would.
        five.ChangeParent(Ship.ui.ListEmptySlot[1]);
        five.MoveToParent();
        Game.Type("wait 2");
        // 7 plus 5 merge to 12, and the 3 new tons land on that same stack: 15, held by a single
        // child object in the slot.
        Ship.AddResource(ResourceType.Iron, 3);

        Assert.Equal(1, Ship.ui.ListEmptySlot[1].transform.childCount);
        Assert.Contains("[Slot1] Iron 15\n", Game.Screen);
    }

    [Fact]
    public void AStackOnAMaintenanceSlotFillsItsGaugeTonByTonUpTo100()
    {
        OpenShip();
        // Fuel goes to 94 and hull to 95. What the second argument does is not checked here.
        GameplayManager.Instance.ChangeFuel(-6, false);
        GameplayManager.Instance.ChangeHull(-5, false);

        Drag("Slot0", "MaintenanceFuel");
        Game.Type("wait 2");
        // The right-click menu's UseForHull sends the iron to the hull gauge, while the hydrogen
        // was dragged onto the fuel slot.
        Game.Type("down Slot1/ResourceItem(Clone) right", "up", "press UseForHull");
        AudioSource sound = SoundReference.Instance.AudioSource;
        // While tons are being used, a looping sound plays with the hull clip. Once the gauges are
        // full the loop stops.
        Assert.True(sound.loop);
        Assert.Same(SoundReference.Instance.SoundData.Hull.Reference, sound.clip);
        Game.Type("wait 5");
        Assert.False(sound.loop);

        // Hydrogen gives 2 fuel a ton, iron 2 hull a ton: 95, 97, 99, then 100.
        Assert.Equal(100, GameplayManager.Instance.Player.Fuel);
        Assert.Equal(100, GameplayManager.Instance.Player.Hull);
        // Fuel needs three tons of hydrogen (94 to 96, 98, 100), so 15 drops to 12. Hull needs
        // three tons of iron (95 to 97, 99, then capped at 100), so 12 drops to 9.
        Assert.Contains("[Slot0] Hydrogen 12\n", Game.Screen);
        Assert.Contains("[Slot1] Iron 9\n", Game.Screen);
    }

    [Fact]
    public void GaugesStayWithin0And100()
    {
        OpenShip();
        // Fuel is clamped at 100 and oxygen at 0. The three-argument ChangeHull takes 30 off a
        // full hull.
        GameplayManager.Instance.ChangeFuel(50, true);
        GameplayManager.Instance.ChangeOxygen(-150, true);
        GameplayManager.Instance.ChangeHull(-30, 30, false);

        Assert.Equal(100, GameplayManager.Instance.Player.Fuel);
        Assert.Equal(0, GameplayManager.Instance.Player.Oxygen);
        Assert.Equal(70, GameplayManager.Instance.Player.Hull);
    }

    [Fact]
    public void ATechnologyBuiltFromTheCargoNextToItsPartnerSharesASynergy()
    {
        OpenShip();
        // The quick game's starting range, before any synergy.
        Assert.Equal(128, GameplayManager.Instance.Player.SpaceFolderRange);
        // Pressing an empty slot opens the technology popup, where the Drill build button shows as
        // off.
        Game.Type("press Slot6");
        Assert.Contains("[Drill/Build] (off)\n", Game.Screen);
        // Calling Build directly for the disabled Drill still builds nothing, so the check is not
        // only in the button.
        View.Instance.PopupTechnology.Build(TechnologyType.Drill);
        Assert.Null(Ship.ui.ListEmptySlot[6].Item);

        // The reactor built in Slot6 sits next to the SpaceFolder in Slot7, and both show the
        // synergy. It costs 3 iron (12 to 9) and 3 hydrogen (15 to 12), and the synergy raises the
        // range from 128 to 160.
        Game.Type("press InterplanetaryReactor/Build");
        Assert.Contains("[Slot6] InterplanetaryReactor (synergy)\n", Game.Screen);
        Assert.Contains("[Slot7] SpaceFolder (synergy)\n", Game.Screen);
        Assert.Contains("[Slot1] Iron 9\n", Game.Screen);
        Assert.Contains("[Slot0] Hydrogen 12\n", Game.Screen);
        Assert.Equal(160, GameplayManager.Instance.Player.SpaceFolderRange);
        // The bonus is the product of these four factors, checked to four decimal places.
        Assert.Equal(0.95f * 0.9f * 0.9f * 0.95f, Ship.BonusPower, 4);
        // Power 2 with these bonuses lights four segments instead of three.
        Transform power = View.Instance.SpaceShipView.ui.Specs.transform.Find("Power");
        // The child at index 4 of the Power spec is its fifth child and takes the warning colour.
        Assert.Equal(RenderingReference.Instance.RenderingData.ColorWarning, power.GetChild(4).GetComponent<Image>().color);

        // A broken partner counts for nothing.
        Ship.GetTechnology(TechnologyType.SpaceFolder).SetOutOfService();
        Assert.Contains("[Slot6] InterplanetaryReactor\n", Game.Screen);
        Assert.Equal(0, GameplayManager.Instance.Player.SpaceFolderRange);
    }

    [Fact]
    public void ABrokenTechnologyIsRepairedWithItsCostsOrOneOmegaOrDismantledAndABrokenSlotWithIron()
    {
        OpenShip();
        Ship.GetTechnology(TechnologyType.Telescope).SetOutOfService();
        Ship.GetTechnology(TechnologyType.Drill).SetOutOfService();
        Ship.AddResource(ResourceType.Omega, 1);
        Assert.Contains("[Slot8] Telescope (broken)\n", Game.Screen);

        // Repair pays the telescope's costs, 1 silicon (6 to 5), after the Ok confirm. RepairOmega
        // pays with the single Omega given above.
        Game.Type("press Slot8", "press Repair", "press Ok", "wait 1");
        Game.Type("press Slot10", "press RepairOmega", "press Ok", "wait 1");
        Assert.Contains("[Slot8] Telescope\n", Game.Screen);
        Assert.Contains("[Slot10] Drill\n", Game.Screen);
        Assert.Equal(5, Ship.GetResourceCount(ResourceType.Silicon));
        Assert.Equal(0, Ship.GetResourceCount(ResourceType.Omega));
        Assert.Equal(12, Ship.GetResourceCount(ResourceType.Iron));

        // Dismantling the technology in Slot11 empties the slot and gives 1 iron back (12 to 13).
        Game.Type("press Slot11", "press Dismantle", "wait 1");
        Assert.Contains("[Slot11]\n", Game.Screen);
        Assert.Equal(13, Ship.GetResourceCount(ResourceType.Iron));

        // A broken slot, as a derelict or a saved game brings it.
        Transform broken = Object.Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference) as Transform;
        // Init puts the broken slot item into Slot6. Repairing it costs 1 iron (13 to 12) and
        // leaves a plain empty slot.
        broken.GetComponent<BrokenSlotItem>().Init(Ship.ui.ListEmptySlot[6]);
        Assert.Contains("[Slot6] (broken slot)\n", Game.Screen);
        Game.Type("press Slot6", "press Repair", "wait 1");
        Assert.Contains("[Slot6]\n", Game.Screen);
        Assert.Equal(12, Ship.GetResourceCount(ResourceType.Iron));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheWarningShowsWhileATechnologyIsBrokenAndAGameOverShowsTheScoreInTheShipView()
    {
        OpenShip();
        TechnologyItem telescope = Ship.GetTechnology(TechnologyType.Telescope);
        telescope.SetOutOfService();
        // Tied to the technology's state: the icon comes with SetOutOfService and goes again with
        // SetWorking.
        Assert.Contains("WarningIcon: !\n", Game.Screen);
        telescope.SetWorking();
        Assert.DoesNotContain("WarningIcon", Game.Screen);

        // Giving up from the pause menu ends the game. The ship view then shows the score and
        // title, hides the maintenance slots, and no longer opens the technology popup.
        Game.Type("press Pause", "press GiveUp", "wait 2");
        Assert.Contains("Score: Score: 0\n", Game.Screen);
        Assert.Contains("ScoreTitle: " + GameplayManager.Instance.GetTitleScore() + "\n", Game.Screen);
        Assert.DoesNotContain("[MaintenanceFuel]", Game.Screen);
        Game.Type("press Slot6");
        Assert.False(View.Instance.PopupTechnology.IsVisible);
    }
}
