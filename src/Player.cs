using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;

/// <summary>
/// The state of the current run, saved and loaded by SaveManager. The adventure results are applied
/// through the methods below; each returns the ResultName that AdventureView draws, empty when
/// nothing happened.
/// </summary>
public class Player
{
    public SpaceShip SpaceShip;
    public int Fuel;
    public int Oxygen;
    public int Hull;

    private Star _currentStar;
    public Star SelectedStar;
    public Vector3 CurrentStarPosition;
    public SpatialObjectInfo SelectedSpatialObjectInfo;
    public int IndexOrbitSpatialObject = -1;

    public float TelescopeRange;
    public float SpaceFolderRange;
    public float InterplanetaryRange;
    public float DrillCapacity;

    public int Seed;
    public int LastChanceUsed;
    private GameOverType _gameOver;

    public bool IsLoadingGame;
    public bool IsPlayingTutorial;
    public bool IsNightBeaconGreenViewed;
    public bool IsFirstContactBlueViewed;
    public bool IsLegacyRedViewed;
    public bool IsSOSYellowViewed;
    public bool IsLegacyRedTalking;
    public bool IsRedEnding;

    public int CountVisitedStars;
    public int CountStarsDestroyed;
    public int CountPlanetsTerraformed;
    public int CountSpaceShipUsed;
    public int CountSpaceShipViewed;
    public int CountWormholeJumps;

    public List<TechnologyType> ListKnownTechnologies = new List<TechnologyType>();
    public List<TechnologyType> ListLearnTechnologies = new List<TechnologyType>();
    public List<string> ListKnownWords = new List<string>();
    public List<int> ListUnknownArtifacts = new List<int>();
    public List<int> AlienRacesIdDiscovered = new List<int>();

    /// <summary>
    /// Setting the current star also keeps CurrentStarPosition, where the galaxy scroll starts on
    /// the next arrival.
    /// </summary>
    public Star CurrentStar
    {
        get { return _currentStar; }
        set
        {
            _currentStar = value;
            if (value != null)
            {
                CurrentStarPosition = value.transform.localPosition;
            }
        }
    }

    /// <summary>
    /// The first change away from None ends the run: GameplayManager then stores the score and
    /// records the ship, whatever set it.
    /// </summary>
    public GameOverType GameOver
    {
        get { return _gameOver; }
        set
        {
            bool isEnding = _gameOver == GameOverType.None && value != GameOverType.None;
            _gameOver = value;
            if (isEnding)
            {
                GameplayManager.Instance.EndGame();
            }
        }
    }

    /// <summary>
    /// Runs at the end of GalaxyView.InitGame. A loaded game keeps what SaveManager restored and
    /// only shows its gauges; a new game resets the run and builds the starting ship. CurrentStar,
    /// Seed and the tutorial flag are set by then and stay as they are.
    /// </summary>
    public void Init()
    {
        GameplayManager gameplay = GameplayManager.Instance;
        if (IsLoadingGame)
        {
            gameplay.SetGaugeValues(Fuel, Oxygen, Hull);
            return;
        }

        _gameOver = GameOverType.None;
        LastChanceUsed = 0;
        IsNightBeaconGreenViewed = IsFirstContactBlueViewed = IsLegacyRedViewed = IsSOSYellowViewed = false;
        IsLegacyRedTalking = IsRedEnding = false;
        CountVisitedStars = CountStarsDestroyed = CountPlanetsTerraformed = 0;
        CountSpaceShipUsed = CountSpaceShipViewed = CountWormholeJumps = 0;
        ListKnownTechnologies = new List<TechnologyType>(gameplay.StartKnownTechnologies);
        ListLearnTechnologies = new List<TechnologyType>();
        ListKnownWords = new List<string>();
        AlienRacesIdDiscovered = new List<int>();
        ListUnknownArtifacts = Data.Instance.Artifacts.ConvertAll(a => a.Id);

        SpaceShip miniSpaceShip;
        SpaceShip = View.Instance.SpaceShipView.CreateSpaceShip(gameplay.StartSpaceShip, out miniSpaceShip);
        SpaceShip.Init(View.Instance.SpaceShipView.ui.Specs);
        View.Instance.CurrentMiniSpaceShip = miniSpaceShip.ui.SpaceShipImage.GetComponent<SpriteRenderer>();
        foreach (ResourceComposition resource in gameplay.StartResources)
        {
            SpaceShip.AddResource(resource.ResourceType, resource.Quantity);
        }
        for (int i = 0; i < gameplay.StartTechnologies.Count; i++)
        {
            SpaceShip.CreateTechnologyItem(gameplay.StartTechnologies[i], gameplay.StartTechnologySlots[i]);
        }

        gameplay.SetGaugeValues(100, 100, 100);
    }

    #region Lookups by the names of the text files

    public bool HasResource(string key)
    {
        return HasResource(GetResourceType(key));
    }

    public bool HasResource(ResourceType resourceType)
    {
        return SpaceShip.HasResourceQuantity(resourceType, 1);
    }

    public bool HasWorkingTechnology(string key)
    {
        return HasWorkingTechnology(GetTechnologyType(key));
    }

    public bool HasWorkingTechnology(TechnologyType technologyType)
    {
        return SpaceShip.HasWorkingTechnology(technologyType);
    }

    /// <summary>
    /// Matches a resource abbreviation or type name, ignoring case; undef when none matches.
    /// </summary>
    public ResourceType GetResourceType(string key)
    {
        Resource resource = Data.Instance.Resources.Find(r => IsNamed(key, r.abbreviation, r.Type.ToString()));
        return resource != null ? resource.Type : ResourceType.undef;
    }

    /// <summary>
    /// Matches a technology abbreviation or type name, ignoring case; None when none matches.
    /// </summary>
    public TechnologyType GetTechnologyType(string key)
    {
        Technology technology = Data.Instance.Technologies.Find(t => IsNamed(key, t.abbreviation, t.Type.ToString()));
        return technology != null ? technology.Type : TechnologyType.None;
    }

    /// <summary>
    /// The texts call oxygen "vital".
    /// </summary>
    public SpaceShipResourceType GetSpaceShipResourceType(string key)
    {
        if (IsNamed(key, "vital", "oxygen"))
        {
            return SpaceShipResourceType.Oxygen;
        }
        return IsNamed(key, "hull", "hull") ? SpaceShipResourceType.Hull : SpaceShipResourceType.Fuel;
    }

    private static bool IsNamed(string key, string abbreviation, string name)
    {
        return string.Equals(key, abbreviation, StringComparison.OrdinalIgnoreCase) || string.Equals(key, name, StringComparison.OrdinalIgnoreCase);
    }

    #endregion

    #region Adventure results

    /// <summary>
    /// Adds the resource to spaceShip, the player's ship when null; returns "Type;tons added".
    /// </summary>
    public string GetResource(string key, int quantity, SpaceShip spaceShip)
    {
        ResourceType resourceType = GetResourceType(key);
        if (resourceType == ResourceType.undef)
        {
            return string.Empty;
        }
        int added = quantity - (spaceShip ?? SpaceShip).AddResource(resourceType, quantity);
        return added > 0 ? resourceType + ";" + added : string.Empty;
    }

    /// <summary>
    /// Removes what the cargo holds, up to the value; returns "Type;tons lost".
    /// </summary>
    public string LoseResource(string key, string value)
    {
        ResourceType resourceType = GetResourceType(key);
        int lost = SpaceShip.LoseResource(resourceType, int.Parse(value));
        return lost > 0 ? resourceType + ";" + lost : string.Empty;
    }

    public string HitSpaceShipResource(string key, int value)
    {
        ChangeSpaceShipResource(GetSpaceShipResourceType(key), -value);
        return value.ToString();
    }

    public string HealSpaceShipResource(string key, int value)
    {
        ChangeSpaceShipResource(GetSpaceShipResourceType(key), value);
        return value.ToString();
    }

    private void ChangeSpaceShipResource(SpaceShipResourceType type, int value)
    {
        switch (type)
        {
            case SpaceShipResourceType.Fuel:
                GameplayManager.Instance.ChangeFuel(value, true);
                break;
            case SpaceShipResourceType.Oxygen:
                GameplayManager.Instance.ChangeOxygen(value, true);
                break;
            case SpaceShipResourceType.Hull:
                GameplayManager.Instance.ChangeHull(value, true);
                break;
        }
    }

    /// <summary>
    /// "word" learns the word given, or a random unknown one when empty, and returns its
    /// translation. "rand" learns a random unknown technology, any other key that technology; both
    /// return its abbreviation.
    /// </summary>
    public string Learn(string key, string value)
    {
        if (key == "word")
        {
            string word = value;
            if (string.IsNullOrEmpty(word))
            {
                List<Word> unknownWords = Data.Instance.Words.FindAll(w => w.Human != "raceName" && !ListKnownWords.Contains(w.Human));
                if (unknownWords.Count == 0)
                {
                    return string.Empty;
                }
                word = unknownWords[Dice.Range(0, unknownWords.Count)].Human;
            }
            if (ListKnownWords.Contains(word))
            {
                return string.Empty;
            }
            ListKnownWords.Add(word);
            return LanguageDictionary.Instance.GetWord(word);
        }

        Technology technology;
        if (key == "rand")
        {
            List<Technology> unknownTechnologies = Data.Instance.Technologies.FindAll(t => !ListKnownTechnologies.Contains(t.Type));
            if (unknownTechnologies.Count == 0)
            {
                return string.Empty;
            }
            technology = unknownTechnologies[Dice.Range(0, unknownTechnologies.Count)];
        }
        else
        {
            technology = Data.Instance.Technologies.Find(t => t.Type == GetTechnologyType(key));
            if (technology == null || ListKnownTechnologies.Contains(technology.Type))
            {
                return string.Empty;
            }
        }
        ListKnownTechnologies.Add(technology.Type);
        ListLearnTechnologies.Add(technology.Type);
        return technology.abbreviation;
    }

    /// <summary>
    /// Puts a working technology of the ship out of service, a random one for "rand".
    /// </summary>
    public string BreakTechnology(string key)
    {
        TechnologyItem technologyItem = FindTechnologyItem(key, t => t.IsWorking);
        if (technologyItem == null)
        {
            return string.Empty;
        }
        technologyItem.SetOutOfService();
        return technologyItem.Technology.abbreviation;
    }

    /// <summary>
    /// Forgets how to build a technology ("rand" for a random one, "all" for every one), or with
    /// "word" a random known word. Technologies already on the ship stay.
    /// </summary>
    public string ForgetTechnology(string key)
    {
        if (key == "word")
        {
            if (ListKnownWords.Count == 0)
            {
                return string.Empty;
            }
            string word = ListKnownWords[Dice.Range(0, ListKnownWords.Count)];
            ListKnownWords.Remove(word);
            return word;
        }
        if (ListKnownTechnologies.Count == 0)
        {
            return string.Empty;
        }
        if (key == "all")
        {
            ListKnownTechnologies.Clear();
            return "all";
        }

        TechnologyType technologyType = key == "rand" ? ListKnownTechnologies[Dice.Range(0, ListKnownTechnologies.Count)] : GetTechnologyType(key);
        if (!ListKnownTechnologies.Remove(technologyType))
        {
            return string.Empty;
        }
        return Data.Instance.Technologies.Find(t => t.Type == technologyType).abbreviation;
    }

    /// <summary>
    /// Destroys a technology of the ship, a random one for "rand"; key becomes its abbreviation,
    /// or empty when the ship has none. The results returned are what the wreck gave back, already
    /// added to the cargo.
    /// </summary>
    public IEnumerable<Result> DestroyTechnology(ref string key)
    {
        TechnologyItem technologyItem = FindTechnologyItem(key, t => true);
        if (technologyItem == null)
        {
            key = string.Empty;
            return new List<Result>();
        }
        key = technologyItem.Technology.abbreviation;
        return technologyItem.Destroy(true) ?? new List<Result>();
    }

    /// <summary>
    /// Moves the ship to a random star at most value stars away by index (10 when value is not a
    /// number); the galaxy scrolls there when the result screen closes.
    /// </summary>
    public string Warp(string key, string value)
    {
        int range;
        if (!int.TryParse(value, out range))
        {
            range = 10;
        }
        List<Star> stars = View.Instance.GalaxyView.Stars.FindAll(s => s != CurrentStar && Mathf.Abs(s.Index - CurrentStar.Index) <= range);
        if (stars.Count == 0)
        {
            return string.Empty;
        }
        CurrentStar = stars[Dice.Range(0, stars.Count)];
        SelectedStar = CurrentStar;
        return CurrentStar.Index.ToString();
    }

    private TechnologyItem FindTechnologyItem(string key, Predicate<TechnologyItem> match)
    {
        List<TechnologyItem> technologyItems = SpaceShip.GetTechnologies().FindAll(t => !t.IsDestroyed && match(t));
        if (key != "rand")
        {
            TechnologyType technologyType = GetTechnologyType(key);
            technologyItems = technologyItems.FindAll(t => t.Technology.Type == technologyType);
        }
        return technologyItems.Count == 0 ? null : technologyItems[Dice.Range(0, technologyItems.Count)];
    }

    #endregion
}
