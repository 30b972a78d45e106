/// <summary>
/// Names the competences a technology can have, from Fuel to Drill.
/// </summary>
public enum TechnologyCompetenceType
{
    Fuel,
    Oxygen,
    Hull,
    TelescopRange,
    CosmicFolderRange,
    InterplanetaryReactor,
    Drill
}
