using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's rules: gauges, costs, last chance, game over and resource search. It lives from the
/// main menu on and survives scene loads; a copy built by a later scene destroys itself.
/// </summary>
public class GameplayManager : MonoBehaviour
{
    public static GameplayManager Instance;

    public Parameters Parameters;
    public Player Player = new Player();

    [Header("Objectives")]
    public int PositionRedObjective = 60;
    public int PositionBlueObjective = 120;
    public int PositionGreenObjective = 180;
    public int PositionYellowObjective = 254;
    public Vector2 DistanceYellowObjectiveBlackStar;
    public Vector2 DistanceYellowObjective;

    [Header("Cut-scenes: count of visited stars")]
    public int NightBeaconGreen = 5;
    public int FirstContactBlue = 12;

    [Header("New game")]
    public SpaceShipType StartSpaceShip;
    public List<TechnologyType> StartKnownTechnologies;
    public List<TechnologyType> StartTechnologies;
    [Tooltip("Cargo slot of each start technology; the tutorial points at the empty ones")]
    public List<int> StartTechnologySlots;
    public List<ResourceComposition> StartResources;

    [Header("Rules")]
    [Tooltip("Tons found per depth level")]
    public int TonsPerLevel = 2;
    public bool IsDemo;
    public bool EnableParticlesWarpZone = true;
    public bool EnablePostProcessWarpZone = true;

    [HideInInspector]
    public bool IsInBlackHoleMode;
    [HideInInspector]
    public int LevelMine;
    [HideInInspector]
    public int LastGardenVisited = -1;
    [HideInInspector]
    public List<ResourceQuantity> ListResourceFound = new List<ResourceQuantity>();
    [HideInInspector]
    public EmptySlot CurrentEmptySlot;
    [HideInInspector]
    public ResourceItem SelectedResourceItem;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static bool IsMobile()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    #region Language

    /// <summary>
    /// Keeps the language for the next start and redraws the texts on screen in it.
    /// </summary>
    public void RefreshLanguageInGame()
    {
        PlayerPrefs.SetInt("Language", (int)Parameters.Language);
        PlayerPrefs.Save();
        foreach (LanguageDictionaryItem item in FindObjectsOfType<LanguageDictionaryItem>())
        {
            item.Refresh();
        }
        ChangeFont();
    }

    /// <summary>
    /// Russian needs its own font.
    /// </summary>
    public void ChangeFont()
    {
        if (RenderingReference.Instance == null)
        {
            return;
        }
        RenderingReferenceData rendering = RenderingReference.Instance.RenderingData;
        Font font = Parameters.Language == Language.ru ? rendering.RussianFont : rendering.NormalFont;
        foreach (Text text in FindObjectsOfType<Text>())
        {
            text.font = font;
        }
    }

    #endregion

    #region Gauges

    public void ChangeFuel(int value, bool notification)
    {
        ChangeFuel(value, Mathf.Abs(value), notification);
    }

    public void ChangeOxygen(int value, bool notification)
    {
        ChangeOxygen(value, Mathf.Abs(value), notification);
    }

    public void ChangeHull(int value, bool notification)
    {
        ChangeHull(value, Mathf.Abs(value), notification);
    }

    /// <summary>
    /// The gauge stays within 0..100; shownValue is the amount the notification displays.
    /// </summary>
    public void ChangeFuel(int value, int shownValue, bool notification)
    {
        Player.Fuel = Mathf.Clamp(Player.Fuel + value, 0, 100);
        RefreshGauge(View.Instance.GaugeFuel, MainView.Instance.ui.FuelValue, Player.Fuel);
        Notify(View.Instance.GaugeFuelTextValues, value, shownValue, notification);
    }

    public void ChangeOxygen(int value, int shownValue, bool notification)
    {
        Player.Oxygen = Mathf.Clamp(Player.Oxygen + value, 0, 100);
        RefreshGauge(View.Instance.GaugeOxygen, MainView.Instance.ui.OxygenValue, Player.Oxygen);
        Notify(View.Instance.GaugeOxygenTextValues, value, shownValue, notification);
    }

    public void ChangeHull(int value, int shownValue, bool notification)
    {
        Player.Hull = Mathf.Clamp(Player.Hull + value, 0, 100);
        RefreshGauge(View.Instance.GaugeHull, MainView.Instance.ui.HullValue, Player.Hull);
        Notify(View.Instance.GaugeHullTextValues, value, shownValue, notification);
    }

    public void SetGaugeValues(int fuel, int oxygen, int hull)
    {
        Player.Fuel = fuel;
        Player.Oxygen = oxygen;
        Player.Hull = hull;
        RefreshGauge(View.Instance.GaugeFuel, MainView.Instance.ui.FuelValue, fuel);
        RefreshGauge(View.Instance.GaugeOxygen, MainView.Instance.ui.OxygenValue, oxygen);
        RefreshGauge(View.Instance.GaugeHull, MainView.Instance.ui.HullValue, hull);
    }

    private void RefreshGauge(Gauge gauge, Text valueText, int value)
    {
        gauge.SetValue(value);
        valueText.text = value.ToString();
    }

    /// <summary>
    /// A floating "+n" or "-n" above the gauge.
    /// </summary>
    private void Notify(Transform textValues, int value, int shownValue, bool notification)
    {
        if (!notification || shownValue == 0)
        {
            return;
        }
        Transform textValue = Instantiate(RenderingReference.Instance.RenderingData.PrefabTextValue.Reference) as Transform;
        textValue.SetParent(textValues, false);
        textValue.GetComponentInChildren<Text>().text = (value < 0 ? "-" : "+") + shownValue;
        Destroy(textValue.gameObject, 2f);
    }

    #endregion

    #region Costs

    private int Fuel(float baseCost)
    {
        SpaceShip spaceShip = Player.SpaceShip;
        return Mathf.Max(0, Mathf.CeilToInt(baseCost * spaceShip.GetPower() * spaceShip.BonusPower));
    }

    private int Oxygen(float baseCost)
    {
        SpaceShip spaceShip = Player.SpaceShip;
        return Mathf.Max(0, Mathf.CeilToInt(baseCost * spaceShip.GetEcosystem() * spaceShip.BonusEcosystem));
    }

    /// <summary>
    /// A resistance of 2 takes the base damage; a stronger hull takes less.
    /// </summary>
    private int Damages(float baseDamages)
    {
        SpaceShip spaceShip = Player.SpaceShip;
        return Mathf.CeilToInt(baseDamages * 2f / (spaceShip.GetResistance() * spaceShip.BonusResistance));
    }

    /// <summary>
    /// distance is in fuel units (Constant.DistanceToFuel times the distance on the map).
    /// </summary>
    public int ComputeFuelConsumptionTravelToStar(float distance)
    {
        return Fuel(distance);
    }

    public int ComputeOxygenConsumptionTravelToStar(float distance)
    {
        return Oxygen(distance);
    }

    /// <summary>
    /// The interplanetary range of the reactor's synergies makes short trips cheaper.
    /// </summary>
    public int ComputeFuelConsumptionTravelToSpatialObject()
    {
        return Mathf.Max(0, Fuel(1f) - Mathf.FloorToInt(Player.InterplanetaryRange));
    }

    public int ComputeOxygenConsumptionTravelToSpatialObject()
    {
        return Oxygen(1f);
    }

    public int ComputeFuelConsumptionLandOnRocky()
    {
        return Fuel(2f);
    }

    public int ComputeFuelConsumptionLandOnGarden()
    {
        return Fuel(2f);
    }

    public int ComputeFuelConsumptionLeaveRocky()
    {
        return Fuel(3f);
    }

    public int ComputeOxygenConsumptionLeaveRocky()
    {
        return Oxygen(1f);
    }

    public int ComputeFuelConsumptionLeaveGarden()
    {
        return Fuel(4f);
    }

    public int ComputeOxygenConsumptionLeaveGarden()
    {
        return Oxygen(1f);
    }

    public int ComputeDamagesLandOnGarden()
    {
        return Damages(5f);
    }

    public int ComputeDamagesOrbitGasPlanet()
    {
        return Damages(5f);
    }

    public int ComputeDamagesOrbitRedDwarf()
    {
        return Damages(5f);
    }

    public int ComputeDamagesOrbitStar()
    {
        return Damages(10f);
    }

    public int ComputeDamagesOrbitBlueGiant()
    {
        return Damages(20f);
    }

    public int ComputeDamagesOrbitNeutronStar()
    {
        return Damages(25f);
    }

    public int ComputeDamagesOrbitBlackHole()
    {
        return Damages(30f);
    }

    #endregion

    #region Actions

    /// <summary>
    /// Runs action only while a technology of this type works on the ship; otherwise runs the
    /// fallback, or tells the player when there is none.
    /// </summary>
    public void DoActionWithTechnology(TechnologyType technologyType, Action action, Action fallback = null)
    {
        if (Player.HasWorkingTechnology(technologyType))
        {
            action();
        }
        else if (fallback != null)
        {
            fallback();
        }
        else
        {
            View.Instance.ShowPopup(LanguageDictionary.Instance.GetInterfaceDesc("technologyRequired") + " " + LanguageDictionary.Instance.GetTechnologyName(Data.Instance.Technologies.Find(t => t.Type == technologyType).abbreviation));
        }
    }

    /// <summary>
    /// Once a game the emergency reserves carry the ship through without spending fuel and oxygen;
    /// after that the action spends what is left.
    /// </summary>
    public void ShowPopupLastChance(Action<bool> action)
    {
        bool isLastChance = Player.LastChanceUsed == 0;
        if (isLastChance)
        {
            Player.LastChanceUsed++;
            View.Instance.PopupLastChance.Show(LanguageDictionary.Instance.GetInterfaceDesc("lastChance"));
        }
        if (action != null)
        {
            action(!isLastChance);
        }
    }

    /// <summary>
    /// Ends the game when fuel, oxygen or hull is empty; returns whether it did.
    /// </summary>
    public bool ShowGameOver()
    {
        if (Player.Fuel <= 0)
        {
            Player.GameOver = GameOverType.OutOfFuel;
            MainView.Instance.ShowEndOutOfFuel();
        }
        else if (Player.Oxygen <= 0)
        {
            Player.GameOver = GameOverType.OutOfOxygen;
            MainView.Instance.ShowEndOutOfOxygen();
        }
        else if (Player.Hull <= 0)
        {
            Player.GameOver = GameOverType.OutOfHull;
            MainView.Instance.ShowEndOutOfHull();
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The pause menu's give up button.
    /// </summary>
    public void GiveUp()
    {
        MainView.Instance.HidePausePanel();
        Player.GameOver = GameOverType.GiveUp;
        // Given up in the ship view, no view change comes to load its summary.
        if (View.Instance.CurrentView == View.Instance.SpaceShipView.transform)
        {
            View.Instance.SpaceShipView.LoadView();
        }
        MainView.Instance.ShowSpaceShipView();
    }

    /// <summary>
    /// Called once when Player.GameOver leaves None: stores the score, posts it to the leaderboard
    /// and leaves the ship to the cemetery.
    /// </summary>
    public void EndGame()
    {
        int score = ComputeScore();
        PlayerPrefs.SetInt("CurrentScore", score);
        PlayerPrefs.Save();
        if (SteamManager.Initialized)
        {
            if (Parameters.EasyGame)
            {
                SteamManager.Instance.UploadEasyLeaderBoardScore(score);
            }
            else
            {
                SteamManager.Instance.UploadStdLeaderBoardScore(score);
            }
        }
        if (CemeteryManager.Instance != null)
        {
            CemeteryManager.Instance.AddShipToCemetery(Player.SpaceShip, Player.CurrentStar.Index);
        }
        SoundReference.Instance.NextMusicType = SoundReference.MusicType.GameOver;
    }

    private int ComputeScore()
    {
        int score = Player.CountVisitedStars * 100 + Player.AlienRacesIdDiscovered.Count * 300 + Player.ListKnownWords.Count * 50
            + (Player.CountPlanetsTerraformed + Player.CountStarsDestroyed) * 500 + Player.CountSpaceShipUsed * 200;
        switch (Player.GameOver)
        {
            case GameOverType.GreenEnding:
            case GameOverType.BlueEnding:
            case GameOverType.RedEnding:
            case GameOverType.YellowEnding:
                score += 10000;
                break;
        }
        return score;
    }

    /// <summary>
    /// The title that goes with the last score: one per 2500 points, up to the fifth.
    /// </summary>
    public string GetTitleScore()
    {
        int rank = Mathf.Min(PlayerPrefs.GetInt("CurrentScore") / 2500, 4);
        return LanguageDictionary.Instance.GetInterfaceDesc("scoreTitle" + rank);
    }

    /// <summary>
    /// Fills ListResourceFound from the selected object's resources: each level of depth brings
    /// TonsPerLevel tons of every resource left, more with a better drill. What is found is taken
    /// from the object until the ship leaves the star.
    /// </summary>
    public void SearchResource(int level)
    {
        ListResourceFound = new List<ResourceQuantity>();
        IHasResources spatialObject = Player.SelectedSpatialObjectInfo as IHasResources;
        if (spatialObject == null)
        {
            return;
        }
        int tonsPerResource = Mathf.RoundToInt(level * TonsPerLevel * Mathf.Max(1f, Player.DrillCapacity));
        foreach (ResourceQuantity resourceQuantity in spatialObject.ListResourceQuantity)
        {
            int tons = Mathf.Min(resourceQuantity.Tons, tonsPerResource);
            if (tons > 0)
            {
                resourceQuantity.Tons -= tons;
                ListResourceFound.Add(new ResourceQuantity { ResourceType = resourceQuantity.ResourceType, Tons = tons, InitialTons = tons });
            }
        }
    }

    #endregion
}
