/*
 * Runs the landing screen for a garden planet. LoadView rolls the planet's alien setup once and
 * stores it on PlanetInfo, and Show either grants oxygen or opens the yellow ending. The landing
 * buttons lead to drilling, take-off or an alien encounter. The encounter is a chain of UI
 * handlers and Animator clips: ShowDiplomacy asks a question, Approve or Disapprove records the
 * answer, ResolveDiplomacy offers a trade or ends hostile, SelectResource and GiveResource pick
 * and judge the offer, and a Reward method turns the outcome into results. The steps share state
 * through _planetInfo, _isAproving, _listResourcePlayer, _selectedResourceIndex and
 * ResourceWantedByAlien.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;

public class GardenView : MonoBehaviour
{
  /// <summary>
  /// Serialized so these scene references can be assigned in the Unity Inspector; the view reads
  /// them directly.
  /// </summary>
  [Serializable]
  public class UI
  {
    public Popup PopupGainOxygen;
    public Popup PopupTakeOff;

    public Text FuelText;
    public Text OxygenText;
    public Panel PanelButtons;

    public Image AlienPortrait;
    public Text AlienRaceName;
    public Transform PlayerPortrait;
    public Transform PlayerDialogues;

    public Transform AlienAfraidDialogue;

    public Transform DiplomacyDialogue;
    public Transform DiplomacyFailedDialogue;

    public Transform NothingToTradeDialogue;
    public Transform GiveResourceDialogue;

    public Transform TradeSuccessDialogue;
    public Transform TradeFailedDialogue;

    public Animator Animator;

    /// <summary>
    /// Needs at least twelve entries, because SelectResource walks indexes 0 to 11.
    /// ResolveDiplomacy fills them from index 0 in the order of _listResourcePlayer.
    /// </summary>
    public Image[] ResourceIcons;

    public RectTransform DrillButon;
    public RectTransform TakeOffButton;
    public RectTransform EncounterLifeButton;

    public Transform AlienDialogue;
    public Text AlienText;
  }

  /// <summary>
  /// Outcome of an encounter, chosen by the Reward methods and turned by Rewards into a result
  /// list.
  /// </summary>
  public enum AlienRelationShip
  {
    Afraid,
    GetOmegA,
    LearnTech,
    Hostile,
    TradeFailed,
    TradeCancelled
  }

  /// <summary>
  /// Set on the first LoadView after landing and cleared only by TakeOff. A later LoadView before
  /// take-off skips the cost display, the alien rolls and Show with its oxygen gain.
  /// </summary>
  private bool _wasShowing;

  private PlanetInfo _planetInfo;

  /// <summary>
  /// The player's last answer, set by Approve or Disapprove and compared in ResolveDiplomacy.
  /// </summary>
  private bool _isAproving;
  /// <summary>
  /// Resources the player holds among those on offer, in the same order as the visible icons, so an
  /// icon index is also an index here.
  /// </summary>
  private List<ResourceType> _listResourcePlayer = new List<ResourceType>();
  /// <summary>
  /// Index into _listResourcePlayer of the white icon, or -1 when none is selected.
  /// </summary>
  private int _selectedResourceIndex = -1;

  /// <summary>
  /// Filled by GiveResource and consumed by EndPlayerDialogueShow, which swaps the two.
  /// </summary>
  private Transform _dialogueToHide;
  private Transform _dialogueToShow;

  /// <summary>
  /// Resolved from _planetInfo.ResourceTypeWantedByAlien in ResolveDiplomacy, then read again by
  /// GiveResource and Rewards.
  /// </summary>
  public Resource ResourceWantedByAlien;

  /// <summary>
  /// Shared Word entry whose Alien field Show rewrites with the current race's name before any
  /// phrase is translated.
  /// </summary>
  private Word _raceNameWord;

  /// <summary>
  /// Landscape instance created by ChangeBackgroundState(true) and destroyed by
  /// ChangeBackgroundState(false).
  /// </summary>
  private Transform _landScape;

  private Vector2[] _buttonPositions = new Vector2[3];

  public UI ui;

  /// <summary>
  /// Bracketed tokens are turned into display text by AlienDictionnary.TranslateGamePhrase.
  /// ShowDiplomacy picks one intro at random.
  /// </summary>
  string[] intros = new string[] {
    "[NOUS] [PEUPLE] [raceName].\n[NOUS] [DONNER] [AMOUR] [TOI].",
    "[PEUPLE] [raceName] [VOULOIR] [VIE] [TOI].\n[VIE] [DONNER] [TOI] [NOUS].",
    "[NOUS] [PEUR] [JA].\n[NOUS] [PEUR] [DIEU] [MORT].\n[NOUS] [PEUPLE] [raceName].",
    "[ETOILE] [DONNER] [VIE] [NOUS] [PEUPLE] [raceName].\n[ETOILE] [DONNER] [VIE] [TOI].",
    "[NOUS] [PEUPLE] [raceName] [BON].\n[raceName] [AMOUR] [ETOILE] [AMOUR] [VIE].",
    "[raceName] [VOULOIR] [VIE].\n[raceName] [VOULOIR] [AMOUR].\n[raceName] [TECHNOLOGIE].\n[NOUS] [raceName].",
    "[NOUS] [raceName] [PEUR] [PEUPLE] [MORT].\n[NOUS] [raceName] [AMOUR] [VIE] [AMOUR].\n[NOUS] [AMOUR] [PEUR] [TOI].",
    "[PEUPLE] [raceName] [AMI] [TECHNOLOGIE].\n[NOUS] [raceName].\n[PEUPLE] [MORT] [MAL] [JA] [MAL].",
    "[PEUPLE] [raceName] [AMI] [ETOILE] [fe].\n[NOUS] [AMI] [TOI].",
    "[raceName] [AMOUR] [PEUR] [TOI].\n[NOUS] [raceName]."
  };

  /// <summary>
  /// Appended after an intro when IsAlienApproving is 0; the negatives list is used otherwise.
  /// </summary>
  string[] afffirmatives = new string[] {
    "[TOI] [AMI] ?",
    "[TOI] [AMOUR] [PEUPLE] [raceName] ?",
    "[TOI] [ETOILE] [fe] [BON] ?",
    "[TOI] [VOULOIR] [AMI] [raceName] ?",
    "[TOI] [VOULOIR] [VIE] ?"
  };

  string[] negatives = new string[] {
    "[TOI] [AMOUR] [JA] ?",
    "[TOI] [AMI] [PEUPLE] [MORT] ?",
    "[TOI] [VOULOIR] [MORT] [raceName] ?",
    "[TOI] [MAL] [TOI] [MORT] ?",
    "[TOI] [AMOUR] [MAL] [raceName] ?"
  };

  /// <summary>
  /// ResolveDiplomacy indexes this by DiplomacyType minus one, so the values 1 to 3 drawn in
  /// LoadView map to indexes 0 to 2. ShowDiplomacy uses index 2 directly for an afraid alien. The
  /// text wantRes is replaced by the wanted resource's abbreviation before translation.
  /// </summary>
  string[] diplomacyTypes = new string[] {
    "[MOI] [PEUPLE] [raceName].\n[MOI] [PEUPLE] [BON].\n[MOI] [VOULOIR] [wantRes].\n[MOI] [DONNER] [omega].",
    "[MOI] [PEUPLE] [raceName].\n[MOI] [PEUPLE] [BON].\n[MOI] [VOULOIR] [wantRes].\n[MOI] [DONNER] [TECHNOLOGIE].",
    "[MOI] [PEUPLE] [raceName].\n[PEUPLE] [raceName] [PEUR] [DIEU].\n[PEUPLE] [raceName] [PEUR] [TOI].\n[TOI] [DIEU].\n[PEUPLE] [raceName] [DONNER] [omega]."
  };

  /// <summary>
  /// One entry is drawn at random when the player's answer does not match the alien's stance.
  /// </summary>
  string[] hostiles = new string[]
  {
    "[MOI] [PEUR] [PEUR] [TOI].",
    "[TOI] [DONNER] [PEUR] [MOI].",
    "[TOI] [VOULOIR] [MAL].\n[PEUR] [PEUR].",
    "[TOI] [VOULOIR] [MORT] [AMI] [raceName].",
    "[TOI] [AMI] [MORT].\n[raceName] [PEUR] [TOI].",
    "[TOI] [ETOILE] [fe] [MAL].\n[MOI] [PEUR] [PEUR].",
    "[TOI] [DONNER] [MORT].\n[TOI] [DONNER] [PEUR].",
    "[TOI] [TECHNOLOGIE] [MORT].\n[MOI] [PEUR].",
    "[TOI] [AMI] [MORT] [AMI] [MAL].\n[MOI] [PEUPLE] [PEUR].",
    "[TOI] [JA].\n[TOI] [AMOUR] [MORT]."
  };

  /// <summary>
  /// Shown by EndPlayerDialogueShow after every trade, whether it succeeded or failed.
  /// </summary>
  string tradingEnded = "[MOI] [PEUPLE] [raceName].\n[MOI] [PEUPLE] [BON].\n[MOI] [AMOUR] [TOI].";

  void Awake()
  {
    _buttonPositions[0] = ui.DrillButon.anchoredPosition;
    _buttonPositions[1] = ui.TakeOffButton.anchoredPosition;
    _buttonPositions[2] = ui.EncounterLifeButton.anchoredPosition;

    _raceNameWord = Data.Instance.Words.Find(w => w.Human == "raceName");
  }

  void LoadView()
  {
    // Assumes the selected object is a PlanetInfo; the cast throws otherwise.
    _planetInfo = (PlanetInfo)GameplayManager.Instance.Player.SelectedSpatialObjectInfo;

    // Runs on every load so the encounter button follows CanEncounterLife, which drilling and
    // rewards change.
    RefreshButtonsPosition();

    ui.PanelButtons.Show();
    ChangeBackgroundState(true);

    // Tints the small ship with the surface color of this planet's rendering; UnloadView resets it
    // to white.
    if (View.Instance.CurrentMiniSpaceShip != null)
    {
      var rendering = PlanetTexture.Instance.GetRendering(PlanetType.Garden, _planetInfo.IndexRendering);
      View.Instance.CurrentMiniSpaceShip.color = rendering.Surfaces[_planetInfo.IndexBackground].ColorStarShip;
    }

    if (_wasShowing)
    {
      return;
    }

    _wasShowing = true;
    // Shows the cost of leaving. TakeOff recomputes the same values when the player actually
    // leaves.
    int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionLeaveGarden();
    int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionLeaveGarden();    
    ui.FuelText.text = consumptionFuel.ToString();
    ui.OxygenText.text = consumptionOxygen.ToString();

    // Set Alien Data.
    if (_planetInfo.DiplomacyType == AlienDiplomacyType.Undefined)
    {
      // Undefined marks a planet not rolled yet. The roll is stored on PlanetInfo, so later visits
      // keep the same type.
      _planetInfo.DiplomacyType = (AlienDiplomacyType)Dice.Range(1, 4);

      // If the last diplo type is GiveTech and player knows every tech pick another type.
      if (_planetInfo.DiplomacyType == AlienDiplomacyType.GiveTech && GameplayManager.Instance.Player.ListKnownTechnologies.Count == Data.Instance.Technologies.Count)
        _planetInfo.DiplomacyType = AlienDiplomacyType.GiveOmega;
    }

    // -1 means no race has been chosen. A race index is drawn over Data.Instance.AlienRaces and
    // kept on the planet.
    if (_planetInfo.AlienId == -1)
      _planetInfo.AlienId = Dice.Range(0, Data.Instance.AlienRaces.Count);

    // Stored as an int with -1 for unset. The value 0 makes the alien ask an affirmative question
    // and ResolveDiplomacy expect approval; any other value expects disapproval.
    if (_planetInfo.IsAlienApproving == -1)
      _planetInfo.IsAlienApproving = Dice.Range(0, 2);

    Show();
  }

  public void UnloadView()
  {
    ChangeBackgroundState(false);

    if (View.Instance.CurrentMiniSpaceShip != null)
      View.Instance.CurrentMiniSpaceShip.color = Color.white;
  }

  /// <summary>
  /// Picks the surface from the Garden rendering by IndexRendering and IndexBackground, the same
  /// pair LoadView uses for the ship tint. Both directions are skipped when the previous view is
  /// ResourceFoundView, so the landscape made on landing stays through that view.
  /// </summary>
  private void ChangeBackgroundState(bool isVisible)
  {
    // Do not change if it's the ResourceFoundView.
    if (View.Instance.PreviousView == View.Instance.ResourceFoundView)
      return;

    if (isVisible)
    {
      var rendering = PlanetTexture.Instance.GetRendering(PlanetType.Garden, _planetInfo.IndexRendering);
      _landScape = Instantiate(rendering.Surfaces[_planetInfo.IndexBackground].BackgroundPrefab.Reference) as Transform;
      _landScape.SetParent(View.Instance.Landscapes, false);
    }
    else
    {
      _landScape.gameObject.SetActive(false);
      Destroy(_landScape.gameObject);
    }
  }

  /// <summary>
  /// Shows the encounter button exactly when CanEncounterLife is true.
  /// </summary>
  private void RefreshButtonsPosition()
  {
    if (_planetInfo.CanEncounterLife)
    {
      ui.EncounterLifeButton.gameObject.SetActive(true);
    }
    else
    {
      ui.EncounterLifeButton.gameObject.SetActive(false);
    }
  }

  void Show()
  {
    // Once the game is over nothing is set up, not even the alien portrait.
    if (GameplayManager.Instance.Player.GameOver != GameOverType.None)
      return;

    // The portrait and race name are filled here, but the portrait stays hidden until
    // ShowDiplomacy.
    ui.AlienPortrait.sprite = Data.Instance.AlienRaces[_planetInfo.AlienId].Portrait.Reference;
    ui.AlienRaceName.text = Data.Instance.AlienRaces[_planetInfo.AlienId].RaceName;
    _raceNameWord.Alien = Data.Instance.AlienRaces[_planetInfo.AlienId].RaceName;

    HideDialogue(ui.AlienPortrait.transform);
    HideDialogue(ui.PlayerPortrait);

    // At the yellow objective's star, carrying the Human resource opens the yellow ending view
    // instead of the normal landing reward.
    if (GameplayManager.Instance.Player.CurrentStar.Index == GameplayManager.Instance.PositionYellowObjective &&
        GameplayManager.Instance.Player.HasResource(ResourceType.Human))
    {
      View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabYellowEnding.Reference, true);
    }
    else
    {
      ui.PopupGainOxygen.Show();
      // Passes 100 to ChangeOxygen alongside the popup, once per landing because of the
      // _wasShowing guard in LoadView.
      GameplayManager.Instance.ChangeOxygen(100, true);

      // Packs the star index and the object index into one number; star 7 and object 3 give 703.
      // The garden music is queued only when this garden differs from the last one visited. The
      // ids stay distinct while object indexes are below 100.
      int idGarden = GameplayManager.Instance.Player.CurrentStar.Index * 100 + GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Index;
      if (GameplayManager.Instance.LastGardenVisited != idGarden)
      {
        SoundReference.Instance.NextMusicType = SoundReference.MusicType.Garden;
        GameplayManager.Instance.LastGardenVisited = idGarden;
      }
    }
  }

  /// <summary>
  /// Opens the conversation: hides the landing buttons, shows both portraits and dialogue areas,
  /// fills the alien's line, then records the race as discovered and requests achievement tiers.
  /// </summary>
  public void ShowDiplomacy()
  {
    SoundReference.Instance.PlayAlienDialogue();

    ui.Animator.Play("GardenPlanet_DialogueShow");

    View.Instance.MainView.HideButtons();
    ui.PanelButtons.Hide();

    ShowDialogue(ui.AlienPortrait.transform);
    ShowDialogue(ui.PlayerPortrait);
    ShowDialogue(ui.AlienDialogue);
    ShowDialogue(ui.PlayerDialogues);

    // An afraid alien asks no question and uses the fixed third diplomacy phrase with its own
    // answer dialogue.
    if (_planetInfo.DiplomacyType == AlienDiplomacyType.Afraid)
    {
      string phrase = diplomacyTypes[2];
      ui.AlienText.text = AlienDictionnary.Instance.TranslateGamePhrase(phrase);
      ShowDialogue(ui.AlienAfraidDialogue);
    }
    else
    {
      // Otherwise a random intro is followed on a new line by a random question. Which list
      // supplies the question follows IsAlienApproving, so the right answer is fixed before the
      // player reads it.
      string phrase = intros[Dice.Range(0, intros.Length)];
      if (_planetInfo.IsAlienApproving == 0)
        phrase += System.Environment.NewLine + afffirmatives[Dice.Range(0, afffirmatives.Length)];
      else
        phrase += System.Environment.NewLine + negatives[Dice.Range(0, afffirmatives.Length)];


      ui.AlienText.text = AlienDictionnary.Instance.TranslateGamePhrase(phrase);
      ShowDialogue(ui.DiplomacyDialogue);
    }

    // Add Race Id to races discovered if required.
    if (!GameplayManager.Instance.Player.AlienRacesIdDiscovered.Contains(_planetInfo.AlienId))
      GameplayManager.Instance.Player.AlienRacesIdDiscovered.Add(_planetInfo.AlienId);

    // Increment achievement progression.
    if (GameplayManager.Instance.Player.AlienRacesIdDiscovered.Count == 1)
      AchievementManager.Instance.UnlockAchievement(AchievementType.MeetFirstAlien);
    // These tiers use >=, so each reached tier is requested again at every later encounter. The
    // first-alien tier uses == and is requested only while exactly one race is known.
    if (GameplayManager.Instance.Player.AlienRacesIdDiscovered.Count >= 5)
      AchievementManager.Instance.UnlockAchievement(AchievementType.Meet5Aliens);
    if (GameplayManager.Instance.Player.AlienRacesIdDiscovered.Count >= 10)
      AchievementManager.Instance.UnlockAchievement(AchievementType.Meet10Aliens);
    if (GameplayManager.Instance.Player.AlienRacesIdDiscovered.Count >= 15)
      AchievementManager.Instance.UnlockAchievement(AchievementType.Meet15Aliens);
    if (GameplayManager.Instance.Player.AlienRacesIdDiscovered.Count >= 20)
      AchievementManager.Instance.UnlockAchievement(AchievementType.Meet20Aliens);
  }

  public void Approve()
  {
    // Only records the answer and restarts the dialogue animation; ResolveDiplomacy compares it
    // later.
    _isAproving = true;
    ui.Animator.Play("GardenPlanet_DialogueReload");
  }

  public void Disapprove()
  {
    _isAproving = false;
    ui.Animator.Play("GardenPlanet_DialogueReload");
  }

  /// <summary>
  /// Judges the recorded answer. A match offers a trade with icons for the resources the player can
  /// give; a mismatch shows a random hostile line.
  /// </summary>
  public void ResolveDiplomacy()
  {
    HideDialogue(ui.DiplomacyDialogue);
    // Succeeds when the player approved an affirmative question or disapproved a negative one. For
    // example, IsAlienApproving 1 with Disapprove compares false with false and succeeds.
    if (_isAproving == (_planetInfo.IsAlienApproving == 0))
    {
      // Order matters: the wanted resource and the icons are taken from the front of this list, so
      // the earlier entries appear from the first stars on.
      List<ResourceType> resourceTypes = new List<ResourceType>();
      resourceTypes.Add(ResourceType.Iron);
      resourceTypes.Add(ResourceType.Hydrogen);
      resourceTypes.Add(ResourceType.Hafnium);
      resourceTypes.Add(ResourceType.Thorium);
      resourceTypes.Add(ResourceType.Tungsten);
      resourceTypes.Add(ResourceType.Platinum);
      resourceTypes.Add(ResourceType.Silicon);
      resourceTypes.Add(ResourceType.Copper);
      resourceTypes.Add(ResourceType.Carbon);
      resourceTypes.Add(ResourceType.Gold);
      resourceTypes.Add(ResourceType.Helium);
      resourceTypes.Add(ResourceType.Cobalt);

      int countRes = 0;
      var visitedStars = GameplayManager.Instance.Player.CountVisitedStars;
      // The pool grows with visited stars: 0 to 3 give 1, 4 to 9 give 2, 10 to 18 give 3, 19 to 36
      // give 4, 37 to 60 give 5, and 61 or more open all twelve.
      if (visitedStars < 4)
        countRes = 1;
      else if (visitedStars < 10)
        countRes = 2;
      else if (visitedStars < 19)
        countRes = 3;
      else if (visitedStars < 37)
        countRes = 4;
      else if (visitedStars < 61)
        countRes = 5;
      else
        countRes = resourceTypes.Count;

      // Rolled once with Dice.Range(0, countRes) and stored on the planet, so a later visit keeps
      // this type even after the pool has grown.
      if (_planetInfo.ResourceTypeWantedByAlien == ResourceType.undef)
        _planetInfo.ResourceTypeWantedByAlien = resourceTypes[Dice.Range(0, countRes)];

      ResourceWantedByAlien = Data.Instance.Resources.Find(r => r.Type == _planetInfo.ResourceTypeWantedByAlien);

      // Rebuilt on each call. Icons for the first countRes types are hidden, and each of those
      // types the ship holds at least one of fills the next free icon. With countRes 3 and only
      // Hydrogen aboard, icons 1 and 2 end hidden and icon 0 shows Hydrogen.
      _listResourcePlayer = new List<ResourceType>();
      for (int i = 0; i < countRes; i++)
      {
        var currentRes = resourceTypes[i];
        ui.ResourceIcons[i].gameObject.SetActive(false);

        if (GameplayManager.Instance.Player.SpaceShip.HasResourceQuantity(currentRes, 1))
        {
          var res = Data.Instance.Resources.Find(r => r.Type == currentRes);
          ui.ResourceIcons[_listResourcePlayer.Count].gameObject.SetActive(true);
          ui.ResourceIcons[_listResourcePlayer.Count].sprite = res.IconBuild;
          _listResourcePlayer.Add(currentRes);
        }
      }

      string phrase = diplomacyTypes[(int)_planetInfo.DiplomacyType - 1];
      phrase = phrase.Replace("wantRes", ResourceWantedByAlien.abbreviation);

      ui.AlienText.text = AlienDictionnary.Instance.TranslateGamePhrase(phrase);

      // With nothing to offer, NothingToTradeDialogue replaces the trade dialogue and no resource
      // is selected.
      if (_listResourcePlayer.Count == 0)
      {
        ShowDialogue(ui.NothingToTradeDialogue);
      }
      else
      {
        // Preselects the first owned resource. Icon 0 is grayed first, since a white one would be
        // toggled off.
        ui.ResourceIcons[0].color = Color.gray;
        SelectResource(0);
        ShowDialogue(ui.GiveResourceDialogue);
      }
    }
    else
    {
      ui.AlienText.text = AlienDictionnary.Instance.TranslateGamePhrase(hostiles[Dice.Range(0, hostiles.Length)]);
      ShowDialogue(ui.DiplomacyFailedDialogue);
    }
  }

  /// <summary>
  /// Toggles the clicked icon: a white one turns gray and clears the selection to -1, any other
  /// turns white and becomes the selection. All other indexes up to 11 are grayed, so at most one
  /// icon is white.
  /// </summary>
  public void SelectResource(int index)
  {
    if (ui.ResourceIcons[index].color == Color.white)
    {
      ui.ResourceIcons[index].color = Color.gray;
      _selectedResourceIndex = -1;
    }
    else
    {
      ui.ResourceIcons[index].color = Color.white;
      _selectedResourceIndex = index;
    }

    for (int i = 0; i < 12; i++)
    {
      if (i != index)
        ui.ResourceIcons[i].color = Color.gray;
    }
  }

  public void GiveResource()
  {
    // -1 also results when the player toggled the preselected icon off.
    if (_selectedResourceIndex == -1)
    {
      View.Instance.ShowPopup("noResourceSelected", null, TextAnchor.UpperCenter);
      return;
    }
    _dialogueToHide = ui.GiveResourceDialogue;

    // Only the type is compared, so the trade succeeds exactly when the selected icon holds
    // ResourceWantedByAlien.
    if (_listResourcePlayer[_selectedResourceIndex] == ResourceWantedByAlien.Type)
      _dialogueToShow = ui.TradeSuccessDialogue;
    else
      _dialogueToShow = ui.TradeFailedDialogue;

    // The dialogues are swapped in EndPlayerDialogueShow, an event of this
    // animation, so the swap happens in step with it.
    ui.Animator.Play("GardenPlanet_PlayerDialogueShow");
  }

  /// <summary>
  /// Hides the give-resource dialogue and shows the success or failure dialogue chosen by
  /// GiveResource, then replaces the alien's line with tradingEnded.
  /// </summary>
  public void EndPlayerDialogueShow()
  {
    HideDialogue(_dialogueToHide);
    ShowDialogue(_dialogueToShow);

    ui.AlienText.text = AlienDictionnary.Instance.TranslateGamePhrase(tradingEnded);
  }

  /// <summary>
  /// Only starts the hide animation; the dialogue objects stay active until they are deactivated.
  /// </summary>
  public void HideDialogues()
  {
    ui.Animator.Play("GardenPlanet_DialogueHide");
  }

  /// <summary>
  /// Deactivates every dialogue object, then restores the landing buttons and the spaceship button.
  /// </summary>
  private void EndHideDialogues()
  {
    HideDialogue(ui.AlienPortrait.transform);
    HideDialogue(ui.PlayerPortrait);
    HideDialogue(ui.AlienDialogue);
    HideDialogue(ui.PlayerDialogues);
    HideDialogue(ui.AlienAfraidDialogue);
    HideDialogue(ui.DiplomacyDialogue);
    HideDialogue(ui.DiplomacyFailedDialogue);
    HideDialogue(ui.NothingToTradeDialogue);
    HideDialogue(ui.GiveResourceDialogue);
    HideDialogue(ui.TradeSuccessDialogue);
    HideDialogue(ui.TradeFailedDialogue);

    ui.PanelButtons.Show();
    View.Instance.MainView.ChangeSpaceShipButtonVisibility(true);
  }

  private void ShowDialogue(Transform dialogue)
  {
    dialogue.gameObject.SetActive(true);
  }

  private void HideDialogue(Transform dialogue)
  {
    dialogue.gameObject.SetActive(false);
  }

  public void ShowPopupDrill()
  {
    View.Instance.DrillView.ShowPopupDrill(ui.PanelButtons);
    // Drilling ends the chance to meet this planet's life; the next RefreshButtonsPosition hides
    // the encounter button.
    _planetInfo.CanEncounterLife = false;
    AchievementManager.Instance.UnlockAchievement(AchievementType.DrillGarden);
  }

  public void TakeOff()
  {
    // Cleared so the next LoadView after this take-off runs the full landing setup again.
    _wasShowing = false;

    int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionLeaveGarden();
    int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionLeaveGarden();

    ui.PopupTakeOff.Hide();

    // If either cost exceeds the current stock, ShowPopupLastChance receives ApplyTakeOff as its
    // callback. Otherwise take-off goes ahead and pays.
    if (consumptionFuel > GameplayManager.Instance.Player.Fuel ||
        consumptionOxygen > GameplayManager.Instance.Player.Oxygen)
    {
      GameplayManager.Instance.ShowPopupLastChance(ApplyTakeOff);
    }
    else
    {
      ApplyTakeOff(true);
    }
  }

  /// <summary>
  /// Pays fuel and oxygen only when consumeResources is true, recomputing the costs instead of
  /// reusing TakeOff's values. It then restores the buttons and calls ChooseOrbitSpatialObject.
  /// </summary>
  private void ApplyTakeOff(bool consumeResources)
  {
    if (consumeResources)
    {
      int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionLeaveGarden();
      int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionLeaveGarden();
      GameplayManager.Instance.ChangeFuel(-consumptionFuel, true);
      GameplayManager.Instance.ChangeOxygen(-consumptionOxygen, true);
    }

    ui.PanelButtons.Show();

    SolarSystemView.Instance.ChooseOrbitSpatialObject();
  }

  public void ShowPopupTakeOff()
  {
    // Skipped entirely when no take-off popup is assigned. The first delegate shows the popup and
    // hides the buttons; PanelButtons.Show is passed as the second callback.
    if (ui.PopupTakeOff != null)
      GameplayManager.Instance.DoActionWithTechnology(TechnologyType.InterplanetaryReactor, delegate
      {
        ui.PopupTakeOff.Show();
        ui.PanelButtons.Hide();
      }, ui.PanelButtons.Show);
  }

  public void RewardAfraid()
  {
    Rewards(AlienRelationShip.Afraid);
  }

  public void RewardHostile()
  {
    Rewards(AlienRelationShip.Hostile);
  }

  public void RewardTradeFailed()
  {
    Rewards(AlienRelationShip.TradeFailed);
  }

  public void RewardTradeCancelled()
  {
    Rewards(AlienRelationShip.TradeCancelled);
  }

  public void RewardTradeSuccess()
  {
    // A matched trade yields omega on GiveOmega planets and a technology for every other type.
    if (_planetInfo.DiplomacyType == AlienDiplomacyType.GiveOmega)
      Rewards(AlienRelationShip.GetOmegA);
    else
      Rewards(AlienRelationShip.LearnTech);
  }

  /// <summary>
  /// Builds the result list for one outcome and shows it, with MethodAfterClose as the close
  /// callback. Every case except TradeCancelled leaves the planet without life to encounter.
  /// </summary>
  public void Rewards(AlienRelationShip alienRelationship)
  {
    // The player choose an action, so the planet will not be able to offer any other tools.
    _planetInfo.CanEncounterLife = false;

    List<Result> results = new List<Result>();

    switch (alienRelationship)
    {
      case AlienRelationShip.Afraid:
        results.Add(new Result("get", "omega", "1"));
        results.Add(new Result("learn", "word"));
        results.Add(new Result("learn", "word", "omega"));
        break;
      // GetOmegA, LearnTech and TradeFailed read _listResourcePlayer at _selectedResourceIndex, so
      // they need a selection from the trade step. The selected resource is listed as lost.
      case AlienRelationShip.GetOmegA:
        results.Add(new Result("get", "omega", "1"));
        results.Add(new Result("learn", "word"));
        results.Add(new Result("learn", "word"));
        results.Add(new Result("learn", "word", "omega"));
        results.Add(new Result("learn", "word", ResourceWantedByAlien.abbreviation));
        results.Add(new Result("learn", "rand"));
        results.Add(new Result("lose", Data.Instance.Resources.Find(r => r.Type == _listResourcePlayer[_selectedResourceIndex]).abbreviation, "1"));
        break;
      case AlienRelationShip.LearnTech:
        results.Add(new Result("learn", "word"));
        results.Add(new Result("learn", "word"));
        results.Add(new Result("learn", "word", ResourceWantedByAlien.abbreviation));
        results.Add(new Result("learn", "rand"));
        results.Add(new Result("lose", Data.Instance.Resources.Find(r => r.Type == _listResourcePlayer[_selectedResourceIndex]).abbreviation, "1"));
        break;
      case AlienRelationShip.Hostile:
        results.Add(new Result("learn", "word"));
        break;
      case AlienRelationShip.TradeFailed:
        results.Add(new Result("learn", "word"));
        results.Add(new Result("lose", Data.Instance.Resources.Find(r => r.Type == _listResourcePlayer[_selectedResourceIndex]).abbreviation, "1"));
        break;
      case AlienRelationShip.TradeCancelled:
        // The player cancelled the interaction, so the planet still has life.
        _planetInfo.CanEncounterLife = true;
        break;
      default:
        break;
    }

    AdventureView.Instance.ShowResultValues(results, MethodAfterClose);
  }

  /// <summary>
  /// After the result popup closes, the dialogues are animated away and the encounter button
  /// follows CanEncounterLife as Rewards left it.
  /// </summary>
  private void MethodAfterClose()
  {
    HideDialogues();
    RefreshButtonsPosition();
  }
}
