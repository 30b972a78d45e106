using UnityEngine;

/// <summary>
/// Optional switches for testing; without this object the game behaves as with the defaults.
/// </summary>
public class DebugMode : MonoBehaviour
{
    public static DebugMode Instance;

    public bool ClampGalaxy = true;
    public bool ShowTravellingObjective = true;
    public bool ShowSolarSystemAfterAdventure = true;
    /// <summary>
    /// 0 reads adventures at random.
    /// </summary>
    public int NextAdventureId;
    public bool NoAdventure;
    public bool DecodeAlienLanguage;
    public bool BlackHoleInAllSystem;
    public bool ArtifactOnAllRocky;
    public bool TravelOutsideSpaceFolder;
    public bool NearGreenObjective;
    public bool NearBlueObjective;
    public bool NearRedObjective;
    public bool NearYellowObjective;

    private void OnEnable()
    {
        Instance = this;
    }
}
